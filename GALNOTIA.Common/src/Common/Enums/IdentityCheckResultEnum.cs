namespace GALNOTIA.Common.Enums
{
    /// <summary>
    /// Result of the identity check page; any other number is a login message code.
    /// </summary>
    public enum IdentityCheckResultEnum
    {
        OK = 0
    }
}
