/*
 * Shows today's date and the time, and edits three values: the time zone, daylight saving, and
 * automatic time update. The constructor reads them from the AppSettings section and then fills in
 * the button texts. Each key goes first to SettingsSelectForm.DoScreenKey; only the keys it leaves
 * are handled here. Edits stay in the three fields until Save writes them, sets Utility.Daylight
 * and resets the power timer. Back closes the screen and drops the edits.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaNix
{
    /// <summary>
    /// Calendar and time screen of the settings menu: shows today's date and the time, and edits
    /// the time zone, daylight saving and whether the clock is set from the time server when a
    /// channel starts. Left/Right change the focused value; Save writes them to the settings,
    /// sets the clock's daylight saving flag and refreshes the power timer.
    /// </summary>
    public class CalenderandTimer : Form
    {
        /// <summary>
        /// Positions in m_Items. They match the order of the items array built in
        /// InitializeComponent.
        /// </summary>
        private const int TIMEZONE_INDEX = 0;
        private const int DAYLIGHT_INDEX = 1;
        private const int AUTOUPDATE_INDEX = 2;
        private const int SAVE_INDEX = 3;
        private const int BACK_INDEX = 4;

        private SignHome objSignHome;
        private Label lblClock;
        private Button[] m_Items;
        private Timer m_ClockTimer;

        private string m_TimeZone;
        private bool m_Daylight;
        private bool m_AutoUpdate;

        public CalenderandTimer(SignHome obj)
        {
            objSignHome = obj;
            m_TimeZone = XmlSSettings.readSetting("AppSettings", BaseForm.WzdAppSettings_TimeZone);
            if (string.IsNullOrEmpty(m_TimeZone))
            {
                // With no saved zone, ZoneName(0) gives "GMT+00:00", because 0 is not negative and
                // prints as "00".
                m_TimeZone = ZoneName(0);
            }
            // Both are "true" in a new settings file and are read in any letter case.
            m_Daylight = "true".Equals(XmlSSettings.readSetting("AppSettings", BaseForm.WzdAppSettings_DaylighttimeSaving), StringComparison.OrdinalIgnoreCase);
            m_AutoUpdate = "true".Equals(XmlSSettings.readSetting("AppSettings", BaseForm.WzdAppSettings_AutoUpdationTime), StringComparison.OrdinalIgnoreCase);

            InitializeComponent();
            // This must follow InitializeComponent, which is what creates m_Items.
            RefreshItems();
        }

        /// <summary>
        /// Closes the screen; the power scheduler calls it before the frame sleeps.
        /// </summary>
        public void CloseDialog()
        {
            this.Close();
        }

        /// <summary>
        /// The zones are whole-hour offsets from GMT, from GMT-12:00 to GMT+13:00.
        /// </summary>
        private static string ZoneName(int offset)
        {
            // For example, -5 gives "GMT-05:00" and 13 gives "GMT+13:00".
            return "GMT" + (offset < 0 ? "-" : "+") + Math.Abs(offset).ToString("00") + ":00";
        }

        private void StepTimeZone(int step)
        {
            // This scans all 26 names for the current one. A saved name that is not among them
            // leaves offset at 0, so the first step gives GMT-01:00 or GMT+01:00.
            int offset = 0;
            for (int i = -12; i <= 13; i++)
            {
                if (ZoneName(i) == m_TimeZone)
                {
                    offset = i;
                }
            }
            // The range wraps at both ends. Right from GMT+13:00 gives 14, which becomes -12
            // (GMT-12:00). Left from GMT-12:00 gives -13, which becomes 13.
            offset += step;
            if (offset < -12)
            {
                offset = 13;
            }
            else if (offset > 13)
            {
                offset = -12;
            }
            m_TimeZone = ZoneName(offset);
        }

        private void RefreshItems()
        {
            m_Items[TIMEZONE_INDEX].Text = "Time Zone: " + m_TimeZone;
            m_Items[DAYLIGHT_INDEX].Text = "Daylight Saving: " + (m_Daylight ? "Yes" : "No");
            m_Items[AUTOUPDATE_INDEX].Text = "Auto Update Time: " + (m_AutoUpdate ? "Yes" : "No");
        }

        private void Save()
        {
            XmlSSettings.updateSetting("AppSettings", BaseForm.WzdAppSettings_TimeZone, m_TimeZone);
            XmlSSettings.updateSetting("AppSettings", BaseForm.WzdAppSettings_DaylighttimeSaving, m_Daylight ? "true" : "false");
            XmlSSettings.updateSetting("AppSettings", BaseForm.WzdAppSettings_AutoUpdationTime, m_AutoUpdate ? "true" : "false");
            Utility.Daylight = m_Daylight;
            // SetPowerTimer is called again with the current power status after the settings are
            // written.
            objSignHome.SetPowerTimer(objSignHome.GetPowerManage().GetPowerStatus());
        }

        private void Item_KeyDown(object sender, KeyEventArgs e)
        {
            // When DoScreenKey returns true it has already handled the key, and nothing more is
            // done here.
            if (SettingsSelectForm.DoScreenKey(this, objSignHome, m_Items, sender, e.KeyCode))
            {
                return;
            }

            // The result is -1 if the sender is not one of the items, and then no branch below
            // matches.
            int index = Array.IndexOf(m_Items, sender);
            switch (e.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                    if (index == TIMEZONE_INDEX)
                    {
                        StepTimeZone(e.KeyCode == Keys.Left ? -1 : 1);
                    }
                    else if (index == DAYLIGHT_INDEX)
                    {
                        m_Daylight = !m_Daylight;
                    }
                    else if (index == AUTOUPDATE_INDEX)
                    {
                        m_AutoUpdate = !m_AutoUpdate;
                    }
                    RefreshItems();
                    break;
                // Enter on the two yes/no items toggles them, the same as Left/Right. On the time
                // zone item it does nothing.
                case Keys.Return:
                case Keys.Select:
                case Keys.Pause:
                    if (index == SAVE_INDEX)
                    {
                        Save();
                        this.Close();
                    }
                    else if (index == BACK_INDEX)
                    {
                        this.Close();
                    }
                    else if (index == DAYLIGHT_INDEX)
                    {
                        m_Daylight = !m_Daylight;
                        RefreshItems();
                    }
                    else if (index == AUTOUPDATE_INDEX)
                    {
                        m_AutoUpdate = !m_AutoUpdate;
                        RefreshItems();
                    }
                    break;
            }
        }

        private void m_ClockTimer_Tick(object sender, EventArgs e)
        {
            // InitializeComponent also calls this once with null arguments, so the label shows the
            // time before the first one-second tick.
            lblClock.Text = DateTime.Now.ToLongDateString() + "   " + DateTime.Now.ToLongTimeString();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer belongs to no components container, so it has to be disposed here.
                m_ClockTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblClock = new Label();
            this.m_ClockTimer = new Timer();
            this.SuspendLayout();
            // 
            // lblClock
            // 
            this.lblClock.Font = new Font("Tahoma", 14F, FontStyle.Bold);
            this.lblClock.ForeColor = Color.White;
            this.lblClock.Location = new Point(60, 70);
            this.lblClock.Name = "lblClock";
            this.lblClock.Size = new Size(600, 30);
            this.Controls.Add(this.lblClock);
            // 
            // m_ClockTimer, the clock label once a second
            // 
            this.m_ClockTimer.Interval = 1000;
            this.m_ClockTimer.Tick += new EventHandler(this.m_ClockTimer_Tick);
            this.m_ClockTimer.Enabled = true;
            m_ClockTimer_Tick(null, null);
            // The values first, their text set by RefreshItems, then Save and Back.
            string[] items = { "", "", "", "Save", "Back" };
            m_Items = SettingsSelectForm.SetUpScreen(this, "Calendar and Time", items, 120, 400, new KeyEventHandler(this.Item_KeyDown));
            this.ResumeLayout(false);
        }
    }
}
