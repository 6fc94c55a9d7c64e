/*
 * Names three quote origins; Unknown is 0, so it is the default.
 */
using ixroRo;

namespace GALNOTIA.Common.Classes
{
    public enum QuoteSource
    {
        Unknown, Tick, Contract
    }
}
