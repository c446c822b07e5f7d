// Stand-in for the namespace OpenNETCF.Drawing, which the frame's code imports with `using` but takes nothing
// from; this internal type only makes the namespace exist.
namespace OpenNETCF.Drawing
{
    internal static class NamespacePlaceholder
    {
    }
}
