using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using FenvaNix;
using Microsoft.Win32;
using Xunit;
using static Waits;

/// <summary>
/// The settings menu as the home screen opens it, on a UI thread of its own: each entry is
/// opened with Return and its screen driven with the remote's keys, the keyboard by pressing
/// Return on its keys. The settings file and the adapter's registry values are put back after
/// each test.
/// </summary>
public class SettingsTests : IDisposable
{
    const string Settings = "\\NAND_Disk\\Bin\\Active\\SettingsValdeVel.xml";
    const string PakFile = "\\NAND_Disk\\Bin\\Active\\sign_channel_pak.txt";
    static readonly string TcpIpKey = "HKEY_LOCAL_MACHINE\\" + Constants.WirelessNetworkSubKey;
    static readonly string[] TcpIpValues = { "EnableDHCP", "IpAddress", "Subnetmask", "DefaultGateway" };
    readonly string m_Saved = File.Exists(Settings) ? File.ReadAllText(Settings) : null;
    readonly string m_SavedPak = File.Exists(PakFile) ? File.ReadAllText(PakFile) : null;
    readonly object[] m_SavedTcpIp = TcpIpValues.Select(v => Registry.GetValue(TcpIpKey, v, null)).ToArray();

    public void Dispose()
    {
        if (m_Saved == null) File.Delete(Settings); else File.WriteAllText(Settings, m_Saved);
        if (m_SavedPak == null) File.Delete(PakFile); else File.WriteAllText(PakFile, m_SavedPak);
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Constants.WirelessNetworkSubKey))
        {
            for (int i = 0; i < TcpIpValues.Length; i++)
            {
                if (m_SavedTcpIp[i] == null) key.DeleteValue(TcpIpValues[i], false);
                else key.SetValue(TcpIpValues[i], m_SavedTcpIp[i]);
            }
        }
    }

    static void WriteSettings(string appSettings)
    {
        File.WriteAllText(Settings, "<?xml version=\"1.0\" encoding=\"utf-8\"?><Settings><AppSettings LAST_STATE=\"SignHome\" " + appSettings + " /></Settings>");
    }

    static string Setting(string name)
    {
        return (string)XDocument.Load(Settings).Root.Element("AppSettings").Attribute(name);
    }

    /// <summary>
    /// The home screen once it has loaded; its Load and its closing (which undoes what Load
    /// started) are not part of these jobs.
    /// </summary>
    class LoadedHome : SignHome
    {
        public LoadedHome() : base(3)
        {
            // Load reads the power schedule into this holder.
            typeof(SignHome).GetField("m_PowerManage", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(this, new PowerManage(this));
            ReadFromSettingsValdeVel();
        }

        protected override void OnLoad(EventArgs e)
        {
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
        }
    }

    /// <summary>The home screen and its settings menu on a UI thread of their own.</summary>
    sealed class Frame : IDisposable
    {
        static readonly MethodInfo KeyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
        public SignHome Home;
        public SettingsSelectForm Menu;
        readonly Thread m_Ui;
        readonly ManualResetEvent m_Ready = new ManualResetEvent(false);
        Form m_Loop;
        // Forms that other tests left open belong to their own threads: only this test's are closed.
        readonly Form[] m_Before = Application.OpenForms.Cast<Form>().ToArray();

        public Frame()
        {
            m_Ui = new Thread(() =>
            {
                m_Loop = new Form { StartPosition = FormStartPosition.Manual, Location = new System.Drawing.Point(-10, -10), Size = new System.Drawing.Size(1, 1), ShowInTaskbar = false };
                Home = new LoadedHome();
                IntPtr handle = Home.Handle;
                // As the home screen's Settings entry opens it.
                Menu = new SettingsSelectForm(Home);
                Home.objSettingsSelectForm = Menu;
                Menu.Show();
                m_Ready.Set();
                // Mono ends a loop of a thread other than the first only by closing its main form:
                // a form of one pixel, off the screen, stands for it.
                Application.Run(m_Loop);
                Home.Dispose();
            });
            m_Ui.SetApartmentState(ApartmentState.STA);
            m_Ui.Start();
            Assert.True(m_Ready.WaitOne(30000));
        }

        public T OnUi<T>(Func<T> f)
        {
            return (T)Home.Invoke(f);
        }

        /// <summary>A key of the remote, as the control that has the focus gets it.</summary>
        public void Press(Control c, Keys key)
        {
            Home.BeginInvoke((MethodInvoker)(() => KeyDown.Invoke(c, new object[] { new KeyEventArgs(key) })));
        }

        /// <summary>The open screen of the given type, once it shows.</summary>
        public T Screen<T>() where T : Form
        {
            T form = null;
            Assert.True(WaitFor(() => (form = OnUi(() => Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible))) != null, 10000));
            return form;
        }

        public Control Find(Control parent, string text)
        {
            return OnUi(() => All(parent).First(c => c.Text == text && !(c is Label) && !(c is TextBoxBase)));
        }

        public bool Shows(Control parent, string text)
        {
            return OnUi(() => All(parent).Any(c => c.Text == text));
        }

        static IEnumerable<Control> All(Control c)
        {
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
        }

        /// <summary>Opens a menu entry or presses a button of a screen.</summary>
        public void Select(Control parent, string text)
        {
            Press(Find(parent, text), Keys.Return);
        }

        /// <summary>Types on the open keyboard, one key per string, then Enter.</summary>
        public void Type(params string[] keys)
        {
            Keyboard keyboard = Screen<Keyboard>();
            foreach (string k in keys)
                Select(keyboard, k);
            Select(keyboard, "Enter");
            Assert.True(WaitFor(() => keyboard.IsDisposed, 10000));
        }

        public void Dispose()
        {
            // The screens are modal: the last opened is closed first, and its loop has ended
            // before the next one is closed.
            Form top;
            while ((top = OnUi(() => Application.OpenForms.Cast<Form>().LastOrDefault(x => x != Home && x != m_Loop && !m_Before.Contains(x)))) != null)
            {
                Home.BeginInvoke((MethodInvoker)top.Close);
                Assert.True(WaitFor(() => !OnUi(() => Application.OpenForms.Cast<Form>().Contains(top)), 10000));
            }
            Home.BeginInvoke((MethodInvoker)m_Loop.Close);
            m_Ui.Join(30000);
        }
    }

    [Fact]
    public void An_RSS_URL_typed_is_saved_and_used_by_the_home_screen()
    {
        WriteSettings("RSSURL=\"\"");
        using (Frame f = new Frame())
        {
            f.Select(f.Menu, "RSS URL");
            f.Type("http://", "a", ".", "n", "e", "t", "/", "f", ".xml");
            Assert.Equal("http://a.net/f.xml", Setting("RSSURL"));
            Assert.Equal("http://a.net/f.xml", f.OnUi(() => f.Home.RSSFeedUrl));
            // Back on the menu, and Back leaves it for the home screen.
            Assert.True(WaitFor(() => f.OnUi(() => f.Menu.Visible), 10000));
            f.Select(f.Menu, "Back");
            Assert.True(WaitFor(() => f.OnUi(() => f.Home.Visible), 10000));
            Assert.Equal("SignHome", Setting("CURRENT_STATE"));
        }
    }

    [Fact]
    public void A_ReserveIt_URL_is_saved_apart_from_the_RSS_URL()
    {
        WriteSettings("RSSURL=\"http://rss.example/a.xml\" RESERVEITURL=\"\"");
        using (Frame f = new Frame())
        {
            f.OnUi(() => f.Home.RSSFeedUrl = "http://rss.example/a.xml");
            f.Select(f.Menu, "ReserveIt URL");
            f.Type("http://", "r", ".com");
            Assert.Equal("http://r.com", Setting("RESERVEITURL"));
            Assert.Equal("http://rss.example/a.xml", Setting("RSSURL"));
            Assert.Equal("http://rss.example/a.xml", f.OnUi(() => f.Home.RSSFeedUrl));
        }
    }

    /// <summary>
    /// After a URL keyboard, static IP on, then address, mask and gateway typed, then Apply: the adapter's registry
    /// values hold them, the screen reads them back, and the next visit (now in static mode)
    /// stores no address typed wrong, offers the stored address and stores an edited one.
    /// </summary>
    [Fact]
    public void A_static_IP_applied_is_written_to_the_registry_and_read_back()
    {
        WriteSettings("RSSURL=\"http://rss.example/a.xml\"");
        Registry.SetValue(TcpIpKey, "EnableDHCP", 1, RegistryValueKind.DWord);
        using (Frame f = new Frame())
        {
            // A URL keyboard opened before leaves nothing in the address keyboard.
            f.Select(f.Menu, "RSS URL");
            f.Press(f.Screen<Keyboard>(), Keys.Escape);
            Assert.True(WaitFor(() => f.OnUi(() => f.Menu.Visible), 10000));
            f.Select(f.Menu, "IP Address");
            IpAddr ip = f.Screen<IpAddr>();
            f.Select(ip, "Enable Static IP");
            f.Select(ip, "Enter IP address");
            f.Type("1", "9", "2", ".", "1", "6", "8", ".", "1", ".", "5", "0");
            f.Select(ip, "Enter subnet mask");
            f.Type("2", "5", "5", ".", "2", "5", "5", ".", "2", "5", "5", ".", "0");
            f.Select(ip, "Enter default gateway");
            f.Type("1", "9", "2", ".", "1", "6", "8", ".", "1", ".", "1");
            f.Select(ip, "Apply");
            // The status message shows for 3 s, then the labels are read back from the registry.
            Assert.True(WaitFor(() => f.OnUi(() => Application.OpenForms.OfType<StatusForm>().Any()), 10000));
            Assert.True(WaitFor(() => !f.OnUi(() => Application.OpenForms.OfType<StatusForm>().Any()), 10000));
            Assert.Equal(0, Registry.GetValue(TcpIpKey, "EnableDHCP", null));
            Assert.Equal(new[] { "192.168.1.50" }, Registry.GetValue(TcpIpKey, "IpAddress", null));
            Assert.Equal(new[] { "255.255.255.0" }, Registry.GetValue(TcpIpKey, "Subnetmask", null));
            Assert.Equal(new[] { "192.168.1.1" }, Registry.GetValue(TcpIpKey, "DefaultGateway", null));
            Assert.True(f.Shows(ip, "Static IP: Yes"));
            f.Press(ip, Keys.Escape);
            Assert.True(WaitFor(() => ip.IsDisposed, 10000));

            f.Select(f.Menu, "IP Address");
            ip = f.Screen<IpAddr>();
            // An address typed wrong shows its message and is not stored.
            f.Select(ip, "Enter IP address");
            f.Type("1", "9", "2");
            f.Select(ip, "Apply");
            Assert.Equal(new[] { "192.168.1.50" }, f.OnUi(() => Registry.GetValue(TcpIpKey, "IpAddress", null)));
            f.Select(ip, "Enter IP address");
            Keyboard keyboard = f.Screen<Keyboard>();
            Assert.Equal("192.168.1.50", f.OnUi(() => keyboard.GetPassword()));
            f.Type("1", "9", "2", ".", "1", "6", "8", ".", "1", ".", "5", "1");
            f.Select(ip, "Apply");
            Assert.True(WaitFor(() => ((string[])Registry.GetValue(TcpIpKey, "IpAddress", null))[0] == "192.168.1.51", 10000));
        }
    }

    [Fact]
    public void A_power_schedule_saved_is_what_the_home_screen_reads()
    {
        WriteSettings("PowerStatus=\"False\" SleepTime=\"22:00:00\" WakeTime=\"06:30:00\"");
        using (Frame f = new Frame())
        {
            f.Select(f.Menu, "Power");
            PowerManager power = f.Screen<PowerManager>();
            Assert.Equal("PowerManager", Setting("CURRENT_STATE"));
            Assert.Same(power, f.OnUi(() => f.Menu.GetPowerManager()));
            f.Select(power, "Power Schedule: Off");
            f.Press(f.Find(power, "Sleep Hour: 22"), Keys.Right);
            f.Press(f.Find(power, "Wake Minute: 30"), Keys.Left);
            f.Select(power, "Save");
            Assert.True(WaitFor(() => power.IsDisposed, 10000));
            Assert.Null(f.OnUi(() => f.Menu.GetPowerManager()));

            f.OnUi(() => { f.Home.GetPowerManage().SetSleepTime(TimeSpan.Zero); f.Home.ReadFromSettingsValdeVel(); return 0; });
            Assert.True(f.OnUi(() => f.Home.GetPowerManage().GetPowerStatus()));
            Assert.Equal(new TimeSpan(23, 0, 0), f.OnUi(() => f.Home.GetPowerManage().GetSleepTime()));
            Assert.Equal(new TimeSpan(6, 29, 0), f.OnUi(() => f.Home.GetPowerManage().GetWakeTime()));
            Assert.Equal("True", Setting("PowerStatus"));
        }
    }

    [Fact]
    public void An_FTP_password_is_saved_and_written_to_the_password_file()
    {
        WriteSettings("");
        using (Frame f = new Frame())
        {
            f.Select(f.Menu, "FTP");
            FtpSettings ftp = f.Screen<FtpSettings>();
            f.Select(ftp, "Change Password");
            f.Type("s", "e", "c", "r", "e", "t");
            Assert.Equal("secret", Setting("FTPPASSWORD"));
            Assert.Contains("PASSWORD=secret", File.ReadAllLines(PakFile));
        }
    }

    [Fact]
    public void A_name_keyboard_of_the_login_screen_starts_with_the_field_text()
    {
        WriteSettings("");
        using (Frame f = new Frame())
        {
            SignControlLogin login = f.OnUi(() => new SignControlLogin(f.Home));
            f.OnUi(() => login.DisplayName.Text = "Lobby");
            Keyboard keyboard = f.OnUi(() => new Keyboard(f.Home, "name", "Signname", login));
            Assert.True(f.Shows(keyboard, "Lobby"));
            f.OnUi(() => { keyboard.Dispose(); login.Dispose(); return 0; });
        }
    }

    [Fact]
    public void Music_repeat_set_is_read_back_and_each_reset_puts_it_back()
    {
        const string Backup = "\\NAND_Disk\\Bin\\Active\\Settings.org";
        File.Delete(Backup);
        WriteSettings("");
        XmlSSettings.initSettings();
        for (int i = 0; i < 2; i++)
        {
            BaseForm.MusicRepeat = BaseForm.NO;
            Assert.Equal(BaseForm.NO, BaseForm.MusicRepeat);
            Assert.True(BaseForm.ResetSettingsFile());
            Assert.Equal(BaseForm.YES, BaseForm.MusicRepeat);
        }
        File.Delete(Backup);
    }

    [Fact]
    public void A_text_setting_is_stored_and_read_beside_lines_that_hold_none()
    {
        const string Text = "\\NAND_Disk\\Bin\\Active\\Settings.txt";
        File.WriteAllLines(Text, new[] { "A=1", "note", "", "B=2" });
        BaseForm.SetAppSettings("A", "3");
        Assert.Equal("3", BaseForm.GetAppSettings("A"));
        Assert.Equal("2", BaseForm.GetAppSettings("B"));
        File.Delete(Text);
    }

    [Theory]
    [InlineData("192.168.1.50", true)]
    [InlineData("0.0.0.0", true)]
    [InlineData("255.255.255.255", true)]
    [InlineData(" 10.0.0.1 ", true)]
    [InlineData("", false)]
    [InlineData("192168150", false)]
    [InlineData("192.168.1", false)]
    [InlineData("192.168.1.50.1", false)]
    [InlineData("192.168..50", false)]
    [InlineData("256.1.1.1", false)]
    [InlineData("1.2.3.-1", false)]
    [InlineData("0001.2.3.4", false)]
    [InlineData("a.b.c.d", false)]
    public void IsValid_takes_four_numbers_from_0_to_255(string address, bool valid)
    {
        using (IpAddr ip = new IpAddr(null, null))
        {
            MethodInfo isValid = typeof(IpAddr).GetMethod("IsValid", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Equal(valid, isValid.Invoke(ip, new object[] { address }));
        }
    }
}
