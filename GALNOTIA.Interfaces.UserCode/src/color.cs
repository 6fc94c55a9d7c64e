/*
 * Holds a WPF Color and lets user code move it between Color, a packed 32-bit ARGB int and a
 * string through implicit conversions. The int form puts alpha in the top byte, then red, green
 * and blue, and the two private GetColor overloads exactly reverse each other. The IConvertible
 * members that support numbers go through the int conversion. String requests go through ToString,
 * which prints the wrapped Color.
 */
using System;
using System.Globalization;
using System.Windows.Media;
using System.Xml.Serialization;
using GALNOTIA.Common.Attributes;
using zaldeMex.Languages;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace GALNOTIA.Interfaces.UserCode
{
    [ExpandableObject]
    [Serializable]
    public class color : ICloneable, IConvertible
    {
        private Color _color;

        public color()
        {
            Color2 = Colors.Black;
        }

        public color(Color color)
        {
            Color2 = color;
        }

        public color(int c)
        {
            Color2 = GetColor(c);
        }

		/// <summary>
		/// Color2 is the only state; equality, hashing, cloning and the conversions read it.
		/// </summary>
		[LocalizableDisplayName("color_color", typeof(UserCodeResources))]
		[XmlElement]
        public Color Color2
        {
            get { return _color; }
            set { _color = value; }
        }

        protected bool Equals(color other)
        {
            return Color2.Equals(other.Color2);
        }

        public override int GetHashCode()
        {
            return Color2.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            var other = obj as color;
            return other != null && Equals(other);
        }

        public override string ToString()
        {
            return string.Format("{0}", Color2);
        }

        public static implicit operator Color(color color)
        {
            return color.Color2;
        }

        public static implicit operator color(Color color)
        {
            return new color(color);
        }

        public static implicit operator int(color color)
        {
            return GetColor(color.Color2);
        }

        public static implicit operator color(int color)
        {
            return new color(color);
        }


        /// <summary>
        /// The culture is ignored here, because the IConvertible ToString just calls ToString, so
        /// the string form is whatever Color.ToString prints for Color2.
        /// </summary>
        public static implicit operator string(color color)
        {
            return color.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A null result from ColorConverter falls back to the parameterless constructor, which
        /// gives black.
        /// </summary>
        public static implicit operator color(string color)
        {
            var tryConvertFromString = ColorConverter.ConvertFromString(color);
            if (tryConvertFromString != null) return new color((Color) tryConvertFromString);
            return new color();
        }

        /// <summary>
        /// Each shift followed by a byte cast keeps one byte. Example: packed hex 80FF0000 gives
        /// alpha 128, red 255 and zero green and blue. Packing that back with the other overload
        /// puts 128 in the top byte, which sets the sign bit, so the int is negative.
        /// </summary>
        private static Color GetColor(int c)
        {
            return Color.FromArgb((byte) (c >> 24),
                (byte) (c >> 16),
                (byte) (c >> 8),
                (byte) (c));
        }

        private static int GetColor(Color c)
        {
            return (c.A << 24) | (c.R << 16) | (c.G << 8) | (c.B);
        }

        /// <summary>
        /// Color is a value type, so the memberwise copy gives the clone its own Color2,
        /// independent of the original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        public TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }

        /// <summary>
        /// Returns false whatever the wrapped value is.
        /// </summary>
        public bool ToBoolean(IFormatProvider provider)
        {
            return false;
        }

        public char ToChar(IFormatProvider provider)
        {
            throw new NotSupportedException("ToChar is not suported implicity");
        }

        public sbyte ToSByte(IFormatProvider provider)
        {
            throw new NotSupportedException("ToSByte is not suported implicity");
        }

        public byte ToByte(IFormatProvider provider)
        {
            throw new NotSupportedException("ToByte is not suported implicity");
        }

        /// <summary>
        /// The packed int is narrowed to 16 bits, so under the default unchecked arithmetic only
        /// the green and blue bytes remain.
        /// </summary>
        public short ToInt16(IFormatProvider provider)
        {
            return (short) this;
        }

        public ushort ToUInt16(IFormatProvider provider)
        {
            return (ushort) this;
        }

        public int ToInt32(IFormatProvider provider)
        {
            return this;
        }

        public uint ToUInt32(IFormatProvider provider)
        {
            // Negative packed values (alpha of 128 or more) keep their bits as the unsigned
            // ARGB value.
            return unchecked((uint) (int) this);
        }

        public long ToInt64(IFormatProvider provider)
        {
            return (long) (int) this;
        }

        public ulong ToUInt64(IFormatProvider provider)
        {
            return unchecked((ulong) (uint) (int) this);
        }

        public float ToSingle(IFormatProvider provider)
        {
            throw new NotSupportedException("ToSingle is not suported implicity");
        }

        /// <summary>
        /// Like ToDecimal, this gives the signed packed int, so a colour with alpha 128 or more
        /// becomes a negative number.
        /// </summary>
        public double ToDouble(IFormatProvider provider)
        {
            return (int) this;
        }

        public decimal ToDecimal(IFormatProvider provider)
        {
            return (int) this;
        }

        public DateTime ToDateTime(IFormatProvider provider)
        {
            throw new NotSupportedException("ToDateTime is not suported implicity");
        }

        public string ToString(IFormatProvider provider)
        {
            return ToString();
        }


        /// <summary>
        /// Every target type asked for through this path throws NotSupportedException.
        /// </summary>
        public object ToType(Type conversionType, IFormatProvider provider)
        {
            throw new NotSupportedException("ToString is not suported implicity");
        }
    }
}
