/*
 * Stand-in: the wireless enumerations of OpenNETCF.Net, with the NDIS values the frame's WZC
 * driver uses. The programs spell some values two ways (the short names and the
 * Ndis802_11... names), so both names are declared for one value.
 */
using System;

namespace OpenNETCF.Net
{
    /// <summary>NDIS_802_11_AUTHENTICATION_MODE.</summary>
    public enum AuthenticationMode
    {
        Open = 0,
        Shared = 1,
        AutoSwitch = 2,
        WPA = 3,
        WPAPSK = 4,
        WPANone = 5,
        WPA2 = 6,
        WPA2PSK = 7,
        Ndis802_11AuthModeOpen = Open,
        Ndis802_11AuthModeShared = Shared,
        Ndis802_11AuthModeAutoSwitch = AutoSwitch,
        Ndis802_11AuthModeWPA = WPA,
        Ndis802_11AuthModeWPAPSK = WPAPSK,
        Ndis802_11AuthModeWPANone = WPANone,
        Ndis802_11AuthModeWPA2PSK = WPA2PSK,
    }

    /// <summary>NDIS_802_11_WEP_STATUS (the encryption of a network or profile).</summary>
    public enum WEPStatus
    {
        WEPEnabled = 0,
        WEPDisabled = 1,
        TKIPEnabled = 4,
        AESEnabled = 6,
        Ndis802_11WEPEnabled = WEPEnabled,
        Ndis802_11WEPDisabled = WEPDisabled,
        Ndis802_11Encryption2Enabled = TKIPEnabled,
        Ndis802_11Encryption3Enabled = AESEnabled,
    }

    /// <summary>NDIS_802_11_NETWORK_INFRASTRUCTURE.</summary>
    public enum InfrastructureMode
    {
        AdHoc = 0,
        Infrastructure = 1,
    }

    /// <summary>The EAP method of an 802.1X profile.</summary>
    public enum EAPType
    {
        TLS = 13,
        EAPTLS = TLS,
    }

    [Flags]
    public enum EAPFlags : uint
    {
        Enabled = 0x80000000,
    }

    /// <summary>Signal classes, from the received strength in dBm (see SignalStrength).</summary>
    public enum StrengthType
    {
        NoSignal,
        VeryLow,
        Low,
        Good,
        VeryGood,
        Excellent,
    }
}
