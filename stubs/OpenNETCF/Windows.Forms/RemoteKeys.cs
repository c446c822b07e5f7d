// Part of the OpenNETCF stand-in: the remote's arrow keys, which the frame's controls get in
// KeyDown instead of moving the focus.
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms
{
    internal static class RemoteKeys
    {
        internal static bool IsArrow(Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;
            return key == Keys.Up || key == Keys.Down || key == Keys.Left || key == Keys.Right;
        }
    }
}
