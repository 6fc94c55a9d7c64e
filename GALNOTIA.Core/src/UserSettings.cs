/*
 * Keeps a core's per-symbol contract defaults as a serialized string in the core's settings, and
 * caches the deserialized object after the first successful read. Reads go through
 * GetContractDefaultSettingsDictionary, which drops entries whose lot size is not positive before
 * caching; the property, the lot-size map and the per-symbol lookup all build on it. Saving
 * filters the same way, writes the serialized object back to the core settings and then raises
 * ContractDefaultSettingsChanged. GetDefaultContractSetting builds fallback values from constants
 * and, for an instrument the data provider returns with AllowView false, from its trade-lot and
 * pip limits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces.UserCode;
using zaldeMex.Settings;

namespace GALNOTIA.Core
{
    /// <summary>
    /// Holds the contract default settings of a core and exposes some options
    /// </summary>
    public class UserSettings : IUserSettings, IDisposable
    {
        private ICore _core;
        /// <summary>
        /// Cache of the loaded settings; null until a read deserializes a non-null result or a save
        /// creates one.
        /// </summary>
        private ContractDefaultSettings _contractDefaultSettings;
        public event EventHandler<EventArgs> ContractDefaultSettingsChanged;

        public UserSettings( ICore core )
        {
            _core = core;
            _contractDefaultSettings = null;
        }

        private void NotifyChanged()
        {
            // Copying the delegate to a local first means a handler removed between the check and
            // the call cannot lead to invoking null.
            EventHandler<EventArgs> handler = ContractDefaultSettingsChanged;
            if ( handler != null )
            {
                handler( this, new EventArgs() );
            }
        }

        public decimal InitialLotSize { get { return FxConstants.InitLotSize; } }

        public int InitialSlippage { get { return FxConstants.InitSlippage; } }

        /// <summary>
        /// The stored contract default settings; empty ones while nothing is stored.
        /// </summary>
        public ContractDefaultSettings ContractDefaultSettings
        {
            get
            {
                // Called only to fill the cache; its return value is ignored here.
                GetContractDefaultSettingsDictionary();
                // While nothing is stored, a new empty object is returned on each call and is not
                // cached.
                return _contractDefaultSettings ?? new ContractDefaultSettings();
            }
        }

        /// <summary>
        /// The order quantity (lot size) of each symbol that has contract default settings.
        /// </summary>
        public Dictionary<string, decimal> GetOrderQuantitySettings()
        {
            // Maps symbol to lot size, e.g. a setting with LotSize 1000 for symbol "X" becomes "X"
            // → 1000.
            return GetContractDefaultSettingsDictionary().ToDictionary(p => p.Key, p => p.Value.LotSize);
        }



        public Dictionary<string, ContractSetting> GetContractDefaultSettingsDictionary()
        {
            // Loads only while the cache is empty and a stored string exists; once cached, later
            // changes to the stored string are not re-read here.
            if ( _contractDefaultSettings == null && _core.Settings.ContractDefaultSettings != null )
            {
                _contractDefaultSettings = _core.Serializer.Deserialize<ContractDefaultSettings>( _core.Settings.ContractDefaultSettings );

                if ( _contractDefaultSettings != null && _contractDefaultSettings.MappingDictionary != null )
                {
                    Dictionary<string, ContractSetting> newSettingsDictionary = new Dictionary<string, ContractSetting>();
                    foreach ( string symbol in _contractDefaultSettings.MappingDictionary.Keys )
                    {
                        // An entry whose check throws, such as a null value, is skipped silently
                        // rather than stopping the whole load.
                        try
                        {
                            // a zero contract size crashes, so it is left out
                            if ( _contractDefaultSettings.MappingDictionary[symbol].LotSize > 0 )
                            {
                                newSettingsDictionary.Add( symbol, _contractDefaultSettings.MappingDictionary[symbol] );
                            }
                        }
                        catch ( Exception ) { }
                    }

                    // Swapping in the filtered map means readers never see a non-positive lot
                    // size.
                    _contractDefaultSettings.MappingDictionary = newSettingsDictionary;
                }
            }

            if ( _contractDefaultSettings == null )
            {
                return new Dictionary<string, ContractSetting>();
            }
            else
            {
                // Returns the cached dictionary itself, so edits by a caller change the cache but
                // not the stored string until a save.
                return _contractDefaultSettings.MappingDictionary;
            }
        }

        public void SaveContractDefaultSettingsDictionary( Dictionary<string, ContractSetting> dict )
        {
            if ( _contractDefaultSettings == null )
            {
                _contractDefaultSettings = new ContractDefaultSettings();
            }

            // A fresh map means symbols missing from dict are dropped; given lot sizes 0 and 5,
            // only the 5 entry is kept.
            _contractDefaultSettings.MappingDictionary = new Dictionary<string, ContractSetting>();
            foreach ( string symbol in dict.Keys )
            {
                try
                {
                    // a zero contract size crashes, so it is left out
                    if ( dict[symbol].LotSize > 0 )
                    {
                        _contractDefaultSettings.MappingDictionary.Add( symbol, dict[symbol] );
                    }
                }
                catch ( Exception ) { }
            }

            // Persists the whole object, keeping the stored string in step with the cache.
            _core.Settings.ContractDefaultSettings = _core.Serializer.Serialize( _contractDefaultSettings );

            // Raised after persisting, so handlers that read the settings see the new values.
            NotifyChanged();
        }

        ///<summary>
        /// Returns null if there is no known setting for this symbol
        /// </summary>
        public ContractSetting GetContractSetting( string symbol )
        {
            if ( symbol == null ) return null;
            Dictionary<string, ContractSetting> dict = GetContractDefaultSettingsDictionary();
            // Unknown symbols give null, so callers can fall back to GetDefaultContractSetting.
            if ( dict == null || !dict.Keys.Contains( symbol ) ) return null;
            return dict[symbol];
        }

        /// <summary>
        /// Initial values which can be used if there is no entry in the dict
        /// </summary>
        public ContractSetting GetDefaultContractSetting( string symbol )
        {
            ContractSetting setting = new ContractSetting { Symbol = symbol, LotSize = FxConstants.InitLotSize, Slippage = FxConstants.InitSlippage };

            Instrument instrument = _core.DataProvider.GetInstrumentBySymbol( symbol );

            // Instrument limits are applied only when the instrument is found and AllowView is
            // false; otherwise the format is built for a step of 1.
            if ( instrument != null && instrument.AllowView == false )
            {
                // Uses the larger of the two pip values, e.g. 3 and 5 give 5.
                int maxPips = Math.Max( instrument.OrderPips, instrument.OrderPipsAsk);
                setting.DisplayName = instrument.DisplayName;
                setting.LotStringFormat = Util.GetUpDownStringFormatForValue(instrument.IncrementalTradeLot);
                setting.MinLot = instrument.MinTradeLot;
                setting.StepLot = instrument.IncrementalTradeLot;
                setting.MinOrderPips = maxPips;
             
            }
            else
            {
                setting.LotStringFormat = Util.GetUpDownStringFormatForValue(1);
            }

            // create text
            setting.LotSizeText = setting.LotSize.ToString();
            // Text fields mirror the numeric values; take-profit and stop-loss pips keep their
            // ContractSetting defaults.
            setting.SlippageText = setting.Slippage.ToString();
            setting.TPOrderPipsText = setting.TPOrderPips.ToString();
            setting.SLOrderPipsText = setting.SLOrderPips.ToString();
            
            return setting;
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only if Dispose was not called, since Dispose suppresses finalization.
        /// </summary>
        ~UserSettings()
        {
            Dispose(false);
        }

        /// <summary>
        /// Nothing is released here; subclasses can override to free resources.
        /// </summary>
        protected virtual void Dispose( bool disposing )
        {
        }

        #endregion
    }
}
