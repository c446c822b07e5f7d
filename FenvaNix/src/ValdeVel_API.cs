/*
 * Shared player settings and helper-process launching. SMILBase keeps the video zone and slide
 * rectangle in static fields, so every instance and the static SlideRectangle share them; the
 * instance SetSlideRectangle derives the rectangle from the zone and this instance's screen size,
 * while the static overload sets it directly. SMILProcess starts programs through CreateProcess,
 * either waiting for them or returning at once, and closes the handles in both cases.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;

namespace FenvaNix
{
    public class SMILBase
    {
        public enum ScreenZoneType
        {
            VIDEO_LEFT = 0,
            VIDEO_RIGHT,
            VIDEO_TOP,
            VIDEO_BOTTOM,
            VIDEO_NONE
        };
        public const int VIDEO_SUCCESS = 0;
        public const int VIDEO_ERROR = -1;
        public const int MENU_BUTTON = 1;
        public const int CLOCK_BUTTON = 2;
        public const int BACK_BUTTON = 3;
        public const int POWER_BUTTON = 4;
        public const int RIGHT_BUTTON = 5;
        public const int LEFT_BUTTON = 6;
		/// <summary>
		/// Exit code GetExitCodeProcess reports while a process still runs.
		/// </summary>
		public const int STILL_ACTIVE = 259;
		public const string WzdVideoPlayerClassName = "EVRALIXVideoPlayer";
		public const string WzdBinPath = "\\NAND_Disk\\Bin\\";
		public static string WzdDSIMIPSVideoPlayer = "EVRALIXVideoPlayer_n.exe";
		public static string WzdDSIPXAVideoPlayer = "\\NAND_Disk\\Bin\\sample_ce3.exe";
		public static string WzdResetFile = "Reset.txt";
		public static string WzdActivePath = @"\NAND_Disk\Active\";
        /// <summary>
        /// Per instance, unlike the zone and rectangle; set these before calling
        /// SetSlideRectangle().
        /// </summary>
        public int m_ScreenWidth = 800;
        public int m_ScreenHeight = 600;

        /// <summary>
        /// Static, so any SetSlideRectangle call overwrites what every caller reads.
        /// </summary>
        static Rectangle m_SlideRectangle;
        static SMILBase.ScreenZoneType m_ScreenZone = SMILBase.ScreenZoneType.VIDEO_NONE;

        public void Dispose()
        {
        }
       
        public static void Log(string sLog)
        {
        }

        /// <summary>
        /// Instance property over a static field: setting it on one instance changes it for all.
        /// </summary>
        public SMILBase.ScreenZoneType ScreenZone
        {
            get
            {
                return m_ScreenZone;
            }

            set
            {
                m_ScreenZone = value;
            }
        }

        public static void SetSlideRectangle(int x, int y, int w, int h)
        {
            m_SlideRectangle.X = x;
            m_SlideRectangle.Y = y;
            m_SlideRectangle.Width = w;
            m_SlideRectangle.Height = h;
        }

        /// <summary>
        /// Call after ScreenZone and the screen size are set, since nothing recomputes the
        /// rectangle. On 800x600, VIDEO_LEFT gives (400, 0, 400, 600), VIDEO_RIGHT (0, 0, 400,
        /// 600), VIDEO_TOP (0, 300, 800, 300), VIDEO_BOTTOM (0, 0, 800, 300), and VIDEO_NONE the
        /// whole screen.
        /// </summary>
        public void SetSlideRectangle()
        {
            switch (m_ScreenZone)
            {
                case SMILBase.ScreenZoneType.VIDEO_LEFT: //Slide is on the right
                    m_SlideRectangle.X = m_ScreenWidth / 2;
                    m_SlideRectangle.Y = 0;
                    m_SlideRectangle.Width = m_ScreenWidth / 2;
                    m_SlideRectangle.Height = m_ScreenHeight;
                    break;
                case SMILBase.ScreenZoneType.VIDEO_RIGHT: //Slide is on the left
                    m_SlideRectangle.X = 0;
                    m_SlideRectangle.Y = 0;
                    m_SlideRectangle.Width = m_ScreenWidth / 2;
                    m_SlideRectangle.Height = m_ScreenHeight;
                    break;
                case SMILBase.ScreenZoneType.VIDEO_TOP: //Slide is on the bottom
                    m_SlideRectangle.X = 0;
                    m_SlideRectangle.Y = m_ScreenHeight / 2;
                    m_SlideRectangle.Width = m_ScreenWidth;
                    m_SlideRectangle.Height = m_ScreenHeight / 2;
                    break;
                case SMILBase.ScreenZoneType.VIDEO_BOTTOM: // Slide is on the top
                    m_SlideRectangle.X = 0;
                    m_SlideRectangle.Y = 0;
                    m_SlideRectangle.Width = m_ScreenWidth;
                    m_SlideRectangle.Height = m_ScreenHeight / 2;
                    break;
                default:
                    m_SlideRectangle.X = 0;
                    m_SlideRectangle.Y = 0;
                    m_SlideRectangle.Width = m_ScreenWidth;
                    m_SlideRectangle.Height = m_ScreenHeight;
                    break;
            }//End Switch

        }

        /// <summary>
        /// Returns a copy of the struct, so changing the result leaves the stored rectangle
        /// unchanged.
        /// </summary>
        public static Rectangle SlideRectangle
        {
            get
            {
                return m_SlideRectangle;
            }
        }//End SlideRectangle
    }

    /// <summary>
    /// The private constructor means only the static methods are used.
    /// </summary>
    class SMILProcess
    {
        [DllImport("coreDLL.dll", EntryPoint = "GetExitCodeProcess")]
        public static extern bool GetExitCodeProcess(int handle,  ref int ExitCode);

        private SMILProcess()
        {
        }

        /// <summary>
        /// True only when Constants.FindProcess returns 0.
        /// </summary>
        public static bool FindProcess(String strProcessName)
        {
            if (Constants.FindProcess(strProcessName) == 0)
                return true;
            else
                return false;
        }

		/// <summary>
		/// A ret of 0 is treated as failure and returns false without waiting. Otherwise it blocks
		/// with uint.MaxValue, the Win32 infinite timeout, until the program exits, then closes
		/// both handles; the exit code is not read.
		/// </summary>
		public static bool SyncCall(String executable, String arguments)
		{
			int ret = 0;
			SMILNativeMethods.ProcessInformation processInfo = new SMILNativeMethods.ProcessInformation();

			ret = SMILNativeMethods.CreateProcess(executable, arguments,
				IntPtr.Zero , IntPtr.Zero , 0, 0,
				IntPtr.Zero , IntPtr.Zero , new byte[128], out processInfo);

			if (ret != 0)
			{
				SMILNativeMethods.WaitForSingleObject(processInfo.hProcess.ToInt32(), uint.MaxValue);

				SMILNativeMethods.CloseHandle(processInfo.hThread.ToInt32());
				SMILNativeMethods.CloseHandle(processInfo.hProcess.ToInt32());
			}

			return (ret == 0) ? false : true;
		}

		/// <summary>
		/// Closing the handles right away does not end the started process, but afterwards the
		/// caller cannot wait on it or read its exit code. Returns true when ret is non-zero.
		/// </summary>
		public static bool AsyncCall(String executable, String arguments)
		{
			int ret = 0;
			SMILNativeMethods.ProcessInformation processInfo = new SMILNativeMethods.ProcessInformation();

			ret = SMILNativeMethods.CreateProcess(executable, arguments,
				IntPtr.Zero , IntPtr.Zero , 0, 0,
				IntPtr.Zero , IntPtr.Zero , new byte[128], out processInfo);

			if (ret != 0)
			{
				SMILNativeMethods.CloseHandle(processInfo.hThread.ToInt32());
				SMILNativeMethods.CloseHandle(processInfo.hProcess.ToInt32());
			}

			return (ret == 0) ? false : true;
		}
	}
}
