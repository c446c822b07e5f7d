// Stand-in for OpenNETCF.WindowsCE.DateTimeHelper, TimeZoneInformation and TimeZoneState: the
// time zone comes from the machine's; setting the clock never touches the machine's clock, it
// keeps the difference to it for this process instead.
using System;

namespace OpenNETCF.WindowsCE
{
    public enum TimeZoneState
    {
        STANDARD = 1,
        DAYLIGHT = 2,
    }

    /// <summary>Win32 TIME_ZONE_INFORMATION biases, in minutes: UTC = local time + bias.</summary>
    public class TimeZoneInformation
    {
        public int Bias;
        public int StandardBias;
        public int DaylightBias;
    }

    public sealed class DateTimeHelper
    {
        // What the frame's clock was set ahead of the machine's.
        private static TimeSpan s_offset = TimeSpan.Zero;

        private DateTimeHelper() { }

        /// <summary>The frame's clock in UTC.</summary>
        public static DateTime SystemTime
        {
            get { return DateTime.UtcNow + s_offset; }
            set { s_offset = value - DateTime.UtcNow; }
        }

        /// <summary>The frame's clock in local time.</summary>
        public static DateTime LocalTime
        {
            get { return DateTime.Now + s_offset; }
            set { s_offset = value - DateTime.Now; }
        }

        public static TimeZoneState GetTimeZoneInformation(ref TimeZoneInformation tzi)
        {
            TimeZoneInfo zone = TimeZoneInfo.Local;
            tzi.Bias = -(int)zone.BaseUtcOffset.TotalMinutes;
            tzi.StandardBias = 0;
            tzi.DaylightBias = 0;
            DateTime now = DateTime.Now;
            // The daylight bias is the clock's shift in this year's summer months.
            for (int month = 1; month <= 12; month++)
            {
                TimeSpan shift = zone.GetUtcOffset(new DateTime(now.Year, month, 15)) - zone.BaseUtcOffset;
                tzi.DaylightBias = Math.Min(tzi.DaylightBias, -(int)shift.TotalMinutes);
            }
            return zone.IsDaylightSavingTime(now) ? TimeZoneState.DAYLIGHT : TimeZoneState.STANDARD;
        }
    }
}
