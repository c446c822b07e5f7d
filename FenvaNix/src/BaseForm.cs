/*
 * Serves as the shared static toolkit for the sign screens. It holds path and settings-key
 * constants, works out the frame model from marker files in WzdBinPath, and caches a registration
 * address built from that model, the id in id.txt and the assembly version. A downloaded picture
 * goes from DownloadPicture, which asks the server for a JPEG sized for the model, through
 * ResizePicture, GetImgSize and CenterPicture onto a bitmap that is exactly m_ScreenWidth by
 * m_ScreenHeight. LoadPictureThumbnail tries the embedded EXIF thumbnail first and decodes the
 * full image only when there is none. The storage scans walk a drive root recursively and list the
 * folders that hold media, classified by the file endings in Constants. Settings live in two
 * places: XmlSSettings keeps the XML file, and a plain key=value text file is guarded by a busy
 * flag and mirrored in an in-memory cache, which answers when the file can't be read.
 */
using System;
using System.Drawing;
using System.IO;
using Microsoft.WindowsCE.Forms;
using OpenNETCF.Drawing.Imaging;
using OpenNETCF.IO;
using OpenNETCF.Runtime.InteropServices;
using Valtatia.Drawing;
using Valtatia.Net;
using Valtatia.Windows.Forms;
using Valtatia.Windows.Forms.Animation;

using System.Runtime.InteropServices;
using System.Collections;
using System.Windows.Forms;
using System.Threading;

namespace FenvaNix
{
    //represent base form for all the forms
    public class BaseForm
    {
        #region PUBLIC CONSTANTS
        public const string WzdStartIconDown = "start-icon-down.png";
        public const string WzdStartIconUp = "start-icon-up.png";
        public const string WzdSettingsIconDown = "settings_icon_down.png";
        public const string WzdSettingsIconUp = "settings_icon_up.png";
        public const string WzdSignChannelIconDown = "signchannel-icon-down.png";
        public const string WzdSignChannelIconUp = "signchannel-icon-up.png";
        public const string WzdClockIconDown = "Clock-icon-down.png";
        public const string WzdClockIconUp = "Clock-icon-up.png";
        public const string WzdDayAndNighIconDown = "DayandNight-down.png";
        public const string WzdDayAndNighIconUp = "DayandNight-up.png";
        public static string START_BACKGROUND_ICON_LOCATION;
        public static string SETTINGS_BACKGROUND_ICON_LOCATION;
        public static string SETTINGS_BACKGROUND_BOX_ICON_LOCATION;
        public static string BROWSE_BACKGROUND_ICON_LOCATION;
        public static string UPDATE_BACKGROUND_ICON_LOCATION;
        public static string UPDATE_BACKGROUND_BOX_ICON_LOCATION;
        public static string DSLOGO_ICON_LOCATION;

        /// <summary>
        /// WzdIconsPath ends in a backslash, so a bare icon file name such as the Wzd*Icon
        /// constants above can be appended to it with no separator.
        /// </summary>
        public const string WzdIconsPath = "\\NAND_Disk\\Bin\\Icons\\";
        public const string WzdMainAppMonitor = "ValdeVelMonitor.exe";
        public const string WzdValdeVelLogoAnimation = "ValdeVel_Logo_Animation.mp4";
        public const string WzdVideoPlayer = "EVRALIXVideoPlayer.exe";
        public const string WzdAudioPlayer = "EVRALIXAudioPlayer.exe";
        public const string WzdAudioPlayerClassName = "EVRALIXAudioPlayer";
        public const string WzdVideoPlayerClassName = "EVRALIXVideoPlayer";
        public static string WzdPartnerTypeFileName = "PartnerType.txt";
        public static string WzdPartnerSignChannel = "SignChannel";
        /// <summary>
        /// These marker files are only tested for existence under WzdBinPath. FrameType checks the
        /// first three, SignChannelUrl also checks the three *SC.txt files, and in both the first
        /// file found wins.
        /// </summary>
        public const string WzdMF8115File = "MF8115.txt";
        public const string WzdMF8104File = "MF8104.txt";
        public const string WzdSP2200File = "SP2200.txt";
        public const string WzdMF8104SCFile = "MF8104SC.txt";
        public const string WzdMF8115SCFile = "MF8115SC.txt";
        public const string WzdSP2200SCFile = "SP2200SC.txt";
        public static string WzdBinPath = "\\NAND_Disk\\Bin\\";
        public static string WzdActivePath = "\\NAND_Disk\\Bin\\Active\\";
        /// <summary>
        /// These are the model ids stored in m_FrameType. DownloadPicture compares FrameType
        /// against them to choose the requested JPEG size, and DSSP2200 also serves as the product
        /// id for the SP2200 marker in SignChannelUrl.
        /// </summary>
        public const string DSMF8115 = "DSMF8115";
        public const string DSMF8104 = "DSMF8104";
        public const string DSSP2200 = "SP2200";
        /// <summary>
        /// These are product ids for SignChannelUrl. The plain ...SC forms go with the MF8104 and
        /// MF8115 marker files, and the ...SC2 forms go with the *SC.txt marker files.
        /// </summary>
        public const string EVRALIX2200SC = "EVRALIX2200SC";
        public const string EVRALIX8115SC = "EVRALIX8115SC";
        public const string EVRALIX8104SC = "EVRALIX8104SC";
        public const string EVRALIX8115SC2 = "EVRALIX8115SC2";
        public const string EVRALIX8104SC2 = "EVRALIX8104SC2";
        public const string EVRALIX2200SC2 = "EVRALIX2200SC2";
        /// <summary>
        /// Default data folders for the two board variants; the WzdDefaultDataPath property picks
        /// one each time it is read.
        /// </summary>
        public static string WzdDefaultDataPathDeimos = "\\NAND_Disk\\Bin\\DPF\\";
        public static string WzdDefaultDataPathPXA = "\\USER_Disk\\DPF\\";
        public const int USB_REMOVED = 0;
        public const int USB_INSERTED = 1;
        public const int SD_REMOVED = 2;
        public const int SD_INSERTED = 3;

        /// <summary>
        /// FrameType fills this on its first read and reuses it afterwards; an empty string means
        /// the model has not been detected yet for this instance.
        /// </summary>
        public string m_FrameType = string.Empty;

        public static string m_FlagFile = "\\NAND_Disk\\Bin\\Active\\flag.txt";
        public static string m_FlagFile_update = "\\NAND_Disk\\Bin\\Active\\flag_update.txt";

        public static string WzdUpdateFile = "Update.txt";
        /// <summary>
        /// Read once during static initialization from the system metrics. SetScreenSize can
        /// override both values, and every scaling method below sizes its output from them.
        /// </summary>
        public static int m_ScreenWidth = Valtatia.Windows.Forms.NativeMethods.GetSystemMetrics(SM.CXSCREEN);
        public static int m_ScreenHeight = Valtatia.Windows.Forms.NativeMethods.GetSystemMetrics(SM.CYSCREEN);
        public static string URLSTARTSTRING = "http://";

        /// <summary>
        /// Pieces of SignChannelUrl, joined in this order with the product id, the unique id and
        /// the assembly version placed between them.
        /// </summary>
        private static string SIGNCHANNEL_REGISTER_URL_PART_ONE = "http://rss.feedservice.example/productid=";
        private static string SIGNCHANNEL_REGISTER_URL_PART_TWO = "/frameid=";
        private static string SIGNCHANNEL_REGISTER_URL_PART_THREE = "/firmware=";

        protected const string WzdIdFile = "id.txt";
        protected const string WzdLogFile = "log.txt";
        public static string WzdUserDiskPath = "\\USER_Disk\\";
        public static string WzdUserPath = Constants.WzdUserPath;
        public static string WzdAppSettings_TimeZone = "TimeZone";
        public static string WzdAppSettings_DaylighttimeSaving = "DaylighttimeSaving";
        public static string WzdAppSettings_AutoUpdationTime = "AutoUpdationTime";
        public static string WzdAppSettings_ShowCLock = "ShowClock";
        public static string WzdAppSettings_SlideShowSource = "SlideShowSource";

        public static string WzdAppSettings_SlideShowSource_SignChannel = "SignChannel";
        public static string WzdAppSettings_SlideShowSource_EVRALIXSignControl = "EVRALIXSignControl";
        public static string WzdAppSettings_SlideShowSource_RssFeed = "RssFeed";
        public static string EVRALIXSampleRssURL = "http://rssfeed.example/sample1.xml";

        /// <summary>
        /// Built once during static initialization, which runs in text order, so WzdUserPath is
        /// already set here; assigning WzdUserPath later does not change this value.
        /// </summary>
        public static string WzdFtpPath = WzdUserPath + "ftproot\\";

        public static System.Drawing.Color FocusedButtonBackColor = System.Drawing.Color.SteelBlue;
        public static string WzdFlashCardPath = "\\CF_DISK\\";
        public static string WzdThumbDrivePathPXA = "\\USB_DISK\\";
        public static string WzdThumbDrivePathDeimos = "\\USB DISK\\";
        public static string WzdNandFlashPath = "\\NAND_Disk\\Bin\\DPF";
        public static string WzdSDFlashPathPXA = "\\SDMMC_DISK\\";
        public static string WzdSDFlashPathDeimos = "\\USB DISK2\\";

        public static string[] sAudioEndings = Constants.sAudioEndings;
        public static string[] sVideoEndings = Constants.sVideoEndings;
        public static string[] sPicEndings = Constants.sPicEndings;

