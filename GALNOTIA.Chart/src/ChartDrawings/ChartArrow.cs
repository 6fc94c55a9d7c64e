/*
 * Represents a one-point arrow drawing that is shown as a StaticText line study. The arrow code
 * becomes a one-character string, drawn in the Wingdings 3 font at a font size equal to Width.
 * Both draw paths swap the incoming args for that string. The two UpdateSettings methods copy the
 * size and the code between this object and the StaticText in each direction.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using GALNOTIA.StockChartX.LineStudies;
using GALNOTIA.UserCode;
using DrawStyle = GALNOTIA.Interfaces.UserCode.MqlDashStyle;
using zaldeMex.Languages;

namespace GALNOTIA.Chart.ChartDrawings
{
    [Serializable]
    public class ChartArrow : ChartObject
    {
        /// <summary>
        /// Shared by all arrows; its Source gives the font name written to the StaticText.
        /// </summary>
        private static readonly FontFamily arrowFont = new FontFamily("Wingdings 3");
        private DrawStyle _style;
        private string _description;

        public ChartArrow()
        {
            // Width doubles as the glyph's font size, so a new arrow is drawn at size 12.
            Width = 12;
        }

        public ChartArrow(int size)
        {
            Width = size;
        }

        /// <summary>
        /// Only the first point is filled because PointsCount is 1. The arrow value becomes the
        /// character that gets drawn.
        /// </summary>
        public ChartArrow( string name, int panel, DateTime time, double price, int arrow )
            : base( name, panel )
        {
            Points[0].Time = time;
            Points[0].Price = price;

            ArrowCode = arrow;
        }

        /// <summary>
        /// Style and Description keep their values in local fields, and Browsable(false) hides them
        /// from the property grid.
        /// </summary>
        [Browsable(false)]
        public override DrawStyle Style
        {
            get { return _style; }
            set { _style = value; }
        }

        [Browsable(false)]
        public override string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        private int _arrowCode;

        [Browsable( false )]
        public int ArrowCode
        {
            get { return _arrowCode; }
            set { _arrowCode = value; }
        }

        /// <summary>
        /// Builds a new one-element array on each call. The int code is cast to char, so 65 becomes
        /// the string "A"; in the default unchecked context only the low 16 bits are kept.
        /// </summary>
        private object[] Args
        {
            get
            {
                return new object[]
                           {
                               ((char) ArrowCode).ToString()
                           };
            }
        }

        public override ObjType Type
        {
            get { return ObjType.Arrow; }
        }

        protected override byte PointsCount
        {
            get { return 1; }
        }

        /// <summary>
        /// The caller's args are ignored; the base draws with the arrow's character instead.
        /// </summary>
        protected override void DrawInternal( ChartX chart, object[] args )
        {
            base.DrawInternal( chart, Args );
        }

        protected override LineStudy UserDrawInternal( ChartX chart, object[] args )
        {
            return base.UserDrawInternal( chart, Args );
        }

        public override void UpdateSettingsFromChart( ChartX chart, LineStudy lineStudy )
        {
            base.UpdateSettingsFromChart( chart, lineStudy );

            // Throws InvalidCastException unless the line study is a StaticText.
            var staticText = (StaticText) lineStudy;

            // The font size is truncated to an int. The code is read from the first character of
            // the text, so the text must not be empty.
            Width = (int) staticText.FontSize;
            ArrowCode = staticText.Text[0];
        }

        public override void UpdateSettingsToChart( ChartX chart, LineStudy lineStudy )
        {
            base.UpdateSettingsToChart( chart, lineStudy );

            var staticText = (StaticText) lineStudy;
            // Runs after the base update, so the glyph text, font and size set here are the final
            // values.
            staticText.SetArgs( Args );

            staticText.FontName = arrowFont.Source;
            staticText.FontFamily = arrowFont;
            staticText.FontSize = Width;
        }

        public override void UpdatePropertiesFrom(ChartObject o)
        {
            // Throws if o is not a ChartArrow; the arrow code is copied before the base copies the
            // shared properties.
            var arrow = (ChartArrow) o;

            ArrowCode = arrow.ArrowCode;

            base.UpdatePropertiesFrom(o);
        }

        public override string DisplayName
        {
            get { return UserCodeResources.OBJ_ARROW; }
        }
    }
}
