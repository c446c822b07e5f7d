// Stand-in for Microsoft.WindowsCE.Forms.LogFont, LogFontQuality and LogFontWeight: a Win32
// LOGFONT in its native layout, as System.Drawing.Font.FromLogFont takes it.
using System.Runtime.InteropServices;

namespace Microsoft.WindowsCE.Forms
{
    public enum LogFontWeight
    {
        Bold = 700,
    }

    public enum LogFontQuality : byte
    {
        AntiAliased = 4,
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class LogFont
    {
        /// <summary>Character height in pixels.</summary>
        public int Height;
        private int m_width;
        private int m_escapement;
        private int m_orientation;
        public LogFontWeight Weight;
        public byte Italic;
        public byte Underline;
        public byte StrikeOut;
        private byte m_charSet;
        private byte m_outPrecision;
        private byte m_clipPrecision;
        public LogFontQuality Quality;
        private byte m_pitchAndFamily;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string FaceName;
    }
}
