// Stand-in for the namespace Valtatia.Net, which the frame's code imports with `using` but takes nothing
// from; this internal type only makes the namespace exist.
namespace Valtatia.Net
{
    internal static class NamespacePlaceholder
    {
    }
}
