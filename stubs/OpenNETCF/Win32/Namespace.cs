// Stand-in for the namespace OpenNETCF.Win32, which the frame's code imports with `using` but takes nothing
// from; this internal type only makes the namespace exist.
namespace OpenNETCF.Win32
{
    internal static class NamespacePlaceholder
    {
    }
}
