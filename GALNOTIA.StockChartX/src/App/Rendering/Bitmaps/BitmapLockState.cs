namespace App.Rendering.Bitmaps
{
    /// <summary>
    /// Lock state of a bitmap line being processed.
    /// </summary>
    internal struct BitmapLockState
    {
        public int index;
        public BitmapContext context;
        public bool isLocked;

        /// <summary>
        /// The constructor 
        /// </summary>
        /// <param name="line">The address of the line for processing</param>
        /// <param name="context">Destination context</param>
        public BitmapLockState(int line, BitmapContext context)
        {
            // A state built with a context counts as locked; only this constructor sets the flag
            // true.
            index = line;
            isLocked = true;
            this.context = context;
        }

        /// <summary>
        /// Creates an unlocked state for the given line.
        /// </summary>
        public BitmapLockState(int line)
        {
            index = line;
            isLocked = false;
            // An unlocked state carries a default context, which callers should not draw through.
            context = default(BitmapContext);
        }
    }
}
