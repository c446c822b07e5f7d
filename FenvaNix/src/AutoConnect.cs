/*
 * Drives a Wi-Fi connection as a tick-driven state machine over the OpenNETCF adapter API. A
 * caller polls Timer_Tick, which first scans for nearby access points. After the caller picks a
 * network through SSID and SecurityKey, the next tick writes a wireless profile matching the
 * access point's authentication mode, and later ticks wait for a usable address, a DHCP server
 * ping and an internet check. A shared try counter budgets each phase, and a second countdown
 * requires a run of good address checks before success. A failed profile write or an exhausted
 * check budget leads to unbinding the adapter, rewriting the profile and binding again; on success
 * the SSID, key and security mode are saved to the application settings.
 */
using System;
using System.Runtime.InteropServices;
using System.Net;
using OpenNETCF.Net;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Windows.Forms;



namespace FenvaNix


{
    /// <summary>
    /// State lives across ticks, so calls on one instance must come in order: scanning ticks until
    /// SUCCESS, then SSID (and SecurityKey before the next tick), then more ticks until a final
    /// status.
    /// </summary>
    class AutoConnect
    {

        /// <summary>
        /// Starting value of the good-check countdown; because NetworkCheckDone post-decrements, it
        /// takes 22 consecutive good ticks to pass, as traced there.
        /// </summary>
        private const int NETWORK_OK_COUNT = 20;

        /// <summary>
        /// Current phase: AccessPoint while scanning, Connecting while writing the profile,
        /// CheckNetwork while waiting for a working link.
        /// </summary>
        private AutoConnectState m_CurrentState;
        private Adapter m_currentAdapter;
        private AccessPoint m_currentAP;
        /// <summary>
        /// Full per-phase budget as given to the constructor; restored when the connect phase
        /// starts, when the check phase starts and after a successful rebind.
        /// </summary>
        private int TRYCOUNT;

        /// <summary>
        /// Remaining ticks in the current phase; spent by the common tail of Timer_Tick and by each
        /// failing TestWifi call.
        /// </summary>
        private int m_TryCount;
        /// <summary>
        /// Derived from the chosen access point in the SSID setter and forced to UNSECURE when no
        /// key is given; RebindConnection uses it to choose which profile to rewrite.
        /// </summary>
        private AuthMode m_AuthMode;
        private string ADAPTER_NAME = Constants.ADAPTER_NAME;
        private string WIRED_ADAPTER_NAME = Constants.WIRED_ADAPTER_NAME;
        /// <summary>
        /// Key as entered by the user; an empty key makes the Connecting tick write an open
        /// profile.
        /// </summary>
        public string m_Key = string.Empty;
        /// <summary>
        /// Scan result; once it holds at least one entry the scanning phase reports SUCCESS, and
        /// SSID and IsKeyed look names up in it.
        /// </summary>
        private AccessPointCollection m_AccessPointList;
        /// <summary>
        /// One of the Constants security-mode values, chosen in the Connecting tick and saved to
        /// settings only on final success.
        /// </summary>
        private string m_SecurityMode;
        /// <summary>
        /// Set by IsNetworkOK() only when the wireless adapter has a valid address.
        /// </summary>
        public string m_associated_ap;
        private AccessPointCollection m_nearbyAPs;

        /// <summary>
        /// Countdown of good checks still needed in the CheckNetwork phase; reset to
        /// NETWORK_OK_COUNT at the end of every tick that falls through.
        /// </summary>
        private int m_NetworkOKCount = NETWORK_OK_COUNT;

        /// <summary>
        /// The scanning phase gets half the budget by integer division; for example TryCount 10
        /// gives 5, so ticks with 5 down to 1 scan and the sixth returns FAIL, while TryCount 7
        /// gives 3.
        /// </summary>
        public AutoConnect(int TryCount)
        {
            m_CurrentState = AutoConnectState.AccessPoint;
            TRYCOUNT = TryCount;
            m_TryCount = TryCount / 2;
        }

        /// <summary>
        /// Makes one probe per call: FAIL once the shared try counter is used up, SUCCESS when
        /// InternetCheckConnection with the force-connection flag reports the test address
        /// reachable, otherwise it spends one try and returns IN_PROGRESS. It shares m_TryCount
        /// with Timer_Tick, so mixing the two shortens each other's budget.
        /// </summary>
        public ConnectStatus TestWifi()
        {
            if (m_TryCount <= 0) return ConnectStatus.FAIL;
            if (NativeMethods.InternetCheckConnection(Utility.TEST_WIFI_URL, NativeMethods.FLAG_ICC_FORCE_CONNECTION, 0))
                return ConnectStatus.SUCCESS;
            m_TryCount--;
            return ConnectStatus.IN_PROGRESS;
        }

        private bool IsNetworkOK(string strIP, string strSubnetMask)
        {
            if (strIP.Length == 0) return false;
            if (strIP == "0.0.0.0") return false;
            String[] octets = strIP.Split('.');
            if (octets.GetLength(0) == 0) return false;
            if (octets[0] == "169" && octets[1] == "254" && strSubnetMask == "255.255.0.0") return false;
            return true;
        }

