using System;

namespace GALNOTIA.Common.Classes
{
    /// <summary>
    /// A named global variable of user code; LastUsage (UTC) starts at creation.
    /// </summary>
    public class GlobalVariableItem
    {
        public GlobalVariableItem()
        {
            LastUsage = DateTime.UtcNow;
        }

        public string Key { get; set; }
        public double Value { get; set; }
        public DateTime LastUsage { get; set; }
    }
}