        public static string FOLDER_ICON_LOCATION = "ValdeVel.Icon.ico_basicfolder.png";
        public static string CHECK_ICON_LOCATION = "ValdeVel.Icon.ico_check.png";
        public static string VIDEO_ICON_LOCATION = "ValdeVel.Icon.ico_video.png";
        public static string VIDEO2_ICON_LOCATION = "ValdeVel.Icon.video.jpg";
        public static string AUDIO_ICON_LOCATION = "ValdeVel.Icon.ico_music.png";
        public static string AUDIO_LARGE_ICON_LOCATION = "ValdeVel.Icon.ico_music2.png";
        public static string PROGRESS_ICON_LOCATION = "ValdeVel.Icon.Progress.jpg";
        public static string MUTE_ICON_LOCATION = "ValdeVel.Icon.ico_mute.png";
        public static string LOCK_ICON_LOCATION = "ValdeVel.Icon.ico_lock1.png";
        public static string NO_RATING_ICON_LOCATION = "ValdeVel.Icon.ico_no_star.png";
        public static string KEYBUTTON_ICON_LOCATION = "ValdeVel.Icon.Button.PNG";
        public static string KEYSELBUTTON_ICON_LOCATION = "ValdeVel.Icon.SelButton.PNG";
        public static string BUTTON_BACK_ICON_LOCATION = "ValdeVel.Icon.btn_back.png";
        public static string BUTTON_PLAY_ICON_LOCATION = "ValdeVel.Icon.btn_play.png";
        public static string BUTTON_SELECT_ICON_LOCATION = "ValdeVel.Icon.btn_select.png";
        public static string SUB_MENU_BAR = "ValdeVel.Icon.action_box.png";
        public static string SUB_MENU_SELECTED = "ValdeVel.Icon.action_button.png";
        public static string MENUBAR_BROWSE_ICON_LOCATION = "ValdeVel.Icon.menubar_browse.png";
        public static string IMAGE_FOLDER_ICON_LOCATION = "ValdeVel.Icon.ico_image_folder.png";
        public static string MUSIC_FOLDER_ICON_LOCATION = "ValdeVel.Icon.ico_music_folder.png";
        public static string VIDEO_FOLDER_ICON_LOCATION = "ValdeVel.Icon.ico_video_folder.png";
        public static string FRAMECHANNELINTEGRATION_ICON_LOCATION = "FrameChannelIntegration.PNG";

        public static string DOWN_ICON_LOCATION = "ValdeVel.Icon.downarrow.png";
        public static string UP_ICON_LOCATION = "ValdeVel.Icon.uparrow.png";
        protected static string SMILY_ICON_LOCATION;
        protected const string DEFAULT_SET_ICON_LOCATION = "ValdeVel.Icon.ico_defaulttag.png";
        protected const string TAG_ICON_LOCATION = "ValdeVel.Icon.ico_tag.png";
        protected const string DATE_TAKEN_ICON_LOCATION = "ValdeVel.Icon.ico_date.png";
        protected const string RATING_ICON_LOCATION = "ValdeVel.Icon.ico_star.png";
        protected const string CHANGE_SETTINGS_ICON_LOCATION = "ValdeVel.Icon.ico_settings.png";
        protected const string PLAY_ICON_LOCATION = "ValdeVel.Icon.ico_play.png";
        protected const string PAUSE_ICON_LOCATION = "ValdeVel.Icon.ico_pause.png";
        protected const string UNLOCK_ICON_LOCATION = "ValdeVel.Icon.ico_unlock1.png";
        protected const string SIGNCHANNEL_ICON_LOCATION = "ValdeVel.Icon.signchannel.png";
        protected const string FIVE_BAR_ICON_LOCATION = "ValdeVel.Icon.ico_wifi_5.png";
        protected const string FOUR_BAR_ICON_LOCATION = "ValdeVel.Icon.ico_wifi_4.png";
        protected const string THREE_BAR_ICON_LOCATION = "ValdeVel.Icon.ico_wifi_3.png";
        protected const string TWO_BAR_ICON_LOCATION = "ValdeVel.Icon.ico_wifi_2.png";
        protected const string ONE_BAR_ICON_LOCATION = "ValdeVel.Icon.ico_wifi_1.png";
        protected const string NO_BAR_ICON_LOCATION = "ValdeVel.Icon.ico_wifi_0.png";
        private const string SCROLL_UP_ICON_LOCATION = "ValdeVel.Icon.ico_butup.png";
        private const string SCROLL_DOWN_ICON_LOCATION = "ValdeVel.Icon.ico_butdown.png";
        protected const string SCROLL_UP_HIGHLIGHT_ICON_LOCATION = "ValdeVel.Icon.ico_scrollup_highlight.png";
        protected const string SCROLL_DOWN_HIGHLIGHT_ICON_LOCATION = "ValdeVel.Icon.ico_scrolldown_highlight.png";
        protected const string FLICKR_ICON_LOCATION = "ValdeVel.Icon.ico_flickr.png";
        protected const string MSLIVE_ICON_LOCATION = "ValdeVel.Icon.ico_mslivespaces.png";
        protected const string WEBSHOTS_ICON_LOCATION = "ValdeVel.Icon.ico_webshots.png";
        protected const string COMPUTER_ICON_LOCATION = "ValdeVel.Icon.ico_computer.png";
        protected const string CABINET_ICON_LOCATION = "ValdeVel.Icon.ico_cabinet.png";
        protected const string CAMERA_ICON_LOCATION = "ValdeVel.Icon.ico_camera.png";
        public const string FILE_ICON_LOCATION = "ValdeVel.Icon.ico_file.png";
        protected const string PLAY_FUNCTION_ICON_LOCATION = "ValdeVel.Icon.Play.png";
        protected const string DELETE_FUNCTION_ICON_LOCATION = "ValdeVel.Icon.Delete.png";
        protected const string COPY_FUNCTION_ICON_LOCATION = "ValdeVel.Icon.Copy.png";
        protected const string SHARE_FUNCTION_ICON_LOCATION = "ValdeVel.Icon.Share.png";
        protected const string SELECT_FUNCTION_ICON_LOCATION = "ValdeVel.Icon.Select.png";
        protected const string PLAY_ALL_FUNCTION_ICON_LOCATION = "ValdeVel.Icon.PlayAll.png";
        protected const string DPF_ICON_UP_LOCATION = "ValdeVel.Icon.ico_dpfup.png";
        protected const string DPF_ICON_DOWN_LOCATION = "ValdeVel.Icon.ico_dpfdown.png";
        protected const string FEED_ICON_LOCATION = "ValdeVel.Icon.feed.png";
        protected const string FRAMECHANNEL_ICON_LOCATION = "ValdeVel.Icon.framechannellogo.jpg";
        protected const string WIRELESSTOWER_ICON_LOCATION = "ValdeVel.Icon.wirelesstower.png";
        protected const string WIRELESSTOWERNO_ICON_LOCATION = "ValdeVel.Icon.wirelesstono.png";
        protected const string THEME_ICON_LOCATION = "ValdeVel.Icon.ico_theme.png";
        protected const string MEMORYFRAME_ICON_LOCATION = "ValdeVel.Icon.ico_memoryframe.png";
        protected const string SELECTALLPHOTOS_ICON_LOCATION = "ValdeVel.Icon.Selectallphotos.png";
        protected const string PRESSOK_ICON_LOCATION = "ValdeVel.Icon.pressOK.png";
        protected const string THUMBNAIL_ICON_LOCATION = "ValdeVel.Icon.ico_thumbnail.png";

        public static string WzdAppSettings_Background_Music = "BACKGROUND_MUSIC";
        protected const string WzdAppSettings_MusicPlaybackMode = "MUSIC_PLAYBACK_MODE";
        protected const string SEQUENTIAL = "SEQUENTIAL";
        protected const string WzdAppSettings_MusicRepeat = "MUSIC_REPEAT";
        public static string RANDOM = "RANDOM";
        public static string YES = "YES";
        public static string NO = "NO";

        private const string WzdSettingsFileName = "SettingsValdeVel.xml";
        
        public const string WzdSettings = "Settings";
        public const string WzdAppSettings = "AppSettings";
        public const string WzdWifiSettings = "WifiSettings";
        public const string WzdAppSettings_LastState = "LAST_STATE";
        public const string WzdAppSettings_CurrentState = "CURRENT_STATE";
        public const string WzdAppSettings_Brightness_Control = "BRIGHTNESS_CONTROL";
        public const string WzdAppSettings_State_SlideShowSignChannel = "SlideShowSignChannel";
        public const string WzdAppSettings_State_SlideShowEVRALIXSignControl = "SlideShowEVRALIXSignControl"; 
        public const string WzdAppSettings_State_SlideShowRSSFeed = "SlideShowRssFeed";
        public const string WzdAppSettings_State_SlideShowIntExtMemory = "SlideShowIntExtMemory";
        public const string WzdAppSettings_State_FtpScan = "FtpScan";
        public const string WzdAppSettings_SignHome = "SignHome";
        public const string WzdAppSettings_WifiKeyBoard = "WifiKeyBoard";
        public const string WzdAppSettings_Play = "Play";
        public const string WzdAppSettings_BlankSignChannel = "BlankSignChannel";
        public const string WzdAppSettings_BlankSignControl = "BlankEVRALIXSignControl";
        public const string WzdAppSettings_BlankEVRALIXSmil = "BlankEVRALIXSmil";
        public const string WzdAppSettings_Settings = "Settings";
        public const string WzdAppSettings_Wifi = "Wifi";
        public const string WzdAppSettings_MediaManager = "MediaManager";
        public const string WzdAppSettings_CalenderTime = "CalenderTime";
        public const string WzdAppSettings_PowerManager = "PowerManager";
        public const string WzdAppSettings_QualityControl = "QualityControl";
        public const string WzdAppSettings_LoggingStatus = "LoggingStatus";
        public const string WzdAppSettings_LoggingFileNumber = "LoggingFileNumber";

