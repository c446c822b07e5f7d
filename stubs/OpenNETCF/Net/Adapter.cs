/*
 * Stand-in: OpenNETCF.Net.Adapter and Networking, the frame's wireless adapter "GSPI86861" and
 * its radio. The radio is part of the device, so what it hears and what it keeps are two plain
 * files at the top of the device folder ($FRAME_ROOT, default /var/tmp/signframe); every call
 * reads them again, so every program of the frame sees one adapter.
 *
 * networks.txt - the networks in range. The adapter exists while this file exists (an empty file
 *   is a radio that hears nothing). One network a line, fields separated by '|' and trimmed;
 *   blank lines and lines starting with '#' are skipped:
 *       SSID|auth mode|privacy|signal dBm|infrastructure|key
 *       HomeNet|WPA2PSK|AESEnabled|-52|Infrastructure|homenet-secret
 *   auth mode: Open, Shared, AutoSwitch, WPA, WPAPSK, WPANone, WPA2, WPA2PSK (or the number);
 *   privacy: WEPEnabled, WEPDisabled, TKIPEnabled, AESEnabled (or the NDIS number 0, 1, 4, 6);
 *   infrastructure: Infrastructure or AdHoc; key: the key the network takes (empty when open;
 *   a WEP key as 5/13 characters or 10/26 hex digits). The Nth network of the file hands out
 *   the address 127.77.N.100/24, with 127.77.N.1 as gateway and DHCP server (loopback, so a
 *   ping of them answers on this machine).
 *
 * wireless.txt - what the adapter keeps, written by it:
 *       joined=SSID                 the network it is joined to (empty: none)
 *       address=127.77.1.100        the address it got there (empty: released)
 *       preferred=SSID|auth mode|privacy|infrastructure|key    one line per preferred network
 *   WEP keys are kept as the hex of the key bytes, other keys as given.
 *
 * Registering a network (SetWirelessSettingsAddEx) puts it first in the preferred list. When it
 * is in range, the network checks the profile: the same privacy, the same infrastructure mode,
 * the same auth mode for TKIP/AES networks, and the network's key. A profile it accepts is joined
 * and gets the address; one it turns down (a wrong key) is not kept and the call returns false.
 * A network out of range is kept without joining. The adapter is joined only while the joined
 * network is in range; until it joins, its address, mask, gateway and DHCP server are 0.0.0.0.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace OpenNETCF.Net
{
    public class Networking
    {
        /// <summary>
        /// A new collection on every call: the wireless adapter while its radio (networks.txt)
        /// is present, otherwise none.
        /// </summary>
        public static AdapterCollection GetAdapters()
        {
            AdapterCollection adapters = new AdapterCollection();
            if (File.Exists(Adapter.NetworksFile))
                adapters.Add(new Adapter());
            return adapters;
        }
    }

    public class Adapter : IDisposable
    {
        private const string NONE = "0.0.0.0";
        private static readonly string[] AuthNames = { "Open", "Shared", "AutoSwitch", "WPA", "WPAPSK", "WPANone", "WPA2", "WPA2PSK" };

        private class Network
        {
            public int Number;
            public string Ssid;
            public AuthenticationMode Auth;
            public WEPStatus Privacy;
            public int Decibels;
            public InfrastructureMode Mode;
            public string Key;
        }

        private class Profile
        {
            public string Ssid;
            public AuthenticationMode Auth;
            public WEPStatus Privacy;
            public InfrastructureMode Mode;
            public string Key;
        }

        private class State
        {
            public string Joined = string.Empty;
            public string Address = string.Empty;
            public List<Profile> Preferred = new List<Profile>();
        }

        internal Adapter()
        {
        }

        internal static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("FRAME_ROOT");
                return string.IsNullOrEmpty(root) ? "/var/tmp/signframe" : root;
            }
        }

        internal static string NetworksFile
        {
            get { return Path.Combine(Root, "networks.txt"); }
        }

        private static string StateFile
        {
            get { return Path.Combine(Root, "wireless.txt"); }
        }

        public string Name
        {
            get { return "GSPI86861"; }
        }

        /// <summary>A scan: the networks of networks.txt.</summary>
        public AccessPointCollection NearbyAccessPoints
        {
            get
            {
                AccessPointCollection aps = new AccessPointCollection();
                foreach (Network n in ReadNetworks())
                    aps.Add(new AccessPoint(n.Ssid, n.Auth, n.Privacy, n.Decibels, n.Mode));
                return aps;
            }
        }

        /// <summary>A copy of the preferred list; a network out of range has no signal.</summary>
        public AccessPointCollection PreferredAccessPoints
        {
            get
            {
                List<Network> nearby = ReadNetworks();
                AccessPointCollection aps = new AccessPointCollection();
                foreach (Profile p in ReadState().Preferred)
                {
                    Network n = Find(nearby, p.Ssid);
                    aps.Add(new AccessPoint(p.Ssid, p.Auth, p.Privacy, n == null ? int.MinValue : n.Decibels, p.Mode));
                }
                return aps;
            }
        }

        public bool SetWirelessSettingsAddEx(string SSID, bool infrastructure, byte[] key, int keyIndex,
            AuthenticationMode authMode, WEPStatus privacy, EAPParameters eap)
        {
            string hex = key == null ? string.Empty : Hex(key);
            return AddProfile(SSID, infrastructure, hex, authMode, privacy);
        }

        /// <summary>The key is a WEP key in hex or text when privacy is WEP, else the passphrase.</summary>
        public bool SetWirelessSettingsAddEx(string SSID, bool infrastructure, string key, int keyIndex,
            AuthenticationMode authMode, WEPStatus privacy, EAPParameters eap)
        {
            return AddProfile(SSID, infrastructure, KeyOf(privacy, key), authMode, privacy);
        }

        /// <summary>Drops the network from the preferred list, and leaves it if joined.</summary>
        public bool RemoveWirelessSettings(string SSID)
        {
            State s = ReadState();
            int removed = s.Preferred.RemoveAll(p => p.Ssid == SSID);
            if (s.Joined == SSID)
                Leave(s);
            WriteState(s);
            return removed > 0;
        }

        /// <summary>The adapter leaves its network.</summary>
        public void UnbindAdapter()
        {
            State s = ReadState();
            Leave(s);
            WriteState(s);
        }

        /// <summary>The adapter joins the first preferred network in range that accepts it.</summary>
        public void BindAdapter()
        {
            List<Network> nearby = ReadNetworks();
            State s = ReadState();
            foreach (Profile p in s.Preferred)
            {
                Network n = Find(nearby, p.Ssid);
                if (n != null && Accepts(n, p))
                {
                    Join(s, n);
                    break;
                }
            }
            WriteState(s);
        }

        /// <summary>Gives the address back; the adapter stays joined without one.</summary>
        public void DhcpRelease()
        {
            State s = ReadState();
            s.Address = string.Empty;
            WriteState(s);
        }

        /// <summary>The SSID joined while it is in range, otherwise empty.</summary>
        public string AssociatedAccessPoint
        {
            get { return JoinedInRange(ReadState()); }
        }

        public string CurrentIpAddress
        {
            get { return Address(100); }
        }

        public string CurrentSubnetMask
        {
            get { return Address(100) == NONE ? NONE : "255.255.255.0"; }
        }

        public string Gateway
        {
            get { return Address(1); }
        }

        public string DhcpServer
        {
            get { return Address(1); }
        }

        public bool DhcpEnabled
        {
            get { return true; }
        }

        public byte[] MacAddress
        {
            get { return new byte[] { 0x02, 0x00, 0x00, 0x86, 0x86, 0x61 }; }
        }

        public void Dispose()
        {
        }

        /// <summary>The joined network's address with the last number replaced, or 0.0.0.0.</summary>
        private string Address(int host)
        {
            State s = ReadState();
            if (s.Address.Length == 0 || JoinedInRange(s).Length == 0)
                return NONE;
            return s.Address.Substring(0, s.Address.LastIndexOf('.') + 1) + host;
        }

        /// <summary>The state's joined SSID while it is in range, otherwise empty.</summary>
        private static string JoinedInRange(State s)
        {
            if (s.Joined.Length == 0 || Find(ReadNetworks(), s.Joined) == null)
                return string.Empty;
            return s.Joined;
        }

        /// <summary>The adapter joins the network and gets the network's address.</summary>
        private static void Join(State s, Network n)
        {
            s.Joined = n.Ssid;
            s.Address = "127.77." + n.Number + ".100";
        }

        /// <summary>The adapter leaves its network and its address.</summary>
        private static void Leave(State s)
        {
            s.Joined = string.Empty;
            s.Address = string.Empty;
        }

        private bool AddProfile(string ssid, bool infrastructure, string key, AuthenticationMode authMode, WEPStatus privacy)
        {
            Profile p = new Profile();
            p.Ssid = ssid;
            p.Auth = authMode;
            p.Privacy = privacy;
            p.Mode = infrastructure ? InfrastructureMode.Infrastructure : InfrastructureMode.AdHoc;
            p.Key = key;
            Network n = Find(ReadNetworks(), ssid);
            if (n != null && !Accepts(n, p))
                return false;
            State s = ReadState();
            s.Preferred.RemoveAll(x => x.Ssid == ssid);
            s.Preferred.Insert(0, p);
            if (n != null)
                Join(s, n);
            WriteState(s);
            return true;
        }

        private static bool Accepts(Network n, Profile p)
        {
            if (n.Privacy != p.Privacy || n.Mode != p.Mode)
                return false;
            if ((n.Privacy == WEPStatus.TKIPEnabled || n.Privacy == WEPStatus.AESEnabled) && n.Auth != p.Auth)
                return false;
            return n.Key == p.Key;
        }

        /// <summary>WEP keys as the hex of their bytes: 10 or 26 hex digits are the bytes, other
        /// text gives its ASCII bytes. Other keys stay as they are.</summary>
        private static string KeyOf(WEPStatus privacy, string key)
        {
            if (key == null)
                return string.Empty;
            if (privacy != WEPStatus.WEPEnabled)
                return key;
            if ((key.Length == 10 || key.Length == 26) && Regex.IsMatch(key, "^[0-9A-Fa-f]+$"))
                return key.ToUpperInvariant();
            return Hex(Encoding.ASCII.GetBytes(key));
        }

        /// <summary>The bytes as hex digits, such as "0AFF".</summary>
        private static string Hex(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", "");
        }

        private static Network Find(List<Network> networks, string ssid)
        {
            return networks.Find(n => n.Ssid == ssid);
        }

        private static List<Network> ReadNetworks()
        {
            List<Network> networks = new List<Network>();
            if (!File.Exists(NetworksFile))
                return networks;
            int line = 0;
            foreach (string text in File.ReadAllLines(NetworksFile))
            {
                line++;
                if (text.Trim().Length == 0 || text.TrimStart().StartsWith("#"))
                    continue;
                string[] f = text.Split(new char[] { '|' }, 6);
                try
                {
                    Network n = new Network();
                    n.Number = networks.Count + 1;
                    n.Ssid = f[0].Trim();
                    n.Auth = (AuthenticationMode)Enum.Parse(typeof(AuthenticationMode), f[1].Trim(), true);
                    n.Privacy = (WEPStatus)Enum.Parse(typeof(WEPStatus), f[2].Trim(), true);
                    n.Decibels = int.Parse(f[3].Trim());
                    n.Mode = (InfrastructureMode)Enum.Parse(typeof(InfrastructureMode), f[4].Trim(), true);
                    n.Key = KeyOf(n.Privacy, f.Length > 5 ? f[5].Trim() : string.Empty);
                    networks.Add(n);
                }
                catch (Exception ex)
                {
                    throw new AdapterException(NetworksFile + " line " + line + ": " + ex.Message);
                }
            }
            return networks;
        }

        private static State ReadState()
        {
            State s = new State();
            if (!File.Exists(StateFile))
                return s;
            foreach (string text in File.ReadAllLines(StateFile))
            {
                int eq = text.IndexOf('=');
                if (eq < 0)
                    continue;
                string value = text.Substring(eq + 1);
                switch (text.Substring(0, eq))
                {
                    case "joined":
                        s.Joined = value;
                        break;
                    case "address":
                        s.Address = value;
                        break;
                    case "preferred":
                        string[] f = value.Split(new char[] { '|' }, 5);
                        Profile p = new Profile();
                        p.Ssid = f[0];
                        p.Auth = (AuthenticationMode)Enum.Parse(typeof(AuthenticationMode), f[1]);
                        p.Privacy = (WEPStatus)Enum.Parse(typeof(WEPStatus), f[2]);
                        p.Mode = (InfrastructureMode)Enum.Parse(typeof(InfrastructureMode), f[3]);
                        p.Key = f[4];
                        s.Preferred.Add(p);
                        break;
                }
            }
            return s;
        }

        private static void WriteState(State s)
        {
            List<string> lines = new List<string>();
            lines.Add("joined=" + s.Joined);
            lines.Add("address=" + s.Address);
            foreach (Profile p in s.Preferred)
                lines.Add("preferred=" + p.Ssid + "|" + AuthNames[(int)p.Auth] + "|" + PrivacyName(p.Privacy) + "|" + p.Mode + "|" + p.Key);
            string temp = StateFile + ".new";
            File.WriteAllLines(temp, lines.ToArray());
            if (File.Exists(StateFile))
                File.Replace(temp, StateFile, null);
            else
                File.Move(temp, StateFile);
        }

        private static string PrivacyName(WEPStatus privacy)
        {
            switch (privacy)
            {
                case WEPStatus.WEPEnabled: return "WEPEnabled";
                case WEPStatus.WEPDisabled: return "WEPDisabled";
                case WEPStatus.TKIPEnabled: return "TKIPEnabled";
                default: return "AESEnabled";
            }
        }
    }
}
