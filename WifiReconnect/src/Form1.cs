/*
 * Registers one wireless network with the device's adapter, driven by a one-second timer on a
 * borderless form. Form1_Load picks the adapter by name and starts the timer. Each SearchingAP
 * tick polls nearby access points until one of three things happens: the SSID from the settings
 * file is found, a non-empty scan lacks it, or 30 ticks pass. A match removes every preferred
 * network and switches to ConnectNow. That state's next tick picks a SetWireless method from
 * SECURITY_MODE and SECURITY_KEY, by SSID text or by the scanned AccessPoint, then closes the
 * form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OpenNETCF.Net;
using System.IO;
using System.Security.Cryptography;

namespace WifiReconnect
{
	public partial class Form1 : Form
	{
		/// <summary>
		/// GetAdapter keeps only an adapter whose Name equals this string exactly (case-sensitive);
		/// with no match m_Adapter stays null and the first timer tick closes the form.
		/// </summary>
		private const string ADAPTER_NAME = "GSPI86861";

		#region CONST PATH

		/// <summary>
		/// Settings file keys; GetAppSettings matches them case-sensitively against the trimmed
		/// text left of the first '=' on a line.
		/// </summary>
		private const string WzdAppSettings_SSID = "SSID";

		private const string WzdActivePath = "\\NAND_Disk\\Active\\";
		/// <summary>
		/// Log writes wifilog.txt under the SD card folder when it exists, otherwise under this
		/// user disk folder.
		/// </summary>
		private const string WzdUserPath = "\\USER_Disk\\";
		private const string WzdSDFlashPath = "\\SDMMC_DISK\\";
		private const string WzdSettingsFile = "Settings.txt";
		private const string WzdAppSettings_SecurityKey = "SECURITY_KEY";
		private const string WzdAppSettings_SecurityMode = "SECURITY_MODE";
		/// <summary>
		/// Accepted SECURITY_MODE values, compared exactly and case-sensitively in timer1_tick; any
		/// other value with a non-empty key registers nothing and the form just closes.
		/// </summary>
		private const string UNSECURE = "UNSECURE";
		private const string WEP = "WEP";
		private const string WEPPP64 = "WEPPP64";
		private const string WEPPP128 = "WEPPP128";
		private const string WPAPSK = "WPAPSK";
		private const string WPAPSKAES = "WPAPSKAES";
		private const string WPA = "WPA";
		private const string WPA2 = "WPA2";
		/// <summary>
		/// Any value other than empty or "0" makes registration use the SSID text from the file
		/// instead of the scanned AccessPoint.
		/// </summary>
		private const string WzdAppSettings_CustomSSID = "CUSTOM_SSID";
		private const int TRYCOUNT = 30;
		private const string WzdLogFile = "wifilog.txt";
		#endregion
		/// <summary>
		/// Two-step state for timer1_tick: SearchingAP polls scans, ConnectNow registers the
		/// network on the tick after a match and then exits.
		/// </summary>
		private enum ConnectState
		{
			SearchingAP,
			ConnectNow,
		}

		private Adapter m_Adapter;
		/// <summary>
		/// Scan result cached across ticks; it is re-queried only while null or empty, and cleared
		/// once a non-empty scan has been checked.
		/// </summary>
		private AccessPointCollection m_nearbyAPs;
		/// <summary>
		/// The scanned access point whose name matched the SSID; used by the AccessPoint overloads
		/// when CUSTOM_SSID is off.
		/// </summary>
		AccessPoint m_Ap; 
		/// <summary>
		/// Ticks left to search; with the 1000 ms timer interval this allows about 30 seconds
		/// before the form closes.
		/// </summary>
		private int m_TryCount = TRYCOUNT;

		private ConnectState m_ConnectState = ConnectState.SearchingAP; 
		/// <summary>
		/// Walks every adapter and keeps the last one named ADAPTER_NAME; an exception from the
		/// enumeration is swallowed, leaving whatever was found so far, or null.
		/// </summary>
		private void GetAdapter()
		{
			AdapterCollection ac = null;
			try
			{
				ac = Networking.GetAdapters(); 
				foreach(Adapter adapter in ac)
				{
					if (adapter.Name == ADAPTER_NAME)
					{
						m_Adapter = adapter; 
					}
				}
			}
			catch
			{
			}

		}

		/// <summary>
		/// Reads the settings file line by line and returns the trimmed value of the first line
		/// whose trimmed key equals sKey. The value is everything after the first '=', so "SSID =
		/// Net=2" yields "Net=2". Lines without '=' are skipped; a missing key, missing file or
		/// read error returns string.Empty, never null. The file is reopened on every call, so each
		/// property read below rereads it.
		/// </summary>
		private string GetAppSettings(string sKey)
		{ 

			string[] strWords = new string[2];
			string sTempValue = string.Empty; 
			try
			{
				
				using (StreamReader sr = new StreamReader(WzdActivePath + WzdSettingsFile))
				{
					string sLine;
					while ((sLine = sr.ReadLine()) != null)
					{
						int n = sLine.IndexOf('=');
						if (n < 0)
							continue;
						strWords[0] = sLine.Substring(0, n);
						strWords[1] = sLine.Substring(n + 1);

						if (sKey == strWords[0].Trim())
						{
							sTempValue = strWords[1].Trim();
							break;
						} 
					}
					sr.Close();
				} 
			}
			catch
			{
			}

			return sTempValue;

		}

		private string Ssid
		{
			get
			{
				return GetAppSettings(WzdAppSettings_SSID); 
			}
		}

		private string SecurityKey
		{
			get {
                return GetAppSettings(WzdAppSettings_SecurityKey).Trim();
			}
		}

		private string SecurityMode
		{
			get {
                return GetAppSettings(WzdAppSettings_SecurityMode).Trim();
			}
		}

		/// <summary>
		/// Empty, missing or exactly "0" mean false; any other text, such as "1" or "no", means
		/// true.
		/// </summary>
		private bool CustomSSID
		{
			get
			{
				string s = GetAppSettings(WzdAppSettings_CustomSSID);
				if (string.IsNullOrEmpty(s))
				{
					return false; 
				}
				if (s == "0")
				{
					return false; 
				}
				return true; 
			}
		}


		/// <summary>
		/// Registers SSIDName as an open, WEP-disabled infrastructure network with no key and
		/// 802.1X off. Returns false for a null adapter, an empty name, a false result from
		/// SetWirelessSettingsAddEx, or any exception.
		/// </summary>
		protected bool SetWirelessWithNoKey(string SSIDName, Adapter adapter)
		{
			if (adapter == null)
				return false;

			if (string.IsNullOrEmpty(SSIDName))
				return false;

			try
			{
				byte[] abKey = null;
				EAPParameters eapSetting = new EAPParameters();
				bool bInfrastructure = true;
				eapSetting.AuthData = IntPtr.Zero;
				eapSetting.AuthDataLen = 0;
				eapSetting.EapType = EAPType.EAPTLS;
				eapSetting.Enable8021x = false;
                eapSetting.EapFlags = EAPFlags.Enabled;

				if (adapter.SetWirelessSettingsAddEx(SSIDName, bInfrastructure, abKey, 1, AuthenticationMode.Open, WEPStatus.WEPDisabled, eapSetting))
				{
					return true;
				}
				else
				{
					return false;
				}


			}
			catch
			{
				return false;
			}
		}
		/// <summary>
		/// Same open registration using the scanned access point's name; unlike the SSID overload,
		/// an ad hoc access point is registered as non-infrastructure instead of always
		/// infrastructure.
		/// </summary>
		protected bool SetWirelessWithNoKey(AccessPoint ap, Adapter adapter)
		{
			if (adapter == null)
				return false;

			if (ap == null)
				return false;

			try
			{
				byte[] abKey = null;
				EAPParameters eapSetting = new EAPParameters();
				bool bInfrastructure = false;
				if (ap.InfrastructureMode == InfrastructureMode.Infrastructure)
					bInfrastructure = true;
				eapSetting.AuthData = IntPtr.Zero;
				eapSetting.AuthDataLen = 0;
				eapSetting.EapType = EAPType.EAPTLS;
				eapSetting.Enable8021x = false;
                eapSetting.EapFlags = EAPFlags.Enabled;

				if (adapter.SetWirelessSettingsAddEx(ap.Name, bInfrastructure, abKey, 1, AuthenticationMode.Open, WEPStatus.WEPDisabled, eapSetting))
				{
					return true;
				}
				else
				{
					return false;
				}


			}
			catch
			{
				return false;
			}
		}

        private void EchoWepStatus(WEPStatus status)
        {
        }

        /// <summary>
        /// Registers SSIDName with AES encryption and the given authentication mode (WPAPSK from
        /// timer1_tick), always as infrastructure with 802.1X enabled. The passphrase must be 8 to
        /// 63 characters; shorter or longer keys return false without calling the adapter. The
        /// other EAP fields are left unset here, unlike in the WPA and WPA2 methods.
        /// </summary>
        protected bool SetWirelessKeyWPAPSKAES(string WepKey, string SSIDName, Adapter adapter, AuthenticationMode AuthMode)
		{
			if (adapter == null)
				return false;

			if (string.IsNullOrEmpty(SSIDName))
				return false;
			if (WepKey.Length == 0)
				return false;

            EAPParameters eapSetting = new EAPParameters();
			bool bInfrastructure = true;
			eapSetting.Enable8021x =  true;
            WEPStatus WepMode = WEPStatus.AESEnabled;
            

			try
			{
				if (WepKey.Length >= 8 && WepKey.Length <= 63)
				{
					if (adapter.SetWirelessSettingsAddEx(SSIDName, bInfrastructure, WepKey, 1, AuthMode, WepMode, eapSetting))
					{
                        EchoWepStatus(WepMode);
						return true;
					}
					else
					{
                        EchoWepStatus(WepMode);
						return false;
					}

				}
				else
				{
					return false;
				}

			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// AccessPoint variant of the AES registration: returns false for an access point not in
		/// infrastructure mode, otherwise behaves like the SSID overload using the access point's
		/// name.
		/// </summary>
		protected bool SetWirelessKeyWPAPSKAES(string WepKey, AccessPoint ap, Adapter adapter, AuthenticationMode AuthMode)
		{
			if (adapter == null)
				return false;

			if (ap == null)
				return false;
			if (WepKey.Length == 0)
				return false;

			EAPParameters eapSetting = new EAPParameters();
			bool bInfrastructure = false;
			if (ap.InfrastructureMode == InfrastructureMode.Infrastructure)
				bInfrastructure = true;
			if (!bInfrastructure)
				return false;
			eapSetting.Enable8021x = true;
            WEPStatus WepMode = WEPStatus.AESEnabled;
            

			try
			{
				if (WepKey.Length >= 8 && WepKey.Length <= 63)
				{
					if (adapter.SetWirelessSettingsAddEx(ap.Name, bInfrastructure, WepKey, 1, AuthMode, WepMode, eapSetting))
					{
                        EchoWepStatus(WepMode);
						return true;
					}
					else
					{
                        EchoWepStatus(WepMode);
						return false;
					}

				}
				else
				{
					return false;
				}

			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// WPA2 registration by SSID: AES encryption, 802.1X enabled with EAP-TLS parameters and no
		/// auth data, always infrastructure. Keys outside 8 to 63 characters return false before
		/// the adapter is called, so a 7-character key fails while a 63-character one is passed on.
		/// </summary>
		protected bool SetWirelessKeyWPA2(string WepKey, string SSIDName, Adapter adapter, AuthenticationMode AuthMode)
		{
			if (adapter == null)
				return false;

			if (string.IsNullOrEmpty(SSIDName))
				return false;
			if (WepKey.Length == 0)
				return false;

			EAPParameters eapSetting = new EAPParameters();
			bool bInfrastructure = true;

			eapSetting.AuthData = IntPtr.Zero;
			eapSetting.AuthDataLen = 0;
			eapSetting.EapType = EAPType.EAPTLS;
			eapSetting.Enable8021x = true;
            eapSetting.EapFlags = EAPFlags.Enabled;
            WEPStatus WepMode = WEPStatus.AESEnabled;
            

			try
			{
				if (WepKey.Length >= 8 && WepKey.Length <= 63)
				{
					if (adapter.SetWirelessSettingsAddEx(SSIDName, bInfrastructure, WepKey, 1, AuthMode, WepMode, eapSetting))
					{
                        EchoWepStatus(WepMode);
						return true;
					}
					else
					{
                        EchoWepStatus(WepMode);
						return false;
					}

				}
				else
				{
					return false;
				}

			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Like the SSID overload but named from the scanned access point, and refuses ad hoc
		/// access points by returning false.
		/// </summary>
		protected bool SetWirelessKeyWPA2(string WepKey, AccessPoint ap, Adapter adapter, AuthenticationMode AuthMode)
		{
			if (adapter == null)
				return false;

			if (ap == null)
				return false;
			if (WepKey.Length == 0)
				return false;

			EAPParameters eapSetting = new EAPParameters();
			bool bInfrastructure = false;
			if (ap.InfrastructureMode == InfrastructureMode.Infrastructure)
				bInfrastructure = true;
			if (!bInfrastructure)
				return false;

			eapSetting.AuthData = IntPtr.Zero;
			eapSetting.AuthDataLen = 0;
			eapSetting.EapType = EAPType.EAPTLS;
			eapSetting.Enable8021x = true;
            eapSetting.EapFlags = EAPFlags.Enabled;
            WEPStatus WepMode = WEPStatus.AESEnabled;
            

			try
			{
				if (WepKey.Length >= 8 && WepKey.Length <= 63)
				{
					if (adapter.SetWirelessSettingsAddEx(ap.Name, bInfrastructure, WepKey, 1, AuthMode, WepMode, eapSetting))
					{
                        EchoWepStatus(WepMode);
						return true;
					}
					else
					{
                        EchoWepStatus(WepMode);
						return false;
					}

				}
				else
				{
					return false;
				}

			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// WPA registration by SSID: the same as the WPA2 method except that encryption is
		/// TKIPEnabled; timer1_tick passes WPAPSK or WPA as the authentication mode.
		/// </summary>
		protected bool SetWirelessKeyWPA(string WepKey, string SSIDName, Adapter adapter, AuthenticationMode AuthMode)
		{
			if (adapter == null)
				return false;

			if (string.IsNullOrEmpty(SSIDName))
				return false;
			if (WepKey.Length == 0)
				return false;

			EAPParameters eapSetting = new EAPParameters();
			bool bInfrastructure = true;

			eapSetting.AuthData = IntPtr.Zero;
			eapSetting.AuthDataLen = 0;
			eapSetting.EapType = EAPType.EAPTLS;
			eapSetting.Enable8021x = true;
            eapSetting.EapFlags = EAPFlags.Enabled;
            WEPStatus WepMode = WEPStatus.TKIPEnabled;
           
			try
			{
				if (WepKey.Length >= 8 && WepKey.Length <= 63)
				{
					if (adapter.SetWirelessSettingsAddEx(SSIDName, bInfrastructure, WepKey, 1, AuthMode, WepMode, eapSetting))
					{
                        EchoWepStatus(WepMode);
						return true;
					}
					else
					{
                        EchoWepStatus(WepMode);
						return false;
					}

				}
				else
				{
					return false;
				}

			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// TKIP counterpart taking the scanned access point; non-infrastructure access points
		/// return false.
		/// </summary>
		protected bool SetWirelessKeyWPA(string WepKey, AccessPoint ap, Adapter adapter, AuthenticationMode AuthMode)
		{
			if (adapter == null)
				return false;

			if (ap == null)
				return false;
			if (WepKey.Length == 0)
				return false;

			EAPParameters eapSetting = new EAPParameters();
			bool bInfrastructure = false;
			if (ap.InfrastructureMode == InfrastructureMode.Infrastructure)
				bInfrastructure = true;
			if (!bInfrastructure)
				return false;

			eapSetting.AuthData = IntPtr.Zero;
			eapSetting.AuthDataLen = 0;
			eapSetting.EapType = EAPType.EAPTLS;
			eapSetting.Enable8021x = true;
            eapSetting.EapFlags = EAPFlags.Enabled;
            WEPStatus WepMode = WEPStatus.TKIPEnabled;
            

			try
			{
				if (WepKey.Length >= 8 && WepKey.Length <= 63)
				{
                    if (adapter.SetWirelessSettingsAddEx(ap.Name, bInfrastructure, WepKey, 1, AuthMode, WepMode, eapSetting))
					{
                        EchoWepStatus(WepMode);
						return true;
					}
					else
					{
                        EchoWepStatus(WepMode);
						return false;
					}

				}
				else
				{
					return false;
				}

			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Derives four 5-byte keys from a passphrase. The ASCII bytes (non-ASCII characters become
		/// '?') are XOR-folded into a 4-byte seed, cycling through positions 0 to 3. For "abcde",
		/// byte 0 gets 'a'^'e' = 0x61^0x65 = 0x04. The seed, read with BitConverter.ToInt32, drives
		/// a generator that keeps the low 24 bits after each multiply-add and emits bits 16 to 23
		/// as the next key byte, 20 bytes in all.
		/// </summary>
		private List<byte[]> GenWep64(string passPhrase)
		{
			byte[] buf = new byte[4];
			int num = 0;
			byte[] abPassPhrase = System.Text.Encoding.ASCII.GetBytes(passPhrase);
			foreach (byte b in abPassPhrase)
			{
				buf[num] = (byte)(buf[num] ^ b);
				num = (num + 1) & 3;
			}
			int seed = BitConverter.ToInt32(buf, 0);
			List<byte[]> list = new List<byte[]>();
			for (num = 0; num < 4; num++)
			{
				byte[] item = new byte[5];
				for (int i = 0; i < 5; i++)
				{
					// The int product may wrap or go negative; the mask with 16777215 still leaves
					// a value in 0..16777215, so the shift by 16 yields that state's top byte.
					seed = ((214013 * seed) + 2531011) & 16777215;
					item[i] = (byte)(seed >> 0x10);
				}
				list.Add(item);
			}

			return list;
		}

		/// <summary>
		/// Takes the first 13 of the 16 MD5 bytes, which ConvertTo128Hex turns into the 26 hex
		/// characters SetWirelessKey accepts.
		/// </summary>
		private byte[] GenWep128(string passPhrase)
		{
			byte[] k = GenWep156(passPhrase);
			byte[] key = new byte[13];
			for (int i = 0; i < 13; i++)
			{
				key[i] = k[i];
			}
			return key;
		}

		/// <summary>
		/// Doubles the passphrase until it has at least 64 characters, cuts it to exactly 64 and
		/// returns its 16-byte MD5 hash; "abc" grows 3, 6, 12, 24, 48, 96 and is cut to 64. It
		/// needs a non-empty string, which the Hex128 callers ensure by returning false on an empty
		/// key.
		/// </summary>
		private byte[] GenWep156(string str)
		{
			while (str.Length < 64)
			{
				str += str;
			}
			str = str.Substring(0, 64);

			byte[] buf = System.Text.Encoding.ASCII.GetBytes(str);
			MD5 md5 = new MD5CryptoServiceProvider();
			return md5.ComputeHash(buf);
		}

		/// <summary>
		/// Hex-encodes the four GenWep64 keys (40 hex digits once dashes are removed) and keeps
		/// only the first 10, that is the first 5-byte key, a length SetWirelessKey passes on as a
		/// hex key.
		/// </summary>
		private string ConvertTo64Hex(string passPhrase)
		{
			string sHex = string.Empty;
			List<byte[]> wepKeysbyte = GenWep64(passPhrase);
			foreach (byte[] b in wepKeysbyte)
			{
				sHex += BitConverter.ToString(b);
			}
			string s = sHex.Replace("-", "");

			return s.Substring(0, 10);

		}

		/// <summary>
		/// Turns the 13-byte key into 26 uppercase hex digits with the dashes from
		/// BitConverter.ToString removed.
		/// </summary>
		private string ConvertTo128Hex(string passPhrase)
		{
			byte[] b = GenWep128(passPhrase);
			string s = BitConverter.ToString(b);
			return s.Replace("-", "");
		}

		/// <summary>
		/// Converts the passphrase with ConvertTo64Hex and registers the 10-digit result through
		/// SetWirelessKey; an empty passphrase or any exception returns false.
		/// </summary>
		protected bool SetWirelessKeyHex64(string WepKey, string SSIDName, Adapter adapter)
		{
			try
			{
				if (WepKey.Length == 0)
					return false;
				string hexaKey = ConvertTo64Hex(WepKey);
				return SetWirelessKey(hexaKey, SSIDName, adapter);
			}
			catch
			{
				return false;
			}

		}

		/// <summary>
		/// Same as the SSID overload, but registers against the scanned access point.
		/// </summary>
		protected bool SetWirelessKeyHex64(string WepKey, AccessPoint ap, Adapter adapter)
		{
			try
			{
				if (WepKey.Length == 0)
					return false;
				string hexaKey = ConvertTo64Hex(WepKey);
				return SetWirelessKey(hexaKey, ap, adapter);
			}
			catch
			{
				return false;
			}


		}

		/// <summary>
		/// Converts the passphrase with ConvertTo128Hex and registers the 26-digit result through
		/// SetWirelessKey; an empty passphrase returns false before GenWep156 is reached.
		/// </summary>
		protected bool SetWirelessKeyHex128(string WepKey, string SSIDName, Adapter adapter)
		{
			try
			{
				if (WepKey.Length == 0)
					return false;
				string hexaKey = ConvertTo128Hex(WepKey);
				return SetWirelessKey(hexaKey, SSIDName, adapter);
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Access point overload of the 128 conversion, with the same empty-key check.
		/// </summary>
		protected bool SetWirelessKeyHex128(string WepKey, AccessPoint ap, Adapter adapter)
		{
			try
			{
				if (WepKey.Length == 0)
					return false;
				string hexaKey = ConvertTo128Hex(WepKey);
				return SetWirelessKey(hexaKey, ap, adapter);
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Returns true when every character is a hexadecimal digit (0-9, a-f, A-F); an empty
		/// string returns true because the loop never runs.
		/// </summary>
		protected bool IsHexKey(string WepKey)
		{
			bool bRet = true;
			char[] acharKey = WepKey.ToCharArray();
			for (int index = 0; index < acharKey.Length; index++)
			{
				char ch = acharKey[index];
                if (!System.Uri.IsHexDigit(ch))
				{
					bRet = false;
					break;
				}
			}
			return bRet;

		}

		/// <summary>
		/// Registers a WEP key for SSIDName with open authentication, always as infrastructure. The
		/// key length selects the form: 5 or 13 characters are sent as raw bytes, 10 or 26
		/// characters are passed as a string, and any other length returns false without calling
		/// the adapter.
		/// </summary>
		protected bool SetWirelessKey(string WepKey, string SSIDName, Adapter adapter)
		{
			if (adapter == null)
				return false;

			if (string.IsNullOrEmpty(SSIDName))
				return false;
			if (WepKey.Length == 0)
				return false;

			EAPParameters eapSetting = new EAPParameters();
			bool bInfrastructure = true;
			eapSetting.AuthData = IntPtr.Zero;
			eapSetting.AuthDataLen = 0;
			eapSetting.EapType = EAPType.EAPTLS;
			eapSetting.Enable8021x = false;
            eapSetting.EapFlags = EAPFlags.Enabled;

			try
			{
				// UnicodeEncoding writes each char as two little-endian bytes, so every even index
				// holds a char's low byte; "abcde" gives 61 00 62 00 ... and abKey becomes 61 62
				// 63 64 65.
				if (WepKey.Length == 5 || WepKey.Length == 13)
				{
					byte[] abKey = new byte[WepKey.Length];
					System.Text.UnicodeEncoding dUniEncoding = new System.Text.UnicodeEncoding();
					byte[] abSrc = dUniEncoding.GetBytes(WepKey);
					for (int n = 0; n < WepKey.Length; n++)
					{
						abKey[n] = abSrc[n * 2];
					}
					if (adapter.SetWirelessSettingsAddEx(SSIDName, bInfrastructure, abKey, 1, AuthenticationMode.Open, WEPStatus.WEPEnabled, eapSetting))
					{
						return true;
					}
					else
					{
						return false;
					}

				}
				else if (WepKey.Length == 10 || WepKey.Length == 26)
				{
					// Ten or 26 characters go to the string overload of SetWirelessSettingsAddEx;
					// ConvertTo64Hex and ConvertTo128Hex produce exactly these lengths.
					if (adapter.SetWirelessSettingsAddEx(SSIDName, bInfrastructure, WepKey, 1, AuthenticationMode.Open, WEPStatus.WEPEnabled, eapSetting))
					{
						return true;
					}
					else
					{
						return false;
					}

				}
				else
				{
					return false;
				}


			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// WEP registration for the scanned access point with the same length rules as the SSID
		/// overload. Infrastructure mode follows the access point instead of being forced, so ad
		/// hoc access points are registered too.
		/// </summary>
		protected bool SetWirelessKey(string WepKey, AccessPoint ap, Adapter adapter)
		{
			if (adapter == null)
				return false;

			if (ap == null)
				return false;
			if (WepKey.Length == 0)
				return false;

			EAPParameters eapSetting = new EAPParameters();
			bool bInfrastructure = false;
			if (ap.InfrastructureMode == InfrastructureMode.Infrastructure)
				bInfrastructure = true;

			eapSetting.AuthData = IntPtr.Zero;
			eapSetting.AuthDataLen = 0;
			eapSetting.EapType = EAPType.EAPTLS;
			eapSetting.Enable8021x = false;
            eapSetting.EapFlags = EAPFlags.Enabled;

			try
			{
				if (WepKey.Length == 5 || WepKey.Length == 13)
				{
					byte[] abKey = new byte[WepKey.Length];
					System.Text.UnicodeEncoding dUniEncoding = new System.Text.UnicodeEncoding();
					byte[] abSrc = dUniEncoding.GetBytes(WepKey);
					for (int n = 0; n < WepKey.Length; n++)
					{
						abKey[n] = abSrc[n * 2];
					}
					if (adapter.SetWirelessSettingsAddEx(ap.Name, bInfrastructure, abKey, 1, AuthenticationMode.Open, WEPStatus.WEPEnabled, eapSetting))
					{
						return true;
					}
					else
					{
						return false;
					}

				}
				else if (WepKey.Length == 10 || WepKey.Length == 26)
				{
					if (adapter.SetWirelessSettingsAddEx(ap.Name, bInfrastructure, WepKey, 1, AuthenticationMode.Open, WEPStatus.WEPEnabled, eapSetting))
					{
						return true;
					}
					else
					{
						return false;
					}

				}
				else
				{
					return false;
				}

			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// The log buffer is created only when UseLogFile is set; Log checks the same flag before
		/// touching it.
		/// </summary>
		public Form1()
		{
			InitializeComponent();

			if (UseLogFile)
			{
				m_Log = new List<string>(); 
			}
		}
		/// <summary>
		/// Picks the adapter before enabling the timer so the first tick already sees m_Adapter, or
		/// null if none matched.
		/// </summary>
		private void Form1_Load(object sender, EventArgs e)
		{


			GetAdapter();
			timer1.Enabled = true; 
		}

		/// <summary>
		/// Releases the adapter whichever path closed the form.
		/// </summary>
		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (m_Adapter != null)
			{
				m_Adapter.Dispose();
			}
		}


		/// <summary>
		/// Disables the timer before closing; timer1_tick checks Enabled first, so a tick arriving
		/// afterwards does nothing.
		/// </summary>
		private void ExitNow()
		{
			timer1.Enabled = false;
			Close();

		}
		/// <summary>
		/// Removes the stored settings of every preferred network by name before the ConnectNow
		/// tick registers the chosen one. An exception stops the loop silently; the finally clears
		/// the local collection either way.
		/// </summary>
		private void ClearCachedSSID()
		{
			AccessPointCollection apCollection = null;
			try
			{
				apCollection =  m_Adapter.PreferredAccessPoints;
				if (apCollection == null)
					return; 
				foreach (AccessPoint ap in apCollection)
				{
					m_Adapter.RemoveWirelessSettings(ap.Name);
				}

			}
			catch
			{
            }
            finally
            {
                if (apCollection != null)
                    apCollection.Clear();
            }

		}

		/// <summary>
		/// True when the SD card folder exists; a file system error counts as absent.
		/// </summary>
		private bool IsSDCardPresent
		{
			get {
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

		private bool IsUserDiskPresent
		{
			get
			{
				try
				{
					return System.IO.Directory.Exists(WzdUserPath);
				}
				catch
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Logging is off by default; m_LogFlushAll makes each entry append immediately instead of
		/// being buffered.
		/// </summary>
		private bool UseLogFile = false;
		private bool m_LogFlushAll = false;
		
		private List<string> m_Log;
		/// <summary>
		/// Appends to wifilog.txt on the SD card when present, otherwise on the user disk,
		/// otherwise drops the entry. In buffered mode entries collect in m_Log and are written as
		/// a batch once the count exceeds 40, that is on the 41st entry, then the buffer is
		/// emptied. Any I/O exception is swallowed.
		/// </summary>
		private void Log(string sLog)
		{
			try
			{
                if (UseLogFile && IsSDCardPresent)
                {
                    if (!m_LogFlushAll)
                    {
                        m_Log.Add(sLog);
                        if (m_Log.Count > 40)
                        {
                            using (StreamWriter sw = new StreamWriter(WzdSDFlashPath + WzdLogFile, true))
                            {
                                foreach (string s in m_Log)
                                {
                                    sw.WriteLine(s);
                                }
                            }
                            m_Log.Clear(); 
                        }
                    }
                    else
                    {
                        using (StreamWriter sw = new StreamWriter(WzdSDFlashPath + WzdLogFile, true))
                        {
                            sw.WriteLine(sLog);
                        }
                    }
                }
				else if (UseLogFile && IsUserDiskPresent)
				{
					if (!m_LogFlushAll)
					{
						m_Log.Add(sLog);
						if (m_Log.Count > 40)
						{
							using (StreamWriter sw = new StreamWriter(WzdUserPath + WzdLogFile, true))
							{
								foreach (string s in m_Log)
								{
									sw.WriteLine(s);
								}
							}
							m_Log.Clear();
						}
					}
					else
					{
						using (StreamWriter sw = new StreamWriter(WzdUserPath + WzdLogFile, true))
						{
							sw.WriteLine(sLog);
						}
					}
				}

			}
			catch
			{
			}
		}

		/// <summary>
		/// Runs once a second. In SearchingAP each tick may refresh the scan, checks it for the
		/// SSID and counts down m_TryCount; in ConnectNow a single tick registers the network and
		/// closes the form.
		/// </summary>
		private void timer1_tick(object sender, EventArgs e)
		{
			if (!timer1.Enabled)
				return;
            if (m_ConnectState == ConnectState.SearchingAP)
            {
				// No matching adapter was found in Form1_Load, so there is nothing to configure.
				if (m_Adapter == null)
				{
					ExitNow();
					return;
				}
                try
                {
                    // Scans only when no result is cached or the last one was empty; an exception
                    // leaves the previous value, possibly null.
                    if (m_nearbyAPs == null)
                    {
                    m_nearbyAPs = m_Adapter.NearbyAccessPoints; 
                    }
                    if (m_nearbyAPs.Count == 0)
                    {
                      m_nearbyAPs = m_Adapter.NearbyAccessPoints; 
                    }
                }
                catch
                {
                }
				// After 30 ticks without a decision the search gives up. A scan with no access
				// points neither matches nor exits, so searching continues on the next tick.
				if (m_TryCount == 0)
				{
					ExitNow();
				}
                else if ((m_nearbyAPs != null) && (m_nearbyAPs.Count > 0))
                {
                    // The first non-empty scan decides: the SSID is compared case-insensitively
                    // against each name, and if it is absent the form closes without waiting for
                    // later scans. Ssid rereads the settings file on every comparison.
                    bool bFound = false;
                    foreach (AccessPoint ap in m_nearbyAPs)
                    {
                        if (ap.Name.ToLower() == Ssid.ToLower())
                        {
                            bFound = true;
                            m_Ap = ap;
                            break;
                        }
                    }
                    m_nearbyAPs.Clear();
                    if (bFound)
                    {
                        // Switching state here means registration happens on the following tick,
                        // after the preferred list has been emptied.
                        m_ConnectState = ConnectState.ConnectNow;
                        ClearCachedSSID();
                    }
                    else
                    {
                        ExitNow();
                    }
                }
				// Decrements on every searching tick, including the one that found the network or
				// exited.
				m_TryCount--; 
                return;
            }
            // Each SecurityMode and SecurityKey read below reopens the settings file. An empty key
            // selects open registration whatever the mode says. The return values of the
            // SetWireless calls are not checked; the form closes after one attempt either way.
            if (m_ConnectState == ConnectState.ConnectNow)
            {
                // Unsecure network
                if ((SecurityMode == UNSECURE) || (SecurityKey.Length == 0))
                {

                    // With CUSTOM_SSID set, the SSID text from the file is used and infrastructure
                    // is assumed; otherwise the matched access point supplies both name and mode.
                    if (CustomSSID)
                    {
                        SetWirelessWithNoKey(Ssid, m_Adapter);
                    }
                    else
                    {
                        SetWirelessWithNoKey(m_Ap, m_Adapter);
                    }


                }
                // WEP hex character

                else if (SecurityMode == WEP)
                {
                    if (CustomSSID)
                    {
                        // The key is used as given: 5 or 13 characters as text, 10 or 26 as hex;
                        // other lengths register nothing.
                        SetWirelessKey(SecurityKey, Ssid, m_Adapter); 
                    }
                    else
                    {
                        SetWirelessKey(SecurityKey, m_Ap, m_Adapter);
                    }
                }
                // WEPPP64
                else if (SecurityMode == WEPPP64)
                {
                    if (CustomSSID)
                    {
                        // The key is a passphrase here, turned into a 10-digit hex key before
                        // registration.
                        SetWirelessKeyHex64(SecurityKey, Ssid, m_Adapter); 
                    }
                    else
                    {
                        SetWirelessKeyHex64(SecurityKey, m_Ap, m_Adapter);
                    }

                }
                // WEPPP128
                else if (SecurityMode == WEPPP128)
                {
                    if (CustomSSID)
                    {
                        SetWirelessKeyHex128(SecurityKey, Ssid, m_Adapter); 
                    }
                    else
                    {
                        SetWirelessKeyHex128(SecurityKey, m_Ap, m_Adapter);
                    }
                }
                // WPAPSK
                else if (SecurityMode == WPAPSK)
                {
                    if (CustomSSID)
                    {
                        // WPA and WPAPSK both use TKIP and differ only in authentication mode.
                        SetWirelessKeyWPA(SecurityKey, Ssid, m_Adapter, AuthenticationMode.WPAPSK); 
                    }
                    else
                    {
                        SetWirelessKeyWPA(SecurityKey, m_Ap, m_Adapter, AuthenticationMode.WPAPSK);
                    }
                }
                // WPA
                else if (SecurityMode == WPA)
                {
                    if (CustomSSID)
                    {
                        SetWirelessKeyWPA(SecurityKey, Ssid, m_Adapter, AuthenticationMode.WPA); 
                    }
                    else
                    {
                        SetWirelessKeyWPA(SecurityKey, m_Ap, m_Adapter, AuthenticationMode.WPA);
                    }
                }
                // WPA2
                else if (SecurityMode == WPA2)
                {
                    if (CustomSSID)
                    {
                        SetWirelessKeyWPA2(SecurityKey, Ssid, m_Adapter, AuthenticationMode.WPA2PSK); 
                    }
                    else
                    {
                        SetWirelessKeyWPA2(SecurityKey, m_Ap, m_Adapter, AuthenticationMode.WPA2PSK);
                    }
                }
                // WPAPSKAES

                else if (SecurityMode == WPAPSKAES)
                {
                    if (CustomSSID)
                    {
                        // Same WPAPSK authentication as the WPAPSK branch, but with AES instead of
                        // TKIP.
                        SetWirelessKeyWPAPSKAES(SecurityKey, Ssid, m_Adapter, AuthenticationMode.WPAPSK); 
                    }
                    else
                    {
                        SetWirelessKeyWPAPSKAES(SecurityKey, m_Ap, m_Adapter, AuthenticationMode.WPAPSK);
                    }
                }
                ExitNow();
                return;
            }
        }
	}
}
