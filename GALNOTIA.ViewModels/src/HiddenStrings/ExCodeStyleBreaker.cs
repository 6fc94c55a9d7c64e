using System.Text;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// Placeholder for the inline-literal decoder, whose table is not in the tree: it decodes
    /// nothing and returns a stable token made from its argument (the hex of its characters).
    /// </summary>
    internal static class ExCodeStyleBreaker
    {
        internal static string C331Y9J(string value)
        {
            StringBuilder token = new StringBuilder(value.Length * 4);
            foreach (char c in value)
                token.Append(((int)c).ToString("x4"));
            return token.ToString();
        }
    }
}
