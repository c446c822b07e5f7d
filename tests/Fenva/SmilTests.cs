/*
 * Plays SMIL layouts from the Play menu on the device and checks what each region showed. The
 * constructor saves the settings file and clears the cached layouts and media. It also opens one
 * shared SignHome and points the SignControl and ReserveIt URLs at the stub server's layouts.
 * PlayFromMenu opens Play and starts a 50 ms timer before calling Recall_Smilform, so the ticks
 * sample the open Smil and SMILMain forms while the player runs. Seen turns each sample into the
 * file sequences and picture snapshots the tests assert on. Dispose closes the player forms, stops
 * the server and puts the settings file back as it was.
 */
using System;
using System.Collections.Generic;
using Process = System.Diagnostics.Process;
using ProcessStartInfo = System.Diagnostics.ProcessStartInfo;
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

/// <summary>
/// The SMIL layouts of SignControl and ReserveIt, started from the Play menu as Play does it,
/// against the content server stand-in (stubs/server) and its sample layouts, with the PXA video
/// player stand-in put in \NAND_Disk\Bin\ by stubs/device/setup. Then the rules they rest on: how
/// a SMIL document reads, and the last good copy when the server fails.
/// </summary>
public class SmilTests : IDisposable
{
    /// <summary>
    /// The constructor snapshots this file and Dispose restores it, so the URL settings the tests
    /// change do not outlive a test.
    /// </summary>
    const string SettingsFile = "\\NAND_Disk\\Bin\\Active\\SettingsValdeVel.xml";
    const string LayoutUrl = "http://signcontrol.example/smil/layout.smil";
    /// <summary>
    /// Static, so every test in the class shares one SignHome even though each test gets a new
    /// SmilTests instance; Home creates it on first use only.
    /// </summary>
    static SignHome home;
    readonly string m_Settings;
    readonly ContentServer m_Server;

    // What the watcher saw while a layout played
    readonly Dictionary<string, List<string>> m_Shown = new Dictionary<string, List<string>>();
    /// <summary>
    /// Keyed by "region file", for example "left 0.jpg", holding a copy of the picture the first
    /// time that file is seen in that region.
    /// </summary>
    readonly Dictionary<string, Bitmap> m_Pictures = new Dictionary<string, Bitmap>();
    readonly List<SMILMain> m_Layouts = new List<SMILMain>();
    /// <summary>
    /// Both flags are only ever ORed to true by the watch timer, so a video or a local copy seen on
    /// any tick counts.
    /// </summary>
    bool m_VideoPlayed, m_Local;
    Play m_Play;

    public SmilTests()
    {
        // Null marks a file that did not exist, and Dispose then deletes it instead of writing it
        // back.
        m_Settings = File.Exists(SettingsFile) ? File.ReadAllText(SettingsFile) : null;
        m_Server = new ContentServer();
        // Removes each type's download folder, so no test finds media or a saved smil.xml left by
        // an earlier test.
        foreach (string type in new[] { "signcontrol", "reservit" })
            if (Directory.Exists(BaseForm.WzdDefaultDataPath + type))
                Directory.Delete(BaseForm.WzdDefaultDataPath + type, true);
        Home();
        XmlSSettings.updateSetting("AppSettings", "DSISIGNCONTROLURL", "http://signcontrol.example/");
        XmlSSettings.updateSetting("AppSettings", "DSISIGNCONTROLSURL", LayoutUrl);
        XmlSSettings.updateSetting("AppSettings", "RESERVEITURL", "http://reserveit.example/smil/layout.smil");
    }

    public void Dispose()
    {
        // ToArray takes a copy first, because closing a form removes it from OpenForms while the
        // loop walks it.
        foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            if (f is Play || f is SMILMain || f is Smil)
                f.Close();
        // Lets the closes finish on the UI thread before the server they may still be talking to
        // is stopped.
        Screens.Pump(300);
        m_Server.Dispose();
        if (m_Settings == null) File.Delete(SettingsFile);
        else File.WriteAllText(SettingsFile, m_Settings);
    }

    // ---- jobs ----

