using System.Collections.Generic;
using GALNOTIA.Common.Classes;

namespace GALNOTIA.Interfaces.UserCode
{
    /// <summary>
    /// The global variables of user code, as GALNOTIA.GlobalManager.GlobalManager keeps them.
    /// </summary>
    public interface IGlobalManager
    {
        /// <summary>
        /// EditGlobalVariablesViewModel copies these items before editing, so the dialog does not
        /// change them in place.
        /// </summary>
        List<GlobalVariableItem> Variables { get; }

        bool IsGlobalVariableExist(string name);

        bool DeleteGlobalVariable(string name);

        double GetGlobalVariable(string name);

        string GetVariableNameAtIndex(int index);

        void SetGlobalVariable(string name, double value);

        bool SetGlobalVariableOnCondition(string name, double value, double checkValue);

        int GlobalVariablesDeleteAll(string prefixName);

        int GlobalVariablesTotal();

        /// <summary>
        /// EditGlobalVariablesViewModel calls Save once, after all its deletes and sets.
        /// </summary>
        void Save();
    }
}
