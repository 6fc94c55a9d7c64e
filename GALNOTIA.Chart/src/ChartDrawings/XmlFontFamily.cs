/*
 * Wraps a WPF FontFamily as a serializable object holding only its name string, with implicit
 * conversions both ways.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Media;

namespace GALNOTIA.Chart.ChartDrawings
{
    [Serializable]
    public class XmlFontFamily
    {
        private string fontFamilyName;
        public string FontFamilyName
        {
            get
            {
                return fontFamilyName;
            }
            set
            {
                fontFamilyName = value;
            }
        }

        public static implicit operator FontFamily(XmlFontFamily fontFamily)
        {
            // A null wrapper throws NullReferenceException here.
            return new FontFamily(fontFamily.FontFamilyName);
        }

        public static implicit operator XmlFontFamily(System.Windows.Media.FontFamily fontFamily)
        {
            // Keeps only Source, the string the family was built from, so converting back rebuilds
            // the family from that same string.
            return new XmlFontFamily { FontFamilyName = fontFamily.Source };
        }
    }
}
