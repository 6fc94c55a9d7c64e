/*
 * Enum with two placement values, Inside and Outside.
 */
namespace GALNOTIA.Views.Chart.WaitingRing
{
    public enum AdornerPlacement
    {
        Inside,
        Outside
    }
}
