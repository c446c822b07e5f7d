using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using FenvaNix;
using OpenNETCF.Net;
using Xunit;
using static Waits;

/// <summary>
/// The WiFi screen as the home menu opens it: SignHome with its background network watcher, then
/// WifiForm on the same UI thread. The networks in range are the radio stand-in's networks.txt;
/// the internet check answers while a listener takes connections at http_proxy. The device
/// files are put back as they were after each test.
/// </summary>
public class WifiTests : IDisposable
{
    static readonly string Networks = RadioFiles.Networks;
    static readonly string Wireless = RadioFiles.Wireless;
    const string Settings = "\\NAND_Disk\\Bin\\Active\\SettingsValdeVel.xml";
    readonly RadioFiles m_Files = new RadioFiles(Settings);
    readonly string m_Proxy = Environment.GetEnvironmentVariable("http_proxy");
    readonly TcpListener m_Internet = new TcpListener(IPAddress.Loopback, 0);

    public WifiTests()
    {
        File.WriteAllText(Networks,
            "HomeNet|WPA2PSK|AESEnabled|-52|Infrastructure|homenet-secret\n" +
            "Cafe|Open|WEPDisabled|-75|Infrastructure|\n" +
            "OldWep|Open|WEPEnabled|-85|Infrastructure|abcde\n" +
            "PassWep64|Open|WEPEnabled|-60|Infrastructure|6A0DD45E51\n" +
            "PassWep128|Open|WEPEnabled|-60|Infrastructure|AB30D233DF7BF1614B7A3107D9\n");
        File.WriteAllText(Wireless, "joined=\naddress=\n");
        m_Internet.Start();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)m_Internet.LocalEndpoint).Port + "/");
    }

    public void Dispose()
    {
        m_Internet.Stop();
        Environment.SetEnvironmentVariable("http_proxy", m_Proxy);
        m_Files.Dispose();
    }

    static void WriteSettings(string children)
    {
        File.WriteAllText(Settings, "<?xml version=\"1.0\" encoding=\"utf-8\"?><Settings>" + children + "</Settings>");
    }

    static string Joined()
    {
        foreach (Adapter a in Networking.GetAdapters())
            return a.AssociatedAccessPoint;
        return null;
    }

    /// <summary>
    /// The home screen once it has loaded (its Load, which starts the watchdog and the slide
    /// shows, is not part of these jobs): the WiFi screen opens from it and shows it again on
    /// closing.
    /// </summary>
    class LoadedHome : SignHome
    {
        public LoadedHome() : base(3)
        {
        }

        protected override void OnLoad(EventArgs e)
        {
        }
    }

    /// <summary>The home screen and the WiFi screen on a UI thread of their own.</summary>
    sealed class Frame : IDisposable
    {
        static readonly MethodInfo KeyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
        public SignHome Home;
        public WifiForm Wifi;
        readonly Thread m_Ui;
        readonly ManualResetEvent m_Ready = new ManualResetEvent(false);
        readonly ManualResetEvent m_Done = new ManualResetEvent(false);

        /// <param name="notify">Whether the home screen's network watcher runs.</param>
        public Frame(bool notify = true)
        {
            Exception error = null;
            m_Ui = new Thread(() =>
            {
                try
                {
                    Home = new LoadedHome();
                    if (notify)
                        Home.m_NetworkNotify = new NetworkStatusNotify(Home);
                    Wifi = new WifiForm(Home);
                    IntPtr handle = Wifi.Handle;
                }
                catch (Exception e)
                {
                    error = e;
                    return;
                }
                finally
                {
                    m_Ready.Set();
                }
                Application.Run(Wifi);
                m_Done.WaitOne();
                Home.m_NetworkNotify.Dispose();
                Home.Dispose();
            });
            m_Ui.Start();
            Assert.True(m_Ready.WaitOne(30000));
            if (error != null)
                throw error;
        }

        public ListView List
        {
            get { return (ListView)typeof(WifiForm).GetField("listViewAP", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Wifi); }
        }

        public T OnUi<T>(Func<T> f)
        {
            return (T)Wifi.Invoke(f);
        }

        /// <summary>A key of the remote, as the control that has the focus gets it.</summary>
        public void Press(Control c, Keys key)
        {
            Wifi.BeginInvoke((MethodInvoker)(() => KeyDown.Invoke(c, new object[] { new KeyEventArgs(key) })));
        }

        /// <summary>Select on the first network, then Enter on the key entry as it opens.</summary>
        public void ConnectFirstNetworkWithSavedKey()
        {
            Assert.True(WaitFor(() => OnUi(() => List.Items.Count) > 0, 20000));
            Press(List, Keys.Return);
            Assert.True(WaitFor(() => Wifi.wifiKeyboard != null && Wifi.wifiKeyboard.IsHandleCreated, 10000));
            Keyboard_old keyboard = Wifi.wifiKeyboard;
            // From the first key: Left to Del, Down to Caps, Down to Enter.
            foreach (Keys k in new[] { Keys.Left, Keys.Down, Keys.Down, Keys.Return })
                Press(keyboard, k);
        }

        public bool Shows(string text)
        {
            return OnUi(() => Application.OpenForms.OfType<StatusForm>().Any(s => All(s).Any(c => c.Text == text)));
        }

        static IEnumerable<Control> All(Control c)
        {
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
        }

        public void Dispose()
        {
            if (!Wifi.IsDisposed)
                Wifi.BeginInvoke((MethodInvoker)Wifi.Close);
            m_Done.Set();
            m_Ui.Join(30000);
        }
    }

    [Fact]
    public void The_list_shows_the_networks_of_the_networks_file()
    {
        WriteSettings("<AppSettings LAST_STATE=\"SignHome\" />");
        using (Frame f = new Frame())
        {
            Assert.True(WaitFor(() => f.OnUi(() => f.List.Items.Count) == 5, 20000));
            string[] rows = f.OnUi(() => f.List.Items.Cast<ListViewItem>()
                .Select(i => i.Text + "|" + i.SubItems[1].Text + "|" + i.SubItems[2].Text).ToArray());
            Assert.Equal(new[] { "HomeNet|WPA2|Excellent", "Cafe||Good", "OldWep|WEP|Low",
                "PassWep64|WEP|Excellent", "PassWep128|WEP|Excellent" }, rows);
        }
    }

    /// <summary>The home screen's network watcher has not started yet: the screen still opens and shows the joined network.</summary>
    [Fact]
    public void The_screen_opens_before_the_network_watcher_runs()
    {
        WriteSettings("<AppSettings LAST_STATE=\"SignHome\" />");
        File.WriteAllText(Wireless, "joined=Cafe\naddress=127.77.2.100\n");
        using (Frame f = new Frame(false))
            Assert.Equal("Cafe", f.OnUi(() => f.Wifi.lblWifiConnected.Text));
    }

    [Fact]
    public void Wpa2_network_with_the_right_key_ends_connected_and_saved()
    {
        WriteSettings("<AppSettings LAST_STATE=\"SignHome\" /><WifiSettings><Essid Name=\"HomeNet\" Password=\"homenet-secret\" /></WifiSettings>");
        using (Frame f = new Frame())
        {
            f.ConnectFirstNetworkWithSavedKey();
            Assert.True(WaitFor(() => f.Shows("Success in connect to HomeNet"), 90000));
            XElement settings = XDocument.Load(Settings).Root;
            XElement app = settings.Element("AppSettings");
            Assert.Equal("HomeNet", (string)app.Attribute("SSID"));
            Assert.Equal("homenet-secret", (string)app.Attribute("SECURITY_KEY"));
            Assert.Equal("WPA2", (string)app.Attribute("SECURITY_MODE"));
            Assert.Equal("homenet-secret", (string)settings.Element("WifiSettings").Element("Essid").Attribute("Password"));
            Assert.Equal("127.77.1.100", f.OnUi(() => f.Wifi.lblWifiIp.Text));
            Assert.Equal("HomeNet", f.OnUi(() => f.Wifi.lblWifiConnected.Text));
            Assert.Equal("Connected", f.OnUi(() => f.Wifi.lbl_internet.Text));
        }
    }

    [Fact]
    public void A_wrong_key_ends_with_the_invalid_key_message()
    {
        WriteSettings("<AppSettings LAST_STATE=\"SignHome\" /><WifiSettings><Essid Name=\"HomeNet\" Password=\"not-the-key\" /></WifiSettings>");
        using (Frame f = new Frame())
        {
            f.ConnectFirstNetworkWithSavedKey();
            Assert.True(WaitFor(() => f.OnUi(() => f.Wifi.lbl_con_stat.Text) == "Key is not valid! Select network", 20000));
        }
        Assert.Equal("", Joined());
        Assert.Null((string)XDocument.Load(Settings).Root.Element("AppSettings").Attribute("SSID"));
    }

    /// <summary>A WEP key of 5 or 13 characters is a text key: it is set up and joins.</summary>
    [Fact]
    public void A_wep_network_takes_a_text_key()
    {
        File.WriteAllText(Networks, "TextWep|Open|WEPEnabled|-60|Infrastructure|frame\n");
        WriteSettings("<AppSettings LAST_STATE=\"SignHome\" /><WifiSettings><Essid Name=\"TextWep\" Password=\"frame\" /></WifiSettings>");
        using (Frame f = new Frame())
        {
            f.ConnectFirstNetworkWithSavedKey();
            Assert.True(WaitFor(() => Joined() == "TextWep", 20000));
        }
    }

    /// <summary>
    /// The saved network is in the preferred list but the link has dropped. Leaving the WiFi
    /// screen starts the background reconnect again, which rejoins it with the saved key: the
    /// WPA2 passphrase as it is, or the WEP key made from the passphrase (64 and 128 bit).
    /// </summary>
    [Theory]
    [InlineData("HomeNet", "WPA2PSK|AESEnabled", "WPA2", "homenet-secret")]
    [InlineData("PassWep64", "Open|WEPEnabled", "WEPPP64", "frame-passphrase")]
    [InlineData("PassWep128", "Open|WEPEnabled", "WEPPP128", "frame-passphrase")]
    public void The_reconnect_rejoins_the_saved_network(string ssid, string security, string mode, string key)
    {
        WriteSettings("<AppSettings LAST_STATE=\"SignHome\" SSID=\"" + ssid + "\" SECURITY_MODE=\"" + mode + "\" SECURITY_KEY=\"" + key + "\" />");
        File.WriteAllText(Wireless, "joined=\naddress=\npreferred=" + ssid + "|" + security + "|Infrastructure|\n");
        using (Frame f = new Frame())
        {
            f.Press(f.List, Keys.Escape);
            Assert.True(WaitFor(() => Joined() == ssid, 30000));
        }
    }
}
