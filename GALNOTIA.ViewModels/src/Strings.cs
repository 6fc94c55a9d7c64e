using System.Globalization;
using System.Resources;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// Localized texts of the view model bases, looked up in the resources by their names.
    /// </summary>
    internal static class Strings
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("GALNOTIA.ViewModels.Strings", typeof(Strings).Assembly);

        /// <summary>
        /// The countdown text of a dialog that closes by itself; {0} is the seconds left.
        /// </summary>
        internal static string CloseWindowIn
        {
            get { return resourceManager.GetString("CloseWindowIn", CultureInfo.CurrentUICulture); }
        }
    }
}
