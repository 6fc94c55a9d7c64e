// Stand-in for the chart data server that zaldeMex.Chart's ChartServer connects to (the address the
// trading server gives as Account.chartlink). It listens on 127.0.0.1, keeps a random-walk price per
// instrument, names each instrument the way the client builds its symbols (002's placeholder
// ri.UserText24 of the base and counter currency, as for "EUR/USD"), builds one-minute bars from
// those prices (five days of them are walked at start) and
// speaks the '*'-framed text protocol of 019's parsers: "LOGIN|<type>" -> "LOGIN|OK", "INSTS" ->
// the "INSTS:" list, "M10<scale>-<name>" -> a bar header and packages of base-62 rows; a streaming
// client (type 1) also gets a quote line "<ms>|<name>|<bid>|<ask>|<ms>" for every price move.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using FxServer.BaseFinance;

namespace Stubs.ChartServer
{
    public class ChartDataServer : IDisposable
    {
        private const string Digits62 = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private class Bar
        {
            public DateTime Time;
            public double Open, High, Low, Close;
            public long Volume;
        }

        private class Series
        {
            public string Name;
            public int Digits;
            public double Price;
            public double Spread;
            public readonly List<Bar> Bars = new List<Bar>();
        }

        private class Session
        {
            public TcpClient Client;
            public bool Streaming;
        }

        private readonly TcpListener listener;
        private readonly List<Series> series = new List<Series>();
        private readonly List<Session> sessions = new List<Session>();
        private readonly Random random = new Random();
        private Timer tickTimer;

        /// <param name="instruments">"name:price:digits" each, e.g. "EUR/USD:1.1:5".</param>
        public ChartDataServer(int port, params string[] instruments)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            foreach (string instrument in instruments.Length > 0 ? instruments : new[] { "USD/JPY:150:3", "EUR/USD:1.1:5", "EUR/JPY:162:3", "GBP/JPY:190:3", "AUD/JPY:98:3" })
            {
                string[] f = instrument.Split(':');
                string[] currencies = f[0].Split('/');
                int digits = int.Parse(f[2]);
                series.Add(new Series { Name = string.Format(ri.UserText24, currencies[0], currencies[1]), Price = double.Parse(f[1], CultureInfo.InvariantCulture), Digits = digits, Spread = 20 * Math.Pow(10, -digits) });
            }
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            DateTime now = DateTime.UtcNow;
            for (DateTime t = now.AddDays(-5); t < now; t = t.AddSeconds(15))
            {
                foreach (Series s in series)
                {
                    Move(s, t);
                }
            }
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
            tickTimer = new Timer(_ => Tick(), null, 200, 200);
        }

        public void Dispose()
        {
            if (tickTimer != null)
            {
                tickTimer.Dispose();
            }
            listener.Stop();
            lock (sessions)
            {
                sessions.ForEach(s => s.Client.Close());
                sessions.Clear();
            }
        }

        public static void Main(string[] args)
        {
            using (var server = new ChartDataServer(args.Length > 0 ? int.Parse(args[0]) : 22408, args.Skip(1).ToArray()))
            {
                server.Start();
                Console.WriteLine("Chart data server on 127.0.0.1:" + server.Port + "; Enter stops it.");
                Console.ReadLine();
            }
        }

        private void Move(Series s, DateTime time)
        {
            lock (s)
            {
                double pip = Math.Pow(10, -s.Digits);
                s.Price = Math.Round(Math.Max(s.Price + (random.Next(21) - 10) * pip, pip), s.Digits);
                DateTime minute = new DateTime(time.Ticks - time.Ticks % TimeSpan.TicksPerMinute, DateTimeKind.Utc);
                Bar last = s.Bars.Count > 0 ? s.Bars[s.Bars.Count - 1] : null;
                if (last == null || last.Time != minute)
                {
                    s.Bars.Add(new Bar { Time = minute, Open = s.Price, High = s.Price, Low = s.Price, Close = s.Price, Volume = 1 });
                }
                else
                {
                    last.High = Math.Max(last.High, s.Price);
                    last.Low = Math.Min(last.Low, s.Price);
                    last.Close = s.Price;
                    last.Volume++;
                }
            }
        }

        private void Tick()
        {
            DateTime now = DateTime.UtcNow;
            foreach (Series s in series)
            {
                Move(s, now);
                string ms = JavaTime(now).ToString(CultureInfo.InvariantCulture);
                string line;
                lock (s)
                {
                    line = ms + "|" + s.Name + "|" + Format(s.Price, s.Digits) + "|" + Format(s.Price + s.Spread, s.Digits) + "|" + ms;
                }
                Session[] streaming;
                lock (sessions)
                {
                    streaming = sessions.Where(x => x.Streaming).ToArray();
                }
                foreach (Session session in streaming)
                {
                    Write(session, new[] { line });
                }
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    var session = new Session { Client = listener.AcceptTcpClient() };
                    lock (sessions)
                    {
                        sessions.Add(session);
                    }
                    new Thread(() => Serve(session)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // the listener was stopped
            }
        }

        private void Serve(Session session)
        {
            var pending = new StringBuilder();
            var buffer = new byte[4096];
            try
            {
                NetworkStream stream = session.Client.GetStream();
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    pending.Append(Encoding.ASCII.GetString(buffer, 0, count));
                    string text = pending.ToString();
                    int start, end;
                    while ((start = text.IndexOf('*')) >= 0 && (end = text.IndexOf('*', start + 1)) > 0)
                    {
                        Handle(session, text.Substring(start + 1, end - start - 1));
                        text = text.Substring(end + 1);
                    }
                    pending.Clear().Append(text);
                }
            }
            catch (Exception)
            {
                // the client went away
            }
            lock (sessions)
            {
                sessions.Remove(session);
            }
            session.Client.Close();
        }

