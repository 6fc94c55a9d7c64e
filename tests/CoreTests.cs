using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GALNOTIA.UserSettings;
using Xunit;
using zaldeMex.Settings;

namespace GALNOTIA.Tests
{
    /// <summary>
    /// Cores share the settings folder, so these tests run alone.
    /// </summary>
    [CollectionDefinition("Core", DisableParallelization = true)]
    public class CoreCollection
    {
    }

    /// <summary>
    /// What Core saves, as the next Core loads it, each test in a fresh application data folder.
    /// </summary>
    [Collection("Core")]
    public class CoreTests : FreshConfigHome
    {
        private static Core.Core NewCore()
        {
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var core = new Core.Core();
            core.Settings.CheckAndInitialiseDefaults();
            return core;
        }

        [Fact]
        public void SettingsAndContractDefaultsAreSavedAndLoaded()
        {
            using (var core = NewCore())
            {
                core.Settings.UserName = "trader";
                core.Settings.PriceTheme = PriceThemeEnum.Theme2;
                // USDJPY's lot size of 0 is offered for saving; the second Core shows it was not
                // kept.
                core.UserSettings.SaveContractDefaultSettingsDictionary(new Dictionary<string, ContractSetting>
                {
                    { "EURUSD", new ContractSetting { Symbol = "EURUSD", LotSize = 2.5m, Slippage = 3 } },
                    { "USDJPY", new ContractSetting { Symbol = "USDJPY", LotSize = 0m } }
                });
            }

            // Nothing saves UserName or PriceTheme explicitly. The second Core sees them only
            // after the first has been disposed.
            using (var core = NewCore())
            {
                Assert.Equal("trader", core.Settings.UserName);
                Assert.Equal(PriceThemeEnum.Theme2, core.Settings.PriceTheme);
                var setting = core.UserSettings.GetContractSetting("EURUSD");
                Assert.Equal(2.5m, setting.LotSize);
                Assert.Equal(3, setting.Slippage);
                // A lot size that is not above zero is not kept.
                Assert.Null(core.UserSettings.GetContractSetting("USDJPY"));
                // Only EURUSD remains, because USDJPY was dropped for its zero lot size.
                Assert.Equal(new Dictionary<string, decimal> { { "EURUSD", 2.5m } }, core.UserSettings.GetOrderQuantitySettings());
            }
        }

        [Fact]
        public void GlobalVariablesAreSavedAndOnesUnusedFor28DaysDroppedOnLoad()
        {
            using (var core = NewCore())
            {
                core.GlobalManager.SetGlobalVariable("fresh", 1.5);
                core.GlobalManager.SetGlobalVariable("stale", 2);
                // 29 days back is one day past the 28-day limit, so only "stale" should go on
                // load.
                core.GlobalManager.Variables.Single(v => v.Key == "stale").LastUsage = DateTime.UtcNow.AddDays(-29);
            }

            using (var core = NewCore())
            {
                Assert.Equal(1.5, core.GlobalManager.GetGlobalVariable("fresh"));
                Assert.False(core.GlobalManager.IsGlobalVariableExist("stale"));
                // Dropping "stale" also removes it from the total.
                Assert.Equal(1, core.GlobalManager.GlobalVariablesTotal());
            }
        }

        [Fact]
        public void WatchListIsSavedAndReadBack()
        {
            using (var core = NewCore())
            {
                Assert.Empty(core.DataProvider.GetWatchListSymbols());
                core.DataProvider.SaveWatchListSymbols(new List<string> { "EURUSD", "USDJPY" });
            }

            using (var core = NewCore())
            {
                // The symbols come back in the order they were saved.
                Assert.Equal(new[] { "EURUSD", "USDJPY" }, core.DataProvider.GetWatchListSymbols());
            }
        }
    }
}
