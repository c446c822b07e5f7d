// Stand-in for the namespace OpenNETCF.Imaging, which the frame's code imports with `using` but takes nothing
// from; this internal type only makes the namespace exist.
namespace OpenNETCF.Imaging
{
    internal static class NamespacePlaceholder
    {
    }
}
