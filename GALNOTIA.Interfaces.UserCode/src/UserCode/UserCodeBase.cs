using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces.UserCode;

namespace GALNOTIA.UserCode
{
    /// <summary>
    /// Base of all user code: the chart's prices in series order (index 0 is the latest bar) and the
    /// init, start and deinit cycle that the user's class overrides.
    /// </summary>
    public abstract class UserCodeBase
    {
        protected UserCodeBase()
        {
            Name = GetType().Name;
            RefreshRates();
        }

        [Browsable(false)]
        public string Name { get; protected set; }

        /// <summary>
        /// Code compiled from the user's folder; the program's own types are not custom.
        /// </summary>
        [Browsable(false)]
        public bool IsCustomCode
        {
            get { return GetType().Assembly != typeof(UserCodeBase).Assembly; }
        }

        protected ICore Core { get; private set; }

        protected IChart Chart { get; private set; }

        protected string Symbol
        {
            get { return Chart != null ? Chart.Symbol : string.Empty; }
        }

        protected int Bars { get; private set; }

        protected Array<double> Open { get; private set; }

        protected Array<double> High { get; private set; }

        protected Array<double> Low { get; private set; }

        protected Array<double> Close { get; private set; }

        protected Array<double> Volume { get; private set; }

        protected Array<datetime> Time { get; private set; }

        /// <summary>
        /// 1 when removed from the chart, 2 when replaced by an edited copy.
        /// </summary>
        protected int UninitializeReason { get; private set; }

        public void SetCore(ICore core)
        {
            Core = core;
        }

        public void SetChart(IChart chart)
        {
            Chart = chart;
        }

        public bool BaseInit()
        {
            RefreshRates();
            return Init() == 0;
        }

        public void BaseDeInit(int reason)
        {
            UninitializeReason = reason;
            DeInit();
        }

        protected virtual int Init()
        {
            return 0;
        }

        protected virtual int Start()
        {
            return 0;
        }

        protected virtual int DeInit()
        {
            return 0;
        }

        /// <summary>
        /// Shows the message in the alert window.
        /// </summary>
        protected void Alert(string message)
        {
            Core.AlertManager.Alert(message);
        }

        /// <summary>
        /// Writes the message to the output panel.
        /// </summary>
        protected void Print(string message)
        {
            Core.OutputManager.Print(message);
        }

        /// <summary>
        /// Reads the chart's bars again into the price series.
        /// </summary>
        protected void RefreshRates()
        {
            List<Bar> bars = Chart != null ? Chart.Bars.ToList() : new List<Bar>();
            Open = new Array<double>(bars.Select(b => (double)b.Open)) { IsSeries = true };
            High = new Array<double>(bars.Select(b => (double)b.High)) { IsSeries = true };
            Low = new Array<double>(bars.Select(b => (double)b.Low)) { IsSeries = true };
            Close = new Array<double>(bars.Select(b => (double)b.Close)) { IsSeries = true };
            Volume = new Array<double>(bars.Select(b => (double)b.Volume)) { IsSeries = true };
            Time = new Array<datetime>(bars.Select(b => new datetime(b.BarTime))) { IsSeries = true };
            Bars = bars.Count;
        }

        /// <summary>
        /// Copies the user's own parameters (the public read-write properties of the user's class)
        /// from another instance of the same code, also one built by an earlier compile.
        /// </summary>
        protected void CopyUserProperties(object source)
        {
            foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || !property.CanWrite || property.DeclaringType.Assembly == typeof(UserCodeBase).Assembly)
                    continue;
                PropertyInfo sourceProperty = source.GetType().GetProperty(property.Name, BindingFlags.Public | BindingFlags.Instance);
                if (sourceProperty != null && sourceProperty.CanRead && sourceProperty.PropertyType == property.PropertyType)
                    property.SetValue(this, sourceProperty.GetValue(source, null), null);
            }
        }
    }
}
