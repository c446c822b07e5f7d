// Stand-in for OpenNETCF.Windows.Forms.ProgressBar2: a drawn progress bar (background, bar colour,
// border, value written on it) that can take the focus and gets the arrow keys in KeyDown, as the
// volume pop-up does. It paints its whole area each time.
using System.Drawing;
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms
{
    public class ProgressBar2 : Control
    {
        private int m_maximum = 100;
        private int m_value;
        private Color m_barColor = SystemColors.Highlight;
        private BorderStyle m_borderStyle = BorderStyle.None;
        private bool m_showValueText;

        public ProgressBar2()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.Selectable
                | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
            TabStop = true;
        }

        public int Maximum
        {
            get { return m_maximum; }
            set { m_maximum = value; Invalidate(); }
        }

        public int Value
        {
            get { return m_value; }
            set { m_value = value; Invalidate(); }
        }

        /// <summary>How much PerformStep would add.</summary>
        public int Step { get; set; }

        public Color BarColor
        {
            get { return m_barColor; }
            set { m_barColor = value; Invalidate(); }
        }

        public BorderStyle BorderStyle
        {
            get { return m_borderStyle; }
            set { m_borderStyle = value; Invalidate(); }
        }

        /// <summary>Writes the value in the middle of the bar.</summary>
        public bool ShowValueText
        {
            get { return m_showValueText; }
            set { m_showValueText = value; Invalidate(); }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return RemoteKeys.IsArrow(keyData) || base.IsInputKey(keyData);
        }

        /// <summary>Clears the whole bar before each paint: to its BackColor, or when that is transparent
        /// to what its parent paints there over the screen's black (the volume pop-up paints nothing).</summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            e.Graphics.Clear(Color.Black);
            base.OnPaintBackground(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle inside = ClientRectangle;
            if (m_borderStyle != BorderStyle.None)
            {
                inside.Inflate(-1, -1);
            }
            if (m_maximum > 0 && m_value > 0)
            {
                int width = (int)((long)inside.Width * System.Math.Min(m_value, m_maximum) / m_maximum);
                using (SolidBrush bar = new SolidBrush(m_barColor))
                {
                    e.Graphics.FillRectangle(bar, inside.X, inside.Y, width, inside.Height);
                }
            }
            if (m_borderStyle == BorderStyle.FixedSingle)
            {
                using (Pen border = new Pen(ForeColor))
                {
                    e.Graphics.DrawRectangle(border, 0, 0, Width - 1, Height - 1);
                }
            }
            else if (m_borderStyle == BorderStyle.Fixed3D)
            {
                ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Sunken);
            }
            if (m_showValueText)
            {
                TextRenderer.DrawText(e.Graphics, m_value.ToString(), Font, ClientRectangle, ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            base.OnPaint(e);
        }
    }
}
