/*
 * Holds a calculator address given at construction for a view to display. The setter stores the
 * value without raising change notification, so later assignments are not announced to bindings.
 */
using GalaSoft.MvvmLight.Command;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces.UserCode;
using zaldeMex.Settings;

namespace GALNOTIA.ViewModels
{
    public class CalculatorViewModel : mFViewModelBase
    {
        private string m_calculatorURL;



        public CalculatorViewModel(ICore core, string url)
            : base(core, int.MaxValue)
        {
            CalculatorURL = url;
        }


        public string CalculatorURL
        {

            get
            {
                return this.m_calculatorURL;
            }

            set
            {

                m_calculatorURL = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        protected override void CloseView()
        {
            lock (_processingLock)
            {
                // Closing sets CloseDialog under _processingLock rather than setting a dialog
                // result.
                this.CloseDialog = true;
            }
        }

    }

}
