namespace GALNOTIA.Views
{
    /// <summary>
    /// Interaction logic for CalculatorView.xaml
    /// </summary>
    public partial class CalculatorView
    {
        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="CalculatorView" /> class.
        /// </summary>
        public CalculatorView()
        {
            // Creates the calculator window's controls from XAML; named elements are usable only
            // after this call.
            this.InitializeComponent();
        }

        #endregion Constructors
    }
}
