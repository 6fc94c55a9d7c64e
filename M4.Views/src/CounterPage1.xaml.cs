namespace GALNOTIA.Views
{
    /// <summary>
    /// Interaction logic for FastTradingCancelDialogView.xaml
    /// </summary>
    public partial class FastTradingCancelDialogView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FastTradingCancelDialogView" /> class.
        /// </summary>
        public FastTradingCancelDialogView()
        {
            // InitializeComponent loads the dialog's XAML; named elements stay null until it has
            // run, so nothing may touch them before this call.
            InitializeComponent();
        }
    }

}
