// Stand-in for OpenNETCF.Windows.Forms.PictureBox2: a picture box that can take the focus and
// gets the remote's arrow keys in KeyDown, as the frame's menus move between pictures with them.
// Like the device's control, it draws nothing for an image that its owner has already disposed
// (Mono's PictureBox throws there).
using System;
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms
{
    public class PictureBox2 : PictureBox
    {
        public PictureBox2()
        {
            SetStyle(ControlStyles.Selectable, true);
            TabStop = true;
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return RemoteKeys.IsArrow(keyData) || base.IsInputKey(keyData);
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            try
            {
                base.OnPaint(pe);
            }
            catch (ArgumentException)
            {
            }
        }
    }
}
