using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Net;
using System.Threading;

using GALNOTIA.Common;
using GALNOTIA.Common.Enums;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Log;

using zaldeMex.Chart;
using zaldeMex.Common;
using zaldeMex.Common.EventArgs;
using zaldeMex.Languages;

using OperationTimeoutException = System.TimeoutException;
using EventArgs = System.EventArgs;
using Instrument = zaldeMex.Chart.Instrument;


namespace GALNOTIA.FxBroker
{
    ///<summary>
    ///
    /// Client wrapper for one-direction connect to chart server
    ///
    ///</summary>
    public class ChartServerClient : IDisposable
    {
        /// <summary>
        /// Guards Connect, Disconnect, the error handler and GetAllData, so a start/stop pair or a
        /// data request never interleaves with another.
        /// </summary>
        private readonly object loginSyncObject = new object();
        /// <summary>
        /// Auto-reset, so each Set from the login handler releases exactly one waiting Connect and
        /// then clears itself.
        /// </summary>
        private EventWaitHandle waitHandle;
        private ChartServer chartServer;

         // M4 custom event forwarding mechanism to EA
        public event EventHandler<EventArgs<List<SystemMessage>>> SystemMessageReceived;

        #region M4 SendSystemMessage

        /// <summary>
        /// This method will trigger an event to notify system has some messages for client
        /// </summary>
        /// <param name="message"></param>
        private void SendSystemMessage(string message)
        {
            // fire event
            EventHandler<EventArgs<List<SystemMessage>>> handler = SystemMessageReceived;
            if (handler != null)
            {
                // Every message raised here is typed as an error with an empty title and the local
                // time.
                SystemMessage systemMessage = new SystemMessage() { MessageTime = DateTime.Now, Title = "", Message = message, MessageType = SystemMessage.Type.Error };
                List<SystemMessage> messages = new List<Common.SystemMessage>();
                messages.Add(systemMessage);
                // The handler copy taken above is invoked, so a subscriber removing itself
                // meanwhile cannot cause a null call.
                handler(this, new EventArgs<List<SystemMessage>>(messages));
            }
        }
        #endregion

        /// <summary>
        /// These events needed for transferring ChartServer events
        /// to Core Shell, that is only one that can use it.
        /// </summary>
        public event EventHandler<BarDataUpdatedEventArgs> BarDataUpdated;
        public event EventHandler<QuoteUpdatedEventArgs> TickReceived;

