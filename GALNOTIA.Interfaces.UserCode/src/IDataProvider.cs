using System;
using System.Collections.Generic;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using zaldeMex.Settings;
using ixroRo;

namespace GALNOTIA.Interfaces
{
    /// <summary>
    /// Connection, quotes, instruments, history and the watch list, as GALNOTIA.DataFeed.DataProvider
    /// serves them.
    /// </summary>
    public interface IDataProvider
    {
        List<string> AvailableDatafeeds { get; }

        event EventHandler<EventArgs<List<SystemMessage>>> SystemMessageReceived;

        event EventHandler<EventArgs<string>> ServerMessage;

        /// <summary>
        /// Quotes and history arrive by event, so handlers run on whatever thread raises them.
        /// </summary>
        event Action<Quote> NewQuote;

        event Action<string, IEnumerable<Bar>> HistoryReady;

        event Action<ConnectionStatus, string> ConnectionStatusChanged;

        List<Instrument> Instruments { get; }

        IList<Instrument> ChartInstruments { get; }

        IList<Quote> LatestQuotesList { get; }

        bool IsConnected { get; }

        void Subscribe(string symbol);

        void Unsubscribe(string symbol);

        /// <summary>
        /// GetHistory returns no bars; HistoryReady is the event that carries bars, with a string
        /// beside them.
        /// </summary>
        void GetHistory(string id, string symbol, TimeFrame tf, int bars);

        string GetTerminal(EnvironmentSettings.Environment environment);

        Instrument GetInstrumentBySymbol(string symbol);

        Instrument GetInstrumentByContract(string contract);

        void UpdateInstrumentSettings(List<Contract> constractList);

        Quote GetQuote(string symbol);

        /// <summary>
        /// The outcome is handed to loginResult rather than returned.
        /// </summary>
        void Login(FxServerAdapter.UserLogin login, int startPathIndex, EnvironmentSettings.Environment environment, Action<string> loginResult);

        /// <summary>
        /// Unlike Login, Reconnect and ChangeConnection return their outcome as a string.
        /// </summary>
        string Reconnect();

        string ChangeConnection(int pathIndex);

        void Logout();

        List<Instrument> GetAvailableInstruments();

        /// <summary>
        /// The watch list is read and written as whole lists of symbols.
        /// </summary>
        List<string> GetWatchListSymbols();

        void SaveWatchListSymbols(List<string> symbols);
    }
}
