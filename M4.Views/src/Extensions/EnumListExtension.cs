/*
 * Builds, for XAML, a list of an enum type's values with up to two given values left out and, if
 * asked, the last one dropped. EnumType must be set, by constructor or property, before
 * ProvideValue runs. Its setter rejects non-enum types, and each skip value must be of exactly
 * that type.
 */
using System;
using System.Collections;
using System.Windows.Markup;

namespace GALNOTIA.Views.Extensions
{
    public class EnumListExtension : MarkupExtension
    {
        public EnumListExtension() { }

        public EnumListExtension(Type enumType)
        {
            EnumType = enumType;
        }

        public EnumListExtension(Type enumType, Enum skipValue1)
            : this(enumType)
        {
            SkipElement1 = skipValue1;
        }

        public EnumListExtension(Type enumType, Enum skipValue1, Enum skipValue2)
            : this(enumType, skipValue1)
        {
            SkipElement2 = skipValue2;
        }

        public Enum SkipElement1
        {
            get { return skipElement1; }
            set { skipElement1 = value; }
        }

        public Enum SkipElement2
       {
           get { return skipElement2; }
           set { skipElement2 = value; }
       }

        public bool IgnoreLastValue
        {
            get { return ignoreLastValue; }
            set { ignoreLastValue = value; }
        }

        private Type enumType;

        public Type EnumType
        {
            get { return enumType; }
            set
            {
                if (value != enumType)
                {
                    if (null != value)
                    {
                        // A Nullable of an enum unwraps to the enum and passes the check; null is
                        // accepted and clears the type.
                        Type underlyingType = Nullable.GetUnderlyingType(value) ?? value;

                        if (!underlyingType.IsEnum)
                            throw new ArgumentException("Type must be for an Enum.");
                    }

                    enumType = value;
                }
            }
        }
        private Enum skipElement1;
        private Enum skipElement2;
        private bool ignoreLastValue;
        
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            
            if (null == EnumType)
                throw new InvalidOperationException("The EnumType must be specified.");

            // Values come in the order Enum.GetValues gives, which follows their underlying values
            // rather than declaration order.
            ArrayList filteredValues = new ArrayList(Enum.GetValues(EnumType));

            
            // Skips run before the last value is dropped. With A=0, B=1, C=2, SkipElement1=C and
            // IgnoreLastValue, C goes first and then B, leaving [A].
            RemoveValue(filteredValues, SkipElement1);
            RemoveValue(filteredValues, SkipElement2);

            // If the skips emptied the list, RemoveAt throws ArgumentOutOfRangeException.
            if (IgnoreLastValue)
                filteredValues.RemoveAt(filteredValues.Count - 1);


            
            return filteredValues;
        }

        private void RemoveValue(ArrayList filteredValues, Enum elementToRemove)
        {
            // A null skip value means nothing to remove.
            if (elementToRemove == null) 
                return;

            
            if (elementToRemove.GetType() != EnumType)
                throw new ArgumentException("The Enum provided is not of the correct Type.");
         
            // Removes the first equal entry only, and does nothing if the value is absent.
            filteredValues.Remove(elementToRemove);
        }
    }
}
