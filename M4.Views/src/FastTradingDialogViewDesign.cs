using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GALNOTIA.Views
{
    /// <summary>
    /// Design-time data for the quick-order dialog, giving the designer a preview image without a
    /// running view model.
    /// </summary>
    public class FastTradingDialogViewDesign
    {
        #region Properties (1)

        /// <summary>
        /// Gets or sets the preview image source.
        /// </summary>
        /// <value>The preview image source.</value>
        public ImageSource PreviewImageSource { get; set; }

        #endregion Properties

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="FastTradingDialogViewDesign" /> class.
        /// </summary>
        public FastTradingDialogViewDesign()
        {
            // The constructor loads the image, so an unresolvable path makes creating this design
            // object throw rather than just show no preview.
            PreviewImageSource = new BitmapImage(new System.Uri("/Images/AMD_20130121.png", System.UriKind.Relative));
        }

        #endregion Constructors
    }
}
