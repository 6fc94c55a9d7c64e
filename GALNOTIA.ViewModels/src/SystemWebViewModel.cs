/*
 * Holds a URL string supplied at construction for its view. CloseView sets CloseDialog under the
 * shared processing lock rather than setting a DialogResult.
 */
using System.Windows;

using zaldeMex.Languages;
using GALNOTIA.Interfaces.UserCode;

namespace GALNOTIA.ViewModels
{
    public class SystemWebViewModel : mFViewModelBase
    {
        #region Parameters

        string _uRL;

        #endregion

        #region Properties
        public string URL
        {
            get { return _uRL; }
            // This setter raises no change notification, so a later assignment is not announced to
            // bindings.
            set { _uRL = value; }
        } 
        #endregion

        public SystemWebViewModel(ICore core, string url) : base(core, int.MaxValue)
        {
            URL = url;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        protected override void CloseView()
        {
            lock (_processingLock)
            {
                CloseDialog = true;
            }
        }
    }
}
