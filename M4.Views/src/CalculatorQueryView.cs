namespace GALNOTIA.Views
{
    /// <summary>
    /// Interaction logic for CalculatorQueryView.xaml
    /// </summary>
    public partial class CalculatorQueryView
    {
        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="CalculatorQueryView" /> class.
        /// </summary>
        public CalculatorQueryView()
        {
            // Creates the calculator query window's controls from XAML; named elements are usable
            // only after this call.
            this.InitializeComponent();
        }

        #endregion Constructors
    }
}
