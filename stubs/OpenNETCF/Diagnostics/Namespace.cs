// Stand-in for the namespace OpenNETCF.Diagnostics, which the frame's code imports with `using` but takes nothing
// from (its Process is the frame's own); this internal type only makes the namespace exist.
namespace OpenNETCF.Diagnostics
{
    internal static class NamespacePlaceholder
    {
    }
}
