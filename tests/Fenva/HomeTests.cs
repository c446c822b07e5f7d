/*
 * Drives the home menu end to end from the test thread. Most tests write the settings file and
 * start SignHome on a UI thread of its own through Start. They then send keys in one of two ways:
 * by invoking OnKeyDown on the focused control, or through xdotool on the X display. Each test
 * then polls settings, forms, windows or screen pixels with WaitFor until the expected change
 * appears. Calls into the form go through OnUi, which marshals onto the UI thread, so they only
 * work after Start has returned. The constructor and Dispose bracket each test: they point
 * FRAME_ROOT at a fresh folder and put the environment, settings file and playlist back
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using FenvaNix;
using OpenNETCF.Media;
using Xunit;
using Process = System.Diagnostics.Process;
using static Waits;

/// <summary>
/// The home menu as Program.Main runs it: SignHome(3) under Application.Run on a UI thread of its
/// own, its Load included; the remote's keys go to the highlighted icon. Each test has a device
/// folder of its own (FRAME_ROOT): its \NAND_Disk\Bin\ValdeVelMonitor.exe is a script that notes
/// its start, and the broadcasts reach only the test's message windows. The settings file and the
/// memory playlist are put back after each test.
/// </summary>
public class HomeTests : IDisposable
{
    /// <summary>
    /// SendMessage delivers the close requests and broadcasts that the tests send. FindWindow looks
    /// a window up by its title.
    /// </summary>
    [DllImport("libdevice.so")]
    static extern int SendMessage(int hWnd, int Msg, int wParam, int lParam);
    [DllImport("libdevice.so")]
    static extern int FindWindow(string className, string windowName);

    /// <summary>
    /// These are the command ids that the home menu sends the watchdog. The tests only check
    /// whether Commands received them.
    /// </summary>
    const int HIDE = 40051, START_AUTO_LAUNCH = 40054;
    const string Settings = "\\NAND_Disk\\Bin\\Active\\SettingsValdeVel.xml";
    const string MemoryList = "\\NAND_Disk\\Bin\\Active\\playlistIntMem.txt";
    /// <summary>
    /// OnKeyDown is protected, so it is reached by reflection. Press calls it to hand a key
    /// straight to a control, without going through the window system.
    /// </summary>
    static readonly MethodInfo KeyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
    /// <summary>
    /// m_Saved and m_SavedList are field initializers, so they run before the constructor body
    /// changes FRAME_ROOT. A null value records that the file did not exist.
    /// </summary>
    readonly string m_Saved = File.Exists(Settings) ? File.ReadAllText(Settings) : null;
    readonly string m_SavedList = File.Exists(MemoryList) ? File.ReadAllText(MemoryList) : null;
    /// <summary>
    /// Dispose hands these back to SetEnvironmentVariable, and a null value unsets the variable
    /// again.
    /// </summary>
    readonly string m_OldRoot = Environment.GetEnvironmentVariable("FRAME_ROOT");
    readonly string m_OldProxy = Environment.GetEnvironmentVariable("http_proxy");
    /// <summary>
    /// Each test gets its own folder, because xUnit makes a new instance per test. The watchdog's
    /// marker file and the USB folder therefore never meet another test's.
    /// </summary>
    readonly string m_Root = Path.Combine(Path.GetTempPath(), "home-test-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// This is set only when the test made the /USB_DISK link itself, so Dispose deletes only a
    /// link it created.
    /// </summary>
    string m_UsbLink;
    Commands m_Commands;
    SignHome m_Home;
    Thread m_Ui;

    /// <summary>The watchdog's side of the broadcasts: the WM_COMMAND ids that reach it.</summary>
    class Commands : Microsoft.WindowsCE.Forms.MessageWindow
    {
        /// <summary>
        /// The list is filled on the message window's thread and read from the test thread, so both
        /// sides take the lock.
        /// </summary>
        readonly List<int> m_Ids = new List<int>();

        protected override void WndProc(ref Microsoft.WindowsCE.Forms.Message m)
        {
            // Messages other than commands are ignored. The id is carried in WParam, and repeated
            // ids are simply appended.
            if (m.Msg == 0x0111)
                lock (m_Ids) m_Ids.Add(m.WParam.ToInt32());
        }

        /// <summary>
        /// Returns true once any received command had this id. Neither order nor count is checked.
        /// </summary>
        public bool Got(int id)
        {
            lock (m_Ids) return m_Ids.Contains(id);
        }
    }

    /// <summary>
    /// Lays out the test's device tree. The watchdog executable is a shell script that writes its
    /// arguments to the monitor file under the root, so a test can see that it ran and how it was
    /// called.
    /// </summary>
    public HomeTests()
    {
        string bin = Path.Combine(m_Root, "NAND_Disk", "Bin");
        Directory.CreateDirectory(bin);
        File.WriteAllText(Path.Combine(bin, "ValdeVelMonitor.exe"), "#!/bin/sh\necho \"$@\" > " + Path.Combine(m_Root, "monitor") + "\n");
        // The script must be executable for the home menu to launch it. Waiting for chmod makes
        // sure the mode is set before any test starts.
        Process.Start("chmod", "+x " + Path.Combine(bin, "ValdeVelMonitor.exe")).WaitForExit();
        Environment.SetEnvironmentVariable("FRAME_ROOT", m_Root);
        // No watchdog runs yet: a real one that another test's home menu started is closed.
        for (int i = 0, w; i < 50 && (w = FindWindow(null, "ValdeVelMonitor")) != 0; i++)
        {
            // 0x0010 is WM_CLOSE. The request is repeated every 100 ms and abandoned after 50
            // tries, about five seconds, if the window stays.
            SendMessage(w, 0x0010, 0, 0);
            Thread.Sleep(100);
        }
    }

    /// <summary>
    /// Forms must be closed on the thread that owns them, hence BeginInvoke. That call returns at
    /// once, so Join then waits up to a minute for Application.Run to end before the files are put
    /// back.
    /// </summary>
    public void Dispose()
    {
        if (m_Home != null && !m_Home.IsDisposed)
            m_Home.BeginInvoke((MethodInvoker)(() =>
            {
                // The other open forms are copied into an array first, because closing a form
                // changes Application.OpenForms while it is being enumerated.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != m_Home).ToArray())
                    f.Close();
                m_Home.Close();
            }));
        if (m_Ui != null)
            m_Ui.Join(60000);
        // Without this, a test that left the frame switched off would make the next test start
        // switched off.
        if (Constants.IsPowerOff())
            Constants.SetPowerOff(false);
        if (m_UsbLink != null)
            File.Delete(m_UsbLink);
        // A file that did not exist before the test is deleted rather than left behind with the
        // test's content.
        if (m_Saved == null) File.Delete(Settings); else File.WriteAllText(Settings, m_Saved);
        if (m_SavedList == null) File.Delete(MemoryList); else File.WriteAllText(MemoryList, m_SavedList);
        Environment.SetEnvironmentVariable("http_proxy", m_OldProxy);
        Environment.SetEnvironmentVariable("FRAME_ROOT", m_OldRoot);
        // The recursive delete removes the script, its monitor file and the USB folder together.
        Directory.Delete(m_Root, true);
    }

    /// <summary>Writes the settings (none: the file is missing).</summary>
    static void WriteSettings(string appSettings)
    {
        // A null argument deletes the file, which is how a test makes the home menu start without
        // settings. Otherwise the attribute text is placed verbatim inside one AppSettings
        // element, so callers pass values already quoted.
        if (appSettings == null)
            File.Delete(Settings);
        else
            File.WriteAllText(Settings, "<?xml version=\"1.0\" encoding=\"utf-8\"?><Settings><AppSettings " + appSettings + " /></Settings>");
    }

    /// <summary>Writes the settings and runs the home menu until it shows.</summary>
    void Start(string appSettings)
    {
        WriteSettings(appSettings);
        // Shown fires once Load has finished and the form is on screen. The test thread waits on
        // this event for that moment or for a failure.
        ManualResetEvent shown = new ManualResetEvent(false);
        Exception error = null;
        m_Ui = new Thread(() =>
        {
            try
            {
                // The message window is made on the UI thread before the form. It therefore
                // already exists when Load sends the watchdog its command during Application.Run.
                m_Commands = new Commands();
                m_Home = new SignHome(3);
                m_Home.Shown += delegate { shown.Set(); };
                Application.Run(m_Home);
                // This line is reached only after Application.Run returns, that is after Dispose
                // has closed the home menu.
                m_Commands.Dispose();
            }
            catch (Exception e)
            {
                // Setting the event here as well lets the test thread stop waiting and rethrow the
                // exception, instead of timing out.
                error = e;
                shown.Set();
            }
        });
        m_Ui.Start();
        // The test fails if the form neither shows nor throws within 60 seconds.
        Assert.True(shown.WaitOne(60000));
        if (error != null)
            throw error;
    }

    /// <summary>
    /// Runs f on the home menu's UI thread and blocks until it returns. Invoke hands the result
    /// back as object, hence the cast. This only works after Start has set m_Home.
    /// </summary>
    T OnUi<T>(Func<T> f)
    {
        return (T)m_Home.Invoke(f);
    }

    string Setting(string name)
    {
        // The setting is read on the UI thread, the same thread the home menu itself uses for its
        // reads.
        return OnUi(() => XmlSSettings.readSetting("AppSettings", name));
    }

    /// <summary>The highlighted icon, which has the focus while the menu shows.</summary>
    Control Icon()
    {
        // Only the form's direct children are searched, and the first match is taken. If no match
        // exists, the indexer throws.
        return OnUi(() => m_Home.Controls.Find("pictureBox1", false)[0]);
    }

    /// <summary>A key of the remote, as the control that has the focus gets it.</summary>
    void Press(Control c, Keys key)
    {
        // BeginInvoke queues the key and returns at once, so a key that opens a form cannot block
        // the test thread. Callers wait for the effect with WaitFor.
        c.BeginInvoke((MethodInvoker)(() => KeyDown.Invoke(c, new object[] { new KeyEventArgs(key) })));
    }

    /// <summary>Whether a window of that name is mapped (FindWindow also finds unmapped ones).</summary>
    static bool Shows(string name)
    {
        // The ^…$ anchors match the whole title, and --onlyvisible limits the search to mapped
        // windows. xdotool's search exits with 0 only when it found a window.
        using (Process search = Process.Start(new ProcessStartInfo("xdotool", "search --onlyvisible --name ^" + name + "$") { UseShellExecute = false, RedirectStandardOutput = true }))
        {
            // The output is drained before waiting, so a full pipe cannot hold the child process
            // up.
            search.StandardOutput.ReadToEnd();
            search.WaitForExit();
            return search.ExitCode == 0;
        }
    }

    bool PlayShowsInstead()
    {
        // Returns true only when the Play form exists and is visible while the home menu itself is
        // hidden.
        return OnUi(() => m_Home.GetPlayForm() != null && m_Home.GetPlayForm().Visible && !m_Home.Visible);
    }

    void PowerTick()
    {
        // Calls the private power timer handler directly, so each test decides when a tick happens
        // instead of waiting for the timer interval.
        OnUi(() => typeof(SignHome).GetMethod("m_timerPower_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(m_Home, new object[] { null, EventArgs.Empty }));
    }

    bool PowerTimerOn()
    {
        // Reads the private power timer's Enabled flag by reflection.
        return OnUi(() => ((System.Windows.Forms.Timer)typeof(SignHome).GetField("m_timerPower", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_Home)).Enabled);
    }

    static string Time(TimeSpan t)
    {
        // Clamps the value to 0–86399 seconds so that it stays within one day. For example, 00:05
        // minus 10 minutes gives −5 minutes, written as 00:00:00, and 23:55 plus 10 minutes is
        // written as 23:59:59.
        return TimeSpan.FromSeconds(Math.Min(Math.Max(t.TotalSeconds, 0), 86399)).ToString(@"hh\:mm\:ss");
    }

    [Fact]
    public void Select_on_the_Play_icon_opens_the_Play_menu()
    {
        Start("LAST_STATE=\"SignHome\"");
        Press(Icon(), Keys.Select);
        // The Play form replaces the menu, and the saved state follows it.
        Assert.True(WaitFor(PlayShowsInstead, 10000));
        Assert.Equal("Play", Setting("CURRENT_STATE"));
    }

    [Fact]
    public void A_status_message_in_the_Play_menu_shows_its_text_and_gives_the_remote_keys_back()
    {
        // The comment above UnmapLeftWindows gives the reason: earlier tests' windows that are
        // still mapped would answer Shows and take xdotool's keys.
        UnmapLeftWindows();
        // The content server answers the internet check; no ReserveIt server is registered.
        using (new ContentServer())
        {
            Start("LAST_STATE=\"SignHome\"");
            // This leaves ReserveIt as the selected tile, so the following Return brings up the
            // status message.
            Func<string> tile = PlayMenuAt("ReserveIt");
            RemoteKey("Return");
            Assert.True(WaitFor(() => Shows("StatusForm"), 10000));
            // The message's black box at the screen's bottom right has its white text.
            Assert.True(WaitFor(() => Screens.ShowsWhite(new Rectangle(287, 497, 513, 103)), 2000));
            // Once the message has gone, the Play form must have the focus again. Right moving the
            // tile from ReserveIt to Internal Memory proves that the remote reaches the form.
            Assert.True(WaitFor(() => !Shows("StatusForm"), 10000));
            Assert.True(WaitFor(() => OnUi(() => m_Home.GetPlayForm().ContainsFocus), 5000));
            RemoteKey("Right");
            Assert.True(WaitFor(() => tile() == "Internal Memory", 5000));
        }
    }

    [Fact]
    public void The_Play_menu_takes_the_remote_keys_again_after_its_URL_keyboard_is_left()
    {
        UnmapLeftWindows();
        Start("LAST_STATE=\"SignHome\" RSSURL=\"\"");
        Func<string> tile = PlayMenuAt("Generic RSS");
        RemoteKey("Return");
        Assert.True(WaitFor(() => Shows("Keyboard"), 10000));
        // F13 leaves the on-screen keyboard. Right must then move the tile on again, from Generic
        // RSS to ReserveIt.
        RemoteKey("F13");
        Assert.True(WaitFor(() => !Shows("Keyboard"), 10000));
        RemoteKey("Right");
        Assert.True(WaitFor(() => tile() == "ReserveIt", 5000));
    }

    /// <summary>Opens the Play menu with the remote and steps it to the tile named; gives the tile shown.</summary>
    Func<string> PlayMenuAt(string name)
    {
        // Return on the menu's starting icon opens the Play menu.
        RemoteKey("Return");
        Assert.True(WaitFor(PlayShowsInstead, 10000));
        Func<string> tile = () => OnUi(() => m_Home.GetPlayForm().Controls.Find("lblPlay", true)[0].Text);
        // The tile is stepped with at most ten Right presses. Each press waits up to two seconds
        // for the label to change, so the next key is not lost while the form redraws. If the name
        // is never reached, the caller's later assertion fails.
        for (int i = 0; i < 10 && tile() != name; i++)
        {
            string before = tile();
            RemoteKey("Right");
            WaitFor(() => tile() != before, 2000);
        }
        return tile;
    }

    /// <summary>Windows that the tests before left on the display (Mono keeps them after the close) are taken off it.</summary>
    static void UnmapLeftWindows()
    {
        // A name of "." matches any window with a non-empty title, and %@ applies windowunmap to
        // every window the search found.
        Process.Start("xdotool", "search --onlyvisible --name . windowunmap %@").WaitForExit();
    }

    /// <summary>A key of the remote from the X display, to the control that has the focus.</summary>
    static void RemoteKey(string key)
    {
        // Keys go to the window under the pointer (build-and-test put the remote's keys on the display).
        Process.Start("xdotool", "mousemove 400 300 key " + key).WaitForExit();
    }

    [Fact]
    public void Volume_steps_are_shown_and_the_last_is_saved_as_the_pop_up_closes()
    {
        // VOLUME_INDEX 4 starts the bar at 4 of 5 steps. F15 opens the volume pop-up, and F16
        // steps it down.
        Start("LAST_STATE=\"SignHome\" VOLUME_INDEX=\"4\"");
        Press(Icon(), Keys.F15);
        Form volume = null;
        // The pop-up is found through Application.OpenForms and kept in volume for the pixel
        // checks.
        Assert.True(WaitFor(() => (volume = OnUi(() => Application.OpenForms.OfType<Volume>().FirstOrDefault())) != null, 10000));
        Control bar = OnUi(() => volume.Controls["progressBar21"]);
        // The bar seven tenths along, clear of the figure: filled at 4 of 5, empty after a step down to 3
        Func<int> seventh = () => OnUi(() => Screens.Pixel(bar.PointToScreen(new Point(bar.Width * 7 / 10, bar.Height / 4))).ToArgb());
        // The sample point lies at 70% of the bar's width. That is inside step 4 (80%) but past
        // step 3 (60%), so it shows Highlight at index 4 and loses it at index 3.
        Assert.True(WaitFor(() => seventh() == SystemColors.Highlight.ToArgb(), 3000));
        Press(bar, Keys.F16);
        Assert.True(WaitFor(() => seventh() != SystemColors.Highlight.ToArgb(), 3000));
        // Any other key closes it at the next second.
        Press(bar, Keys.Return);
        // The index is saved as 3 only when the pop-up closes.
        Assert.True(WaitFor(() => Setting("VOLUME_INDEX") == "3", 10000));
        // The sound volume read back has to be the one the saved index sets.
        Assert.Equal(-1717986919, SystemSound.GetVolume());
    }

    [Fact]
    public void The_power_key_switches_the_frame_off_and_on_and_other_keys_are_swallowed_while_off()
    {
        Start("LAST_STATE=\"SignHome\" CurrentPowerState=\"Wakeboot\"");
        Control icon = Icon();
        // F23 switches the frame off, and the saved power state follows.
        Press(icon, Keys.F23);
        Assert.True(WaitFor(() => Setting("CurrentPowerState") == "SleepPowerbutton", 10000));
        Assert.True(Constants.IsPowerOff(), "the frame is off");
        // Right, F15 and Select must all be swallowed while the frame is off. F24 then switches it
        // back on.
        foreach (Keys k in new[] { Keys.Right, Keys.F15, Keys.Select, Keys.F24 })
            Press(icon, k);
        Assert.True(WaitFor(() => Setting("CurrentPowerState") == "Wakeboot", 10000));
        Assert.False(Constants.IsPowerOff());
        // None of the forms that the swallowed keys would have opened exists: there is no Play
        // form and no Volume pop-up, and the menu is visible again.
        Assert.True(OnUi(() => m_Home.Visible && m_Home.GetPlayForm() == null && !Application.OpenForms.OfType<Volume>().Any()));
        Assert.Equal("Play", OnUi(() => m_Home.Controls["lblHome"].Text));
    }

    [Fact]
    public void The_remote_power_keys_reach_FenvaNix_started_as_the_README_starts_it()
    {
        // No in-process form is used here. FenvaNix runs as a separate Mono process, so its state
        // is read from the settings file rather than through OnUi.
        WriteSettings("LAST_STATE=\"SignHome\" CurrentPowerState=\"Wakeboot\"");
        // Builds a predicate that checks the settings file's text for a given CurrentPowerState
        // value.
        Func<string, Func<bool>> powerState = state => () => File.ReadAllText(Settings).Contains("CurrentPowerState=\"" + state + "\"");
        WhileFenvaNixRuns(() =>
        {
            // Waitform1 must be gone as well, so that the keys reach the menu and not the splash.
            Assert.True(WaitFor(() => Shows("SignHome") && !Shows("Waitform1"), 60000));
            RemoteKey("F23");
            Assert.True(WaitFor(powerState("SleepPowerbutton"), 10000));
            RemoteKey("F24");
            Assert.True(WaitFor(powerState("Wakeboot"), 10000));
        });
    }

    [Fact]
    public void A_start_after_a_SignChannel_show_plays_the_feed_of_the_frame_id_and_version()
    {
        // The splash's thread pumps while Load resumes the show and its status message shows.
        WriteSettings("LAST_STATE=\"SlideShowSignChannel\" SlideIndex=\"0\" AutoUpdationTime=\"false\"");
        using (ContentServer server = new ContentServer())
            WhileFenvaNixRuns(() =>
            {
                // The show has to reach blue and then yellow on screen.
                Assert.Equal("blue", Screens.WaitForColour(c => c == "blue", 30000));
                Assert.Equal("yellow", Screens.WaitForColour(c => c == "yellow", 10000));
                // The feed request must carry the id from the first line of id.txt together with
                // the assembly version.
                string id = File.ReadAllLines(BaseForm.WzdActivePath + "id.txt")[0];
                string version = typeof(SignHome).Assembly.GetName().Version.ToString();
                Assert.Contains("GET rss.feedservice.example/productid=IN5743/frameid=" + id + "/firmware=" + version, server.Requests);
            });
    }

    /// <summary>Runs /NAND_Disk/Bin/FenvaNix.exe, as the README starts it, while the checks run.</summary>
    static void WhileFenvaNixRuns(Action checks)
    {
        // Windows left mapped by earlier tests would otherwise answer Shows in place of the new
        // process's windows.
        UnmapLeftWindows();
        using (Process fenva = Process.Start(new ProcessStartInfo("mono", "/NAND_Disk/Bin/FenvaNix.exe") { UseShellExecute = false }))
        {
            try
            {
                checks();
            }
            finally
            {
                // The process is killed in finally, so it ends even when a check fails and never
                // outlives the test.
                fenva.Kill();
            }
        }
    }

    [Fact]
    public void The_saved_memory_slide_show_is_resumed_in_front_of_the_menu()
    {
        // The playlist's single entry is the picture that the resumed show plays.
        File.WriteAllText(MemoryList, "\\NAND_Disk\\Bin\\Icons\\0_A_1.png~5~0~png\n");
        Start("LAST_STATE=\"SlideShowIntExtMemory\" CurrentPowerState=\"Wakeboot\"");
        // Resuming the show brings BlankSignChannel up in front and hides the home menu.
        Assert.True(WaitFor(() => OnUi(() => m_Home.objBlankSignChan != null && m_Home.objBlankSignChan.Visible && !m_Home.Visible), 10000));
        Assert.Equal("BlankSignChannel", Setting("CURRENT_STATE"));

        // The schedule's sleep closes the show.
        TimeSpan now = DateTime.Now.TimeOfDay, ten = TimeSpan.FromMinutes(10);
        // A sleep time ten minutes ago and a wake time in ten minutes put "now" inside the sleep
        // window. The trailing return 0 only gives OnUi a result type.
        OnUi(() => { m_Home.GetPowerManage().SetSleepTime(now - ten); m_Home.GetPowerManage().SetWakeTime(now + ten); return 0; });
        PowerTick();
        // The tick closes the show, clears objBlankSignChan and shows the menu again.
        Assert.True(WaitFor(() => OnUi(() => m_Home.objBlankSignChan == null && m_Home.Visible), 5000));
    }

    [Fact]
    public void A_usb_stick_arriving_at_the_menu_opens_Play()
    {
        Start("LAST_STATE=\"SignHome\"");
        // The stick's folder lives under the test root. /USB_DISK is linked to it only if that
        // path does not already exist; otherwise the existing /USB_DISK is used as it is.
        Directory.CreateDirectory(Path.Combine(m_Root, "USB_DISK"));
        if (!Directory.Exists("/USB_DISK"))
        {
            Process.Start("ln", "-s " + Path.Combine(m_Root, "USB_DISK") + " /USB_DISK").WaitForExit();
            m_UsbLink = "/USB_DISK";
        }
        // 0xffff is HWND_BROADCAST, and 0x0219 with 0x8000 is WM_DEVICECHANGE with
        // DBT_DEVICEARRIVAL. Together they announce to every top-level window that a device has
        // arrived.
        SendMessage(0xffff, 0x0219, 0x8000, 0);
        Assert.True(WaitFor(PlayShowsInstead, 15000));
        Assert.Equal("Play", Setting("CURRENT_STATE"));
        // The stick's tile is the one in the middle.
        Assert.True(WaitFor(() => OnUi(() => m_Home.GetPlayForm().Controls.Find("lblPlay", true)[0].Text) == "USB Disk", 5000));
    }

    [Fact]
    public void Load_starts_the_watchdog_and_tells_it_to_hide()
    {
        Start("LAST_STATE=\"SignHome\"");
        // The script writes its arguments here. A single backslash as the only argument shows how
        // Load started it.
        string started = Path.Combine(m_Root, "monitor");
        Assert.True(WaitFor(() => File.Exists(started) && File.ReadAllText(started).Trim() == "\\", 5000));
        Assert.True(WaitFor(() => m_Commands.Got(HIDE), 5000));
        // A watchdog that was just started receives HIDE, not START_AUTO_LAUNCH.
        Assert.False(m_Commands.Got(START_AUTO_LAUNCH));
    }

    [Fact]
    public void A_watchdog_already_running_is_told_to_resume_auto_launch_and_not_started_again()
    {
        // A form titled like the watchdog makes the home menu treat the watchdog as already
        // running. Reading Handle creates that window before Start runs.
        using (Form running = new Form { Text = "ValdeVelMonitor" })
        {
            IntPtr handle = running.Handle;
            Start("LAST_STATE=\"SignHome\"");
            Assert.True(WaitFor(() => m_Commands.Got(START_AUTO_LAUNCH), 5000));
        }
        Assert.False(m_Commands.Got(HIDE));
        // The script never ran, so its marker file does not exist.
        Assert.False(File.Exists(Path.Combine(m_Root, "monitor")));
    }

    [Fact]
    public void The_schedule_sleeps_inside_its_window_and_wakes_after_it()
    {
        TimeSpan now = DateTime.Now.TimeOfDay, ten = TimeSpan.FromMinutes(10);
        // The sleep window runs from ten minutes ago to ten minutes ahead. Time clamps both ends
        // into the same day.
        Start("LAST_STATE=\"SignHome\" CurrentPowerState=\"Wakeboot\" PowerStatus=\"True\" SleepTime=\"" + Time(now - ten) + "\" WakeTime=\"" + Time(now + ten) + "\"");
        Assert.True(PowerTimerOn());
        PowerTick();
        Assert.Equal(SignHome.PowerState.SleepScheduler, OnUi(() => m_Home.CurrentPowerState));
        Assert.True(Constants.IsPowerOff(), "the frame is off");

        // Moving the wake time five minutes into the past puts "now" after the window. The
        // settings are reread before the next tick acts on them.
        OnUi(() => XmlSSettings.updateSetting("AppSettings", "WakeTime", Time(now - TimeSpan.FromMinutes(5))));
        OnUi(() => { m_Home.ReadFromSettingsValdeVel(); return 0; });
        PowerTick();
        Assert.Equal(SignHome.PowerState.WakeScheduler, OnUi(() => m_Home.CurrentPowerState));
        Assert.False(Constants.IsPowerOff());
        Assert.True(OnUi(() => m_Home.Visible));

        // An evening sleep and a morning wake: the window spans midnight.
        Schedule(now - ten, now - TimeSpan.FromMinutes(20));
        // Sleep at now−10 and wake at now−20 make a window that crosses midnight. At 12:00 it runs
        // from 11:50 through midnight to 11:40, and 12:00 lies inside it. The state is checked
        // after a second tick as well.
        PowerTick();
        PowerTick();
        Assert.Equal(SignHome.PowerState.SleepScheduler, OnUi(() => m_Home.CurrentPowerState));
        // At 12:00 this gives sleep 12:10 and wake 11:55, so the window runs from 12:10 through
        // midnight to 11:55. 12:00 lies outside it, so the frame wakes.
        Schedule(now + ten, now - TimeSpan.FromMinutes(5));
        PowerTick();
        Assert.Equal(SignHome.PowerState.WakeScheduler, OnUi(() => m_Home.CurrentPowerState));
    }

    /// <summary>
    /// Writes both times and makes the home menu reread them. The next PowerTick then acts on the
    /// new times.
    /// </summary>
    void Schedule(TimeSpan sleep, TimeSpan wake)
    {
        OnUi(() => XmlSSettings.updateSetting("AppSettings", "SleepTime", Time(sleep)));
        OnUi(() => XmlSSettings.updateSetting("AppSettings", "WakeTime", Time(wake)));
        OnUi(() => { m_Home.ReadFromSettingsValdeVel(); return 0; });
    }

    [Fact]
    public void Missing_settings_are_created_with_the_schedule_on_and_both_times_readable()
    {
        // With no settings file, Load creates one, and the defaults are checked as read back.
        Start(null);
        Assert.True(PowerTimerOn());
        Assert.Equal(new TimeSpan(15, 48, 13), OnUi(() => m_Home.GetPowerManage().GetSleepTime()));
        Assert.Equal(new TimeSpan(15, 51, 13), OnUi(() => m_Home.GetPowerManage().GetWakeTime()));
    }

    [Fact]
    public void A_timed_channel_launch_without_internet_falls_back_to_the_wifi_screen()
    {
        // Nothing listens on port 1, so the internet check fails.
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:1/");
        Start("LAST_STATE=\"SignHome\"");
        // This sets the launch type used for a timed channel launch. With the proxy pointing at a
        // closed port, the internet check fails.
        OnUi(() => m_Home.SlideShowLaunchType = SignHome.LaunchType.LAUNCH_SIGNCHANNEL);
        Assert.True(WaitFor(() => OnUi(() => m_Home.wifi1 != null && m_Home.wifi1.Visible), 45000));
        Assert.Equal("Wifi", Setting("CURRENT_STATE"));
    }
}
