namespace FenvaNix
{
    using OpenNETCF.Windows.Forms;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Brightness/Contrast screen of the OSD menu. A bar of SignHome.brightness_steps steps shows
    /// SignHome.brightness_index; Right/Up brighten, Left/Down darken. Every change sets the
    /// backlight through SignHome.SetBrightness (index times brightness_mult_fact, as at start-up)
    /// and is saved as BRIGHTNESS_CONTROL. Select, Back, Escape and F13 close it and return to the
    /// OSD menu.
    /// </summary>
    public class QualityControl : Form
    {
        private IContainer components;
        private OSDform myOSDform;
        public SignHome myparent;
        private Label labelBrightness;
        private OpenNETCF.Windows.Forms.ProgressBar2 progressBar21;

        public QualityControl(OSDform osd, SignHome obj)
        {
            this.myOSDform = osd;
            this.myparent = obj;
            this.InitializeComponent();
            // On PXA SignHome does not read the saved level at start-up, so it is read here; an
            // unset level is the top step, as at start-up.
            if (this.myparent.brightness_index == 0)
            {
                string strBrightness = XmlSSettings.readSetting("AppSettings", "BRIGHTNESS_CONTROL");
                this.myparent.brightness_index = string.IsNullOrEmpty(strBrightness) ? this.myparent.brightness_steps : int.Parse(strBrightness);
            }
            this.progressBar21.Maximum = this.myparent.brightness_steps;
            this.progressBar21.Value = this.myparent.brightness_index;
        }

        private void InitializeComponent()
        {
            this.labelBrightness = new Label();
            this.progressBar21 = new OpenNETCF.Windows.Forms.ProgressBar2();
            base.SuspendLayout();
            this.labelBrightness.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            this.labelBrightness.ForeColor = Color.Black;
            this.labelBrightness.Location = new Point(23, 12);
            this.labelBrightness.Name = "labelBrightness";
            this.labelBrightness.Size = new Size(275, 30);
            this.labelBrightness.Text = "Brightness/Contrast";
            this.labelBrightness.TextAlign = ContentAlignment.MiddleCenter;
            this.progressBar21.BackColor = Color.Transparent;
            this.progressBar21.BarColor = SystemColors.Highlight;
            this.progressBar21.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.progressBar21.Location = new Point(23, 52);
            this.progressBar21.Name = "progressBar21";
            this.progressBar21.ShowValueText = true;
            this.progressBar21.Size = new Size(275, 0x16);
            this.progressBar21.Step = 0;
            this.progressBar21.TabIndex = 0;
            this.progressBar21.KeyDown += new KeyEventHandler(this.progressBar21_KeyDown);
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(224, 224, 224);
            base.ClientSize = new Size(321, 90);
            base.Controls.Add(this.labelBrightness);
            base.Controls.Add(this.progressBar21);
            base.FormBorderStyle = FormBorderStyle.None;
            base.Name = "QualityControl";
            this.Text = "QualityControl";
            base.TopMost = true;
            base.Load += new EventHandler(this.QualityControl_Load);
            base.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Closes the screen and gives the focus back to the OSD menu that opened it (none when
        /// the settings menu opened it).
        /// </summary>
        public void CloseDialog()
        {
            base.Close();
            if (this.myOSDform != null)
            {
                this.myOSDform.Focus();
            }
        }

        private void QualityControl_Load(object sender, EventArgs e)
        {
            // Centred on the screen, over the OSD menu.
            base.Location = new Point((this.myparent.m_ScreenWidth - base.Width) / 2, (this.myparent.m_ScreenHeight - base.Height) / 2);
            this.progressBar21.Focus();
        }

        private void progressBar21_KeyDown(object sender, KeyEventArgs e)
        {
            this.myparent.m_Sound.Play();
            if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Up)
            {
                // The lowest step is 1, so the screen never goes fully dark.
                if (this.myparent.brightness_index < this.myparent.brightness_steps)
                {
                    this.SetBrightness(this.myparent.brightness_index + 1);
                }
            }
            else if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Down)
            {
                if (this.myparent.brightness_index > 1)
                {
                    this.SetBrightness(this.myparent.brightness_index - 1);
                }
            }
            else if (e.KeyCode == Keys.Select || e.KeyCode == Keys.Back || e.KeyCode == Keys.Escape || e.KeyCode == Keys.F13)
            {
                this.CloseDialog();
            }
        }

        private void SetBrightness(int index)
        {
            this.myparent.brightness_index = index;
            this.progressBar21.Value = index;
            if (!SignHome.SetBrightness(index * this.myparent.brightness_mult_fact))
            {
                Utility.Log("Brigntess setting is not done.");
            }
            XmlSSettings.updateSetting("AppSettings", "BRIGHTNESS_CONTROL", index.ToString());
        }
    }
}
