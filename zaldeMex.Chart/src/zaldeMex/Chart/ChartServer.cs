using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using App.State;
using FeedParsing;
using QuoteParsing;
using zaldeMex.Common.EventArgs;
using zaldeMex.Net;
using NLog;

namespace zaldeMex.Chart
{
    /// <summary>
    /// Client of the chart data server over TCP. Every message is ASCII text framed by '*'. The client
    /// sends "LOGIN|&lt;server type&gt;", "INSTS" and "M10&lt;scale&gt;-&lt;name&gt;"; the server answers
    /// "LOGIN|OK", an "INSTS:" list, quote lines, and for bars a header
    /// "M10&lt;scale&gt;-&lt;name&gt;|&lt;z&gt;|&lt;decimal place&gt;|&lt;n&gt;" followed by n packages of rows.
    /// </summary>
    public class ChartServer : IDisposable
    {
        static ILogger logger_ = LogManager.GetCurrentClassLogger();

        private readonly IPEndPoint endPoint;
        private readonly ServerType serverType;
        /// <summary>
        /// Holds the instrument registry and the bar store that the reader thread fills.
        /// </summary>
        private readonly AppState appState = new AppState();
        private readonly ResponseParser parser = new ResponseParser();
        /// <summary>
        /// Set to null by Stop; the reader compares its own client against this to tell a
        /// deliberate stop from a dropped connection.
        /// </summary>
        private TcpClient tcpClient;

        // Packages of the bar reply being received, the header first; null between replies.
        private List<BufferPackage> barPackages;
        /// <summary>
        /// Packages still to come after the header; at 0 the reply is parsed.
        /// </summary>
        private int pendingBarPackages;
        private string pendingInstrumentName;
        private TimeScale pendingScale;

        public event EventHandler ConnectionCompleted;
        public event EventHandler PlatformLogin;
        public event EventHandler<BarDataUpdatedEventArgs> BarDataUpdated;
        public event EventHandler<QuoteUpdatedEventArgs> QuoteUpdated;
        public event EventHandler<ErrorEventArgs> Error;

        public ChartServer(IPEndPoint endPoint, ServerType serverType)
        {
            this.endPoint = endPoint;
            this.serverType = serverType;
        }

        public bool IsRunning { get; private set; }

        public ReadOnlyCollection<Instrument> InstrumentList
        {
            get { return appState.GetInstrumentRegistry().Instruments; }
        }

        public void Start()
        {
            var client = new TcpClient(endPoint.AddressFamily);
            client.Connect(endPoint);
            tcpClient = client;
            IsRunning = true;
            // The reader gets the client itself, not the field, so that comparison still works
            // after Stop.
            new Thread(Read) { IsBackground = true }.Start(client);

            // Requests sent by ConnectionCompleted handlers are answered before the login, so the
            // instrument list is in when PlatformLogin is raised.
            EventHandler handler = ConnectionCompleted;
            if (handler != null)
            {
                handler(this, System.EventArgs.Empty);
            }
            Send("LOGIN|" + (int)serverType);
        }

        public void Stop()
        {
            // The field is cleared before Close, so the reader's failure is neither logged nor
            // raised as Error.
            IsRunning = false;
            TcpClient client = tcpClient;
            tcpClient = null;
            if (client != null)
            {
                client.Close();
            }
        }

        public void SubmitRetrieveAll()
        {
            Send("INSTS");
        }

        public void SubmitGetAllData(string instrumentName, TimeScale scale)
        {
            Send("M10" + (int)scale + "-" + instrumentName);
        }

        public ReadOnlyCollection<BarData> GetBarDataForInstrumentAndTimeScale(string instrumentName, TimeScale scale)
        {
            return appState.GetBarStore().GetBars(instrumentName, scale);
        }

        private void Send(string text)
        {
            byte[] data = Encoding.ASCII.GetBytes("*" + text + "*");
            // Serialises writes, so frames sent from different threads never interleave. Only
            // valid while running: after Stop tcpClient is null.
            lock (endPoint)
            {
                tcpClient.GetStream().Write(data, 0, data.Length);
            }
        }

