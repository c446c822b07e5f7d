// Stand-in for OpenNETCF.WindowsCE.SystemTime: the Win32 SYSTEMTIME (fields as shorts), made from
// and turned back into a DateTime.
using System;

namespace OpenNETCF.WindowsCE
{
    public class SystemTime
    {
        private short m_year;
        private short m_month;
        private short m_day;
        private short m_milliseconds;

        public short Hour;
        public short Minute;
        public short Second;

        public static SystemTime FromDateTime(DateTime dt)
        {
            SystemTime st = new SystemTime();
            st.m_year = (short)dt.Year;
            st.m_month = (short)dt.Month;
            st.m_day = (short)dt.Day;
            st.Hour = (short)dt.Hour;
            st.Minute = (short)dt.Minute;
            st.Second = (short)dt.Second;
            st.m_milliseconds = (short)dt.Millisecond;
            return st;
        }

        public DateTime ToDateTime()
        {
            return new DateTime(m_year, m_month, m_day, Hour, Minute, Second, m_milliseconds);
        }
    }
}
