/*
 * Serves as the base for text drawings, holding a font family that starts as Microsoft Sans Serif
 * and a font size, each raising a redraw notification only when changed. Clone and
 * UpdatePropertiesFrom copy the font family onto the other object.
 */
using System;
using System.Windows.Media;
using System.Xml.Serialization;
using GALNOTIA.Common.Attributes;
using GALNOTIA.StockChartX;
using GALNOTIA.UserCode;
using zaldeMex.Languages;
using GALNOTIA.StockChartX.LineStudies;

namespace GALNOTIA.Chart.ChartDrawings
{
    [Serializable]
    public abstract class ChartTextObject : ChartObject
    {
        private float fontSize;
        private FontFamily textFont;

        protected ChartTextObject()
        {
            textFont = new FontFamily("Microsoft Sans Serif");
        }

        protected ChartTextObject(string name, int panel)
            : base(name, panel)
        {
            textFont = new FontFamily("Microsoft Sans Serif");
        }

        [LocalizableCategory("INDCAT_Misc", typeof(UserCodeResources))]
        [XmlElement(Type = typeof(XmlFontFamily))]
        [LocalizableDisplayName("ChartTextObject_TextFont", typeof(UserCodeResources))]
        public FontFamily TextFont
        {
            get { return textFont; }
            set
            {
                if (!textFont.Equals(value))
                {
                    textFont = value;
                    NotifyDrawingPropertiesChanged(true);
                }
            }
        }

        [System.ComponentModel.Browsable(false)]
        [XmlElement]
        public float FontSize
        {
            get { return fontSize; }
            set
            {
                // Assigns only when the sizes differ by more than float.Epsilon; setting 10 on a
                // size of 10 returns without notifying.
                if (!(Math.Abs(fontSize - value) > float.Epsilon)) return;
                fontSize = value;
                NotifyDrawingPropertiesChanged(true);
            }
        }

        public override object Clone()
        {
            var chartTextObject = (ChartTextObject) base.Clone();
            // Sets the clone's font to this object's FontFamily instance; the setter notifies only
            // if the clone's font differs.
            chartTextObject.TextFont = textFont;
            return chartTextObject;
        }

        public override void UpdatePropertiesFrom(ChartObject o)
        {
            // The cast throws InvalidCastException unless o is also a ChartTextObject; the font is
            // copied before the base copies the rest.
            var oText = (ChartTextObject) o;
            TextFont = oText.TextFont;

            base.UpdatePropertiesFrom(o);
        }
    }
}
