using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaNix
{
    /// <summary>
    /// Power schedule screen of the settings menu: schedule on or off, and the hour and minute the
    /// frame goes to sleep and wakes up. Left/Right change the focused value, Select/Return/Pause
    /// on Save hands the schedule to SignHome's PowerManage, writes it to the settings and
    /// restarts or stops the power timer.
    /// </summary>
    public class PowerManager : Form
    {
        private const int STATUS_INDEX = 0;
        private const int SLEEP_HOUR_INDEX = 1;
        private const int SLEEP_MINUTE_INDEX = 2;
        private const int WAKE_HOUR_INDEX = 3;
        private const int WAKE_MINUTE_INDEX = 4;
        private const int SAVE_INDEX = 5;
        private const int BACK_INDEX = 6;

        private SignHome objSignHome;
        private Button[] m_Items;

        private bool m_PowerStatus;
        private TimeSpan m_SleepTime;
        private TimeSpan m_WakeTime;

        public PowerManager(SignHome obj)
        {
            objSignHome = obj;
            PowerManage oPowerManage = objSignHome.GetPowerManage();
            m_PowerStatus = oPowerManage.GetPowerStatus();
            m_SleepTime = oPowerManage.GetSleepTime();
            m_WakeTime = oPowerManage.GetWakeTime();

            InitializeComponent();
            RefreshItems();
        }

        /// <summary>
        /// Closes the screen; the power scheduler calls it before the frame sleeps.
        /// </summary>
        public void CloseDialog()
        {
            this.Close();
        }

        private void RefreshItems()
        {
            m_Items[STATUS_INDEX].Text = "Power Schedule: " + (m_PowerStatus ? "On" : "Off");
            m_Items[SLEEP_HOUR_INDEX].Text = "Sleep Hour: " + m_SleepTime.Hours.ToString("00");
            m_Items[SLEEP_MINUTE_INDEX].Text = "Sleep Minute: " + m_SleepTime.Minutes.ToString("00");
            m_Items[WAKE_HOUR_INDEX].Text = "Wake Hour: " + m_WakeTime.Hours.ToString("00");
            m_Items[WAKE_MINUTE_INDEX].Text = "Wake Minute: " + m_WakeTime.Minutes.ToString("00");
        }

        /// <summary>
        /// Adds step hours or minutes to a time of day, wrapping within the hour and the day; the
        /// seconds are dropped.
        /// </summary>
        private static TimeSpan Step(TimeSpan time, bool hours, int step)
        {
            int h = time.Hours;
            int m = time.Minutes;
            if (hours)
            {
                h = (h + step + 24) % 24;
            }
            else
            {
                m = (m + step + 60) % 60;
            }
            return new TimeSpan(h, m, 0);
        }

        private void Save()
        {
            PowerManage oPowerManage = objSignHome.GetPowerManage();
            oPowerManage.SetPowerStatus(m_PowerStatus);
            oPowerManage.SetSleepTime(m_SleepTime);
            oPowerManage.SetWakeTime(m_WakeTime);
            objSignHome.ReadandWriteToSettingsValdeVel();
            objSignHome.SetPowerTimer(m_PowerStatus);
        }

        private void Item_KeyDown(object sender, KeyEventArgs e)
        {
            if (SettingsSelectForm.DoScreenKey(this, objSignHome, m_Items, sender, e.KeyCode))
            {
                return;
            }

            int index = Array.IndexOf(m_Items, sender);
            int step = 0;
            switch (e.KeyCode)
            {
                case Keys.Left:
                    step = -1;
                    break;
                case Keys.Right:
                    step = 1;
                    break;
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
                    else if (index == STATUS_INDEX)
                    {
                        m_PowerStatus = !m_PowerStatus;
                        RefreshItems();
                    }
                    return;
                default:
                    return;
            }

            switch (index)
            {
                case STATUS_INDEX:
                    m_PowerStatus = !m_PowerStatus;
                    break;
                case SLEEP_HOUR_INDEX:
                    m_SleepTime = Step(m_SleepTime, true, step);
                    break;
                case SLEEP_MINUTE_INDEX:
                    m_SleepTime = Step(m_SleepTime, false, step);
                    break;
                case WAKE_HOUR_INDEX:
                    m_WakeTime = Step(m_WakeTime, true, step);
                    break;
                case WAKE_MINUTE_INDEX:
                    m_WakeTime = Step(m_WakeTime, false, step);
                    break;
            }
            RefreshItems();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // The values first, their text set by RefreshItems, then Save and Back.
            string[] items = { "", "", "", "", "", "Save", "Back" };
            m_Items = SettingsSelectForm.SetUpScreen(this, "Power Schedule", items, 70, 350, new KeyEventHandler(this.Item_KeyDown));
            this.ResumeLayout(false);
        }
    }
}
