// Stand-in for the namespace OpenNETCF, which the frame's code imports with `using` but takes nothing
// from; this internal type only makes the namespace exist.
namespace OpenNETCF
{
    internal static class NamespacePlaceholder
    {
    }
}
