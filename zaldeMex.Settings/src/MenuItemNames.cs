/*
 * Enumerates eight menu item names, numbered zero through seven in declaration order.
 */
namespace zaldeMex.Settings
{
    public enum MenuItemNames
    {
        OnlineCS,
        QQ,
        ExpertCommentary,
        Deposit,
        Withdrawal,
        Tutorial,
        EconData,
        ContactUs,
    }
}
