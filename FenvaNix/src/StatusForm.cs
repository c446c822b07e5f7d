/*
 * Borderless status window that shows a message and closes after a timeout or on any key. The
 * constructors copy the message into the label and text box and start autoClose_timer; its first
 * Tick closes the form, and Closing disposes the timer. ShowForm and CloseForm can be called from
 * any thread because they marshal onto the form's thread first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaNix
{
    public class StatusForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer autoClose_timer;
        private System.Windows.Forms.Label labelStatus;
        public OpenNETCF.Windows.Forms.Button2 buttonClose;
        private OpenNETCF.Windows.Forms.TextBox2 textStatus;
        /// <summary>
        /// The sizing methods measure this string, not the label's text.
        /// </summary>
        private string m_Status;
        /// <summary>
        /// The control that has the keys as the message opens. Under Mono, with no window manager,
        /// no control has them once the message that took them is gone, so this one gets them back.
        /// </summary>
        private Control m_Front = FocusedControl();

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.autoClose_timer = new System.Windows.Forms.Timer();
            this.labelStatus = new System.Windows.Forms.Label();
            this.buttonClose = new OpenNETCF.Windows.Forms.Button2();
            this.textStatus = new OpenNETCF.Windows.Forms.TextBox2();
            this.SuspendLayout();
            this.autoClose_timer.Interval = 1000;
            this.autoClose_timer.Tick += new System.EventHandler(this.autoClose_timer_Tick);
            this.labelStatus.BackColor = System.Drawing.SystemColors.Info;
            this.labelStatus.Font = new System.Drawing.Font("Tahoma", 22F, System.Drawing.FontStyle.Bold);
            this.labelStatus.ForeColor = System.Drawing.SystemColors.Highlight;
            this.labelStatus.Location = new System.Drawing.Point(75, 66);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(91, 39);
            this.labelStatus.Text = "Connecting";
            this.labelStatus.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.buttonClose.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonClose.ImageIndex = -1;
            this.buttonClose.ImageList = null;
            this.buttonClose.Location = new System.Drawing.Point(298, 84);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(72, 20);
            this.buttonClose.TabIndex = 5;
            this.buttonClose.Text = "Close";
            this.buttonClose.KeyDown += new System.Windows.Forms.KeyEventHandler(this.StatusForm_KeyDown);
            this.textStatus.BackColor = System.Drawing.Color.Black;
            this.textStatus.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textStatus.CharacterCasing = OpenNETCF.Windows.Forms.CharacterCasing.Normal;
			this.textStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textStatus.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Regular);
			this.textStatus.ForeColor = Color.Transparent; 
            this.textStatus.Location = new System.Drawing.Point(0, 0);
            this.textStatus.Multiline = true;
            this.textStatus.Name = "textStatus";
            this.textStatus.Size = new System.Drawing.Size(496, 105);
            this.textStatus.TabIndex = 3;
            this.textStatus.Text = "textBox21";
            this.textStatus.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            // No scroll bars: the controls stand 2 px past the client area, and Mono (X11) scrolls a
            // form by waiting for the X server's reply event, which another UI thread's message
            // loop (the splash, or the form the caller builds meanwhile) can take first: the
            // status thread then waits for ever.
            this.AutoScroll = false;
            this.BackColor = System.Drawing.Color.FromArgb(((byte)(255)), ((byte)(255)), ((byte)(225)));
            this.ClientSize = new System.Drawing.Size(513, 103);
            this.Controls.Add(this.textStatus);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.labelStatus);
            this.Font = new System.Drawing.Font("Arial", 26F, System.Drawing.FontStyle.Bold);
            this.ForeColor = System.Drawing.Color.Transparent;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StatusForm";
            this.Text = "StatusForm";
            this.Load += new System.EventHandler(this.StatusForm_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.StatusForm_Paint);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.StatusForm_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.StatusForm_KeyDown);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Shows s for 3000 ms, replacing the 1000 ms set in InitializeComponent.
        /// </summary>
        public StatusForm(string s)
        {
            InitializeComponent();
            m_Status = s;
            labelStatus.Text = m_Status;
            textStatus.Text = m_Status;
            this.autoClose_timer.Interval = 3000;
            this.autoClose_timer.Enabled = true;
        }

        /// <summary>
        /// iDisplayTime is in milliseconds, so 5000 keeps the form up five seconds.
        /// </summary>
        public StatusForm(string s, int iDisplayTime)
        {
            InitializeComponent();
            m_Status = s;
            labelStatus.Text = m_Status;
            textStatus.Text = m_Status;
            this.buttonClose.Focus();
            this.autoClose_timer.Interval = iDisplayTime;
            this.autoClose_timer.Enabled = true;
        }

        /// <summary>
        /// Only stores the text; the label and text box keep what the constructor set.
        /// </summary>
        public void SetStatus(string s)
        {
            m_Status = s;
        }

        private void CenterForm()
        {
            int height, width;
            Rectangle work_area = Screen.PrimaryScreen.Bounds;
            height = work_area.Height;
            width = Screen.PrimaryScreen.Bounds.Width;
            // Puts the form's bottom-right corner at the screen's bottom-right; a 513x103 form on
            // 800x600 lands at (287, 497).
            this.Location = new System.Drawing.Point(width - this.Width, height - this.Height);
        }

        /// <summary>
        /// Drops the label font one point at a time until the message fits the form width, always
        /// in regular style, e.g. the 22 pt bold label becomes 21, 20 and so on.
        /// </summary>
        private void AdjustFontForMessageLength()
        {
            System.Drawing.SizeF sizf;
            sizf = this.CreateGraphics().MeasureString(m_Status, this.labelStatus.Font);
            String name = labelStatus.Font.Name;
            FontStyle style = FontStyle.Regular;

            if (sizf.Width > this.Width)
            {
                Font font = (Font)labelStatus.Font.Clone();
                bool done = false;
                while (!done)
                {
                    // reduce the font size by one point
                    float fontSize = font.Size - 1;

                    // free the old font because we want to create a new one
                    font.Dispose();

                    // create the new font and measure against that
                    font = new Font(name, fontSize, style);

                    // break out when we fit
                    if (this.CreateGraphics().MeasureString(m_Status, font).Width <= this.Width)
                    {
                        done = true;
                    }
                }

                // set the label to the new font
                labelStatus.Font = (Font)font.Clone();
            }

        }
        /// <summary>
        /// A message wider than the form widens it; otherwise a message over 100 pixels sets the
        /// width, so a 300-pixel message makes a 513-wide form 300 wide and an 80-pixel one changes
        /// nothing.
        /// </summary>
        private void AdjustForMessageLength()
        {
            System.Drawing.SizeF sizf;
            sizf = this.CreateGraphics().MeasureString(m_Status, this.labelStatus.Font);
            this.CreateGraphics().Clear(Color.Black);
            if (sizf.Width > this.Width)
            {
                this.Width = (int)sizf.Width; //Adjust the width of the form to reflect the widtth of the status string

                return;
            }

            if (sizf.Width > 100)
            {
                this.Width = (int)sizf.Width; //Adjust the width of the form to reflect the widtth of the status string
            }


        }
        private void StatusForm_Load(object sender, System.EventArgs e)
        {
            this.CenterForm();
            this.buttonClose.Focus();

        }

        /// <summary>
        /// Handles both the form and buttonClose, so any key closes the form.
        /// </summary>
        private void StatusForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            this.Close();
        }

        private delegate void CloseDelegate();

        /// <summary>
        /// Invoke blocks the calling thread until ShowDialog returns, which happens only after the
        /// form closes.
        /// </summary>
        public void ShowForm()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new CloseDelegate(ShowForm), null);
                return;
            }
            else
            {
                this.ShowDialog();
                return;
            }
        }

        /// <summary>
        /// BeginInvoke lets another thread return at once; exceptions from Close are ignored.
        /// </summary>
        public void CloseForm()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new CloseDelegate(CloseForm), null);
                return;
            }
            else
            {
                try
                {
                    this.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        private void StatusForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
        }

        private void autoClose_timer_Tick(object sender, System.EventArgs e)
        {
            // Disabled first so the form closes on a single tick.
            autoClose_timer.Enabled = false;
            try
            {
                this.Close();
            }

            catch (Exception ex)
            {
                Utility.Log(ex.ToString());
            }
        }

        private void StatusForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Disposing stops the timer so no Tick runs during or after closing.
            this.autoClose_timer.Dispose();
        }

        /// <summary>
        /// Mono has enabled again the forms that the dialog disabled when this runs.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            GiveKeysBack(m_Front, this);
        }

        /// <summary>
        /// Called from a closed dialog's OnFormClosed, after its base, with the control that had the
        /// keys as the dialog opened. The focus runs on that control's thread and only if its
        /// form is still shown.
        /// </summary>
        internal static void GiveKeysBack(Control front, Form dialog)
        {
            if (front != null && front.IsHandleCreated && dialog.ContainsFocus)
                front.BeginInvoke(new MethodInvoker(delegate
                {
                    if (front.Visible)
                        front.Focus();
                }));
        }

        /// <summary>
        /// Indexed, as another UI thread may open a form meanwhile.
        /// </summary>
        internal static Control FocusedControl()
        {
            for (int i = 0; i < Application.OpenForms.Count; i++)
            {
                Form form = Application.OpenForms[i];
                if (form.ContainsFocus)
                    return form.ActiveControl ?? form;
            }
            return null;
        }

    }
}
