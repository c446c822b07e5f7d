/*
 * The frame's own activity log. SignHome switches it on or off and picks the file number from
 * the LoggingStatus and LoggingFileNumber settings, and saves them back; while it is on,
 * logPrintf appends a time-stamped line to log<number>.txt on the user disk.
 */
using System;
using System.IO;

namespace FenvaNix
{
    public class Logging
    {
        private SignHome m_SignHome;
        private bool m_LoggingStatus = false;
        private int m_LogFileNumber = 0;

        public Logging(SignHome objSignHome)
        {
            m_SignHome = objSignHome;
        }

        public void SetLoggingStatus(bool status)
        {
            m_LoggingStatus = status;
        }

        public bool GetLoggingStatus()
        {
            return m_LoggingStatus;
        }

        public void SetLogFileNumber(int number)
        {
            m_LogFileNumber = number;
        }

        public int GetLogFileNumber()
        {
            return m_LogFileNumber;
        }

        /// <summary>
        /// The file the log lines go to.
        /// </summary>
        private string LogFile
        {
            get
            {
                return BaseForm.WzdUserDiskPath + "log" + m_LogFileNumber.ToString() + ".txt";
            }
        }

        public void logPrintf(string message)
        {
            if (!m_LoggingStatus)
                return;
            try
            {
                lock (this)
                {
                    using (StreamWriter sw = File.AppendText(LogFile))
                    {
                        sw.WriteLine(DateTime.Now.ToString() + " " + message);
                    }
                }
            }
            catch (Exception e)
            {
                Utility.Log(e.Message);
            }
        }
    }
}
