namespace GALNOTIA.Views.Converters
{
    using System.Collections;

    internal class MapConverter : MarkupExtensionConverter
    {

        #region Constructors

        /// <summary>
        ///  Constructor
        /// </summary>
        public MapConverter()
        {
            // SortedList keeps its keys ordered by comparison, so all keys must be mutually
            // comparable, usually of one type, or adding one throws.
            Map = new SortedList();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Internal map between a source and a target.
        /// </summary>
        public SortedList Map { get; set; }
        #endregion

        #region Implementations of IValueConverter

        /// <summary>
        /// Returns the target mapped to the given source value.
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null cannot be used as a SortedList key, so it is handled here and returns null.
            if (value == null) return null;
            // A value that is not in the map returns null rather than throwing. A value whose type
            // cannot be compared with the keys throws.
            return Map[value];
        }

        #endregion
    }

}
