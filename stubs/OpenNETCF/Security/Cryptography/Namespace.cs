// Stand-in for the namespace OpenNETCF.Security.Cryptography, which the frame's code imports with `using` but takes nothing
// from; this internal type only makes the namespace exist.
namespace OpenNETCF.Security.Cryptography
{
    internal static class NamespacePlaceholder
    {
    }
}
