/*
 * Three entry methods valued 0 to 2; Price, first, is the default.
 */
namespace GALNOTIA.Common.Enums
{
    public enum EntryMethod
    {
        Price,
        Pips,
        ProfitLoss
    }
}
