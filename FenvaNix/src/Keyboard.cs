/*
 * Implements an on-screen keyboard form worked from a key pad. Buttons sit in a grid of rows and
 * columns, the arrow keys move focus between them, and Return, Select or Pause presses the focused
 * key. Each constructor records its calling form, sets the static keyboard type and the title,
 * then calls Init, which may prefill text from a stored setting or a login control field before
 * building the buttons through InitButtons and CreateButton. Typed input collects in m_TextBox and
 * RefreshTextBox joins it into the visible text box. Enter hands the text to the caller or setting
 * the constructor selected and closes with ExitValue 2; KeyAttribute and KeyCoord, stored in each
 * button's Tag, carry its grid position and its two texts.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OpenNETCF.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace FenvaNix
{
    public partial class Keyboard : Form
    {
        /// <summary>
        /// Key size in pixels. Each ordinary key moves x on by buttonWidth + xgap = 42, and each
        /// row moves y on by buttonHeight + ygap = 42.
        /// </summary>
        private const int buttonWidth = 38, buttonHeight = 38;
        private const int ygap = 4;
        private const int xgap = 4;
        /// <summary>
        /// Labels of the special keys. KeyboardTemp_KeyDown matches the pressed button's Text
        /// against CAPS, SPACE, DEL and ENTER. These keys have the same lower and upper case text,
        /// so the match holds in either caps state.
        /// </summary>
        private const string CAPS = "Caps";
        private const string ENTER = "Enter";
        private const string DEL = "Del";
        private const string HTTP = "http://";
        private const string DOTCOM = ".com";
        private const string DOTXML = ".xml";
        private const string DOTNET = ".net";
        private const string WWWDOT = "www.";
        private const string SPACE = "Space";

        /// <summary>
        /// References to the calling forms. Only the one passed to the chosen constructor is set,
        /// and the Enter handler tests them against null to decide where the typed text goes.
        /// </summary>
        public WifiForm oWifiForm;
        private SignHome oSignHome;
        private SettingsSelectForm oSettingsSelectForm;
        private FtpSettings oFtpSettingsForm;
        private Play oPlayForm;
        private IpAddr oIpAddrForm;
        /// <summary>
        /// Starts false, so every key first shows its lower case text. DoCaps flips it.
        /// </summary>
        private bool m_bCaps;

        /// <summary>
        /// F23 and F24 set 0; Escape, F13 and Back set 1; Enter with nonempty text sets 2.
        /// </summary>
        private int m_ExitValue = 1; // 0 ... done, 1 ... not done, 2 ... OK
        private List<string> m_TextBox = new List<string>();
        /// <summary>
        /// GetPassword returns this field. The Wifi and FTP constructors set it from their
        /// argument, the IP constructor sets it from its default value, and the FTP case overwrites
        /// it with the entered text on Enter. The other constructors leave it null.
        /// </summary>
        private string password;
        /// <summary>
        /// Static, so it is shared by every Keyboard instance; each constructor sets it before Init
        /// reads it. In the login constructor, a mode other than "url", "key" or "name" leaves the
        /// value set by the previous keyboard.
        /// </summary>
        public static KeyBoardType m_KeyBoardType;
        /// <summary>
        /// Set only by the login constructor. In Init it turns on prefill for name entry and routes
        /// prefill to the sctrl field named by loginField.
        /// </summary>
        private bool signageurl = false;
        /// <summary>
        /// The login constructor's mode string. On Enter, the value "url" also copies the text into
        /// the home screen's Kbd_string.
        /// </summary>
        private string signagemode;
        public string loginField;
        public SignControlLogin sctrl;
        /// <summary>
        /// In the shown code only its null test matters. Non-null makes both Init and Enter use the
        /// ReserveIt URL setting ahead of every other choice.
        /// </summary>
        public string reserveiturl = null;

        /// <summary>
        /// The type decides the layout and the prefill. Only URLEntry adds the fifth row of URL
        /// keys and always tries a prefill. NameEntry gets a prefill only for the login control.
        /// PasswordEntry never gets one.
        /// </summary>
        public enum KeyBoardType
        {
            PasswordEntry,
            URLEntry,
            NameEntry
        }
        /// <summary>
        /// Read by Init only when reserveiturl is null and signageurl is false. In that case false
        /// skips the RSS URL prefill, so a Play keyboard built with false starts empty.
        /// </summary>
        public bool mode = true;
        /// <summary>
        /// The control that has the keys as the keyboard opens; it gets them back when the
        /// keyboard closes, as after a status message.
        /// </summary>
        private Control m_Front = StatusForm.FocusedControl();

        // ******* form type 1 ********
        public Keyboard(WifiForm o, string routerName, string password)
        {
            // Every constructor must set oSignHome, because KeyboardTemp_KeyDown calls
            // oSignHome.SoundClick on each key before any other step.
            oWifiForm = o;
            oSignHome = o.objParent;

            this.password = password;
            // InitializeComponent must run before the title is set and before Init, because both
            // use controls it creates.
            InitializeComponent();

            m_KeyBoardType = KeyBoardType.PasswordEntry;

            labelTitle.Text = "Enter Security Key for: " + routerName;
            Init();

        }

        // ******* form type 2 ********
        public Keyboard(SettingsSelectForm o)
        {
            oSettingsSelectForm = o;
            oSignHome = o.objSignHome;
            
            InitializeComponent();

            m_KeyBoardType = KeyBoardType.URLEntry;
            labelTitle.Text = "Enter RSS Feed URL:";

            Init();
        }

        // ******* form type 3 ********
        public Keyboard(SettingsSelectForm o,string par1,string par2,string type)
        {
            oSettingsSelectForm = o;
            oSignHome = o.objSignHome;
            // Must be set before Init, which reads the ReserveIt setting instead of the RSS one
            // whenever this is non-null.
            reserveiturl = type;
            InitializeComponent();

            m_KeyBoardType = KeyBoardType.URLEntry;
            labelTitle.Text = "Enter ReserveIt URL:";

            Init();
        }

        // ******* form type 4 ********
        public Keyboard(SignHome obj, IpAddr o, string defaultValue)
        {
            oSignHome = obj;
            oIpAddrForm = o;
            InitializeComponent();
            
            // No URL row and no prefilled URL for an address.
            m_KeyBoardType = KeyBoardType.NameEntry;
            labelTitle.Text = "Enter IP:";

            // The default value goes only into password, for GetPassword. It is not shown in the
            // text box.
            this.password = defaultValue;

            Init();
            // Init has already left m_TextBox empty, and KeyboardTemp_Load rebuilds the box from
            // that empty list, so the box shows nothing.
            textBoxKey.Text = null;
        }

        // Constructor for PLAY form
        public Keyboard(Play o, bool m)
        {
            // Must be set before Init, which tests it to decide whether to prefill the RSS URL.
            mode = m;
            oPlayForm = o;
            oSignHome = o.objSignHome;
            InitializeComponent();

            m_KeyBoardType = KeyBoardType.URLEntry;
            labelTitle.Text = "Enter RSS Feed URL:";


            Init();
        }
        // ******* form type 4 ********
        public Keyboard(FtpSettings o,string password)
        {
            oFtpSettingsForm = o;
            oSignHome = o.oSignHome;
            this.password = password;
            InitializeComponent();

            m_KeyBoardType = KeyBoardType.PasswordEntry;
            labelTitle.Text = "Enter FTP Password";

            Init();
        }
        // ******* form type 4 ********
        public Keyboard(SignHome obj, string mode, string type, SignControlLogin ctrl)
        {
            oSignHome = obj;
            sctrl = ctrl;
            signagemode = mode;
            loginField = type;
            InitializeComponent();
            labelTitle.Text = "Enter " + type;
            // The mode string selects the layout: "url" adds the URL row and the two other values
            // do not.
            if (mode == "url"){
                m_KeyBoardType = KeyBoardType.URLEntry;
            }
            else if (mode == "key")
            {
                m_KeyBoardType = KeyBoardType.PasswordEntry;

            }else if (mode == "name")
            {
                m_KeyBoardType = KeyBoardType.NameEntry;

            }
            // This makes Init skip the RSS setting and prefill from the sctrl field named by
            // loginField instead.
            signageurl = true;
            // Because signageurl is true, Init prefills from sctrl.Username, DisplayName or
            // Password for "Username", "Signname" or "Password". For a password-mode keyboard it
            // skips prefill entirely, since that branch needs URL or name entry.
            Init();

        }

        /// <summary>
        /// Builds one key at pixel (x, y) with grid position (row, col) and adds it to panel1. Its
        /// width depends on its label: 80 for Caps, Del and the URL fragments, 122 for Enter, 164
        /// for Space and 38 otherwise. It returns the button, though InitButtons ignores the
        /// result.
        /// </summary>
        private Button2 CreateButton(string lowerCaseText, string upperCaseText, int row, int col, int x, int y)
        {
            Button2 button = new Button2();
            KeyAttribute keyAttribute = new KeyAttribute(row, col, lowerCaseText, upperCaseText);

            // Every key routes its KeyDown to the form's handler, which treats the sender as the
            // focused key for moving and pressing.
            button.KeyDown += new KeyEventHandler(KeyboardTemp_KeyDown);
            button.LostFocus += new EventHandler(button_LostFocus);
            button.GotFocus += new EventHandler(button_GotFocus);

            button.Location = new Point(x, y);
            if (lowerCaseText.Equals(CAPS) || lowerCaseText.Equals(DEL) || lowerCaseText.Equals(HTTP) || lowerCaseText.Equals(DOTCOM)
                || lowerCaseText.Equals(DOTNET) || lowerCaseText.Equals(DOTXML) || lowerCaseText.Equals(WWWDOT))
            {
                button.Width = 80;
            }
            else if (lowerCaseText.Equals(ENTER))
            {
                button.Width = 122;
            }
            else if (lowerCaseText.Equals(SPACE))
            {
                button.Width = 164;
            }
            else
            {
                button.Width = buttonWidth;
            }
            button.Height = buttonHeight;
            // With TabStop off, focus moves between keys only through the arrow handlers below.
            button.TabStop = false;

            // The KeyAttribute in Tag is what FindButton, FindMaxColIndex, FindMaxRowIndex and
            // DoCaps read. They cast it directly, so every button in panel1 must carry one.
            button.Tag = keyAttribute;
            button.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            button.Font = new Font("Tahoma", 12, FontStyle.Bold);
            if (lowerCaseText.Equals(SPACE))
            {
                button.Text = SPACE;
            }
            else
            {
                button.Text = lowerCaseText;
            }
            button.BackColor = SystemColors.ControlLight;
            // The add order is the search order of both FindButton overloads, which return the
            // first match.
            this.panel1.Controls.Add(button);

            return button;
        }

        /// <summary>
        /// See the password field for what this returns in each constructor case.
        /// </summary>
        public string GetPassword()
        {
            return password;
        }

        /// <summary>
        /// The caller can read this after the form closes to tell an accepted entry (2) from a
        /// cancel (1) or a return to home (0).
        /// </summary>
        public int ExitValue
        {
            get { return m_ExitValue; }
            set { m_ExitValue = value; }
        }

        /// <summary>
        /// Centres the form on the primary screen using its current size. With an 800x480 screen
        /// and a 594x286 form, Location becomes (400 - 297, 240 - 143) = (103, 97).
        /// </summary>
        private void CenterForm()
        {
            int screenHeight, screenWidth;

            screenHeight = (Screen.PrimaryScreen.Bounds).Height;
            screenWidth = (Screen.PrimaryScreen.Bounds).Width;
            Location = new Point(screenWidth / 2 - Width / 2, screenHeight / 2 - Height / 2);
        }

        /// <summary>
        /// Joins all entries of m_TextBox into the text box, puts the caret after the last
        /// character and scrolls it into view, so the newest input stays visible.
        /// </summary>
        private void RefreshTextBox()
        {
            this.textBoxKey.Text = string.Empty;
            string text = string.Empty;
            foreach (string s in m_TextBox)
            {
                text += s;
            }
            this.textBoxKey.Text = text;
            this.textBoxKey.SelectionStart = textBoxKey.Text.Length;
            this.textBoxKey.ScrollToCaret();
            this.textBoxKey.Refresh();
        }

        /// <summary>
        /// The prefill runs before InitButtons, and the focus choice runs after it. Focus needs the
        /// buttons to exist, and it depends on whether the prefill left any text.
        /// </summary>
        private void Init()
        {
            // Clearing first keeps a prefill from stacking on any earlier entries.
            m_TextBox.Clear();
            // Handle loading the RSS URL for us
            if (m_KeyBoardType == KeyBoardType.URLEntry || m_KeyBoardType == KeyBoardType.NameEntry)
            {
                string url = null;
                // A name typed for the login control is prefilled from its field too; an address
                // (name entry of the IP screen) is not.
                if (m_KeyBoardType == KeyBoardType.URLEntry || signageurl)
                {
                    // Priority order: the ReserveIt setting, then the RSS setting when not a login
                    // keyboard and mode is true, then the sctrl field named by loginField. If none
                    // applies, url stays null and nothing is prefilled.
                    if (reserveiturl != null)
                    {
                        url = XmlSSettings.readSetting(BaseForm.WzdAppSettings, BaseForm.WzdAppSettings_RESERVEITURL);
                    }
                    else if (!signageurl && mode)
                    {
                    	url = XmlSSettings.readSetting(BaseForm.WzdAppSettings, BaseForm.WzdAppSettings_RSSURL);
                    } else if (loginField == "Username"){
                        url = sctrl.Username.Text;
                    }else if (loginField == "Signname"){
                        url = sctrl.DisplayName.Text;
                    }else if (loginField == "Password"){
                        url = sctrl.Password.Text;
                    }
                    // A null or empty value leaves m_TextBox empty, so focus goes to the "1" key
                    // below.
                    if (!string.IsNullOrEmpty(url))
                    {
                        // Each character becomes its own entry, so Del removes prefilled text one
                        // character at a time.
                        foreach (char c in url)
                        {
                            m_TextBox.Add(c.ToString());
                        }
                        RefreshTextBox();
                    }
                }
            }

            // Builds every key in panel1 and sizes the panel, text box and form to fit the layout.
            InitButtons();

            // With empty text, focus starts on "1" at (0,0). With text already present, it starts
            // on Enter so the value can be accepted at once. Focus() does not take before the form
            // is shown, so the key is made the active control.
            if (string.IsNullOrEmpty(this.textBoxKey.Text))
            {
                // Grid position (0, 0) is the "1" key, the first key of the top row.
                Button2 button = FindButton(new KeyCoord(0, 0));
                ActiveControl = button;
            }
            else
            {
                // FindButton(string) compares current button text, and Enter shows the same text
                // in both caps states. Position (0, 0) is the fallback if no such button is found.
                Button2 button = FindButton(ENTER);
                if (button != null)
                {
                    ActiveControl = button;
                }
                else
                {
                    button = FindButton(new KeyCoord(0, 0));
                    ActiveControl = button;
                }
            }
        }

        /// <summary>
        /// Initialize all buttons
        /// </summary>
        private void InitButtons()
        {
            // Keys start 10 pixels below the panel's top edge. Rows follow at y = 10, 52, 94, 136
            // and, for URL entry, 178.
            int start_x = 0;
            int start_y = 10;

            int x = start_x, y = start_y;
            int currentRow = 0, currentCol = 0;

            int maxX = 0, maxY = 0; // maximum depth of the panel

            // First row
            CreateButton("1", "!", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("2", "@", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("3", "#", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("4", "$", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("5", "%", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("6", "^", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("7", "&", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("8", "*", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("9", "(", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("0", ")", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("-", "_", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("=", "+", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;

            // Del is the last top-row key, at column 12 and x = 12 * 42 = 504.
            CreateButton(DEL, DEL, currentRow, currentCol, x, y);
            // Del is 80 wide. Adding 76 gives x = 580, and the xgap below gives maxX = 584, the
            // right edge of Del.
            x += (buttonWidth * 2);
            currentCol++;

            // The panel width comes from the top row alone. Caps (504 + 80), Enter (462 + 122) and
            // .xml (504 + 80) also end at 584, and the fourth row ends earlier, at 458.
            maxX = x + xgap;

            // new row, reset x
            x = start_x;
            y = y + buttonHeight + ygap;
            currentRow = 1;
            currentCol = 0;

            CreateButton("a", "A", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("b", "B", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("c", "C", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("d", "D", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("e", "E", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("f", "F", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("g", "G", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("h", "H", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("i", "I", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("j", "J", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("[", "{", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("]", "}", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            // Caps is column 12 of row 1, so this row has 13 columns, the same as the top row.
            CreateButton(CAPS, CAPS, currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;

            // third row, reset x
            x = start_x;
            y = y + buttonHeight + ygap;
            currentRow = 2;
            currentCol = 0;

            CreateButton("k", "K", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("l", "L", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("m", "M", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("n", "N", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("o", "O", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("p", "P", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("q", "Q", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("r", "R", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("s", "S", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton(";", ":", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("'", "\"", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            // Enter is column 11, so row 2 has 12 columns. Moving down from Caps (column 12) is
            // clamped to Enter.
            CreateButton(ENTER, ENTER, currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;

            // fourth row, reset x
            x = start_x;
            y = y + buttonHeight + ygap;
            currentRow = 3;
            currentCol = 0;

            CreateButton("t", "T", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("u", "U", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("v", "V", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("w", "W", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("x", "X", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("y", "Y", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("z", "Z", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton(",", "<", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton(".", ">", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            CreateButton("/", "?", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;
            // "~" is column 10, the last of row 3, which has 11 columns.
            CreateButton("~", "~", currentRow, currentCol, x, y);
            x = x + buttonWidth + xgap;
            currentCol++;

            // start a new row, reset x
            x = start_x;

            y = y + buttonHeight + ygap;
            currentRow = 4;
            currentCol = 0;

            // The fifth row exists only for URL entry, so FindMaxRowIndex gives 4 in that case and
            // 3 otherwise. MoveUp and MoveDown depend on this.
            if (m_KeyBoardType == KeyBoardType.URLEntry)
            {
                CreateButton(HTTP, HTTP, currentRow, currentCol, x, y);
                // Each 80-wide URL key moves x on by 84, the width of two ordinary key slots.
                // Space moves it on by 168, four slots. The keys land at x = 0, 84, 168, 336, 420
                // and 504.
                x = x + 76 + (xgap * 2);
                currentCol++;
                CreateButton(WWWDOT, WWWDOT, currentRow, currentCol, x, y);
                x = x + 76 + (xgap * 2);
                currentCol++;
                CreateButton(SPACE, SPACE, currentRow, currentCol, x, y);
                x = x + 152 + (xgap * 4);
                currentCol++;
                CreateButton(DOTCOM, DOTCOM, currentRow, currentCol, x, y);
                x = x + 76 + (xgap * 2);
                currentCol++;
                CreateButton(DOTNET, DOTNET, currentRow, currentCol, x, y);
                x = x + 76 + (xgap * 2);
                currentCol++;
                CreateButton(DOTXML, DOTXML, currentRow, currentCol, x, y);
                x = x + 76 + (xgap * 2);

                currentCol++;

                // Without this row, y is 178, which already covers row 3 (136 to 174). With it, y
                // becomes 216, the bottom of the URL keys.
                y += buttonHeight;
            }

            // Now resize the panel
            panel1.Height = y;
            panel1.Width = maxX;

            textBoxKey.Width = maxX;
            // The form height adds the title, the text box, the panel and a 15-pixel margin. At
            // designer sizes a URL keyboard is 29 + 26 + 216 + 15 = 286 high and the others are
            // 248.
            this.Height = labelTitle.Height + textBoxKey.Height + panel1.Height + 15;
            this.Width = panel1.Width + 10;
        }

        /// <summary>
        /// Flips the caps state and relabels every key from its KeyAttribute. Special keys have
        /// identical lower and upper text, so they keep their labels. The default branch of the
        /// Enter switch appends the displayed text, so caps decides which character is typed.
        /// </summary>
        private void DoCaps()
        {
            m_bCaps = !m_bCaps;
            foreach (Control control in panel1.Controls)
            {
                if (control.GetType() == typeof(Button2))
                {
                    Button2 button = (Button2)control;
                    KeyAttribute key = (KeyAttribute)button.Tag;
                    key.CapsLock = m_bCaps;
                    button.Text = key.Text;
                }
            }
            panel1.Update();
        }

        /// <summary>
        /// If no key has that grid position, FindButton returns null and focus stays where it was.
        /// </summary>
        private void MoveToButton(int row, int col)
        {
            KeyCoord keyCoord = new KeyCoord(row, col);
            Button2 button = FindButton(keyCoord);
            if (button != null)
            {
                button.Focus();
            }
        }

        /// <summary>
        /// Wraps at the row end. From Del (row 0, column 12), Right goes to column 0, the "1" key.
        /// Each row has its own last column from FindMaxColIndex.
        /// </summary>
        private void MoveRight(Button2 currentButton)
        {
            KeyAttribute keyAttribute = (KeyAttribute)currentButton.Tag;
            int row = keyAttribute.keyCoord.Row;
            int col = keyAttribute.keyCoord.Col;
            int maxColIndex = FindMaxColIndex(row);
            if (col == maxColIndex) // On the last col entry, Total Number of Col = maxColIndex + 1
            {
                col = 0;
            }
            else if (col < maxColIndex)
            {
                col++;
            }
            MoveToButton(row, col);
        }

        /// <summary>
        /// Wraps at the row start. From "k" (row 2, column 0), Left goes to column 11, which is
        /// Enter.
        /// </summary>
        private void MoveLeft(Button2 currentButton)
        {
            KeyAttribute keyAttribute = (KeyAttribute)currentButton.Tag;
            int row = keyAttribute.keyCoord.Row;
            int col = keyAttribute.keyCoord.Col;
            int maxColIndex = FindMaxColIndex(row);
            if (col == 0)
            {
                col = maxColIndex;
            }
            else if (col > 0)
            {
                col--;
            }
            MoveToButton(row, col);
        }

        /// <summary>
        /// Moves one row down and wraps from the last row to row 0, then clamps the column to the
        /// new row's last column. In URL mode the fifth row's six wide keys span about two columns
        /// each. For example, "/" at row 3, column 9 becomes column 4 (".net"), and ".com" at row
        /// 4, column 3 wraps to row 0, column 6 ("7").
        /// </summary>
        private void MoveDown(Button2 currentButton)
        {
            KeyAttribute keyAttribute = (KeyAttribute)currentButton.Tag;
            int row = keyAttribute.keyCoord.Row;
            int col = keyAttribute.keyCoord.Col;
            bool rowChange = false;

            // Every row has a column 0 key, so the largest row index in column 0 is the last row:
            // 4 for URL entry and 3 otherwise.
            int maxRowIndex = FindMaxRowIndex(0);
            int maxColIndex;

            //if moving from the row of "." "http://" and "www." make the keys logic easier to understand
            if (row == (maxRowIndex - 1) && m_KeyBoardType == KeyBoardType.URLEntry)
            {
                col /= 2;
            }

            if (row == maxRowIndex) // On the last row entry, Total Number of Rows = maxRowIndex + 1
            {
                row = 0;
                if (m_KeyBoardType == KeyBoardType.URLEntry)
                {
                    rowChange = true;
                }
            }
            else if (row < maxRowIndex)
            {
                row++;
            }

            maxColIndex = FindMaxColIndex(row);

            //row of keys for url entry configured differently from other rows;
            if (rowChange)
            {
                col *= 2;
            }

            // Clamping handles shorter rows. From Caps (row 1, column 12), Down lands on row 2's
            // last column, 11, which is Enter.
            col = Math.Min(col, maxColIndex);

            MoveToButton(row, col);
        }

        /// <summary>
        /// The reverse of MoveDown. In URL mode, leaving the fifth row doubles the column and
        /// wrapping up from row 0 halves it. From .xml (row 4, column 5), Up goes to row 3, column
        /// 10 ("~"). From "=" (row 0, column 11), Up goes to row 4, column 5 (".xml").
        /// </summary>
        private void MoveUp(Button2 currentButton)
        {
            KeyAttribute keyAttribute = (KeyAttribute)currentButton.Tag;
            int row = keyAttribute.keyCoord.Row;
            int col = keyAttribute.keyCoord.Col;
            int maxRowIndex = FindMaxRowIndex(0);
            int maxColIndex;

            //if moving from the row of "." "http://" and "www." make the keys logic easier to understand
            if (row == maxRowIndex && m_KeyBoardType == KeyBoardType.URLEntry)
            {
                // Doubling happens before the row change, so the following clamp uses the target
                // row's width. Column 5 becomes 10, which is within row 3.
                col *= 2;
            }

            if (row == 0)
            {
                //moving to the row of "." "http://" and "www." make the keys logic easier to understand
                if (m_KeyBoardType == KeyBoardType.URLEntry)
                {
                    col /= 2;
                }
                // Without URL entry the wrap goes to row 3 and the clamp applies. From Del (column
                // 12), Up lands on "~" at column 10.
                row = maxRowIndex;
            }
            else if (row > 0)
            {
                row--;
            }
            maxColIndex = FindMaxColIndex(row);

            col = Math.Min(col, maxColIndex);

            MoveToButton(row, col);
        }

        /// <summary>
        /// Handles key presses both from the form and from every key button. The first switch acts
        /// on global keys whatever the sender. After it, only a Button2 sender goes on to arrow
        /// moves and key presses.
        /// </summary>
        private void KeyboardTemp_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.PrintMemory("Keyboardtemp ");
            // Every key press, global ones included, plays the click through the home screen.
            this.oSignHome.SoundClick();
           
            switch (e.KeyCode)
            {
                case Keys.F23:
                case Keys.F24:
                
                    if (oWifiForm != null)
                    {
                        oWifiForm.back_state = false;
                        oWifiForm.pwrdown_frm2 = true;
                    }
                    // The home screen is shown before this form closes. ExitValue 0 tells the
                    // caller the keyboard was left this way.
                    oSignHome.Show();
                    m_ExitValue = 0;
                    this.Close();
                    return;

                case Keys.F11:
                case Keys.F15:
                case Keys.F16:
                    {
                        Volume obj = new Volume(oSignHome);
                        // ShowDialog blocks until the volume form closes. Focus then comes back to
                        // the keyboard so key presses reach it again.
                        obj.ShowDialog();
                        obj.Close();obj.Dispose();
                        this.Focus();
                    }
                    return;
                case Keys.Escape:
                case Keys.F13:
                case Keys.Back:
                    // Cancels with ExitValue 1 and without storing any text. For the Wifi caller,
                    // back_state is set true, the opposite of what Enter sets.
                    if (oWifiForm != null)
                    {
                        oWifiForm.back_state = true;
                    }
                    m_ExitValue = 1;
                    this.Close();
                    return;

                case Keys.Menu:
                    // Hides the form but breaks rather than returns. A button sender then reaches
                    // the second switch, which has no case for Menu, so nothing more happens.
                    this.Hide();
                    break;
            }

            // The form's own KeyDown gives the form as sender, so only the global keys above act
            // for it.
            if (sender.GetType() != typeof(Button2))
            {
                return;
            }

            // Any exception raised while moving or pressing is caught and discarded, so the
            // keyboard stays open.
            try
            {
                Button2 currentButton = (Button2)sender;
                switch (e.KeyCode)
                {
                    case Keys.Left:
                        MoveLeft(currentButton);
                        return;
                    case Keys.Right:
                        MoveRight(currentButton);
                        return;
                    case Keys.Up:
                        MoveUp(currentButton);
                        return;
                    case Keys.Down:
                        MoveDown(currentButton);
                        return;
                    // These three keys all press the focused key. The inner switch decides the
                    // action from that key's current text.
                    case Keys.Return:
                    case Keys.Select:
                    case Keys.Pause:
                        {
                            switch (currentButton.Text)
                            {
                                case CAPS:
                                    DoCaps();
                                    break;
                                case SPACE:
                                    m_TextBox.Add(" ");
                                    RefreshTextBox();
                                    break;
                                case DEL:
                                    // Del with no entries returns without redrawing.
                                    if (m_TextBox.Count == 0)
                                    {
                                        return;
                                    }
                                    m_TextBox.RemoveAt(m_TextBox.Count - 1);
                                    RefreshTextBox();
                                    break;
                                case ENTER:

                                    // rssSaved becomes true only when the RSS URL write returns
                                    // true. Then the home screen's RSSFeedUrl also takes the
                                    // entered text.
                                    bool rssSaved = false;
                                    // Empty text is not accepted: a second click sounds and the
                                    // form stays open.
                                    if (textBoxKey.Text.Length != 0)
                                    {
                                        // Only one destination gets the text from this chain, in
                                        // this order: the ReserveIt setting, the Wifi form's
                                        // oldpass, then the RSS setting when the caller is the
                                        // settings or play form.
                                        if (reserveiturl != null)
                                        {
                                            XmlSSettings.updateSetting(BaseForm.WzdAppSettings, BaseForm.WzdAppSettings_RESERVEITURL, (textBoxKey.Text));
                                            
                                        }else if (oWifiForm != null)
                                        {
                                            oWifiForm.oldpass = textBoxKey.Text;
                                        }
                                        else if (!(oSettingsSelectForm == null) || !(oPlayForm==null))
                                        {
                                            // updateSetting's result decides whether the home
                                            // screen's RSSFeedUrl is updated below.
                                            rssSaved = XmlSSettings.updateSetting(BaseForm.WzdAppSettings, BaseForm.WzdAppSettings_RSSURL, (textBoxKey.Text));
                                        }
                                        
                                        if (oWifiForm != null)
                                        {
                                            oWifiForm.back_state = false;
                                        }
                                        else if (oFtpSettingsForm != null)
                                        {
                                            this.password = textBoxKey.Text;
                                        }
                                        // Independent of the chain above. The IP form receives the
                                        // text whenever it is the caller.
                                        if (oIpAddrForm != null)
                                        {
                                            oIpAddrForm.keyboard_entry = textBoxKey.Text;
                                        }
                                        m_ExitValue = 2;
                                        if (rssSaved)
                                        {
                                            oSignHome.RSSFeedUrl = (textBoxKey.Text);
                                        }
                                        if (signagemode == "url")
                                        {                                            
                                            oSignHome.Kbd_string = (textBoxKey.Text);
                                            
                                        }
                                        // Closing triggers OnFormClosed. The caller reads
                                        // ExitValue, which is now 2.
                                        this.Close();
                                    }
                                    else
                                    {
                                        this.oSignHome.SoundClick();
                                    }
                                    break;
                                default:
                                    // Appends the key's displayed text, which depends on the caps
                                    // state, as one entry.
                                    m_TextBox.Add(currentButton.Text);
                                    RefreshTextBox();
                                    break;
                            }
                            break;
                        }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the first key whose position matches, or null. The direct cast assumes every
        /// control in panel1 is a Button2, as CreateButton is the only code shown adding to it; any
        /// other control would throw InvalidCastException here.
        /// </summary>
        private Button2 FindButton(KeyCoord keyCoord)
        {
            foreach (Control control in panel1.Controls)
            {
                Button2 button = (Button2)control;
                KeyAttribute keyAttribute = (KeyAttribute)button.Tag;
                if (keyAttribute.keyCoord.Col == keyCoord.Col && keyAttribute.keyCoord.Row == keyCoord.Row)
                {
                    return button;
                }
            }
            return null;
        }

        /// <summary>
        /// Compares the current displayed text, so a letter key is found by its lower case label
        /// only while caps is off.
        /// </summary>
        private Button2 FindButton(string buttonText)
        {
            foreach (Control control in panel1.Controls)
            {
                Button2 button = (Button2)control;
                if (button.Text.Equals(buttonText))
                {
                    return button;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the largest column index among keys in the given row, or -1 when the row has no
        /// keys, for example row 4 without URL entry.
        /// </summary>
        private int FindMaxColIndex(int row)
        {
            int maxIndex = -1;
            foreach (Control control in panel1.Controls)
            {
                if (control.GetType() == typeof(Button2))
                {
                    KeyAttribute keyAttribute = (KeyAttribute)control.Tag;
                    if (keyAttribute.Row == row)
                    {
                        maxIndex = Math.Max(maxIndex, keyAttribute.Col);
                    }
                }
            }
            return maxIndex;
        }

        /// <summary>
        /// Returns the largest row index among keys in the given column, or -1 when none. Every
        /// caller passes column 0, which exists in every row.
        /// </summary>
        private int FindMaxRowIndex(int col)
        {
            int maxIndex = -1;
            foreach (Control control in panel1.Controls)
            {
                if (control.GetType() == typeof(Button2))
                {
                    KeyAttribute keyAttribute = (KeyAttribute)control.Tag;
                    if (keyAttribute.Col == col)
                    {
                        maxIndex = Math.Max(maxIndex, keyAttribute.Row);
                    }
                }
            }
            return maxIndex;
        }

        private void button_GotFocus(object sender, EventArgs e)
        {
            if (sender.GetType() == typeof(Button2))
            {
                Button2 button = (Button2)sender;
                // Highlights the focused key. LostFocus below restores ControlLight, the colour
                // CreateButton gives each key, so only one key looks focused at a time.
                button.BackColor = BaseForm.FocusedButtonBackColor;
            }
        }

        private void button_LostFocus(object sender, EventArgs e)
        {
            if (sender.GetType() == typeof(Button2))
            {
                Button2 button = (Button2)sender;
                button.BackColor = SystemColors.ControlLight;
            }
        }

        private void panel1_GotFocus(object sender, EventArgs e)
        {

        }

        private void KeyboardTemp_Closing(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Runs after every kind of close (Enter, cancel keys and the F23/F24 path) and gives the
        /// keys back to m_Front, the control captured when this form was created.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            StatusForm.GiveKeysBack(m_Front, this);
        }

        private void KeyboardTemp_Load(object sender, EventArgs e)
        {
            // The form is hidden while it is centred. CenterForm uses the final size set by
            // InitButtons during construction.
            this.Hide();
            CenterForm();
            // For some reason, the control doesn't get re-initialized after the first time,
            // even though the input field is supposed to autoscroll. So, we're programmatically
            // calling refresh on it to make it update itself
            this.RefreshTextBox();

            Utility.Log("keyboard load");
        }
    }


    /// <summary>
    /// Tag data for one key: its grid position and its two labels. The Text property picks the
    /// label by CapsLock. The position is stored both as Row and Col and as keyCoord, and none of
    /// them can change after construction.
    /// </summary>
    class KeyAttribute
    {
        private string lowerCaseText;
        private string upperCaseText;
        private bool bCaps = false;
        private int row;
        private int col;
        /// <summary>
        /// Read by FindButton(KeyCoord) and the move methods. FindMaxColIndex and FindMaxRowIndex
        /// read Row and Col, which hold the same values.
        /// </summary>
        public KeyCoord keyCoord;

        public KeyAttribute(int row, int col, string lowerCaseText, string upperCaseText)
        {
            this.row = row;
            this.col = col;
            this.lowerCaseText = lowerCaseText;
            this.upperCaseText = upperCaseText;
            keyCoord = new KeyCoord(row, col);
        }

        public int Row
        {
            get { return row; }
        }

        public int Col
        {
            get { return col; }
        }

        /// <summary>
        /// Returns upperCaseText when CapsLock is true, otherwise lowerCaseText. For special keys
        /// both are the same string.
        /// </summary>
        public string Text
        {
            get
            {
                if (bCaps)
                {
                    return upperCaseText;
                }
                else
                {
                    return lowerCaseText;
                }
            }
        }

        public bool CapsLock
        {
            get { return this.bCaps; }
            set { this.bCaps = value; }
        }
    }

    /// <summary>
    /// An immutable row and column pair. It defines no equality of its own, so FindButton compares
    /// Row and Col field by field.
    /// </summary>
    class KeyCoord
    {
        private int m_Row;
        private int m_Col;

        public KeyCoord(int row, int col)
        {
            this.m_Row = row;
            this.m_Col = col;
        }

        public int Row
        {
            get { return m_Row; }
        }

        public int Col
        {
            get { return m_Col; }
        }
    }
}
