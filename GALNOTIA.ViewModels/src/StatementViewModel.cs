/*
 * Builds the address of an account statement and exposes it as StatementURL for the view to load.
 * The address joins the account's web base, the literal "statement?" and the broker's query string
 * for the given range. Closing sets CloseDialog rather than a dialog result.
 */
using System;
using System.Text;
using GalaSoft.MvvmLight.Command;
using GALNOTIA.Common;
using GALNOTIA.Interfaces.UserCode;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// View-model for StatementView.
    /// </summary>
    public class StatementViewModel : mFViewModelBase
    {
        private DateTime _startDate;
        private DateTime _endDate;

        public StatementViewModel(ICore core,  DateTime startDate, DateTime endDate)
            : base(core, int.MaxValue)
        {
            _startDate = startDate;
            _endDate = endDate;
            var sbHeader = new StringBuilder(_core.Broker.Account.web);
            sbHeader.Append("statement?");
            var header = string.Format("Acc. No={0}&Date_Start={1}&Date_End={2}&PdfTable={3}&DateNow={4}",
               _core.Broker.Account.Login, startDate, endDate, Util.GetDisplayByCulture(_core.Settings.CurrentCulture, "English", "Italian", "German", "French"), _core.Broker.ServerTime);

            // The parts are concatenated with no added separator, so the web base is used exactly
            // as stored, with "statement?" appended directly.
            StatementURL = sbHeader.ToString() + _core.Broker.FormatStatmentQueryString(startDate, endDate);
            StartCountdown();
        }

        public string StatementURL { get; set; }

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
