/*
 * Holds user settings saved with protobuf-net: byte-array blobs, a user-code DLL name, a route
 * environment, and a string-to-string preference dictionary behind typed properties.
 * CheckAndInitialiseDefaults creates the dictionary if needed and adds a value for each known key.
 * It must run before any preference property is read, because those getters index the dictionary
 * directly and fail when it is null or a key is absent. Typed properties convert between stored
 * text and enums or ints on every access, and the PriceTheme setter raises PriceThemeChanged only
 * when the stored text actually changes.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.UserSettings;
using zaldeMex.Settings;
using ProtoBuf;
using GALNOTIA.Interfaces.UserCode;
namespace GALNOTIA.Core
{
    [ProtoContract]
    public class Settings : ISettings
    {
        /// <summary>
        /// Keys into UserPreferences; the dictionary is serialized with its keys, so changing a
        /// key's text leaves previously saved values unreachable under the new key.
        /// </summary>
        public const string COLOR_THEME = "COLOR_THEME";
        public const string CURRENT_CULTURE = "CURRENT_CULTURE";
        public const string DISCLAIMER_VERSION = "DISCLAIMER_VERSION";
        public const string ENVIRONMENT = "ENVIRONMENT";
        public const string PRICE_THEME = "PRICE_THEME";
        public const string USER_NAME = "USER_NAME";
        public const string WATCH_LIST_TAB = "WATCH_LIST_TAB";
        public const string SCREEN_FONT_SIZE = "SCREEN_FONT_SIZE";

        /// <summary>
        /// Keys for per-event sound settings, each defaulted to an empty string.
        /// </summary>
        public const string DEAL_EVENT = "DEAL_EVENT";
        public const string ORDER_EVENT = "ORDER_EVENT";
        public const string BID_ALERT_EVENT = "BID_ALERT_EVENT";
        public const string ASK_ALERT_EVENT = "ASK_ALERT_EVENT";
        public const string LOST_CONNECTION = "LOST_CONNECTION";

        public event EventHandler<EventArgs<PriceThemeEnum>> PriceThemeChanged;

        public void RaisePriceThemeChanged(PriceThemeEnum theme)
        {
            // Copying the delegate to a local first means a handler unsubscribing between the null
            // check and the call cannot cause a NullReferenceException.
            var handler = PriceThemeChanged;
            if (handler != null)
            {
                handler(this, new EventArgs<PriceThemeEnum>(theme));
            }
        }

        /// <summary>
        /// UserPreferences is left null here; CheckAndInitialiseDefaults creates and fills it.
        /// </summary>
        public Settings()
        {
            UserCodeDll = string.Empty;
        }

        /// <summary>
        /// Adds only missing keys, so saved preferences survive; calling it again after it has run
        /// once changes nothing.
        /// </summary>
        public void CheckAndInitialiseDefaults()
        {
            // Covers a new instance, and loaded data that held no dictionary.
            if (this.UserPreferences == null)
            {
                this.UserPreferences = new ConcurrentDictionary<string, string>();
            }

            // Each block checks ContainsKey and then calls TryAdd; TryAdd never overwrites, so a
            // value added by another thread in between is kept.
            if (!this.UserPreferences.ContainsKey(COLOR_THEME))
            {
                this.UserPreferences.TryAdd(COLOR_THEME, FxConstants.DefaultColourTheme.ToString());
            }

            if (!this.UserPreferences.ContainsKey(CURRENT_CULTURE))
            {
                // FxConstants.InitialLanguage, when set, overrides the lowercased installed UI
                // culture name.
                var culture = CultureInfo.InstalledUICulture.Name.ToLower();
                if (!String.IsNullOrEmpty(FxConstants.InitialLanguage))
                {
                    culture = FxConstants.InitialLanguage;
                }


                // Any name starting with "ro" becomes "ro-RO" and all others become "en-GB":
                // "ro-md" gives "ro-RO", "de-de" gives "en-GB". The installed name is lowercased
                // first, but InitialLanguage is compared as given, so "RO-RO" from it gives
                // "en-GB".
                if (culture.StartsWith("ro"))
                {
                    if (culture.Equals("ro-md") || culture.Equals("ro-cu") || culture.Equals("ro-bg") || culture.Equals("ro-ld") || culture.Equals("ro-ro"))
                    {
                        culture = "ro-RO";
                    }
                    else
                    {
                        culture = "ro-RO";
                    }
                }
                else
                {
                    culture = "en-GB";
                }

                this.UserPreferences.TryAdd(CURRENT_CULTURE, culture);
            }

            if (!this.UserPreferences.ContainsKey(DISCLAIMER_VERSION))
            {
                this.UserPreferences.TryAdd(DISCLAIMER_VERSION, "");
            }

            if (!this.UserPreferences.ContainsKey(ENVIRONMENT))
            {
                this.UserPreferences.TryAdd(ENVIRONMENT, EnvironmentEnum.Live.ToString());
            }

            if (!this.UserPreferences.ContainsKey(PRICE_THEME))
            {
                this.UserPreferences.TryAdd(PRICE_THEME, FxConstants.DefaultPriceTheme.ToString());
            }

            if (!this.UserPreferences.ContainsKey(USER_NAME))
            {
                this.UserPreferences.TryAdd(USER_NAME, "");
            }

            if (!this.UserPreferences.ContainsKey(WATCH_LIST_TAB))
            {
                this.UserPreferences.TryAdd(WATCH_LIST_TAB, FxConstants.WatchListTab.ToString());
            }

            if (!this.UserPreferences.ContainsKey(SCREEN_FONT_SIZE))
            {
                this.UserPreferences.TryAdd(SCREEN_FONT_SIZE, FxConstants.DefaultFontSize.ToString());
            }

            if (!this.UserPreferences.ContainsKey(DEAL_EVENT))
            {
                this.UserPreferences.TryAdd(DEAL_EVENT, "");
            }

            if (!this.UserPreferences.ContainsKey(ORDER_EVENT))
            {
                this.UserPreferences.TryAdd(ORDER_EVENT, "");
            }
            if (!this.UserPreferences.ContainsKey(LOST_CONNECTION))
            {
                this.UserPreferences.TryAdd(LOST_CONNECTION, "");
            }
            if (!this.UserPreferences.ContainsKey(BID_ALERT_EVENT))
            {
                this.UserPreferences.TryAdd(BID_ALERT_EVENT, "");
            }

            if (!this.UserPreferences.ContainsKey(ASK_ALERT_EVENT))
            {
                this.UserPreferences.TryAdd(ASK_ALERT_EVENT, "");
            }
        }

        /// <summary>
        /// protobuf-net identifies members by these numbers in saved data, so renumbering or
        /// reusing one breaks reading existing saved settings.
        /// </summary>
        [ProtoMember(1)]
        public byte[] Workspace { get; set; }

        [ProtoMember(2)]
        public byte[] ChartSettings { get; set; }

        [ProtoMember(3)]
        public string UserCodeDll { get; set; }

        [ProtoMember(4)]
        public byte[] ContractDefaultSettings { get; set; }

        [ProtoMember(5)]
        public ConcurrentDictionary<string, string> UserPreferences { get; set; }

        /// <summary>
        /// The environment type of the route last chosen in the connection menu.
        /// </summary>
        [ProtoMember(6)]
        public EnvironmentEnum RouteId { get; set; }

        /// <summary>
        /// These wrappers read and write UserPreferences directly. The getters throw
        /// KeyNotFoundException if a key was never added, and NullReferenceException if the
        /// dictionary is null.
        /// </summary>
        public string UserName
        {
            get { return this.UserPreferences[USER_NAME]; }
            set { this.UserPreferences[USER_NAME] = value; }
        }

        public string CurrentCulture
        {
            get { return this.UserPreferences[CURRENT_CULTURE]; }
            set { this.UserPreferences[CURRENT_CULTURE] = value; }
        }

        public string Environment
        {
            get { return this.UserPreferences[ENVIRONMENT]; }
            set { this.UserPreferences[ENVIRONMENT] = value; }
        }

        public string DisclaimerVersion
        {
            get { return this.UserPreferences[DISCLAIMER_VERSION]; }
            set { this.UserPreferences[DISCLAIMER_VERSION] = value; }
        }

        public string DealEventSound
        {
            get { return this.UserPreferences[DEAL_EVENT]; }
            set { this.UserPreferences[DEAL_EVENT] = value; }
        }

        public string OrderEventSound
        {
            get { return this.UserPreferences[ORDER_EVENT]; }
            set { this.UserPreferences[ORDER_EVENT] = value; }
        }

        public string BidAlertEventSound
        {
            get { return this.UserPreferences[BID_ALERT_EVENT]; }
            set { this.UserPreferences[BID_ALERT_EVENT] = value; }
        }

        public string AskAlertEventSound
        {
            get { return this.UserPreferences[ASK_ALERT_EVENT]; }
            set { this.UserPreferences[ASK_ALERT_EVENT] = value; }
        }

        public string LostConnectionSound
        {
            get { return this.UserPreferences[LOST_CONNECTION]; }
            set { this.UserPreferences[LOST_CONNECTION] = value; }
        }

        /// <summary>
        /// Carries no ProtoMember attribute, so it is not written with the other settings.
        /// </summary>
        public Version FxServerClientVersion { get; set; }

        public PriceThemeEnum PriceTheme
        {
            get
            {
                // Parsing ignores case; stored text naming no PriceThemeEnum member makes
                // Enum.Parse throw ArgumentException.
                return
                    (PriceThemeEnum)
                        Enum.Parse(typeof (PriceThemeEnum), this.UserPreferences[PRICE_THEME], true);
            }
            set
            {
                var valueAsString = value.ToString();

                // Compares the stored string with the new value's name, so setting the current
                // theme again neither writes nor raises PriceThemeChanged.
                if (this.UserPreferences[PRICE_THEME] == valueAsString)
                {
                    return;
                }
                else
                {
                    this.UserPreferences[PRICE_THEME] = value.ToString();
                    RaisePriceThemeChanged(value);
                }
            }
        }

        public ColorThemeEnum ColorTheme
        {
            get
            {
                // Unlike PriceTheme, this setter raises no event, and unrecognised stored text
                // throws here as well.
                return
                    (ColorThemeEnum)
                        Enum.Parse(typeof (ColorThemeEnum), this.UserPreferences[COLOR_THEME], true);
            }
            set
            {
                this.UserPreferences[COLOR_THEME] = value.ToString();
            }
        }

        public int WatchListTab
        {
            // Stored as text; a value that is not an integer makes int.Parse throw FormatException
            // on read.
            get { return int.Parse(this.UserPreferences[WATCH_LIST_TAB]); }
            set { this.UserPreferences[WATCH_LIST_TAB] = value.ToString(); }
        }

        public int ScreenFontSize
        {
            // Same text round-trip as WatchListTab: the default comes from
            // FxConstants.DefaultFontSize, and the value is parsed again on every read.
            get { return int.Parse(this.UserPreferences[SCREEN_FONT_SIZE]); }
            set { this.UserPreferences[SCREEN_FONT_SIZE] = value.ToString(); }
        }
    }
}
