using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaNix
{
    /// <summary>
    /// Settings menu opened from the home screen: one entry per settings screen, moved through
    /// with Up/Down and opened with Select/Return/Pause; Back returns to the home screen.
    /// </summary>
    public class SettingsSelectForm : Form
    {
        private const int IPADDRESS_INDEX = 0;
        private const int RSSURL_INDEX = 1;
        private const int RESERVEITURL_INDEX = 2;
        private const int FTP_INDEX = 3;
        private const int TIME_INDEX = 4;
        private const int POWER_INDEX = 5;
        private const int BRIGHTNESS_INDEX = 6;
        private const int SIGNCONTROL_INDEX = 7;
        private const int BACK_INDEX = 8;

        private static readonly string[] m_ItemText = { "IP Address", "RSS URL", "ReserveIt URL", "FTP", "Time", "Power", "Brightness", "SignControl Login", "Back" };

        /// <summary>
        /// access to main form class; the keyboards read it
        /// </summary>
        public SignHome objSignHome;

        private Label lblTitle;
        private Button[] m_Items;

        // The open timed dialogs, which the home screen's power scheduler closes before sleep;
        // each is null while its screen is not open.
        private CalenderandTimer m_CalenderandTimer = null;
        private PowerManager m_PowerManager = null;
        private QualityControl m_QualityControl = null;

        public SettingsSelectForm(SignHome obj)
        {
            objSignHome = obj;
            InitializeComponent();
        }

        public CalenderandTimer GetCalenderandTimer()
        {
            return m_CalenderandTimer;
        }

        public PowerManager GetPowerManager()
        {
            return m_PowerManager;
        }

        public QualityControl GetQualityControl()
        {
            return m_QualityControl;
        }

        /// <summary>
        /// Builds a settings button that takes every remote key in its KeyDown, including the
        /// arrows and Return, which the desktop would otherwise use to move focus or click. The
        /// focused button is marked with the focus colour. All the settings screens build their
        /// buttons here.
        /// </summary>
        public static Button CreateItem(Control parent, string text, int x, int y, int width, KeyEventHandler handler)
        {
            Button button = new Button();
            button.BackColor = Color.Silver;
            button.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            button.Location = new Point(x, y);
            button.Size = new Size(width, 40);
            button.Text = text;
            button.PreviewKeyDown += delegate(object sender, PreviewKeyDownEventArgs e) { e.IsInputKey = true; };
            button.GotFocus += delegate(object sender, EventArgs e) { ((Button)sender).BackColor = BaseForm.FocusedButtonBackColor; };
            button.LostFocus += delegate(object sender, EventArgs e) { ((Button)sender).BackColor = Color.Silver; };
            button.KeyDown += handler;
            parent.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Moves the focus step places along the ring of items (Up -1, Down +1), wrapping at both
        /// ends.
        /// </summary>
        public static void MoveFocus(Control[] items, Control current, int step)
        {
            int i = Array.IndexOf(items, current);
            items[(i + step + items.Length) % items.Length].Focus();
        }

        /// <summary>
        /// Opens the volume dialog for F11/F15/F16 and returns true; false for any other key.
        /// </summary>
        public static bool DoVolumeKey(Form form, SignHome home, Keys key)
        {
            if (key != Keys.F11 && key != Keys.F15 && key != Keys.F16)
            {
                return false;
            }
            Volume oVolume = new Volume(home);
            oVolume.ShowDialog();
            oVolume.Dispose();
            form.Focus();
            return true;
        }

        /// <summary>
        /// The keys every settings screen shares: the click, volume, the power key (power
        /// handling, then home), back (closes the screen back to the menu) and Up/Down through
        /// the items. Returns true when the key was one of these.
        /// </summary>
        public static bool DoScreenKey(Form form, SignHome home, Control[] items, object sender, Keys key)
        {
            home.SoundClick();
            if (DoVolumeKey(form, home, key))
            {
                return true;
            }
            switch (key)
            {
                case Keys.F23:
                case Keys.F24:
                    home.SignHome_PowerOnOff();
                    home.Show();
                    BaseForm.set_frame_currentstate("SignHome");
                    form.Close();
                    return true;
                case Keys.Escape:
                case Keys.Back:
                case Keys.F13:
                case Keys.Menu:
                    form.Close();
                    return true;
                case Keys.Up:
                    MoveFocus(items, (Control)sender, -1);
                    return true;
                case Keys.Down:
                    MoveFocus(items, (Control)sender, 1);
                    return true;
            }
            return false;
        }

        private void Item_KeyDown(object sender, KeyEventArgs e)
        {
            objSignHome.SoundClick();
            if (DoVolumeKey(this, objSignHome, e.KeyCode))
            {
                return;
            }

            switch (e.KeyCode)
            {
                case Keys.F23:
                case Keys.F24:
                    objSignHome.SignHome_PowerOnOff();
                    GoHome();
                    break;
                case Keys.Escape:
                case Keys.Back:
                case Keys.F13:
                case Keys.Menu:
                    GoHome();
                    break;
                case Keys.Up:
                    MoveFocus(m_Items, (Control)sender, -1);
                    break;
                case Keys.Down:
                    MoveFocus(m_Items, (Control)sender, 1);
                    break;
                case Keys.Return:
                case Keys.Select:
                case Keys.Pause:
                    OpenItem(Array.IndexOf(m_Items, sender));
                    break;
            }
        }

        private void GoHome()
        {
            Utility.Log("back Selected.");
            this.Close();
            objSignHome.objSettingsSelectForm = null;
            objSignHome.Show();
            BaseForm.set_frame_currentstate("SignHome");
        }

        /// <summary>
        /// Opens the screen of an entry as a dialog over the hidden menu. When it closes, the menu
        /// comes back, unless the home screen is showing again: the power key on a screen and the
        /// power scheduler both go home, so the menu closes too.
        /// </summary>
        private void OpenItem(int index)
        {
            if (index == BACK_INDEX)
            {
                GoHome();
                return;
            }

            this.Hide();
            switch (index)
            {
                case IPADDRESS_INDEX:
                    {
                        IpAddr oIpAddr = new IpAddr(this, objSignHome);
                        oIpAddr.ShowDialog();
                        oIpAddr.Dispose();
                        break;
                    }
                case RSSURL_INDEX:
                    {
                        // Enter in the keyboard saves RSSURL and hands the URL to the home screen.
                        Keyboard kbRss = new Keyboard(this);
                        kbRss.ShowDialog();
                        kbRss.Dispose();
                        break;
                    }
                case RESERVEITURL_INDEX:
                    {
                        // Any type string makes the keyboard prefill and save RESERVEITURL.
                        Keyboard kbReserveIt = new Keyboard(this, null, null, BaseForm.WzdAppSettings_RESERVEITURL);
                        kbReserveIt.ShowDialog();
                        kbReserveIt.Dispose();
                        break;
                    }
                case FTP_INDEX:
                    {
                        FtpSettings oFtpSettings = new FtpSettings(objSignHome);
                        oFtpSettings.ShowDialog();
                        oFtpSettings.Dispose();
                        break;
                    }
                case TIME_INDEX:
                    BaseForm.set_frame_currentstate(BaseForm.WzdAppSettings_CalenderTime);
                    m_CalenderandTimer = new CalenderandTimer(objSignHome);
                    m_CalenderandTimer.ShowDialog();
                    m_CalenderandTimer.Dispose();
                    m_CalenderandTimer = null;
                    break;
                case POWER_INDEX:
                    BaseForm.set_frame_currentstate(BaseForm.WzdAppSettings_PowerManager);
                    m_PowerManager = new PowerManager(objSignHome);
                    m_PowerManager.ShowDialog();
                    m_PowerManager.Dispose();
                    m_PowerManager = null;
                    break;
                case BRIGHTNESS_INDEX:
                    BaseForm.set_frame_currentstate(BaseForm.WzdAppSettings_QualityControl);
                    m_QualityControl = new QualityControl(null, objSignHome);
                    m_QualityControl.ShowDialog();
                    m_QualityControl.Dispose();
                    m_QualityControl = null;
                    break;
                case SIGNCONTROL_INDEX:
                    {
                        SignControlLogin oLogin = new SignControlLogin(objSignHome);
                        oLogin.ShowDialog();
                        oLogin.Dispose();
                        break;
                    }
            }

            if (objSignHome.Visible)
            {
                this.Close();
                objSignHome.objSettingsSelectForm = null;
                return;
            }
            BaseForm.set_frame_currentstate("Settings");
            this.Show();
            m_Items[index].Focus();
        }

        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Font = new Font("Tahoma", 24F, FontStyle.Bold);
            this.lblTitle.ForeColor = SystemColors.Desktop;
            this.lblTitle.Location = new Point(26, 10);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(350, 50);
            this.lblTitle.Text = "Settings Menu";
            // 
            // items, one row of 46 pixels each under the title
            // 
            m_Items = new Button[m_ItemText.Length];
            for (int i = 0; i < m_ItemText.Length; i++)
            {
                m_Items[i] = CreateItem(this, m_ItemText[i], 60, 70 + i * 46, 300, new KeyEventHandler(this.Item_KeyDown));
            }
            // Focus() does not take before the form is shown, so the first entry is made the
            // active control instead.
            this.ActiveControl = m_Items[0];
            // 
            // SettingsSelectForm
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BackColor = Color.Black;
            this.StartPosition = FormStartPosition.Manual;
            this.Bounds = Screen.PrimaryScreen.Bounds;
            this.Controls.Add(this.lblTitle);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "SettingsSelectForm";
            this.Text = "SettingsSelectForm";
            this.ResumeLayout(false);
        }
    }
}
