using System;
using System.Windows.Forms;

namespace FenvaNix
{
    /// <summary>
    /// Static facade over MyConstants: most members build a new MyConstants on every call and
    /// return its value, so nothing is cached here.
    /// </summary>
    public class Constants
    {
        public const string WzdAppSettings_SSID = "SSID";
        public const string WzdAppSettings_SecurityKey = "SECURITY_KEY";
        public const string WzdAppSettings_SecurityMode = "SECURITY_MODE";
        /// <summary>
        /// Static but not const, so these file names can be reassigned at run time.
        /// </summary>
        public static string WzdIdFile = "id.txt";
        public static string WzdSettingsFile = "SettingsValdeVel.txt";

        /// <summary>
        /// Security mode names stored under the SECURITY_MODE setting.
        /// </summary>
        public const string WEP = "WEP";
        public const string WEPPP64 = "WEPPP64";
        public const string WEPPP128 = "WEPPP128";
        public const string WPAPSK = "WPAPSK";
        public const string WPAPSKAES = "WPAPSKAES";
        public const string WPA = "WPA";
        public const string WPA2 = "WPA2";
        public const string UNSECURE = "UNSECURE";

        public static string URLSTARTSTRING = "http://";

        public enum PlatformBase
        {
            AU1250,
            PXA
        }

        // The platform we are on.
        public static PlatformBase Platform
        {
            // Maps MyConstants' platform to this enum: Sharp becomes AU1250 and every other
            // platform becomes PXA.
            get
            {
                MyConstants myConstants = new MyConstants();
                if (myConstants.Platform == MyConstants.PlatformBase.Sharp)
                    return PlatformBase.AU1250;
                else
                    return PlatformBase.PXA;
            }
        }