    [Fact]
    public void SignControl_plays_each_region_in_turn_and_runs_the_layout_again()
    {
        // Twelve seconds is enough for the left region to show its first two pictures and for the
        // layout to start again.
        PlayFromMenu("signcontrol", 12);

        // left: two pictures at their own size, centred (320x240 in 400x600)
        Assert.Equal(new[] { "0.jpg", "1.jpg" }, m_Shown["left"].Take(2));
        // A 320x240 picture centred in 400x600 starts at ((400-320)/2, (600-240)/2) = (40, 180),
        // so (45, 185) falls inside the picture and (5, 5) falls in the black border.
        Assert.True(Near(Color.FromArgb(0xb0, 0x30, 0x30), m_Pictures["left 0.jpg"].GetPixel(45, 185)));
        Assert.True(Near(Color.FromArgb(0x30, 0x60, 0xb0), m_Pictures["left 1.jpg"].GetPixel(45, 185)));
        Assert.True(Near(Color.Black, m_Pictures["left 0.jpg"].GetPixel(5, 5)));
        // right: a picture, then the video through the player stand-in
        Assert.Equal(new[] { "2.png", "3.mp4" }, m_Shown["right"].Take(2));
        Assert.True(m_VideoPlayed);
        // all regions done: the layout ran again, on the files it had already downloaded
        Assert.True(m_Layouts.Count >= 2);
        // The media is requested once even though the layout ran at least twice, so the second run
        // used the downloaded files.
        Assert.Equal(1, Requests("/media/left1.jpg"));
        Assert.True(Requests("/smil/layout.smil") >= 2);
        // Back returned to the Play menu
        Assert.Empty(Application.OpenForms.OfType<SMILMain>());
        Assert.True(m_Play.Visible);
    }

    [Fact]
    public void ReserveIt_puts_every_picture_in_every_region_scaled_to_fit()
    {
        PlayFromMenu("reservit", 5);

        // each region shows both pictures, whatever region they name
        Assert.Equal(new[] { "0.jpg", "1.jpg" }, m_Shown["top"].Take(2));
        Assert.Equal(new[] { "2.jpg", "3.jpg" }, m_Shown["bottom"].Take(2));
        // 1024x768 and 640x480 into 800x300: 399x299, centred, black beside it
        foreach (string shown in new[] { "top 0.jpg", "bottom 2.jpg" })
        {
            // Both pictures are 4:3 and scale to about 399x299 to fit a height of 300. That leaves
            // (800-399)/2 ≈ 200 pixels of black on each side, so x 206 is picture and x 195 is
            // border.
            Assert.True(Near(Color.FromArgb(0xc0, 0x80, 0x20), m_Pictures[shown].GetPixel(206, 5)));
            Assert.True(Near(Color.Black, m_Pictures[shown].GetPixel(195, 150)));
        }
        foreach (string shown in new[] { "top 1.jpg", "bottom 3.jpg" })
            Assert.True(Near(Color.FromArgb(0x70, 0x20, 0x90), m_Pictures[shown].GetPixel(206, 5)));
        Assert.Empty(Application.OpenForms.OfType<SMILMain>());
    }

