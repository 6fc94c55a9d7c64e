/*
 * Wraps one symbol string, which is set once at construction.
 */
namespace Symbols
{
    internal class SymbolHolder
    {
        public SymbolHolder(string c)
        {
            Symbol = c;
        }

        public string Symbol
        {
            get;
            private set;
        }
    }
}
