/*
 * Shows a news article in one shared window. DisplayView creates the view model and its view on
 * the first call; while that window is open, later calls only point it at the new article and
 * activate it. The article address is the account's web base, then
 * FxConstants.LanguageQueryString, then the broker's formatted query for the news id. CloseView
 * asks the view to close by setting CloseTrigger.
 */
using GalaSoft.MvvmLight.Command;
using GALNOTIA.Common.Enums;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.ViewModels;
using zaldeMex.Languages;
using zaldeMex.Settings;
using GALNOTIA.Views;
using System.Linq;
using System.Text;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// News details view model
    /// </summary>
    public class NewsDetailsViewModel : mFViewModelBase
    {
        #region Private Members
        private string _strNewsURL;
        private bool _closeTrigger;

        /// <summary>
        /// Guards the check-and-create of _viewModel, so concurrent calls cannot open two windows.
        /// </summary>
        private static object _objLock = new object();
        /// <summary>
        /// The open instance, or null when none is shown.
        /// </summary>
        private static NewsDetailsViewModel _viewModel;

        #endregion
        /// <summary>
        /// display call back
        /// </summary>
        /// <param name="core">user code interface</param>
        /// <param name="newsId">news id</param>
        public static void DisplayView(GALNOTIA.Interfaces.UserCode.ICore core, int newsId)
        {
            lock (_objLock)
            {
                if (_viewModel == null)
                {
                    _viewModel = new NewsDetailsViewModel(core, newsId);
                    // The callback given here closes the view and clears _viewModel, so the next
                    // call builds a new window instead of reusing a closed one.
                    mFViewModelBase.DisplayView(core, _viewModel, () =>
                                                {
                                                    _viewModel.CloseView();
                                                    _viewModel = null;
                                                }, null);
                }
                else
                {
                    //Refresh webbrowser only
                    var url = new StringBuilder(core.Broker.Account.web);
                    url.Append(FxConstants.LanguageQueryString);
                    // Uses the same address layout as the constructor: web base, language query
                    // string, then the query for newsId.
                    _viewModel.NewsURL = url.ToString() + core.Broker.FormatNewsQueryString(newsId);
                    _viewModel.Activated = true; //Bring window popup
                }
            }
        }

        /// <summary>
        /// news details view model contructor
        /// </summary>
        /// <param name="core">user code interface</param>
        /// <param name="newsId">news id</param>
        public NewsDetailsViewModel(GALNOTIA.Interfaces.UserCode.ICore core, int newsId)
            : base(core, int.MaxValue)
        {
            // Builds the starting address; concatenating the StringBuilder with a string uses its
            // ToString result.
            StringBuilder url = new StringBuilder(core.Broker.Account.web);
            url.Append(FxConstants.LanguageQueryString);
            NewsURL = url + _core.Broker.FormatNewsQueryString(newsId);
            _closeTrigger = false;

            StartCountdown();
        }

        /// <summary>
        /// gets or sets news url
        /// </summary>
        public string NewsURL
        {
            get
            {
                return _strNewsURL;
            }
            set
            {
                if (_strNewsURL == value)
                {
                    return;
                }
                _strNewsURL = value;
                OnPropertyChanged("NewsURL");
            }
        }

        /// <summary>
        /// release resource
        /// </summary>
        /// <param name="disposing">dispising indicator</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// gets or sets close trigger
        /// </summary>
        public bool CloseTrigger
        {
            get
            {
                return _closeTrigger;
            }
            set
            {
                // Raises the change notification on every set, even when the value is unchanged,
                // unlike NewsURL.
                _closeTrigger = value;
                OnPropertyChanged("CloseTrigger");
            }

        }

        /// <summary>
        /// close view
        /// </summary>
        protected override void CloseView()
        {
            lock (_processingLock)
            {
                // Signals the view to close through CloseTrigger while holding the base class's
                // _processingLock.
                CloseTrigger = true;
            }
        }
    }
}