    [Fact]
    public void An_empty_layout_shows_No_Content_To_Play_and_returns()
    {
        XmlSSettings.updateSetting("AppSettings", "DSISIGNCONTROLSURL", "http://signcontrol.example/smil/empty.smil");
        PlayFromMenu("signcontrol", 30);

        // m_message is private to SignHome, so it is read by reflection from the shared home.
        Assert.Equal("No Content To Play", typeof(SignHome).GetField("m_message", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(home));
        Assert.Empty(m_Layouts);
        Assert.Empty(Application.OpenForms.OfType<Smil>());
        Assert.True(m_Play.Visible);
    }

    // ---- rules ----

    [Fact]
    public void A_SMIL_document_reads_regions_and_the_seqs_of_body_and_par_in_order()
    {
        // The body holds a seq, then a par of two seqs, then an empty seq, and the assertions
        // expect them as four seqs in document order.
        Smil.Smildocument doc = Smil.ParseSmil(
            "<smil><head><layout><root-layout width='800' height='600'/>" +
            "<region id='a' left='10' top='20' width='300' height='200'/><region id='b' left='0' top='0' width='800' height='600'/></layout></head>" +
            "<body><seq><img src='http://h/1.jpg' region='a' dur='5s'/></seq>" +
            "<par><seq><video src='http://h/v.mp4' region='b'/></seq><seq><img src='http://h/2.png' region='b' dur='7'/></seq></par>" +
            "<seq/></body></smil>");

        Smil.Smillayout layout = doc.smilhead.smillayout[0];
        Assert.Equal(800, layout.smilrootlayout[0].width);
        Smil.Smilregion a = layout.smilregion[0];
        Assert.Equal(new object[] { "a", 10, 20, 300, 200 }, new object[] { a.id, a.left, a.top, a.width, a.height });
        Assert.Equal("b", layout.smilregion[1].id);

        List<Smil.Smilseq> seqs = doc.smilbody.smilseq;
        Assert.True(doc.smilbody.seqflag);
        Assert.Equal(4, seqs.Count);
        // A duration of "5s" and a bare "7" both come out as whole seconds.
        Assert.Equal(new object[] { "http://h/1.jpg", "a", 5, "image" }, new object[] { seqs[0].smilimg[0].url, seqs[0].smilimg[0].region, seqs[0].smilimg[0].duration, seqs[0].smilimg[0].type });
        Assert.Equal(new object[] { false, true, "http://h/v.mp4", "b", "video" }, new object[] { seqs[1].iflag, seqs[1].vflag, seqs[1].smilvid[0].url, seqs[1].smilvid[0].region, seqs[1].smilvid[0].type });
        Assert.Equal(7, seqs[2].smilimg[0].duration);
        // An empty seq has neither the image flag nor the video flag.
        Assert.False(seqs[3].iflag || seqs[3].vflag);
        // A document that is not SMIL parses to null rather than an empty document.
        Assert.Null(Smil.ParseSmil("<html>not a layout</html>"));
    }

    [Fact]
    public void When_the_server_fails_the_last_good_copy_plays()
    {
        Directory.CreateDirectory(BaseForm.WzdDefaultDataPath + "signcontrol");
        // Saves the server's sample layout as the local copy. The setting then names gone.smil, so
        // m_Local shows that the player fell back to this copy.
        File.WriteAllText(BaseForm.WzdDefaultDataPath + "signcontrol\\smil.xml", File.ReadAllText(Www("signcontrol.example/smil/layout.smil")));
        XmlSSettings.updateSetting("AppSettings", "DSISIGNCONTROLSURL", "http://signcontrol.example/smil/gone.smil");
        PlayFromMenu("signcontrol", 2);

        Assert.True(m_Local);
        Assert.Equal("0.jpg", m_Shown["left"][0]);
        Assert.Equal("2.png", m_Shown["right"][0]);
    }

    [Fact]
    public void An_SP2200_frame_asks_for_pictures_at_its_size()
    {
        // The SP2200.txt file only has to exist. The finally deletes it even if the play throws,
        // so later tests do not pick it up.
        File.WriteAllText(BaseForm.WzdBinPath + "SP2200.txt", "");
        try { PlayFromMenu("signcontrol", 1); }
        finally { File.Delete(BaseForm.WzdBinPath + "SP2200.txt"); }

        Assert.Equal(1, Requests("/media/left1.jpg?format=JPEG,width=1366,height=768"));
    }

    [Fact]
    public void A_region_media_whose_file_is_gone_ends_its_turn_and_a_right_video_leaves_the_left_half()
    {
        PlayFromMenu("signcontrol", 1);
        Smil smil = m_Layouts[0].Parent;
        // Setting exitcode back to 0 lets the media below run as if inside a fresh layout run.
        smil.exitcode = 0; // the Back that left the layout, as a new run clears it
        SMILRegionOptions options = new SMILRegionOptions { uri = BaseForm.WzdDefaultDataPath + "gone.mp4", duration = "0", type = "video", width = 400, height = 600 };

        // a video whose file is gone ends its turn
        bool ended = false;
        // The video's file does not exist, so RenderMedia must raise DurationElapsedEvent itself
        // for the region to move on.
        SMILMedia video = new SMILVideo(smil, options);
        video.DurationElapsedEvent += delegate { ended = true; };
        video.RenderMedia();
        Assert.True(ended);
        video.Dispose();
        // a picture whose file is gone gives back its box and timer
        options.uri = BaseForm.WzdDefaultDataPath + "gone.jpg";
        SMILMedia picture = new SMILImagePosition(smil, options);
        picture.Duration = 5;
        picture.RenderMedia();
        picture.Dispose();
        // After Dispose the picture's box and timer are null even though the file could not be
        // loaded.
        Assert.Null(picture.pbximage);
        Assert.Null(picture.timer);

        // a video on the right leaves the left half to the slides
        SMILBase zone = new SMILBase();
        // SlideRectangle is static. The check below is made after ScreenZone is set back, so it
        // sees the rectangle computed for VIDEO_RIGHT: the left 400x600.
        zone.ScreenZone = SMILBase.ScreenZoneType.VIDEO_RIGHT;
        zone.SetSlideRectangle();
        zone.ScreenZone = SMILBase.ScreenZoneType.VIDEO_NONE;
        Assert.Equal(new Rectangle(0, 0, 400, 600), SMILBase.SlideRectangle);
    }

    // ---- the frame ----

    static SignHome Home()
    {
        if (home == null)
        {
            home = new SignHome(3);
            // LAST_STATE is written before the first Show.
            XmlSSettings.updateSetting("AppSettings", "LAST_STATE", "SignHome");
            home.Show();
            Screens.Pump(500);
        }
        return home;
    }

    // Select on the Play menu's SignControl or ReserveIt; a timer watches the layouts while the
    // player runs and presses Back after the given seconds.
    void PlayFromMenu(string type, int seconds)
    {
        // m_Play is kept so tests can check that Back brought the Play menu back into view.
        Play play = m_Play = new Play(home, false);
        play.Show();
        Screens.Pump(200);
        DateTime end = DateTime.Now.AddSeconds(seconds);
        System.Windows.Forms.Timer watch = new System.Windows.Forms.Timer();
        watch.Interval = 50;
        watch.Tick += delegate
        {
            Smil smil = Application.OpenForms.OfType<Smil>().FirstOrDefault();
            // Only a visible SMILMain is sampled, since an older layout form can still be open
            // while the next run shows.
            SMILMain layout = Application.OpenForms.OfType<SMILMain>().FirstOrDefault(f => f.Visible);
            // Ticks before the player has opened its forms do nothing.
            if (smil == null || layout == null)
                return;
            m_VideoPlayed |= smil.m_bVideoPlaying;
            m_Local |= smil.localsmil;
            // A new SMILMain appears for each run of the layout, so the count of distinct forms
            // gives the number of runs.
            if (!m_Layouts.Contains(layout))
                m_Layouts.Add(layout);
            foreach (SMILRegion region in layout.Controls.OfType<SMILRegion>())
                Seen(region);
            if (DateTime.Now > end)
            {
                // The timer is stopped before pressing Back, so Back is sent once and no later
                // tick presses it again.
                watch.Stop();
                Press(layout, Keys.Back);
            }
        };
        watch.Start();
        // Runs while the timer ticks; when it returns the player has closed, so the timer is
        // stopped and freed.
        play.Recall_Smilform(type);
        watch.Stop();
        watch.Dispose();
        Screens.Pump(300);
    }

    // Records the region's media when it changes: its file name and, for a picture, what it shows
    void Seen(SMILRegion region)
    {
        // Regions with no media yet, or no file name, are skipped.
        if (region.media == null || region.media.filename == null)
            return;
        string id = region.regionOptions.mediaid;
        // Backslashes become slashes so GetFileName splits a device path on either separator.
        string name = Path.GetFileName(region.media.filename.Replace('\\', '/'));
        if (!m_Shown.ContainsKey(id))
            m_Shown[id] = new List<string>();
        // Adds the name only when it differs from the last one, so a file shown across many ticks
        // is listed once, while a file shown again after another still gets a new entry.
        if (m_Shown[id].Count > 0 && m_Shown[id].Last() == name)
            return;
        m_Shown[id].Add(name);
        if (region.media.pbximage.Image != null && !m_Pictures.ContainsKey(id + " " + name))
            m_Pictures[id + " " + name] = new Bitmap(region.media.pbximage.Image);
    }

    static bool Near(Color a, Color b)
    {
        // Each channel may be off by up to 39, which allows for JPEG and scaling changing the
        // exact colours.
        return Math.Abs(a.R - b.R) < 40 && Math.Abs(a.G - b.G) < 40 && Math.Abs(a.B - b.B) < 40;
    }

    int Requests(string path)
    {
        // Waits briefly so requests still in flight reach the server's log before it is counted.
        Thread.Sleep(200);
        return m_Server.Requests.Count(r => r.StartsWith("GET ") && r.Contains(path));
    }

    static string Www(string path)
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        // Climbs parent directories from the test binaries until one holds stubs/server.
        while (!Directory.Exists(Path.Combine(dir, "stubs/server")))
            dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        return Path.Combine(dir, "stubs/server", "www/" + path);
    }

    static void Press(Form f, Keys key)
    {
        // Sends the key to the focused control or, with none, to the form, calling the protected
        // OnKeyDown through reflection.
        Control c = f.ActiveControl ?? f;
        typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { new KeyEventArgs(key) });
    }
}
