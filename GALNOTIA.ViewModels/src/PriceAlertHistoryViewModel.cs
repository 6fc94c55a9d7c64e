/*
 * Keeps a newest-first list of triggered price alerts for a layout tab. The constructor subscribes
 * to live trigger events from the broker and then loads recent history. Both paths resolve the
 * contract to an instrument and insert the record on the UI thread.
 */
using System;
using System.Collections.ObjectModel;

using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.ViewModelInterfaces;
using zaldeMex.Languages;
using FxServerAdapter;

namespace GALNOTIA.ViewModels
{
    public class PriceAlertHistoryViewModel : LayoutElementViewModel, IPriceAlertHistoryViewModel
    {
        private readonly ICore core;

        public PriceAlertHistoryViewModel(ICore core)           
        {
            this.core = core;
            this.Name = ViewNamesTitles.PriceAlertHistoryV_Title;
            this.Title = ViewNamesTitles.PriceAlertHistoryV_Title;
            this.TabType = Interfaces.UserCode.TabType.PriceAlertHistory;

            Records = new ObservableCollection<PriceAlertHistoryRecord>();

            // Live triggers are added for every alert type, unlike the history load below, and
            // contracts with no known instrument are dropped.
            core.Broker.PriceAlertRecordTriggerEvent += (c, d) => {

                var instrument = core.DataProvider.GetInstrumentByContract(d.Value.Contract);
                if (instrument == null)
                    return;
                core.ViewFactory.BeginInvokeInUI(() =>
                {
                    Records.Insert(0, new PriceAlertHistoryRecord(d.Value.Contract, decimal.Parse(d.Value.AlertPrice), d.Value.Type.Value, d.Value.lastalerted.Value, instrument.Symbol, instrument.DisplayName));
                });
            };
            // The handler reads the Records property when it fires, so the records it adds go into
            // this replacement collection.
            Records = new ObservableCollection<PriceAlertHistoryRecord>();
            var priceAlerts = core.Broker.GetPriceAlertHist();
            foreach (var alert in priceAlerts)
            {
                // History entries are loaded only for types 0, 1, 4 and 5; other types are
                // skipped.
                switch (alert.Type.Value)
                {
                    case 0:
                    case 1:
                    case 4:
                    case 5:
                        AddAlertRecord(alert);
                        break;
                    default:
                        break;
                }
            }
        }

        public ObservableCollection<PriceAlertHistoryRecord> Records { get; private set; }

        /// <summary>
        /// Rebuilds the list from a fresh history query, using the same type filter as the
        /// constructor.
        /// </summary>
        private void CurrentCultureChanged()
        {
            Records = new ObservableCollection<PriceAlertHistoryRecord>();

            var priceAlerts = core.Broker.GetPriceAlertHist();
            foreach (var alert in priceAlerts)
            {
                switch (alert.Type.Value)
                {
                    case 0:
                    case 1:
                    case 4:
                    case 5:
                        AddAlertRecord(alert);
                        break;
                    default:
                        break;
                }
            }
        }

        private void AddAlertRecord(FxServerAdapter.PriceAlertRecord alert)
        {
            // The cutoff is midnight of the server date two days back: at server time day 10,
            // 14:30 it is day 8, 00:00, and only alerts after it are shown.
            var yesterDayStart = new DateTime(core.Broker.CurrentServerTime.Year, core.Broker.CurrentServerTime.Month, core.Broker.CurrentServerTime.Day).AddDays(-2);
            // A null lastalerted compares false here, so such alerts are skipped.
            if (alert.lastalerted > yesterDayStart)
            {
                var instrument = core.DataProvider.GetInstrumentByContract(alert.Contract);
                if (instrument == null)
                    return;
                core.ViewFactory.BeginInvokeInUI(() =>
                {
                    // Each queued insert goes to the front, so history appears in the reverse of
                    // the order GetPriceAlertHist returned it. decimal.Parse reads AlertPrice
                    // using the current culture.
                    Records.Insert(0, new PriceAlertHistoryRecord(alert.Contract, decimal.Parse(alert.AlertPrice), alert.Type.Value, alert.lastalerted.Value, instrument.Symbol, instrument.DisplayName));
                });
            }
        }
    }
}
