/*
 * Holds one instrument registry, one bar store and one localized-text object for the app, each
 * exposed through a get/set method pair. The constructor fills all three with new instances, so
 * the getters return non-null objects until a setter replaces them.
 */
using zaldeMex.Chart;
using zaldeMex.Common;
using zaldeMex.Net;
using NLog;
using InstrumentRegistry;
using Localization;
using App.Charting;
using JTwrYFFFHlIX0FTHMY;

namespace App.State
{
    class AppState
    {
        private InstrumentRegistry2 instrumentRegistry;

        public InstrumentRegistry2 GetInstrumentRegistry() { return instrumentRegistry; }
        public void SetInstrumentRegistry(InstrumentRegistry2 value) { instrumentRegistry = value; }

        private BarStore barStore;

        public BarStore GetBarStore() { return barStore; }
        /// <summary>
        /// Replacing the store does not update anyone who already holds the previous BarStore.
        /// </summary>
        public void SetBarStore(BarStore value) { barStore = value; }

        private LocalizedText localizedText;

        public LocalizedText GetLocalizedText() { return localizedText; }
        public void SetLocalizedText(LocalizedText value) { localizedText = value; }

        public AppState()
        {

            SetInstrumentRegistry(new InstrumentRegistry2());
            SetBarStore(new BarStore());
            SetLocalizedText(new LocalizedText());
        }

    }
}
