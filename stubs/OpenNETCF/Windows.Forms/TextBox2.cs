/*
 * Stands for OpenNETCF.Windows.Forms.TextBox2, the device's text box: the Windows Forms TextBox
 * with OpenNETCF's own CharacterCasing, which sets the casing of the text box it stands on, and
 * the device edit control's fore colour.
 */
using System.Drawing;
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms
{
    public enum CharacterCasing
    {
        Normal,
        Upper,
        Lower
    }

    public class TextBox2 : TextBox
    {
        public new CharacterCasing CharacterCasing
        {
            get { return (CharacterCasing)base.CharacterCasing; }
            set { base.CharacterCasing = (System.Windows.Forms.CharacterCasing)value; }
        }

        /// <summary>
        /// The device's edit control takes its colours as a COLORREF, which has no alpha, so
        /// Transparent (ARGB 0x00FFFFFF) draws white there; Mono would draw it not at all.
        /// </summary>
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set { base.ForeColor = Color.FromArgb(255, value); }
        }
    }
}
