// Stand-in for the namespace Valtatia.Windows.Forms.Animation, which the frame's code imports with `using` but takes nothing
// from; this internal type only makes the namespace exist.
namespace Valtatia.Windows.Forms.Animation
{
    internal static class NamespacePlaceholder
    {
    }
}
