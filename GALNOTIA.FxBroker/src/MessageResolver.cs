// Placeholder for the hidden string table that FxBroker.3 reads through MessageResolver.Strings.Get.
// The table is not in the tree; nothing is decoded: each id comes back as its decimal text.
namespace zaldeMexLanguages.Languages
{
    internal static class MessageResolver
    {
        internal static class Strings
        {
            internal static string Get(int id)
            {
                return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}