        /// <summary>
        /// These wrappers needed for firing ChartServer events
        /// to Core Shell, that is only one that can use it.
        /// </summary>
        private void OnBarDataUpdated(BarDataUpdatedEventArgs e)
        {
            EventHandler<BarDataUpdatedEventArgs> handler = BarDataUpdated;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnTickReceived(QuoteUpdatedEventArgs e)
        {
            EventHandler<QuoteUpdatedEventArgs> handler = TickReceived;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Open the connection for given server type
        /// </summary>
        /// <param name="serverType">Server type to init connection</param>
        public ChartServerClient(String host, int port, ServerType serverType)
        {
            // needed to wait for login on connect
            waitHandle = new AutoResetEvent(false);
            // The host name is resolved once here; the server keeps this endpoint for every later
            // Start.
            IPEndPoint ipEndpoint = FxServerAdapter.NetUtil.GetIPEndPointFromHostName(host, port);
            // Chart server initialization
            chartServer = new ChartServer(ipEndpoint, serverType);
            chartServer.ConnectionCompleted += ChartServer_ConnectionCompleted;
            // PlatformLogin is subscribed twice, so each login calls the handler twice; with an
            // auto-reset event the second Set can leave the handle signalled after the wait has
            // already returned.
            chartServer.PlatformLogin += ChartServer_PlatformLogin;
            chartServer.BarDataUpdated += ChartServer_BarDataUpdated;
            chartServer.PlatformLogin += ChartServer_PlatformLogin;
            chartServer.QuoteUpdated += ChartServer_QuoteUpdated;
        }

        ///<summary>
        /// Connect client to server
        ///</summary>
        public void Connect()
        {
            lock (loginSyncObject)
            {
                // Error is subscribed on every Connect call; any earlier subscription is removed
                // first so only one remains.
                chartServer.Error -= new EventHandler<ErrorEventArgs>(ChartServer_Error);
                chartServer.Error += new EventHandler<ErrorEventArgs>(ChartServer_Error);
                if (!chartServer.IsRunning)
                {
                    // Clears any login signal left from an earlier session so the wait below only
                    // counts a login for this Start.
                    waitHandle.Reset();
                    chartServer.Start();

                    try
                    {
                       
                       // Waits up to one minute for PlatformLogin. WaitOne reports a timeout by
                       // returning false, which is turned into a timeout exception handled below.
                       var result =  waitHandle.WaitOne(new TimeSpan(0,1,0));                       
                       if (!result)
                       {
                           throw new OperationTimeoutException();
                       }

                    }
                    catch (OperationTimeoutException e)
                    {
                        Logger.Log(NLog.LogLevel.Warn, e);
                        SendSystemMessage(Messages.CHART_SERVER_LOGIN_TIMEOUT);
                        // Disconnect if timeout reached and nothing happen
                        Disconnect();
                    }
                }
            }
        }

        ///<summary>
        /// Disconct client from server
        ///</summary>
        public void Disconnect()
        {
            lock (loginSyncObject)
            {
                // A new delegate over the same method compares equal, so this removes one earlier
                // subscription.
                chartServer.Error -= new EventHandler<ErrorEventArgs>(ChartServer_Error);
                chartServer.Stop();
            }
        }

        private void ChartServer_PlatformLogin(object sender, EventArgs e)
        {
            if (waitHandle != null)
            {
                // Runs on the server's thread and releases the Connect call blocked on the wait,
                // which still holds the lock.
                waitHandle.Set();
            }
        }

        private void ChartServer_Error(object sender, ErrorEventArgs e)
        {
            // Uses the same lock as Connect; if an error arrives while Connect is waiting for
            // login, this handler blocks until that wait ends.
            lock (loginSyncObject)
            {
                // Stop chart server(possible it already stopped)
                chartServer.Stop();
                // Fire message
                SendSystemMessage(Messages.CHART_SERVER_ERROR_DETECTED);
            }
        }

        private void ChartServer_ConnectionCompleted(object sender, EventArgs e)
        {
            // Once the socket is up, asks the server for everything before any per-symbol request
            // is made.
            chartServer.SubmitRetrieveAll();
        }

        /// <summary>
        /// Update bar data for given instrument name and timeframe
        /// </summary>
        /// <param name="symbol">Instrument name, for example EURCHF</param>
        /// <param name="timeFrame">Timeframe type e.g. TimeFrame.H1 </param>
        public void GetAllData(String symbol, TimeFrame timeFrame)
        {
            lock (loginSyncObject)
            {
                // retrieve new data
                try
                {
                    // On a failure the request is retried exactly once; an exception from the
                    // retry reaches the caller.
                    GetAllData_Internal(symbol, ToTimeScale(timeFrame));
                }
                catch (Exception ex)
                {
                    Logger.Log(NLog.LogLevel.Error, ex, Messages.CHART_SERVER_CONNECTION_INTERRUPTED);
                    GetAllData_Internal(symbol, ToTimeScale(timeFrame));
                }
            }
        }

        private void GetAllData_Internal(string symbol, TimeScale timeScale)
        {
            Logger.Log(NLog.LogLevel.Trace, Messages.CHART_SERVER_RECONNECT_ATTEMPT);

            if (!chartServer.IsRunning)
            {
                // Connect takes loginSyncObject again; this is allowed because Monitor locks are
                // re-entrant on the same thread.
                Connect();
            }

            // Get data for symbol
            chartServer.SubmitGetAllData(symbol, timeScale);
        }

        /// <summary>
        /// Update recent bar chart data for a given instrument
        /// </summary>
        /// <param name="instrumentName"></param>
        /// <param name="scale"></param>
        /// <returns></returns>
        public ReadOnlyCollection<BarData> GetBarDataForInstrumentAndTimeScale(string instrumentName, TimeScale scale)
        {
            // Reads the server's current bar store and does not send a request; call GetAllData
            // first to fill it.
            return chartServer.GetBarDataForInstrumentAndTimeScale(instrumentName, scale);
        }

        /// <summary>
        /// List of defined instruments
        /// </summary>
        public ReadOnlyCollection<Instrument> InstrumentList { get { return chartServer.InstrumentList; } }

        // Internal handler for quote data
        // this one then calls OnTickReceived, that is only one who can fire an event
        void ChartServer_QuoteUpdated(object sender, QuoteUpdatedEventArgs e)
        {
            OnTickReceived(e);
        }

        void ChartServer_BarDataUpdated(object sender, BarDataUpdatedEventArgs e)
        {
            // That shit calls OnBarDataUpdated, that is only one who can fire an event
            OnBarDataUpdated(e);
        }

        // Convert enumerations
        public static TimeScale ToTimeScale(TimeFrame timeframe)
        {
            // Unlisted timeframes fall back to one hour. ToTimeFrame falls back to one day
            // instead, so an unknown value does not round-trip.
            switch (timeframe)
            {
                case TimeFrame.D1: return TimeScale.TS_1_DAY;
                case TimeFrame.H1: return TimeScale.TS_60_MIN;
                case TimeFrame.M1: return TimeScale.TS_1_MIN;
                case TimeFrame.M15: return TimeScale.TS_15_MIN;
                case TimeFrame.M30: return TimeScale.TS_30_MIN;
                case TimeFrame.M5: return TimeScale.TS_5_MIN;
                case TimeFrame.MN1: return TimeScale.TS_1_MONTH;
                case TimeFrame.W1: return TimeScale.TS_1_WEEK;
                case TimeFrame.H4: return TimeScale.TS_4_HOUR;
                default: return TimeScale.TS_60_MIN;
            }
        }

        /// <summary>
        /// Inverse of ToTimeScale for the nine mapped scales; any other scale becomes PERIOD_D1.
        /// </summary>
        public static TimeFrame ToTimeFrame(TimeScale timeScale)
        {
            switch (timeScale)
            {
                case TimeScale.TS_1_DAY: return TimeFrame.D1;
                case TimeScale.TS_60_MIN: return TimeFrame.H1;
                case TimeScale.TS_1_MIN: return TimeFrame.M1;
                case TimeScale.TS_15_MIN: return TimeFrame.M15;
                case TimeScale.TS_30_MIN: return TimeFrame.M30;
                case TimeScale.TS_5_MIN: return TimeFrame.M5;
                case TimeScale.TS_1_MONTH: return TimeFrame.MN1;
                case TimeScale.TS_1_WEEK: return TimeFrame.W1;
                case TimeScale.TS_4_HOUR: return TimeFrame.H4;
                default: return TimeFrame.D1;
            }
        }

        #region Implementation of IDisposable

        /// <summary>
        /// Public implementation of Dispose pattern callable by consumers.
        /// </summary>
        public void Dispose()
        {
            // Releases the server and wait handle; the finalizer is suppressed because there is
            // nothing unmanaged left to free.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~ChartServerClient()
        {
            Dispose(false);
        }

        /// <summary>
        /// Protected implementation of Dispose pattern.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Only runs on explicit Dispose; during finalization the managed objects may already
            // have been collected, so they are left alone.
            if (disposing)
            {
                // Free any other managed objects here.
                if (chartServer != null)
                {
                    chartServer.Dispose();
                }

                // Wait event
                waitHandle.Dispose();
            }
            // Free any unmanaged objects here.
        }

        #endregion
    }
}
