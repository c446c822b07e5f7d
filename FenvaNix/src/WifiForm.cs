/*
 * Shows the wireless networks found by an AutoConnect instance and connects to the one the user
 * picks, polling that instance every two seconds through timer1. m_Step sets what a poll means: at
 * 0 a finished scan fills listViewAP, and at 1 the outcome of a connection attempt is reported,
 * with a success saving the network through XmlSSettings. The key handlers read the selected row
 * into m_Router and selected_router, open a modal keyboard when a key is needed, and call Connect,
 * which hands the name and key to AutoConnect and restarts polling. The constructor stops the home
 * form's network notifier, and WifiForm1_Closing creates a new one before showing that form again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using OpenNETCF.Net;

namespace FenvaNix
{
    public partial class WifiForm : Form
    {
        /// <summary>
        /// Strength suffixes that CombineSignalStrength appends to lstRouter entries and that the
        /// Select-key code strips off again. IndexOf matching here is case sensitive, so "(Good)"
        /// is not found inside "(Very good)" and "(Low)" is not found inside "(Very low)". The
        /// if-else chains therefore pick the right suffix whatever their order.
        /// </summary>
        private const string EXCELLENT = "(Excellent)";
        private const string VERYGOOD = "(Very good)";
        private const string GOOD = "(Good)";
        private const string LOW = "(Low)";
        private const string VERYLOW = "(Very low)";
        private const string NOSIGNAL = "(No signal)";

        /// <summary>
        /// 0 while timer1 waits for the access-point scan, and 1 once a network was chosen and a
        /// connection started. timer1_tick reads it to decide what a status means. It sets it back
        /// to 0 on every step-1 outcome except the ones that fall to its final branch, which only
        /// animate the dots.
        /// </summary>
        private int m_Step = 0;
        /// <summary>
        /// Name of the chosen network, taken from the selected row. It is used in the status texts
        /// and, on success, saved by DoSuccess.
        /// </summary>
        private string m_Router = string.Empty;

        /// <summary>
        /// Copy of m_Router that the key handlers pass to Connect.
        /// </summary>
        public string selected_router = string.Empty;
        /// <summary>
        /// Read after the key dialog closes: when true, the handlers restart the scan with a new
        /// AutoConnect instead of connecting.
        /// </summary>
        public bool back_state = false;

        private List<Rectangle> m_rectList;
        /// <summary>
        /// Dot counter for the "Connecting to" text; Connect resets it to 0 and timer1_tick cycles
        /// it.
        /// </summary>
        private int m_DotCount;
        /// <summary>
        /// Scanner and connector polled by timer1. Cancel paths and ntstatus dispose it and put a
        /// new AutoConnect(60) in its place, so code should read this field each time rather than
        /// keep an older reference. WifiForm1_Closing disposes the last instance.
        /// </summary>
        private AutoConnect m_AutoConnect;
        /// <summary>
        /// The home form. It supplies the screen size, the key sound and the power on/off call, and
        /// it owns the network notifier that this form stops and recreates.
        /// </summary>
        public SignHome objParent;
        /// <summary>
        /// Screen width and height, copied from objParent in the constructor; modify_screen halves
        /// them to find where to place the controls.
        /// </summary>
        public int x = 0;
        public int y = 0;
        /// <summary>
        /// Created from this form in the constructor and used only to measure text in
        /// CombineSignalStrength.
        /// </summary>
        public Graphics m_Graphics;
        /// <summary>
        /// Stored key for the chosen network, as returned by XmlSSettings.getEssid; the key
        /// handlers hand it to Connect.
        /// </summary>
        public string oldpass;
        /// <summary>
        /// When false, the stored key is not offered in the keyboard. INVALID_KEY in timer1_tick
        /// clears it and DoSuccess sets it again.
        /// </summary>
        public bool pass_flag = true;
        /// <summary>
        /// Checked after each keyboard dialog. When true, the handlers switch the home form's
        /// power, show that form and close this one instead of connecting.
        /// </summary>
        public bool pwrdown_frm2 = false;
        public Keyboard_old wifiKeyboard;
        /// <summary>
        /// Dot counter for the scan text in timer1_tick, kept separate from m_DotCount.
        /// </summary>
        private int dotcount;
        // Constructor
        public WifiForm(SignHome obj)
        {
            m_Graphics = this.CreateGraphics();
            // modify_screen below reads x and y, so they are set before it runs.
            objParent = obj; x = objParent.m_ScreenWidth; y = objParent.m_ScreenHeight;

            // Do not delete this line!!!
            InitializeComponent();
            // Runs after InitializeComponent because it reads the sizes the list, labels and panel
            // were given there in order to centre them.
            modify_screen();
            m_rectList = new List<Rectangle>();

            Rectangle rect = new Rectangle(120, 105, 400, 500);
            m_rectList.Add(rect);
            rect = new Rectangle(340, 105, 440, 405);
            m_rectList.Add(rect);

            // Every AutoConnect this form creates takes the same argument, 60.
            m_AutoConnect = new AutoConnect(60);
            // The list has no items yet, so this call only logs and returns.
            SwitchUI(KeyAction.NOBUTTON);

            if (objParent.m_NetworkNotify != null)
                objParent.m_NetworkNotify.Dispose();
            // The stopped notifier (or none, before the home screen has loaded) is not asked: the
            // form's own AutoConnect tells whether the network is up before the panel is shown.
            if (m_AutoConnect.IsNetworkOK())
            {
                lbl_con_stat.Visible = true;
                // The NetworkInfo object is not kept; its work is whatever its constructor does
                // with this form.
                NetworkInfo form = new NetworkInfo(this);
            }
            // Builds the three columns that PaintListView needs. PaintListView sets
            // Columns[0].Width, which would throw without them; that exception is caught and
            // logged there.
            CreateHeadersAndFillListView();
        }

        /// <summary>
        /// Centres listViewAP on the middle of the screen's left half and panel2 on the middle of
        /// the right half, each with its title label 10 pixels above. On a 640x480 screen: w=320,
        /// h=240, w2=160, w3=480. The 304x307 list goes to (8, 87) and the 26-pixel-high label to
        /// (20, 51). The 337x305 panel goes to (312, 88) and the 60-pixel-high status label to
        /// (333, 18).
        /// </summary>
        public void modify_screen()
        {
            int w = 0; int h = 0;
            w = x / 2;h = y / 2;
            int w2 = w / 2;
            int w3 = w + w2;
            int h2 = h / 2;

            //set list_wifi(left)
            int ty = h - listViewAP.Height / 2;
            int tx = w2 - listViewAP.Width / 2;
            listViewAP.Location = new Point(tx, ty);
            //
            //set lbl_wireless_net(above left)
            ty = ty - lblApListStatus.Height-10;
            tx = w2 - lblApListStatus.Width/ 2;
            lblApListStatus.Location = new Point(tx, ty);

            //set panel-info(right)
            ty = h - panel2.Height / 2;
            tx = w3 - panel2.Width / 2;
            panel2.Location = new Point(tx, ty);

            //set lbl_connec_status(above right)
            ty = ty - lbl_con_stat.Height-10;
            tx = w3 - lbl_con_stat.Width/2;
            lbl_con_stat.Location = new Point(tx, ty);
        }

        /// <summary>
        /// Same layout as modify_screen, with lstRouter in the left slot. On a 640x480 screen the
        /// 286x380 lstRouter lands at (17, 50).
        /// </summary>
        public void modify_screen_org()
        {
            int w = 0; int h = 0;
            w = x / 2; h = y / 2;
            int w2 = w / 2;
            int w3 = w + w2;
            int h2 = h / 2;

            //set list_wifi(left)
            int ty = h - lstRouter.Height / 2;
            int tx = w2 - lstRouter.Width / 2;
            lstRouter.Location = new Point(tx, ty);
            //
            //set lbl_wireless_net(above left)
            ty = ty - lblApListStatus.Height - 10;
            tx = w2 - lblApListStatus.Width / 2;
            lblApListStatus.Location = new Point(tx, ty);

            //set panel-info(right)
            ty = h - panel2.Height / 2;
            tx = w3 - panel2.Width / 2;
            panel2.Location = new Point(tx, ty);

            //set lbl_connec_status(above right)
            ty = ty - lbl_con_stat.Height - 10;
            tx = w3 - lbl_con_stat.Width / 2;
            lbl_con_stat.Location = new Point(tx, ty);
        }

        /// <summary>
        /// The key argument is not read. Once listViewAP has items, any call just gives it focus;
        /// on an empty list it logs and returns.
        /// </summary>
        private void SwitchUI(KeyAction k)
        {
            // The drawbox should be the selected box by deafult
            if (listViewAP.Items.Count == 0)
            {
                Utility.Log("SwitchUI lstRouter .Items.Count == 0");
                return;
            }
            listViewAP.Focus();
        }

        private void WifiForm1_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Each Close of this form ends here, whether it came from Back, the power keys or a
        /// keyboard result. The AutoConnect, both timers and the list are disposed before the home
        /// form gets its notifier back and is shown and focused.
        /// </summary>
        private void WifiForm1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Utility.Log("WifiForm Closing");
            if (m_AutoConnect!=null)m_AutoConnect.Dispose();
            if(timer1!=null)timer1.Dispose();
            if (listViewAP != null) listViewAP.Dispose();
            if(m_SlideShowLaunchTimer!=null)m_SlideShowLaunchTimer.Dispose();
            // The constructor stopped the background reconnect; it starts again here.
            objParent.m_NetworkNotify = new NetworkStatusNotify(objParent);
            objParent.Show();
            objParent.Focus();
        }

        /// <summary>
        /// GetRouterInfo starts timer1 before the label text changes. Thread.Sleep blocks the UI
        /// thread for two seconds, so no tick or repaint can run during it, and the first status
        /// arrives on a later tick.
        /// </summary>
        private void WifiForm1_Load(object sender, EventArgs e)
        {
            Utility.Log("Load of WifiForm");
            GetRouterInfo();
            lblApListStatus.Text = "Searching for Access Points";
            this.Invalidate();
            Thread.Sleep(2000);
        }


        /// <summary>
        /// Clears listViewAP and starts timer1; with m_Step at 0, its ticks report the scan. The
        /// cancel paths set m_Step to 0 and replace m_AutoConnect before calling this, so the scan
        /// that gets polled is a fresh one.
        /// </summary>
        public void GetRouterInfo()
        {

            listViewAP.Enabled = true;
            listViewAP.Items.Clear();
            timer1.Enabled = true;
        }
        /// <summary>
        /// lstRouter counterpart of GetRouterInfo.
        /// </summary>
        public void GetRouterInfo_org()
        {

            lstRouter.Enabled = true;
            lstRouter.Items.Clear();
            timer1.Enabled = true;
        }
        private void WifiForm1_Paint(object sender, PaintEventArgs e)
        {
        }
        /// <summary>
        /// Cuts strInput into pieces by adding one character at a time and closing a piece as soon
        /// as it measures wider than width, so each closed piece overshoots width by its last
        /// character. At most three pieces are kept: the loop stops before a fourth and the rest is
        /// dropped. Text that already fits comes back unchanged as the only element.
        /// CombineSignalStrength reads only the first piece.
        /// </summary>
        private List<string> SplitString(int width, string strInput, Graphics g, Font font)
        {
            List<string> strArray = new List<string>();

            if (g.MeasureString(strInput, font).Width > width)
            {
                string str = string.Empty;
                char[] chars = strInput.ToCharArray();
                bool useOldValue = false;

                foreach (char ch in chars)
                {
                    if (strArray.Count >= 3)
                        break;
                    useOldValue = false;

                    str += ch.ToString();
                    if (g.MeasureString(str, font).Width > width)
                    {
                        strArray.Add(str);
                        str = string.Empty;
                        useOldValue = true;
                    }
                }
                // useOldValue is true only when the last character handled closed a piece. A
                // non-empty remainder is therefore added here, and an empty one is not.
                if (useOldValue == false)
                {
                    strArray.Add(str);
                }
            }
            else
            {
                strArray.Add(strInput);
            }
            return strArray;
        }

        /// <summary>
        /// Builds the security text shown beside a network name, chosen by AuthMode. In Open mode
        /// it also reads Privacy: the text is empty when Privacy is 1 and "WEP" for 0 or any other
        /// value. AutoSwitch gives an empty text, and modes not listed give "Unknown".
        /// </summary>
        private string GetAuthenticationString(AccessPoint ap)
        {
            Utility.Log("AP Name " + ap.Name + " Webstatus " + ap.Privacy.ToString() + " AuthMode " + ap.AuthMode.ToString());
            switch (ap.AuthMode)
            {
                case AuthenticationMode.AutoSwitch:
                    return string.Empty;
                case AuthenticationMode.Open:
                    if (ap.Privacy == 0) {
                        return "WEP";
                    }
                    else if (ap.Privacy == 1)
                    {
                        return string.Empty;
                    }
                    else
                        return "WEP";
                case AuthenticationMode.Shared:
                    return "WEP";
                case AuthenticationMode.WPA:
                    return "WPA";
                case AuthenticationMode.WPANone:
                    return "WPANone";
                case AuthenticationMode.WPAPSK:
                    return "WPAPSK";
                case AuthenticationMode.WPA2PSK:
                    return "WPA2";
            }
            return "Unknown";
        }
        /// <summary>
        /// Builds an lstRouter entry from three parts. First comes the first piece of the name
        /// (with a trailing space) that fits beside a reserved area as wide as "(Very good)" plus 5
        /// pixels. Then come padding, the security text and the strength suffix. Padding is 30
        /// minus (security length + name length + 4) spaces, or none when that is not positive. For
        /// "HomeNet" with "WPA2": 30 - (4 + 7 + 4) = 15 spaces. A Good signal then gives "HomeNet",
        /// 17 spaces, then "WPA2 (Good)".
        /// </summary>
        private string CombineSignalStrength(AccessPoint ap)
        {
            float reservedWidth = m_Graphics.MeasureString(VERYGOOD, lstRouter.Font).Width + 5;
            int width = lstRouter.Width - (int)reservedWidth;
            string strInput = ap.Name + " ";
            List<string> list = SplitString(width, strInput, m_Graphics, lstRouter.Font);

            //Strength to text for small device
            string strStrength = string.Empty;
            // Any strength value not listed below gets NOSIGNAL.
            switch (ap.SignalStrength.Strength)
            {
                case StrengthType.Excellent:
                    strStrength = EXCELLENT;
                    break;
                case StrengthType.VeryGood:
                    strStrength = VERYGOOD;
                    break;
                case StrengthType.Good:
                    strStrength = GOOD;
                    break;
                case StrengthType.Low:
                    strStrength = LOW;
                    break;
                case StrengthType.VeryLow:
                    strStrength = VERYLOW;
                    break;
                default:
                    strStrength = NOSIGNAL;
                    break;
            }
            string strSecurity = GetAuthenticationString(ap);
            string strPadding = string.Empty;
            int textLength = (strSecurity.Length + ap.Name.Length) + 4;
            for (int i = 0; i < (30 - textLength); i++)
            {
                strPadding = strPadding + " ";
            }
            return list[0] + " " + strPadding + strSecurity + " " + strStrength;
        }
        /// <summary>
        /// Refills lstRouter with one CombineSignalStrength entry per access point and selects the
        /// first entry. Names that are null, empty or begin with a NUL character are skipped. An
        /// exception is logged and leaves whatever entries were added before it.
        /// </summary>
        private void InitializeAPList(AccessPointCollection oList)
        {
            try
            {
                lstRouter.Items.Clear();
                foreach (AccessPoint ap in oList)
                {
                    string strName = ap.Name;
                    if (!string.IsNullOrEmpty(strName))
                    {
                        if (strName[0] != '\0')
                        {
                            string str = CombineSignalStrength(ap);
                            if (!string.IsNullOrEmpty(str))
                            {
                                lstRouter.Items.Add(str);
                                Utility.Log("Adding SSID: " + strName);
                            }
                        }
                    }
                }
                if (lstRouter.Items.Count > 0)
                {
                    lstRouter.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                Utility.Log(ex.ToString());
            }
        }
        private void DisplayMessage(string s, bool IsError)
        {
        }
        /// <summary>
        /// Blanks the network-detail labels before a new connection attempt. The DHCP label is set
        /// back to "Yes" rather than blanked.
        /// </summary>
        private void reser_wifi_nw_info()
        {
            lblWifiIp.Text = "";
            lblWifiSubnet.Text = "";
            lblWifiMac.Text = "";
            lblWifiDhcp.Text = "Yes";
            lblWifiGateway.Text = "";
            lblWifiConnected.Text = "";
            lbl_internet.Text = "";
        }
        /// <summary>
        /// Reports a finished connection; timer1_tick calls it in step 1 for DONE and for
        /// FAIL_INTERNET. The timer is stopped here only for DONE (or FAIL_DHCP). After
        /// FAIL_INTERNET it keeps running with m_Step now 0, where a FAIL_INTERNET status stops it.
        /// The network name is saved as the default and passed with m_AutoConnect.m_Key to
        /// setEssid, and then a NetworkInfo is built for this form.
        /// </summary>
        private void DoSuccess(ConnectStatus status)
        {

            if (status == ConnectStatus.DONE || status == ConnectStatus.FAIL_DHCP)
                timer1.Enabled = false;
            Utility.AppState = Utility.APP_STATE.BOOT;
            lbl_con_stat.Text = "Connected to " + m_Router;
            XmlSSettings.updateSetting(BaseForm.WzdWifiSettings, "default", m_Router.ToString());
            XmlSSettings.setEssid(m_Router.ToString(), m_AutoConnect.m_Key.ToString());
            new NetworkInfo(this);
            //update network info
            lbl_con_stat.Text = lblWifiConnected.Text;

            listViewAP.Enabled = true;
            listViewAP.Focus();

            // Back to scan mode, and the stored key may be offered again on the next selection.
            m_Step = 0;
            pass_flag = true;
            bool ok = true;
            if (ok)
            {
                StatusForm statusForm = new StatusForm("Success in connect to " + m_Router, 3000);
                statusForm.ShowDialog();
                statusForm.Dispose();
                if (status == ConnectStatus.FAIL_INTERNET) 
                    return;
            }
            else
            {
                StatusForm statusForm = new StatusForm("Failed connecting to " + m_Router, 5000);
                statusForm.ShowDialog();
                statusForm.Dispose();
            }
        }
        /// <summary>
        /// Runs every 2000 ms while enabled. Each tick closes desktop dialog boxes, polls
        /// m_AutoConnect.Timer_Tick once and reads the status by m_Step: step 0 follows the scan,
        /// and step 1 follows a connection attempt.
        /// </summary>
        private void timer1_tick(object sender, EventArgs e)
        {
            if (!timer1.Enabled)
            {
                return;
            }
            Utility.Log("WifiForm_timertick");
            Utility.CloseDesktopDialogBoxes();

            if (m_AutoConnect != null)
            {
                ConnectStatus status = m_AutoConnect.Timer_Tick();
                Utility.Log("timer1_tick ConnectStatus = " + status.ToString() + " m_Step = " + m_Step);
                if (m_Step == 0)
                {
                    if (status == ConnectStatus.IN_PROGRESS)
                    {
                        // Adds one dot per IN_PROGRESS tick. On the sixth tick dotcount passes 5
                        // and the text returns to the plain phrase, so the label cycles through
                        // one to five dots and then none.
                        dotcount = dotcount + 1;
                        if (dotcount > 5)
                        {
                            dotcount = 0;
                            lblApListStatus.Text = "Searching for Access Points";
                        }
                        else
                        {
                            lblApListStatus.Text = lblApListStatus.Text + '.';
                        }

                    }
                    else if (status == ConnectStatus.DONE)
                    {
                        // A finished scan fills listViewAP from the access-point list and stops
                        // polling until Connect starts it again.
                        AccessPointCollection oList = m_AutoConnect.AccessPointList;
                        PaintListView(oList);
                        lblApListStatus.Text = "Wireless Networks:";
                        timer1.Enabled = false;
                    }
                    else if (status == ConnectStatus.FAIL)
                    {
                        listViewAP.Clear();
                        lblApListStatus.Text = "No access point found!";
                        DisplayMessage("No access point found!", true);
                        timer1.Enabled = false;
                    }
                    else if (status == ConnectStatus.FAIL_INTERNET)
                    {
                        // In step 0, FAIL_INTERNET only stops polling; the list and labels stay as
                        // they are.
                        timer1.Enabled = false;
                    }

                }
                else if (m_Step == 1)
                {
                    // DONE and FAIL_INTERNET both count as a connection and go to DoSuccess. The
                    // failure branches below stop the timer, show the reason in lbl_con_stat, hand
                    // the list back to the user and return to step 0.
                    if (status == ConnectStatus.DONE)
                    {
                        DoSuccess(status);
                    }
                    else if (status == ConnectStatus.FAIL)
                    {
                        string Disp_ssid_fk = "Fail to connect " + m_Router + " Please Turn off and on frame";
                        DisplayMessage(Disp_ssid_fk, true);
                        timer1.Enabled = false;
                        lbl_con_stat.Text = Disp_ssid_fk;
                        listViewAP.Enabled = true;
                        listViewAP.Focus();
                        m_Step = 0;
                    }
                    else if (status == ConnectStatus.FAIL_DHCP)
                    {
                        string Disp_ssid_fk = "Fail to contact DHCP ..Please Turn off and on frame";
                        DisplayMessage(Disp_ssid_fk, true);
                        timer1.Enabled = false;
                        lbl_con_stat.Text = Disp_ssid_fk;
                        listViewAP.Enabled = true;
                        listViewAP.Focus();
                        m_Step = 0;
                    }
                    else if (status == ConnectStatus.FAIL_INTERNET)
                    {
                        DoSuccess(status);
                        listViewAP.Enabled = true;
                        listViewAP.Focus();
                        m_Step = 0;
                    }
                    else if (status == ConnectStatus.INVALID_KEY)
                    {
                        DisplayMessage("Key is not valid!", true);
                        timer1.Enabled = false;
                        lbl_con_stat.Text = "Key is not valid! Select network";
                        listViewAP.Enabled = true;
                        listViewAP.Focus();
                        listViewAP.Refresh();
                        m_Step = 0;
                        // Clearing pass_flag makes the next selection open an empty keyboard
                        // rather than one filled with the stored key.
                        pass_flag = false;
                    }
                    else
                    {
                        // Any other status means the attempt is still running. The test reads
                        // m_DotCount before incrementing it, and the loop appends m_DotCount + 1
                        // pairs of " .". Starting from 0 after Connect, ticks show 2, 3, 4, 5 and
                        // 6 pairs. The counter then passes 4 at 5 and is reset to 0, so 1 pair
                        // shows before the cycle repeats.
                        if (m_DotCount++ > 4) m_DotCount = 0;
                        string result = m_Router;
                        int i = m_DotCount;
                        while (i-- >= 0)
                            result += " .";
                        DisplayMessage("Connecting to " + result, false);
                        lbl_con_stat.Text = "Connecting to " + result;
                    }
                }
            }
        }
        /// <summary>
        /// Disposes m_AutoConnect and puts a new instance in its place; timer1 and m_Step are left
        /// as they are.
        /// </summary>
        public void ntstatus()
        {
            if (m_AutoConnect != null)
                m_AutoConnect.Dispose();
            m_AutoConnect = new AutoConnect(60);
        }
        private void UpdateGui(bool bKeyboard)
        {
        }
        /// <summary>
        /// Select handling for the lstRouter entries. It strips the strength suffix to get
        /// m_Router, then either asks for a key or uses the stored one before calling Connect. A
        /// keyboard ExitValue of 0 closes this form, 1 stops here, and any other value carries on.
        /// Every path returns true.
        /// </summary>
        private bool DoSelectKeyDown()
        {
            if (lstRouter.Items.Count < 1)
            {
                return true;
            }
            if (lstRouter.Items[0].ToString() == "Please wait..." ||
                lstRouter.Items[0].ToString() == "No router found!")
            {
                return true;
            }
            m_Router = lstRouter.Items[lstRouter.SelectedIndex].ToString();
            if (m_Router.IndexOf(EXCELLENT) != -1)
            {
                m_Router = m_Router.Replace(EXCELLENT, "").Trim();
            }
            else if (m_Router.IndexOf(VERYGOOD) != -1)
            {
                m_Router = m_Router.Replace(VERYGOOD, "").Trim();
            }
            else if (m_Router.IndexOf(GOOD) != -1)
            {
                m_Router = m_Router.Replace(GOOD, "").Trim();
            }
            else if (m_Router.IndexOf(LOW) != -1)
            {
                m_Router = m_Router.Replace(LOW, "").Trim();
            }
            else if (m_Router.IndexOf(VERYLOW) != -1)
            {
                m_Router = m_Router.Replace(VERYLOW, "").Trim();
            }
            else if (m_Router.IndexOf(NOSIGNAL) != -1)
            {
                m_Router = m_Router.Replace(NOSIGNAL, "").Trim();
            }
            selected_router = m_Router;
            Utility.Log("Trying to connect to " + m_Router);
            // When m_AutoConnect does not report the name as keyed, an empty keyboard is shown
            // first. After it closes, Connect is called with oldpass as it stands, before the
            // stored key is read below.
            if (!m_AutoConnect.IsKeyed(m_Router))
            {
                Utility.Log("!m_AutoConnect.IsKeyed");
                UpdateGui(true);

                Keyboard_old keyboard = new Keyboard_old(this, string.Empty);
                keyboard.lblTitle.Text = "Enter Security Key for "+m_Router;
                BaseForm.set_frame_currentstate(BaseForm.WzdAppSettings_WifiKeyBoard);
                keyboard.ShowDialog();
                int retV = keyboard.ExitValue;
                keyboard.Dispose();
                UpdateGui(false);
                if (retV == 0)
                {
                    // The form is closed: only the power key's handling below may follow.
                    Close();
                    if (!pwrdown_frm2)
                        return true;
                }
                else if (retV == 1)
                {
                    return true;
                }
                wifiKeyboard = null;
                BaseForm.set_frame_currentstate(BaseForm.WzdAppSettings_Wifi);

                if (pwrdown_frm2 == true)
                {
                    objParent.SignHome_PowerOnOff();
                    objParent.Show();
                    BaseForm.set_frame_currentstate(BaseForm.WzdAppSettings_SignHome);
                    Close();
                    return true;
                }

                Connect(selected_router,oldpass);
                Utility.Log("Connecting to " + m_Router);
            }
            else
            {
                Utility.Log("selected router: " + m_Router);
                lstRouter.Enabled = false;
                listViewAP.Enabled = false;

            }
             // The stored key is read on every path that reaches here, including after the
             // not-keyed branch has already called Connect.
             oldpass = XmlSSettings.getEssid(m_Router);

            //try default routers
            if (oldpass != null && oldpass != "" && pass_flag)
            {
                UpdateGui(true);
                Keyboard_old keyboard = new Keyboard_old(this, oldpass);
                keyboard.lblTitle.Text = "Enter Security Key for "+m_Router;
                BaseForm.set_frame_currentstate(BaseForm.WzdAppSettings_WifiKeyBoard);
                keyboard.ShowDialog();
                int retV = keyboard.ExitValue;
                keyboard.Dispose();
                UpdateGui(false);
                if (retV == 0)
                {
                    // The form is closed: only the power key's handling below may follow.
                    Close();
                    if (!pwrdown_frm2)
                        return true;
                }
                else if (retV == 1)
                {
                    m_Step = 0;
                    if (m_AutoConnect != null)
                        m_AutoConnect.Dispose();
                    m_AutoConnect = new AutoConnect(60);
                    GetRouterInfo();

                    return true;
                }
                wifiKeyboard = null;
                BaseForm.set_frame_currentstate(BaseForm.WzdAppSettings_Wifi);

                if (pwrdown_frm2 == true)
                {
                    objParent.SignHome_PowerOnOff();
                    objParent.Show();
                    BaseForm.set_frame_currentstate(BaseForm.WzdAppSettings_SignHome);
                    Close();
                    return true;
                }

                m_Step = 1;
                lbl_con_stat.Visible = true;
                lstRouter.Focus();
                Connect(selected_router,oldpass);
                Utility.Log("Connecting to " + m_Router);
            }
            else if (lstRouter.Items.Count > 0)
            {
                // Without a usable stored key the keyboard opens empty. m_Step is set to 1 before
                // the dialog, and the cancel path sets it back to 0.
                UpdateGui(true);

                Keyboard_old keyboard = new Keyboard_old(this, string.Empty);
                BaseForm.set_frame_currentstate(BaseForm.WzdAppSettings_WifiKeyBoard);
                m_Step = 1;

                keyboard.lblTitle.Text = "Enter Security Key for "+m_Router;
                keyboard.ShowDialog();
                int retV = keyboard.ExitValue;
                keyboard.Close();
                keyboard.Dispose();
                UpdateGui(false);
                listViewAP.Enabled = true;
                if (retV == 0)
                {
                    // The form is closed: only the power key's handling below may follow.
                    Close();
                    if (!pwrdown_frm2)
                        return true;
                }
                else if (retV == 1)
                {
                    m_Step = 0;
                    {   
                    if (m_AutoConnect != null)
                        m_AutoConnect.Dispose();
                    m_AutoConnect = new AutoConnect(60);
                    GetRouterInfo();

                    return true;
                    }                    
                }
                wifiKeyboard = null;
                BaseForm.set_frame_currentstate(BaseForm.WzdAppSettings_Wifi);

                if (pwrdown_frm2 == true)
                {
                    objParent.SignHome_PowerOnOff();
                    objParent.Show();
                    BaseForm.set_frame_currentstate(BaseForm.WzdAppSettings_SignHome);
                    Close();
                    return true;
                }

                // back_state decides between a fresh scan and a connection attempt. The connection
                // attempt needs a non-empty oldpass and a selected router.
                if (back_state)
                {
                    m_Step = 0;
                    if (m_AutoConnect != null)
                        m_AutoConnect.Dispose();
                    m_AutoConnect = new AutoConnect(60);
                    GetRouterInfo();
                    
                }
                else
				{
                    lbl_con_stat.Visible = true;
                    if (oldpass != null && oldpass != "" && selected_router != null)
                    {
                        Connect(selected_router, oldpass);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Form-level key handling. Any key plays the key sound and stops the 60-second internet
        /// check. F23/F24 switch the home form's power and close this form, and F11/F15/F16 open
        /// the volume dialog. Back/Escape/F13 close back to the home form, Select goes through
        /// DoSelectKeyDown, and the arrow keys go to SwitchUI.
        /// </summary>
        public void WifiForm1_KeyDown(object sender, KeyEventArgs e)
        {
            // Implement touch sound here
            objParent.m_Sound.Play();
            // Once a key has been pressed on this form, lbl_internet is no longer refreshed.
            m_SlideShowLaunchTimer.Enabled = false;
            if ((e.KeyCode == Keys.F23)
                || (e.KeyCode == Keys.F24)
                )
            {
                // This branch has no return, but none of the tests below match F23 or F24, so
                // nothing else runs for these keys.
                objParent.SignHome_PowerOnOff();
                objParent.Show();
                BaseForm.set_frame_currentstate(BaseForm.WzdAppSettings_SignHome);
                Close();
            };
            if ((e.KeyCode == Keys.F16)
                || (e.KeyCode == Keys.F15)
                || (e.KeyCode == Keys.F11)
                )
            {
                // The volume dialog is modal; focus is taken back when it closes.
                Volume form = new Volume(objParent);
                form.ShowDialog();
                form.Dispose();
                this.Focus();
            }
            //Go back to main menu
            if ((e.KeyCode == Keys.Back)
                || (e.KeyCode == Keys.Escape)||(e.KeyCode == Keys.F13)
                )
            {
                // Close leads to WifiForm1_Closing, which recreates the home form's notifier and
                // shows that form.
                Utility.AppState = Utility.APP_STATE.MAIN;
                BaseForm.set_frame_currentstate(BaseForm.WzdAppSettings_SignHome);
                Close();
                return;
            }
            //Select button
            if (e.KeyCode == Keys.Select)
            {
                if (DoSelectKeyDown())
                    return;

                if (lstRouter.Items.Count < 1)
                {
                    return;
                }
                if (lstRouter.Items[0].ToString() == "Please wait..." ||
                    lstRouter.Items[0].ToString() == "No router found!")
                {
                    return;
                }
                m_Router = lstRouter.Items[lstRouter.SelectedIndex].ToString();
                if (m_Router.IndexOf(EXCELLENT) != -1)
                {
                    m_Router = m_Router.Replace(EXCELLENT, "").Trim();
                }
                else if (m_Router.IndexOf(VERYGOOD) != -1)
                {
                    m_Router = m_Router.Replace(VERYGOOD, "").Trim();
                }
                else if (m_Router.IndexOf(GOOD) != -1)
                {
                    m_Router = m_Router.Replace(GOOD, "").Trim();
                }
                else if (m_Router.IndexOf(LOW) != -1)
                {
                    m_Router = m_Router.Replace(LOW, "").Trim();
                }
                else if (m_Router.IndexOf(VERYLOW) != -1)
                {
                    m_Router = m_Router.Replace(VERYLOW, "").Trim();
                }
                else if (m_Router.IndexOf(NOSIGNAL) != -1)
                {
                    m_Router = m_Router.Replace(NOSIGNAL, "").Trim();
                }
                selected_router = m_Router;
                Utility.Log("Trying to connect to " + m_Router);
                oldpass = XmlSSettings.getEssid(m_Router);

                if (lstRouter.Items.Count > 0)
                {
                    Keyboard keyboard = new Keyboard(this, m_Router, oldpass);
                    BaseForm.set_frame_currentstate(BaseForm.WzdAppSettings_WifiKeyBoard);
                    m_Step = 1;
                    this.Hide();
                    keyboard.ShowDialog();
                    this.Show();
                    int retV = keyboard.ExitValue;
                    keyboard.Dispose();
                    wifiKeyboard = null;
                    BaseForm.set_frame_currentstate(BaseForm.WzdAppSettings_Wifi);

                    if (pwrdown_frm2 == true)
                    {
                        objParent.SignHome_PowerOnOff();
                        objParent.Show();
                        BaseForm.set_frame_currentstate(BaseForm.WzdAppSettings_SignHome);
                        Close();
                        return;
                    }
                    if (retV == 1)
                    {
                        m_Step = 0;
                        if (m_AutoConnect != null)
                            m_AutoConnect.Dispose();
                        m_AutoConnect = new AutoConnect(60);
                        GetRouterInfo();

                        return;
                    }
                    else
                    {
                        lbl_con_stat.Visible = true;
                        if (oldpass != null && oldpass != "" && selected_router != null)
                        {
                            Connect(selected_router, oldpass);
                        }
                    }
                }
            }
            else if (e.KeyCode == Keys.Down)
            {
                SwitchUI(KeyAction.DOWN);
            }
            else if (e.KeyCode == Keys.Left)
            {
                SwitchUI(KeyAction.LEFT);
            }
            else if (e.KeyCode == Keys.Right)
            {
                SwitchUI(KeyAction.RIGHT);
            }
            else if (e.KeyCode == Keys.Up)
            {
                SwitchUI(KeyAction.UP);
            }
        }

        /// <summary>
        /// Hands the name and key to m_AutoConnect, restarts polling, blanks the detail labels and
        /// restarts the connecting dots. The listViewAP callers set m_Step to 1 beforehand so the
        /// ticks are read as a connection attempt; with m_Step at 0 they would be read as a scan.
        /// </summary>
        public void Connect(string router, string key)
        {
            m_AutoConnect.SecurityKey = key;
            m_AutoConnect.SSID = router;
            timer1.Enabled = true;
            reser_wifi_nw_info();
            m_DotCount = 0;
        }
        /// <summary>
        /// Keys pressed in lstRouter get the form's handling.
        /// </summary>
        private void lstRouter_KeyDown(object sender, KeyEventArgs e)
        {
            WifiForm1_KeyDown(sender, e);
        }
        /// <summary>
        /// Focus that reaches the form is passed on to lstRouter.
        /// </summary>
        private void WifiForm1_GotFocus(object sender, EventArgs e)
        {
            lstRouter.Focus();
        }
        /// <summary>
        /// Losing focus closes desktop dialog boxes, as each tick of timer1 also does.
        /// </summary>
        private void WifiForm1_LostFocus(object sender, EventArgs e)
        {
            Utility.CloseDesktopDialogBoxes();
        }
        /// <summary>
        /// Runs every 60 seconds from the time the form is built until a key is pressed, since both
        /// key handlers disable this timer. It shows the result of Utility.TestInternetConnection.
        /// Update repaints the label at once rather than waiting for the next paint message.
        /// </summary>
        private void SlideShowLaunchTimer_Tick(object sender, EventArgs e)
        {
            //update connection status
            if (Utility.TestInternetConnection())
            {
                lbl_internet.Text = "Connected";
                lbl_internet.Update();
            }
            else
            {
                lbl_internet.Text = "Not Connected";
                lbl_internet.Update();
            }
        }
        //listview wifi////////////////////////
        private void CreateHeadersAndFillListView()
        {
            // Create the headers and add them to the ListView control.
            ColumnHeader header = new ColumnHeader();
            // Columns are added in the order PaintListView fills each row: the item text, then two
            // subitems. The width of 50 is raised to 100 on each fill.
            header.Text = "Name";
            header.Width = 50;
            listViewAP.Columns.Add(header);

            header = new ColumnHeader();
            header.Text = "Security";
            listViewAP.Columns.Add(header);

            header = new ColumnHeader();
            header.Text = "Signal Strength";
            listViewAP.Columns.Add(header);
        }
        /// <summary>
        /// Fills listViewAP with four fixed names, each shown with "PSK" and "Good", in the same
        /// layout PaintListView uses. Any exception is ignored and the view still switches to
        /// Details.
        /// </summary>
        private void PaintListViewTesting()
        {
            try
            {
                listViewAP.Items.Clear();
                listViewAP.BeginUpdate();
                listViewAP.Columns[0].Width = 100;
                ListViewItem lvi;
                ListViewItem.ListViewSubItem lvsi;

                String[] myArray = new String[4] { "zoom", "Zoom2", "TestNet", "HomeNet" };
                for (int i = 0; i < myArray.Length ; i++)
                {
                    lvi = new ListViewItem();
                    lvi.Text = myArray[i];
                    lvi.ImageIndex = 1;

                    lvsi = new ListViewItem.ListViewSubItem();
                    lvsi.Text = "PSK";
                    lvi.SubItems.Add(lvsi);

                    lvsi = new ListViewItem.ListViewSubItem();
                    lvsi.Text = "Good";
                    lvi.SubItems.Add(lvsi);

                    listViewAP.Items.Add(lvi);
                }
                listViewAP.EndUpdate();
            }
            catch ( Exception)
            {
            }
            listViewAP.View = View.Details;
        }

        /// <summary>
        /// Fills listViewAP with one row per access point: the name, GetAuthenticationString's text
        /// and the name of the strength value. Unlike InitializeAPList, it does not skip empty
        /// names. The first row is selected, which DoSelectKeyDownListView relies on when it reads
        /// SelectedIndices[0]. The view changes from List to Details outside the try, so it changes
        /// even when the fill fails.
        /// </summary>
        private void PaintListView(AccessPointCollection oList)
        {
            try
            {
                listViewAP.Items.Clear();
                listViewAP.BeginUpdate();
                listViewAP.Columns[0].Width = 100;
                ListViewItem lvi;
                ListViewItem.ListViewSubItem lvsi;
                int loopcount = 0;

                foreach (AccessPoint ap in oList)
                {
                    lvi = new ListViewItem();
                    lvi.Text = ap.Name;
                    lvi.ImageIndex = 1;

                    lvsi = new ListViewItem.ListViewSubItem();
                    lvsi.Text = GetAuthenticationString(ap);
                    lvi.SubItems.Add(lvsi);

                    lvsi = new ListViewItem.ListViewSubItem();
                    lvsi.Text = ap.SignalStrength.Strength.ToString();
                    lvi.SubItems.Add(lvsi);

                    listViewAP.Items.Add(lvi);
                    if (loopcount == 0)
                    {
                        lvi.Selected = true;
                    }
                    loopcount = loopcount + 1;
                }
                listViewAP.EndUpdate();
            }
            catch (Exception ex)
            {
                Utility.Log("Error: "+ex.Message) ;
            }
            listViewAP.View = View.Details;
        }
        /// <summary>
        /// Asks the adapter to add the access point's network as an open, WEP-disabled setting with
        /// no key and 802.1X off. It returns false for a null adapter or access point, or when the
        /// call throws (the message is logged); otherwise it returns the adapter call's own result.
        /// </summary>
        public bool SetWirelessWithNoKey(AccessPoint ap, Adapter adapter)
        {
            if (adapter == null)
                return false;

            if (ap == null)
            {
                Utility.Log("Can't find access point");
                return false;
            }
            try
            {
                //Wireless Settings
                byte[] strKey = null;
                EAPParameters eapP = new EAPParameters();
                // Only Infrastructure mode gives true; any other mode is passed as false.
                bool isInfrastructure = (ap.InfrastructureMode == InfrastructureMode.Infrastructure);

                eapP.AuthData = IntPtr.Zero;
                eapP.AuthDataLen = 0;
                eapP.EapType = EAPType.TLS;
                eapP.Enable8021x = false;
                eapP.EapFlags = EAPFlags.Enabled;

                if( adapter.SetWirelessSettingsAddEx(ap.Name, isInfrastructure, strKey, 1,
                  AuthenticationMode.Open, WEPStatus.WEPDisabled,
                  eapP))
                {
                    return true;
                }
                return false;

            }
            catch (Exception ex)
            {
                Utility.Log("Exception SetWirelessWithNoKey " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Select handling for listViewAP, returning false only for an empty list. A network that
        /// m_AutoConnect does not report as keyed is connected at once with an empty key and no
        /// keyboard. Otherwise the keyboard opens, filled with the stored key when there is one and
        /// pass_flag allows it, or else empty. ExitValue 0 closes the form, 1 starts a fresh scan,
        /// and other values go on to connect.
        /// </summary>
        private bool DoSelectKeyDownListView()
        {
            if (listViewAP.Items.Count < 1)
            {
                return false;
            }
            // Needs a selected row; PaintListView selects the first row when it fills the list.
            // The item text is the bare network name, so no suffix has to be stripped here.
            m_Router = listViewAP.Items[listViewAP.SelectedIndices[0]].Text;
            selected_router = m_Router;
            Utility.Log("Trying to connect to " + m_Router);
            if (!m_AutoConnect.IsKeyed(m_Router))
            {
                Utility.Log("!m_AutoConnect.IsKeyed");
                UpdateGui(true);
                m_Step = 1;
                lbl_con_stat.Visible = true;
                Connect(selected_router, string.Empty);
                Utility.Log("Connecting to " + m_Router);
                return true;
            }
            else
            {
                Utility.Log("selected router: " + m_Router);
            }

            //try default routers
            oldpass = XmlSSettings.getEssid(m_Router);
            if (oldpass != null && oldpass != "" && pass_flag)
            {

                UpdateGui(true);

                Keyboard_old keyboard = new Keyboard_old(this, oldpass);
                keyboard.lblTitle.Text = "Enter Security Key for "+m_Router;
                BaseForm.set_frame_currentstate(BaseForm.WzdAppSettings_WifiKeyBoard);
                keyboard.ShowDialog();
                int retV = keyboard.ExitValue;
                keyboard.Dispose();
                UpdateGui(false);
                if (retV == 0)
                {
                    // The form is closed: only the power key's handling below may follow.
                    Close();
                    if (!pwrdown_frm2)
                        return true;
                }
                else if (retV == 1)
                {
                    m_Step = 0;
                    if (m_AutoConnect != null)
                        m_AutoConnect.Dispose();
                    m_AutoConnect = new AutoConnect(60);
                    GetRouterInfo();
                    return true;
                }
                wifiKeyboard = null;
                BaseForm.set_frame_currentstate(BaseForm.WzdAppSettings_Wifi);

                if (pwrdown_frm2 == true)
                {
                    objParent.SignHome_PowerOnOff();
                    objParent.Show();
                    BaseForm.set_frame_currentstate(BaseForm.WzdAppSettings_SignHome);
                    Close();
                    return true;
                }

                m_Step = 1;
                lbl_con_stat.Visible = true;
                Connect(selected_router, oldpass);
                Utility.Log("Connecting to " + m_Router);
            }
            else if (listViewAP.Items.Count > 0)
            {
                UpdateGui(true);
                Keyboard_old keyboard = new Keyboard_old(this, string.Empty);
                BaseForm.set_frame_currentstate(BaseForm.WzdAppSettings_WifiKeyBoard);
                m_Step = 1;

                keyboard.lblTitle.Text = "Enter Security Key for "+m_Router;
                keyboard.ShowDialog();
                int retV = keyboard.ExitValue;
                keyboard.Close();
                keyboard.Dispose();
                UpdateGui(false);
                if (retV == 0)
                {
                    // The form is closed: only the power key's handling below may follow.
                    Close();
                    if (!pwrdown_frm2)
                        return true;
                }
                else if (retV == 1)
                {
                    m_Step = 0;
                    if (m_AutoConnect != null)
                        m_AutoConnect.Dispose();
                    m_AutoConnect = new AutoConnect(60);
                    GetRouterInfo();

                    return true;
                }
                wifiKeyboard = null;
                BaseForm.set_frame_currentstate(BaseForm.WzdAppSettings_Wifi);

                if (pwrdown_frm2 == true)
                {
                    objParent.SignHome_PowerOnOff();
                    objParent.Show();
                    BaseForm.set_frame_currentstate(BaseForm.WzdAppSettings_SignHome);
                    Close();
                    return true;
                }
                // With back_state false, a connection starts only when oldpass, read as the field
                // stands after the dialog, is non-empty.
                if (back_state)
                {
                    m_Step = 0;
                    if (m_AutoConnect != null)
                        m_AutoConnect.Dispose();
                    m_AutoConnect = new AutoConnect(60);
                    GetRouterInfo();
                }
                else
				{
                    lbl_con_stat.Visible = true;
                    if (oldpass != null && oldpass != "" && selected_router != null)
                    {
                        Connect(selected_router, oldpass);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// listViewAP's key handling, close to WifiForm1_KeyDown. It returns true once the power,
        /// volume or back keys are handled, takes Return as well as Select, and returns false after
        /// a selection or for any other key. Arrow keys are not handled here.
        /// </summary>
        private bool DoListViewKeyDown(Object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Implement touch sound here
            objParent.m_Sound.Play();
            m_SlideShowLaunchTimer.Enabled = false;
            if ((e.KeyCode == Keys.F23)
                || (e.KeyCode == Keys.F24)
                )
            {
                objParent.SignHome_PowerOnOff();
                objParent.Show();
                BaseForm.set_frame_currentstate(BaseForm.WzdAppSettings_SignHome);
                Close();
                return true;
            };
            if ((e.KeyCode == Keys.F16)
                || (e.KeyCode == Keys.F15)
                || (e.KeyCode == Keys.F11)
                )
            {
                Volume form = new Volume(objParent);
                form.ShowDialog();
                form.Dispose();
                this.Focus();
                return true;
            }
            //Go back to main menu
            if ((e.KeyCode == Keys.Back)
                || (e.KeyCode == System.Windows.Forms.Keys.Escape)||(e.KeyCode == Keys.F13)
                )
            {
                Utility.AppState = Utility.APP_STATE.MAIN;
                BaseForm.set_frame_currentstate(BaseForm.WzdAppSettings_SignHome);
                Close();
                return true;
            }
            //Select button
            if (e.KeyCode == Keys.Select || e.KeyCode == Keys.Return)
            {
                DoSelectKeyDownListView();
            }
            return false;
        }
        /// <summary>
        /// Logs the key and passes it to DoListViewKeyDown.
        /// </summary>
        private void listViewAP_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.Log("listViewAp_KeyDown");
            DoListViewKeyDown(sender, e);
        }
    }
}
