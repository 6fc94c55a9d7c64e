using System;
using System.Collections.Generic;
using System.Linq;

using GALNOTIA.Common;
using GALNOTIA.Common.Enums;
using GALNOTIA.Common.Log;
using GALNOTIA.DataServer.CommonObjects;
using zaldeMex.Chart;

using LogLevel = NLog.LogLevel;

namespace GALNOTIA.FxBroker
{
    /// <summary>
    /// History for the charts: a HistoryRequest is served by the chart server, and its bars come
    /// back as one HistoryResponse marked Tail.
    /// </summary>
    public partial class FxBroker
    {
        /// <summary>
        /// History requests waiting for the chart server's bars, keyed by symbol, timeframe asked
        /// of the server, request id and time of the request.
        /// </summary>
        private readonly Dictionary<BarCacheKey, HistoryParameters> barCache = new Dictionary<BarCacheKey, HistoryParameters>();

        public event EventHandler<EventArgs<HistoryResponse>> HistoryResponse;
        public event EventHandler<EventArgs<string>> ErrorInfoResponse;

        public IList<GALNOTIA.Common.Classes.Instrument> ChartInstrumentList
        {
            get
            {
                if (chartClient == null)
                {
                    return new List<GALNOTIA.Common.Classes.Instrument>();
                }
                return chartClient.InstrumentList.Select(ToInstrument).ToList();
            }
        }

        /// <summary>
        /// Asks the chart server for the bars of a HistoryRequest; the interval is in minutes, or
        /// in days for Periodicity.EveryDay. A failure is reported through ErrorInfoResponse with
        /// the request id in its text.
        /// </summary>
        public void Send(RequestMessage message)
        {
            HistoryParameters selection = ((HistoryRequest)message).Selection;
            var timeFrame = (TimeFrame)(selection.Periodicity == Periodicity.EveryDay ? selection.Interval * (int)TimeFrame.D1 : selection.Interval);
            var key = new BarCacheKey(selection.Symbol.Symbol, timeFrame, selection.Id, DateTime.Now);
            lock (barCache)
            {
                barCache.Add(key, selection);
            }

            try
            {
                chartClient.GetAllData(selection.Symbol.Symbol, timeFrame);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex);
                lock (barCache)
                {
                    barCache.Remove(key);
                }
                EventHandler<EventArgs<string>> handler = ErrorInfoResponse;
                if (handler != null)
                {
                    handler(this, new EventArgs<string>(selection.Id + ": " + ex.Message));
                }
            }
        }

        /// <summary>
        /// Answers the requests waiting for this symbol and timeframe, oldest first, each with its
        /// last BarsCount bars.
        /// </summary>
        private void ChartServerClient_BarDataUpdated(object sender, BarDataUpdatedEventArgs e)
        {
            var match = new BarMatchScope { Scope = new BarUpdateScope { BarArgs = e }, timeframe = ChartServerClient.ToTimeFrame(e.Scale) };
            List<HistoryParameters> requests;
            lock (barCache)
            {
                List<BarCacheKey> keys = barCache.Keys.Where(match.MatchesBar).OrderBy(GetKeyTime).ToList();
                requests = keys.Select(k => barCache[k]).ToList();
                keys.ForEach(k => barCache.Remove(k));
            }

            IList<BarData> bars = (IList<BarData>)chartClient.GetBarDataForInstrumentAndTimeScale(e.InstrumentName, e.Scale) ?? new List<BarData>();
            foreach (HistoryParameters request in requests)
            {
                EventHandler<EventArgs<HistoryResponse>> handler = HistoryResponse;
                if (handler != null)
                {
                    handler(this, new EventArgs<HistoryResponse>(new HistoryResponse { ID = request.Id, Bars = bars.Skip(bars.Count - request.BarsCount).Select(ToBar).ToList(), Tail = true }));
                }
            }
        }
    }
}
