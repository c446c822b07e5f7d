/*
 * Provides an on-screen keyboard worked with the arrow keys plus Return or Select, for entering
 * either a security key or an RSS feed URL. Each constructor records its caller, builds the
 * labels, sets the mode and then calls Init. Init centres the form, wraps the labels in Key
 * objects through CreateTable and preloads any existing text. Key presses either move the
 * highlight through SwitchUI or edit the character list that RefreshTextBox shows in lblKey. Enter
 * hands the text to the WifiForm or saves it as a setting, and ExitValue tells the caller how the
 * form closed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace FenvaNix
{
    /// <summary>
    /// Static, so it is shared by every open instance. Each constructor sets it before Init,
    /// because CreateTable and Init both branch on it.
    /// </summary>
    public class Keyboard_old : Form
    {
        /// <summary>
        /// Set only by the password-mode constructor. The key handler tests it for null to decide
        /// whether Enter hands the text back here or writes the URL setting, and whether to set the
        /// parent's back_state and pwrdown_frm2 flags.
        /// </summary>
        public WifiForm MyParent;
        /// <summary>
        /// Taken from whichever form opened the keyboard. It supplies the key-press sound and the
        /// owner for the volume dialog, and it is shown again when the power key closes the
        /// keyboard.
        /// </summary>
        private SignHome oSignHome = null;
        /// <summary>
        /// At most one of this field and oPlayForm is set, by the matching URL-mode constructor.
        /// Enter checks them to decide whether to save the URL setting.
        /// </summary>
        private SettingsSelectForm oSettingsSelectForm = null;
        private Play oPlayForm = null;
        /// <summary>
        /// The control that has the keys as the keyboard opens; it gets them back when the
        /// keyboard closes, as after a status message.
        /// </summary>
        private Control m_Front = StatusForm.FocusedControl();
               

        /// <summary>
        /// Holds the on-screen keys in the order CreateTable adds them, 49 in all. A Key's position
        /// here is the index that navigation, Caps and the row markers use.
        /// </summary>
        List<Key> m_Key = new List<Key>();
        /// <summary>
        /// Holds the entered text as one string per character, so Del can drop the last entry.
        /// After RefreshTextBox, lblKey shows their concatenation.
        /// </summary>
        List<string> m_TextBox = new List<string>();
        /// <summary>
        /// Row0 to Row4 are indexes into m_Key set by CreateTable. Each holds the index of the
        /// first key after a group: Row0 = 11 (Del), Row1 = 23 (Caps), Row2 = 34 (Enter), Row3 = 45
        /// (slash), Row4 = 49 (.xml). They are static, so the last keyboard built sets them for
        /// everyone.
        /// </summary>
        public static int Row0 = 0;
        public static int Row1 = 0;
        public static int Row2 = 0;
        /// <summary>
        /// Row3 ends up as 44, the slash key. In password mode it is also the last index that Up
        /// and Down may reach.
        /// </summary>
        public static int Row3 = 0;
        public static int Row4 = 0;
        /// <summary>
        /// Keeps the Row4 value from CreateTable even after password mode lowers Row4 to Row3.
        /// </summary>
        public static int orgRow4 = 0;

        /// <summary>
        /// Index into m_Key of the highlighted key. Return or Select acts on this key, and SwitchUI
        /// moves it.
        /// </summary>
        private int m_Index = 0;
        /// <summary>
        /// True means the digit and lower-case layout that the designer labels show. Caps flips it.
        /// </summary>
        private bool m_Cap = true;
        /// <summary>
        /// 1 means backed out (the default), 2 means Enter was accepted, and 0 means closed by the
        /// power key or through CloseDialog.
        /// </summary>
        private int m_ExitValue = 1;

        public static KeyBoardType m_KeyBoardType;
        public enum KeyboardType { NumericKeypad = 2 }

        /// <summary>
        /// The existing key handed in by WifiForm. Init splits it into m_TextBox so it can be
        /// edited or deleted character by character.
        /// </summary>
        private string m_password = string.Empty;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Shows the entered text. UseMnemonic is off in the designer, so an ampersand appears as
        /// typed.
        /// </summary>
        public System.Windows.Forms.Label lblKey;
        public System.Windows.Forms.Label lblKey1;
        public System.Windows.Forms.Label lblKey2;
        public System.Windows.Forms.Label lblKey3;
        public System.Windows.Forms.Label lblKey4;
        public System.Windows.Forms.Label lblKey5;
        public System.Windows.Forms.Label lblKey6;
        public System.Windows.Forms.Label lblKey7;
        public System.Windows.Forms.Label lblKey8;
        public System.Windows.Forms.Label lblKey9;
        public System.Windows.Forms.Label lblKey0;
        public System.Windows.Forms.Label lblKeyA;
        public System.Windows.Forms.Label lblKeyB;
        public System.Windows.Forms.Label lblKeyC;
        public System.Windows.Forms.Label lblKeyD;
        public System.Windows.Forms.Label lblKeyE;
        public System.Windows.Forms.Label lblKeyF;
        public System.Windows.Forms.Label lblKeyG;
        public System.Windows.Forms.Label lblKeyH;
        public System.Windows.Forms.Label lblKeyI;
        public System.Windows.Forms.Label lblKeyJ;
        public System.Windows.Forms.Label lblKeyK;
        public System.Windows.Forms.Label lblKeyL;
        public System.Windows.Forms.Label lblKeyM;
        public System.Windows.Forms.Label lblKeyN;
        public System.Windows.Forms.Label lblKeyO;
        public System.Windows.Forms.Label lblKeyP;
        public System.Windows.Forms.Label lblKeyQ;
        public System.Windows.Forms.Label lblKeyR;
        public System.Windows.Forms.Label lblKeyS;
        public System.Windows.Forms.Label lblKeyT;
        public System.Windows.Forms.Label lblKeyU;
        public System.Windows.Forms.Label lblKeyV;
        public System.Windows.Forms.Label lblKeyW;
        public System.Windows.Forms.Label lblKeyX;
        public System.Windows.Forms.Label lblKeyY;
        public System.Windows.Forms.Label lblKeyZ;
        public System.Windows.Forms.Label lblEnter;
        public System.Windows.Forms.Label lblDel;
        public System.Windows.Forms.Label lblCaps;
        public System.Windows.Forms.Label lblKeyDash;
        public System.Windows.Forms.Label lblKeyEqual;
        public System.Windows.Forms.Label lblKeySemiColon;
        public System.Windows.Forms.Label lblKeySlash;
        public System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblDotCom;
        /// <summary>
        /// The four shortcut labels are wrapped as keys in both modes, but Init shows them only for
        /// URL entry.
        /// </summary>
        private System.Windows.Forms.Label lblHttp;
        private System.Windows.Forms.Label lblDotXml;
        private System.Windows.Forms.Label lblDotNet;
        public System.Windows.Forms.Label lblKeyComma;
        public System.Windows.Forms.Label lblKeyDot;

        /// <summary>
        /// Password mode. The caller's current key is stored before Init so that it appears in the
        /// entry, and objParent becomes the form used for sounds and for the power key.
        /// </summary>
        public Keyboard_old(WifiForm obj, string password)
        {          
            MyParent = obj;
            oSignHome = obj.objParent;
            // Registers this form with the parent before any controls exist.
            MyParent.wifiKeyboard = this; ;

            m_password = password;
            InitializeComponent();
            // Must be set before Init, since CreateTable and the title text depend on it.
            m_KeyBoardType = KeyBoardType.PasswordEntry;
 
            Init();            
        }

 

        /// <summary>
        /// URL mode opened from the settings form. MyParent stays null, so Enter saves the text as
        /// the RSS URL setting instead of handing it back.
        /// </summary>
        public Keyboard_old(SettingsSelectForm obj)
        {
            oSettingsSelectForm = obj; 
            oSignHome = obj.objSignHome;

            InitializeComponent();
            m_KeyBoardType = KeyBoardType.URLEntry;            

            Init();         

        }

        /// <summary>
        /// Same URL mode as the settings constructor, but opened from Play. Apart from supplying
        /// objSignHome, the caller only matters as the reason Enter saves the setting.
        /// </summary>
        public Keyboard_old(Play obj)
        {
            oPlayForm = obj;
            oSignHome = obj.objSignHome;
           
            InitializeComponent();
            m_KeyBoardType = KeyBoardType.URLEntry;

            Init();
           
        }
        

        /// <summary>
        /// Runs after InitializeComponent, because CreateTable wraps the designer labels in Key
        /// objects.
        /// </summary>
        private void Init()
        {
            // Existing text is loaded one character per entry, so Del removes a single character
            // from it, not the whole saved string.
            m_TextBox.Clear();
           
            // Centring uses the designer size, so it runs after InitializeComponent.
            this.CenterForm();           
            // Builds m_Key, which must exist before m_Key[0] is selected below.
            CreateTable();
            // The first key (the "1" key) starts highlighted, matching m_Index = 0.
            m_Key[0].Select();

            // URL mode shows the four shortcut keys and loads the saved URL. Password mode hides
            // them and loads m_password instead.
            if (m_KeyBoardType == KeyBoardType.URLEntry)
            {
                lblTitle.Text = "Enter RSS Feed URL:";
                this.lblHttp.Show();
                this.lblDotCom.Show();
                this.lblDotNet.Show();
                this.lblDotXml.Show();

                 // Loads the saved feed URL for editing. An empty or missing setting leaves the
                 // text blank.
                 string url = XmlSSettings.readSetting(BaseForm.WzdAppSettings, BaseForm.WzdAppSettings_RSSURL);
                 if (!string.IsNullOrEmpty(url))
                 {
                     foreach (char c in url)
                     {
                         m_TextBox.Add(c.ToString());
                     }
                     RefreshTextBox();
                 }
            }
            else
            {
                // A null or empty key leaves the entry blank.
                if (!string.IsNullOrEmpty(m_password))
                {
                    foreach (char c in m_password)
                    {
                        m_TextBox.Add(c.ToString());
                    }
                    RefreshTextBox();
                }
                  lblTitle.Text = "Enter security key for: ";
                  this.lblHttp.Hide();
                  this.lblDotCom.Hide();
                  this.lblDotNet.Hide();
                  this.lblDotXml.Hide();
            }                     
            
        }

        public void modify_screen()
        {
         
            int width=oSignHome.Width/2;
            int height=oSignHome.Height/2;
                                   
        }

      

        /// <summary>
        /// Centres the form on the screen. For example, on an 800x480 screen with the 557x275
        /// form, the location is (400 - 278, 240 - 137) = (122, 103).
        /// </summary>
        private void CenterForm()
        {
            
            int screenHeight;
            // Uses the full bounds of the primary screen. Integer division rounds each half down,
            // so an odd size lands one pixel up or left.
            Rectangle r = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            screenHeight = r.Height;           
            int screenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            
            this.Location = new Point(screenWidth / 2 - this.Width / 2, screenHeight / 2 - this.Height / 2);

         
        }

        /// <summary>
        /// Load re-applies the highlight on key 0 that Init already set, so the first key is marked
        /// when the form appears.
        /// </summary>
        private void WifiForm2_Load(object sender, EventArgs e)
        {
            //set first line to selected line
            m_Key[0].Select();
        }

        /// <summary>
        /// Lets the caller read the close code kept in m_ExitValue after the form closes, or preset
        /// it.
        /// </summary>
        public int ExitValue
        {
            get { return m_ExitValue; }
            set { m_ExitValue = value; }
        }

        /// <summary>
        /// Closes the form from outside with code 0. The Closing handler and OnFormClosed still
        /// run, so the key list is cleared and focus is given back as on any other close.
        /// </summary>
        public void CloseDialog()
        {
            m_ExitValue = 0;
           
            Close();
        }

        /// <summary>
        /// Each Key reports the index its neighbour has in that direction. An index past Row4 (the
        /// last key shown; in password mode the URL keys after it are hidden) leaves the selection
        /// where it is, so an edge key does not move.
        /// </summary>
        private void SwitchUI(KeyAction k)
        {
          

            // NOBUTTON only re-applies the highlight to the current key.
            if (k == KeyAction.NOBUTTON)
            {
                m_Key[m_Index].Select();
                return;
            }

            if (k == KeyAction.UP)
            {
                int index = m_Key[m_Index].KeyUp();
                if (index >= 0 && index <= Row4)
                {
                    m_Key[m_Index].Deselect();
                    m_Index = index;
                    m_Key[m_Index].Select();
                }
                return;
            }
            if (k == KeyAction.DOWN)
            {
                int index = m_Key[m_Index].KeyDown();
                if (index >= 0 && index <= Row4)
                {
                    m_Key[m_Index].Deselect();
                    m_Index = index;
                    m_Key[m_Index].Select();
                }
                return;
            }

            if (k == KeyAction.LEFT)
            {
                int index = m_Key[m_Index].KeyLeft();
                // Left and Right accept any index inside m_Key rather than testing it against
                // Row4.
                if (index >= 0 && index < m_Key.Count)
                {
                    m_Key[m_Index].Deselect();
                    m_Index = index;
                    m_Key[m_Index].Select();
                }
                return;
            }

            if (k == KeyAction.RIGHT)
            {
                int index = m_Key[m_Index].KeyRight();
                if (index >= 0 && index < m_Key.Count)
                {
                    m_Key[m_Index].Deselect();
                    m_Index = index;
                    m_Key[m_Index].Select();
                }
                return;
            }
        }

        /// <summary>
        /// The key checks below are separate ifs, not an else chain, so one keypress is tested
        /// against all of them in turn.
        /// </summary>
        private void WifiForm2_KeyDown(object sender, KeyEventArgs e)
        {
            //play the regular keypress sound
            oSignHome.m_Sound.Play();
            
            //if poweroff is pressed go back to signhome           
            if (e.KeyCode == Keys.F23 || e.KeyCode == Keys.F24)
            {
                // MyParent is null in URL mode, so these flags are only set for the password
                // keyboard.
                if (MyParent != null)
                {
                    MyParent.back_state = false;    
                }
                
                // The home form is shown before this one closes.
                oSignHome.Show();
                if (MyParent != null)
                {
                    MyParent.pwrdown_frm2 = true;

                }
                // Code 0 marks a power-key close. The checks below still run for this same key,
                // but none of them match F23 or F24.
                ExitValue = 0;
                this.Close();
            }

            //if volume button pressed bring up volume dialog
            if (e.KeyCode == Keys.F16 || e.KeyCode == Keys.F15 || e.KeyCode == Keys.F11)
            {
                // The dialog is modal. Focus is taken back afterwards so arrow and select keys
                // reach this form again.
                Volume volDlg = new Volume(oSignHome);
                volDlg.ShowDialog();
                volDlg.Close();
                volDlg.Dispose();
                this.Focus();
            }
            // Back, Escape and F13 leave without saving. ExitValue stays at 1 to show this.
            if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Escape || e.KeyCode == Keys.F13)
            {
                if (MyParent != null)
                {
                    MyParent.back_state = true;
                }            
                ExitValue = 1;
                Close();                           
           }

            // Return and Select act on the highlighted key. The arrow branches after this are an
            // else chain, so at most one of them runs.
            if ((e.KeyCode == Keys.Return) || (e.KeyCode == Keys.Select))
            {
                // The Enter, Caps and Del keys are told apart from character keys only by their
                // sKey text.
                string key = m_Key[m_Index].sKey;
                switch (key)
                {
                    case "Enter":
                        // An empty entry plays the key sound a second time, but it is still
                        // accepted.
                        if (lblKey.Text.Length == 0)
                            oSignHome.m_Sound.Play();

                        // In password mode the text goes back to the WifiForm. In URL mode it is
                        // written to the settings, and an empty string is saved too.
                        if (MyParent != null)
                        {
                            // The typed key goes back to the parent through its oldpass field.
                            MyParent.oldpass = lblKey.Text;
                        }
                        else if (oSettingsSelectForm != null || oPlayForm != null)
                        {
                           // Written under the same names that Init reads, so the next URL
                           // keyboard loads this value.
                           XmlSSettings.updateSetting(BaseForm.WzdAppSettings, BaseForm.WzdAppSettings_RSSURL,lblKey.Text);
                        }
                    
                        // The highlight is cleared before closing, so a reused key does not stay
                        // selected.
                        m_Key[m_Index].Deselect();

                        if (MyParent != null)
                        {
                            MyParent.back_state = false;
                        }
                      

                        ExitValue = 2;
                        Close();
                       break;
                    case "Caps":
                        // Caps changes only the sKey values. Text already typed keeps its case.
                        Caps();
                        break;
                    case "Del":
                        // Del on an empty entry does nothing.
                        if (m_TextBox.Count != 0)
                        {
                            // Removes the last character, whatever Caps state it was typed in.
                            m_TextBox.RemoveAt(m_TextBox.Count - 1);
                            RefreshTextBox();
                        }
                        break;
                    default:
                        // The key's current sKey is appended, so the Caps state at the time of the
                        // press decides which character is added.
                        m_TextBox.Add(key.Replace("&&", "&"));
                        // Example: after one Caps press, index 6 holds "&&", so this adds "&" and
                        // lblKey shows a single ampersand.
                        RefreshTextBox();
                        break;
                }
            }
            else if (e.KeyCode == Keys.Down) SwitchUI(KeyAction.DOWN);
            else if (e.KeyCode == Keys.Left) SwitchUI(KeyAction.LEFT);
            else if (e.KeyCode == Keys.Right) SwitchUI(KeyAction.RIGHT);
            else if (e.KeyCode == Keys.Up) SwitchUI(KeyAction.UP);

        }

        /// <summary>
        /// This only rewrites sKey for the character keys at indexes 0 to 10, 12 to 22, 24 to 33
        /// and 35 to 44. Del, Caps, Enter and the last group keep their values. Each block depends
        /// on the order used in CreateTable.
        /// </summary>
        private void Caps()
        {
            // m_Cap starts true, so the first press switches to the shifted block below and a
            // second press restores the digits and lower case.
            m_Cap = !m_Cap;
            // The first group sits at indexes 0 to 10, so it needs no offset.
            int index=0;
            if (m_Cap)
            {
                m_Key[index++].sKey = "1";
                m_Key[index++].sKey = "2";
                m_Key[index++].sKey = "3";
                m_Key[index++].sKey = "4";
                m_Key[index++].sKey = "5";
                m_Key[index++].sKey = "6";
                m_Key[index++].sKey = "7";
                m_Key[index++].sKey = "8";
                m_Key[index++].sKey = "9";
                m_Key[index++].sKey = "0";
                m_Key[index++].sKey = "-";

                // Row0 + 1 skips the Del key, which sits between the first two groups in m_Key.
                index = Row0 + 1;
                m_Key[index++].sKey = "a";
                m_Key[index++].sKey = "b";
                m_Key[index++].sKey = "c";
                m_Key[index++].sKey = "d";
                m_Key[index++].sKey = "e";
                m_Key[index++].sKey = "f";
                m_Key[index++].sKey = "g";
                m_Key[index++].sKey = "h";                
                m_Key[index++].sKey = "i";
                m_Key[index++].sKey = "j";
                m_Key[index++].sKey = "=";

                // Row1 + 1 skips Caps.
                index = Row1 + 1;                
                m_Key[index++].sKey = "k";
                m_Key[index++].sKey = "l";
                m_Key[index++].sKey = "m";
                m_Key[index++].sKey = "n";
                m_Key[index++].sKey = "o";
                m_Key[index++].sKey = "p";
                m_Key[index++].sKey = "q";
                m_Key[index++].sKey = "r";
                m_Key[index++].sKey = "s";                
                m_Key[index++].sKey = ";";

                // Row2 + 1 skips Enter.
                index = Row2 + 1;
                m_Key[index++].sKey = "t";
                m_Key[index++].sKey = "u";
                m_Key[index++].sKey = "v";
                m_Key[index++].sKey = "w";
                m_Key[index++].sKey = "x";
                m_Key[index++].sKey = "y";
                m_Key[index++].sKey = "z";              
                m_Key[index++].sKey = ",";
                m_Key[index++].sKey = ".";
                m_Key[index++].sKey = "/";
                              
            }
            else
            {
                // Example after one press: index 0 gives "!", index 12 gives "A", index 24 gives
                // "K" and index 35 gives "T".
                m_Key[index++].sKey = "!";
                m_Key[index++].sKey = "@";
                m_Key[index++].sKey = "#";
                m_Key[index++].sKey = "$";
                m_Key[index++].sKey = "%";
                m_Key[index++].sKey = "^";
                // Stored doubled. The key handler collapses it to one ampersand when it is typed.
                m_Key[index++].sKey = "&&";
                m_Key[index++].sKey = "*";
                m_Key[index++].sKey = "(";
                m_Key[index++].sKey = ")";
                m_Key[index++].sKey = "_";

                index = Row0 + 1;
                m_Key[index++].sKey = "A";
                m_Key[index++].sKey = "B";
                m_Key[index++].sKey = "C";
                m_Key[index++].sKey = "D";
                m_Key[index++].sKey = "E";
                m_Key[index++].sKey = "F";
                m_Key[index++].sKey = "G";
                m_Key[index++].sKey = "H";
                m_Key[index++].sKey = "I";
                m_Key[index++].sKey = "J";
                m_Key[index++].sKey = "+";

                index = Row1 + 1;
                m_Key[index++].sKey = "K";
                m_Key[index++].sKey = "L";
                m_Key[index++].sKey = "M";
                m_Key[index++].sKey = "N";
                m_Key[index++].sKey = "O";
                m_Key[index++].sKey = "P";
                m_Key[index++].sKey = "Q";
                m_Key[index++].sKey = "R";
                m_Key[index++].sKey = "S";
                m_Key[index++].sKey = ":";

                index = Row2 + 1;
                m_Key[index++].sKey = "T";
                m_Key[index++].sKey = "U";
                m_Key[index++].sKey = "V";
                m_Key[index++].sKey = "W";
                m_Key[index++].sKey = "X";
                m_Key[index++].sKey = "Y";
                m_Key[index++].sKey = "Z";
                m_Key[index++].sKey = "<";
                m_Key[index++].sKey = ">";
                m_Key[index++].sKey = "?";
               
                
            }
        }

        /// <summary>
        /// The list is only built when it is empty. The Closing handler clears it, so building the
        /// keyboard again starts fresh. The order of the Add calls fixes every index used by Caps
        /// and by the row markers.
        /// </summary>
        private void CreateTable()
        {
            if (m_Key.Count > 0)
                return;
            // key counts up from 0, so each Key's number equals its position in m_Key.
            int key = 0;

            m_Key.Add(new Key(key++, lblKey1));
            m_Key.Add(new Key(key++, lblKey2));
            m_Key.Add(new Key(key++, lblKey3));
            m_Key.Add(new Key(key++, lblKey4));
            m_Key.Add(new Key(key++, lblKey5));
            m_Key.Add(new Key(key++, lblKey6));
            m_Key.Add(new Key(key++, lblKey7));
            m_Key.Add(new Key(key++, lblKey8));
            m_Key.Add(new Key(key++, lblKey9));
            m_Key.Add(new Key(key++, lblKey0));
            m_Key.Add(new Key(key++, lblKeyDash));
            // The value is captured after the increment, so it names the next key added, not the
            // last key of this group.
            Row0 = key;

            m_Key.Add(new Key(key++, lblDel));
            m_Key.Add(new Key(key++, lblKeyA));
            m_Key.Add(new Key(key++, lblKeyB));
            m_Key.Add(new Key(key++, lblKeyC));
            m_Key.Add(new Key(key++, lblKeyD));
            m_Key.Add(new Key(key++, lblKeyE));
            m_Key.Add(new Key(key++, lblKeyF));
            m_Key.Add(new Key(key++, lblKeyG));
            m_Key.Add(new Key(key++, lblKeyH));
            m_Key.Add(new Key(key++, lblKeyI));
            m_Key.Add(new Key(key++, lblKeyJ));
            m_Key.Add(new Key(key++, lblKeyEqual));          
            // Row1 is 23, the Caps key.
            Row1 = key;


            m_Key.Add(new Key(key++, lblCaps));
            m_Key.Add(new Key(key++, lblKeyK));
            m_Key.Add(new Key(key++, lblKeyL));
            m_Key.Add(new Key(key++, lblKeyM));
            m_Key.Add(new Key(key++, lblKeyN));
            m_Key.Add(new Key(key++, lblKeyO));
            m_Key.Add(new Key(key++, lblKeyP));
            m_Key.Add(new Key(key++, lblKeyQ));
            m_Key.Add(new Key(key++, lblKeyR));
            m_Key.Add(new Key(key++, lblKeyS));
            m_Key.Add(new Key(key++, lblKeySemiColon));
            // Row2 is 34, the Enter key.
            Row2 = key;


            m_Key.Add(new Key(key++, lblEnter));            
            m_Key.Add(new Key(key++, lblKeyT));
            m_Key.Add(new Key(key++, lblKeyU));
            m_Key.Add(new Key(key++, lblKeyV));
            m_Key.Add(new Key(key++, lblKeyW));
            m_Key.Add(new Key(key++, lblKeyX));
            m_Key.Add(new Key(key++, lblKeyY));
            m_Key.Add(new Key(key++, lblKeyZ));
            m_Key.Add(new Key(key++, lblKeyComma));
            m_Key.Add(new Key(key++, lblKeyDot));
            // Row3 is 44, the slash key, which is the first key of the last group.
            Row3 = key;

            m_Key.Add(new Key(key++, lblKeySlash));
            m_Key.Add(new Key(key++, lblHttp));
            m_Key.Add(new Key(key++, lblDotCom));
            m_Key.Add(new Key(key++, lblDotNet));
            // Row4 and orgRow4 are 48, the .xml key, which is added last. The list then holds 49
            // keys.
            Row4 = key;
            orgRow4 = key;
            // The shortcut keys are added in both modes, even though Init hides them for password
            // entry.
            m_Key.Add(new Key(key++, lblDotXml));

            if (m_KeyBoardType == KeyBoardType.PasswordEntry)
            {
                // In password mode Row4 is given Row3's value, because the URL shortcut keys are
                // hidden. orgRow4 still holds the full value.
                Row4 = Row3;
            }
         
        }

        /// <summary>
        /// The label is rebuilt from the whole list on every change. It is not edited in place.
        /// </summary>
        private void RefreshTextBox()
        {
            // The label is cleared first, so removed characters disappear. With an empty list the
            // label ends up blank.
            lblKey.Text = string.Empty;
            foreach (string Key in m_TextBox)
            {
                lblKey.Text += Key;
            }
        }

        private void WifiForm2_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

            // Empties the key list, so the next CreateTable rebuilds it from these labels.
            m_Key.Clear();


        }

        /// <summary>
        /// base.OnFormClosed runs first. Focus then returns to the control that had it when this
        /// form object was built, since m_Front is set by a field initializer that runs before any
        /// constructor body.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            StatusForm.GiveKeysBack(m_Front, this);
        }

        private void WifiForm2_LostFocus(object sender, EventArgs e)
        {
            Utility.CloseDesktopDialogBoxes();
        }

        private void panel1_GotFocus(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// components is released only when it was created and disposing is true. The base form
        /// then disposes its own controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Key labels are 34 by 29 pixels and about 41 apart, in rows at y 86, 123, 158 and 194,
        /// with the shortcut keys at y 232. All of them sit in panel1, and the last lines wire
        /// Load, LostFocus, Closing and KeyDown to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblKey = new System.Windows.Forms.Label();
            this.lblKey1 = new System.Windows.Forms.Label();
            this.lblKey2 = new System.Windows.Forms.Label();
            this.lblKey3 = new System.Windows.Forms.Label();
            this.lblKey4 = new System.Windows.Forms.Label();
            this.lblKey5 = new System.Windows.Forms.Label();
            this.lblKey6 = new System.Windows.Forms.Label();
            this.lblKey7 = new System.Windows.Forms.Label();
            this.lblKey8 = new System.Windows.Forms.Label();
            this.lblKey9 = new System.Windows.Forms.Label();
            this.lblKey0 = new System.Windows.Forms.Label();
            this.lblKeyA = new System.Windows.Forms.Label();
            this.lblKeyB = new System.Windows.Forms.Label();
            this.lblKeyC = new System.Windows.Forms.Label();
            this.lblKeyD = new System.Windows.Forms.Label();
            this.lblKeyE = new System.Windows.Forms.Label();
            this.lblKeyF = new System.Windows.Forms.Label();
            this.lblKeyG = new System.Windows.Forms.Label();
            this.lblKeyH = new System.Windows.Forms.Label();
            this.lblKeyI = new System.Windows.Forms.Label();
            this.lblKeyJ = new System.Windows.Forms.Label();
            this.lblKeyK = new System.Windows.Forms.Label();
            this.lblKeyL = new System.Windows.Forms.Label();
            this.lblKeyM = new System.Windows.Forms.Label();
            this.lblKeyN = new System.Windows.Forms.Label();
            this.lblKeyO = new System.Windows.Forms.Label();
            this.lblKeyP = new System.Windows.Forms.Label();
            this.lblKeyQ = new System.Windows.Forms.Label();
            this.lblKeyR = new System.Windows.Forms.Label();
            this.lblKeyS = new System.Windows.Forms.Label();
            this.lblKeyT = new System.Windows.Forms.Label();
            this.lblKeyU = new System.Windows.Forms.Label();
            this.lblKeyV = new System.Windows.Forms.Label();
            this.lblKeyW = new System.Windows.Forms.Label();
            this.lblKeyX = new System.Windows.Forms.Label();
            this.lblKeyY = new System.Windows.Forms.Label();
            this.lblKeyZ = new System.Windows.Forms.Label();
            this.lblEnter = new System.Windows.Forms.Label();
            this.lblDel = new System.Windows.Forms.Label();
            this.lblCaps = new System.Windows.Forms.Label();
            this.lblKeyDash = new System.Windows.Forms.Label();
            this.lblKeyEqual = new System.Windows.Forms.Label();
            this.lblKeySemiColon = new System.Windows.Forms.Label();
            this.lblKeySlash = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblKeyDot = new System.Windows.Forms.Label();
            this.lblKeyComma = new System.Windows.Forms.Label();
            this.lblDotXml = new System.Windows.Forms.Label();
            this.lblDotNet = new System.Windows.Forms.Label();
            this.lblHttp = new System.Windows.Forms.Label();
            this.lblDotCom = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lblTitle.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.lblTitle.Location = new System.Drawing.Point(15, 13);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(394, 26);
            this.lblTitle.Text = "Enter security key for ";
            // 
            // lblKey
            // 
            this.lblKey.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKey.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKey.ForeColor = System.Drawing.Color.Black;
            this.lblKey.Location = new System.Drawing.Point(11, 43);
            this.lblKey.Name = "lblKey";
            this.lblKey.Size = new System.Drawing.Size(532, 30);
            this.lblKey.UseMnemonic = false;
            // 
            // lblKey1
            // 
            this.lblKey1.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKey1.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKey1.Location = new System.Drawing.Point(11, 86);
            this.lblKey1.Name = "lblKey1";
            this.lblKey1.Size = new System.Drawing.Size(34, 29);
            this.lblKey1.Text = "1";
            this.lblKey1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKey2
            // 
            this.lblKey2.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKey2.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKey2.Location = new System.Drawing.Point(52, 86);
            this.lblKey2.Name = "lblKey2";
            this.lblKey2.Size = new System.Drawing.Size(34, 29);
            this.lblKey2.Text = "2";
            this.lblKey2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKey3
            // 
            this.lblKey3.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKey3.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKey3.Location = new System.Drawing.Point(93, 86);
            this.lblKey3.Name = "lblKey3";
            this.lblKey3.Size = new System.Drawing.Size(34, 29);
            this.lblKey3.Text = "3";
            this.lblKey3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKey4
            // 
            this.lblKey4.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKey4.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKey4.Location = new System.Drawing.Point(134, 86);
            this.lblKey4.Name = "lblKey4";
            this.lblKey4.Size = new System.Drawing.Size(34, 29);
            this.lblKey4.Text = "4";
            this.lblKey4.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKey5
            // 
            this.lblKey5.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKey5.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKey5.Location = new System.Drawing.Point(175, 86);
            this.lblKey5.Name = "lblKey5";
            this.lblKey5.Size = new System.Drawing.Size(34, 29);
            this.lblKey5.Text = "5";
            this.lblKey5.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKey6
            // 
            this.lblKey6.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKey6.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKey6.Location = new System.Drawing.Point(216, 86);
            this.lblKey6.Name = "lblKey6";
            this.lblKey6.Size = new System.Drawing.Size(34, 29);
            this.lblKey6.Text = "6";
            this.lblKey6.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKey7
            // 
            this.lblKey7.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKey7.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKey7.Location = new System.Drawing.Point(257, 86);
            this.lblKey7.Name = "lblKey7";
            this.lblKey7.Size = new System.Drawing.Size(34, 29);
            this.lblKey7.Text = "7";
            this.lblKey7.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKey8
            // 
            this.lblKey8.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKey8.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKey8.Location = new System.Drawing.Point(298, 86);
            this.lblKey8.Name = "lblKey8";
            this.lblKey8.Size = new System.Drawing.Size(34, 29);
            this.lblKey8.Text = "8";
            this.lblKey8.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKey9
            // 
            this.lblKey9.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKey9.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKey9.Location = new System.Drawing.Point(339, 86);
            this.lblKey9.Name = "lblKey9";
            this.lblKey9.Size = new System.Drawing.Size(34, 29);
            this.lblKey9.Text = "9";
            this.lblKey9.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKey0
            // 
            this.lblKey0.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKey0.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKey0.Location = new System.Drawing.Point(380, 86);
            this.lblKey0.Name = "lblKey0";
            this.lblKey0.Size = new System.Drawing.Size(34, 29);
            this.lblKey0.Text = "0";
            this.lblKey0.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyA
            // 
            this.lblKeyA.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyA.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyA.Location = new System.Drawing.Point(11, 123);
            this.lblKeyA.Name = "lblKeyA";
            this.lblKeyA.Size = new System.Drawing.Size(34, 29);
            this.lblKeyA.Text = "a";
            this.lblKeyA.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyB
            // 
            this.lblKeyB.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyB.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyB.Location = new System.Drawing.Point(52, 123);
            this.lblKeyB.Name = "lblKeyB";
            this.lblKeyB.Size = new System.Drawing.Size(34, 29);
            this.lblKeyB.Text = "b";
            this.lblKeyB.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyC
            // 
            this.lblKeyC.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyC.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyC.Location = new System.Drawing.Point(93, 123);
            this.lblKeyC.Name = "lblKeyC";
            this.lblKeyC.Size = new System.Drawing.Size(34, 29);
            this.lblKeyC.Text = "c";
            this.lblKeyC.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyD
            // 
            this.lblKeyD.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyD.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyD.Location = new System.Drawing.Point(134, 123);
            this.lblKeyD.Name = "lblKeyD";
            this.lblKeyD.Size = new System.Drawing.Size(34, 29);
            this.lblKeyD.Text = "d";
            this.lblKeyD.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyE
            // 
            this.lblKeyE.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyE.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyE.Location = new System.Drawing.Point(175, 123);
            this.lblKeyE.Name = "lblKeyE";
            this.lblKeyE.Size = new System.Drawing.Size(34, 29);
            this.lblKeyE.Text = "e";
            this.lblKeyE.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyF
            // 
            this.lblKeyF.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyF.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyF.Location = new System.Drawing.Point(215, 123);
            this.lblKeyF.Name = "lblKeyF";
            this.lblKeyF.Size = new System.Drawing.Size(34, 29);
            this.lblKeyF.Text = "f";
            this.lblKeyF.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyG
            // 
            this.lblKeyG.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyG.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyG.Location = new System.Drawing.Point(257, 123);
            this.lblKeyG.Name = "lblKeyG";
            this.lblKeyG.Size = new System.Drawing.Size(34, 29);
            this.lblKeyG.Text = "g";
            this.lblKeyG.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyH
            // 
            this.lblKeyH.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyH.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyH.Location = new System.Drawing.Point(298, 123);
            this.lblKeyH.Name = "lblKeyH";
            this.lblKeyH.Size = new System.Drawing.Size(34, 29);
            this.lblKeyH.Text = "h";
            this.lblKeyH.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyI
            // 
            this.lblKeyI.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyI.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyI.Location = new System.Drawing.Point(339, 123);
            this.lblKeyI.Name = "lblKeyI";
            this.lblKeyI.Size = new System.Drawing.Size(34, 29);
            this.lblKeyI.Text = "i";
            this.lblKeyI.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyJ
            // 
            this.lblKeyJ.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyJ.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyJ.Location = new System.Drawing.Point(379, 123);
            this.lblKeyJ.Name = "lblKeyJ";
            this.lblKeyJ.Size = new System.Drawing.Size(34, 29);
            this.lblKeyJ.Text = "j";
            this.lblKeyJ.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyK
            // 
            this.lblKeyK.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyK.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyK.Location = new System.Drawing.Point(11, 158);
            this.lblKeyK.Name = "lblKeyK";
            this.lblKeyK.Size = new System.Drawing.Size(34, 29);
            this.lblKeyK.Text = "k";
            this.lblKeyK.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyL
            // 
            this.lblKeyL.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyL.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyL.Location = new System.Drawing.Point(51, 158);
            this.lblKeyL.Name = "lblKeyL";
            this.lblKeyL.Size = new System.Drawing.Size(34, 29);
            this.lblKeyL.Text = "l";
            this.lblKeyL.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyM
            // 
            this.lblKeyM.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyM.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyM.Location = new System.Drawing.Point(93, 158);
            this.lblKeyM.Name = "lblKeyM";
            this.lblKeyM.Size = new System.Drawing.Size(34, 29);
            this.lblKeyM.Text = "m";
            this.lblKeyM.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyN
            // 
            this.lblKeyN.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyN.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyN.Location = new System.Drawing.Point(133, 158);
            this.lblKeyN.Name = "lblKeyN";
            this.lblKeyN.Size = new System.Drawing.Size(34, 29);
            this.lblKeyN.Text = "n";
            this.lblKeyN.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyO
            // 
            this.lblKeyO.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyO.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyO.Location = new System.Drawing.Point(175, 158);
            this.lblKeyO.Name = "lblKeyO";
            this.lblKeyO.Size = new System.Drawing.Size(34, 29);
            this.lblKeyO.Text = "o";
            this.lblKeyO.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyP
            // 
            this.lblKeyP.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyP.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyP.Location = new System.Drawing.Point(215, 158);
            this.lblKeyP.Name = "lblKeyP";
            this.lblKeyP.Size = new System.Drawing.Size(34, 29);
            this.lblKeyP.Text = "p";
            this.lblKeyP.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyQ
            // 
            this.lblKeyQ.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyQ.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyQ.Location = new System.Drawing.Point(257, 158);
            this.lblKeyQ.Name = "lblKeyQ";
            this.lblKeyQ.Size = new System.Drawing.Size(34, 29);
            this.lblKeyQ.Text = "q";
            this.lblKeyQ.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyR
            // 
            this.lblKeyR.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyR.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyR.Location = new System.Drawing.Point(297, 158);
            this.lblKeyR.Name = "lblKeyR";
            this.lblKeyR.Size = new System.Drawing.Size(34, 29);
            this.lblKeyR.Text = "r";
            this.lblKeyR.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyS
            // 
            this.lblKeyS.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyS.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyS.Location = new System.Drawing.Point(337, 158);
            this.lblKeyS.Name = "lblKeyS";
            this.lblKeyS.Size = new System.Drawing.Size(34, 29);
            this.lblKeyS.Text = "s";
            this.lblKeyS.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyT
            // 
            this.lblKeyT.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyT.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyT.Location = new System.Drawing.Point(11, 194);
            this.lblKeyT.Name = "lblKeyT";
            this.lblKeyT.Size = new System.Drawing.Size(34, 29);
            this.lblKeyT.Text = "t";
            this.lblKeyT.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyU
            // 
            this.lblKeyU.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyU.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyU.Location = new System.Drawing.Point(51, 194);
            this.lblKeyU.Name = "lblKeyU";
            this.lblKeyU.Size = new System.Drawing.Size(34, 29);
            this.lblKeyU.Text = "u";
            this.lblKeyU.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyV
            // 
            this.lblKeyV.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyV.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyV.Location = new System.Drawing.Point(93, 194);
            this.lblKeyV.Name = "lblKeyV";
            this.lblKeyV.Size = new System.Drawing.Size(34, 29);
            this.lblKeyV.Text = "v";
            this.lblKeyV.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyW
            // 
            this.lblKeyW.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyW.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyW.Location = new System.Drawing.Point(133, 194);
            this.lblKeyW.Name = "lblKeyW";
            this.lblKeyW.Size = new System.Drawing.Size(34, 29);
            this.lblKeyW.Text = "w";
            this.lblKeyW.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyX
            // 
            this.lblKeyX.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyX.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyX.Location = new System.Drawing.Point(175, 194);
            this.lblKeyX.Name = "lblKeyX";
            this.lblKeyX.Size = new System.Drawing.Size(34, 29);
            this.lblKeyX.Text = "x";
            this.lblKeyX.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyY
            // 
            this.lblKeyY.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyY.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyY.Location = new System.Drawing.Point(215, 194);
            this.lblKeyY.Name = "lblKeyY";
            this.lblKeyY.Size = new System.Drawing.Size(34, 29);
            this.lblKeyY.Text = "y";
            this.lblKeyY.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyZ
            // 
            this.lblKeyZ.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyZ.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyZ.Location = new System.Drawing.Point(257, 194);
            this.lblKeyZ.Name = "lblKeyZ";
            this.lblKeyZ.Size = new System.Drawing.Size(34, 29);
            this.lblKeyZ.Text = "z";
            this.lblKeyZ.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblEnter
            // 
            this.lblEnter.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblEnter.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblEnter.Location = new System.Drawing.Point(419, 158);
            this.lblEnter.Name = "lblEnter";
            this.lblEnter.Size = new System.Drawing.Size(124, 29);
            this.lblEnter.Text = "Enter";
            this.lblEnter.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblDel
            // 
            this.lblDel.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblDel.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblDel.Location = new System.Drawing.Point(460, 86);
            this.lblDel.Name = "lblDel";
            this.lblDel.Size = new System.Drawing.Size(83, 29);
            this.lblDel.Text = "Del";
            this.lblDel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblCaps
            // 
            this.lblCaps.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblCaps.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblCaps.Location = new System.Drawing.Point(460, 123);
            this.lblCaps.Name = "lblCaps";
            this.lblCaps.Size = new System.Drawing.Size(83, 29);
            this.lblCaps.Text = "Caps";
            this.lblCaps.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyDash
            // 
            this.lblKeyDash.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyDash.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyDash.Location = new System.Drawing.Point(420, 86);
            this.lblKeyDash.Name = "lblKeyDash";
            this.lblKeyDash.Size = new System.Drawing.Size(34, 29);
            this.lblKeyDash.Text = "-";
            this.lblKeyDash.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyEqual
            // 
            this.lblKeyEqual.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyEqual.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyEqual.Location = new System.Drawing.Point(419, 123);
            this.lblKeyEqual.Name = "lblKeyEqual";
            this.lblKeyEqual.Size = new System.Drawing.Size(34, 29);
            this.lblKeyEqual.Text = "=";
            this.lblKeyEqual.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeySemiColon
            // 
            this.lblKeySemiColon.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeySemiColon.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeySemiColon.Location = new System.Drawing.Point(379, 158);
            this.lblKeySemiColon.Name = "lblKeySemiColon";
            this.lblKeySemiColon.Size = new System.Drawing.Size(34, 29);
            this.lblKeySemiColon.Text = ";";
            this.lblKeySemiColon.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeySlash
            // 
            this.lblKeySlash.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeySlash.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeySlash.Location = new System.Drawing.Point(380, 194);
            this.lblKeySlash.Name = "lblKeySlash";
            this.lblKeySlash.Size = new System.Drawing.Size(34, 29);
            this.lblKeySlash.Text = "/";
            this.lblKeySlash.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panel1.Controls.Add(this.lblKeySlash);
            this.panel1.Controls.Add(this.lblDotXml);
            this.panel1.Controls.Add(this.lblDotNet);
            this.panel1.Controls.Add(this.lblHttp);
            this.panel1.Controls.Add(this.lblDotCom);
            this.panel1.Controls.Add(this.lblKey1);
            this.panel1.Controls.Add(this.lblTitle);
            this.panel1.Controls.Add(this.lblKey);
            this.panel1.Controls.Add(this.lblKeyA);
            this.panel1.Controls.Add(this.lblKeyEqual);
            this.panel1.Controls.Add(this.lblKeySemiColon);
            this.panel1.Controls.Add(this.lblKeyDash);
            this.panel1.Controls.Add(this.lblKeyJ);
            this.panel1.Controls.Add(this.lblKey0);
            this.panel1.Controls.Add(this.lblKeyS);
            this.panel1.Controls.Add(this.lblKey2);
            this.panel1.Controls.Add(this.lblKeyR);
            this.panel1.Controls.Add(this.lblEnter);
            this.panel1.Controls.Add(this.lblKeyI);
            this.panel1.Controls.Add(this.lblDel);
            this.panel1.Controls.Add(this.lblKeyZ);
            this.panel1.Controls.Add(this.lblKey9);
            this.panel1.Controls.Add(this.lblCaps);
            this.panel1.Controls.Add(this.lblKeyY);
            this.panel1.Controls.Add(this.lblKeyQ);
            this.panel1.Controls.Add(this.lblKeyB);
            this.panel1.Controls.Add(this.lblKeyX);
            this.panel1.Controls.Add(this.lblKeyH);
            this.panel1.Controls.Add(this.lblKeyK);
            this.panel1.Controls.Add(this.lblKeyP);
            this.panel1.Controls.Add(this.lblKeyW);
            this.panel1.Controls.Add(this.lblKey8);
            this.panel1.Controls.Add(this.lblKeyT);
            this.panel1.Controls.Add(this.lblKeyV);
            this.panel1.Controls.Add(this.lblKeyG);
            this.panel1.Controls.Add(this.lblKeyO);
            this.panel1.Controls.Add(this.lblKey3);
            this.panel1.Controls.Add(this.lblKeyC);
            this.panel1.Controls.Add(this.lblKeyL);
            this.panel1.Controls.Add(this.lblKey7);
            this.panel1.Controls.Add(this.lblKeyN);
            this.panel1.Controls.Add(this.lblKeyF);
            this.panel1.Controls.Add(this.lblKeyU);
            this.panel1.Controls.Add(this.lblKey4);
            this.panel1.Controls.Add(this.lblKeyD);
            this.panel1.Controls.Add(this.lblKeyM);
            this.panel1.Controls.Add(this.lblKey5);
            this.panel1.Controls.Add(this.lblKey6);
            this.panel1.Controls.Add(this.lblKeyE);
            this.panel1.Controls.Add(this.lblKeyDot);
            this.panel1.Controls.Add(this.lblKeyComma);
            this.panel1.Location = new System.Drawing.Point(3, 5);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(551, 267);
            this.panel1.GotFocus += new System.EventHandler(this.panel1_GotFocus);
            // 
            // lblKeyDot
            // 
            this.lblKeyDot.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblKeyDot.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyDot.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyDot.Location = new System.Drawing.Point(336, 194);
            this.lblKeyDot.Name = "lblKeyDot";
            this.lblKeyDot.Size = new System.Drawing.Size(34, 29);
            this.lblKeyDot.Text = ".";
            this.lblKeyDot.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblKeyComma
            // 
            this.lblKeyComma.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblKeyComma.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblKeyComma.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblKeyComma.Location = new System.Drawing.Point(296, 194);
            this.lblKeyComma.Name = "lblKeyComma";
            this.lblKeyComma.Size = new System.Drawing.Size(34, 29);
            this.lblKeyComma.Text = ",";
            this.lblKeyComma.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblDotXml
            // 
            this.lblDotXml.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblDotXml.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblDotXml.Location = new System.Drawing.Point(296, 232);
            this.lblDotXml.Name = "lblDotXml";
            this.lblDotXml.Size = new System.Drawing.Size(75, 29);
            this.lblDotXml.Text = ".xml";
            this.lblDotXml.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblDotNet
            // 
            this.lblDotNet.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblDotNet.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblDotNet.Location = new System.Drawing.Point(215, 232);
            this.lblDotNet.Name = "lblDotNet";
            this.lblDotNet.Size = new System.Drawing.Size(75, 29);
            this.lblDotNet.Text = ".net";
            this.lblDotNet.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblHttp
            // 
            this.lblHttp.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblHttp.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblHttp.Location = new System.Drawing.Point(11, 232);
            this.lblHttp.Name = "lblHttp";
            this.lblHttp.Size = new System.Drawing.Size(116, 29);
            this.lblHttp.Text = "http://";
            this.lblHttp.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblDotCom
            // 
            this.lblDotCom.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblDotCom.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.lblDotCom.Location = new System.Drawing.Point(135, 232);
            this.lblDotCom.Name = "lblDotCom";
            this.lblDotCom.Size = new System.Drawing.Size(75, 29);
            this.lblDotCom.Text = ".com";
            this.lblDotCom.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // Keyboard_old
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.ClientSize = new System.Drawing.Size(557, 275);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimizeBox = false;
            this.Name = "Keyboard_old";
            this.Text = "KeyBoardForm";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.WifiForm2_Load);
            this.LostFocus += new System.EventHandler(this.WifiForm2_LostFocus);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.WifiForm2_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WifiForm2_KeyDown);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
       
    }

   
}
