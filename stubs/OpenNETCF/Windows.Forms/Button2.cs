// Stand-in for OpenNETCF.Windows.Forms.Button2: a button with a border style that gets the
// remote's arrow keys and Return in KeyDown (the on-screen keyboard moves between keys with
// them and types with Return).
// The code checks for this exact type, so nothing derives from it.
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms
{
    public class Button2 : Button
    {
        private BorderStyle m_borderStyle = BorderStyle.Fixed3D;

        /// <summary>None draws no border, FixedSingle a thin line, Fixed3D the raised button.</summary>
        public BorderStyle BorderStyle
        {
            get { return m_borderStyle; }
            set
            {
                m_borderStyle = value;
                FlatStyle = value == BorderStyle.Fixed3D ? FlatStyle.Standard : FlatStyle.Flat;
                FlatAppearance.BorderSize = value == BorderStyle.FixedSingle ? 1 : 0;
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return RemoteKeys.IsArrow(keyData) || (keyData & Keys.KeyCode) == Keys.Return || base.IsInputKey(keyData);
        }
    }
}
