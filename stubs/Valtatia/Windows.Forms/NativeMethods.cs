// Stand-in for Valtatia.Windows.Forms.NativeMethods.GetSystemMetrics and its SM metric ids:
// the screen's size, read from the primary screen.
using System.Windows.Forms;

namespace Valtatia.Windows.Forms
{
    public enum SM
    {
        CXSCREEN = 0,
        CYSCREEN = 1,
    }

    public sealed class NativeMethods
    {
        private NativeMethods() { }

        public static int GetSystemMetrics(SM nIndex)
        {
            return nIndex == SM.CXSCREEN ? Screen.PrimaryScreen.Bounds.Width : Screen.PrimaryScreen.Bounds.Height;
        }
    }
}
