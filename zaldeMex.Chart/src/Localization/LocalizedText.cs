/*
 * Stores translations of original names in one dictionary per language, EN, CN or TC;
 * AddLocalizedText picks the dictionary and SetText inserts or overwrites the entry.
 */
using System.Collections.Generic;
using zaldeMex.Chart;
using zaldeMex.Common;

namespace Localization
{
    class LocalizedText
    {
        Dictionary<string, string> englishName;
        Dictionary<string, string> chineseName;
        Dictionary<string, string> traditionalName;

        public LocalizedText()
        {
            englishName = new Dictionary<string, string>();
            traditionalName = new Dictionary<string, string>();
            chineseName = new Dictionary<string, string>();
        }

        private void SetText(Dictionary<string, string> dict, string originalName, string translateName)
        {
            // Adding the same original name again replaces the earlier translation instead of
            // throwing as Dictionary.Add would.
            if (dict.ContainsKey(originalName))
            {
                dict[originalName] = translateName;
            }
            else
            {
                dict.Add(originalName, translateName);
            }

        }

        public void AddLocalizedText(LanguageType lt, string originalName, string translateName)
        {
            // Any other LanguageType value matches no case and stores nothing.
            switch (lt)
            {
                case LanguageType.EN:
                    SetText(englishName, originalName, translateName);
                    break;
                case LanguageType.CN:
                    SetText(chineseName, originalName, translateName);
                    break;
                case LanguageType.TC:
                    SetText(traditionalName, originalName, translateName);
                    break;
            }
        }
    }
}
