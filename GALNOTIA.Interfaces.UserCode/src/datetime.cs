/*
 * Wraps a DateTime for user code and converts it to and from seconds since midnight at the start
 * of 1970 (as int or double), strings in several fixed patterns, and DateTime itself, with no time
 * zone adjustment. The wider numeric IConvertible members go through the double seconds value and
 * drop fractional seconds where an integer is wanted. XML serialization stores only StringTime,
 * which uses the same dotted pattern as ToString. The static constructor fills Formats once, and
 * only the string constructor reads it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;

namespace GALNOTIA.Interfaces.UserCode
{
    [Serializable]
    [TypeConverter(typeof (ExpandableObjectConverter))]
    public class datetime : ICloneable, IConvertible
    {
        /// <summary>
        /// Patterns tried by the string constructor. The first one that matches the whole trimmed
        /// input wins, and parts it leaves out get their lowest values; for example, with yyyy-MM
        /// the day becomes 1 and the time midnight.
        /// </summary>
        private static readonly List<string> Formats;

        static datetime()
        {
            Formats = new List<string>
                          {
                              "yyyy-MM-dd HH:mm:ss",
                              "yyyy-MM-dd HH:mm",
                              "yyyy-MM-dd HH",
                              "yyyy-MM-dd",
                              "yyyy-MM",
                              "yyyy.MM.dd.HH.mm.ss",
                              "yyyy.MM.dd.HH.mm",
                              "yyyy.MM.dd.HH",
                              "yyyy.MM.dd"
                          };
        }

        private DateTime _dateTime;

        public datetime()
        {
            DateTime = DateTime.MinValue;
        }

        /// <summary>
        /// val is whole seconds after the epoch. For example, 90 gives one minute thirty seconds
        /// past it, and a negative value gives a moment before it.
        /// </summary>
        public datetime(int val)
        {
            DateTime = new DateTime(1970, 1, 1).AddSeconds(val);
        }

        public datetime(double val)
        {
            DateTime = new DateTime(1970, 1, 1).AddSeconds(val);
        }

        public datetime(DateTime time)
        {
            DateTime = time;
        }

        /// <summary>
        /// dt must not be null, because Trim runs first. Blank input leaves the field at
        /// default(DateTime), which equals DateTime.MinValue. Input that matches no pattern becomes
        /// the current local time instead of failing. Parsing uses the current culture, unlike
        /// StringTime and ToString, which use the invariant culture.
        /// </summary>
        public datetime(string dt)
        {
            dt = dt.Trim();
            if (string.IsNullOrEmpty(dt))
                return;

            DateTime time;
            DateTime = DateTime.TryParseExact(dt, Formats.ToArray(), CultureInfo.CurrentCulture, DateTimeStyles.None,
                                              out time)
                           ? time
                           : System.DateTime.Now;
        }

        [XmlIgnore]
        public DateTime DateTime
        {
            get { return _dateTime; }
            set { _dateTime = value; }
        }

        /// <summary>
        /// Only this member is written to XML, since DateTime is ignored. The setter throws
        /// FormatException on text that is not in exactly this pattern, and fractional seconds are
        /// lost on a round trip.
        /// </summary>
        [Browsable(false)]
        [XmlAttribute]
        public string StringTime
        {
            get { return DateTime.ToString("yyyy.MM.dd.HH.mm.ss", CultureInfo.InvariantCulture); }
            set { DateTime = DateTime.ParseExact(value, "yyyy.MM.dd.HH.mm.ss", CultureInfo.InvariantCulture); }
        }

        public TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }

        /// <summary>
        /// The comparison with 0 goes through a seconds conversion, so this is false when the
        /// seconds value is zero, as at the epoch.
        /// </summary>
        public bool ToBoolean(IFormatProvider provider)
        {
            return this != 0;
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
            return (uint) (long) (double) this;
        }

        /// <summary>
        /// Truncates fractional seconds, like the int operator, but keeps the full 64-bit range.
        /// </summary>
        public long ToInt64(IFormatProvider provider)
        {
            return (long) (double) this;
        }

        public ulong ToUInt64(IFormatProvider provider)
        {
            return (ulong) (double) this;
        }

        public float ToSingle(IFormatProvider provider)
        {
            throw new NotSupportedException("ToSingle is not suported implicity");
        }

        public double ToDouble(IFormatProvider provider)
        {
            return (double) this;
        }

        public decimal ToDecimal(IFormatProvider provider)
        {
            return (long) (double) this;
        }

        public DateTime ToDateTime(IFormatProvider provider)
        {
            return DateTime;
        }

        public string ToString(IFormatProvider provider)
        {
            return ToString();
        }

        public object ToType(Type conversionType, IFormatProvider provider)
        {
            throw new NotSupportedException("ToString is not suported implicity");
        }

        public override string ToString()
        {
            return DateTime.ToString("yyyy.MM.dd.HH.mm.ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Joins the fields with no separators: the year unpadded, then every other field as two
        /// digits. DateTime.MinValue, for example, gives 10101000000.
        /// </summary>
        public string GetStringValue()
        {
            return string.Format("{0}{1:00}{2:00}{3:00}{4:00}{5:00}", DateTime.Year, DateTime.Month, DateTime.Day,
                                 DateTime.Hour, DateTime.Minute, DateTime.Second);
        }

        public static implicit operator System.DateTime(datetime time)
        {
            return time.DateTime;
        }

        public static implicit operator datetime(System.DateTime time)
        {
            return new datetime(time);
        }

        /// <summary>
        /// The cast drops fractional seconds, and moments before the epoch give negative values;
        /// the double operator below keeps the fraction.
        /// </summary>
        public static implicit operator int(datetime time)
        {
            return (int) (time.DateTime - new System.DateTime(1970, 1, 1)).TotalSeconds;
        }

        public static implicit operator datetime(int time)
        {
            return new datetime(time);
        }

        public static implicit operator double(datetime time)
        {
            return (time.DateTime - new System.DateTime(1970, 1, 1)).TotalSeconds;
        }

        public static implicit operator datetime(double time)
        {
            return new datetime(time);
        }

        /// <summary>
        /// DateTime is a value type, so the memberwise clone gets its own copy of the moment.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
