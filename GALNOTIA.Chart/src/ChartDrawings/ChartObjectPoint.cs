/*
 * Stores one anchor of a chart drawing as a time and a price, plus two integer codes, Side and
 * Type, all written as XML elements. Drawings reach these anchors through their Points collection
 * and set Time and Price on each one. Clone makes an independent copy when a point needs to be
 * duplicated.
 */
namespace GALNOTIA.Chart.ChartDrawings
{
    using System;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Xml.Serialization;

    [Serializable, DebuggerDisplay("{Time}; {Price}")]
    public class ChartObjectPoint : ICloneable
    {
        private DateTime _time;
        private double _price;
        private int _side;
        private int _type;

        /// <summary>
        /// MinValue for the time, NaN for the price and -1 for both codes mark an anchor that has
        /// not been placed yet.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartObjectPoint()
        {
            this.Time = DateTime.MinValue;
            this.Price = double.NaN;
            this.Side = -1;
            this.Type = -1;
        }

        /// <summary>
        /// Only Time and Price are set here. Side and Type keep the int default of zero, not the -1
        /// that the parameterless constructor uses.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartObjectPoint(DateTime time, double price)
        {
            this.Time = time;
            this.Price = price;
        }

        [XmlElement]
        public DateTime Time
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._time;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._time = value;
            }
        }

        [XmlElement]
        public double Price
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._price;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._price = value;
            }
        }

        [XmlElement]
        public int Side
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._side;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._side = value;
            }
        }

        [XmlElement]
        public int Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._type;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._type = value;
            }
        }

        /// <summary>
        /// A memberwise copy is enough because every field is a value type. Changing the clone's
        /// time, price or codes never alters the source point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Clone()
        {
            return base.MemberwiseClone();
        }
    }
}
