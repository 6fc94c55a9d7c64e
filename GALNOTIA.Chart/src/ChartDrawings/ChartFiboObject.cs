/*
 * Base class for the Fibonacci drawings. It keeps a list of level entries whose values replace the
 * args on both draw paths, plus a level color, width and style that raise a drawing-change
 * notification when they change. Subclasses seed the list from DefaultFiboNumbers in their named
 * constructors. For XML, the list itself is skipped and only its count is written through Levels;
 * setting Levels rebuilds the list with fresh default entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using System.Xml.Serialization;
using GALNOTIA.Common.Attributes;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.StockChartX.LineStudies;
using zaldeMex.Languages;

namespace GALNOTIA.Chart.ChartDrawings
{
    [Serializable]
    public abstract class ChartFiboObject : ChartObject
    {
        /// <summary>
        /// Nine default ratios, from 0 to 4.236, each with an empty string.
        /// </summary>
        protected static readonly List<ChartObjectFiboNumber> DefaultFiboNumbers = new List<ChartObjectFiboNumber>
                                                                                       {
                                                                                           new ChartObjectFiboNumber(0, string.Empty),
                                                                                           new ChartObjectFiboNumber(0.236, string.Empty),
                                                                                           new ChartObjectFiboNumber(0.382, string.Empty),
                                                                                           new ChartObjectFiboNumber(0.5, string.Empty),
                                                                                           new ChartObjectFiboNumber(0.618, string.Empty),
                                                                                           new ChartObjectFiboNumber(1, string.Empty),
                                                                                           new ChartObjectFiboNumber(1.618, string.Empty),
                                                                                           new ChartObjectFiboNumber(2.618, string.Empty),
                                                                                           new ChartObjectFiboNumber(4.236, string.Empty),
                                                                                       };

        private List<ChartObjectFiboNumber> _fiboNumbers;

        private color _levelColor;
        private DashStyle _levelStyle;
        private int _levelWidth;

        /// <summary>
        /// Both constructors set the same defaults: green, solid, width 1 and an empty level list.
        /// The list is assigned through its setter, which raises a change notification.
        /// </summary>
        protected ChartFiboObject()
        {
            _levelColor = Colors.Green;
            _levelStyle = DashStyles.Solid;
            _levelWidth = 1;

            FiboNumbers = new List<ChartObjectFiboNumber>();
        }

        protected ChartFiboObject(string name, int panel)
            : base(name, panel)
        {
            _levelColor = Colors.Green;
            _levelStyle = DashStyles.Solid;
            _levelWidth = 1;

            FiboNumbers = new List<ChartObjectFiboNumber>();
        }

        /// <summary>
        /// Hidden from XML, so only the Levels count is written. The setter is protected, so
        /// outside code can change the entries but cannot replace the list.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public List<ChartObjectFiboNumber> FiboNumbers
        {
            get { return _fiboNumbers; }
            protected set
            {
                _fiboNumbers = value;
                NotifyDrawingPropertiesChanged(true);
            }
        }

        [Browsable(false)]
        protected object[] Args
        {
            // Turns each entry's Value into a boxed object, in list order. With the defaults this
            // gives nine args: 0, 0.236, and so on up to 4.236.
            get { return FiboNumbers.Select(n => n.Value).Cast<object>().ToArray(); }
        }

        [Browsable(false)]
        public color LevelColor
        {
            get { return _levelColor; }
            set
            {
                // Notifies only when the value is not null and differs from the current color.
                if( value!=null && !_levelColor.Equals( value ) )
                {
                    _levelColor = value;
                    NotifyDrawingPropertiesChanged( true );
                }
            }
        }

        [Browsable(false)]
        public int LevelWidth
        {
            get { return _levelWidth; }
            set
            {
                // An unchanged width raises no notification.
                if( _levelWidth != value )
                {
                    _levelWidth = value;
                    NotifyDrawingPropertiesChanged( true );    
                }
            }
        }

        [Browsable(false)]
        public DashStyle LevelStyle
        {
            get { return _levelStyle; }
            set
            {
                // An unchanged style raises no notification.
                if( _levelStyle != value )
                {
                    _levelStyle = value;
                    NotifyDrawingPropertiesChanged( true );                    
                }
            }
        }

        [XmlElement]
        [LocalizableDisplayName("FiboObject_Levels", typeof(UserCodeResources))]
        [LocalizableCategory("INDCAT_Misc", typeof(UserCodeResources))]
        [LocalizableDescription("FiboObject_LevelsDesc", typeof(UserCodeResources))]
        public int Levels
        {
            get { return _fiboNumbers.Count; }
            // Clears the list and adds the given number of default-constructed entries, so earlier
            // values are lost. A count of 0 or less leaves the list empty.
            set
            {
                _fiboNumbers.Clear();
                for (int i = 0; i < value; i++)
                    _fiboNumbers.Add(new ChartObjectFiboNumber());
            }
        }

        /// <summary>
        /// Both draw paths ignore the caller's args and pass the level values to the base instead.
        /// </summary>
        protected override void DrawInternal(ChartX chart, object[] args)
        {
            base.DrawInternal(chart, Args);
        }

        protected override LineStudy UserDrawInternal(ChartX chart, object[] args)
        {
            return base.UserDrawInternal(chart, Args);
        }
    }
}