        public const string WzdAppSettings_PowerStatus = "PowerStatus";
        public const string WzdAppSettings_CurrentPowerState = "CurrentPowerState";
        public const string WzdAppSettings_SleepTime = "SleepTime";
        public const string WzdAppSettings_WakeTime = "WakeTime";
        public const string WzdAppSettings_SleepAMPM = "SleepAMPM";
        public const string WzdAppSettings_WakeAMPM = "WakeAMPM";

        public const string WzdAppSettings_SlideIndex = "SlideIndex";
        public const string WzdAppSettings_Orientation = "Orientation";
        public const string WzdAppSettings_FrameLocked = "FRAME_LOCK";
        public const string WzdAppSettings_Volume_Index = "VOLUME_INDEX";
        public const string WzdAppSettings_RSSURL = "RSSURL";
        public const string WzdAppSettings_RESERVEITURL = "RESERVEITURL";
        public const string WzdAppSettings_RESERVE_LAST_MODIFIED = "RESERVE_LAST_MODIFIED";
        public const string WzdAppSettings_DSISIGNCONTROLURL_LAST_PUBLISH = "DSISIGNCONTROLURL_LAST_PUBLISH";

        public const string WzdAppSettings_DSISIGNCONTROLURL = "DSISIGNCONTROLURL";
        public const string WzdAppSettings_DSISIGNCONTROLPURL = "DSISIGNCONTROLPURL";
        public const string WzdAppSettings_DSISIGNCONTROLLURL = "DSISIGNCONTROLLURL";
        public const string WzdAppSettings_DSISIGNCONTROLSURL = "DSISIGNCONTROLSURL";
        public const string WzdAppSettings_DSISIGNCONTROLUSERNAME = "DSISIGNCONTROLUSERNAME";
        public const string WzdAppSettings_DSISIGNCONTROLPASSWORD = "DSISIGNCONTROLPASSWORD";
        public const string WzdAppSettings_DSISIGNCONTROLdISPLAYNAME = "DSISIGNCONTROLDISPLAYNAME";
        public const string WzdAppSettings_FTP_PASSWORD = "FTPPASSWORD";
        public const string DEFAULT_FTP_PWD = "<default-ftp-password>";


        public static string WzdSettingsFile = "Settings.txt";
        public static string WzdMusicList = "Musiclist.txt";
        /// <summary>
        /// Holds DictionaryItem entries, one per key. CacheSettings updates it after every
        /// text-settings read or write, and GetCachedSettings consults it when the file can't be
        /// read.
        /// </summary>
        private static System.Collections.ArrayList m_Dictionary = new System.Collections.ArrayList();
        public static string DEFAULT_SLIDESHOW_DURATION = "5";

        /// <summary>
        /// Cached first line of id.txt. Empty means it has not been read yet or the read failed, so
        /// GetUniqueId tries the file again on its next call.
        /// </summary>
        private static string _UniqueId = string.Empty;
        /// <summary>
        /// Process-wide power state, starting as Wake until other code assigns it.
        /// </summary>
        public static BaseForm.PowerState CurrentPowerSt = BaseForm.PowerState.Wake;
        /// <summary>
        /// Pixels taken off each dimension of the fit size in GetImgSize; with 1, a fitted image is
        /// one pixel narrower and shorter than the screen would allow.
        /// </summary>
        protected static int ScreenAdjust = 1;

        public enum PowerState : int
        {
            Sleep = 0,
            Wake = 1,
            ForcedPowerOn = 2,
        }

        #endregion
        /// <summary>
        /// Root of the USB drive: WzdThumbDrivePathDeimos is returned unless SignHome.IsPXA() is
        /// true, and it is re-evaluated on every read.
        /// </summary>
        public static string WzdThumbDrivePath
        {
            get
            {
                if (!SignHome.IsPXA())
                {
                    return WzdThumbDrivePathDeimos;
                }
                return WzdThumbDrivePathPXA;
            }
        }

        /// <summary>
        /// Picks the default data folder on every read, returning the PXA path only when
        /// SignHome.IsPXA() is true.
        /// </summary>
        public static string WzdDefaultDataPath
        {
            get
            {
                if (SignHome.IsPXA())
                {
                    return WzdDefaultDataPathPXA;
                }
                else
                {
                    return WzdDefaultDataPathDeimos;
                }
            }
        }
        /// <summary>
        /// Root of the SD card, chosen the same way as WzdThumbDrivePath; IsSDCardPresent and the
        /// SD storage scans use it.
        /// </summary>
        public static string WzdSDFlashPath
        {
            get
            {
                if (!SignHome.IsPXA())
                {
                    return WzdSDFlashPathDeimos;
                }
                return WzdSDFlashPathPXA;
            }
        }

        /// <summary>
        /// Writes into the XML settings through XmlSSettings, not into the key=value text file that
        /// GetAppSettings and SetAppSettings use.
        /// </summary>
        public static void set_frame_currentstate(string state)
        {
            XmlSSettings.updateSetting(WzdAppSettings, WzdAppSettings_CurrentState, state);
        }





