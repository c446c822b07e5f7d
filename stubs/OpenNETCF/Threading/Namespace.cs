// Stand-in for the namespace OpenNETCF.Threading, which the frame's code imports with `using` but takes nothing
// from; this internal type only makes the namespace exist.
namespace OpenNETCF.Threading
{
    internal static class NamespacePlaceholder
    {
    }
}