        /// <summary>
        /// Walks every adapter: the wireless one counts only with a valid address and then records
        /// its associated access point, while the wired one counts with a valid address alone. Any
        /// exception is logged and leaves the result false.
        /// </summary>
        public bool IsNetworkOK()
        {
            AdapterCollection adapters = null;
            bool bOK = false;
            try
            {
                adapters = Networking.GetAdapters();
                foreach (Adapter a in adapters)
                {
                    if (a.Name == ADAPTER_NAME)
                    {
                        if (!IsNetworkOK(a.CurrentIpAddress, a.CurrentSubnetMask)) continue;
                        // Recorded only on the wireless path; a wired success leaves
                        // m_associated_ap as it was.
                        m_associated_ap = a.AssociatedAccessPoint.ToString();
                        bOK = true;
                        break;
                    }
                    else if (a.Name == WIRED_ADAPTER_NAME)
                    {
                        if (IsNetworkOK(a.CurrentIpAddress, a.CurrentSubnetMask))
                        {
                            bOK = true;
                            break;
                        }
                    }
                }
            }
            catch (AdapterException aex)
            {
                Utility.Log("Error IsNetworkOK " + aex.Message);
            }
            catch (Exception ex)
            {
                Utility.Log("Error IsNetworkOK " + ex.Message);
            }
            finally
            {
                // Runs in finally, so the adapter collection is emptied both after a normal walk
                // and after an exception.
                if (adapters != null) adapters.Clear();
            }
            return bOK;
        }

        /// <summary>
        /// Does nothing when the reference already holds an adapter. The loop has no break, so if
        /// several adapters share the name the last one wins; with no match the reference stays
        /// null, and errors are only logged.
        /// </summary>
        public void GetAdapter(ref Adapter adapter)
        {
            if (adapter != null) return;
            AdapterCollection adapters = null;
            try
            {
                adapters = Networking.GetAdapters();
                foreach (Adapter a in adapters)
                {
                    if (a.Name == ADAPTER_NAME)
                        adapter = a;
                }
            }
            catch (Exception ex)
            {
                Utility.Log("Exception GetAdapter " + ex.Message);
            }
        }

