using System;
using System.Collections.Generic;
using zaldeMex.Settings;

namespace GALNOTIA.Interfaces.UserCode
{
    /// <summary>
    /// The contract default settings, as GALNOTIA.Core.UserSettings keeps them.
    /// </summary>
    public interface IUserSettings
    {
        event EventHandler<EventArgs> ContractDefaultSettingsChanged;

        decimal InitialLotSize { get; }

        int InitialSlippage { get; }

        ContractDefaultSettings ContractDefaultSettings { get; }

        /// <summary>
        /// Save takes a whole string-keyed dictionary, the same shape that
        /// GetContractDefaultSettingsDictionary returns.
        /// </summary>
        Dictionary<string, ContractSetting> GetContractDefaultSettingsDictionary();

        void SaveContractDefaultSettingsDictionary(Dictionary<string, ContractSetting> dict);

        /// <summary>
        /// There are two lookups by symbol: the contract's setting and its default one.
        /// </summary>
        ContractSetting GetContractSetting(string symbol);

        ContractSetting GetDefaultContractSetting(string symbol);

        Dictionary<string, decimal> GetOrderQuantitySettings();
    }
}
