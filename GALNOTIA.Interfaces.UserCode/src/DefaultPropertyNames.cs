namespace GALNOTIA.Interfaces.UserCode
{
    /// <summary>
    /// Represents default propery names
    /// </summary>
    public static class DefaultPropertyNames
    {
        /// <summary>
        /// Gets or sets the author.
        /// </summary>
        /// <value>The author.</value>
        public static string Author;

        /// <summary>
        /// Gets or sets the link.
        /// </summary>
        /// <value>The link.</value>
        public static string Link;

        /// <summary>
        /// Gets or sets the in separate window.
        /// </summary>
        /// <value>The in separate window.</value>
        public static string InSeparateWindow;

        /// <summary>
        /// Gets or sets the use min.
        /// </summary>
        /// <value>The use min.</value>
        public static string UseMin;

        /// <summary>
        /// Gets or sets the use max.
        /// </summary>
        /// <value>The use max.</value>
        public static string UseMax;

        /// <summary>
        /// Gets or sets the min.
        /// </summary>
        /// <value>The min.</value>
        public static string Min;

        /// <summary>
        /// Gets or sets the max.
        /// </summary>
        /// <value>The max.</value>
        public static string Max;

        /// <summary>
        /// Static constructor assigns every key before first use of the class. The fields are
        /// writable statics, so code elsewhere can change a key for the whole process.
        /// </summary>
        static DefaultPropertyNames()
        {
            Author = "author";
            Link = "link";
            InSeparateWindow = "separate_window";

            // These keys work together: "use_minimum" and "use_maximum" switch the "minimum" and
            // "maximum" bounds on and off.
            UseMin = "use_minimum";
            UseMax = "use_maximum";
            Min = "minimum";
            Max = "maximum";
        }
    }
}
