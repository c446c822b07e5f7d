// Stand-in for the namespace opennetcf.win32, which the frame's code imports with `using` but takes nothing
// from (spelt in lower case in SignHome.cs); this internal type only makes the namespace exist.
namespace opennetcf.win32
{
    internal static class NamespacePlaceholder
    {
    }
}
