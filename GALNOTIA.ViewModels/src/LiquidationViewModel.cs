/*
 * Wraps one Liquidation for display, alongside the Instrument that matches its symbol and values
 * read from the core services. The constructor captures the account display multiplier once and
 * works out LotSizeDigits from the instrument's incremental trade lot. It also subscribes to the
 * settings' price theme event. That event is re-raised as a CurrentPriceTheme change, and the
 * subscription is removed again in Dispose. ModelPropertyChanged lets the owner refresh bindings
 * after the wrapped liquidation changes in place.
 */
using System;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.MVVM;
using GALNOTIA.MVVM.Properties;
using GALNOTIA.UserSettings;
using GALNOTIA.ViewModelInterfaces;
// ReSharper disable ExplicitCallerInfoArgument

namespace GALNOTIA.ViewModels
{
    public class LiquidationViewModel : ViewModelBase, ILiquidationViewModel
    {
        #region -- Fields -------------------------------------------------------------
        private readonly ICore _core;
        private Liquidation _liquidation;
        private decimal _displayMultiplier;
        private int _lotSizeDigits;
        private Instrument _instrument;
        private string _forGrouping;
        #endregion

        #region -- Properties ---------------------------------------------------------

        public decimal DisplayMultiplier
        {
            get
            {
                return _displayMultiplier;
            }
            set
            {
                _displayMultiplier = value;
            }
        }

        public Liquidation Liquidation
        {
            get
            {
                return _liquidation;
            }
            private set
            {
                // Comparing with Equals means that assigning the same liquidation again raises no
                // notification; ModelPropertyChanged covers that case.
                if (Equals(value, _liquidation)) return;
                _liquidation = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Raises the Liquidation change without replacing the object, so bound views re-read its
        /// current fields after they are mutated.
        /// </summary>
        public void ModelPropertyChanged()
        {
            OnPropertyChanged("Liquidation");
        }

        public int LotSizeDigits
        {
            get
            {
                return _lotSizeDigits;
            }
            private set
            {
                _lotSizeDigits = value;
            }
        }

        /// <summary>
        /// Read straight from settings on every get, with no cached copy, so the theme handler only
        /// needs to raise the notification.
        /// </summary>
        public PriceThemeEnum CurrentPriceTheme 
        { 
            get { return _core.Settings.PriceTheme; } 
        }

        public Instrument Instrument 
        { 
            get
            {
                return _instrument;
            }
            private set
            {
                _instrument = value;
            }
        }

        public string ForGrouping 
        {
            get
            {
                return _forGrouping;
            }
            private set
            {
                _forGrouping = value;
            }
        }
        #endregion
        
        #region -- Constructor --------------------------------------------------------
        public LiquidationViewModel([NotNull] ICore core, [NotNull] Liquidation liquidation)
        {
            if (core == null) 
                throw new ArgumentNullException("core");
            if (liquidation == null) 
                throw new ArgumentNullException("liquidation");

            _core = core;
            // Copied once here, so a later change on the account side is not seen unless the
            // setter is called.
            DisplayMultiplier = _core.Broker.AccountInfo.DisplayMultiplier;
            // Released in Dispose, so the settings object does not keep a disposed row alive.
            _core.Settings.PriceThemeChanged += OnPriceThemeChanged;
            // Must run before LotSizeDigits is set, because that step reads IncrementalTradeLot
            // from this instrument.
            Instrument = _core.DataProvider.GetInstrumentBySymbol(liquidation.Symbol);
            Liquidation = liquidation;
            LotSizeDigits = Util.GetDecimalPlaces(Instrument.IncrementalTradeLot);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                if (_core != null && _core.DataProvider != null) 
                {
                }
                // Removes the same handler the constructor added, so the settings object no longer
                // calls into this disposed row.
                _core.Settings.PriceThemeChanged -= OnPriceThemeChanged;
            }
        }

        /// <summary>
        /// Only forwards the event; the new theme is fetched through the CurrentPriceTheme getter.
        /// </summary>
        private void OnPriceThemeChanged(object sender, GALNOTIA.Common.EventArgs<GALNOTIA.UserSettings.PriceThemeEnum> e)
        {
            OnPropertyChanged("CurrentPriceTheme");
        }
    }
}
