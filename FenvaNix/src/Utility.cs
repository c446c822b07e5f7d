/*
 * Provides static helpers for a Windows CE picture-frame app. They cover logging to a text file
 * with size-based cleanup, key=value settings in a flat file alongside values kept through
 * XmlSSettings, window lookup and WM_COMMAND messaging through coredll, picture loading and
 * fitting, connectivity checks, and setting the clock from NTP. Most helpers report through Log,
 * which writes only while UseLogFile is true. Pictures flow from LoadPictureFromFlashEx through
 * the managed decoder or the OpenNETCF imaging factory into ResizePicture or CenterPicture, with
 * GetImgSize giving the scaled size. Time sync flows from SyncServerTime through GetNTPTime, then
 * FromUniversalTime and LocalZoneTime.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using OpenNETCF.Net;
using OpenNETCF.Net.NetworkInformation;
using OpenNETCF.WindowsCE;
using OpenNETCF.WindowsCE.Notification;
using OpenNETCF.Win32;

namespace FenvaNix
{
    /// <summary>
    /// Nearly all members are static and share process-wide fields such as the cached URL, unique
    /// id, app state and memory minimums. No locking is done, so concurrent callers see whatever
    /// was written last. FreeSpaceUserDisk is the one instance method and needs an object.
    /// </summary>
    internal class Utility
    {
        public const int Dialog_PowerOnOff = 0;
        public const int Dialog_Cancel = 1;
        public const int Dialog_OK = 2;

        // Filename used for logging.
        private const string WzdLogFile = "log.txt";

        private static bool UseDebug = true;
        /// <summary>
        /// Gates both Log and ClearLog. While it is false, every Log call, including the
        /// PrintMemory lines, writes nothing and touches no file.
        /// </summary>
        private static bool UseLogFile = false;
        private static String URLSTARTSTRING = Constants.URLSTARTSTRING;
        /// <summary>
        /// Log and the rotation helpers work under BaseForm.WzdFtpPath. This SD path is used only
        /// by IsSDCardPresent and ClearLog.
        /// </summary>
        private static String WzdSDFlashPath = Constants.WzdSDFlashPath;
        /// <summary>
        /// FrameChannelUrl joins these pieces in this order: part one, DSMF8115, part two, the
        /// unique id, part three, then the running assembly version.
        /// </summary>
        private const string FRAMECHANNEL_REGISTER_URL_PART_ONE = "http://rss.framechannel.com/productid=";
        private const string FRAMECHANNEL_REGISTER_URL_PART_TWO = "/frameid=";
        private const string FRAMECHANNEL_REGISTER_URL_PART_THREE = "/firmware=";
        private const string DSMF8115 = "DSMF8115";

        /// <summary>
        /// The key and values below are stored through XmlSSettings. FrameLocked writes only YES or
        /// NO under its own key.
        /// </summary>
        public const string WzdAppSettings_OnLineStatus = "ONLINE_STATUS";
        public const string YES = "YES";
        public const string NO = "NO";
        public const string WHEN_OFFLINE = "WHENOFFLINE";
        public const int VIDEO_SUCCESS = 0;
        public const int VIDEO_ERROR = -1;
        public const int VIDEO_ERROR_UNABLE_TO_CHANGE_PROGRAMS = -2;
        public const int MENU_BUTTON = 1;
        public const int CLOCK_BUTTON = 2;
        public const int BACK_BUTTON = 3;
        public const int POWER_BUTTON = 4;
        public const int STILL_ACTIVE = 259;

        private static List<string> m_Log = new List<string>();
        /// <summary>
        /// Command ids passed as the wParam of WM_COMMAND by SendMessageToEVRALIXAudiPlayer.
        /// </summary>
        public static int ID_AUDIO_PLAYER_STOP = 40500;
        public static int ID_AUDIO_PLAYER_PAUSE = 40501;

        /// <summary>
        /// TestInternetConnection_new pings these hosts in array order and stops at the first
        /// success.
        /// </summary>
        public static string[] TEST_INTERNET_CONNECTION_IPS = { "www.yahoo.com", "www.google.com" };
        /// <summary>
        /// Command ids for the monitor window. SendHeartBeat broadcasts ID_VALDEVEL_RUNNING.
        /// </summary>
        public static int ID_VALDEVEL_RUNNING = 40050;
        public static int ID_VALDEVEL_MONITOR_HIDE = 40051;
        public static int ID_VALDEVEL_MONITOR_SHOW = 40052;
        public static int ID_VALDEVEL_MONITOR_STOP_AUTO_LAUNCH = 40053;
        public static int ID_VALDEVEL_MONITOR_START_AUTO_LAUNCH = 40054;
        public static int ID_VALDEVEL_MONITOR_LAST = 40099;
        /// <summary>
        /// Window title matched by the monitor lookups. Matching is on title only, with no class
        /// name.
        /// </summary>
        private static string WzdValdeVelMonitorWindowTitle = "ValdeVelMonitor";


        /// <summary>
        /// Filled by PrintMemory with the latest reading in kilobytes.
        /// </summary>
        private static int AvailableVirtualMemory = 0;
        private static int AvailablePhysicalMemory = 0;
        /// <summary>
        /// Running minimums. Each PrintMemory call keeps the smaller of the stored value and the
        /// new reading, so they only ever go down during a run.
        /// </summary>
        private static int MinimumVirtualMemory = 32 * 1024 * 1024; // 32 MB
        private static int MinimumPhysicalMemory = 512 * 1024 * 1024; // 512 MB
        /// <summary>
        /// Settings key holding the screen id, which SalesForceUrl appends to the base URL below.
        /// </summary>
        private const string WzdScreenId = "SCREEN_ID";
        private const string SALESFORCE_URL = "http://screens.example/screens/myconfig.py?screenId=";

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool DeviceIoControl(IntPtr hDevice,
            uint dwIoControlCode, byte[] lpInBuffer, int nInBufferSize,
            byte[] lpOutBuffer, int nOutBufferSize, ref uint lpBytesReturned,
            IntPtr lpOverlapped);

        /// <summary>
        /// Divides the MemoryManagement byte counts by 1024, so the APM and AVM figures are
        /// kilobytes. For example, 41,943,040 bytes free is logged as 40960. The text goes through
        /// Log, so nothing is written while file logging is off.
        /// </summary>
        public static void PrintMemory(string s)
        {
            AvailableVirtualMemory = OpenNETCF.WindowsCE.MemoryManagement.AvailableVirtualMemory / 1024;
            AvailablePhysicalMemory = OpenNETCF.WindowsCE.MemoryManagement.AvailablePhysicalMemory / 1024;
            MinimumVirtualMemory = Math.Min(MinimumVirtualMemory, AvailableVirtualMemory);
            MinimumPhysicalMemory = Math.Min(MinimumPhysicalMemory, AvailablePhysicalMemory);
            Log(s + " APM = " + AvailablePhysicalMemory
                + " MPM = " + MinimumPhysicalMemory
                + " AVM=" + AvailableVirtualMemory
                + " MVM = " + MinimumVirtualMemory);
        }

        /// <summary>
        /// Title-only overload. Passing IntPtr.Zero as the class means any window with a matching
        /// caption is found. The handle comes back as an int, and callers treat a value above 0 as
        /// found.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        private static extern int FindWindow(IntPtr ZeroOnly, string
            strwindowName);

        /// <summary>
        /// Overload taking a class name. Either argument may be null to match on the other alone.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        private static extern int FindWindow(string strClassName, string
            strwindowName);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern int SendMessage(int hWnd, int Msg,
            int wParam, int lParam);

        public static void CloseProcess(string ProcessName)
        {
            Log("closing process...");
        }
        /// <summary>
        /// WM_CLOSE asks a window to close itself. WM_COMMAND carries a command id in wParam.
        /// HWND_BROADCAST sends a message to all top-level windows instead of one handle.
        /// </summary>
        private const int WM_CLOSE = 0x0010;
        private const int WM_COMMAND = 0x0111;
        private const int HWND_BROADCAST = 0xffff;

        /// <summary>
        /// Looks up the audio player by class name only and sends iMessage as the command id, for
        /// example ID_AUDIO_PLAYER_STOP or ID_AUDIO_PLAYER_PAUSE.
        /// </summary>
        public static void SendMessageToEVRALIXAudiPlayer(int iMessage)
        {
            int temp = -1;
            temp = FindWindow(BaseForm.WzdAudioPlayerClassName, null);
            SendMessage(temp, WM_COMMAND, iMessage, 0);
        }

        /// <summary>
        /// FindWindow matches on whichever of class and caption are non-null. When a window is
        /// found it is sent WM_CLOSE, and one log line is written per non-null argument, so a match
        /// given both logs two lines.
        /// </summary>
        public static void CloseWindow(string strClassName, string strCaption)
        {

            int WindowToFind = -1;
            WindowToFind = FindWindow(strClassName, strCaption);
            if (WindowToFind > 0)
            {
                SendMessage(WindowToFind, WM_CLOSE, 0, 0);
                if (strCaption != null)
                {
                    Log("Found and close " + strCaption + " hWnd: " + WindowToFind.ToString());
                }
                if (strClassName != null)
                {
                    Log("Found and close " + strClassName + " hWnd: " + WindowToFind.ToString());
                }
            }
        }

        /// <summary>
        /// Closes the first top-level window whose caption matches exactly. When none is found
        /// nothing is sent or logged.
        /// </summary>
        public static void CloseWindow(string strCaption)
        {
            int temp = -1;
            temp = FindWindow(IntPtr.Zero, strCaption);
            if (temp > 0)
            {
                SendMessage(temp, WM_CLOSE, 0, 0);
                Log("Found and close " + strCaption + " hWnd: " + temp.ToString());
            }

        }
        /// <summary>
        /// Captions of system pop-ups that CloseDesktopDialogBoxes dismisses by title.
        /// </summary>
        public const string CE_NETWORKING_TITLE = "Windows CE Networking";
        public const string WIRELESS_ADAPTER_TITLE = "AR6K_SD1";

        /// <summary>
        /// Each caption is tried on its own, so a missing dialog does not stop the other from being
        /// closed.
        /// </summary>
        public static void CloseDesktopDialogBoxes()
        {
            CloseWindow(CE_NETWORKING_TITLE);
            CloseWindow(WIRELESS_ADAPTER_TITLE);
        }
        /// <summary>
        /// Any exception while probing the SD folder counts as no card rather than reaching the
        /// caller.
        /// </summary>
        private static bool IsSDCardPresent
        {
            get
            {
                try
                {
                    return System.IO.Directory.Exists(WzdSDFlashPath);
                }
                catch
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Counts rotated files whose names start with log_ in the FTP folder. Only when more than
        /// five exist does it delete all of them. With five, nothing is removed; with six, all six
        /// go. A failed delete stops the loop and returns false. An error from GetFiles is outside
        /// the try and reaches the caller.
        /// </summary>
        private static bool CleanOldLogFiles()
        {
            string[] files = System.IO.Directory.GetFiles(BaseForm.WzdFtpPath);
            int LogCount = 0;
            for (int i = 0; i < files.Length; i++)
            {
                if (System.IO.Path.GetFileName(files[i]).StartsWith("log_"))
                {
                    LogCount++;
                }
            }
            if (LogCount > 5)
            {
                try
                {
                    for (int i = 0; i < files.Length; i++)
                    {
                        if (System.IO.Path.GetFileName(files[i]).StartsWith("log_"))
                        {
                            System.IO.File.Delete(files[i]);
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Rotating variant. It prunes old rotated files first, then renames a log larger than 5 MB
        /// to a log_ name in the same folder so CleanOldLogFiles will count it. It returns false
        /// when the log is absent or any step throws.
        /// </summary>
        private static bool CleanLogFileTest(string logfile)
        {
            try
            {
                CleanOldLogFiles();
                if (!System.IO.File.Exists(logfile))
                {
                    return false;
                }
                System.IO.FileInfo fi = new System.IO.FileInfo(logfile);

                int MaxSize = 5;	// default 5MB logfile
                // The limit is 5 * 1024 * 1024 = 5,242,880 bytes. A file must be larger than that,
                // not equal to it, to be rotated.
                if (fi.Length > (1024 * 1024 * MaxSize))
                {
                    // DateTime.Now.Ticks makes each rotated name distinct, e.g. log_<ticks>.txt,
                    // so a later rotation does not collide with an earlier one.
                    string temp = "log_" + DateTime.Now.Ticks.ToString() + ".txt";

                    temp = BaseForm.WzdFtpPath + temp;

                    System.IO.File.Move(logfile, temp);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes the log outright once it passes 5 MB, so Log starts a fresh file and the earlier
        /// lines are gone. It returns false when the file is missing or the check throws.
        /// </summary>
        private static bool CleanLogFile(string logfile)
        {
            try
            {
                if (!System.IO.File.Exists(logfile))
                {
                    return false;
                }

                System.IO.FileInfo fi = new System.IO.FileInfo(logfile);


                int MaxSize = 5;	// default 5MB logfile

                if (fi.Length > (1024 * 1024 * MaxSize))
                {
                    System.IO.File.Delete(logfile);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// Runs a size check before every write, then opens log.txt in append mode, writes one line
        /// stamped with DateTime.Now and closes the file again. The empty catch keeps any I/O error
        /// from reaching the caller, so logging never throws.
        /// </summary>
        public static void Log(String sLog)
        {
            try
            {
                if (UseLogFile)
                {
                    CleanLogFile(BaseForm.WzdFtpPath + WzdLogFile);
                    using (System.IO.StreamWriter sw = new System.IO.StreamWriter(BaseForm.WzdFtpPath + WzdLogFile, true))
                    {
                        sw.WriteLine(DateTime.Now.ToString() + " " + sLog);
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Deletes log.txt from the SD path, not the FTP path that Log writes to. It does nothing
        /// while file logging is off or no card is found, and errors are swallowed.
        /// </summary>
        public static void ClearLog()
        {
            try
            {
                if (UseLogFile && IsSDCardPresent)
                {
                    if (System.IO.File.Exists(WzdSDFlashPath + WzdLogFile))
                    {
                        System.IO.File.Delete(WzdSDFlashPath + WzdLogFile);
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Compares the file's extension, with the dot as Path.GetExtension returns it, against the
        /// picture, then audio, then video lists in Constants. Both sides are lowercased, so
        /// "A.JPG" matches a listed ".jpg". Returns true on the first match.
        /// </summary>
        public static bool IsMediaSupported(string sPath)
        {
            foreach (string picExt in Constants.sPicEndings)
            {
                if (picExt.ToLower() == System.IO.Path.GetExtension(sPath).ToLower())
                {
                    return true;
                }
            }
            foreach (string audioExt in Constants.sAudioEndings)
            {
                if (audioExt.ToLower() == System.IO.Path.GetExtension(sPath).ToLower())
                {
                    return true;
                }
            }

            foreach (string videoExt in Constants.sVideoEndings)
            {
                if (videoExt.ToLower() == System.IO.Path.GetExtension(sPath).ToLower())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns non-zero on success. The first out value is the bytes free to the calling user.
        /// </summary>
        [DllImport("CoreDll.dll", SetLastError = true)]
        public static extern int GetDiskFreeSpaceEx(string DirectoryName, out ulong FreeBytesToCaller, out ulong TotalBytesToCaller, out ulong TotalFreeBytes);

        /// <summary>
        /// Matches "SD" or "USB" exactly and case-sensitively. Null, empty or any other text,
        /// including "sd", gives String.Empty.
        /// </summary>
        public static string GetStoragePath(string param)
        {
            if (String.IsNullOrEmpty(param))
            {
                return String.Empty;
            }
            else
            {
                if (param == "SD")
                {
                    return Constants.WzdSDFlashPath;
                }
                else if (param == "USB")
                {
                    return Constants.WzdThumbDrivePath;
                }
                else
                {
                    return String.Empty;
                }
            }
        }
        /// <summary>
        /// Rounds the requested size up to one of four bold Tahoma sizes. "20" gives 24, "40" gives
        /// 48, and "-5" or empty gives 12. Text that is not an integer makes int.Parse throw here,
        /// uncaught.
        /// </summary>
        public static Font ConvertToFont(string value)
    {
        if (String.IsNullOrEmpty(value))
        {
            return new Font("Tahoma", 12, FontStyle.Bold);
        }
        else
        {
            if(int.Parse(value) <= 12)
            {
                return new Font("Tahoma", 12, FontStyle.Bold);
            }
            else if (int.Parse(value) <= 24)
            {
                return new Font("Tahoma", 24, FontStyle.Bold);
            }
            else if (int.Parse(value) <= 36)
            {
                return new Font("Tahoma", 36, FontStyle.Bold);
            }
            else
            {
                return new Font("Tahoma", 48, FontStyle.Bold);
            }
        }
    }

    /// <summary>
    /// Exact, case-sensitive name lookup. Any unknown name, and null, falls through to Teal.
    /// </summary>
    public static Color ConvertToColor(string value)
    {
        switch (value)
        {
            case "Aqua": return Color.Aqua;
            case "Beige": return Color.Beige;
            case "Bisque": return Color.Bisque;
            case "Black": return Color.Black;
            case "Blue": return Color.Blue;
            case "Brown": return Color.Brown;
            case "Cyan": return Color.Cyan;
            case "Gold": return Color.Gold;
            case "Green": return Color.Green;
            case "Gray": return Color.Gray;
            case "Indigo": return Color.Indigo;
            case "Magenta": return Color.Magenta;
            case "Pink": return Color.Pink;
            case "Red": return Color.Red;
            case "Silver": return Color.Silver;
            case "Teal": return Color.Teal;
            case "Transparent": return Color.Transparent;
            case "Violet": return Color.Violet;
            case "White": return Color.White;
            case "Yellow": return Color.Yellow;
            default: return Color.Teal;
        }
    }
    private const string WzdAppSettings_FrameLocked = "FRAME_LOCK";

    /// <summary>
    /// Only the exact stored text YES reads as true. Anything else, including NO or an empty value,
    /// reads as false.
    /// </summary>
    public static bool FrameLocked
    {
        get
        {
            string val = XmlSSettings.readSetting(BaseForm.WzdAppSettings, WzdAppSettings_FrameLocked);
            // With no stored value, the getter first writes an empty value so the key exists, then
            // reads it back. A first read therefore returns false and leaves the key in the
            // settings.
            if (val == null)
            {
                XmlSSettings.updateSetting(BaseForm.WzdAppSettings, WzdAppSettings_FrameLocked, "");
                val = XmlSSettings.readSetting(BaseForm.WzdAppSettings, WzdAppSettings_FrameLocked).Trim();
            }
            if (val.Length > 0 && val == YES)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        // Stores YES or NO, the same texts the getter compares against.
        set
        {
            if (value == true)
            {
                XmlSSettings.updateSetting(BaseForm.WzdAppSettings, WzdAppSettings_FrameLocked, YES);
            }
            else
            {
                XmlSSettings.updateSetting(BaseForm.WzdAppSettings, WzdAppSettings_FrameLocked, NO);
            }
        }
    }
    /// <summary>
    /// Measures the text in a 24-point bold Tahoma font and fills a white box of exactly that size
    /// at (5,5). It then draws the text in black on top and disposes both brushes and the font.
    /// </summary>
    public static void DrawWaitScreen(Graphics g)
    {
        string strWaiting = "please wait...";
        RectangleF rectScreen = new RectangleF(5, 5, 100, 100);

        MyFont mf = new MyFont("Tahoma", 24, FontStyle.Bold);

        Font f = mf.Font;
        SizeF sf = g.MeasureString(strWaiting, f);
        rectScreen.Width = sf.Width;
        rectScreen.Height = sf.Height;
        SolidBrush brushWhite = new SolidBrush(Color.White);
        SolidBrush brushBlack = new SolidBrush(Color.Black);
        g.FillRectangle(brushWhite, new Rectangle((int)rectScreen.X, (int)rectScreen.Y, (int)rectScreen.Width, (int)rectScreen.Height));
        g.DrawString(strWaiting, f, brushBlack, rectScreen);
        brushWhite.Dispose();
        brushBlack.Dispose();
        f.Dispose();
    }
    public static void TurnOnBackLight(Boolean YesNo)
    {
        Constants.TurnOnBackLight(YesNo);
    }
    /// <summary>
    /// Rebuilt on every read from the currently stored screen id, so a new id takes effect at once.
    /// An unset id leaves only the base URL plus whatever readSetting returns.
    /// </summary>
    public static string SalesForceUrl
    {
        get
        {
			return SALESFORCE_URL + SalesForceScreenId;
            
        }
    }
    public static string SalesForceScreenId
    {
        get
        {
            return XmlSSettings.readSetting(BaseForm.WzdAppSettings, WzdScreenId); ;
        }
        set
        {
            XmlSSettings.updateSetting(BaseForm.WzdAppSettings, WzdScreenId, value);
        }
    }

    public enum APP_STATE
    {
        BOOT,
        MAIN,
        CONNECT,
        LOGIN,
        EXIT,
        NETWORKINFO
    }

    /// <summary>
    /// Starts at BOOT. The property is a plain get/set with no transition rules, so any state can
    /// follow any other.
    /// </summary>
    private static APP_STATE m_AppState = APP_STATE.BOOT;
    public static APP_STATE AppState
    {
        get
        {
            return m_AppState;
        }
        set
        {
            m_AppState = value;
        }
    }
    private static string m_FrameChannelUrl = string.Empty;

    /// <summary>
    /// Built on first read and cached for the life of the process. If the id file was unreadable at
    /// that moment, the URL holds an empty frame id part and still gets cached, because the whole
    /// string is non-empty.
    /// </summary>
    public static string FrameChannelUrl
    {
        get
        {
            if (string.IsNullOrEmpty(m_FrameChannelUrl))
            {
                m_FrameChannelUrl = FRAMECHANNEL_REGISTER_URL_PART_ONE + DSMF8115 + FRAMECHANNEL_REGISTER_URL_PART_TWO + GetUniqueId() + FRAMECHANNEL_REGISTER_URL_PART_THREE + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
            return m_FrameChannelUrl;
        }
    }
    private static string _UniqueId = String.Empty;
    /// <summary>
    /// Reads only the first line of the id file. A non-empty result is cached. An empty line or a
    /// read error leaves the cache empty, so the file is tried again on the next call.
    /// </summary>
    private static string GetUniqueId()
    {
        if (!String.IsNullOrEmpty(_UniqueId))
        {
            return _UniqueId;
        }
        try
        {
            using (StreamReader sr = new StreamReader(Constants.WzdActivePath + Constants.WzdIdFile))
            {
                String line;
                if ((line = sr.ReadLine()) != null)
                {
                    _UniqueId = line;
                }
            }
        }
        catch
        {
        }
        return _UniqueId;
    }

    /// <summary>
    /// Splits each line at its first '=', so a value may itself contain '='. For example, "URL =
    /// a=b" gives key "URL" and value "a=b". The file key is trimmed but sKey is not. The first
    /// matching line wins, and a missing file or key yields String.Empty.
    /// </summary>
    public static string GetAppSettings(string sKey)
    {
        string[] dStr = new string[2];
        string val = string.Empty;
        try
        {
            using (System.IO.StreamReader sr = new System.IO.StreamReader(Constants.WzdActivePath + Constants.WzdSettingsFile))
            {
                string sLine;

                while ((sLine = sr.ReadLine()) != null)
                {
                    int iIndex = sLine.IndexOf('=');
                    if (iIndex != -1)
                    {
                        dStr[0] = sLine.Substring(0, iIndex);
                        dStr[1] = sLine.Substring(iIndex + 1);

                        if (sKey == dStr[0].Trim())
                        {
                            val = dStr[1].Trim();
                            break;
                        }
                    }
                }
            }
        }
        catch
        {
        }
        return val;
    }
    /// <summary>
    /// Rewrites the whole file. Every other entry is copied back trimmed, all lines with this key
    /// (duplicates included) are dropped, and the new pair goes at the end. Setting a key therefore
    /// moves it last. A missing file is created with this one entry. Errors are swallowed.
    /// </summary>
    public static void SetAppSettings(string sKey, string sValue)
    {
        try
        {
            string[] dStr = new string[2];
            List<string> dSettings = new List<string>();

            if (System.IO.File.Exists(Constants.WzdActivePath + Constants.WzdSettingsFile) == true)
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(Constants.WzdActivePath + Constants.WzdSettingsFile))
                {
                    String sLine;

                    while ((sLine = sr.ReadLine()) != null)
                    {
                        int iIndex = sLine.IndexOf('=');
                        // Lines without '=', blank ones among them, are skipped as GetAppSettings
                        // skips them, so the settings after them are carried over.
                        if (iIndex == -1)
                        {
                            continue;
                        }
                        dStr[0] = sLine.Substring(0, iIndex);
                        dStr[1] = sLine.Substring(iIndex + 1);

                        if (sKey != dStr[0].Trim())
                        {
                            dSettings.Add(dStr[0].Trim() + "=" + dStr[1].Trim());
                        }
                    }
                }
            }
            // false opens the file for overwrite, so only the collected entries and the new pair
            // remain.
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(Constants.WzdActivePath + Constants.WzdSettingsFile, false))
            {
                foreach (String sString in dSettings)
                {
                    sw.WriteLine(sString);
                }
                sw.WriteLine(sKey + "=" + sValue);
            }
        }
        catch
        {
        }
    }
    // resize image while maintaining ratio
    public static Bitmap ResizeImageAndCenter(Bitmap bmp, int Width, int Height)
    {
        if (bmp == null)
        {
            return null;
        }
        Log("ResizeImageAndCenter");
        // When the sizes already match, the same object is returned. Otherwise bmp is disposed and
        // a new bitmap returned. Callers must therefore use only the return value afterwards.
        if (bmp.Width == Width && bmp.Height == Height)
        {
            Log("No ResizeImageAndCenter needed");
            return bmp;
        }
        try
        {
            // GetImgSize scales the source to fit by its longer side. The result is drawn onto a
            // new canvas of the target size, and the margins around it are left undrawn.
            Bitmap btnew = new Bitmap(Width, Height);
            Graphics gh = Graphics.FromImage(btnew);
            Size newSize = Utility.GetImgSize(bmp.Width, bmp.Height, Width, Height);
            // For example, a target of 800x480 with a scaled size of 640x480 gives x = 80 and y =
            // 0.
            int x = (Width - newSize.Width) / 2;
            int y = (Height - newSize.Height) / 2;
            // GetImgSize can return a side larger than the target, e.g. 800x600 for an 800x480
            // target. The offset is then clamped to 0 so drawing starts at the edge and the
            // overflow falls off one side.
            if (x < 0)
            {
                x = 0;
            }
            if (y < 0)
            {
                y = 0;
            }
            gh.DrawImage(bmp, new Rectangle(x, y, newSize.Width, newSize.Height), new Rectangle(0, 0, bmp.Width, bmp.Height), GraphicsUnit.Pixel);
            gh.Dispose();
            bmp.Dispose();
            return btnew;
        }
        catch (Exception ex)
        {
            Log("ResizeImageAndCenter Exception:" + ex.Message);
            return null;
        }
    }
    //stretch image doesn't maintain ratio
    public static Bitmap StretchImage(Bitmap bmp, int Width, int Height)
    {
        // Ownership follows ResizeImageAndCenter: the same object comes back when sizes match, and
        // otherwise the input is disposed.
        if (bmp == null)
        {
            return null;
        }
        Log("StretchImage");
        if (bmp.Width == Width && bmp.Height == Height)
        {
            Log("No StretchImage needed");
            return bmp;
        }
        try
        {
            Bitmap btnew = new Bitmap(Width, Height);
            Graphics gh = Graphics.FromImage(btnew);
            // Maps the whole source onto the whole target with no regard to aspect. A 400x300
            // source into 800x480 is scaled 2x horizontally and 1.6x vertically.
            gh.DrawImage(bmp, new Rectangle(0, 0, Width, Height), new Rectangle(0, 0, bmp.Width, bmp.Height), GraphicsUnit.Pixel);
            gh.Dispose();
            bmp.Dispose();
            return btnew;
        }
        catch (Exception ex)
        {
            Log("StretchImage Exception:" + ex.Message);
            return null;
        }
    }
    /// <summary>
    /// Fits an image to a window by its longer side. Width is used when width &gt; height, and
    /// height otherwise, so squares are fitted by height. The other side is scaled by the same
    /// ratio and rounded. Exactly equal sizes are returned unchanged.
    /// </summary>
    public static Size GetImgSize(int Width, int Height, int WindowsWidth, int WindowsHeight)
    {
            int h = 0;
            // Shrink branch, taken when either side exceeds the window. For example, 1600x1200
            // into 800x480 gives r = 2 and height 600, so the result is 800x600. The scaled short
            // side can still exceed the window.
            if (Width > WindowsWidth || Height > WindowsHeight)
            {
                bool bl = Width > Height ? true : false;
                if (bl)
                {
                    // Appending ".0" and parsing turns the integers into doubles. r is source
                    // pixels per window pixel.
                    double r = Double.Parse(Width.ToString() + ".0") / Double.Parse(WindowsWidth.ToString() + ".0");
                    double s = Double.Parse(Height.ToString() + ".0") / Double.Parse(r.ToString());
                    Double doubleh = Math.Round(s);
                    // Int16.Parse requires the rounded result to fit a 16-bit integer, 32767 at
                    // most, or it throws.
                    Int16 h1 = Int16.Parse(doubleh.ToString());
                    // h is 0 throughout, so the height returned is just the rounded h1.
                    return new Size(WindowsWidth, h1 - h);
                }
                else
                {
                    double r = Double.Parse(Height.ToString() + ".0") / Double.Parse(WindowsHeight.ToString() + ".0");
                    double w = Double.Parse(Width.ToString() + ".0") / Double.Parse(r.ToString());
                    Double doublew = Math.Round(w);
                    Int16 w1 = Int16.Parse(doublew.ToString());
                    return new Size(w1, WindowsHeight);
                }
            }
            else if (Width < WindowsWidth || Height < WindowsHeight)
            {
                bool bl = Width > Height ? true : false;
                if (bl)
                {
                    double r = Double.Parse(WindowsWidth.ToString() + ".0") / Double.Parse(Width.ToString() + ".0");
                    double s = Double.Parse(Height.ToString() + ".0") * Double.Parse(r.ToString());
                    Double doubleh = Math.Round(s);
                    Int16 h1 = Int16.Parse(doubleh.ToString());
                    return new Size(WindowsWidth, h1 - h);
                }
                else
                {
                    double r = Double.Parse(WindowsHeight.ToString() + ".0") / Double.Parse(Height.ToString() + ".0");
                    double w = Double.Parse(Width.ToString() + ".0") * Double.Parse(r.ToString());
                    Int16 w1 = Int16.Parse((Math.Round(w)).ToString());
                    return new Size(w1, WindowsHeight);
                }
            }
            else
            {
                return new Size(Width, Height);
            }
        }
    /// <summary>
    /// Decodes the file through a read-only stream and closes the stream in finally. Any failure,
    /// decoding included, is logged and returns null rather than throwing.
    /// </summary>
    private static Bitmap LoadPictureFromFlash(string path)
    {
        FileStream fs = null;

        try
        {
            Log("Load from local path " + path);
            fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            return new Bitmap(fs);
        }
        catch (Exception ex)
        {
            Log("LoadPictureFromFlash: " + ex.Message);

            return null;
        }
        finally
        {
            if (fs != null)
            {
                fs.Close();
            }
        }
    }
    /// <summary>
    /// Draws the picture at its native size, centred, without scaling. For 600x400 into 800x480, X
    /// = 100 and Y = 40. A larger picture gives negative offsets and is cropped equally at both
    /// edges. The input is disposed whenever a new bitmap is returned.
    /// </summary>
    public static Bitmap CenterPicture(Bitmap objOriginal, int Width, int Height)
    {
        if (objOriginal == null)
        {
            return null;
        }
        try
        {
            if (objOriginal.Width == Width && objOriginal.Height == Height)
            {
                Log("no centering required");
                return objOriginal;
            }
    
            Log("Center picture for " + objOriginal.Width + "X" + objOriginal.Height );

            Bitmap imgOutput = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(imgOutput);

            int X = (Width - objOriginal.Width) / 2;
            int Y = (Height - objOriginal.Height) / 2;

            g.DrawImage(objOriginal, X, Y);

            g.Dispose();
            objOriginal.Dispose();

            return imgOutput;

        }
        catch (Exception ex)
        {
            Log("CenterPicture Exception: " + ex.Message);
            return null;
        }
    }
    /// <summary>
    /// Handles three cases. An exact size match is returned as is. A picture smaller on both sides
    /// is centred unscaled. Anything else is scaled by GetImgSize and centred. Offsets are not
    /// clamped here, so an oversized scaled side is cropped evenly at both edges.
    /// </summary>
    private static Bitmap ResizePicture(Bitmap objOriginal, int Width, int Height)
    {
        if (objOriginal == null)
        {
            return null;
        }
        try
        {
            if(objOriginal.Width == Width && objOriginal.Height == Height)
            {
                Log("no resizing required");
                return objOriginal;
            }
            // Both sides must be strictly smaller. An 800x300 picture for 800x480 takes the
            // scaling path, where GetImgSize keeps it 800x300 and it is centred at (0, 90).
            if(objOriginal.Width < Width && objOriginal.Height < Height)
            {
                return CenterPicture(objOriginal, Width, Height);
            }
            Log("Resize picture from " + objOriginal.Width + "X" + objOriginal.Height); ;

            Bitmap imgOutput = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(imgOutput);

            Size newSize = Utility.GetImgSize(objOriginal.Width, objOriginal.Height, Width, Height);

            Rectangle srcRectangle = new Rectangle(0, 0, objOriginal.Width, objOriginal.Height);
            int centerW = (Width - newSize.Width) / 2;
            int centerH = (Height - newSize.Height) / 2;

            Rectangle destRectangle = new Rectangle(centerW, centerH, newSize.Width, newSize.Height);

            g.DrawImage(objOriginal, destRectangle, srcRectangle, GraphicsUnit.Pixel);

            g.Dispose();
            objOriginal.Dispose();

            return imgOutput;

        }
        catch (Exception ex)
        {
            Log("ResizePicture Exception: " + ex.Message);
            return null;
        }
    }
    /// <summary>
    /// Opens the file through the imaging factory to read its dimensions first. Below the size
    /// threshold, it tries the managed decoder and fitting. If that yields null, it falls back to a
    /// factory bitmap built directly at the scaled size. At or above the threshold, only the
    /// factory path is used.
    /// </summary>
    private static Bitmap LoadPictureFromFlashEx(string path, int Width, int Height)
    {
        OpenNETCF.Drawing.Imaging.IImage img = null;
        OpenNETCF.Drawing.Imaging.IImagingFactory fact = null;
        OpenNETCF.Drawing.Imaging.IBitmapImage bmpimage = null;
        try
        {
            Bitmap bm1 = null;
            // path.Length requires a non-null path. A null path throws and ends up in the general
            // catch, returning null.
            if (path.Length == 0)
            {
                return null;
            }
            if (!File.Exists(path))
            {
                return null;
            }
            fact = new OpenNETCF.Drawing.Imaging.ImagingFactoryClass();
            fact.CreateImageFromFile(path, out img);

            OpenNETCF.Drawing.Imaging.ImageInfo info;
            img.GetImageInfo(out info);

            // Both dimensions must be below the threshold. A 2000x800 picture fails the width test
            // and skips the managed decoder.
            if (info.Width < 1632 && info.Height < 916) //1632x916
            {
                bm1 = ResizePicture(LoadPictureFromFlash(path), Width, Height);

                if (bm1 != null)
                {
                    return bm1;
                }

                Log("LoadPicture fallback");

                Size NewSize = GetImgSize((int)info.Width, (int)info.Height, Width, Height);

                // The factory renders the image already scaled to NewSize, so CenterPicture only
                // has to offset it on the target-sized canvas.
                fact.CreateBitmapFromImage(img, (UInt32)NewSize.Width, (UInt32)NewSize.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb, OpenNETCF.Drawing.Imaging.InterpolationHint.InterpolationHintDefault, out bmpimage);

                return CenterPicture(OpenNETCF.Drawing.Imaging.ImageUtils.IBitmapImageToBitmap(bmpimage),
                    Width, Height);
            }
            else
            {
                Log("Picture larger than threshold");
            }
            // Reached only for pictures at or above the threshold, because the smaller branch
            // always returns.
            Size WindowSize = GetImgSize((int)info.Width, (int)info.Height, Width, Height);

            fact.CreateBitmapFromImage(img, (UInt32)WindowSize.Width, (UInt32)WindowSize.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb, OpenNETCF.Drawing.Imaging.InterpolationHint.InterpolationHintDefault, out bmpimage);
            return CenterPicture(OpenNETCF.Drawing.Imaging.ImageUtils.IBitmapImageToBitmap(bmpimage),
                Width, Height);

        }
        catch (OutOfMemoryException)
        {
            // Out-of-memory failures get their own log text. Both catches return null, so callers
            // see one failure value.
            Log("OutOfMemory LoadPictureFromFlashEx");
            return null;
        }
        catch (Exception ex)
        {
            Log("LoadPictureFromFlashEx: " + ex.Message);
            return null;
        }
        finally
        {
            // Runs on every exit path, including early returns. It releases whichever COM objects
            // were created and skips those never assigned.
            if(fact != null)
            {
                Log("factory disposed");
                System.Runtime.InteropServices.Marshal.ReleaseComObject(fact);
                fact = null;
            }
            if (bmpimage != null)
            {
                Log("IBitmapImage disposed");
                System.Runtime.InteropServices.Marshal.ReleaseComObject(bmpimage);
                bmpimage = null;
            }
            if (img != null)
            {
                Log("IImage disposed");
                System.Runtime.InteropServices.Marshal.ReleaseComObject(img);
                img = null;
            }
        }
    }

    /// <summary>
    /// Every non-null result of the private overload already measures Width x Height. StretchImage
    /// and ResizeImageAndCenter therefore hand that bitmap back as is.
    /// </summary>
    public static Bitmap LoadPictureFromFlashEx(string path, int Width, int Height, bool SpecialCase)
    {
        Bitmap bm1 = LoadPictureFromFlashEx(path, Width, Height);
        if (bm1 == null)
        {
            return null;
        }
        if (SpecialCase)
        {
            return Utility.StretchImage(bm1, Width, Height);
        }
        else
        {
            return Utility.ResizeImageAndCenter(bm1, Width, Height);
        }
    }
    /// <summary>
    /// Logs the three counts for the active path when the call succeeds. The value after the
    /// "TotalBytes:" label is TotalFreeBytes, and the one after "TotalBytes =" is the disk size.
    /// </summary>
    public static void PrintDiskSpace()
    {
        ulong TotalBytes = 0;
        ulong TotalFreeBytes = 0, InitialFreeSpace = 0;
        if (GetDiskFreeSpaceEx(BaseForm.WzdActivePath, out InitialFreeSpace, out TotalBytes, out TotalFreeBytes) != 0)
        {
            Log("Initial free space " + InitialFreeSpace + " TotalBytes: " + TotalFreeBytes + " TotalBytes = " + TotalBytes);
        }
    }
    /// <summary>
    /// Returns the bytes free to the caller on the user disk. The value stays 0 when
    /// GetDiskFreeSpaceEx fails.
    /// </summary>
    public ulong FreeSpaceUserDisk()
    {
        ulong TotalBytes = 0;
        ulong TotalFreeBytes = 0, InitialFreeSpace = 0;
        if (GetDiskFreeSpaceEx(BaseForm.WzdUserDiskPath, out InitialFreeSpace, out TotalBytes, out TotalFreeBytes) != 0)
        {
            Log("Initial free space " + InitialFreeSpace + " TotalBytes: " + TotalFreeBytes + " TotalBytes = " + TotalBytes);
        }

        return InitialFreeSpace;
    }
    /// <summary>
    /// True when any top-level window carries the monitor title, whatever its class.
    /// </summary>
    public static bool IsValdeVelMonitorRunning()
    {
        int temp = -1;
        temp = FindWindow(null, WzdValdeVelMonitorWindowTitle);
        if (temp > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Sends iMessage as WM_COMMAND to all top-level windows through HWND_BROADCAST. Any window
    /// handling that id reacts, not only the monitor.
    /// </summary>
    public static void SendMessageToValdeVelMonitor(int iMessage)
    {
        int temp = -1;
        temp = FindWindow(null, WzdValdeVelMonitorWindowTitle);
        SendMessage(HWND_BROADCAST, WM_COMMAND, iMessage, 0);
    }
    /// <summary>
    /// Returns nothing, so callers cannot tell whether the heartbeat was sent.
    /// </summary>
    public static void SendHeartBeat()
    {
        int temp = -1;
        temp = FindWindow(null, WzdValdeVelMonitorWindowTitle);
        // The command is broadcast only when a window titled ValdeVelMonitor exists.
        if (temp > 0)
        {
            SendMessage(HWND_BROADCAST, WM_COMMAND, ID_VALDEVEL_RUNNING, 0);
        }
    }

    /// <summary>
    /// Compares the primary screen's bounds. A square screen counts as portrait.
    /// </summary>
    public static bool IsPortrait()
    {
        int width, height;

        width = Screen.PrimaryScreen.Bounds.Width;
        height = Screen.PrimaryScreen.Bounds.Height;

        if (width > height)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
    /// <summary>
    /// Pings each host with a 1000 ms timeout. Any Success returns true, and any other status moves
    /// on to the next host. A null reply or an exception returns false at once without trying the
    /// remaining hosts. The finally logs memory after each attempt, the returning one included.
    /// </summary>
    public static bool TestInternetConnection_new()
    {
        PrintMemory("Enter TestInternetConnection");

        using (OpenNETCF.Net.NetworkInformation.Ping p = new OpenNETCF.Net.NetworkInformation.Ping())
        {
            foreach (string host in TEST_INTERNET_CONNECTION_IPS)
            {
                try
                {
                    Log(host + "....");
                    OpenNETCF.Net.NetworkInformation.PingReply rsp = p.Send(host, 1000);
                    if (rsp == null)
                    {
                        Log("reply is null");
                        return false;
                    }
                    else if (rsp.Status == OpenNETCF.Net.NetworkInformation.IPStatus.Success)
                    {
                        Log("Success - IP Address: " + rsp.Address.ToString() + " " + rsp.RoundTripTime.ToString());
                        return true;
                    }
                    else
                    {
                        Log(rsp.Status.ToString());
                    }
                }
                catch (Exception ex)
                {
                    Log("Error " + ex.Message);
                    return false;
                }
                finally
                {
                    PrintMemory("Leave TestInternetConnection");
                }
            }
            if (p != null)
            {
                p.Dispose();
            }
            else
            {
                Log("ping is null");
            }
        }
        return false;
    }

    public const string TEST_WIFI_URL = "http://www.yahoo.com";

    /// <summary>
    /// Uses InternetCheckConnection with the force-connection flag against TEST_WIFI_URL. Only the
    /// success or failure is logged and returned.
    /// </summary>
    public static bool TestInternetConnection()
    {
        if (NativeMethods.InternetCheckConnection(TEST_WIFI_URL, NativeMethods.FLAG_ICC_FORCE_CONNECTION, 0))
        {
            Log("Utility: TestInternetConnection successful");
            return true;
        }
        else
        {
            Log("Utility: TestInternetConnection fails");
            return false;
        }
    }
    public static bool IsNetworkOK(string strIP, string strSubnetMask)
    {
        if (strIP.Length == 0)
        {
            return false;
        }

        if (strIP == "0.0.0.0")
        {
            return false;
        }
        string[] ipArray = strIP.Split('.');

        if (ipArray.GetLength(0) == 0)
        {
            return false;
        }

        if (ipArray[0] == "169" && ipArray[1] == "254" && strSubnetMask == "255.255.0.0")
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Centres the form on the primary screen. An 800x480 screen with a 400x300 form gives a
    /// location of (200, 90). A form larger than the screen gets negative coordinates.
    /// </summary>
    public static void CenterForm(System.Windows.Forms.Form f)
    {
        int height, width;
        width = Screen.PrimaryScreen.Bounds.Width;
        height = Screen.PrimaryScreen.Bounds.Height;
        f.Location = new System.Drawing.Point((width / 2) - (f.Width / 2), (height / 2) - (f.Height / 2));
    }


    /// <summary>
    /// Asks up to three of the pool's addresses in turn for the time. Each attempt opens a new UDP
    /// socket on port 123, sends the 48-byte request, waits up to about five seconds and reads the
    /// reply. A failed attempt moves to the next address, and the first success ends the loop. bRet
    /// reports success, and DateTime.MinValue is returned otherwise.
    /// </summary>
    private static DateTime GetNTPTime(ref bool bRet)
    {
        DateTime retVal = DateTime.MinValue;
        byte[] ntpData = new byte[48];

        ntpData[0] = 0x1B; //LeapIndicator = 0 (no warning), VersionNum = 3 (IPv4 only), Mode = 3 (Client Mode)

        byte[] buffer = ntpData;

        // The DNS lookup sits outside the try, so a resolution error reaches the caller.
        // SyncServerTime catches it.
        System.Net.IPAddress[] addressList = System.Net.Dns.GetHostEntry("pool.ntp.org").AddressList;

        if (addressList.Length == 0)
        {
            bRet = false;
            return DateTime.MinValue;
        }

        bRet = false;

        // The UDP port number assigned to NTP is 123    
        System.Net.Sockets.Socket ntp_Socket = null;
        try
        {
            bool blnRetry = true;
            // The loop continues only while the last attempt asked for a retry. A successful reply
            // sets nothing back to true, so it stops after that address.
            for (int i = 0; ((i < Math.Min(3, addressList.Length)) && (blnRetry != false)); i++)
            {
                //Release socket and allocate for next attempt
                if (ntp_Socket != null)
                {
                    ntp_Socket.Close();
                }

                blnRetry = false;

                // NTP uses UDP
                System.Net.IPEndPoint ipEndPoint = new System.Net.IPEndPoint(addressList[i], 123);

                ntp_Socket = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork,
                System.Net.Sockets.SocketType.Dgram, System.Net.Sockets.ProtocolType.Udp);

                // Connect sets the default peer for the datagram socket. SendTo then targets the
                // same endpoint explicitly.
                ntp_Socket.Connect(ipEndPoint);

                //Sends the message to the server
                int retval = ntp_Socket.SendTo(buffer, ipEndPoint);
                if (retval <= 0)
                {
                    bRet = false;
                    blnRetry = true;
                    continue;
                }

                //Receive the response from the NTP server 
                System.Net.IPEndPoint RemoteEndPoint = new System.Net.IPEndPoint(System.Net.IPAddress.Any, 0);
                System.Net.EndPoint Remote = RemoteEndPoint;

                byte[] ntpDataTemp = new byte[64];

                //Wait for response
                int iWait = 5;
                // The post-decrement allows at most five one-second sleeps per address. If no data
                // has arrived after them, the attempt counts as timed out.
                while ((ntp_Socket.Available <= 0) && (iWait-- > 0))
                {
                    System.Threading.Thread.Sleep(1000);
                }
                if (ntp_Socket.Available == 0)
                {
                    bRet = false;
                    blnRetry = true;
                    continue;
                }

                int len = ntp_Socket.ReceiveFrom(ntpDataTemp, ref Remote);
                if (len <= 0)
                {
                    bRet = false;
                    blnRetry = true;
                    continue;
                }

                // Every failure path above uses continue, so blnRetry is always false here and the
                // reply is parsed.
                if (!blnRetry)
                {
                    byte[] intPart = new byte[4];
                    // Bytes 32 to 35 hold the whole seconds of the server's transmit timestamp,
                    // most significant byte first. They are copied in reverse because BitConverter
                    // reads little-endian here. The unsigned value takes all 32 bits.
                    intPart[0] = ntpDataTemp[35];
                    intPart[1] = ntpDataTemp[34];
                    intPart[2] = ntpDataTemp[33];
                    intPart[3] = ntpDataTemp[32];
                    uint IntPart = BitConverter.ToUInt32(intPart, 0);
                    bRet = true;
                    // NTP counts whole seconds from the start of 1900 in UTC. Adding them gives
                    // the server time in UTC, and the fractional seconds in bytes 36 to 39 are not
                    // used.
                    DateTime dtNew = new DateTime(1900, 1, 1);
                    retVal = dtNew.AddSeconds(IntPart);
                    Log("Success Setting time from timeserver index= " + i.ToString() + " addressList[i] = " + addressList[i].ToString());
                }
            }

            if (bRet)
                return retVal;
            else
                return DateTime.MinValue;
        }
        catch (System.Net.Sockets.SocketException ex)
        {
            bRet = false;
            return DateTime.MinValue;
        }
        catch (Exception ex)
        {
            bRet = false;
            return DateTime.MinValue;
        }
        finally
        {
            if (ntp_Socket != null)
            {
                ntp_Socket.Close();
            }
        }
    }
    //Sets the daylight saving time
    public static bool Daylight
    {
        // A missing AutoDST value defaults to 1, so automatic daylight saving reads as on unless
        // it is stored as 0.
        get
        {
            int autodst = (int)Microsoft.Win32.Registry.GetValue(
                    "HKEY_LOCAL_MACHINE\\Software\\Microsoft\\Clock",
                    "AutoDST", (object)1);

            if (autodst == 0)
                return false;
            else
                return true;
        }

        // Writes HomeDST and AutoDST together, both to 1 or both to 0.
        set
        {
            if (value == true)
            {
                Microsoft.Win32.Registry.SetValue(
                    "HKEY_LOCAL_MACHINE\\Software\\Microsoft\\Clock",
                    "HomeDST", 1);
                Microsoft.Win32.Registry.SetValue(
                    "HKEY_LOCAL_MACHINE\\Software\\Microsoft\\Clock",
                    "AutoDST", 1);
            }

            else
            {
                Microsoft.Win32.Registry.SetValue(
                    "HKEY_LOCAL_MACHINE\\Software\\Microsoft\\Clock",
                    "HomeDST", 0);
                Microsoft.Win32.Registry.SetValue(
                    "HKEY_LOCAL_MACHINE\\Software\\Microsoft\\Clock",
                    "AutoDST", 0);
            }
        }
    }
    /// <summary>
    /// Converts only the clock fields. Bias is the minutes added to local time to reach UTC,
    /// increased by the standard or daylight bias for the current state, then negated. For example,
    /// with Bias 300 and DaylightBias -60 in daylight time, the offset is -240, and UTC 02:30 gives
    /// 150 - 240 = -90, plus 1440 = 1350, which is 22:30.
    /// </summary>
    private static void LocalZoneTime(SystemTime tmUniversal, ref SystemTime tmLocal)
    {
        TimeZoneInformation tm = new TimeZoneInformation();
        TimeZoneState TimeZoneId = DateTimeHelper.GetTimeZoneInformation(ref tm);
        int GMTTOLocalOffset = tm.Bias;
        if (TimeZoneId == TimeZoneState.STANDARD)
        {
            GMTTOLocalOffset += tm.StandardBias;
        }
        else if (TimeZoneId == TimeZoneState.DAYLIGHT)
        {
            GMTTOLocalOffset += tm.DaylightBias;
        }
        GMTTOLocalOffset = -GMTTOLocalOffset;   //converting it to local to ,GMT mapping
        int tempHourInMinutes = tmUniversal.Hour * 60 + tmUniversal.Minute + GMTTOLocalOffset;
        // Wrapping keeps the minute count within one day. The date fields of tmLocal are left as
        // the caller passed them.
        if (tempHourInMinutes < 0)
        {
            tempHourInMinutes += 24 * 60;       //Wrapped at the start of the day
        }
        if (tempHourInMinutes >= 1440)
        {
            tempHourInMinutes -= 24 * 60;       //Wrapped at the end of the day
        }
        //Populating the output
        tmLocal.Hour = (short)(tempHourInMinutes / 60);
        tmLocal.Minute = (short)(tempHourInMinutes - tmLocal.Hour * 60);
        tmLocal.Second = tmUniversal.Second;
    }

    /// <summary>
    /// Starts from the current local date and time and replaces only hour, minute and second. The
    /// date therefore does not move when the offset crosses midnight.
    /// </summary>
    private static DateTime FromUniversalTime(DateTime utc)
    {
        SystemTime localTime = SystemTime.FromDateTime(DateTime.Now);
        SystemTime UTCTime = SystemTime.FromDateTime(utc);
        LocalZoneTime(UTCTime, ref localTime);
        return localTime.ToDateTime();
    }

    /// <summary>
    /// Sets only the local clock through DateTimeHelper.
    /// </summary>
    public static void setdatetime(DateTime dt1)
    {
        DateTimeHelper.LocalTime = dt1;
    }
    //Sets the date and time from the national time server 
    public static bool SyncServerTime()
    {
        // Runs a sync and discards the resulting local time, returning only success or failure.
        DateTime dt = default(DateTime);

        return SyncServerTime(ref dt);
    }
    //Sets the date and time from the national time server 
    public static bool SyncServerTime(ref DateTime dt)
    {
        // On success, it sets the UTC clock to the NTP time, then writes the converted local time
        // as LocalTime, as SystemTime, and as LocalTime again through setdatetime, so the clock
        // ends up as the last of these writes left it. dt receives the local time only on success
        // and is untouched on failure. Any exception returns false.
        try
        {
            bool bRet = false;

            DateTime newDT = GetNTPTime(ref bRet);

            if (bRet)
            {
                //Set the System Date/Time 
                DateTimeHelper.SystemTime = newDT;

                Log("Showing local time");

                DateTime dt1 = FromUniversalTime(newDT);

                DateTimeHelper.LocalTime = dt1;

                DateTimeHelper.SystemTime = dt1;

                setdatetime(dt1);

                dt = dt1;

                return true;
            }
            else
                return false;

        }
        catch (Exception ex)
        {
            return false;
        }
    }
}
}
