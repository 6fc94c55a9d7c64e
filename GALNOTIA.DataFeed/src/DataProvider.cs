/*
 * Implements IDataProvider by delegating to two objects. Instrument, quote, subscription and
 * history calls go to a DataManager built in the constructor from the same core and broker. Login,
 * connection and message events go straight to the FxBroker. Batched quote events from the manager
 * are re-raised one quote at a time, and history results are re-raised as HistoryReady. Watchlist
 * symbols are stored as an XML-serialized list of strings at the path given by the core's folder
 * manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using FxServerAdapter;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using GALNOTIA.Interfaces;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.FxBroker;
using zaldeMex.Settings;
using ixroRo;
using Quote = GALNOTIA.Common.Classes.Quote;

namespace GALNOTIA.DataFeed
{
    public class DataProvider: IDataProvider
    {
        private readonly ICore _core;
        private readonly DataManager _dataManager;
        private readonly FxBroker.FxBroker _fxBroker;

        /// <summary>
        /// constructor
        /// </summary>
        public DataProvider(ICore core, FxBroker.FxBroker fxBroker)
        {
            _core = core;
            _fxBroker = fxBroker;

            // create the manager
            _dataManager = new DataManager(_core, fxBroker);
            // stations for the events
            _dataManager.Quote += _dataManager_Quote;
            _dataManager.History += _dataManager_History;
            // The broker is the one feed the program has.
            AvailableDatafeeds = new List<string> { fxBroker.GetType().Name };
        }


        /// <summary>
        /// Holds one name, the runtime type name of the broker passed in, so a subclass of FxBroker
        /// is listed under the subclass's name.
        /// </summary>
        public List<string> AvailableDatafeeds { get; private set; }

        public void SelectDatafeed(string datafeedName)
        {
        }

        /// <summary>
        /// These add and remove accessors store handlers on the broker itself, not on this object.
        /// A handler added here can be removed either here or directly on the broker.
        /// </summary>
        public event EventHandler<EventArgs<List<SystemMessage>>> SystemMessageReceived
        {
            add { _fxBroker.SystemMessageReceived += value;}
            remove { _fxBroker.SystemMessageReceived -= value; }
        }

        public event EventHandler<EventArgs<string>> ServerMessage
        {
            add { _fxBroker.ServerMessage += value; }
            remove { _fxBroker.ServerMessage -= value; }
        }

        public DateTime ServerTime { get; private set; }

        public event Action<Quote> NewQuote;

        public event Action<string, IEnumerable<Bar>> HistoryReady;

        public List<Instrument> Instruments
        {
            // Each read calls GetInstrumentsSnapshot again, so callers that need a consistent list
            // should read the property once and keep the result.
            get { return _dataManager.GetInstrumentsSnapshot(); }
        }

        public IList<Instrument> ChartInstruments
        {
            get { return _dataManager.GetChartInstruments(); }
        }

        public IList<Quote> LatestQuotesList
        {
            get { return _dataManager.LatestQuotesList; }
        }

        public event Action<ConnectionStatus, string> ConnectionStatusChanged
        {
            add { _fxBroker.ConnectionStatusChanged += value; }
            remove { _fxBroker.ConnectionStatusChanged -= value; }
        }

        public void Subscribe(string symbol)
        {
            // Only null is rejected here. An empty string is passed on to the manager unchecked.
            if (symbol == null) throw new ArgumentNullException("symbol");

            _dataManager.Subscribe(symbol);
        }

        public void Unsubscribe(string symbol)
        {
            if (symbol == null) throw new ArgumentNullException("symbol");

            _dataManager.Unsubscribe(symbol);
        }

        public void GetHistory(string id, string symbol, TimeFrame tf, int bars)
        {
            // Only id and symbol are checked. The tf and bars values reach the manager unchanged,
            // with no range check on bars.
            if (id == null) throw new ArgumentNullException("id");
            if (symbol == null) throw new ArgumentNullException("symbol");

            _dataManager.GetHistory(id, symbol, tf, bars);
        }

        public string GetTerminal(EnvironmentSettings.Environment environment)
        {
            return _fxBroker.GetTerminal(environment);
        }

        public Instrument GetInstrumentBySymbol(string symbol)
        {
            if (symbol == null) throw new ArgumentNullException("symbol");

            return _dataManager.GetInstrumentBySymbol(symbol);
        }

        public Instrument GetInstrumentByContract(string contract)
        {
            if (contract == null) throw new ArgumentNullException("contract");

            return _dataManager.GetInstrumentByContract(contract);
        }

        public void UpdateInstrumentSettings(List<Contract> constractList)
        {
            _dataManager.UpdateInstrumentSettings(constractList);
        }

        public Quote GetQuote(string symbol)
        {
            if (symbol == null) throw new ArgumentNullException("symbol");

            return _dataManager.GetQuote(symbol);
        }

        public bool IsConnected
        {
            // True only for Connected. Every other status, ManualDisconnect included, reads as not
            // connected.
            get { return _fxBroker.LastConnectionStatus == ConnectionStatus.Connected; }
        }

        public void Login(UserLogin login,
                          int startPathIndex, // the index of preffered path
                          EnvironmentSettings.Environment environment, // env
            
                          Action<string> loginResult)
        {
            // This sets the flag on the caller's own UserLogin object before the broker sees it,
            // so the caller's object is changed too.
            login.bymanual = true;

            // Both branches below pass the broker's string to loginResult unchanged. The callback
            // runs once per call, synchronously, unless Login throws first.
            var result = _fxBroker.Login(login, startPathIndex, environment);
            if (!String.IsNullOrEmpty(result))
            {
                loginResult(result);
                return;
            }
            loginResult(result);
        }
        public string Reconnect()
        {
            return _fxBroker.ReLogin();
        }

        public string ChangeConnection(int pathIndex)
        {
            return _fxBroker.ChangeConnection(pathIndex);
        }

        public void Logout()
        {
            // Disconnects with the ManualDisconnect status and a null second argument. After this,
            // IsConnected reads false only if the broker updates LastConnectionStatus.
            _fxBroker.Logout(ConnectionStatus.ManualDisconnect, null);
        }

        private void _dataManager_Quote(object sender, EventArgs<List<Quote>> e)
        {
            // One manager event that carries a list becomes one NewQuote call per quote, in list
            // order. A null list would throw here.
            foreach (var quote in e.Value)
                if (NewQuote != null)
                    NewQuote(quote);
        }

        private void _dataManager_History(object sender, EventArgs<string, List<Bar>> e)
        {
            #region logger
            // This is a trace-level log entry that marks every history result arriving from the
            // manager.
            Common.Log.Logger.Log(NLog.LogLevel.Trace, "RECEIVED HISTORY FROM DataManager!!!!!!");
            #endregion
            // The manager's string and bar list are forwarded as-is, and the List<Bar> is exposed
            // as IEnumerable<Bar>.
            if (HistoryReady != null)
                HistoryReady(e.Value1, e.Value2);
        }
        

        /// <summary>
        /// Get all instruments for 'GetAvailableInstruments' dialog
        /// </summary>
        public List<Instrument> GetAvailableInstruments()
        {
            var instruments = new List<Instrument>();
            // The list comes from a single snapshot read. Null entries and instruments with
            // AllowView false are dropped.
            foreach(var instrument in Instruments) {
                if (instrument != null && instrument.AllowView) {
                    instruments.Add(instrument);
                }
            }
            return instruments;
        }

        /// <summary>
        /// Get instruments from watchlist for real watchlist
        /// </summary>
        public List<Instrument> GetWatchListInstruments()
        {
            var instruments = new List<Instrument>();
            // The watchlist file is read again on every call. A null entry in the file makes
            // GetInstrumentBySymbol throw ArgumentNullException.
            var symbols = GetWatchListSymbols();
            foreach (var symbol in symbols) {
                var instrument = GetInstrumentBySymbol(symbol);
                // Symbols that resolve to null, or whose instrument has AllowView false, are
                // skipped. For example, a file listing three symbols with one hidden instrument
                // yields two instruments, in file order.
                if (instrument != null && instrument.AllowView) {
                    instruments.Add(instrument);
                }
            }
            return instruments;
        }

        /// <summary>
        /// Get symbols from watchlist for quickwatchpanel
        /// </summary>
        public List<string> GetWatchListSymbols()
        {
            // A missing file yields an empty list. A file that exists but does not contain an
            // XML-serialized List<string> makes Deserialize throw InvalidOperationException.
            if (File.Exists(_core.FolderManager.WatchListFile))
            {
                var serializer = new XmlSerializer(typeof(List<string>));
                using (var file = File.Open(_core.FolderManager.WatchListFile, FileMode.Open, FileAccess.Read))
                {
                    return (List<string>)serializer.Deserialize(file);
                }
            }
            return new List<string>();
        }

        /// <summary>
        /// Serialize select symbols to WatchList.xml
        /// </summary>
        /// <param name="symbols"></param>
        public void SaveWatchListSymbols(List<string> symbols)
        {
            var serializer = new XmlSerializer(typeof(List<string>));
            // FileMode.Create overwrites an existing file or makes a new one. The format matches
            // what GetWatchListSymbols reads back.
            using (var file = File.Open(_core.FolderManager.WatchListFile, FileMode.Create, FileAccess.Write))
            {
                serializer.Serialize(file, symbols);
            }
        }
    }
}
