// Stand-in for the namespace Valtatia.Drawing, which the frame's code imports with `using` but takes nothing
// from; this internal type only makes the namespace exist.
namespace Valtatia.Drawing
{
    internal static class NamespacePlaceholder
    {
    }
}
