using System;
using System.IO;
using System.Xml.Serialization;
using FxServerAdapter;

namespace zaldeMex.Settings
{
    /// <summary>
    /// The Live and Demo trading environments and the web pages of the platform, read from
    /// EnvironmentSettings.xml beside the program.
    /// </summary>
    public static class EnvironmentSettings
    {
        public const string FileName = "EnvironmentSettings.xml";

        public static readonly Environment Live;
        public static readonly Environment Demo;
        public static readonly string AppUpdateURL;
        /// <summary>
        /// Fallback server list when the terminal lookup gives none: entries split by
        /// "#HOSTDELIMITER", fields by "^=^", addresses by "##" as host:port.
        /// </summary>
        public static readonly string LivePlatforms;
        public static readonly string DemoPlatforms;
        public static readonly string RegisterDemoAccountPage_en;
        public static readonly string RegisterDemoAccountPage_tc;
        public static readonly string RegisterDemoAccountPage_sc;
        public static readonly string RegisterDemoAccountPage_ja;

        static EnvironmentSettings()
        {
            SettingsFile file = Load();
            Live = file.Live;
            Demo = file.Demo;
            AppUpdateURL = file.AppUpdateURL;
            LivePlatforms = file.LivePlatforms;
            DemoPlatforms = file.DemoPlatforms;
            RegisterDemoAccountPage_en = file.RegisterDemoAccountPage_en;
            RegisterDemoAccountPage_tc = file.RegisterDemoAccountPage_tc;
            RegisterDemoAccountPage_sc = file.RegisterDemoAccountPage_sc;
            RegisterDemoAccountPage_ja = file.RegisterDemoAccountPage_ja;
        }

        private static SettingsFile Load()
        {
            using (var stream = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName)))
            {
                return (SettingsFile)new XmlSerializer(typeof(SettingsFile)).Deserialize(stream);
            }
        }

        /// <summary>
        /// One trading environment: dealing servers (one route name per host), price agents, the
        /// manual address and the web links. A struct, so a copy can be given other hosts.
        /// </summary>
        public struct Environment
        {
            public EnvironmentEnum EnvironmentType;
            public string[] RouteNames;
            public string[] HostIPs;
            public int[] Ports;
            public string[] PriceAgentHostIPs;
            public int[] PriceAgentPorts;
            public bool IsManual;
            public string ManualIP;
            public int ManualPort;
            public MessageProtocolVersion MessageProtocolVersion;
            public string ReportGroup;
            public string ResetPasswordURL;
            public string IdentityCheckURL;
            public string BrokerServerName;

            public string[] GetRouteNames()
            {
                return RouteNames;
            }

            /// <summary>
            /// One entry per route, in the order of RouteNames, so a route name's index is its path index.
            /// </summary>
            [XmlIgnore]
            public PathInfo[] JALMEREXRouteList
            {
                get
                {
                    var list = new PathInfo[RouteNames.Length];
                    for (int i = 0; i < list.Length; i++)
                        list[i] = new PathInfo { EnvironmentType = EnvironmentType };
                    return list;
                }
            }

            /// <summary>
            /// Reads this environment's routes (names, hosts and ports) again from the settings file.
            /// </summary>
            public void UpdateEnvironment()
            {
                var source = EnvironmentType == EnvironmentEnum.Live ? Load().Live : Load().Demo;
                RouteNames = source.RouteNames;
                HostIPs = source.HostIPs;
                Ports = source.Ports;
            }
        }

        /// <summary>
        /// One route of an environment.
        /// </summary>
        public class PathInfo
        {
            public EnvironmentEnum EnvironmentType;
        }

        /// <summary>
        /// The layout of the settings file.
        /// </summary>
        [XmlRoot("EnvironmentSettings")]
        public class SettingsFile
        {
            public Environment Live;
            public Environment Demo;
            public string AppUpdateURL;
            public string LivePlatforms;
            public string DemoPlatforms;
            public string RegisterDemoAccountPage_en;
            public string RegisterDemoAccountPage_tc;
            public string RegisterDemoAccountPage_sc;
            public string RegisterDemoAccountPage_ja;
        }
    }
}