        private void Read(object state)
        {
            var client = (TcpClient)state;
            // Starts at 8192 bytes and grows when full.
            var bp = new BufferPackage { buffer = new byte[8192] };
            try
            {
                NetworkStream stream = client.GetStream();
                int count;
                while ((count = stream.Read(bp.buffer, bp.BytesCount, bp.buffer.Length - bp.BytesCount)) > 0)
                {
                    bp.BytesCount += count;
                    string payload;
                    // A frame split across reads stays in the buffer until its closing '*' arrives.
                    while ((payload = parser.ExtractFramedPayload(bp)) != null)
                    {
                        // The payload starts at the front of the buffer and keeps both '*'. The
                        // rest is moved to the front, which relies on ASCII giving one byte per
                        // character.
                        bp.BytesCount -= payload.Length;
                        Array.Copy(bp.buffer, payload.Length, bp.buffer, 0, bp.BytesCount);
                        Handle(payload.Substring(1, payload.Length - 2));
                    }
                    // A full buffer would make the next Read ask for 0 bytes, which returns 0 and
                    // would end the loop as if the server had closed.
                    if (bp.BytesCount == bp.buffer.Length)
                    {
                        Array.Resize(ref bp.buffer, bp.buffer.Length * 2);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions after a deliberate Stop are expected and not logged.
                if (client == tcpClient)
                {
                    logger_.Log(LogLevel.Warn, ex);
                }
            }

            // Reached on a close or a failure; Error is raised only when Stop did not cause it.
            if (client == tcpClient)
            {
                Stop();
                EventHandler<ErrorEventArgs> handler = Error;
                if (handler != null)
                {
                    handler(this, new ErrorEventArgs());
                }
            }
        }

        private void Handle(string text)
        {
            // While a bar reply is pending, every frame counts as one of its packages, quotes
            // included.
            if (barPackages != null)
            {
                barPackages.Add(ToPackage(text));
                pendingBarPackages--;
            }
            else if (text.StartsWith("INSTS:"))
            {
                foreach (Instrument instrument in parser.ParseInstruments(text))
                {
                    appState.GetInstrumentRegistry().AddOrUpdate(instrument);
                }
            }
            else if (text.StartsWith("M10"))
            {
                // For a header "M105-EURUSD|z|3|2" the scale is 5, the name EURUSD, and 2 packages
                // follow.
                string[] header = text.Split('|');
                int nameIndex = header[0].IndexOf('-');
                pendingScale = (TimeScale)int.Parse(header[0].Substring("M10".Length, nameIndex - "M10".Length));
                pendingInstrumentName = header[0].Substring(nameIndex + 1);
                pendingBarPackages = int.Parse(header[3]);
                // The header is kept as the first package for the parser.
                barPackages = new List<BufferPackage> { ToPackage(text) };
            }
            else
            {
                Quote quote = QuoteLineParser.ParseQuote(text);
                if (quote != null)
                {
                    EventHandler<QuoteUpdatedEventArgs> handler = QuoteUpdated;
                    if (handler != null)
                    {
                        handler(this, new QuoteUpdatedEventArgs(quote));
                    }
                }
                else if (parser.ParseKeyValuePairs(text).ContainsKey("LOGIN"))
                {
                    EventHandler handler = PlatformLogin;
                    if (handler != null)
                    {
                        handler(this, System.EventArgs.Empty);
                    }
                }
            }

            // Checked after every frame, including the header, so a header announcing 0 packages
            // completes at once.
            if (barPackages != null && pendingBarPackages == 0)
            {
                foreach (BarData bar in parser.ParseBars(barPackages))
                {
                    appState.GetBarStore().AddBar(bar);
                }
                // Cleared before the event, so a request sent from a handler starts a fresh reply.
                barPackages = null;

                EventHandler<BarDataUpdatedEventArgs> handler = BarDataUpdated;
                if (handler != null)
                {
                    handler(this, new BarDataUpdatedEventArgs(pendingInstrumentName, pendingScale));
                }
            }
        }

        private static BufferPackage ToPackage(string text)
        {
            // ASCII, so the package's byte count equals the text length.
            byte[] data = Encoding.ASCII.GetBytes(text);
            return new BufferPackage { buffer = data, BytesCount = data.Length };
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
