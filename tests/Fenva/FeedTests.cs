using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FenvaNix;
using Xunit;

// The feed shows (issue 8): Play's Generic RSS and a resumed RSS show (HomeTests starts FenvaNix
// into the SignChannel show), fed by the content server stand-in (stubs/server) on a free
// loopback port, named by http_proxy as the README gives it to FenvaNix; then the feed parser's
// rules as the playlist manager takes them. The show's data folder is one of its own under /tmp;
// its playlist starts empty.
public class FeedTests : IClassFixture<HomeFrame>, IDisposable
{
    static SignHome home;
    readonly ContentServer server = new ContentServer();
    readonly string data = @"\tmp\feedtests-" + Guid.NewGuid().ToString("N").Substring(0, 8) + @"\";
    readonly string oldData = BaseForm.WzdDefaultDataPathPXA;

    public FeedTests(HomeFrame frame)
    {
        home = frame.Home;
        Directory.CreateDirectory(data);
        BaseForm.WzdDefaultDataPathPXA = data;
        File.Delete(BaseForm.WzdActivePath + "playlist.txt");
        foreach (string[] setting in new[] { new[] { "SlideIndex", "0" }, new[] { "FRAME_LOCK", "NO" }, new[] { "AutoUpdationTime", "false" } })
            FrameSettings.Write(setting[0], setting[1]);
    }

    public void Dispose()
    {
        if (home.objBlankSignChan != null)
            home.objBlankSignChan.Close();
        foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            if (f is Play)
                f.Close();
        Screens.Pump(300);
        server.Dispose();
        BaseForm.WzdDefaultDataPathPXA = oldData;
        Directory.Delete(data, true);
    }

    // ---- jobs ----

    [Fact]
    public void Generic_RSS_shows_the_two_pictures_of_the_feed_in_turn()
    {
        SetRssUrl("http://rssfeed.example/sample1.xml");
        // settings of a frame that has saved no slide index yet
        XmlSSettings.deleteSetting("AppSettings", "SlideIndex");
        ChooseInPlay("Generic RSS");

        Assert.True(home.objBlankSignChan.Visible);
        Assert.Equal("RssFeed", FrameSettings.Read("SlideShowSource"));
        Assert.Equal("SlideShowRssFeed", FrameSettings.Read("LAST_STATE"));
        Assert.Equal("red", Screens.WaitForColour(c => c == "red", 10000));
        Assert.Equal("green", Screens.WaitForColour(c => c == "green", 6000));
        // green has no duration of its own: it stays the default 5 seconds
        DateTime greenFrom = DateTime.Now;
        Assert.Equal("red", Screens.WaitForColour(c => c == "red", 9000));
        Assert.InRange((DateTime.Now - greenFrom).TotalSeconds, 4, 7);
        Assert.Contains("GET rssfeed.example/pictures/green.jpg?format=JPEG,width=800,height=600", server.Requests);
    }

    [Fact]
    public void An_unreachable_RSS_URL_is_refused_with_the_message_and_no_show()
    {
        string url = "http://nowhere.example/feed.xml";
        SetRssUrl(url);
        List<string> shown = new List<string>();
        bool watching = true;
        Thread watcher = new Thread(() =>
        {
            while (watching)
            {
                StatusForm status = home.GetDispStatusForm();
                Control[] text = status == null ? new Control[0] : status.Controls.Find("textStatus", true);
                if (text.Length == 1 && !shown.Contains(text[0].Text))
                    lock (shown) shown.Add(text[0].Text);
                Thread.Sleep(50);
            }
        });
        watcher.Start();
        try
        {
            ChooseInPlay("Generic RSS");
        }
        finally
        {
            watching = false;
            watcher.Join();
        }

        Assert.Contains("Invalid URL or incorrect XML format: " + url, shown);
        Assert.Null(home.objBlankSignChan);
        Assert.True(Application.OpenForms.OfType<Play>().Single().Visible);
    }

    // ---- rules ----

    [Fact]
    public void A_show_resumed_after_RSS_plays_the_RSS_feed_again()
    {
        SetRssUrl("http://rssfeed.example/sample1.xml");
        FrameSettings.Write("SlideShowSource", "SignChannel");
        Assert.True(home.LaunchBlankSignChannel("SlideShowRssFeed"));

        Assert.Equal("red", Screens.WaitForColour(c => c == "red", 10000));
        Assert.Equal("RssFeed", FrameSettings.Read("SlideShowSource"));
        Assert.Equal("SlideShowRssFeed", FrameSettings.Read("LAST_STATE"));
    }

