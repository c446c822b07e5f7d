/*
 * Rotates the display and computes icon layout. SetOrientation first probes the LCD panel type
 * into m_ScreenType, then picks an angle, which differs for one panel, and passes it to
 * ChangeMode. ChangeMode fills a devicemodeW and applies it through ChangeDisplaySettingsEx.
 * ScreenType reports the panel found by the last SetOrientation call, and Signhome_portratit is
 * pure arithmetic.
 */
using System;
using System.Runtime.InteropServices;

namespace FenvaNix
{
    public class ScreenMode
    {
        /// <summary>
        /// Values 0 to 3 match the panel codes read from the device in GetScreenType.
        /// </summary>
        public enum LCDTYPE
        {
            SAMSUNG800600 = 0,
            SHARP640480 = 1,
            INNOLUX800600 = 2,
            INNOLUX800480 = 3,
            UNKNOWN = 4,
            AUO1024768 = 5
        };

        [DllImport("coredll.dll", EntryPoint = "ChangeDisplaySettingsEx")]
        internal static extern CDSRet ChangeDisplaySettingsEx(string lpszDeviceName, byte[] lpDevMode, IntPtr hwnd, CDSFlags dwflags, IntPtr lParam);

        /// <summary>
        /// Starts at 0, SAMSUNG800600, until a panel is recognised.
        /// </summary>
        private ScreenMode.LCDTYPE m_ScreenType;
        [DllImport("coredll.dll", EntryPoint = "DeviceIoControl", SetLastError = true)]
        public static extern bool DeviceIoControl(IntPtr hDevice, uint dwIoControlCode,byte[] lpInBuffer, int nInBufferSize, byte[] lpOutBuffer, int nOutBufferSize,ref uint lpBytesReturned, IntPtr lpOverlapped);

        /// <summary>
        /// Only the orientation is changed; the CDSRet result comes back as its name. Any degree
        /// other than 0, 90, 180 or 270 leaves the orientation bytes at zero.
        /// </summary>
        public string ChangeMode(int degree)
        {
            devicemodeW dmode = new devicemodeW();
            dmode.dmFields = DM_Fields.DM_DISPLAYORIENTATION;

            if (degree == 0)
            {
                dmode.dmDisplayOrientation = DMD.DMDO_0;
            }
            else if (degree == 90)
            {
                dmode.dmDisplayOrientation = DMD.DMDO_90;
            }
            else if (degree == 180)
            {
                dmode.dmDisplayOrientation = DMD.DMDO_180;
            }
            else if (degree == 270)
            {
                dmode.dmDisplayOrientation = DMD.DMDO_270;
            }

            CDSRet ret = ChangeDisplaySettingsEx(null, dmode.Data, IntPtr.Zero, CDSFlags.None, IntPtr.Zero);
            return ret.ToString();
        }

        /// <summary>
        /// Spaces n square icons across the width with n+1 equal gaps and centres them vertically.
        /// For 800x600 and n 4: d = 800/4/2 = 100, the gaps take 5*100 = 500, icon_width =
        /// icon_height = (800-500)/4 = 75, mid_icon_height = 300-37 = 263. n of zero throws
        /// DivideByZeroException.
        /// </summary>
        public void Signhome_portratit(int ScreenWidth, int Screenheight, ref int d, ref int mid_icon_height, ref int icon_width, ref int icon_height, int n)
        {
            int w;
            int h;
            int hor_sep;
            int w_hor_sep;
            int hf_pos;

            w = ScreenWidth;
            h = Screenheight;

            hf_pos = n;

            hor_sep = w / hf_pos;
            hor_sep = hor_sep / 2;
            d = hor_sep;

            w_hor_sep = (1 + hf_pos) * hor_sep;

            icon_width = (w - w_hor_sep) / hf_pos;
            icon_height = icon_width;
            mid_icon_height = h / 2 - icon_height / 2;
        }
        /// <summary>
        /// 0 means upright and any other value a quarter turn; SAMSUNG800600 gets 180 or 270, other
        /// panels 0 or 90, and the result of ChangeMode is discarded.
        /// </summary>
        public void SetOrientation(int degree)
        {
            GetScreenType();
            if (degree == 0)
            {
                if (m_ScreenType == LCDTYPE.SAMSUNG800600)
                    ChangeMode(180); 
                else
                    ChangeMode(0); 
            }
            else
            {
                if (m_ScreenType == LCDTYPE.SAMSUNG800600)
                    ChangeMode(270);
                else
                    ChangeMode(90);
            }
        }

        private void GetScreenType()
        {
            IntPtr lcdctrl;
            byte[] OutBuf = new byte[2];
            string DevPath = "MCI1:";
            const int FILE_SHARE_READ = 128 ;
            const int FILE_SHARE_WRITE = 0x40000000;

            // On PXA no device is opened.
            if(Constants.Platform == Constants.PlatformBase.PXA)
            {
                m_ScreenType = LCDTYPE.AUO1024768;
                return;
            }
    
            int screentype = -1;

            uint bufLen = 0;
            lcdctrl = OpenNETCF.IO.FileHelper.CreateFile(DevPath,System.IO.FileAccess.ReadWrite, System.IO.FileShare.None, 
				OpenNETCF.IO.FileCreateDisposition.OpenExisting, FILE_SHARE_READ|FILE_SHARE_WRITE);

            // A handle of -1 means the open failed and m_ScreenType keeps its value.
            if (lcdctrl.ToInt32() != -1)
            {
                NativeMethods.DeviceIoControl(lcdctrl, 10003, null, 0, OutBuf, OutBuf.Length, ref bufLen, IntPtr.Zero);
                // Only the first byte is used; codes outside 0 to 3 leave m_ScreenType unchanged.
                screentype = OutBuf[0];
                switch (screentype)
                {
                    case 0:
                        m_ScreenType = LCDTYPE.SAMSUNG800600;
                        break;
                    case 1:
                        m_ScreenType = LCDTYPE.SHARP640480;
                        break;
                    case 2:
                        m_ScreenType = LCDTYPE.INNOLUX800600;
                        break;
                    case 3:
                        m_ScreenType = LCDTYPE.INNOLUX800480;
                        break;
                }
            }
            OpenNETCF.IO.FileHelper.CloseHandle(lcdctrl);

        }

        public ScreenMode()
        {
        }
        public LCDTYPE ScreenType
        {
            get
            {
                return m_ScreenType;
            }
        }
    }
}
