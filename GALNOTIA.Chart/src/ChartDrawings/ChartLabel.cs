/*
 * Defines a one-point text label whose corner and X/Y distances raise a redraw notification only
 * when a new value differs from the stored one. Its text lives in Description. Pushing settings to
 * the chart copies it, with the font, into a StaticText line study, and reading settings back
 * copies the study's Text into Description, so edits made on the chart are kept.
 */
using System;
using GALNOTIA.UserCode;
using zaldeMex.Languages;
using GALNOTIA.StockChartX.LineStudies;
using GALNOTIA.StockChartX;
using System.Xml.Serialization;

namespace GALNOTIA.Chart.ChartDrawings
{
    [Serializable]
    public class ChartLabel : ChartTextObject
    {
        /// <summary>
        /// Y, X and _corner back YDistance, XDistance and Corner; writing the fields directly skips
        /// the change notification.
        /// </summary>
        private int Y;
        private int X;
        private int _corner;

        public int Corner 
        {
            get { return _corner; }
            set
            {
                if (_corner != value)
                {
                    _corner = value;
                    NotifyDrawingPropertiesChanged(true);
                }
            }
        }

        public int XDistance
        {
            get { return X; }
            set
            {
                if (X != value)
                {
                    X = value;
                    NotifyDrawingPropertiesChanged(true);
                }
            }
        }

        public int YDistance
        {
            get { return Y; }
            set
            {
                if (Y != value)
                {
                    Y = value;
                    NotifyDrawingPropertiesChanged(true);
                }
            }
        }

        public ChartLabel()
        {
        }

        public ChartLabel(string name, int panel, DateTime time, double price, string text) : base(name, panel)
        {
            Points[0].Time = time;
            Points[0].Price = price;
            Description = text;
        }

        public override ObjType Type
        {
            get { return ObjType.Label; }
        }

        protected override byte PointsCount
        {
            get { return 1; }
        }

        public override void UpdateSettingsToChart(ChartX chart, LineStudy lineStudy)
        {
            base.UpdateSettingsToChart(chart, lineStudy);
            
            // The cast throws InvalidCastException if the chart created any other kind of line
            // study.
            StaticText staticText = (StaticText)lineStudy;
            staticText.Text = Description;

            // FontName receives the family's Source name string, while FontFamily receives the
            // object itself.
            staticText.FontName = TextFont.Source;
            staticText.FontFamily = TextFont;
        }

        public override void UpdateSettingsFromChart(ChartX chart, LineStudy lineStudy)
        {
            base.UpdateSettingsFromChart(chart, lineStudy);

            StaticText staticText = (StaticText)lineStudy;
            // Only the text is read back here; the font is not taken from the chart.
            Description = staticText.Text;
        }

        public override string DisplayName
        {
            get { return UserCodeResources.OBJ_LABEL; }
        }
    }
}
