using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace FenvaNix
{
    /// <summary>
    /// FTP screen of the settings menu, and the set-up of the frame's own FTP server, into which
    /// pictures are dropped for the FTP scan: its root is the ftproot folder, its user is admin
    /// and its password is the FTPPASSWORD setting (BaseForm.DEFAULT_FTP_PWD until one is set).
    /// </summary>
    public class FtpSettings : Form
    {
        public const string FTP_USER = "admin";
        private const string FTP_PAK_FILE = "sign_channel_pak.txt";
        private const string FTPD_KEY = "HKEY_LOCAL_MACHINE\\COMM\\FTPD";

        private const int PASSWORD_INDEX = 0;
        private const int BACK_INDEX = 1;

        /// <summary>
        /// access to main form class; the keyboard reads it
        /// </summary>
        public SignHome oSignHome;

        private Label lblLogin;
        private Button[] m_Items;

        public FtpSettings(SignHome obj)
        {
            oSignHome = obj;
            InitializeComponent();
        }

        /// <summary>
        /// The saved password, or the default one when none is saved.
        /// </summary>
        private static string GetFtpPassword()
        {
            string password = XmlSSettings.readSetting(BaseForm.WzdAppSettings, BaseForm.WzdAppSettings_FTP_PASSWORD);
            if (string.IsNullOrEmpty(password))
            {
                return BaseForm.DEFAULT_FTP_PWD;
            }
            return password;
        }

        /// <summary>
        /// Writes the FTP user and password to sign_channel_pak.txt in the active folder, so that
        /// the file matches the saved password.
        /// </summary>
        public static void CreateFtpPassWordEntry()
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(BaseForm.WzdActivePath + FTP_PAK_FILE, false))
                {
                    sw.WriteLine("USERNAME=" + FTP_USER);
                    sw.WriteLine("PASSWORD=" + GetFtpPassword());
                }
            }
            catch (Exception ex)
            {
                Utility.Log("CreateFtpPassWordEntry: " + ex.ToString());
            }
        }

        /// <summary>
        /// Points the FTP server's default folder (HKLM\COMM\FTPD DefaultDir) at the ftproot
        /// folder that the FTP scan watches.
        /// </summary>
        public static void SetFtpRoot()
        {
            try
            {
                Registry.SetValue(FTPD_KEY, "DefaultDir", BaseForm.WzdFtpPath, RegistryValueKind.String);
            }
            catch (Exception ex)
            {
                Utility.Log("SetFtpRoot: " + ex.ToString());
            }
        }

        /// <summary>
        /// Saves the default password when none is saved yet, and brings the password file in
        /// step with the saved password.
        /// </summary>
        public static void SetDefaultFtpPassword()
        {
            if (string.IsNullOrEmpty(XmlSSettings.readSetting(BaseForm.WzdAppSettings, BaseForm.WzdAppSettings_FTP_PASSWORD)))
            {
                XmlSSettings.updateSetting(BaseForm.WzdAppSettings, BaseForm.WzdAppSettings_FTP_PASSWORD, BaseForm.DEFAULT_FTP_PWD);
            }
            CreateFtpPassWordEntry();
        }

        /// <summary>
        /// Opens the keyboard on the password; a password accepted with Enter is saved and written
        /// to the password file.
        /// </summary>
        private void ChangePassword()
        {
            this.Hide();
            Keyboard kbPassword = new Keyboard(this, GetFtpPassword());
            kbPassword.ShowDialog();
            if (kbPassword.ExitValue == 2)
            {
                XmlSSettings.updateSetting(BaseForm.WzdAppSettings, BaseForm.WzdAppSettings_FTP_PASSWORD, kbPassword.GetPassword());
                CreateFtpPassWordEntry();
            }
            kbPassword.Dispose();
            SettingsSelectForm.ShowAgain(this, oSignHome, m_Items[PASSWORD_INDEX]);
        }

        private void Item_KeyDown(object sender, KeyEventArgs e)
        {
            if (SettingsSelectForm.DoScreenKey(this, oSignHome, m_Items, sender, e.KeyCode))
            {
                return;
            }

            switch (e.KeyCode)
            {
                case Keys.Return:
                case Keys.Select:
                case Keys.Pause:
                    if (sender == m_Items[PASSWORD_INDEX])
                    {
                        ChangePassword();
                    }
                    else
                    {
                        this.Close();
                    }
                    break;
            }
        }

        private void InitializeComponent()
        {
            this.lblLogin = new Label();
            this.SuspendLayout();
            // 
            // lblLogin
            // 
            this.lblLogin.Font = new Font("Tahoma", 14F, FontStyle.Bold);
            this.lblLogin.ForeColor = Color.White;
            this.lblLogin.Location = new Point(60, 70);
            this.lblLogin.Name = "lblLogin";
            this.lblLogin.Size = new Size(700, 30);
            this.lblLogin.Text = "Folder: " + BaseForm.WzdFtpPath + "   Login: " + FTP_USER + "   Password: ******";
            this.Controls.Add(this.lblLogin);
            m_Items = SettingsSelectForm.SetUpScreen(this, "FTP Settings", new string[] { "Change Password", "Back" }, 120, 300, new KeyEventHandler(this.Item_KeyDown));
            this.ResumeLayout(false);
        }
    }
}
