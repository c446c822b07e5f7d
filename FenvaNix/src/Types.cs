/*
 * Small shared types of the player: media and storage kinds, slide transitions, the display
 * mode values of ChangeDisplaySettingsEx, keyboard and WiFi connection states, the device
 * insertion event and the menu icon entries.
 */
using System;
using System.Drawing;

namespace FenvaNix
{
    /// <summary>
    /// Kind of a media file. BaseForm uses -1 for "no media", so no member may be -1.
    /// </summary>
    public enum MediaType
    {
        Picture,
        Audio,
        Video
    }

    /// <summary>
    /// Where media is browsed from.
    /// </summary>
    public enum StorageType
    {
        INTERNAL_STORAGE,
        USB_STORAGE,
        SD_STORAGE,
        CF_STORAGE
    }

    /// <summary>
    /// PLAY is the default value: Audio never assigns its action.
    /// </summary>
    public enum ActionType
    {
        PLAY
    }

    /// <summary>
    /// Size asked for when a picture is downloaded.
    /// </summary>
    public enum PictureSize
    {
        REGULAR
    }

    /// <summary>
    /// Family of a slide transition.
    /// </summary>
    public enum FamilyType
    {
        None,
        Wipe,
        BoxOut,
        TileFill,
        BoxTile,
        Default
    }

    /// <summary>
    /// Direction of a slide transition; cast to and from int.
    /// </summary>
    public enum DirectionType
    {
        TopDown,
        BottomUp,
        LeftRight,
        RightLeft
    }

    /// <summary>
    /// A struct, so a local can be filled field by field (TransitionMgr).
    /// </summary>
    public struct TransitionType
    {
        public FamilyType oFamilyType;
        public DirectionType oDirectionType;
    }

    /// <summary>
    /// A form that can be disposed by whoever holds it.
    /// </summary>
    public interface IForm
    {
        void Dispose();
    }

    /// <summary>
    /// The surface a transition draws on: it copies parts of the new slide to the screen.
    /// </summary>
    public interface ITransitionable
    {
        int GetWidth();
        int GetHeight();
        void CopyRect(int x, int y, int width, int height);
        void CopyRect(Rectangle rect);
    }

    /// <summary>
    /// dmFields flag of DEVMODE.
    /// </summary>
    public enum DM_Fields : uint
    {
        DM_DISPLAYORIENTATION = 0x00800000
    }

    /// <summary>
    /// dmDisplayOrientation values of DEVMODE.
    /// </summary>
    public enum DMD : uint
    {
        DMDO_0 = 0,
        DMDO_90 = 1,
        DMDO_180 = 2,
        DMDO_270 = 4
    }

    /// <summary>
    /// Flags of ChangeDisplaySettingsEx.
    /// </summary>
    public enum CDSFlags : int
    {
        None = 0
    }

    /// <summary>
    /// Results of ChangeDisplaySettingsEx.
    /// </summary>
    public enum CDSRet : int
    {
        DISP_CHANGE_SUCCESSFUL = 0,
        DISP_CHANGE_RESTART = 1,
        DISP_CHANGE_FAILED = -1,
        DISP_CHANGE_BADMODE = -2,
        DISP_CHANGE_NOTUPDATED = -3,
        DISP_CHANGE_BADFLAGS = -4,
        DISP_CHANGE_BADPARAM = -5
    }

    /// <summary>
    /// Arrow key moving the focus on the on-screen keyboards.
    /// </summary>
    public enum KeyAction
    {
        NOBUTTON,
        UP,
        DOWN,
        LEFT,
        RIGHT
    }

    /// <summary>
    /// What Keyboard_old is used to type.
    /// </summary>
    public enum KeyBoardType
    {
        PasswordEntry,
        URLEntry
    }

    /// <summary>
    /// Result of one AutoConnect step. DONE is SUCCESS under the name WifiForm waits for.
    /// </summary>
    public enum ConnectStatus
    {
        IN_PROGRESS,
        SUCCESS,
        DONE = SUCCESS,
        FAIL,
        FAIL_DHCP,
        FAIL_INTERNET,
        INVALID_KEY
    }

    /// <summary>
    /// AutoConnect's steps: find the access point, join it, then check the network.
    /// </summary>
    public enum AutoConnectState
    {
        AccessPoint,
        Connecting,
        CheckNetwork
    }

    /// <summary>
    /// Security of the access point being joined.
    /// </summary>
    public enum AuthMode
    {
        UNSECURE,
        WEP,
        WPA,
        WPA_PSK,
        WPA_PSKAES,
        WPA2
    }

    /// <summary>
    /// A USB stick or SD card came or went. DeviceAttached: 0 USB removed, 1 USB inserted,
    /// 2 SD removed, 3 SD inserted (BaseForm.USB_REMOVED ... SD_INSERTED).
    /// </summary>
    public class MyDeviceNotificationArgs : EventArgs
    {
        public Guid DeviceInterface;
        public int DeviceAttached;
        public string DeviceName;

        public MyDeviceNotificationArgs(Guid deviceInterface, int deviceAttached, string deviceName)
        {
            DeviceInterface = deviceInterface;
            DeviceAttached = deviceAttached;
            DeviceName = deviceName;
        }
    }

    public delegate void MyDeviceNotificationEventHandler(object sender, MyDeviceNotificationArgs e);

    /// <summary>
    /// One icon of a menu carousel: the small (normal) and large (highlighted) images, the
    /// caption, whether the entry is offered and its menu index.
    /// </summary>
    public class PicboxInfo
    {
        public string strSImage;
        public string strLImage;
        public string strText;
        public bool bEnabled;
        public int iIndex;

        public PicboxInfo(string sImage, string lImage, string text, bool enabled, int index)
        {
            strSImage = sImage;
            strLImage = lImage;
            strText = text;
            bEnabled = enabled;
            iIndex = index;
        }
    }

    /// <summary>
    /// One key=value line of the text settings cache.
    /// </summary>
    public class DictionaryItem
    {
        public string sKey;
        public string sValue;
    }
}
