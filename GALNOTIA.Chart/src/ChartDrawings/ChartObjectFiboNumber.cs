/*
 * Holds one Fibonacci level for a chart drawing as a number plus its label. Both values are
 * written as XML elements, so a list of levels can be saved and reloaded through XmlSerializer.
 */
namespace GALNOTIA.Chart.ChartDrawings
{
    using System;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Xml.Serialization;

    [Serializable, DebuggerDisplay("Value: {Value}; Description: {Description}")]
    public class ChartObjectFiboNumber
    {
        private double _value;
        private string _description;

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create instances. NaN marks
        /// a level that has no value yet, and the label starts empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartObjectFiboNumber()
        {
            this.Value = double.NaN;
            this.Description = string.Empty;
        }

        /// <summary>
        /// The label is stored as given, so a null description can come from this constructor but
        /// not from the parameterless one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartObjectFiboNumber(double val, string desc)
        {
            this.Value = val;
            this.Description = desc;
        }

        [XmlElement]
        public double Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._value = value;
            }
        }

        [XmlElement]
        public string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._description;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._description = value;
            }
        }
    }
}
