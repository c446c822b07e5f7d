/*
 * Exercises the media manager, the memory slide show and the music against a single home menu that
 * the Frame class fixture makes once and all tests share. Each test's constructor creates fresh
 * internal-memory and USB folders and repoints BaseForm's static paths at them. Dispose closes
 * what the test opened, stops the music and restores the paths. Tests build their media with
 * Album, open forms through OpenMediaManager or StartShow, and press keys with Screens.Press. They
 * then check files, settings, form state or screen pixels, waiting with Screens.WaitFor where the
 * result arrives later. home and the paths are static, so any state that Dispose does not undo
 * carries over to the next test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FenvaNix;
using OpenNETCF.Windows.Forms;
using Xunit;

// The media manager, the memory slide show (BlankSignChannel, OSD) and the music, on the device
// laid out by stubs/device/setup. Internal memory and the USB stick are pointed at folders of
// their own under /tmp, written the device's way (backslashes).
public class MediaTests : IClassFixture<MediaTests.Frame>, IDisposable
{
    // The home menu, made and shown once as Program does; closing it at the end tells the
    // watchdog that the frame was left on purpose.
    public class Frame : IDisposable
    {
        /// <summary>
        /// Runs before the first test of the class and assigns the static home that every test
        /// uses.
        /// </summary>
        public Frame()
        {
            // Forms that earlier tests left open would cover the screen that the show is read from
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                f.Close();
            home = new SignHome(3);
            FrameSettings.Write("LAST_STATE", "SignHome");
            home.Show();
            // Pumping lets Load and the first paint finish before any test starts.
            Screens.Pump(500);
        }

        public void Dispose()
        {
            // Pumping lets the close messages be handled before the fixture is gone.
            home.Close();
            Screens.Pump(300);
        }
    }

    /// <summary>
    /// This is static so that the per-test instances reach the one form the fixture made.
    /// </summary>
    static SignHome home;
    readonly string userDisk, usbDisk;
    /// <summary>
    /// The old paths are taken before the constructor repoints them, so Dispose can restore them.
    /// </summary>
    readonly string oldUserDisk = BaseForm.WzdUserDiskPath, oldUsb = BaseForm.WzdThumbDrivePathPXA;

    public MediaTests()
    {
        // Eight hex characters of a new GUID keep each test's folders apart. The paths end in a
        // backslash so that callers append names directly.
        string root = @"\tmp\mediatests-" + Guid.NewGuid().ToString("N").Substring(0, 8) + @"\";
        userDisk = root + @"USER_Disk\";
        usbDisk = root + @"USB_DISK\";
        Directory.CreateDirectory(userDisk);
        Directory.CreateDirectory(usbDisk);
        BaseForm.WzdUserDiskPath = userDisk;
        BaseForm.WzdThumbDrivePathPXA = usbDisk;
        // A test such as the OSD one may leave the frame locked, so every test starts unlocked.
        FrameSettings.Write("FRAME_LOCK", "NO");
        // Resets the slide duration, which StartShow changes.
        home.m_SlideshowDuration = BaseForm.DEFAULT_SLIDESHOW_DURATION;
    }

    public void Dispose()
    {
        // Closes any show the test left open, then StopMusic ends any playback it started.
        if (home.objBlankSignChan != null)
            home.objBlankSignChan.Close();
        home.StopMusic();
        // Only MediaManager and Play forms are closed, because the home menu must stay for the
        // next test.
        foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            if (f is MediaManager || f is Play)
                f.Close();
        Screens.Pump(300);
        BaseForm.WzdUserDiskPath = oldUserDisk;
        BaseForm.WzdThumbDrivePathPXA = oldUsb;
        // With the trailing backslash trimmed, the parent of USER_Disk is the test's own root
        // folder, which holds both disks. The recursive delete removes them together.
        Directory.Delete(Path.GetDirectoryName(userDisk.TrimEnd('\\')), true);
    }

    // ---- jobs ----

    [Fact]
    public void Browsing_lists_the_folders_with_their_counts_and_Edit_their_files()
    {
        // Holiday holds two pictures, one audio and one video file, and Music holds a single audio
        // file.
        Album(userDisk, "Holiday", "red.jpg", "b.jpg", "c.wav", "d.avi");
        Album(userDisk, "Music", "x.mp3");
        MediaManager mm = OpenMediaManager(StorageType.INTERNAL_STORAGE);

        FocusAlbum(mm, "Music");
        Assert.Equal("0 Picture(s)", Find(mm, "lblPicture").Text);
        Assert.Equal("1 Audio", Find(mm, "lblAudio").Text);
        FocusAlbum(mm, "Holiday");
        Assert.Equal("2 Picture(s)", Find(mm, "lblPicture").Text);
        Assert.Equal("1 Audio", Find(mm, "lblAudio").Text);
        Assert.Equal("1 Video", Find(mm, "lblVideo").Text);

        // Marked, then Edit: the folder's four files, the JPEG ones as thumbnails
        Screens.Press(mm, Keys.Select);
        // The Edit icon is reached by focusing it directly rather than by stepping to it with
        // keys.
        Find(mm, "pBoxEdit").Focus();
        Screens.Press(mm, Keys.Select);
        // Edit shows the folder's four files in pBox0 to pBox3. Only red.jpg is red, so a red
        // centre in any box proves the thumbnails are drawn.
        PictureBox2[] shown = Enumerable.Range(0, 4).Select(i => (PictureBox2)Find(mm, "pBox" + i)).ToArray();
        Assert.True(Screens.WaitFor(() => shown.Any(b => Reddish(Screens.Pixel(b.PointToScreen(new Point(b.Width / 2, b.Height / 2))))), any => any, 2000));
        // The top row keeps icons that can still be drawn
        foreach (string box in new[] { "pBoxLoc", "pBoxPlaySel", "pBoxCDAll", "pBoxCDSel", "pBoxStopMusic" })
            Assert.True(((PictureBox2)Find(mm, box)).Image.Width > 0, box);
    }

    [Fact]
    public void Delete_Selected_removes_the_marked_folders_but_keeps_the_disk()
    {
        string keep = Album(userDisk, "Keep", "k.jpg");
        string gone = Album(userDisk, "Gone", "g.jpg", "g.wav");
        Album(userDisk, "", "top.png");     // media on the disk itself: the disk is an album too
        MediaManager mm = OpenMediaManager(StorageType.INTERNAL_STORAGE);

        FocusAlbum(mm, "Gone");
        Screens.Press(mm, Keys.Select);
        // USER_Disk is the disk listed as its own album. Deleting it along with Gone removes its
        // loose files but keeps the folder.
        FocusAlbum(mm, "USER_Disk");
        Screens.Press(mm, Keys.Select);
        Find(mm, "pBoxCDSel").Focus();
        Screens.Press(mm, Keys.Select);

        Assert.False(Directory.Exists(gone));
        Assert.True(File.Exists(keep + "k.jpg"));
        Assert.True(Directory.Exists(userDisk));
        Assert.False(File.Exists(userDisk + "top.png"));
    }

    [Fact]
    public void Delete_Selected_in_file_view_leaves_no_mark_on_the_deleted_files()
    {
        string album = Album(userDisk, "Pics", "red.png", "green.png");
        MediaManager mm = OpenMediaManager(StorageType.INTERNAL_STORAGE);
        // Edit switches the grid to file view, so FocusAlbum then steps over file names.
        Find(mm, "pBoxEdit").Focus();
        Screens.Press(mm, Keys.Select);

        FocusAlbum(mm, "red.png");
        Screens.Press(mm, Keys.Select);
        Find(mm, "pBoxCDSel").Focus();
        Screens.Press(mm, Keys.Select);
        Assert.False(File.Exists(album + "red.png"));

        // Play Selected then plays the newly marked file alone
        FocusAlbum(mm, "green.png");
        Screens.Press(mm, Keys.Select);
        Find(mm, "pBoxPlaySel").Focus();
        Screens.Press(mm, Keys.Select);
        // Only green.png is in the playlist, which shows the deleted red.png left no mark behind.
        // Each entry is the path followed by ~5~~.
        Assert.Equal("green.png~5~~", Path.GetFileName(File.ReadAllLines(@"\NAND_Disk\Bin\Active\playlistIntMem.txt").Single()));
    }

    [Fact]
    public void Copy_All_copies_a_USB_folder_into_the_user_disk()
    {
        Album(usbDisk, "Stick", "s1.jpg", "s2.png", "s3.wav");
        MediaManager mm = OpenMediaManager(StorageType.USB_STORAGE);

        // Copy All in the USB view copies the folder to the user disk under the same name.
        Find(mm, "pBoxCDAll").Focus();
        Screens.Press(mm, Keys.Select);

        // The files are compared byte for byte.
        foreach (string name in new[] { "s1.jpg", "s2.png", "s3.wav" })
            Assert.Equal(File.ReadAllBytes(usbDisk + @"Stick\" + name), File.ReadAllBytes(userDisk + @"Stick\" + name));
    }

    [Fact]
    public void Play_All_starts_the_music_and_a_show_of_the_pictures()
    {
        string album = Album(userDisk, "Show", "red.png", "song.wav");
        MediaManager mm = OpenMediaManager(StorageType.INTERNAL_STORAGE);

        Find(mm, "pBoxPlayAll").Focus();
        Screens.Press(mm, Keys.Select);

        // Only the picture goes into the playlist, because the wave file plays as music. The entry
        // is the folder's full name plus the file name, then ~5~~.
        Assert.Equal(new DirectoryInfo(album).FullName + "red.png~5~~", File.ReadAllLines(@"\NAND_Disk\Bin\Active\playlistIntMem.txt").Single());
        Assert.True(home.objBlankSignChan.Visible);
        // The sample point turns red once the slide has been drawn.
        Assert.Equal(Color.Red.ToArgb(), WaitForScreen(c => c == Color.Red.ToArgb(), 8000));
        Assert.Equal(PlayList.PlaybackStatus.PLAY_RUNNING, Screens.WaitFor(() => home.IsMusicPlaying, s => s == PlayList.PlaybackStatus.PLAY_RUNNING, 5000));

        // F13 ends the show, clears objBlankSignChan and brings the menu back.
        Screens.Press(home.objBlankSignChan, Keys.F13);
        Assert.Null(home.objBlankSignChan);
        Assert.True(home.Visible);
    }

    [Fact]
    public void The_show_steps_with_Left_and_Right_and_pauses()
    {
        // The show has three-second slides of three solid colours, and whichever colour comes
        // first is accepted.
        BlankSignChannel show = StartShow("3", "red.png", "green.png", "blue.png");
        int[] colours = { Color.Red.ToArgb(), Color.Lime.ToArgb(), Color.Blue.ToArgb() };
        int first = WaitForScreen(c => colours.Contains(c), 8000);

        Screens.Press(show, Keys.Right);
        // The 1800 ms wait is shorter than the three-second slide time, so the change must come
        // from the key and not from the timer.
        int second = WaitForScreen(c => colours.Contains(c) && c != first, 1800);
        Assert.NotEqual(first, second);
        Screens.Press(show, Keys.Left);
        Assert.Equal(first, WaitForScreen(c => c == first, 1800));

        Screens.Press(show, Keys.Select);
        Assert.Equal(SlideShowForm.SlideShowAction.Pause, show.GetControlSlideShowForm().GetCurrentAction());
        Screens.Pump(4500);                // longer than a slide's 3 seconds
        // While the show is paused, the colour stays the same.
        Assert.Equal(first, ScreenPoint());
        // Pause resumes the show, and the slide then moves on.
        Screens.Press(show, Keys.Pause);
        Assert.NotEqual(first, WaitForScreen(c => colours.Contains(c) && c != first, 1800));
    }

    [Fact]
    public void The_OSD_locks_the_frame_and_goes_back_to_the_main_menu()
    {
        BlankSignChannel show = StartShow("3", "red.png", "green.png");
        SlideShowForm slides = show.GetControlSlideShowForm();

        // Menu opens the OSD and pauses the show.
        Screens.Press(show, Keys.Menu);
        OSDform osd = Application.OpenForms.OfType<OSDform>().Single();
        Assert.True(osd.Visible);
        Assert.Equal(SlideShowForm.SlideShowAction.Pause, slides.GetCurrentAction());
        Find(osd, "FrameLockctrl").Focus();
        // Frame lock hides the OSD, writes FRAME_LOCK=YES and resumes the show.
        Screens.Press(osd, Keys.Select);
        Assert.False(osd.Visible);
        Assert.Equal("YES", FrameSettings.Read("FRAME_LOCK"));
        Assert.NotEqual(SlideShowForm.SlideShowAction.Pause, slides.GetCurrentAction());

        // Locked: the keys do nothing until Menu unlocks the frame
        Screens.Press(show, Keys.Pause);
        // Without the lock, Pause would pause the show and F13 would close it. Locked, the show
        // neither pauses nor closes.
        Screens.Press(show, Keys.F13);
        Assert.NotEqual(SlideShowForm.SlideShowAction.Pause, slides.GetCurrentAction());
        Assert.Same(show, home.objBlankSignChan);
        // Menu pressed while locked unlocks the frame instead of opening the OSD.
        Screens.Press(show, Keys.Menu);
        Assert.False(osd.Visible);
        Assert.Equal("NO", FrameSettings.Read("FRAME_LOCK"));

        // Now that the frame is unlocked, Menu opens the OSD.
        Screens.Press(show, Keys.Menu);
        Assert.True(osd.Visible);
        Find(osd, "MainMenuctrl").Focus();
        // Main menu disposes the show, shows the home menu and saves LAST_STATE as SignHome.
        Screens.Press(osd, Keys.Select);
        Assert.True(show.IsDisposed);
        Assert.Null(home.objBlankSignChan);
        Assert.True(home.Visible);
        Assert.Equal("SignHome", FrameSettings.Read("LAST_STATE"));
    }

    // ---- rules ----

    [Fact]
    public void Files_are_classified_by_their_ending_in_any_case()
    {
        // Endings are matched without regard to case, and the dot-file and notes.txt are not
        // counted. That leaves 5 pictures (a to e), 3 audio files (f to h) and 4 videos (i to l).
        Album(userDisk, "Mixed", "a.JPG", "b.jpeg", "c.png", "d.bmp", "e.gif", ".hidden.jpg",
            "f.mp3", "g.WAV", "h.wma", "i.avi", "j.mp4", "k.mpg", "l.wmv", "notes.txt");
        // A folder without media is not listed, so Single finds only Mixed.
        Album(userDisk, "Empty", "readme.txt");

        AlbumInfo info = BaseForm.GetAlbumInfo(StorageType.INTERNAL_STORAGE).Cast<AlbumInfo>().Single();
        Assert.Equal("Mixed", info.Name);
        Assert.Equal(5u, info.NumPicture);
        Assert.Equal(3u, info.NumAudio);
        Assert.Equal(4u, info.NumVideo);
    }

    [Fact]
    public void Every_transition_covers_the_whole_screen()
    {
        Album(userDisk, "One", "red.png");
        List<PlayListItem> list = new List<PlayListItem>();
        list.Add(new PlayListItem { Url = userDisk + @"One\red.png", Duration = "600" });
        BlankSignChannel host = new BlankSignChannel(home, new PlayListManager(list));
        try
        {
            SlideShowForm slides = host.GetControlSlideShowForm();
            // The private current transition is replaced on each round, so DoTransition runs the
            // transition under test.
            FieldInfo current = typeof(SlideShowForm).GetField("m_transition", BindingFlags.NonPublic | BindingFlags.Instance);
            Size screen = Screen.PrimaryScreen.Bounds.Size;
            TransitionMgr mgr = new TransitionMgr();
            using (Bitmap slide = Solid(screen, Color.White))
                for (int n = 0; n < 11; n++)
                {
                    // Eleven transitions are taken from the manager in the order it gives them.
                    TransitionType type = mgr.GetTransition();
                    current.SetValue(slides, Transition.CreateTransition(false, new Slide(type, 1), slides));
                    // The canvas starts black and the new slide is white, so any black pixel left
                    // after the transition is old slide still showing.
                    using (Bitmap onScreen = Solid(screen, Color.Black))
                    using (Graphics g = Graphics.FromImage(onScreen))
                    {
                        slides.DoTransition(g, slide);
                        Assert.True(AllOf(onScreen, Color.White), type.oFamilyType + " " + type.oDirectionType + " leaves the old slide showing");
                    }
                }
        }
        finally
        {
            // The host is disposed even when an assertion fails.
            host.Dispose();
        }
    }

    [Fact]
    public void Music_plays_in_order_at_random_or_repeated_and_again_after_a_stop()
    {
        string album = Album(userDisk, "Tunes", "one.wav", "two.wav");
        // The songs are full paths in an ArrayList, the form PlayMusic takes.
        ArrayList songs = new ArrayList { album + "one.wav", album + "two.wav" };

        FrameSettings.Write("MUSIC_REPEAT", "NO");
        FrameSettings.Write("MUSIC_PLAYBACK_MODE", "SEQUENTIAL");
        // Sequential play without repeat plays each song once. WaitFor coming back false means
        // m_bRunning went false within five seconds.
        Assert.Equal(new[] { "one.wav", "two.wav" }, Played(songs, 2));
        Assert.False(Screens.WaitFor(() => home.m_PlayList.m_bRunning, r => !r, 5000));

        FrameSettings.Write("MUSIC_PLAYBACK_MODE", "RANDOM");
        // With these two songs, random mode is expected to play two.wav and then one.wav.
        Assert.Equal(new[] { "two.wav", "one.wav" }, Played(songs, 2));
        Assert.False(Screens.WaitFor(() => home.m_PlayList.m_bRunning, r => !r, 5000));

        FrameSettings.Write("MUSIC_PLAYBACK_MODE", "SEQUENTIAL");
        FrameSettings.Write("MUSIC_REPEAT", "YES");
        // With repeat on, the list starts over after two.wav.
        Assert.Equal(new[] { "one.wav", "two.wav", "one.wav" }, Played(songs, 3));
        home.StopMusic();

        // An empty list starts nothing, and items added later play
        home.m_PlayList.InitializePlayList(false);
        home.m_PlayList.Play();
        Assert.False(home.m_PlayList.m_bRunning);
        home.m_PlayList.AddMediaToPlayList(album + "one.wav");
        home.m_PlayList.Play();
        Assert.Equal(PlayList.PlaybackStatus.PLAY_RUNNING, Screens.WaitFor(() => home.IsMusicPlaying, s => s == PlayList.PlaybackStatus.PLAY_RUNNING, 5000));
    }

    // ---- the frame ----

    // Play menu -> storage -> MediaManager, as Play does it
    MediaManager OpenMediaManager(StorageType storage)
    {
        Play play = new Play(home, false);
        MediaManager mm = new MediaManager(play, storage);
        mm.Show();
        Screens.Pump(300);
        return mm;
    }

    BlankSignChannel StartShow(string duration, params string[] pictures)
    {
        Album(userDisk, "Show", pictures);
        home.m_SlideshowDuration = duration;
        home.m_SlideshowObjectCollection = BaseForm.GetFiles(userDisk + @"Show\", MediaType.Picture);
        home.PlaySlideshowIntExtMemory();
        Screens.Pump(300);
        return home.objBlankSignChan;
    }

    // Up to Play All, down into the grid and along it with Right until the folder has the focus
    static void FocusAlbum(MediaManager mm, string name)
    {
        Screens.Press(mm, Keys.Up);
        Screens.Press(mm, Keys.Down);
        for (int i = 0; i < 12 && Find(mm, "lblAlbum").Text != name; i++)
            Screens.Press(mm, Keys.Right);
        Assert.Equal(name, Find(mm, "lblAlbum").Text);
    }

    // Names of the songs the music player starts, as they start
    static string[] Played(ArrayList songs, int count)
    {
        // m_FileName holds the player's current file. It is cleared so that a name left from an
        // earlier call is not counted.
        FieldInfo file = typeof(PlayList).GetField("m_FileName", BindingFlags.NonPublic | BindingFlags.Instance);
        file.SetValue(home.m_PlayList, null);
        home.PlayMusic(songs, false);
        List<string> played = new List<string>();
        string last = null;
        // Allows four seconds per song, while each 400 ms wave ends well within that.
        DateTime end = DateTime.Now.AddSeconds(4 * count);
        while (played.Count < count && DateTime.Now < end)
        {
            string now = (string)file.GetValue(home.m_PlayList);
            // A name is counted once each time it changes while playback runs.
            if (!string.IsNullOrEmpty(now) && now != last && home.IsMusicPlaying == PlayList.PlaybackStatus.PLAY_RUNNING)
            {
                played.Add(Path.GetFileName(now));
                last = now;
            }
            Thread.Sleep(20);
        }
        return played.ToArray();
    }

    // ---- media made in code ----

    // A folder (under the given disk) holding the named files; "" is the disk itself
    static string Album(string disk, string name, params string[] files)
    {
        // An empty name puts the files straight onto the disk.
        string dir = name.Length == 0 ? disk : disk + name + @"\";
        Directory.CreateDirectory(dir);
        foreach (string f in files)
        {
            string path = dir + f;
            string ext = Path.GetExtension(f).ToLower();
            if (ext == ".png" || ext == ".jpg")
            {
                // The colour comes from the name: red, green and blue give Color.Red, Lime and
                // Blue, and any other name gives Gray.
                Color c = f.StartsWith("red") ? Color.Red : f.StartsWith("green") ? Color.Lime : f.StartsWith("blue") ? Color.Blue : Color.Gray;
                using (Bitmap b = Solid(new Size(160, 120), c))
                using (FileStream fs = File.Create(path))   // GDI+ itself knows no device paths
                    b.Save(fs, ext == ".png" ? ImageFormat.Png : ImageFormat.Jpeg);
            }
            else if (ext == ".wav")
                File.WriteAllBytes(path, Wav(f.StartsWith("song") ? 8000 : 400, 128));
            else
                File.WriteAllBytes(path, new byte[] { 1, 2, 3, 4 });
        }
        return dir;
    }

    // 8 kHz 8-bit mono wave of the given length in ms, every sample the given fill (128 is silence)
    internal static byte[] Wav(int ms, byte fill)
    {
        // 8000 one-byte samples a second is 8 bytes per ms, so 400 ms gives 3200 data bytes.
        int data = 8 * ms;
        MemoryStream m = new MemoryStream();
        BinaryWriter w = new BinaryWriter(m);
        // The RIFF size counts the 36 header bytes that follow it plus the data.
        w.Write("RIFF".ToCharArray()); w.Write(36 + data); w.Write("WAVE".ToCharArray());
        // The fmt chunk is 16 bytes long, with format 1 (PCM) and one channel.
        w.Write("fmt ".ToCharArray()); w.Write(16); w.Write((short)1); w.Write((short)1);
        // Sample rate 8000, byte rate 8000, block align 1 and 8 bits per sample.
        w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
        w.Write("data".ToCharArray()); w.Write(data); w.Write(Enumerable.Repeat(fill, data).ToArray());
        return m.ToArray();
    }

    static Bitmap Solid(Size size, Color c)
    {
        Bitmap b = new Bitmap(size.Width, size.Height, PixelFormat.Format24bppRgb);
        using (Graphics g = Graphics.FromImage(b))
            g.Clear(c);
        return b;
    }

    static bool Reddish(Color c)
    {
        // The loose thresholds accept a red that JPEG compression and scaling have shifted.
        return c.R > 200 && c.G < 60 && c.B < 60;
    }

    static bool AllOf(Bitmap b, Color c)
    {
        // The bitmap is locked as 32-bit ARGB, so each pixel is one int that can be compared with
        // ToArgb. Stride/4 ints per row cover every row.
        BitmapData d = b.LockBits(new Rectangle(Point.Empty, b.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
        int[] pixels = new int[d.Stride / 4 * b.Height];
        System.Runtime.InteropServices.Marshal.Copy(d.Scan0, pixels, 0, pixels.Length);
        b.UnlockBits(d);
        return pixels.All(p => p == c.ToArgb());
    }

    // ---- screen, keys and events ----

    // A point of the screen clear of the OSD menu, the status forms and the bottom band
    static int ScreenPoint()
    {
        Rectangle s = Screen.PrimaryScreen.Bounds;
        // The point lies an eighth of the way across and a quarter of the way down the screen.
        return Screens.Pixel(new Point(s.Width / 8, s.Height / 4)).ToArgb();
    }

    static int WaitForScreen(Func<int, bool> ok, int ms)
    {
        return Screens.WaitFor(ScreenPoint, ok, ms);
    }

    static Control Find(Form f, string name)
    {
        // Searches all nested controls and requires exactly one match, otherwise it throws.
        return f.Controls.Find(name, true).Single();
    }
}
