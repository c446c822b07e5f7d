/*
 * Shows a small borderless topmost popup in which keys step the system volume through a six-entry
 * table or toggle mute, and which closes itself after a few idle seconds. The parent form holds
 * the shared state: the current index m_VolIndex, the saved mute index, the screen size and the
 * key sound. Each handled key changes the index through VolUp, VolDown or Mute, refreshes the bar
 * and icon, and rearms a countdown that a one-second timer runs down before closing the form.
 * Closing saves the index to the settings.
 */
namespace FenvaNix
{
    using OpenNETCF.Media;
    using OpenNETCF.Windows.Forms;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class Volume : Form
    {
        private IContainer components;
        public int key_index;
        public System.Windows.Forms.Timer m_Timer;
        /// <summary>
        /// Values passed to SystemSound.SetVolume, indexed by the parent's m_VolIndex; indices 0 to
        /// 5 match the bar's Maximum of 5, and entry 0 is the same value Mute sets.
        /// </summary>
        private string[] m_VolStep = new string[] { "0", "858993459", "1717986918", "-1717986919", "-858993460", "-1" };
        public SignHome myparent;
        private OpenNETCF.Windows.Forms.ProgressBar2 progressBar21;
        /// <summary>
        /// Ticks left before closing; with postfix decrement the form closes on the fourth tick
        /// after opening, and on the sixth tick after a volume key resets this to 5.
        /// </summary>
        private int m_ExitCount = 3;
        private PictureBox pictureBox1;

        public Volume(SignHome obj)
        {
            this.myparent = obj;
            this.InitializeComponent();
            // Needs InitializeComponent first, because the position uses the bar's size.
            this.redraw_screen();
            base.Focus();
            this.progressBar21.Value = this.myparent.m_VolIndex;
            this.m_Timer = new System.Windows.Forms.Timer();
            this.m_Timer.Enabled = true;
            this.m_Timer.Interval = 1000;
            this.m_Timer.Tick += new EventHandler(this.Timer_Tick);
            if (this.myparent.m_VolIndex > 0)
            {
                this.pictureBox1.Image = new Bitmap(@"\NAND_Disk\Bin\Icons\soundOn.png");
            }
            else
            {
                this.pictureBox1.Image = new Bitmap(@"\NAND_Disk\Bin\Icons\soundOff.png");
            }
        }

        private void InitializeComponent()
        {
            this.progressBar21 = new OpenNETCF.Windows.Forms.ProgressBar2();
            this.pictureBox1 = new PictureBox();
            base.SuspendLayout();
            this.progressBar21.BackColor = Color.Transparent;
            this.progressBar21.BarColor = SystemColors.Highlight;
            this.progressBar21.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.progressBar21.Location = new Point(0x45, 20);
            this.progressBar21.Maximum = 5;
            this.progressBar21.Name = "progressBar21";
            this.progressBar21.ShowValueText = true;
            this.progressBar21.Size = new Size(0x81, 0x16);
            this.progressBar21.Step = 0;
            this.progressBar21.TabIndex = 0;
            this.progressBar21.KeyDown += new KeyEventHandler(this.progressBar21_KeyDown);
            this.pictureBox1.Location = new Point(3, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(60, 60);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            this.AutoScaleMode = AutoScaleMode.None;
            this.AutoScroll = true;
            this.BackColor = Color.FromArgb(0xff, 0xff, 0xff);
            base.ClientSize = new Size(0xca, 0x45);
            base.Controls.Add(this.pictureBox1);
            base.Controls.Add(this.progressBar21);
            this.ForeColor = SystemColors.ControlLightLight;
            base.FormBorderStyle = FormBorderStyle.None;
            // Keeps the place redraw_screen gives it; desktop Windows Forms (Mono) would move it.
            base.StartPosition = FormStartPosition.Manual;
            base.Name = "Volume";
            this.Text = "Volume";
            base.TopMost = true;
            base.Load += new EventHandler(this.Volume_Load);
            base.Closing += new CancelEventHandler(this.Volume_Closing);
            base.KeyDown += new KeyEventHandler(this.Volume_KeyDown);
            base.ResumeLayout(false);
        }

        private void progressBar21_KeyDown(object sender, KeyEventArgs e)
        {
            this.myparent.m_Sound.Play();
            // F16 lowers, F15 raises, F11 toggles mute; each rearms the countdown.
            if (e.KeyCode == Keys.F16)
            {
                this.VolDown();
                this.progressBar21.Value = this.myparent.m_VolIndex;
                this.m_Timer.Enabled = true;
                this.m_ExitCount = 5;
            }
            else if (e.KeyCode == Keys.F15)
            {
                this.VolUp();
                this.progressBar21.Value = this.myparent.m_VolIndex;
                this.m_Timer.Enabled = true;
                this.m_ExitCount = 5;
            }
            else if (e.KeyCode == Keys.F11)
            {
                // Muting saves the current index so a second F11 can write that table entry and
                // index back.
                if (this.myparent.m_VolIndex > 0)
                {
                    this.myparent.mute_volume_idx = this.myparent.m_VolIndex;
                    this.Mute();
                }
                else
                {
                    SystemSound.SetVolume(int.Parse(this.m_VolStep[this.myparent.mute_volume_idx]));
                    this.myparent.m_VolIndex = this.myparent.mute_volume_idx;
                }
                this.progressBar21.Value = this.myparent.m_VolIndex;
                this.m_Timer.Enabled = true;
                this.m_ExitCount = 5;
            }
            else
            {
                // Any other key zeroes the count so the next tick closes the popup.
                this.m_ExitCount = 0;
            }
            // Each press loads a fresh bitmap from disk, so the previous one is disposed first.
            if (this.pictureBox1.Image != null)
            {
                this.pictureBox1.Image.Dispose();
            }
            if (this.myparent.m_VolIndex > 0)
            {
                this.pictureBox1.Image = new Bitmap(@"\NAND_Disk\Bin\Icons\soundOn.png");
            }
            else
            {
                this.pictureBox1.Image = new Bitmap(@"\NAND_Disk\Bin\Icons\soundOff.png");
            }
        }

        private void redraw_screen()
        {
            // Offsets from the parent's screen size; e.g. a 320x240 screen and the 129x22 bar give
            // (320-209, 240-127) = (111, 113).
            int x = this.myparent.m_ScreenWidth - (80 + this.progressBar21.Width);
            int y = this.myparent.m_ScreenHeight - (0x69 + this.progressBar21.Height);
            base.Location = new Point(x, y);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        public bool Mute()
        {
            // Returns true after silencing a nonzero volume; otherwise it writes the current
            // index's entry back and returns false, leaving the index unchanged.
            bool ok = SystemSound.GetVolume() != 0;
            if (ok)
            {
                SystemSound.SetVolume(0);
                this.myparent.m_VolIndex = 0;
            }
            else
            {
                SystemSound.SetVolume(int.Parse(this.m_VolStep[this.myparent.m_VolIndex]));
            }
            return ok;
        }

        /// <summary>
        /// Empty so the background is not erased before painting.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (this.m_ExitCount-- <= 0)
            {
                this.m_Timer.Enabled = false;
                base.Close();
            }
        }

        public int VolDown()
        {
            // The bounds checks keep the index within the table; both methods return the index
            // after the step.
            if (this.myparent.m_VolIndex != 0)
            {
                this.myparent.m_VolIndex--;
                SystemSound.SetVolume(int.Parse(this.m_VolStep[this.myparent.m_VolIndex]));
            }
            return this.myparent.m_VolIndex;
        }

        public int VolUp()
        {
            if (this.myparent.m_VolIndex != (this.m_VolStep.GetLength(0) - 1))
            {
                this.myparent.m_VolIndex++;
                SystemSound.SetVolume(int.Parse(this.m_VolStep[this.myparent.m_VolIndex]));
            }
            return this.myparent.m_VolIndex;
        }

        private void Volume_Closing(object sender, CancelEventArgs e)
        {
            // Persists the index, then disposes the timer so no tick fires on the closing form.
            XmlSSettings.updateSetting("AppSettings", "VOLUME_INDEX", this.myparent.m_VolIndex.ToString());
            if (this.m_Timer != null)
            {
                this.m_Timer.Dispose();
                this.m_Timer = null;
            }
        }

        private void Volume_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void Volume_Load(object sender, EventArgs e)
        {
        }
    }
}
