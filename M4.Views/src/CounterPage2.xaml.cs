namespace GALNOTIA.Views
{
    /// <summary>
    /// Interaction logic for FastTradingDialogView.xaml
    /// </summary>
    public partial class FastTradingDialogView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FastTradingDialogView" /> class.
        /// </summary>
        public FastTradingDialogView()
        {
            // Builds the controls declared in the XAML; any code touching named elements must come
            // after this line.
            InitializeComponent();
        }
    }
}