        /// <summary>
        /// Copies the XML settings file to Settings.org in WzdActivePath, over the backup that an
        /// earlier reset left there. A missing source makes File.Copy throw, which returns false.
        /// </summary>
        public static bool BackUpSettingsFile()
        {
            string bkSettingsFile = WzdActivePath + "Settings.org";
            try
            {
                System.IO.File.Copy(SettingsFile, bkSettingsFile, true);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Copies Settings.org back over the settings file, which may still exist, and then deletes
        /// the backup. Any exception gives false.
        /// </summary>
        private static bool RestoreSettingsFile()
        {
            string bkSettingsFile = WzdActivePath + "Settings.org";
            try
            {
                System.IO.File.Copy(bkSettingsFile, SettingsFile, true);
                System.IO.File.Delete(bkSettingsFile);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Resets the XML settings by deleting the file and letting XmlSSettings.initSettings
        /// rebuild it. The backup is made first so that a failure during the delete or the init can
        /// be rolled back; if the backup can't be made, nothing is touched and false is returned.
        /// </summary>
        public static bool ResetSettingsFile()
        {
            if (BackUpSettingsFile() == false)
            {
                return false;
            }
            try
            {
                if (System.IO.File.Exists(SettingsFile))
                {
                    System.IO.File.Delete(SettingsFile);
                    XmlSSettings.initSettings();
                }
            }
            catch (Exception ex)
            {
                // On failure the backup is copied back and false is returned, whatever the restore
                // itself reports.
                RestoreSettingsFile();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Replaces the frame id with a fresh GUID written as the only line of id.txt. A failed
        /// delete returns false before anything is written. Clearing _UniqueId and m_SignChannelUrl
        /// makes GetUniqueId and SignChannelUrl rebuild from the new file on their next read.
        /// </summary>
        public static bool ResetUniqueId()
        {
            Guid guid;
            string sLine = string.Empty;

            try
            {
                if (System.IO.File.Exists(WzdActivePath + WzdIdFile))
                {
                    System.IO.File.Delete(WzdActivePath + WzdIdFile);
                }
            }
            catch (Exception ex)
            {
                return false;
            }
            try
            {
                if (!System.IO.File.Exists(WzdActivePath + WzdIdFile))
                {
                    using (StreamWriter sw = new StreamWriter(WzdActivePath + WzdIdFile))
                    {
                        // Guid.ToString() gives the 36-character hyphenated form, which
                        // GetUniqueId reads back as the whole first line.
                        guid = Guid.NewGuid();
                        sw.WriteLine(guid.ToString());
                        _UniqueId = string.Empty;
                        m_SignChannelUrl = string.Empty;
                        sw.Close();
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the cached id, or else reads the first line of id.txt. A missing or empty file
        /// leaves the cache empty and returns an empty string, and no exception reaches the caller.
        /// </summary>
        public static string GetUniqueId()
        {
            if (string.IsNullOrEmpty(_UniqueId) == false)
            {
                return _UniqueId;
            }
            try
            {
                using (StreamReader sr = new StreamReader(WzdActivePath + WzdIdFile))
                {
                    string sData;
                    if ((sData = sr.ReadLine()) != null)
                    {
                        _UniqueId = sData;
                    }
                    sr.Close();
                }
            }
            catch
            { }
            return _UniqueId;
        }
        /// <summary>
        /// Path of the XML settings file used by the backup, restore and reset methods. It is
        /// recomputed on each read, so it follows any change to WzdActivePath.
        /// </summary>
        public static string SettingsFile
        {
            get
            {
                return BaseForm.WzdActivePath + WzdSettingsFileName;
            }
        }
        #region PUBLIC FUNCTIONS
        /// <summary>
        /// Overrides the metric-based screen size. Later calls to CenterPicture, GetImgSizeEx and
        /// ResizePicture fit images to the new values.
        /// </summary>
        public static void SetScreenSize(int w, int h)
        {
            m_ScreenWidth = w;
            m_ScreenHeight = h;
        }
        protected void SetOrientationMode(int iOrientation)
        {
            ScreenMode oScreen = new ScreenMode();
            oScreen.SetOrientation(iOrientation);
        }

        /// <summary>
        /// Detects the model once per instance from marker files in WzdBinPath, checked as MF8104,
        /// MF8115, then SP2200, so if several exist the first one wins. With none present, a fixed
        /// literal type is stored. The *SC.txt markers are not consulted here, unlike in
        /// SignChannelUrl.
        /// </summary>
        public string FrameType
        {
            get
            {
                if (string.IsNullOrEmpty(m_FrameType))
                {
                    if (File.Exists(WzdBinPath + WzdMF8104File))
                    {
                        m_FrameType = DSMF8104;
                    }
                    else if (File.Exists(WzdBinPath + WzdMF8115File))
                    {
                        m_FrameType = DSMF8115;
                    }
                    else if (File.Exists(WzdBinPath + WzdSP2200File))
                    {
                        m_FrameType = DSSP2200;
                    }
                    else
                    {
                        m_FrameType = "IN5743";
                    }
                }
                return m_FrameType;
            }
        }

        /// <summary>
        /// Cache behind SignChannelUrl. ResetUniqueId clears it, so a new id produces a new
        /// address.
        /// </summary>
        private static string m_SignChannelUrl = string.Empty;

        public static string SignChannelUrl
        {
            get
            {
                if (string.IsNullOrEmpty(m_SignChannelUrl))
                {
                    m_SignChannelUrl = SIGNCHANNEL_REGISTER_URL_PART_ONE;
                    if (File.Exists(WzdBinPath + WzdMF8104File))
                    {
                        m_SignChannelUrl += EVRALIX8104SC;
                    }
                    else if (File.Exists(WzdBinPath + WzdMF8115File))
                    {
                        m_SignChannelUrl += EVRALIX8115SC;
                    }
                    else if (File.Exists(WzdBinPath + WzdSP2200File))
                    {
                        m_SignChannelUrl += DSSP2200;
                    }
                    else if (File.Exists(WzdBinPath + WzdMF8104SCFile))
                    {
                        m_SignChannelUrl += EVRALIX8104SC2;
                    }
                    else if (File.Exists(WzdBinPath + WzdMF8115SCFile))
                    {
                        m_SignChannelUrl += EVRALIX8115SC2;
                    }
                    else if (File.Exists(WzdBinPath + WzdSP2200SCFile))
                    {
                        m_SignChannelUrl += EVRALIX2200SC2;
                    }
                    else
                    {
                        m_SignChannelUrl += "IN5743";
                    }

                    m_SignChannelUrl = m_SignChannelUrl +
                        SIGNCHANNEL_REGISTER_URL_PART_TWO +
                        GetUniqueId() +
                        SIGNCHANNEL_REGISTER_URL_PART_THREE +
                        System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

                }
                return m_SignChannelUrl;
            }
        }
        /// <summary>
        /// Fetches an image over HTTP and returns it scaled and centered on a screen-sized bitmap,
        /// or null on any failure. Only PictureSize.REGULAR changes the request: it appends a size
        /// request chosen by FrameType to the query.
        /// </summary>
        public Bitmap DownloadPicture(string sUrl, PictureSize PicSize)
        {
            System.Net.WebResponse objResponse = null;
            Stream objStream = null;
            // The size request starts the query with '?' unless the URL already has one, in which
            // case it is joined with '&'. For example, a URL ending in "?id=3" on an MF8115 frame
            // gets "&format=JPEG,width=1024,height=768".
            string delimitChar = "?";
            try
            {
                if (sUrl.IndexOf('?') != -1)
                {
                    delimitChar = "&";
                }

                // Sizes other than REGULAR match no case, so the URL is requested unchanged.
                switch (PicSize)
                {
                    case PictureSize.REGULAR:
                        if (this.FrameType == DSMF8104)
                        {
                            sUrl = sUrl + delimitChar + "format=JPEG,width=800,height=600";
                        }
                        else if (this.FrameType == DSMF8115)
                        {
                            sUrl = sUrl + delimitChar + "format=JPEG,width=1024,height=768";
                        }
                            else if (this.FrameType == DSSP2200)
                        {
                            sUrl = sUrl + delimitChar + "format=JPEG,width=1366,height=768";
                        }
                        else
                        {
                            sUrl = sUrl + delimitChar + "format=JPEG,width=800,height=600";

                        }

                        break;
                }
                Uri objUri = new Uri(sUrl);

                System.Net.WebRequest objRequest = System.Net.WebRequest.CreateDefault(objUri);
                objRequest.ContentType = "text/plain";
                // The timeout is in milliseconds, so the request gives up after 20 seconds and the
                // catch below returns null.
                objRequest.Timeout = 20000;

                objResponse = objRequest.GetResponse();

                objStream = objResponse.GetResponseStream();

                // The bitmap is decoded from the response stream before the finally block closes
                // it. ResizePicture then replaces it with a screen-sized copy, unless it already
                // matches the screen exactly.
                return ResizePicture(new Bitmap(objStream));
                }
            catch (OutOfMemoryException ex)
            {
                // Out-of-memory during a REGULAR fetch is the only failure the user sees, through
                // a blocking message box; every other failure quietly returns null.
                if (PicSize == PictureSize.REGULAR)
                {
                    MessageBox.Show("Out Of Memory exception during slideshow");
                    return null;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                if (PicSize == PictureSize.REGULAR)
                {
                    return null;
                }
                else
                {
                    return null;
                }
            }
            finally
            {
                // Runs on success and failure alike, so the response and its stream are closed
                // even when decoding throws.
                if (objStream != null)
                {
                    objStream.Close();
                }
                if (objResponse != null)
                {
                    objResponse.Close();
                }

            }
        }

        /// <summary>
        /// Places an image at the center of a new bitmap of exactly screen size, without scaling;
        /// an image already at screen size is returned as it is. Example: 640x480 on an 800x600
        /// screen is drawn at (80,60), leaving a border. A larger image gets negative offsets and
        /// is cropped evenly on both sides.
        /// </summary>
        public static Bitmap CenterPicture(Bitmap objOriginal)
        {
            if (objOriginal == null)
            {
                return null;
            }
            Bitmap objBitMap;
            if (objOriginal.Width == m_ScreenWidth)
            {
                if (objOriginal.Height == m_ScreenHeight)
                {
                    return objOriginal;
                }
            }

            try
            {
                objBitMap = new Bitmap(m_ScreenWidth, m_ScreenHeight);

                Graphics objXGraphics = Graphics.FromImage(objBitMap);

                int xDest = (m_ScreenWidth - objOriginal.Width) / 2;
                int yDest = (m_ScreenHeight - objOriginal.Height) / 2;

                objXGraphics.DrawImage(objOriginal, xDest, yDest);
                objXGraphics.Dispose();
                // The source is disposed once it is copied, so callers must not use the bitmap
                // they passed in unless the same object came back. On an exception the source is
                // left undisposed and null is returned.
                objOriginal.Dispose();
                return objBitMap;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Fit size for an image of the given dimensions, one ScreenAdjust smaller in each
        /// direction. Example on 800x600: 1600x1200 fits to 800x600 and becomes 799x599, and an
        /// 800x400 image stays 800x400 in GetImgSizeEx and becomes 799x399.
        /// </summary>
        public static Size GetImgSize(int Width, int Height)
        {
            Size obj = GetImgSizeEx(Width, Height);

            return new Size(obj.Width - ScreenAdjust, obj.Height - ScreenAdjust);
        }

        /// <summary>
        /// Gives the same result as the overload above, taking the dimensions from the bitmap.
        /// </summary>
        public static Size GetImgSize(Bitmap bmp)
        {
            Size obj = GetImgSizeEx(bmp.Width, bmp.Height);
            return new Size(obj.Width - ScreenAdjust, obj.Height - ScreenAdjust);
        }

        /// <summary>
        /// Shrinks an image that is larger than the screen in either direction by the smaller of
        /// the two ratios, which keeps its aspect ratio. Images that already fit are returned
        /// unchanged and never enlarged. Example on 1024x768: 2000x1000 gives ratios 0.512 and
        /// 0.768, so 0.512 is used and the result is 1024x512. The int casts truncate, so
        /// fractional pixels are dropped.
        /// </summary>
        public static Size GetImgSizeEx(int Width, int Height)
        {
            if ((Width > m_ScreenWidth) || (Height > m_ScreenHeight))
            {
                double widthRatio = (Double)m_ScreenWidth / (Double)Width;
                double heightRatio = (Double)m_ScreenHeight / (Double)Height;
                double imageRatio = Math.Min(widthRatio, heightRatio);
                double newHeight = Height * imageRatio;
                double newWidth = Width * imageRatio;
                return new Size((int)newWidth, (int)newHeight);
            }
            else
            {
                return new Size(Width, Height);
            }

        }

        private static Size GetImgSizeEx_old(int Width, int Height)
        {
            int iH = 0;
            int iHAdjust = 0;
            if ((Width > m_ScreenWidth) || (Height > m_ScreenHeight))
            {
                double ratio;
                double dimension;

                if (Width > Height)
                {
                    ratio = double.Parse(Width.ToString() + ".0") / double.Parse(BaseForm.m_ScreenWidth.ToString() + ".0");
                    dimension = double.Parse(Height.ToString() + ".0") / double.Parse(ratio.ToString());
                    double roundedDimension = Math.Round(dimension);
                    iH = short.Parse(roundedDimension.ToString());
                    return new Size(BaseForm.m_ScreenWidth, iH - iHAdjust);
                }
                else
                {
                    ratio = double.Parse(Height.ToString() + ".0") / double.Parse(BaseForm.m_ScreenHeight.ToString() + ".0");
                    dimension = double.Parse(Width.ToString() + ".0") / double.Parse(ratio.ToString());
                    double roundeDimension = Math.Round(dimension);
                    int iW = short.Parse(roundeDimension.ToString());
                    return new Size(iW, BaseForm.m_ScreenHeight);
                }
            }
            if ((Width < m_ScreenWidth) || (Height < m_ScreenHeight))
            {
                double ratio;
                double dimension;
                if (Width > Height)
                {
                    ratio = double.Parse(BaseForm.m_ScreenWidth.ToString() + ".0") / double.Parse(Width.ToString() + ".0");
                    dimension = double.Parse(Height.ToString() + ".0") * double.Parse(ratio.ToString());
                    double roundedDimension = Math.Round(dimension);
                    iH = short.Parse(roundedDimension.ToString());
                    return new Size(BaseForm.m_ScreenWidth, iH - iHAdjust);
                }
                else
                {
                    ratio = double.Parse(BaseForm.m_ScreenHeight.ToString() + ".0") / double.Parse(Height.ToString() + ".0");
                    dimension = double.Parse(Width.ToString() + ".0") * double.Parse(ratio.ToString());
                    short iW = short.Parse(Math.Round(dimension).ToString());
                    return new Size(iW, BaseForm.m_ScreenHeight);
                }
            }
            else
            {
                return new Size(Width, Height);
            }

        }

        /// <summary>
        /// Turns any image into a bitmap of exactly screen size. An exact match is returned as it
        /// is, an image smaller in both directions is centered unscaled by CenterPicture, and
        /// anything else is scaled with GetImgSize and centered. Example on 800x600: 900x400 scales
        /// by 0.889 to 800x355, ScreenAdjust makes that 799x354, and it is drawn at (0,123).
        /// </summary>
        protected static Bitmap ResizePicture(Bitmap objOriginal)
        {
            if (objOriginal == null)
            {
                return null;
            }
            Bitmap objBitMap;
            if (objOriginal.Width == m_ScreenWidth)
            {
                if (objOriginal.Height == m_ScreenHeight)
                {
                    return objOriginal;
                }
            }

            // Both dimensions must be strictly smaller. An image that matches the screen in one
            // direction takes the scaling path and loses ScreenAdjust pixels.
            if (objOriginal.Width < m_ScreenWidth && objOriginal.Height < m_ScreenHeight)
            {
                return CenterPicture(objOriginal);
            }

            try
            {
                objBitMap = new Bitmap(m_ScreenWidth, m_ScreenHeight);
                Graphics objXGraphics = Graphics.FromImage(objBitMap);

                Size objSize = GetImgSize(objOriginal);

                Rectangle ImageSource = new Rectangle(0, 0 , objOriginal.Width, objOriginal.Height);

                // Integer division keeps the offsets whole. With a 799-pixel width on an 800-pixel
                // screen the offset is 0, so the spare column is on the right.
                int xpos = (m_ScreenWidth - objSize.Width) / 2;
                int ypos = (m_ScreenHeight - objSize.Height) / 2;
                Rectangle ImageDest = new Rectangle(xpos, ypos, objSize.Width, objSize.Height);
                objXGraphics.DrawImage(objOriginal, ImageDest, ImageSource, GraphicsUnit.Pixel);
                objXGraphics.Dispose();
                // Ownership is the same as in CenterPicture: the original is disposed after
                // drawing, and on an exception null is returned with the original still alive.
                objOriginal.Dispose();
                return objBitMap;
    
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// The presence checks are plain existence tests on the drive roots, and any exception from
        /// the file system is reported as absent.
        /// </summary>
        public static bool IsUserDiskPresent
        {
            get
            {
                try
                {
                    return Directory.Exists(WzdUserDiskPath);
                }
                catch
                {
                    return false;
                }

            }
        }

        public static bool IsSDCardPresent
        {
            get
            {
                try
                {
                    return Directory.Exists(WzdSDFlashPath);
                }
                catch
                {
                    return false;
                }

            }
        }

        public static bool IsUSBCardPresent
        {
            get
            {
                try
                {
                    return Directory.Exists(WzdThumbDrivePath);
                }
                catch
                {
                    return false;
                }
            }
        }

        private static string GetThumbnailErrorString(string sExt)
        {
            switch (sExt.ToLower())
            {
                case (".bmp"):
                    return "BMP";
                case (".gif"):
                    return "GIF";
                case (".jpg"):
                case (".jpeg"):
                    return "JPG";
                case (".png"):
                    return "PNG";
            }

            return "JPG";
        }

        /// <summary>
        /// Decodes the whole image through the imaging factory and scales it to the requested width
        /// and height. It returns a COM bitmap that the caller must release; LoadPictureThumbnail
        /// does this with ReleaseComObject. Errors are logged and give null, and the factory, the
        /// decoded image and the file stream are released on every path.
        /// </summary>
        public static IBitmapImage CreateThumbnail(string sPath, Size size)
        {
            IImage pIImage = null;
            ImagingFactory imgFactory = null;
            OpenNETCF.Runtime.InteropServices.ComTypes.IStream iStream = null;
            try
            {
                imgFactory = new ImagingFactoryClass();
                iStream = new StreamOnFile(sPath);

                // Create thumbnail
                //
                imgFactory.CreateImageFromStream(iStream, out pIImage);

                // Get pixel format of IImage
                //
                ImageInfo iin;
                pIImage.GetImageInfo(out iin);
                if ((iin.PixelFormat != System.Drawing.Imaging.PixelFormat.Format16bppRgb555)
                    && (iin.PixelFormat != System.Drawing.Imaging.PixelFormat.Format16bppRgb565)
                    && (iin.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb)
                    && (iin.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppRgb))
                {
                    iin.PixelFormat = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
                }

                // Good thumbnail!
                IBitmapImage iBImage;
                // The requested width and height are passed straight through, so the result has
                // exactly that size whatever the image's aspect ratio.
                imgFactory.CreateBitmapFromImage(pIImage, (uint)size.Width, (uint)size.Height, iin.PixelFormat, InterpolationHint.InterpolationHintDefault, out iBImage);
                return iBImage;
            }
            catch (Exception ex)
            {
                Utility.Log(ex.Message);
                return null;
            }
            finally
            {
                if (imgFactory != null) { if (System.Runtime.InteropServices.Marshal.IsComObject(imgFactory)) System.Runtime.InteropServices.Marshal.ReleaseComObject(imgFactory); imgFactory = null; }
                if (pIImage != null) { if (System.Runtime.InteropServices.Marshal.IsComObject(pIImage)) System.Runtime.InteropServices.Marshal.ReleaseComObject(pIImage); pIImage = null; }
                if (iStream != null) { ((IDisposable)iStream).Dispose(); iStream = null; }
            }
        }

        /// <summary>
        /// Makes a thumbnail from the EXIF thumbnail embedded in the file, stretched to exactly the
        /// requested size without keeping its aspect ratio. It returns null when the file has no
        /// thumbnail tag, which is how LoadPictureThumbnail knows to fall back to CreateThumbnail.
        /// Errors are logged and also give null.
        /// </summary>
        public static System.Drawing.Bitmap CreateThumbnailEx(string sPath, Size size)
        {
            #region Initialize all the variables
            
            IImageDecoder imgDecoder = null;
            bool isExifExists = false;

            IntPtr pMem = IntPtr.Zero;
          
            ImagingFactory imgFactory = null;
            OpenNETCF.Runtime.InteropServices.ComTypes.IStream iStream = null;
            #endregion
            
            #region Variables assignment and method calling
            try
            {
                imgFactory = new ImagingFactoryClass();
                iStream = new StreamOnFile(sPath);
                imgFactory.CreateImageDecoder(iStream, DecoderInitFlag.DecoderInitFlagBuiltIn1st, out imgDecoder);
                // The decoder first reports how many property tags the file has and then fills an
                // array of exactly that size with their ids; the loop below only looks for the
                // thumbnail tag and stops at the first match.
                uint nCount = 0;
                imgDecoder.GetPropertyCount(out nCount);
                ImageTag[] imgTags = new ImageTag[nCount];
                imgDecoder.GetPropertyIdList(nCount, imgTags);

                #endregion
                    
                    for (uint i = 0; i < nCount; ++i)
                    {
                        if (imgTags[i] == ImageTag.TAG_THUMBNAIL_DATA)
                        {
                        //If exif does exist assign a boolean value to true
                            isExifExists = true;
                            break;
                        }
                    }

                //do the following only if EXIF exists
                if (isExifExists)
                {
                    uint nSize = 0;

                    //Get property size
                    imgDecoder.GetPropertyItemSize(ImageTag.TAG_THUMBNAIL_DATA, out nSize);

                    // nSize covers the PropertyItem header together with the data its Value field
                    // points to, so this buffer must stay allocated until the bytes are copied out
                    // below.
                    pMem = Marshal.AllocHGlobal((int)nSize);

                    if (pMem == IntPtr.Zero)
                    { 
                        //if memory allocation failed return null
                        return null;
                    }

                    //Get property item
                    imgDecoder.GetPropertyItem(ImageTag.TAG_THUMBNAIL_DATA, nSize, pMem);

                    //Memory copy property item buffer
                    PropertyItem pItem = (PropertyItem)Marshal.PtrToStructure(pMem, typeof(PropertyItem));
                    // Copies Len bytes of thumbnail data into managed memory, after which the
                    // finally block can free the unmanaged buffer.
                    byte[] buffer = Marshal2.ReadByteArray(pItem.Value, 0, (int)pItem.Len);

                    //Build file from Buffer
                    using (MemoryStream memStream = new MemoryStream(buffer.Length))
                    {
                        memStream.Write(buffer, 0, buffer.Length);
                        memStream.Position = 0;

                        //Build image from file
                        using (System.Drawing.Bitmap Image = new Bitmap(memStream))
                        {
                            //Create a new image of the required thumbnail size
                            System.Drawing.Bitmap thumbnail = new System.Drawing.Bitmap(size.Width, size.Height);

                            //Draw the thumbnail using graphics
                            using (System.Drawing.Graphics graphic = System.Drawing.Graphics.FromImage(thumbnail))
                            {
                                graphic.DrawImage(Image, new Rectangle(0, 0, size.Width, size.Height), new Rectangle(0, 0, Image.Width, Image.Height), GraphicsUnit.Pixel);
                            }

                            return thumbnail;
                        }
                    }
                }
                return null;
                
                
                
            }
            catch (Exception ex)
            {
                Utility.Log(ex.Message);
                return null;
            }
            finally
            {
                // Cleanup runs whether or not a thumbnail was made: the COM objects are released,
                // the unmanaged buffer is freed only if it was allocated, and the file stream is
                // closed.
                if (imgFactory != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(imgFactory)) System.Runtime.InteropServices.Marshal.ReleaseComObject(imgFactory);
                    imgFactory = null;
                }
                if (imgDecoder != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(imgDecoder)) System.Runtime.InteropServices.Marshal.ReleaseComObject(imgDecoder);
                    imgDecoder = null;
                }
                if (pMem != IntPtr.Zero)
                { Marshal.FreeHGlobal(pMem);pMem = IntPtr.Zero; }
                if (iStream != null)
                {
                    ((IDisposable)iStream).Dispose();
                    iStream = null;
                }
            }
        }

        // Load Picture (Thumbnail only)
        public static System.Drawing.Bitmap LoadPictureThumbnail(string path, bool isActive,int width,int height)
        {
            IBitmapImage bitMap = null;


            Graphics objGraphics = null;

            #region If the filename extension is .bmp,.png or .gif return as they are not supported by EXIF
            string ext = Path.GetExtension(path);

            if (ext.ToLower() == ".bmp" || ext.ToLower() == ".png" || ext.ToLower() == ".gif")
            {
                return null;
            } 
            #endregion

            try
            {
                
                System.Drawing.Bitmap internalClonedThumbnail = null;
                Size size = new Size(width, height);
                internalClonedThumbnail = CreateThumbnailEx(path, size);


                if (internalClonedThumbnail != null)
                {
                    if (isActive == true)
                    {
                        // Draw an Border Around thumbnail
                        //
                        const int thumbnailBorderWidth = 5;
                        System.Drawing.Pen yellowPen
                           = new System.Drawing.Pen(System.Drawing.Color.Yellow, (float)thumbnailBorderWidth);
                        System.Drawing.Rectangle thumbnailBorder
                           = new System.Drawing.Rectangle(thumbnailBorderWidth / 2, thumbnailBorderWidth / 2,
                                         width - thumbnailBorderWidth, height - thumbnailBorderWidth);

                        objGraphics = System.Drawing.Graphics.FromImage(internalClonedThumbnail);
                        objGraphics.DrawRectangle(yellowPen, thumbnailBorder);
                        yellowPen.Dispose();
                    }
                    return internalClonedThumbnail;
                }
                else //it reaches here when there is no thumbnail in the file,
                //which has already matched the given dimensions of the thumbnail
                //so it opens all other files and gets the default thumbnail and checks for the same
                {
                    // Reached when the file has no embedded thumbnail: the full image is decoded
                    // and scaled to the same size instead.
                    bitMap = CreateThumbnail(path, size);
                    if (bitMap != null)
                    {
                        // The COM bitmap is converted to a managed Bitmap here. The finally block
                        // releases the COM object itself, so only the converted copy is returned.
                        internalClonedThumbnail = ImageUtils.IBitmapImageToBitmap(bitMap);
                        if (isActive == true)
                        {
                            // Draw an Border Around thumbnail
                            //
                            const int thumbnailBorderWidth = 5;
                            System.Drawing.Pen yellowPen
                               = new System.Drawing.Pen(System.Drawing.Color.Yellow, (float)thumbnailBorderWidth);
                            System.Drawing.Rectangle thumbnailBorder
                               = new System.Drawing.Rectangle(thumbnailBorderWidth / 2, thumbnailBorderWidth / 2,
                                             width - thumbnailBorderWidth, height - thumbnailBorderWidth);

                            objGraphics = System.Drawing.Graphics.FromImage(internalClonedThumbnail);
                            objGraphics.DrawRectangle(yellowPen, thumbnailBorder);
                            yellowPen.Dispose();
                        }
                        return internalClonedThumbnail;
                    }
                    else
                    { return null; }
                }
            }
            catch 
            {
                return null;
            }
            finally
            {
                // objGraphics holds whichever Graphics was created for the border and is disposed
                // here; the returned bitmap stays open for the caller.
                if (bitMap != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(bitMap)) System.Runtime.InteropServices.Marshal.ReleaseComObject(bitMap);
                    bitMap = null;
                }
                if (objGraphics != null) { objGraphics.Dispose(); }
            }
        }

        /// <summary>
        /// Shorthand for the full overload with Checked and UseLimit both false.
        /// </summary>
        public static ArrayList GetFlashInfo(MediaType oMediaType, StorageType oStorageType)
        {
            return GetFlashInfo(oMediaType, oStorageType, false, false);
        }

        /// <summary>
        /// Lists, as FlashInfo folder entries, every folder under the chosen drive root that
        /// directly holds at least one supported media file. The storage type picks the root, and a
        /// type not in the switch leaves the path empty and gives an empty list. Any exception,
        /// such as a missing drive, is logged and empties the list, so callers never get a partial
        /// result.
        /// </summary>
        public static ArrayList GetFlashInfo(MediaType oMediaType, StorageType oStorageType, bool Checked, bool UseLimit)
        {
            ArrayList objFlashList = new ArrayList();
            string sPath = string.Empty;
            switch (oStorageType)
            {
                case StorageType.CF_STORAGE:
                    sPath = WzdFlashCardPath;
                    break;
                case StorageType.INTERNAL_STORAGE:
                    sPath = WzdUserDiskPath;
                    break;
                case StorageType.SD_STORAGE:
                    sPath = WzdSDFlashPath;
                    break;
                case StorageType.USB_STORAGE:
                    sPath = WzdThumbDrivePath;
                    break;
            }
            if (sPath.Length == 0)
            {
                return objFlashList;
            }
            try
            {
                
                DirectoryInfo dirInfo = new DirectoryInfo(sPath);
                // The result is unused. If the root is missing or unreadable, this call throws and
                // sends control to the catch before any scan starts.
                dirInfo.GetFileSystemInfos();
                MakePlayLists(dirInfo, ref objFlashList, oMediaType, Checked, UseLimit);
            }
            catch (Exception ex)
            {
                Valtatia.Windows.Forms.Utility.Log(ex.Message);
                if (objFlashList.Count > 0)
                {
                    objFlashList.Clear();
                }
            }
            return objFlashList;
        }

        /// <summary>
        /// Scans the same way as GetFlashInfo but builds AlbumInfo entries that carry per-type
        /// counts and the storage type. CF storage is not handled here and, like any other unlisted
        /// type, gives an empty list. Errors are swallowed without logging and return an empty
        /// list.
        /// </summary>
        public static ArrayList GetAlbumInfo(StorageType oStorageType)
        {
            ArrayList objAlbumList = new ArrayList();
            string sPath = string.Empty;
            switch (oStorageType)
            {
                case StorageType.INTERNAL_STORAGE:
                    sPath = WzdUserDiskPath;
                    break;
                case StorageType.SD_STORAGE:
                    sPath = WzdSDFlashPath;
                    break;
                case StorageType.USB_STORAGE:
                    sPath = WzdThumbDrivePath;
                    break;
            }
            if (sPath.Length == 0)
            {
                return objAlbumList;
            }
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(sPath);
                dirInfo.GetFileSystemInfos();
                MakeAlbumLists(dirInfo, ref objAlbumList, oStorageType);
            }
            catch (Exception ex)
            {
                if (objAlbumList.Count > 0)
                {
                    objAlbumList.Clear();
                }
            }
            return objAlbumList;
        }


        /// <summary>
        /// Matches the lower-cased file name against the ending list for the requested type. The
        /// entries are compared as stored, so only lower-case entries can match. A name beginning
        /// with a dot is rejected even when its ending fits, and any MediaType other than the three
        /// handled gives false.
        /// </summary>
        private static bool IsMediaSupported(string FileName, MediaType oMediaType)
        {
            bool IsValid = false;

            if (oMediaType == MediaType.Picture)
            {
                foreach (string s in sPicEndings)
                {
                    if (FileName.ToLower().EndsWith(s) == true)
                    {
                        if (FileName.ToLower().StartsWith(".") == true)
                        {
                            IsValid = false;
                            break;
                        }
                        IsValid = true;
                        break;
                    }
                }
            }
            else if (oMediaType == MediaType.Audio)
            {
                foreach (string s in sAudioEndings)
                {
                    if (FileName.ToLower().EndsWith(s) == true)
                    {
                        if (FileName.ToLower().StartsWith(".") == true)
                        {
                            IsValid = false;
                            break;
                        }
                        IsValid = true;
                        break;
                    }
                }
            }
            else if (oMediaType == MediaType.Video)
            {
                foreach (string s in sVideoEndings)
                {
                    if (FileName.ToLower().EndsWith(s) == true)
                    {
                        if (FileName.ToLower().StartsWith(".") == true)
                        {
                            IsValid = false;
                            break;
                        }
                        IsValid = true;
                        break;
                    }
                }
            }
            return IsValid;
        }

        /// <summary>
        /// True when the name has a picture, audio or video ending and does not begin with a dot.
        /// The lists are tried in that order and the first match returns. A name beginning with a
        /// dot keeps looping, never returns true, and ends up false.
        /// </summary>
        private static bool IsAnyMediaSupported(string FileName)
        {
            bool IsValid = false;

            {
                foreach (string s in sPicEndings)
                {
                    if (FileName.ToLower().EndsWith(s) == true)
                    {
                        if (FileName.ToLower().StartsWith(".") == true)
                        {
                            IsValid = false;
                            continue;
                        }
                        return true;
                    }
                }

                foreach (string s in sAudioEndings)
                {
                    if (FileName.ToLower().EndsWith(s) == true)
                    {
                        if (FileName.ToLower().StartsWith(".") == true)
                        {
                            IsValid = false;
                            continue;
                        }
                        return true;
                    }
                }
                foreach (string s in sVideoEndings)
                {
                    if (FileName.ToLower().EndsWith(s) == true)
                    {
                        if (FileName.ToLower().StartsWith(".") == true)
                        {
                            IsValid = false;
                            continue;
                        }
                        return true;
                    }
                }
            }
            return IsValid;
        }

        /// <summary>
        /// Classifies a file by its ending as (int)MediaType.Picture, Audio or Video, or -1 when no
        /// ending fits or the name begins with a dot. Picture endings are tried first, then audio,
        /// then video, so an ending found in more than one list takes the earlier type.
        /// </summary>
        private static int GetMediaSupported(string FileName)
        {
            foreach (string s in sPicEndings)
            {
                if (FileName.ToLower().EndsWith(s) == true)
                {
                    if (FileName.ToLower().StartsWith(".") == false)
                    {
                        return (int)MediaType.Picture;
                    }
                }
            }

            foreach (string s in sAudioEndings)
            {
                if (FileName.ToLower().EndsWith(s) == true)
                {
                    if (FileName.ToLower().StartsWith(".") == false)
                    {
                        return (int)MediaType.Audio;
                    }
                }
            }
            foreach (string s in sVideoEndings)
            {
                if (FileName.ToLower().EndsWith(s) == true)
                {
                    if (FileName.ToLower().StartsWith(".") == false)
                    {
                        return (int)MediaType.Video;
                    }
                }
            }
            return -1;
        }



        #region PRIVATE FUNCTIONS
        private static void GetFileAndDirectories(FileSystemInfo[] oInfos, ref ArrayList col, MediaType oMediaType, bool Checked, bool UseLimit)
        {
            if (col == null)
            {
                return;
            }
            if (oInfos == null)
            {
                return;
            }
            foreach (FileSystemInfo oInfo in oInfos)
            {
                if (oInfo is DirectoryInfo)
                {
                    DirectoryInfo dirInfo = ((DirectoryInfo)(oInfo));
                    GetFileAndDirectories(dirInfo.GetFileSystemInfos(), ref col, oMediaType, Checked, UseLimit);
                }
                else if (oInfo is FileInfo)
                {
                    if (Checked == true)
                    {
                        if (col.Count > 0)
                        {
                            break;
                        }
                    }
                    if (IsMediaSupported(oInfo.Name, oMediaType) == true)
                    {
                        FlashInfo obj = new FlashInfo();
                        obj.IsFolder = false;
                        obj.mType = oMediaType;
                        obj.Path = oInfo.FullName;
                        obj.Name = oInfo.Name;
                        obj.ChildCount = 0;
                        col.Add(obj);
                    }
                }
            }
        }
        private static bool isPlayList(FileSystemInfo[] oInfos, MediaType oMediaType)
        {
            foreach (FileSystemInfo oInfo in oInfos)
            {
                if (oInfo is FileInfo)
                {
                    if (IsMediaSupported(oInfo.Name, oMediaType) == true)
                    {
                        return true;
                    }
                }

            }
            return false;
        }

        private static void GetDirectories(FileSystemInfo[] oInfos, ref ArrayList col, MediaType oMediaType, bool Checked, bool UseLimit)
        {
            if (col == null)
            {
                return;
            }
            if (oInfos == null)
            {
                return;
            }
            foreach (FileSystemInfo oInfo in oInfos)
            {
                if (oInfo is DirectoryInfo)
                {
                    DirectoryInfo dirInfo = ((DirectoryInfo)(oInfo));
                    FileSystemInfo[] fileSyslist = dirInfo.GetFileSystemInfos();
                    if (isPlayList(fileSyslist, oMediaType) == true)
                    {
                        FlashInfo obj = new FlashInfo();
                        obj.IsFolder = true;
                        obj.Path = oInfo.FullName;
                        obj.Name = oInfo.Name;
                        col.Add(obj);
                    }
                    GetDirectories(dirInfo.GetFileSystemInfos(), ref col, oMediaType, Checked, UseLimit);
                }
            }
        }
        /// <summary>
        /// Recurses through dirInfo and adds one folder entry for each directory that directly
        /// holds a file IsAnyMediaSupported accepts, so any supported type marks a folder whatever
        /// oMediaType is. IsDetected prevents a second entry for the same folder. Path and Name
        /// come from the folder, not from the file that triggered the entry. Subfolders are
        /// recursed as they appear in the listing, so they can come before their parent.
        /// </summary>
        private static void MakePlayLists(DirectoryInfo dirInfo, ref ArrayList col, MediaType oMediaType, bool Checked, bool UseLimit)
        {
            FileSystemInfo[] lst = dirInfo.GetFileSystemInfos();
            bool IsDetected = false;

            if (col == null)
            {
                return;
            }
            if (dirInfo == null)
            {
                return;
            }
            foreach (FileSystemInfo oInfo in lst)
            {
                if (oInfo is DirectoryInfo)
                {
                    DirectoryInfo info = ((DirectoryInfo)(oInfo));
                    MakePlayLists(info, ref col, oMediaType, Checked, UseLimit);
                }
                else if (oInfo is FileInfo)
                {
                    if (IsDetected == false)
                    {
                        // Once a folder has been detected, later files in it are no longer
                        // examined, but its subfolders are still recursed.
                        if (IsAnyMediaSupported(oInfo.Name) == true)
                        {
                            FlashInfo obj = new FlashInfo();
                            obj.IsFolder = true;
                            obj.Path = dirInfo.FullName;
                            obj.Name = dirInfo.Name;
                            col.Add(obj);
                            IsDetected = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Recurses like MakePlayLists but counts every supported file directly in the folder by
        /// type. Picture is checked before audio and audio before video, so each file is counted
        /// once. The folder's AlbumInfo is added only after its whole listing, subfolders included,
        /// has been processed, so descendants always come before their ancestors. Example: 3
        /// picture files and 1 audio file give NumPicture 3, NumAudio 1 and NumVideo 0. Only
        /// folders with at least one supported file get an entry, and the root is included.
        /// </summary>
        private static void MakeAlbumLists(DirectoryInfo dirInfo, ref ArrayList col, StorageType oStor)
        {
            FileSystemInfo[] lst = dirInfo.GetFileSystemInfos();
            bool IsDetected = false;
            uint ImageCount = 0;
            uint AudioCount = 0;
            uint VideoCount = 0;

            if (col == null)
            {
                return;
            }
            if (dirInfo == null)
            {
                return;
            }
            foreach (FileSystemInfo oInfo in lst)
            {
                if (oInfo is DirectoryInfo)
                {
                    DirectoryInfo info = ((DirectoryInfo)(oInfo));
                    MakeAlbumLists(info, ref col, oStor);
                }

                if (oInfo is FileInfo)
                {
                    if (IsMediaSupported(oInfo.Name, MediaType.Picture) == true)
                    {
                        ImageCount++;
                        IsDetected = true;
                    }

                    else if (IsMediaSupported(oInfo.Name, MediaType.Audio) == true)
                    {
                        AudioCount++;
                        IsDetected = true;
                    }

                    else if (IsMediaSupported(oInfo.Name, MediaType.Video) == true)
                    {
                        VideoCount++;
                        IsDetected = true;
                    }

                }
              
            }
            if (IsDetected == true)
            {
                AlbumInfo obj = new AlbumInfo();
                obj.IsSelected = false;
                obj.Path = dirInfo.FullName;
                obj.Name = dirInfo.Name;
                obj.Location = oStor;
                obj.NumAudio = AudioCount;
                obj.NumPicture = ImageCount;
                obj.NumVideo = VideoCount;
                obj.WriteTime = dirInfo.LastWriteTime;
                col.Add(obj);
            }
        }
        #endregion
        /// <summary>
        /// Lists the supported files of one type that sit directly in path, without descending into
        /// subfolders, as FlashInfo file entries in listing order; a bad or missing path gives an
        /// empty list.
        /// </summary>
        public static ArrayList GetFiles(string path, MediaType oMediaType)
        {
            ArrayList fileList = new ArrayList();
            if (fileList == null)
            {
                return null;
            }
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(path);

                FileSystemInfo[] lst = dirInfo.GetFileSystemInfos();
                foreach (FileSystemInfo oInfo in lst)
                {
                    if (oInfo is FileInfo)
                    {
                        if (IsMediaSupported(oInfo.Name, oMediaType) == true)
                        {
                            FlashInfo obj = new FlashInfo();
                            obj.IsFolder = false;
                            obj.mType = oMediaType;
                            obj.Path = oInfo.FullName;
                            obj.Name = oInfo.Name;
                            obj.ChildCount = 0;
                            fileList.Add(obj);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (fileList.Count > 0)
                {
                    fileList.Clear();
                }
            }
            return fileList;
        }
        /// <summary>
        /// Works like GetFiles but accepts every supported type. Each file's type comes from
        /// GetMediaSupported and is stored with its last write time in a MediaInfo. Unsupported
        /// files are skipped, and errors give an empty list.
        /// </summary>
        public static ArrayList GetMediaFiles(string path)
        {
            ArrayList fileList = new ArrayList();
            if (fileList == null)
            {
                return null;
            }
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(path);

                FileSystemInfo[] lst = dirInfo.GetFileSystemInfos();
                foreach (FileSystemInfo oInfo in lst)
                {
                    if (oInfo is FileInfo)
                    {
                        int iMediaType = GetMediaSupported(oInfo.Name);
                        if (iMediaType != -1)
                        {
                            MediaInfo obj = new MediaInfo();
                            obj.IsSelected = false;
                            obj.mType = (MediaType)iMediaType;
                            obj.Path = oInfo.FullName;
                            obj.Name = oInfo.Name;
                            obj.WriteTime = oInfo.LastWriteTime;
                            fileList.Add(obj);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (fileList.Count > 0)
                {
                    fileList.Clear();
                }
            }
            return fileList;
        }


        /// <summary>
        /// Read from the XML settings. A missing key is first created with an empty value, so the
        /// key exists afterwards. An empty value reads as SEQUENTIAL, and any non-empty stored text
        /// is returned without checking.
        /// </summary>
        public static string MusicPlayBackMode
        {
            get
            {
                string sSetting = XmlSSettings.readSetting(WzdAppSettings, WzdAppSettings_MusicPlaybackMode);
                if (sSetting == null)
                {
                    XmlSSettings.updateSetting(WzdAppSettings, WzdAppSettings_MusicPlaybackMode, string.Empty);
                    sSetting = XmlSSettings.readSetting(WzdAppSettings, WzdAppSettings_MusicPlaybackMode).Trim();
                    
                }
                if (sSetting != null)
                {
                    if (sSetting.Length == 0)
                    {
                        return SEQUENTIAL;
                    }
                    else
                    {
                        return sSetting;
                    }
                }
                else
                {
                    return "Error reading settings file";
                }
            }
            set
            {
                XmlSSettings.updateSetting(WzdAppSettings, WzdAppSettings_MusicPlaybackMode, value);
            }
        }
        /// <summary>
        /// The getter reads the XML settings with the same create-if-missing step, and null or
        /// empty maps to YES. The setter writes the same XML setting.
        /// </summary>
        public static string MusicRepeat
        {
            get
            {
                string sSetting = XmlSSettings.readSetting(WzdAppSettings, WzdAppSettings_MusicRepeat);
                if (sSetting == null)
                {
                    XmlSSettings.updateSetting(WzdAppSettings, WzdAppSettings_MusicRepeat, string.Empty);
                    sSetting = XmlSSettings.readSetting(WzdAppSettings, WzdAppSettings_MusicRepeat).Trim();
                }
                if ((sSetting == null) || (sSetting.Length == 0))
                {
                    return BaseForm.YES;
                }
                else
                {
                    return sSetting;
                }
            }
            set
            {
                XmlSSettings.updateSetting(WzdAppSettings, WzdAppSettings_MusicRepeat, value);
            }
        }
        /// <summary>
        /// Shared by GetAppSettings and SetAppSettings. Each one waits in one-second sleeps while
        /// the flag is set, sets it for its own file access, and clears it on every exit path.
        /// The wait and the set are made under m_SettingsLock, so only one caller takes the flag.
        /// </summary>
        private static bool m_SettingsBusy = false;
        private static readonly object m_SettingsLock = new object();
        /// <summary>
        /// Looks up sKey in the key=value text file Settings.txt under WzdActivePath. Each line is
        /// split at its first '=' and both sides are trimmed; the key must match exactly, including
        /// case, and the first matching line wins. Example: the line " VOLUME_INDEX = 7 " gives "7"
        /// for "VOLUME_INDEX". A missing key returns an empty string, and that empty string is
        /// cached.
        /// </summary>
        public static string GetAppSettings(string sKey)
        {
            lock (m_SettingsLock)
            {
                while (m_SettingsBusy == true)
                {
                    Thread.Sleep(1000);
                }
                m_SettingsBusy = true;
            }
            string[] sValue = new string[2];
            string sData = string.Empty;
            try
            {
                using (System.IO.StreamReader myFile = new System.IO.StreamReader(WzdActivePath + WzdSettingsFile))
                {
                    string sLine;

                    while ((sLine = myFile.ReadLine()) != null)
                    {
                        // A line with no '=' holds no setting and is skipped.
                        int sSetIndex = sLine.IndexOf('=');
                        if (sSetIndex == -1)
                        {
                            continue;
                        }
                        sValue[0] = sLine.Substring(0, sSetIndex);
                        sValue[1] = sLine.Substring(sSetIndex + 1);
                        if (sKey == sValue[0].Trim())
                        {
                            sData = sValue[1].Trim();
                            break;
                        }
                    }
                    myFile.Close();
                }
                // The result, even an empty one, replaces any cached value, so the cache mirrors
                // the last successful read.
                CacheSettings(sKey, sData);
                m_SettingsBusy = false;
            }
            catch
            {
                // When the file is missing or unreadable, the last cached value for the key is
                // returned, or an empty string if none was ever cached.
                sData = GetCachedSettings(sKey);
                m_SettingsBusy = false;
                return sData;
            }
            return sData;
        }
        /// <summary>
        /// Rewrites the whole text file. Every other setting is kept, trimmed and written back as
        /// key=value; every line for sKey is dropped, and the new pair is appended last. Example: a
        /// file with "A=1" and "B=2" becomes "B=2" then "A=3" after SetAppSettings("A","3"). The
        /// value is written exactly as given, without trimming, and a missing file is simply
        /// created with one line. Lines without '=' are written back as they are. It returns false,
        /// and leaves the cache as it was, when the file can't be read or written.
        /// </summary>
        public static bool SetAppSettings(string sKey, string sValue)
        {
            lock (m_SettingsLock)
            {
                while (m_SettingsBusy == true)
                {
                    Thread.Sleep(1000);
                }
                m_SettingsBusy = true;
            }
            try
            {
                string[] sValues = new string[2];
                ArrayList myNewSettingValues = new ArrayList();
                if (System.IO.File.Exists(WzdActivePath + WzdSettingsFile))
                {
                    using (StreamReader myFile = new StreamReader(WzdActivePath + WzdSettingsFile))
                    {
                        string sLine;
                        while ((sLine = myFile.ReadLine()) != null)
                        {
                            int sSetIndex = sLine.IndexOf('=');
                            if (sSetIndex == -1)
                            {
                                myNewSettingValues.Add(sLine);
                                continue;
                            }
                            sValues[0] = sLine.Substring(0, sSetIndex);
                            sValues[1] = sLine.Substring(sSetIndex + 1);
                            if (sKey != sValues[0].Trim())
                            {
                                myNewSettingValues.Add(sValues[0].Trim() + "=" + sValues[1].Trim());
                            }
                        }
                        myFile.Close();
                    }
                }
                using (StreamWriter sw = new StreamWriter(WzdActivePath + WzdSettingsFile, false))
                {
                    foreach (string s1 in myNewSettingValues)
                    {
                        sw.WriteLine(s1);
                    }
                    sw.WriteLine(sKey + "=" + sValue);
                    sw.Close();
                }
                // The cache takes the new value once the file holds it.
                CacheSettings(sKey, sValue);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                m_SettingsBusy = false;
            }
        }

        /// <summary>
        /// Keeps at most one entry per key by removing an existing match, compared ordinally and
        /// case-sensitively, before appending. Breaking out right after Remove avoids continuing
        /// the enumeration over the changed list.
        /// </summary>
        private static void CacheSettings(string sKey, string sValue)
        {
            foreach (DictionaryItem o in m_Dictionary)
            {
                if (string.Compare(o.sKey, sKey) == 0)
                {
                    m_Dictionary.Remove(o);
                    break;
                }
            }
            DictionaryItem obj = new DictionaryItem();
            obj.sKey = sKey;
            obj.sValue = sValue;
            m_Dictionary.Add(obj);
        }
        /// <summary>
        /// Searches the cache in order, and an unknown key gives an empty string.
        /// </summary>
        private static string GetCachedSettings(string sKey)
        {
            string sValue = String.Empty;
            foreach (DictionaryItem o in m_Dictionary)
            {
                if (string.Compare(o.sKey, sKey) == 0)
                {
                    sValue = o.sValue;
                    break;
                }
            }
            return sValue;
        }

        public static void TurnOnBackLight(bool YesNo)
        {
            Constants.TurnOnBackLight(YesNo);
        }

    }
}
