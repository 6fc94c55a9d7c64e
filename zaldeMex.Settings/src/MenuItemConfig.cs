namespace zaldeMex.Settings
{
    /// <summary>
    /// This class has no ProtoContract attribute, so protobuf-net does not save these entries the
    /// way it saves contract settings.
    /// </summary>
    public class MenuItemConfig
    {
        public MenuItemNames Name { get; set; }
        public bool IsProvided { get; set; }
        public int Sequence { get; set; }
        public int WebMode { get; set; }
        /// <summary>
        /// There is one link per language; a language without a link stays null.
        /// </summary>
        public string UrlEN { get; set; }
        public string UrlHans { get; set; }
        public string UrlHant { get; set; }
        public string UrlJa { get; set; }

        /// <summary>
        /// How the item's link is opened; stored in WebMode as its number.
        /// </summary>
        public enum WebModeA
        {
            None,
            UseDefault,
            UseHTTPGet
        }

    }
}