        private void Handle(Session session, string request)
        {
            if (request.StartsWith("LOGIN|"))
            {
                session.Streaming = request.Substring("LOGIN|".Length) == "1";
                Write(session, new[] { "LOGIN|OK" });
            }
            else if (request == "INSTS")
            {
                Write(session, new[] { "INSTS:" + string.Join(",", series.Select((s, i) => s.Name + "|" + s.Digits + "|" + i + "|1|00:00:00|5|23:59:00|00:00:00|00:00:00|1|1")) });
            }
            else if (request.StartsWith("M10"))
            {
                int scale = int.Parse(request.Substring(3, request.IndexOf('-') - 3));
                Series s = series.FirstOrDefault(x => x.Name == request.Substring(request.IndexOf('-') + 1));
                List<Bar> bars = s == null ? new List<Bar>() : Aggregate(s, scale);
                Write(session, BarReply(request, s == null ? 0 : s.Digits, scale, bars));
            }
        }

        private List<Bar> Aggregate(Series s, int scale)
        {
            var result = new List<Bar>();
            lock (s)
            {
                foreach (Bar bar in s.Bars)
                {
                    DateTime time = BarStart(bar.Time, scale);
                    Bar last = result.Count > 0 ? result[result.Count - 1] : null;
                    if (last == null || last.Time != time)
                    {
                        result.Add(new Bar { Time = time, Open = bar.Open, High = bar.High, Low = bar.Low, Close = bar.Close, Volume = bar.Volume });
                    }
                    else
                    {
                        last.High = Math.Max(last.High, bar.High);
                        last.Low = Math.Min(last.Low, bar.Low);
                        last.Close = bar.Close;
                        last.Volume += bar.Volume;
                    }
                }
            }
            return result;
        }

        // Scales as numbered by zaldeMex.Chart.TimeScale: 1 minute, 2 hour, 3 day, 4 week, 5 month,
        // 6-8 five, fifteen and thirty minutes, 9-10 two and four hours.
        private static DateTime BarStart(DateTime t, int scale)
        {
            switch (scale)
            {
                case 3: return t.Date;
                case 4: return t.Date.AddDays(-(int)t.DayOfWeek);
                case 5: return new DateTime(t.Year, t.Month, 1, 0, 0, 0, DateTimeKind.Utc);
            }
            int minutes = new[] { 1, 1, 60, 1, 1, 1, 5, 15, 30, 120, 240 }[scale];
            long ticks = minutes * TimeSpan.TicksPerMinute;
            return new DateTime(t.Ticks - t.Ticks % ticks, DateTimeKind.Utc);
        }

        private static List<string> BarReply(string request, int digits, int scale, List<Bar> bars)
        {
            var packages = new List<string>();
            double pip = Math.Pow(10, digits);
            var rows = new StringBuilder();
            for (int i = 0; i < bars.Count; i++)
            {
                Bar bar = bars[i];
                long open = (long)Math.Round(bar.Open * pip), high = (long)Math.Round(bar.High * pip);
                long low = (long)Math.Round(bar.Low * pip), close = (long)Math.Round(bar.Close * pip);
                rows.Append(i == 0
                    ? "B/" + request.Substring(request.IndexOf('-') + 1) + ">" + scale + ">" + Int62(JavaTime(bar.Time))
                    : ((long)(bar.Time - bars[i - 1].Time).TotalMinutes).ToString(CultureInfo.InvariantCulture));
                rows.Append("|" + Int62(open) + "+" + Int62(high - open) + "-" + Int62(high - low) + "+" + Int62(close - low)
                    + "|" + Int62(bar.Volume) + "|" + Int62(close - low) + ";");
                if ((i + 1) % 100 == 0 || i == bars.Count - 1)
                {
                    packages.Add(rows.ToString());
                    rows.Clear();
                }
            }
            packages.Insert(0, request + "|1|" + digits + "|" + packages.Count);
            return packages;
        }

        private void Write(Session session, IEnumerable<string> messages)
        {
            byte[] data = Encoding.ASCII.GetBytes(string.Concat(messages.Select(m => "*" + m + "*")));
            try
            {
                lock (session)
                {
                    session.Client.GetStream().Write(data, 0, data.Length);
                }
            }
            catch (Exception)
            {
                session.Client.Close();
            }
        }

        private static long JavaTime(DateTime utc)
        {
            return (long)(utc - Epoch).TotalMilliseconds;
        }

        private static string Int62(long value)
        {
            string text = "";
            do
            {
                text = Digits62[(int)(value % 62)] + text;
                value /= 62;
            }
            while (value > 0);
            return text;
        }

        private static string Format(double price, int digits)
        {
            return price.ToString("F" + digits, CultureInfo.InvariantCulture);
        }
    }
}