    [Fact]
    public void The_parser_keeps_items_with_media_content_their_durations_and_the_ttl()
    {
        File.WriteAllText(BaseForm.WzdActivePath + "playlist.txt", "http://rssfeed.example/pictures/red.jpg~3~0~.jpg\n");
        string feed = data.Replace('\\', '/') + "feed.xml";
        File.WriteAllText(feed,
            "<rss version=\"2.0\" xmlns:media=\"http://search.yahoo.com/mrss/\"><channel><ttl>15</ttl>" +
            "<item><media:content url=\"http://h/a.jpg\" duration=\"7\"/></item>" +
            "<item><media:content url=\"http://h/b.jpg\" duration=\"7\"/><media:duration>9</media:duration></item>" +
            "<item><media:content url=\"http://h/c.jpg\"/></item>" +
            "<item><media:content url=\"http://h/d.jpg\"/><media:duration>0</media:duration></item>" +
            "<item><title>no picture</title><media:thumbnail url=\"http://h/e.jpg\"/></item>" +
            "</channel></rss>");
        PlayListManager playlist = new PlayListManager();

        Assert.True(playlist.UpdatePlayListFile(feed));
        Assert.Equal(new[] { "http://h/a.jpg 7", "http://h/b.jpg 9", "http://h/c.jpg -1", "http://h/d.jpg -1" },
            playlist.GetCurrentPlayList().Select(i => i.Url + " " + i.Duration));
        Assert.Equal("15", playlist.TTL);

        File.WriteAllText(feed, "<rss xmlns:media=\"m\"><channel><item><media:content url=\"http://h/a.jpg\"/></item></channel></rss>");
        Assert.True(playlist.UpdatePlayListFile(feed));
        int minutes;
        Assert.True(int.TryParse(playlist.TTL, out minutes), "a feed without ttl leaves no number of minutes");
    }

    // The RSS URL as the keyboard of the Settings menu stores it
    static void SetRssUrl(string url)
    {
        FrameSettings.Write("RSSURL", url);
        home.RSSFeedUrl = url;
    }

    // Play menu -> the named tile -> Select, as the home menu's Play does it
    static void ChooseInPlay(string tile)
    {
        Play play = new Play(home, false);
        play.Show();
        Screens.Pump(300);
        for (int i = 0; i < 6 && play.Controls.Find("lblPlay", true).Single().Text != tile; i++)
            Screens.Press(play, Keys.Right);
        Assert.Equal(tile, play.Controls.Find("lblPlay", true).Single().Text);
        Screens.Press(play, Keys.Select);
    }
}

/// <summary>
/// The home menu, made and shown once for a class of tests as Program does, and closed at the end.
/// </summary>
public sealed class HomeFrame : IDisposable
{
    public readonly SignHome Home;

    public HomeFrame()
    {
        FrameSettings.Write("LAST_STATE", "SignHome");
        Home = new SignHome(3);
        Home.Show();
        Screens.Pump(500);
    }

    public void Dispose()
    {
        Home.Close();
        Screens.Pump(300);
    }
}

/// <summary>
/// The content server stand-in, stubs/server/server.py, on a free loopback port; this process
/// reaches it as its proxy (http_proxy for the device stand-in's internet check, and
/// WebRequest's default proxy). Requests lists the lines it logs, "GET host/path?query".
/// </summary>
public sealed class ContentServer : IDisposable
{
    readonly System.Diagnostics.Process process;
    readonly List<string> requests = new List<string>();
    readonly string oldProxy = Environment.GetEnvironmentVariable("http_proxy");
    readonly IWebProxy oldWebProxy = WebRequest.DefaultWebProxy;
    public readonly int Port;

    public ContentServer()
    {
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        Port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "stubs/server/server.py")))
            dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        ProcessStartInfo info = new ProcessStartInfo("python3", "-u \"" + Path.Combine(dir, "stubs/server/server.py") + "\" " + Port);
        info.UseShellExecute = false;
        info.RedirectStandardOutput = true;
        process = System.Diagnostics.Process.Start(info);
        process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (requests) requests.Add(e.Data); };
        process.BeginOutputReadLine();
        string proxy = "http://127.0.0.1:" + Port + "/";
        Environment.SetEnvironmentVariable("http_proxy", proxy);
        WebRequest.DefaultWebProxy = new WebProxy(proxy);
        for (int i = 0; i < 100 && Requests.Count == 0; i++)
            Thread.Sleep(50);
    }

    public List<string> Requests
    {
        get { lock (requests) return new List<string>(requests); }
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("http_proxy", oldProxy);
        WebRequest.DefaultWebProxy = oldWebProxy;
        process.Kill();
        process.WaitForExit(5000);
        process.Dispose();
    }
}

