// Remark codes the dealing server puts on a new position (FxServerPosition.NewPoistionRemark).
// Their server values are not in the tree: each code stands as its own member name.
namespace GALNOTIA.FxBroker
{
    internal static class Key
    {
        internal const string REMARK_OPN_ACCEPTED = "REMARK_OPN_ACCEPTED";
        internal const string REMARK_LIQ_ACCEPTED = "REMARK_LIQ_ACCEPTED";
        internal const string REMARK_LPRMOPN_ACCEPTED = "REMARK_LPRMOPN_ACCEPTED";
        internal const string REMARK_CLO_ACCEPTED = "REMARK_CLO_ACCEPTED";
    }
}
