/*
 * The power schedule SignHome keeps: whether the frame sleeps and wakes by itself, and the
 * times of day it goes to sleep and wakes up.
 */
using System;

namespace FenvaNix
{
    public class PowerManage
    {
        private SignHome m_SignHome;
        private bool m_PowerStatus = true;
        private TimeSpan m_SleepTime;
        private TimeSpan m_WakeTime;

        public PowerManage(SignHome objSignHome)
        {
            m_SignHome = objSignHome;
        }

        /// <summary>
        /// True when the schedule is on.
        /// </summary>
        public bool GetPowerStatus()
        {
            return m_PowerStatus;
        }

        public void SetPowerStatus(bool status)
        {
            m_PowerStatus = status;
        }

        public TimeSpan GetSleepTime()
        {
            return m_SleepTime;
        }

        public void SetSleepTime(TimeSpan time)
        {
            m_SleepTime = time;
        }

        public TimeSpan GetWakeTime()
        {
            return m_WakeTime;
        }

        public void SetWakeTime(TimeSpan time)
        {
            m_WakeTime = time;
        }
    }
}
