/*
 * The board's own values and calls, read through Constants: the platform, the device paths, the
 * media file endings (lower case, with the dot), the network adapters and their registry keys,
 * the thumbnail layout, and the board's media engine, backlight and power switch. Constants
 * makes a new MyConstants for every call, so nothing is kept in the instance: the engine, the
 * backlight and the power state live in the board's platform library.
 */
using System;
using System.Runtime.InteropServices;

namespace FenvaNix
{
    public class MyConstants
    {
        private const string PlatformDll = "PXAPlatform.dll";

        public enum PlatformBase
        {
            Sharp,
            PXA
        }

        /// <summary>
        /// This board.
        /// </summary>
        public PlatformBase Platform
        {
            get
            {
                return PlatformBase.PXA;
            }
        }

        // Media file filters and endings
        public string[] sFilters = { "*.jpg", "*.jpeg", "*.bmp", "*.png", "*.gif" };
        public string[] sVideoFilters = { "*.wmv", "*.mp4", "*.mpg", "*.avi" };
        public string[] sAudioFilters = { "*.mp3", "*.wma", "*.wav" };
        public string[] sPicEndings = { ".jpg", ".jpeg", ".bmp", ".png", ".gif" };
        public string[] sVideoEndings = { ".wmv", ".mp4", ".mpg", ".avi" };
        public string[] sAudioEndings = { ".mp3", ".wma", ".wav" };

        // Network adapters; the TcpIp keys are under HKEY_LOCAL_MACHINE.
        public string ADAPTER_NAME = "GSPI86861";
        public string WIRED_ADAPTER_NAME = "DM9CE1";
        public string WirelessNetworkSubKey = "Comm\\GSPI86861\\Parms\\TcpIp";
        public string EthernetNetworkSubKey = "Comm\\DM9CE1\\Parms\\TcpIp";

        // Paths
        public string WzdBinPath = "\\NAND_Disk\\Bin\\";
        public string WzdActivePath = "\\NAND_Disk\\Bin\\Active\\";
        public string WzdDefaultActivePath = "\\NAND_Disk\\Bin\\Default\\";
        public string WzdControlPoint = "\\NAND_Disk\\Bin\\ControlPoint\\";
        public string WzdVideoPlayer = "sample_ce3.exe";
        public string WzdUserPath = "\\USER\\";
        public string WzdNandFlashPath = "\\NAND_Disk\\Bin\\DPF";
        public string WzdCachePath = "\\USER_Disk\\Cache\\";
        public string WzdUpdatePath = "\\USER_Disk\\Update\\";
        public string WzdFlashCardPath = "\\CF_DISK\\";
        public string WzdThumbDrivePath = "\\USB_DISK\\";
        public string WzdSDFlashPath = "\\SDMMC_DISK\\";

        // Thumbnail layout: 2 rows of 6 on an 800x600 screen
        public int MAX_MEDIA = 12;
        public int MAX_ROW = 2;
        public int DOWN_SCROLL_BAR = 6;
        public int DOWN_SCROLL_BAR_EX = 12;
        public int ThumbWidth = 102;
        public int ThumbHeight = 122;
        public int ThumbHorizontalSpace = 20;
        public float ThumbVerticalSpacing = 6.0f;
        public string CAPACITY = "Capacity";

        #region Platform library
        [DllImport(PlatformDll)]
        private static extern int MediaInitCom();
        [DllImport(PlatformDll)]
        private static extern int MediaReleaseCom();
        [DllImport(PlatformDll)]
        private static extern int MediaPlay(string sPath);
        [DllImport(PlatformDll)]
        private static extern int MediaStop();
        [DllImport(PlatformDll)]
        private static extern int MediaPause();
        [DllImport(PlatformDll)]
        private static extern int MediaIsPlaying();
        [DllImport(PlatformDll, EntryPoint = "MediaPlaybackError")]
        private static extern bool PlaybackError();
        [DllImport(PlatformDll)]
        private static extern int MediaGetDuration();
        [DllImport(PlatformDll)]
        private static extern int MediaGetCurrentPosition();
        [DllImport(PlatformDll)]
        private static extern int MediaSetVideoParam(IntPtr hwnd, int x, int y, int width, int height, bool bVideoRepeat);
        [DllImport(PlatformDll, EntryPoint = "FindProcess")]
        private static extern int FindProcessByName(string strProcessName);
        [DllImport(PlatformDll)]
        private static extern int SetBackLight(bool bOn);
        [DllImport(PlatformDll, EntryPoint = "IsPowerOff")]
        private static extern bool PowerIsOff();
        [DllImport(PlatformDll, EntryPoint = "SetPowerOff")]
        private static extern int SwitchPowerOff(bool bOff);
        [DllImport(PlatformDll, EntryPoint = "PowerOnOff")]
        private static extern int SwitchPower();
        #endregion

        /// <summary>
        /// Where and how the engine shows a video.
        /// </summary>
        public void SetVideoParam(IntPtr hwnd, int x, int y, int width, int height, bool bVideoRepeat)
        {
            MediaSetVideoParam(hwnd, x, y, width, height, bVideoRepeat);
        }

        /// <summary>
        /// Starts the media engine; 0 = done.
        /// </summary>
        public int InitCom()
        {
            return MediaInitCom();
        }

        /// <summary>
        /// Stops the media engine; also right when it was never started.
        /// </summary>
        public int ReleaseCom()
        {
            return MediaReleaseCom();
        }

        /// <summary>
        /// True when the last file could not be played.
        /// </summary>
        public bool MediaPlaybackError()
        {
            return PlaybackError();
        }

        /// <summary>
        /// Length of the current file in milliseconds.
        /// </summary>
        public int GetDuration()
        {
            return MediaGetDuration();
        }

        /// <summary>
        /// Position in the current file in milliseconds.
        /// </summary>
        public int GetCurrentPosition()
        {
            return MediaGetCurrentPosition();
        }

        /// <summary>
        /// 0 init, 1 stopped (also when nothing was played yet or the file has ended), 2 paused,
        /// 3 running: the values of PlayList.PlaybackStatus.
        /// </summary>
        public int IsPlaying()
        {
            return MediaIsPlaying();
        }

        public int Stop()
        {
            return MediaStop();
        }

        /// <summary>
        /// Pauses a running file and resumes a paused one.
        /// </summary>
        public int Pause()
        {
            return MediaPause();
        }

        /// <summary>
        /// Plays the file from its start; 0 = started.
        /// </summary>
        public int Play(string sPath)
        {
            return MediaPlay(sPath);
        }

        /// <summary>
        /// 0 when a process runs the named program.
        /// </summary>
        public int FindProcess(string strProcessName)
        {
            return FindProcessByName(strProcessName);
        }

        public void TurnOnBackLight(bool YesNo)
        {
            SetBackLight(YesNo);
        }

        /// <summary>
        /// True while the frame is switched off.
        /// </summary>
        public bool IsPowerOff()
        {
            return PowerIsOff();
        }

        /// <summary>
        /// Marks the frame as switched off (true) or on (false).
        /// </summary>
        public void SetPowerOff(bool value)
        {
            SwitchPowerOff(value);
        }

        /// <summary>
        /// Switches the frame off or back on: the display and backlight follow.
        /// </summary>
        public void PowerOnOff()
        {
            SwitchPower();
        }
    }
}
