/*
 * Five sound event kinds, numbered 0 to 4 in declared order.
 */
namespace GALNOTIA.Common.Enums
{
    public enum EventSoundEnum
    {
        DEAL_EVENT,
        ORDER_EVENT,
        ASK_ALERT_EVENT,
        BID_ALERT_EVENT,
        LOST_CONNECTION
    }
}
