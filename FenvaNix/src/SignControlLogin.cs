using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaNix
{
    /// <summary>
    /// SignControl login screen of the settings menu: user name, sign name and password, each
    /// typed on the keyboard (which pre-fills it from these fields). Save keeps them in SignHome
    /// (DSIUNAME, DSIUDISPLAYNAME, DSIUPASS) and in the settings.
    /// </summary>
    public class SignControlLogin : Form
    {
        private const int USERNAME_INDEX = 0;
        private const int SIGNNAME_INDEX = 1;
        private const int PASSWORD_INDEX = 2;
        private const int SAVE_INDEX = 3;
        private const int BACK_INDEX = 4;

        // The keyboard's field names, by item
        private static readonly string[] m_FieldType = { "Username", "Signname", "Password" };

        private SignHome objSignHome;
        private Button[] m_Items;

        /// <summary>
        /// The fields; the keyboard reads their text to pre-fill.
        /// </summary>
        public TextBox Username;
        public TextBox DisplayName;
        public TextBox Password;
        private TextBox[] m_Fields;

        public SignControlLogin(SignHome obj)
        {
            objSignHome = obj;
            InitializeComponent();
            // What SignHome keeps this session, else what was saved
            Username.Text = objSignHome.DSIUNAME ?? XmlSSettings.readSetting(BaseForm.WzdAppSettings, BaseForm.WzdAppSettings_DSISIGNCONTROLUSERNAME);
            DisplayName.Text = objSignHome.DSIUDISPLAYNAME ?? XmlSSettings.readSetting(BaseForm.WzdAppSettings, BaseForm.WzdAppSettings_DSISIGNCONTROLdISPLAYNAME);
            Password.Text = objSignHome.DSIUPASS ?? XmlSSettings.readSetting(BaseForm.WzdAppSettings, BaseForm.WzdAppSettings_DSISIGNCONTROLPASSWORD);
        }

        /// <summary>
        /// Opens the keyboard on a field in "url" mode, the mode in which it hands the text
        /// accepted with Enter back through SignHome.Kbd_string.
        /// </summary>
        private void EditField(int index)
        {
            this.Hide();
            Keyboard kbField = new Keyboard(objSignHome, "url", m_FieldType[index], this);
            kbField.ShowDialog();
            if (kbField.ExitValue == 2)
            {
                m_Fields[index].Text = objSignHome.Kbd_string;
            }
            kbField.Dispose();
            SettingsSelectForm.ShowAgain(this, objSignHome, m_Items[index]);
        }

        private void Save()
        {
            objSignHome.DSIUNAME = Username.Text;
            objSignHome.DSIUDISPLAYNAME = DisplayName.Text;
            objSignHome.DSIUPASS = Password.Text;
            XmlSSettings.updateSetting(BaseForm.WzdAppSettings, BaseForm.WzdAppSettings_DSISIGNCONTROLUSERNAME, Username.Text);
            XmlSSettings.updateSetting(BaseForm.WzdAppSettings, BaseForm.WzdAppSettings_DSISIGNCONTROLdISPLAYNAME, DisplayName.Text);
            XmlSSettings.updateSetting(BaseForm.WzdAppSettings, BaseForm.WzdAppSettings_DSISIGNCONTROLPASSWORD, Password.Text);
        }

        private void Item_KeyDown(object sender, KeyEventArgs e)
        {
            if (SettingsSelectForm.DoScreenKey(this, objSignHome, m_Items, sender, e.KeyCode))
            {
                return;
            }

            switch (e.KeyCode)
            {
                case Keys.Return:
                case Keys.Select:
                case Keys.Pause:
                    int index = Array.IndexOf(m_Items, sender);
                    if (index == SAVE_INDEX)
                    {
                        Save();
                        this.Close();
                    }
                    else if (index == BACK_INDEX)
                    {
                        this.Close();
                    }
                    else
                    {
                        EditField(index);
                    }
                    break;
            }
        }

        private TextBox CreateField(int y)
        {
            TextBox field = new TextBox();
            field.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            field.Location = new Point(380, y);
            field.Size = new Size(350, 30);
            field.ReadOnly = true;
            field.TabStop = false;
            this.Controls.Add(field);
            return field;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            m_Items = SettingsSelectForm.SetUpScreen(this, "SignControl Login", new string[] { "User Name", "Sign Name", "Password", "Save", "Back" }, 70, 300, new KeyEventHandler(this.Item_KeyDown));
            // each field to the right of its item
            this.Username = CreateField(75);
            this.DisplayName = CreateField(121);
            this.Password = CreateField(167);
            this.Password.PasswordChar = '*';
            m_Fields = new TextBox[] { Username, DisplayName, Password };
            this.ResumeLayout(false);
        }
    }
}
