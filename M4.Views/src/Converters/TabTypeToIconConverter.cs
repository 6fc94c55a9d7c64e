/*
 * Chooses the icon for each tab type by building a BitmapImage from a relative resource path.
 * Several tab types share the column-graph icon. Tab types without a case get an empty BitmapImage
 * rather than null, so the image is blank but present. A new image object is created on every
 * conversion.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Markup;
using System.Windows;
using System.Windows.Data;
using GALNOTIA.Interfaces.UserCode;

namespace GALNOTIA.Views.Converters
{
    [ValueConversion(typeof(TabType), typeof(BitmapImage))]
    [System.Reflection.Obfuscation(Exclude=true, Feature="default", StripAfterObfuscation=false)]
    internal class TabTypeToIconConverter : ParameterlessConverter<TabTypeToIconConverter>
    {
        #region Implementation of IValueConverter

        public override object Convert(object value, Type targetType, object parameter,
                                       System.Globalization.CultureInfo culture)
        {
            if (value == null) return null;

            if (!(value is TabType)) throw new ArgumentException();

            var tabType = (TabType)value;

            // NavData2, NavData3, NavData4 and OpenTrades all map to the same column-graph icon,
            // while TradingActivity, NavData1 and Negotiation each have an icon of their own.
            switch (tabType)
            {
                case TabType.TradingActivity:
                    return new BitmapImage(new Uri("../../Resources/appbar.notepad.write.png", UriKind.RelativeOrAbsolute));
                case TabType.NavData1:
                    return new BitmapImage(new Uri("../../Resources/appbar.graph.trend.up.png", UriKind.RelativeOrAbsolute));
                case TabType.NavData2:
                case TabType.NavData3:
                case TabType.NavData4:
                    return new BitmapImage(new Uri("../../Resources/appbar.graph.column.png", UriKind.RelativeOrAbsolute));
                case TabType.Negotiation:
                    return new BitmapImage(new Uri("../../Resources/appbar.share.png", UriKind.RelativeOrAbsolute));
                case TabType.OpenTrades:
                    return new BitmapImage(new Uri("../../Resources/appbar.graph.column.png", UriKind.RelativeOrAbsolute));
                default:
                    // Any TabType not listed above lands here, so a tab type added without a case
                    // gets an empty image instead of an error.
                    return new BitmapImage();
            }
        }

        #endregion
    }
}
