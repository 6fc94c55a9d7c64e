/*
 * Five withdrawal statuses valued 0 to 4; PROCESSING is the default.
 */
namespace GALNOTIA.Common.Enums
{
    public enum WithdrawalStatusEnum
    {
        PROCESSING,
        VERIFIED,
        CONFIRMED,
        REJECTED,
        CANCELED
    }
}