        // All the possible pictures
        public static string[] sFilters
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.sFilters;
            }
        }

        // All the possible video
        public static string[] sVideoFilters
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.sVideoFilters;
            }
        }

        // All the possible audio
        public static string[] sAudioFilters
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.sAudioFilters;
            }
        }
        /// <summary>
        /// All possible endings - Audio
        /// </summary>
        public static string[] sAudioEndings
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.sAudioEndings;
            }
        }
        /// <summary>
        /// All possible endings - Video
        /// </summary>
        public static string[] sVideoEndings
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.sVideoEndings;
            }
        }
        /// <summary>
        /// All possible endings - Pic
        /// </summary>
        public static string[] sPicEndings
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.sPicEndings;
            }
        }
        /// <summary>
        /// Disk Space Constant
        /// </summary>
        public static ulong DISKSPACE_LIMIT
        {
            // Sharp gets 1024 * 10 * 1024 = 10,485,760 and every other platform 1024 * 5 * 1024 =
            // 5,242,880; the arithmetic is int and is widened to ulong on return.
            get
            {
                MyConstants myConstants = new MyConstants();
                if (myConstants.Platform == MyConstants.PlatformBase.Sharp)
                    return (1024 * 10 * 1024);
                else
                    return (1024 * 5 * 1024);
            }
        }

        public static string ADAPTER_NAME
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.ADAPTER_NAME;
            }
        }

        public static string WIRED_ADAPTER_NAME
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.WIRED_ADAPTER_NAME;
            }
        }


        public static string WirelessNetworkSubKey
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.WirelessNetworkSubKey;
            }
        }

        public static string EthernetNetworkSubKey
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.EthernetNetworkSubKey;
            }
        }
        /// <summary>
        /// Max Media count
        /// </summary>
        public static int MAX_MEDIA
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.MAX_MEDIA;
            }
        }
        /// <summary>
        /// The Capacity
        /// </summary>
        public static string CAPACITY
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.CAPACITY;
            }
        }
        /// <summary>
        /// The Application bin path
        /// </summary>
        public static string WzdBinPath
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.WzdBinPath;
            }

        }
        /// <summary>
        /// Active Ads Path
        /// </summary>
        public static string WzdActivePath
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.WzdActivePath;
            }
        }
        /// <summary>
        /// The Default Active Ads path
        /// </summary>
        public static string WzdDefaultActivePath
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.WzdDefaultActivePath;
            }
        }
        /// <summary>
        /// The Control point path for the web service
        /// </summary>
        public static string WzdControlPoint
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.WzdControlPoint;
            }
        }
        /// <summary>
        /// Video Player to Play a video
        /// </summary>
        public static string WzdVideoPlayer
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.WzdVideoPlayer;
            }
        }
        /// <summary>
        /// User path
        /// </summary>
        public static string WzdUserPath
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.WzdUserPath;
            }
        }
        /// <summary>
        /// Nand Flash
        /// </summary>
        public static string WzdNandFlashPath
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.WzdNandFlashPath;
            }
        }
        /// <summary>
        /// Cache Path
        /// </summary>
        public static string WzdCachePath
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.WzdCachePath;
            }
        }
        /// <summary>
        /// Update Path
        /// </summary>
        public static string WzdUpdatePath
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.WzdUpdatePath;
            }
        }
        /// <summary>
        /// Flash Card Path
        /// </summary>
        public static string WzdFlashCardPath
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.WzdFlashCardPath;
            }
        }
        /// <summary>
        /// Thumbdrive Path
        /// </summary>
        public static string WzdThumbDrivePath
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.WzdThumbDrivePath;
            }
        }
        /// <summary>
        /// SDFlash Path
        /// </summary>
        public static string WzdSDFlashPath
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.WzdSDFlashPath;
            }
        }

        /// <summary>
        /// Total number of rows for thumbnails 
        /// </summary>
        public static int MAX_ROW
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.MAX_ROW;
            }
        }

        /// <summary>
        /// Information used to manage Thumbnail scrollbar
        /// </summary>
        public static int DOWN_SCROLL_BAR
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.DOWN_SCROLL_BAR;
            }
        }
        /// <summary>
        /// Information used to manage Thumbnail scrollbar
        /// </summary>
        public static int DOWN_SCROLL_BAR_EX
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.DOWN_SCROLL_BAR_EX;
            }
        }

        /// <summary>
        /// Vertical Spacing property for the Thumbnails
        /// </summary>
        public static float ThumbVerticalSpacing
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.ThumbVerticalSpacing;

            }
        }
        /// <summary>
        /// Thumbnail Width
        /// </summary>
        public static int ThumbWidth
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.ThumbWidth;

            }
        }
        /// <summary>
        /// Thumbnail Height
        /// </summary>
        public static int ThumbHeight
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.ThumbHeight;

            }
        }
        /// <summary>
        /// Horizontal spacing for the thumbnails
        /// </summary>
        public static int ThumbHorizontalSpace
        {
            get
            {
                MyConstants myConstants = new MyConstants();
                return myConstants.ThumbHorizontalSpace;

            }
        }

        /// <summary>
        /// Video Settings
        /// </summary>
        /// <param name="hwnd">Owner handle</param>
        /// <param name="x">Left</param>
        /// <param name="y">Top</param>
        /// <param name="width">Width</param>
        /// <param name="height">Height</param>
        /// <param name="bVideoRepeat">Repeat</param>
        public static void SetVideoParam(IntPtr hwnd, int x, int y, int width, int height, bool bVideoRepeat)
        {
            // A fresh MyConstants per call, so any state these calls rely on must live outside the
            // instance.
            MyConstants myConstants = new MyConstants();
            myConstants.SetVideoParam(hwnd, x, y, width, height, bVideoRepeat);
        }
        /// <summary>
        /// Does the com needs to be initialized for the automotion software
        /// </summary>
        /// <returns>Int value representing the status</returns>
        public static int InitCom()
        {
            MyConstants myConstants = new MyConstants();
            return myConstants.InitCom();
        }
        /// <summary>
        /// Release CoM
        /// </summary>
        /// <returns>Int value representing the status</returns>
        public static int ReleaseCom()
        {
            MyConstants myConstants = new MyConstants();
            return myConstants.ReleaseCom();
        }
        /// <summary>
        /// Does media has an error
        /// </summary>
        /// <returns>true or false</returns>
        public static bool MediaPlaybackError()
        {
            MyConstants myConstants = new MyConstants();
            return myConstants.MediaPlaybackError();
        }
        /// <summary>
        /// Obtains Duration in milli seconds
        /// </summary>
        /// <returns>Duration in milli seconds</returns>
        public static int GetDuration()
        {
            MyConstants myConstants = new MyConstants();
            return myConstants.GetDuration();
        }
        /// <summary>
        /// Obtains the current position in milli seconds
        /// </summary>
        /// <returns>Current position in milli seconds for Video</returns>
        public static int GetCurrentPosition()
        {
            MyConstants myConstants = new MyConstants();
            return myConstants.GetCurrentPosition();
        }
        /// <summary>
        /// Is video playing
        /// </summary>
        /// <returns>true or false</returns>
        public static int IsPlaying()
        {
            MyConstants myConstants = new MyConstants();
            return myConstants.IsPlaying();
        }
        /// <summary>
        /// Stop Video
        /// </summary>
        /// <returns>true or false</returns>
        public static int Stop()
        {
            MyConstants myConstants = new MyConstants();
            return myConstants.Stop();
        }
        /// <summary>
        /// Pause Video
        /// </summary>
        /// <returns>true or false</returns>
        public static int Pause()
        {
            MyConstants myConstants = new MyConstants();
            return myConstants.Pause();
        }
        /// <summary>
        /// Play Video
        /// </summary>
        /// <param name="sPath">Path Of Video</param>
        /// <returns>true or false</returns>
        public static int Play(string sPath)
        {
            MyConstants myConstants = new MyConstants();
            return myConstants.Play(sPath);
        }
        /// <summary>
        /// Find Process
        /// </summary>
        /// <param name="strProcessName">Process Name</param>
        /// <returns>true or false</returns>
        public static int FindProcess(string strProcessName)
        {
            MyConstants myConstants = new MyConstants();
            return myConstants.FindProcess(strProcessName);
        }

        /// <summary>
        /// Forwards to MyConstants; PowerOn and PowerOff call this before changing the power state.
        /// </summary>
        public static void TurnOnBackLight( bool YesNo )
        {
        
            MyConstants myConstants = new MyConstants();
            myConstants.TurnOnBackLight( YesNo );
        }
        /// <summary>
        /// Returns wether the frame is switched off or
        /// not.
        /// </summary>
        public static bool IsPowerOff()
        {
            MyConstants myConstants = new MyConstants();
            return myConstants.IsPowerOff();
        }
        /// <summary>
        /// Marks the frame as switched off (true) or on (false).
        /// </summary>
        /// <param name="value"></param>
        public static void SetPowerOff(bool value)
        {
            // Passes the value to a new MyConstants instance; it persists only if MyConstants
            // keeps it in shared state.
            MyConstants myConstants = new MyConstants();
            myConstants.SetPowerOff(value);
        }
        /// <summary>
        /// Power On Off using voltage
        /// </summary>
        public static void PowerOnOff()
        {
            MyConstants myConstants = new MyConstants();
            myConstants.PowerOnOff();
        }

        /// <summary>
        /// Order matters: the backlight is switched on first, then the state is marked as forced
        /// on, then LAST_STATE is saved as "SignHome" so the setting reflects the sign being on.
        /// </summary>
        public static void PowerOn()
        {
            
            TurnOnBackLight(true);
            BaseForm.CurrentPowerSt = BaseForm.PowerState.ForcedPowerOn;
            XmlSSettings.updateSetting(BaseForm.WzdAppSettings, BaseForm.WzdAppSettings_LastState, BaseForm.WzdAppSettings_SignHome);
        }

        /// <summary>
        /// Unlike PowerOn, this does not update LAST_STATE, so the saved setting keeps its previous
        /// value.
        /// </summary>
        public static void PowerOff()
        {
            TurnOnBackLight(false);
            BaseForm.CurrentPowerSt = BaseForm.PowerState.Sleep;
        }

    }
}
