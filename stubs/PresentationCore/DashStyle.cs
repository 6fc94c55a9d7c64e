// Stand-in for WPF's System.Windows.Media.DashStyle (PresentationCore), which Mono does not have:
// the user-code chart interface (014's IChart) names it, so Mono needs the type to load that
// interface. Nothing under Mono calls a member of it.
namespace System.Windows.Media
{
    public sealed class DashStyle
    {
    }
}