/// <summary>
/// Waits for the forms that run on a UI thread of their own: polls, without pumping events.
/// </summary>
public static class Waits
{
    public static bool WaitFor(Func<bool> condition, int milliseconds)
    {
        for (Stopwatch w = Stopwatch.StartNew(); !condition(); Thread.Sleep(100))
            if (w.ElapsedMilliseconds > milliseconds)
                return false;
        return true;
    }
}

/// <summary>
/// The frame's settings (AppSettings in SettingsValdeVel.xml), through its XmlSSettings.
/// </summary>
public static class FrameSettings
{
    public static string Read(string name)
    {
        return XmlSSettings.readSetting("AppSettings", name);
    }

    public static void Write(string name, string value)
    {
        XmlSSettings.updateSetting("AppSettings", name, value);
    }
}

/// <summary>
/// What the frame's screen shows, and the remote's keys.
/// </summary>
public static class Screens
{
    // The colours of the sample feeds' pictures
    public static readonly Dictionary<string, Color> Colours = new Dictionary<string, Color>
    {
        { "red", Color.FromArgb(192, 48, 32) }, { "green", Color.FromArgb(32, 160, 64) },
        { "blue", Color.FromArgb(32, 64, 192) }, { "yellow", Color.FromArgb(208, 192, 32) },
        { "black", Color.Black }, { "white", Color.White },
    };

    // The named colour nearest to the screen's pixel a tenth of its width in and half its height
    // down, or "other"; the feed pictures are of those colours, but for a shape away from this point
    public static string Colour()
    {
        Rectangle s = Screen.PrimaryScreen.Bounds;
        Color c = Pixel(new Point(s.Width / 10, s.Height / 2));
        KeyValuePair<string, Color> near = Colours.OrderBy(k => Distance(k.Value, c)).First();
        return Distance(near.Value, c) < 60 ? near.Key : "other";
    }

    public static Color Pixel(Point p)
    {
        using (Bitmap b = new Bitmap(1, 1))
        {
            using (Graphics g = Graphics.FromImage(b))
                g.CopyFromScreen(p, Point.Empty, new Size(1, 1));
            return b.GetPixel(0, 0);
        }
    }

    static int Distance(Color a, Color b)
    {
        return Math.Abs(a.R - b.R) + Math.Abs(a.G - b.G) + Math.Abs(a.B - b.B);
    }

    // Whether white is drawn in r of the screen, as a message's text is
    public static bool ShowsWhite(Rectangle r)
    {
        using (Bitmap b = new Bitmap(r.Width, r.Height))
        {
            using (Graphics g = Graphics.FromImage(b))
                g.CopyFromScreen(r.Location, Point.Empty, r.Size);
            for (int x = 0; x < r.Width; x++)
                for (int y = 0; y < r.Height; y++)
                    if (b.GetPixel(x, y).ToArgb() == Color.White.ToArgb())
                        return true;
            return false;
        }
    }

    public static string WaitForColour(Func<string, bool> ok, int ms)
    {
        return WaitFor(Colour, ok, ms);
    }

    // What read gives once ok takes it, or at the end of ms, pumping the forms' events meanwhile
    public static T WaitFor<T>(Func<T> read, Func<T, bool> ok, int ms)
    {
        DateTime end = DateTime.Now.AddMilliseconds(ms);
        T value = read();
        while (!ok(value) && DateTime.Now < end)
        {
            Pump(50);
            value = read();
        }
        return value;
    }

    // A key of the remote, to the control that has the focus
    public static void Press(Form f, Keys key)
    {
        Control c = f.ActiveControl ?? f;
        typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { new KeyEventArgs(key) });
        Pump(100);
    }

    public static void Pump(int ms)
    {
        DateTime end = DateTime.Now.AddMilliseconds(ms);
        do
        {
            Application.DoEvents();
            Thread.Sleep(10);
        } while (DateTime.Now < end);
    }
}
