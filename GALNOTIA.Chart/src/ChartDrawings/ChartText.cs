/*
 * Defines the static text drawing, a one-anchor text object. Its Description is the text that is
 * shown, and its Width is used as the font size. Both drawing paths pass Description to the base
 * text object as the only argument. UpdateSettingsToChart and UpdateSettingsFromChart copy the
 * text, font and size to and from a StaticText line study.
 */
namespace GALNOTIA.Chart.ChartDrawings
{
    using GALNOTIA.StockChartX.LineStudies;
    using GALNOTIA.UserCode;
    using DrawStyle = GALNOTIA.Interfaces.UserCode.MqlDashStyle;
    using zaldeMex.Languages;
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    [Serializable]
    public class ChartText : ChartTextObject
    {
        private DrawStyle _style;

        /// <summary>
        /// 12 is the default font size, because Width is the value that UpdateSettingsToChart
        /// writes to FontSize.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartText()
        {
            base.Width = 12;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartText(int textSize)
        {
            base.Width = textSize;
        }

        /// <summary>
        /// This constructor does not set Width, so the font size is whatever the base constructors
        /// leave in it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartText(string name, int panel, DateTime time, double price, string text) : base(name, panel)
        {
            base.Points[0].Time = time;
            base.Points[0].Price = price;
            base.Description = text;
        }

        public override ObjType Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ObjType.StaticText;
            }
        }

        protected override byte PointsCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Browsable(false) hides Style from property grids. The value is only stored in this
        /// class.
        /// </summary>
        [Browsable(false)]
        public override DrawStyle Style
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._style;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._style = value;
            }
        }

        /// <summary>
        /// The args passed in are ignored. The base draws with a one-element array that holds
        /// Description.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void DrawInternal(ChartX chart, object[] args)
        {
            base.DrawInternal(chart, new string[] { base.Description });
        }

        /// <summary>
        /// As in DrawInternal, the incoming args are replaced by a one-element array that holds
        /// Description.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override LineStudy UserDrawInternal(ChartX chart, object[] args = null)
        {
            return base.UserDrawInternal(chart, new string[] { base.Description });
        }

        /// <summary>
        /// The cast throws InvalidCastException if the line study is not a StaticText. The base
        /// settings are applied first, then the text, the font name and family, and Width as the
        /// font size.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void UpdateSettingsToChart(ChartX chart, LineStudy lineStudy)
        {
            base.UpdateSettingsToChart(chart, lineStudy);
            StaticText text = (StaticText) lineStudy;
            text.Text = base.Description;
            text.FontName = base.TextFont.Source;
            text.FontFamily = base.TextFont;
            text.FontSize = base.Width;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void UpdateSettingsFromChart(ChartX chart, LineStudy lineStudy)
        {
            // The base values are read first. FontSize is then cast to int, which truncates, so a
            // size of 12.7 read from the chart becomes a Width of 12.
            base.UpdateSettingsFromChart(chart, lineStudy);
            StaticText text = (StaticText) lineStudy;
            base.Width = (int) text.FontSize;
            base.Description = text.Text;
        }

        public override string DisplayName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return UserCodeResources.OBJ_TEXT;
            }
        }
    }
}
