/*
 * Gathers this machine's network identity: its external address as reported by a remote lookup
 * service over TCP, a local IPv4 address from DNS, the local address a socket is bound to, and a
 * MAC address from the fastest active interface. The external lookup resolves the host through
 * GetIPEndPointFromHostName, connects, and takes the reply bytes as text. Its failures are logged
 * and turned into null so the public method can try the fallback host. Other methods either throw
 * or return an empty string when nothing is found, and no state is shared except the logger.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using NLog;
using System.Runtime.CompilerServices;
using zaldeMex.Common.Util;

namespace FxServerAdapter
{
    public sealed class NetUtil
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetExternalIP()
        {
            // Try the configured lookup service first and use the fallback address only when it
            // gives no text, whether from failure or an empty reply. Both default to this machine.
            string result = GetExternalIP(AppConfig.GetString("ExternalIPLookupHost") ?? "127.0.0.1");
            if (string.IsNullOrEmpty(result))
            {
                result = GetExternalIP(AppConfig.GetString("ExternalIPLookupFallbackHost") ?? "127.0.0.1");
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetExternalIP(string server)
        {
            try
            {
                Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // One port (default 17000) applies to both lookup servers. This can throw when the
                // name does not resolve, and the catch below turns that into null.
                IPEndPoint iep = GetIPEndPointFromHostName(server, AppConfig.GetInt("ExternalIPLookupPort", 17000));
                s.NoDelay = true;
                s.Connect(iep);

                byte[] buffer = new byte[1024];
                // A single Receive of up to 1024 bytes is read, and the returned text is whatever
                // that one call delivers.
                int bytes = s.Receive(buffer, 0, 1024, SocketFlags.None);

                // Zero bytes means the peer closed without sending, which yields null and so
                // triggers the fallback host in the public overload.
                if (bytes > 0)
                {
                    return Encoding.UTF8.GetString(buffer, 0, bytes);
                }
                return null;
            }
            catch (Exception ex)
            {
                _logger.Warn(ex);
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IPEndPoint GetIPEndPointFromHostName(string hostName, int port)
        {
            IPAddress[] addresses = Dns.GetHostAddresses(hostName);
            // An empty DNS result becomes an ArgumentException naming hostName; otherwise the
            // first address in the order DNS returns is used.
            if (addresses.Length == 0)
            {
                throw new ArgumentException(
                    ErrorMessageConstants.unableToResolveHostName,
                    "hostName"
                );
            }
            else
            {
                return new IPEndPoint(addresses[0], port);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetLocalIPAddress()
        {
            IPHostEntry host;
            host = Dns.GetHostEntry(Dns.GetHostName());
            // Scans the host's DNS entry in order, skipping IPv6, and returns the first IPv4
            // address; if there is none, the exception below is thrown.
            foreach (IPAddress ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }
            throw new Exception("No network adapters with an IPv4 address in the system!");
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetLocalIPAddress(Socket socket)
        {
            // A null socket, an unbound socket or a non-IP endpoint all yield an empty string
            // rather than an exception.
            if (socket != null
                && socket.LocalEndPoint != null
                && (
                        socket.LocalEndPoint.AddressFamily == AddressFamily.InterNetwork ||
                        socket.LocalEndPoint.AddressFamily == AddressFamily.InterNetworkV6
                    )
               )
            {
                // The family check above makes the endpoint an IPEndPoint here, so the cast result
                // is not null.
                return (socket.LocalEndPoint as IPEndPoint).Address.ToString();
            }
            return string.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetMAC()
        {
            try
            {
                var interfaces = NetworkInterface.GetAllNetworkInterfaces();
                // Only interfaces that are up, carry IPv4 or IPv6, and are neither loopback nor of
                // unknown type qualify.
                var networkInterfaces = interfaces.Where(o =>
                    o.OperationalStatus == OperationalStatus.Up
                    && (o.Supports(NetworkInterfaceComponent.IPv4) || o.Supports(NetworkInterfaceComponent.IPv6))
                    && o.NetworkInterfaceType != NetworkInterfaceType.Loopback
                    && o.NetworkInterfaceType != NetworkInterfaceType.Unknown
                );
         
                // The fastest interface comes first; ties keep their enumeration order because the
                // sort is stable.
                var sortedNetworkInterface = networkInterfaces.OrderByDescending(o => o.Speed);

                // First throws when no interface qualifies, and the catch below turns that into an
                // empty string.
                var defaultInterface = sortedNetworkInterface.First();

                // PhysicalAddress.ToString gives uppercase hex digits with no separators, for
                // example 001122AABBCC.
                var macAddress = defaultInterface.GetPhysicalAddress().ToString();

                const string pattern = ConstantsStringValues.ANTI_ANALYTICS_REGEX_MAC_ADDRESS;
                const string replacement = ConstantsStringValues.EMPTY_STRING;

                // Every match of the pattern is replaced with the configured replacement text.
                return Regex.Replace(macAddress, pattern, replacement);
            }
            catch
            {
                return ConstantsStringValues.EMPTY_STRING;
            }
        }
    }
}
