using System;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.UserSettings;

namespace GALNOTIA.Interfaces.UserCode
{
    /// <summary>
    /// The saved settings of the terminal, as GALNOTIA.Core.Settings keeps them.
    /// </summary>
    public interface ISettings
    {
        event EventHandler<EventArgs<PriceThemeEnum>> PriceThemeChanged;

        /// <summary>
        /// Paired with PriceThemeChanged, so callers can raise the event from outside.
        /// </summary>
        void RaisePriceThemeChanged(PriceThemeEnum theme);

        void CheckAndInitialiseDefaults();

        /// <summary>
        /// Workspace, chart settings and contract default settings are kept as raw bytes.
        /// </summary>
        byte[] Workspace { get; set; }

        byte[] ChartSettings { get; set; }

        byte[] ContractDefaultSettings { get; set; }

        string UserName { get; set; }

        /// <summary>
        /// The culture is a string here, whereas ICore.CurrentCluture is a CultureInfo.
        /// </summary>
        string CurrentCulture { get; set; }

        string Environment { get; set; }

        /// <summary>
        /// RouteId is an EnvironmentEnum, while Environment is a plain string.
        /// </summary>
        zaldeMex.Settings.EnvironmentEnum RouteId { get; set; }

        string DisclaimerVersion { get; set; }

        string DealEventSound { get; set; }

        string OrderEventSound { get; set; }

        string BidAlertEventSound { get; set; }

        string AskAlertEventSound { get; set; }

        string LostConnectionSound { get; set; }

        Version FxServerClientVersion { get; set; }

        PriceThemeEnum PriceTheme { get; set; }

        ColorThemeEnum ColorTheme { get; set; }

        int WatchListTab { get; set; }

        int ScreenFontSize { get; set; }
    }
}
