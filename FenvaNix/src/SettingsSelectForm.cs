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
        /// Lays a settings screen out full screen, black and borderless, with its title at the
        /// top, and builds its items one under the other, 46 pixels apart. Every item takes all
        /// the remote's keys in its KeyDown, including the arrows and Return, which the desktop
        /// would otherwise use to move the focus or to click; the focused item is marked with
        /// the focus colour. The first item is made the active control, because Focus() does not
        /// take before the form is shown.
        /// </summary>
        public static Button[] SetUpScreen(Form form, string title, string[] items, int top, int width, KeyEventHandler handler)
        {
            Label lblTitle = new Label();
            lblTitle.Font = new Font("Tahoma", 24F, FontStyle.Bold);
            lblTitle.ForeColor = SystemColors.Desktop;
            lblTitle.Location = new Point(26, 10);
            lblTitle.Size = new Size(450, 50);
            lblTitle.Text = title;
            form.Controls.Add(lblTitle);

            Button[] buttons = new Button[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                Button button = new OpenNETCF.Windows.Forms.Button2();
                button.BackColor = Color.Silver;
                button.Font = new Font("Tahoma", 14F, FontStyle.Regular);
                button.Location = new Point(60, top + i * 46);
                button.Size = new Size(width, 40);
                button.Text = items[i];
                button.GotFocus += delegate(object sender, EventArgs e) { ((Button)sender).BackColor = BaseForm.FocusedButtonBackColor; };
                button.LostFocus += delegate(object sender, EventArgs e) { ((Button)sender).BackColor = Color.Silver; };
                button.KeyDown += handler;
                form.Controls.Add(button);
                buttons[i] = button;
            }
            form.ActiveControl = buttons[0];

            form.AutoScaleMode = AutoScaleMode.Inherit;
            form.BackColor = Color.Black;
            form.StartPosition = FormStartPosition.Manual;
            form.Bounds = Screen.PrimaryScreen.Bounds;
            form.FormBorderStyle = FormBorderStyle.None;
            form.Name = form.GetType().Name;
            form.Text = form.Name;
            return buttons;
        }

        /// <summary>
        /// Brings a screen back after a dialog it opened has closed, with the focus on the item
        /// that opened it; returns true. When the home screen shows again instead (the power key
        /// in the dialog, or the power scheduler, went home), the screen closes and this returns
        /// false.
        /// </summary>
        public static bool ShowAgain(Form form, SignHome home, Control item)
        {
            if (home.Visible)
            {
                form.Close();
                return false;
            }
            form.Show();
            item.Focus();
            return true;
        }

        /// <summary>
        /// Moves the focus step places along the ring of items (Up -1, Down +1), wrapping at both
        /// ends.
        /// </summary>
        private static void MoveFocus(Control[] items, Control current, int step)
        {
            int i = Array.IndexOf(items, current);
            items[(i + step + items.Length) % items.Length].Focus();
        }

        /// <summary>
        /// Opens the volume dialog for F11/F15/F16 and returns true; false for any other key.
        /// </summary>
        private static bool DoVolumeKey(Form form, SignHome home, Keys key)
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

            if (!ShowAgain(this, objSignHome, m_Items[index]))
            {
                objSignHome.objSettingsSelectForm = null;
                return;
            }
            BaseForm.set_frame_currentstate("Settings");
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            m_Items = SetUpScreen(this, "Settings Menu", m_ItemText, 70, 300, new KeyEventHandler(this.Item_KeyDown));
            this.ResumeLayout(false);
        }
    }
}