        /// <summary>
        /// Searches the adapter's saved preferred profiles, not the scan, comparing names
        /// case-insensitively; ap keeps its previous value when nothing matches, and exceptions
        /// such as a null Ssid or adapter are logged and swallowed.
        /// </summary>
        public void GetAccessPoint(ref AccessPoint ap, string Ssid, Adapter adapter)
        {
            try
            {
                Utility.Log("Searching for " + Ssid.ToLower());
                AccessPointCollection preferedAP = adapter.PreferredAccessPoints;
                foreach (AccessPoint a in preferedAP)
                {
                    Utility.Log("Access point: " + a.Name.ToLower());
                    if (a.Name.ToLower() == Ssid.ToLower())
                    {
                        Utility.Log("Found ap: " + a.Name.ToLower());
                        ap = a;
                        break;
                    }
                }
                preferedAP.Clear();
            }
            catch (Exception ex)
            {
                Utility.Log("Exception GetAccessPoint " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the adapter's nearby scan, or null both for a null adapter and after an
        /// exception, so a caller cannot tell the two apart.
        /// </summary>
        private AccessPointCollection GetAccessPoint(Adapter adapter)
        {
            if (adapter == null) return null;
            try
            {
                Utility.Log(adapter.ToString());
                return adapter.NearbyAccessPoints;
            }
            catch (Exception ex)
            {
                Utility.Log("Exception GetAccessPoint " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Writes an open profile with WEP disabled, a null key and 802.1X off, returning the
        /// library's result; null arguments or an exception give false without touching the
        /// adapter.
        /// </summary>
        public bool SetWirelessWithNoKey(AccessPoint ap, Adapter adapter)
        {
            if (adapter == null) return false;
            if (ap == null)
            {
                Utility.Log("Can't find access point");
                return false;
            }
            try
            {
                byte[] key = null;
                EAPParameters eap = new EAPParameters();
                // Ad hoc or infrastructure mode is copied from the scanned access point into the
                // profile.
                bool infrastructure = ap.InfrastructureMode == InfrastructureMode.Infrastructure;
                eap.AuthData = IntPtr.Zero;
                eap.AuthDataLen = 0;
                eap.EapType = EAPType.TLS;
                eap.Enable8021x = false;
                eap.EapFlags = EAPFlags.Enabled;
                return adapter.SetWirelessSettingsAddEx(ap.Name, infrastructure, key, 1,
                    AuthenticationMode.Ndis802_11AuthModeOpen, WEPStatus.Ndis802_11WEPDisabled, eap);
            }
            catch (Exception ex)
            {
                Utility.Log("Exception SetWirelessWithNoKey " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Unbinds the adapter, rewrites the profile chosen by m_AuthMode with the stored key and
        /// access point, then binds again. The result is that of the profile write, not of the
        /// bind; a mode with no case leaves it false while the adapter is still rebound. An
        /// exception, including one from a null m_currentAdapter, is logged, skips any remaining
        /// steps and gives false.
        /// </summary>
        private bool RebindConnection()
        {
            bool bOK = false;
            try
            {
                m_currentAdapter.UnbindAdapter();
                switch (m_AuthMode)
                {
                    case AuthMode.WEP:
                        Utility.Log("SetWirelessKey again");
                        bOK = SetWirelessKey(m_Key, m_currentAP, m_currentAdapter);
                        break;
                    case AuthMode.WPA:
                        Utility.Log("SetWirelessKeyWPA again");
                        bOK = SetWirelessKeyWPA(m_Key, m_currentAP, m_currentAdapter, AuthenticationMode.Ndis802_11AuthModeWPA);
                        break;
                    case AuthMode.WPA_PSK:
                        Utility.Log("SetWirelessKeyWPAPSK again");
                        bOK = SetWirelessKeyWPA(m_Key, m_currentAP, m_currentAdapter, AuthenticationMode.Ndis802_11AuthModeWPAPSK);
                        break;
                    case AuthMode.WPA2:
                        Utility.Log("SetWirelessKeyWPAPSK again");
                        bOK = SetWirelessKeyWPA2(m_Key, m_currentAP, m_currentAdapter, AuthenticationMode.Ndis802_11AuthModeWPA2PSK);
                        break;
                    case AuthMode.WPA_PSKAES:
                        Utility.Log("SetWirelessKeyWPAPSKAES again");
                        // The AES variant keeps the WPA-PSK authentication mode; the AES setting
                        // comes from SetWirelessKeyWPAPSKAES itself.
                        bOK = SetWirelessKeyWPAPSKAES(m_Key, m_currentAP, m_currentAdapter, AuthenticationMode.Ndis802_11AuthModeWPAPSK);
                        break;
                    case AuthMode.UNSECURE:
                        Utility.Log("SetWirelessWithNoKey again");
                        bOK = SetWirelessWithNoKey(m_currentAP, m_currentAdapter);
                        break;
                }
                m_currentAdapter.BindAdapter();
            }
            catch (Exception ex)
            {
                Utility.Log("Exception RebindConnection " + ex.Message);
            }
            return bOK;
        }

        /// <summary>
        /// Chooses the key form by length: 5 or 13 characters are taken as ASCII text (40- or
        /// 104-bit WEP), 10 or 26 as hex digits handed to the library as a string, and any other
        /// length returns false without touching the adapter. The profile uses open authentication
        /// with WEP enabled.
        /// </summary>
        public bool SetWirelessKey(string WepKey, AccessPoint ap, Adapter adapter)
        {
            if (adapter == null) return false;
            if (ap == null)
            {
                Utility.Log("Can't find access point");
                return false;
            }
            if (WepKey.Length == 0)
            {
                Utility.Log("No WEP key");
                return false;
            }
            EAPParameters eap = new EAPParameters();
            bool infrastructure = ap.InfrastructureMode == InfrastructureMode.Infrastructure;
            eap.AuthData = IntPtr.Zero;
            eap.AuthDataLen = 0;
            eap.EapType = EAPType.TLS;
            eap.Enable8021x = false;
            eap.EapFlags = EAPFlags.Enabled;
            try
            {
                if (WepKey.Length == 5 || WepKey.Length == 13)
                {
                    byte[] key = new byte[WepKey.Length];
                    // UnicodeEncoding is little-endian, so each character takes two bytes with the
                    // low byte first and unicode[i * 2] is that low byte; for "abcde" the bytes 61
                    // 00 62 00 63 00 64 00 65 00 give the key 61 62 63 64 65. A character above
                    // U+00FF loses its high byte.
                    byte[] unicode = new UnicodeEncoding().GetBytes(WepKey);
                    for (int i = 0; i < WepKey.Length; i++)
                        key[i] = unicode[i * 2];
                    return adapter.SetWirelessSettingsAddEx(ap.Name, infrastructure, key, 1,
                        AuthenticationMode.Ndis802_11AuthModeOpen, WEPStatus.Ndis802_11WEPEnabled, eap);
                }
                if (WepKey.Length == 10 || WepKey.Length == 26)
                {
                    return adapter.SetWirelessSettingsAddEx(ap.Name, infrastructure, WepKey, 1,
                        AuthenticationMode.Ndis802_11AuthModeOpen, WEPStatus.Ndis802_11WEPEnabled, eap);
                }
                return false;
            }
            catch (Exception ex)
            {
                Utility.Log("Exception SetWirelessKey " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// True when every character is 0-9, a-f or A-F; an empty string also gives true because
        /// the loop never runs.
        /// </summary>
        private bool IsHexKey(string WepKey)
        {
            bool bHex = true;
            foreach (char c in WepKey.ToCharArray())
            {
                if (!Uri.IsHexDigit(c))
                {
                    bHex = false;
                    break;
                }
            }
            return bHex;
        }

        /// <summary>
        /// Accepts only infrastructure access points and passphrases of 8 to 63 characters, the WPA
        /// passphrase range, so a 64-digit hex key returns false. It turns 802.1X on and uses
        /// Ndis802_11Encryption2Enabled, the NDIS TKIP setting, with the authentication mode passed
        /// in by the caller.
        /// </summary>
        public bool SetWirelessKeyWPA(string WepKey, AccessPoint ap, Adapter adapter, AuthenticationMode AuthMode)
        {
            if (adapter == null) return false;
            if (ap == null)
            {
                Utility.Log("Can't find access point");
                return false;
            }
            if (WepKey.Length == 0)
            {
                Utility.Log("No WPA key");
                return false;
            }
            EAPParameters eap = new EAPParameters();
            bool infrastructure = ap.InfrastructureMode == InfrastructureMode.Infrastructure;
            if (!infrastructure)
            {
                Utility.Log("Must be Infrastructure to use WPA key");
                return false;
            }
            Utility.Log("Connect to " + ap.Name);
            eap.AuthData = IntPtr.Zero;
            eap.AuthDataLen = 0;
            eap.EapType = EAPType.TLS;
            eap.Enable8021x = true;
            eap.EapFlags = EAPFlags.Enabled;
            WEPStatus status = WEPStatus.Ndis802_11Encryption2Enabled;
            try
            {
                if (WepKey.Length >= 8 && WepKey.Length <= 63)
                    return adapter.SetWirelessSettingsAddEx(ap.Name, infrastructure, WepKey, 1, AuthMode, status, eap);
                return false;
            }
            catch (Exception ex)
            {
                Utility.Log("Exception SetWirelessKeyWPA " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Same checks and EAP settings as SetWirelessKeyWPA; the only difference is
        /// Ndis802_11Encryption3Enabled, the NDIS AES setting.
        /// </summary>
        public bool SetWirelessKeyWPA2(string WepKey, AccessPoint ap, Adapter adapter, AuthenticationMode AuthMode)
        {
            if (adapter == null) return false;
            if (ap == null)
            {
                Utility.Log("Can't find access point");
                return false;
            }
            if (WepKey.Length == 0)
            {
                Utility.Log("No WPA key");
                return false;
            }
            EAPParameters eap = new EAPParameters();
            bool infrastructure = ap.InfrastructureMode == InfrastructureMode.Infrastructure;
            if (!infrastructure)
            {
                Utility.Log("Must be Infrastructure to use WPA key");
                return false;
            }
            Utility.Log("Connect to " + ap.Name);
            eap.AuthData = IntPtr.Zero;
            eap.AuthDataLen = 0;
            eap.EapType = EAPType.TLS;
            eap.Enable8021x = true;
            eap.EapFlags = EAPFlags.Enabled;
            WEPStatus status = WEPStatus.Ndis802_11Encryption3Enabled;
            try
            {
                if (WepKey.Length >= 8 && WepKey.Length <= 63)
                    return adapter.SetWirelessSettingsAddEx(ap.Name, infrastructure, WepKey, 1, AuthMode, status, eap);
                return false;
            }
            catch (Exception ex)
            {
                Utility.Log("Exception SetWirelessKeyWPA2 " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Same length and infrastructure checks as the other WPA setters with AES encryption, but
        /// only Enable8021x is set on the EAP block; the other EAP fields keep their default
        /// values.
        /// </summary>
        public bool SetWirelessKeyWPAPSKAES(string WepKey, AccessPoint ap, Adapter adapter, AuthenticationMode AuthMode)
        {
            if (adapter == null) return false;
            if (ap == null)
            {
                Utility.Log("Can't find access point");
                return false;
            }
            if (WepKey.Length == 0)
            {
                Utility.Log("No WPA key");
                return false;
            }
            EAPParameters eap = new EAPParameters();
            bool infrastructure = ap.InfrastructureMode == InfrastructureMode.Infrastructure;
            if (!infrastructure)
            {
                Utility.Log("Must be Infrastructure to use WPA key");
                return false;
            }
            Utility.Log("Connect to " + ap.Name);
            eap.Enable8021x = true;
            WEPStatus status = WEPStatus.Ndis802_11Encryption3Enabled;
            try
            {
                if (WepKey.Length >= 8 && WepKey.Length <= 63)
                    return adapter.SetWirelessSettingsAddEx(ap.Name, infrastructure, WepKey, 1, AuthMode, status, eap);
                return false;
            }
            catch (Exception ex)
            {
                Utility.Log("Exception SetWirelessKeyWPAPSKAES " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Takes the first 13 of the 16 MD5 bytes from GenWep156, giving a 104-bit WEP key.
        /// </summary>
        private byte[] GenWep128(string passPhrase)
        {
            byte[] hash = GenWep156(passPhrase);
            byte[] key = new byte[13];
            for (int i = 0; i < 13; i++)
                key[i] = hash[i];
            return key;
        }

        /// <summary>
        /// Repeats the passphrase until it is at least 64 characters long, cuts it to exactly 64
        /// and hashes the ASCII bytes with MD5. For "abc" the length goes 3, 6, 12, 24, 48, 96 and
        /// is then cut to 64. The input must be non-empty, since doubling an empty string never
        /// grows it; the public callers check this first. Non-ASCII characters are encoded as '?'.
        /// </summary>
        private byte[] GenWep156(string str)
        {
            while (str.Length < 64)
                str += str;
            str = str.Substring(0, 64);
            byte[] data = Encoding.ASCII.GetBytes(str);
            MD5 md5 = new MD5CryptoServiceProvider();
            return md5.ComputeHash(data);
        }

        /// <summary>
        /// XORs the ASCII bytes into a 4-byte seed, cycling through positions 0 to 3; for "abcde"
        /// position 0 gets 0x61 ^ 0x65 = 0x04 and positions 1 to 3 get 0x62, 0x63, 0x64. The seed
        /// is read as an int in machine byte order and drives a linear congruential generator that
        /// yields four 5-byte keys, each byte taken from bits 16 to 23 of the running value.
        /// </summary>
        private List<byte[]> GenWep64(string passPhrase)
        {
            byte[] seed = new byte[4];
            int index = 0;
            foreach (byte b in Encoding.ASCII.GetBytes(passPhrase))
            {
                seed[index] ^= b;
                index = (index + 1) & 3;
            }
            int randNumber = BitConverter.ToInt32(seed, 0);
            List<byte[]> keys = new List<byte[]>();
            for (int k = 0; k < 4; k++)
            {
                byte[] key = new byte[5];
                for (int j = 0; j < 5; j++)
                {
                    // The multiply may overflow int, but in the default unchecked context it
                    // wraps, and wrapping cannot change the low 24 bits kept by the mask.
                    randNumber = (214013 * randNumber + 2531011) & 0xFFFFFF;
                    key[j] = (byte)(randNumber >> 16);
                }
                keys.Add(key);
            }
            return keys;
        }

        /// <summary>
        /// The four keys give 40 hex digits once the dashes are removed; the first 10 are the first
        /// key's 5 bytes, the form SetWirelessKey accepts as a 10-digit hex key.
        /// </summary>
        private string ConvertTo64Hex(string passPhrase)
        {
            string hex = string.Empty;
            foreach (byte[] key in GenWep64(passPhrase))
                hex += BitConverter.ToString(key);
            return hex.Replace("-", "").Substring(0, 10);
        }

        /// <summary>
        /// Gives 26 hex digits for the 13 key bytes, matching the 26-digit case in SetWirelessKey.
        /// </summary>
        private string ConvertTo128Hex(string passPhrase)
        {
            byte[] key = GenWep128(passPhrase);
            return BitConverter.ToString(key).Replace("-", "");
        }

        /// <summary>
        /// Derives a 10-digit hex WEP key from a passphrase and writes it through SetWirelessKey;
        /// an empty passphrase or any exception gives false.
        /// </summary>
        public bool SetWirelessKeyHex64(string WepKey, AccessPoint ap, Adapter adapter)
        {
            try
            {
                if (WepKey.Length == 0) return false;
                string hexKey = ConvertTo64Hex(WepKey);
                return SetWirelessKey(hexKey, ap, adapter);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Derives a 26-digit hex WEP key from the passphrase's MD5 hash and writes it through
        /// SetWirelessKey; an empty passphrase or any exception gives false.
        /// </summary>
        public bool SetWirelessKeyHex128(string WepKey, AccessPoint ap, Adapter adapter)
        {
            try
            {
                if (WepKey.Length == 0) return false;
                string hexKey = ConvertTo128Hex(WepKey);
                return SetWirelessKey(hexKey, ap, adapter);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Maps the scanned access point's authentication mode and Privacy value to the mode the
        /// Connecting tick uses. With Open authentication a Privacy of 0 gives WEP and any other
        /// value UNSECURE; with WPA-PSK a Privacy of 3 or 6 selects the AES variant. A null access
        /// point or an unlisted mode gives UNSECURE.
        /// </summary>
        private AuthMode GetAuthenticationMode(AccessPoint ap)
        {
            if (ap == null) return AuthMode.UNSECURE;
            switch (ap.AuthMode)
            {
                case AuthenticationMode.Ndis802_11AuthModeAutoSwitch:
                    return AuthMode.UNSECURE;
                case AuthenticationMode.Ndis802_11AuthModeOpen:
                    if (ap.Privacy == 0) return AuthMode.WEP;
                    return AuthMode.UNSECURE;
                case AuthenticationMode.Ndis802_11AuthModeShared:
                    return AuthMode.WEP;
                case AuthenticationMode.Ndis802_11AuthModeWPA:
                    return AuthMode.WPA;
                case AuthenticationMode.Ndis802_11AuthModeWPANone:
                    return AuthMode.WPA;
                case AuthenticationMode.Ndis802_11AuthModeWPAPSK:
                    if (ap.Privacy == 3 || ap.Privacy == 6) return AuthMode.WPA_PSKAES;
                    return AuthMode.WPA_PSK;
                case AuthenticationMode.Ndis802_11AuthModeWPA2PSK:
                    return AuthMode.WPA2;
                default:
                    return AuthMode.UNSECURE;
            }
        }

        /// <summary>
        /// Exposes the remaining ticks of the current phase, for example for a progress display.
        /// </summary>
        public int TryCount
        {
            get { return m_TryCount; }
        }

        public AccessPointCollection AccessPointList
        {
            get { return m_AccessPointList; }
        }

        /// <summary>
        /// Looks the name up in the scan, ignoring case and surrounding spaces, and reports whether
        /// that access point needs a key; a name not in the scan gives true. The scan list must
        /// already be filled.
        /// </summary>
        public bool IsKeyed(string strAp)
        {
            foreach (AccessPoint ap in m_AccessPointList)
            {
                if (ap.Name.ToLower().Trim() == strAp.ToLower().Trim())
                    return IsKeyed(ap);
            }
            return true;
        }

        /// <summary>
        /// Shared, WPA, WPA-None, WPA-PSK, WPA2-PSK and AutoSwitch count as keyed; Open counts as
        /// keyed unless Privacy is 1, and any other mode or a null access point counts as unkeyed.
        /// </summary>
        private bool IsKeyed(AccessPoint ap)
        {
            if (ap == null) return false;
            switch (ap.AuthMode)
            {
                case AuthenticationMode.Ndis802_11AuthModeAutoSwitch:
                    return true;
                case AuthenticationMode.Ndis802_11AuthModeOpen:
                    if (ap.Privacy == 1) return false;
                    return true;
                case AuthenticationMode.Ndis802_11AuthModeShared:
                case AuthenticationMode.Ndis802_11AuthModeWPA:
                case AuthenticationMode.Ndis802_11AuthModeWPANone:
                case AuthenticationMode.Ndis802_11AuthModeWPAPSK:
                case AuthenticationMode.Ndis802_11AuthModeWPA2PSK:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Picks the chosen network from the scan by trimmed, case-insensitive name, then moves the
        /// machine to the Connecting phase. The scan list must be filled first, since enumerating a
        /// null list throws.
        /// </summary>
        public string SSID
        {
            set
            {
                m_currentAP = null;
                foreach (AccessPoint ap in m_AccessPointList)
                {
                    if (ap.Name.ToLower().Trim() == value.ToLower().Trim())
                    {
                        m_currentAP = ap;
                        Utility.Log("Found access point " + ap.Name);
                        break;
                    }
                }
                // Runs before the next tick writes a profile, so that every saved preferred
                // profile on the wireless adapter has been removed by then.
                CheckNetwork check = new CheckNetwork();
                check.ClearCachedSSID();
                Utility.Log("ClearCachedSSID done!");
                // If no scanned name matches, m_currentAP is null: no profile can be set and the
                // connect ends with INVALID_KEY.
                m_AuthMode = GetAuthenticationMode(m_currentAP);
                // The connect phase gets the full budget, unlike the half budget of the scan.
                m_TryCount = TRYCOUNT;
                m_CurrentState = AutoConnectState.Connecting;
            }
        }

        /// <summary>
        /// Post-decrement means the test sees the old value: starting at 20, calls see 20 down to 0
        /// and return false, leaving the count at -1, and the 22nd call sees -1, returns true and
        /// resets to 20.
        /// </summary>
        private bool NetworkCheckDone()
        {
            if (m_NetworkOKCount-- < 0)
            {
                m_NetworkOKCount = NETWORK_OK_COUNT;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Must be set before the Connecting tick runs, because that tick reads the key once to
        /// choose between a secured and an open profile.
        /// </summary>
        public string SecurityKey
        {
            set { m_Key = value; }
        }

        public AutoConnectState GetAutoConnectState()
        {
            return m_CurrentState;
        }

        /// <summary>
        /// Runs one step per call. The phases are tested in sequence without else, and the
        /// CheckNetwork block comes first, so a Connecting tick that advances the state only takes
        /// effect on the next call. Every path that does not return early falls to the common tail,
        /// which spends one try.
        /// </summary>
        public ConnectStatus Timer_Tick()
        {
            Utility.Log("Autoconnect_tick");
            if (m_CurrentState == AutoConnectState.CheckNetwork)
            {
                Utility.Log("checking network...");
                // When the check budget runs out, the profile is rewritten through a rebind and
                // the budget restored; only a failed rebind ends the attempt with FAIL.
                if (m_TryCount <= 0)
                {
                    Utility.Log("Connection error");
                    if (!RebindConnection())
                    {
                        Utility.Log("RebindConnection fails");
                        return ConnectStatus.FAIL;
                    }
                    m_TryCount = TRYCOUNT;
                }
                CheckNetwork check = new CheckNetwork();
                // Passing true limits the test to the wireless adapter; while it has no valid
                // address the tick falls through to the common tail, which also restarts the
                // good-check countdown.
                if (check.OK(true))
                {
                    // Returning here skips the common tail, so neither the try budget nor the
                    // countdown is reset while good checks keep arriving.
                    if (!NetworkCheckDone())
                    {
                        Utility.Log("NetworkCheckDone in progress " + m_NetworkOKCount);
                        return ConnectStatus.IN_PROGRESS;
                    }
                    // After the countdown passes, each further check runs once: a failed DHCP ping
                    // or internet check returns a distinct failure status instead of retrying.
                    if (!check.PingDhcpServer())
                    {
                        Utility.Log("Unable to ping DHCP server");
                        return ConnectStatus.FAIL_DHCP;
                    }
                    Utility.Log("PingDhcpServer success");
                    if (!NativeMethods.InternetCheckConnection(Utility.TEST_WIFI_URL, NativeMethods.FLAG_ICC_FORCE_CONNECTION, 0))
                    {
                        Utility.Log("Unable to connect to internet");
                        return ConnectStatus.FAIL_INTERNET;
                    }
                    Utility.Log("Connected to Internet");
                    // Reaching this point requires a successful profile write, and every setter
                    // returns false for a null access point, so m_currentAP is set here.
                    XmlSSettings.updateSetting(BaseForm.WzdAppSettings, Constants.WzdAppSettings_SSID, m_currentAP.Name);
                    XmlSSettings.updateSetting(BaseForm.WzdAppSettings, Constants.WzdAppSettings_SecurityKey, m_Key);
                    XmlSSettings.updateSetting(BaseForm.WzdAppSettings, Constants.WzdAppSettings_SecurityMode, m_SecurityMode);
                    return ConnectStatus.SUCCESS;
                }
            }
            if (m_CurrentState == AutoConnectState.AccessPoint)
            {
                if (m_TryCount <= 0) return ConnectStatus.FAIL;
                // A filled scan ends the phase with SUCCESS while the state stays AccessPoint; the
                // caller then picks the network through SSID.
                if (m_AccessPointList != null && m_AccessPointList.Count > 0) return ConnectStatus.SUCCESS;
                if (m_currentAdapter == null)
                {
                    Utility.Log("Getting adapter");
                    GetAdapter(ref m_currentAdapter);
                }
                if (m_currentAdapter != null)
                {
                    Utility.Log("Found adapter in autoconnect");
                    try
                    {
                        // The scan is read again both when nothing has been read yet and when the
                        // last read came back empty; exceptions are logged, and the tick still
                        // spends a try.
                        if (m_AccessPointList == null)
                            m_AccessPointList = m_currentAdapter.NearbyAccessPoints;
                        if (m_AccessPointList.Count == 0)
                            m_AccessPointList = m_currentAdapter.NearbyAccessPoints;
                    }
                    catch (Exception ex)
                    {
                        Utility.Log(ex.ToString());
                    }
                }
            }
            if (m_CurrentState == AutoConnectState.Connecting)
            {
                bool bOK = true;
                if (m_Key.Length > 0)
                {
                    if (m_AuthMode == AuthMode.WEP)
                    {
                        // A WEP key of 5 or 13 characters is ASCII; any other must be all hex
                        // digits.
                        if (m_Key.Length != 5 && m_Key.Length != 13 && !IsHexKey(m_Key)) return ConnectStatus.INVALID_KEY;
                        Utility.Log("Connecting...using WEP");
                        m_SecurityMode = Constants.WEP;
                        bOK = SetWirelessKey(m_Key, m_currentAP, m_currentAdapter);
                    }
                    else if (m_AuthMode == AuthMode.WPA)
                    {
                        Utility.Log("Connecting...using WPA");
                        m_SecurityMode = Constants.WPA;
                        bOK = SetWirelessKeyWPA(m_Key, m_currentAP, m_currentAdapter, AuthenticationMode.Ndis802_11AuthModeWPA);
                    }
                    else if (m_AuthMode == AuthMode.WPA2)
                    {
                        Utility.Log("Connecting...using WPA2");
                        m_SecurityMode = Constants.WPA2;
                        bOK = SetWirelessKeyWPA2(m_Key, m_currentAP, m_currentAdapter, AuthenticationMode.Ndis802_11AuthModeWPA2PSK);
                    }
                    else if (m_AuthMode == AuthMode.WPA_PSKAES)
                    {
                        Utility.Log("Connecting...using WPAPSKAES");
                        m_SecurityMode = Constants.WPAPSKAES;
                        bOK = SetWirelessKeyWPAPSKAES(m_Key, m_currentAP, m_currentAdapter, AuthenticationMode.Ndis802_11AuthModeWPAPSK);
                    }
                    else
                    {
                        Utility.Log("Connecting...using WPAPSK");
                        m_SecurityMode = Constants.WPAPSK;
                        bOK = SetWirelessKeyWPA(m_Key, m_currentAP, m_currentAdapter, AuthenticationMode.Ndis802_11AuthModeWPAPSK);
                    }
                }
                else
                {
                    Utility.Log("Connecting...unsecure");
                    // Setting the mode here makes a later RebindConnection rewrite an open profile
                    // as well.
                    m_AuthMode = AuthMode.UNSECURE;
                    m_SecurityMode = Constants.UNSECURE;
                    bOK = SetWirelessWithNoKey(m_currentAP, m_currentAdapter);
                }
                // A successful write moves to the check phase with a full budget; otherwise one
                // rebind is tried at once, and if that fails too the attempt ends with
                // INVALID_KEY.
                if (bOK)
                {
                    m_CurrentState = AutoConnectState.CheckNetwork;
                    Utility.Log("SetWirelessKey OK checknetwork next");
                    m_TryCount = TRYCOUNT;
                }
                else if (RebindConnection())
                {
                    m_CurrentState = AutoConnectState.CheckNetwork;
                    Utility.Log("RebindConnection OK");
                    m_TryCount = TRYCOUNT;
                }
                else
                {
                    Utility.Log("RebindConnection fail");
                    return ConnectStatus.INVALID_KEY;
                }
            }
            // Common tail for every tick that did not return: it spends one try and restarts the
            // good-check countdown, so any tick without a valid address breaks the run of good
            // checks.
            Utility.Log("connecting...(" + m_TryCount + ")");
            m_TryCount--;
            m_NetworkOKCount = NETWORK_OK_COUNT;
            return ConnectStatus.IN_PROGRESS;
        }

        /// <summary>
        /// Empties the scanned access point list.
        /// </summary>
        public void Dispose()
        {
            if (m_AccessPointList != null) m_AccessPointList.Clear();
        }

        /// <summary>
        /// Inspects adapter addresses, removes saved wireless profiles and pings the DHCP server
        /// with the iphlpapi ICMP functions; each method fetches the adapter list anew.
        /// </summary>
        internal class CheckNetwork
        {
            /// <summary>
            /// Sequential layout so the fields match the native IP option block that
            /// ICMP_ECHO_REPLY embeds.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
            private struct ICMP_OPTIONS
            {
                public Byte Ttl;
                public Byte Tos;
                public Byte Flags;
                public Byte OptionsSize;
                public IntPtr OptionsData;
            }

            /// <summary>
            /// Serves as the whole reply buffer: the inline 250-character Data field leaves room
            /// for the echoed payload, and Marshal.SizeOf(reply) passes the total size to
            /// IcmpSendEcho.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
            private struct ICMP_ECHO_REPLY
            {
                public int Address;
                public int Status;
                public int RoundTripTime;
                public Int16 DataSize;
                public Int16 Reserved;
                public IntPtr DataPtr;
                public ICMP_OPTIONS Options;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 250)]
                public string Data;
            }

            [DllImport("iphlpapi.dll", SetLastError = true)]
            private static extern IntPtr IcmpCreateFile();

            [DllImport("iphlpapi.dll", SetLastError = true)]
            private static extern bool IcmpCloseHandle(IntPtr handle);

            /// <summary>
            /// Returns the number of replies stored in the buffer; 0 means none arrived within the
            /// timeout.
            /// </summary>
            [DllImport("iphlpapi.dll", SetLastError = true)]
            private static extern int IcmpSendEcho(
                IntPtr icmpHandle,
                int destinationAddress,
                string requestData,
                Int16 requestSize,
                IntPtr requestOptions,
                ref ICMP_ECHO_REPLY replyBuffer,
                int replySize,
                int timeout);

            public CheckNetwork() { }

            /// <summary>
            /// Same address rules as the outer IsNetworkOK, with the checked address logged.
            /// </summary>
            private bool _IsNetworkOK(string strIP, string strSubnetMask)
            {
                if (strIP.Length == 0) return false;
                if (strIP == "0.0.0.0") return false;
                Utility.Log("Checking IP " + strIP);
                String[] octets = strIP.Split('.');
                if (octets.GetLength(0) == 0) return false;
                if (octets[0] == "169" && octets[1] == "254" && strSubnetMask == "255.255.0.0") return false;
                return true;
            }

            /// <summary>
            /// Stricter than the two-argument form for router addresses: any 169.254.x.x address is
            /// rejected whatever the mask.
            /// </summary>
            private bool _IsNetworkOK(string strIP)
            {
                if (strIP.Length == 0) return false;
                if (strIP == "0.0.0.0") return false;
                Utility.Log("Checking Router IP " + strIP);
                String[] octets = strIP.Split('.');
                if (octets.GetLength(0) == 0) return false;
                if (octets[0] == "169" && octets[1] == "254") return false;
                return true;
            }

            /// <summary>
            /// Finds the wireless adapter (the last one with the name, as the loop does not break)
            /// and removes each of its preferred profiles by name. A missing adapter or preferred
            /// list is logged and ends the call, and exceptions are logged and swallowed.
            /// </summary>
            public void ClearCachedSSID()
            {
                try
                {
                    Utility.Log("ClearCachedSSID");
                    Adapter adapter = null;
                    AdapterCollection adapters = Networking.GetAdapters();

                    AccessPointCollection preferedAP = null;
                    foreach (Adapter a in adapters)
                    {
                        if (a.Name == Constants.ADAPTER_NAME)
                        {
                            adapter = a;
                        }
                    }
                    if (adapter == null)
                    {
                        Utility.Log("ClearCachedSSID Can't find adapter");
                        return;
                    }
                    preferedAP = adapter.PreferredAccessPoints;
                    if (preferedAP == null)
                    {
                        Utility.Log("ClearCachedSSID Can't find preferred accesspoints");
                        return;
                    }
                    foreach (AccessPoint ap in preferedAP)
                    {
                        Utility.Log("ClearCachedSSID Clearing " + ap.Name);
                        adapter.RemoveWirelessSettings(ap.Name);
                    }


                }
                catch (Exception ex)
                {
                    Utility.Log("Exception ClearCachedSSID " + ex.Message);
                }
            }

            /// <summary>
            /// Returns the DHCP server of the wireless adapter, or failing that of the wired
            /// adapter, once it passes the router-address check; no match or any exception gives an
            /// empty string, and the adapter list is cleared in finally either way.
            /// </summary>
            private string FindDhcpServer()
            {
                AdapterCollection adapters = null;
                try
                {
                    adapters = Networking.GetAdapters();
                    foreach (Adapter a in adapters)
                    {
                        if (a.Name == Constants.ADAPTER_NAME)
                        {
                            if (!_IsNetworkOK(a.DhcpServer)) continue;
                            return a.DhcpServer;
                        }
                        else if(a.Name == Constants.WIRED_ADAPTER_NAME)
                        {
                            if (_IsNetworkOK(a.DhcpServer))
                                return a.DhcpServer;
                        }
                    }
                }
                catch (AdapterException aex)
                {
                    Utility.Log("Error FindDhcpServer " + aex.Message);
                    return string.Empty;
                }
                catch (Exception ex)
                {
                    Utility.Log("Error FindDhcpServer " + ex.Message);
                    return string.Empty;
                }
                finally
                {
                    if (adapters != null) adapters.Clear();
                }
                return string.Empty;
            }

            /// <summary>
            /// Sends one ICMP echo with a 1000 ms timeout to the DHCP server found on the adapters;
            /// true when at least one reply arrives, false when no server is known or no reply
            /// comes back.
            /// </summary>
            public bool PingDhcpServer()
            {
                string server = FindDhcpServer();
                if (string.IsNullOrEmpty(server)) return false;
                IPAddress address = IPAddress.Parse(server);

                IntPtr handle;
                int Address;
                string Data;
                ICMP_ECHO_REPLY reply = new ICMP_ECHO_REPLY();

                handle = IcmpCreateFile();
                // GetAddressBytes gives the address in network order and ToInt32 reads the same
                // bytes back, so the value keeps network byte order in memory as IcmpSendEcho
                // expects.
                Address = BitConverter.ToInt32(address.GetAddressBytes(), 0);
                Data = "ICMP SEND DATA";

                int result = IcmpSendEcho(handle, Address, Data, (Int16)Data.Length,
                IntPtr.Zero, ref reply, Marshal.SizeOf(reply), 1000);
                // The handle can be closed before reading the reply, because the reply has already
                // been copied into the managed struct.
                IcmpCloseHandle(handle);

                if (result != 0)
                {
                    Utility.Log("Received " + result + " messages");
                    Utility.Log("Roundtrip time " + reply.RoundTripTime);
                    Utility.Log("Data size " + reply.DataSize);
                    Utility.Log("Message " + reply.Data);
                    return true;
                }
                else
                    return false;
            }

            /// <summary>
            /// Reports whether the wireless adapter, or, when bWifiOnly is false, the wired
            /// adapter, has a valid address; exceptions are logged and give false, and the adapter
            /// list is cleared in finally.
            /// </summary>
            public bool OK(bool bWifiOnly)
            {
                AdapterCollection adapters = null;
                bool bOK = false;
                try
                {
                    adapters = Networking.GetAdapters();
                    foreach (Adapter a in adapters)
                    {
                        if (a.Name == Constants.ADAPTER_NAME)
                        {
                            if (!_IsNetworkOK(a.CurrentIpAddress, a.CurrentSubnetMask)) continue;
							bOK = true;
							break;
                        }
						else if(bWifiOnly==false && a.Name == Constants.WIRED_ADAPTER_NAME)
                        {
                            if (_IsNetworkOK(a.CurrentIpAddress, a.CurrentSubnetMask))
                            {
                                bOK = true;
								break;
                            }
                        }
                    }
                }
                catch (AdapterException aex)
                {
                    Utility.Log("Error _IsNetworkOK " + aex.Message);
                }
                catch (Exception ex)
                {
                    Utility.Log("Error _IsNetworkOK " + ex.Message);
                }
                finally
                {
                    if (adapters != null) adapters.Clear();
                }
                return bOK;
            }
        }//CheckNetwork
    }//AutoConnect

}
