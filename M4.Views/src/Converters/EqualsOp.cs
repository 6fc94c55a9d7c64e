/*
 * Enum with two values, Equals and its negation NotEquals.
 */
namespace GALNOTIA.Views.Converters
{
    public enum EqualsOp
    {
        Equals,
        NotEquals
    }
}
