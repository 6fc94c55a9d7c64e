using System;
using System.Windows.Media;

namespace ColorEvents
{
    /// <summary>
    /// Event arguments carrying a color
    /// </summary>
    internal class ColorEventArgs : EventArgs
    {
        /// <summary>
        /// Holds a Color, a struct; with the empty constructor it stays at its default value.
        /// </summary>
        private Color _color;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public ColorEventArgs() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="color">The color</param>
        public ColorEventArgs(Color color)
        {
            Color = color;
        }

        /// <summary>
        /// The color
        /// </summary>
        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }
    }
}
