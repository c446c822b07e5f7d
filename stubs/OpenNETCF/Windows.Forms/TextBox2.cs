/*
 * Stands for OpenNETCF.Windows.Forms.TextBox2, the device's text box: the Windows Forms TextBox
 * with OpenNETCF's own CharacterCasing, which sets the casing of the text box it stands on.
 */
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
    }
}
