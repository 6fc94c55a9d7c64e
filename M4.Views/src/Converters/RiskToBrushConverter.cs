/*
 * Colors an account figure by its sign, giving positive, zero and negative values each a different
 * brush from the margin alert settings.
 */
using System;
using System.Globalization;
using GALNOTIA.UserSettings;

namespace GALNOTIA.Views.Converters
{
    class RiskToBrushConverter : MarkupExtensionConverter
    {
        public override object Convert(object val, Type targetType, object parameter, CultureInfo culture)
        {
            if (val == null)
            {
                return null;
            }

            // Only double, decimal and int are accepted; other numeric types such as float or long
            // throw ArgumentException.
            if (!(val is double) && !(val is decimal) && !(val is int))
                throw new ArgumentException();

            decimal e;
            if (val is decimal)
            {
                e = (decimal)val;
            }
            else if (val is double)
            {
                // A double that is NaN, infinite or outside the decimal range throws
                // OverflowException in this cast.
                e = (decimal)(double)val;
            }
            else
            {
                e = (decimal)(int)val;
            }

            // For example, 0.01 gives the normal brush, 0 gives the first risk brush and -5 gives
            // the second.
            if (e > 0)
            {
                return MarginAlertSettings.AccountNomralBrush;
            }
            else if (e == 0)
            {
                return MarginAlertSettings.AccountRisk1Brush;
            }
            else
            {
                return MarginAlertSettings.AccountRisk2Brush;
            }
        }
    }
}
