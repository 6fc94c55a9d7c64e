// Stand-in for WPF's System.Windows.Media.Colors (PresentationCore): the named colours the user-code
// layer uses.
namespace System.Windows.Media
{
    public static class Colors
    {
        public static Color Black
        {
            get { return Color.FromArgb(0xFF, 0x00, 0x00, 0x00); }
        }

        public static Color Red
        {
            get { return Color.FromArgb(0xFF, 0xFF, 0x00, 0x00); }
        }

        public static Color LimeGreen
        {
            get { return Color.FromArgb(0xFF, 0x32, 0xCD, 0x32); }
        }
    }
}
