/*
 * Runs the media engine, file sorting, event and process calls, settings text, log cleanup and
 * time sync of FenvaNix against real files in a folder made for each test instance. The
 * constructor creates that folder, copies the settings XML file and then loads the settings.
 * Dispose stops the engine, deletes the folder and puts the settings file back or removes it.
 * Waits.WaitFor polls for states that the engine or a helper thread reaches later, and clips are
 * silent wav files built by MediaTests.Wav.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using FenvaNix;
using Xunit;
using static Waits;

/// <summary>
/// The board layer FenvaNix rests on: the media endings by which BaseForm sorts files, the
/// media engine states that PlayList's music loop reads, and the event and process calls made
/// through NativeMethods on the device stand-in. Files are made in a folder of their own, named
/// the device's way (backslashes, mapped by MONO_IOMAP=all). The settings are loaded as SignHome
/// does; the settings file is put back.
/// </summary>
public class PlatformTests : IDisposable
{
    const string SettingsFile = "\\NAND_Disk\\Bin\\Active\\SettingsValdeVel.xml";
    /// <summary>
    /// The Guid keeps folders of separate instances apart, and the trailing backslash lets a file
    /// name be appended directly.
    /// </summary>
    readonly string m_Dir = "\\tmp\\platformtests" + Guid.NewGuid().ToString("N") + "\\";
    readonly string m_Settings;

    public PlatformTests()
    {
        Directory.CreateDirectory(m_Dir);
        // This is read before initSettings runs, so Dispose restores the file as it was before the
        // test; null records that there was no file.
        m_Settings = File.Exists(SettingsFile) ? File.ReadAllText(SettingsFile) : null;
        XmlSSettings.initSettings();
    }

    public void Dispose()
    {
        // Stopping first ends any clip a test left playing, including ones started straight
        // through Constants, before its folder is deleted.
        Constants.Stop();
        Directory.Delete(m_Dir, true);
        // A file that did not exist before is deleted, so nothing the test created is left behind.
        if (m_Settings == null) File.Delete(SettingsFile);
        else File.WriteAllText(SettingsFile, m_Settings);
    }

    /// <summary>A wav clip (8000 Hz, 8 bit, mono) of the given length, every sample 0 (8-bit silence would be 128).</summary>
    string Wav(string name, int milliseconds)
    {
        string path = m_Dir + name;
        File.WriteAllBytes(path, MediaTests.Wav(milliseconds, 0));
        return path;
    }

    [Fact]
    public void Background_music_plays_pauses_resumes_and_stops()
    {
        PlayList playList = new PlayList(null);
        playList.InitializePlayList(true);
        playList.AddMediaToPlayList(Wav("song.wav", 20000));
        playList.Play();
        try
        {
            // Play can return before the engine runs, so the state is polled for up to 5 s instead
            // of being read once.
            Assert.True(WaitFor(() => playList.PlayStatus == PlayList.PlaybackStatus.PLAY_RUNNING, 5000));
            playList.Pause();
            Assert.Equal(PlayList.PlaybackStatus.PLAY_PAUSE, playList.PlayStatus);
            // A second Pause switches back to running, so one call both pauses and resumes.
            playList.Pause();
            Assert.Equal(PlayList.PlaybackStatus.PLAY_RUNNING, playList.PlayStatus);
            playList.Stop();
            Assert.Equal(PlayList.PlaybackStatus.PLAY_STOP, playList.PlayStatus);
        }
        finally
        {
            // Disposing in finally ends the music loop even when an assertion fails.
            playList.Dispose();
        }
    }

    [Fact]
    public void Music_goes_on_to_the_next_file_when_a_clip_has_played_its_length()
    {
        PlayList playList = new PlayList(null);
        playList.InitializePlayList(true);
        playList.AddMediaToPlayList(Wav("first.wav", 500));
        playList.AddMediaToPlayList(Wav("second.wav", 20000));
        playList.Play();
        try
        {
            // GetDuration gives the length of the clip now loaded, so 20000 means the 500 ms clip
            // ended and the loop moved on; 8 s leaves room for the first clip and the loop's
            // polling.
            Assert.True(WaitFor(() => Constants.GetDuration() == 20000, 8000), "the second clip was not started");
            Assert.Equal(PlayList.PlaybackStatus.PLAY_RUNNING, playList.PlayStatus);
        }
        finally
        {
            playList.Dispose();
        }
    }

    [Fact]
    public void Paused_time_does_not_count_towards_the_end_of_a_clip()
    {
        Constants.Play(Wav("short.wav", 600));
        Constants.Pause();
        // The 1 s sleep is longer than the 600 ms clip, so the clip would already have ended if
        // paused time counted.
        Thread.Sleep(1000);
        Assert.Equal((int)PlayList.PlaybackStatus.PLAY_PAUSE, Constants.IsPlaying());
        Constants.Pause();
        Assert.Equal((int)PlayList.PlaybackStatus.PLAY_RUNNING, Constants.IsPlaying());
        // Once resumed, the rest of the clip runs out and the engine reports stopped within 2 s.
        Assert.True(WaitFor(() => Constants.IsPlaying() == (int)PlayList.PlaybackStatus.PLAY_STOP, 2000));
    }

    [Fact]
    public void A_file_the_engine_cannot_read_is_a_playback_error_until_a_good_one_plays()
    {
        File.WriteAllText(m_Dir + "broken.wav", "not a wav file");
        Constants.Play(m_Dir + "broken.wav");
        Assert.True(Constants.MediaPlaybackError());
        Assert.Equal((int)PlayList.PlaybackStatus.PLAY_STOP, Constants.IsPlaying());
        // A readable clip played after the bad one clears the error flag.
        Constants.Play(Wav("good.wav", 5000));
        Assert.False(Constants.MediaPlaybackError());
    }

    [Fact]
    public void Media_files_are_sorted_by_their_ending_in_any_case_and_dot_files_are_left_out()
    {
        // The endings are in mixed case to show that case is ignored. notes.txt has no media
        // ending, .hidden.jpg starts with a dot and jpg has no ending, so none of the three
        // appears.
        string[] names = { "Beach.JPG", "map.png", "song.Mp3", "voice.wav", "clip.WMV", "film.mp4", "notes.txt", ".hidden.jpg", "jpg" };
        foreach (string name in names) File.WriteAllText(m_Dir + name, "");

        // ToDictionary throws on a repeated name, so this also shows that each file is listed
        // once.
        Dictionary<string, MediaType> found = BaseForm.GetMediaFiles(m_Dir).Cast<MediaInfo>().ToDictionary(m => m.Name, m => m.mType);

        Assert.Equal(new Dictionary<string, MediaType> {
            { "Beach.JPG", MediaType.Picture }, { "map.png", MediaType.Picture },
            { "song.Mp3", MediaType.Audio }, { "voice.wav", MediaType.Audio },
            { "clip.WMV", MediaType.Video }, { "film.mp4", MediaType.Video } }, found);
    }

    [Fact]
    public void An_event_created_twice_by_name_is_one_event_and_resets_after_one_wait()
    {
        string name = "PLATFORM_TEST_" + Guid.NewGuid().ToString("N");
        int first = NativeMethods.CreateEvent(0, false, false, name);
        // The same name is used again, so this handle refers to the event created by the first
        // call.
        int second = NativeMethods.CreateEvent(0, false, false, name);
        try
        {
            // The event starts unsignaled, so a 100 ms wait times out.
            Assert.Equal((uint)NativeMethods.WAIT_STATUS.WAIT_TIMEOUT, NativeMethods.WaitForSingleObject(second, 100));
            Thread setter = new Thread(() => { Thread.Sleep(200); NativeMethods.SetEvent(first); });
            setter.Start();
            // Setting first releases this wait on second, which shows that both handles share one
            // event.
            Assert.Equal((uint)NativeMethods.STATUS.WAIT_OBJECT_0, NativeMethods.WaitForSingleObject(second, NativeMethods.INFINITE));
            // The auto-reset event cleared itself when the wait above succeeded, so a wait on the
            // other handle times out.
            Assert.Equal((uint)NativeMethods.WAIT_STATUS.WAIT_TIMEOUT, NativeMethods.WaitForSingleObject(first, 100));
            setter.Join();
        }
        finally
        {
            NativeMethods.CloseHandle(first);
            NativeMethods.CloseHandle(second);
        }
    }

    [Fact]
    public void A_manual_reset_event_stays_set_until_it_is_reset()
    {
        // true makes the event manual-reset, false starts it unsignaled, and null leaves it
        // without a name.
        int handle = NativeMethods.CreateEvent(0, true, false, null);
        try
        {
            NativeMethods.SetEvent(handle);
            Assert.Equal((uint)NativeMethods.STATUS.WAIT_OBJECT_0, NativeMethods.WaitForSingleObject(handle, 100));
            // A second wait also succeeds, because a successful wait does not clear a manual-reset
            // event.
            Assert.Equal((uint)NativeMethods.STATUS.WAIT_OBJECT_0, NativeMethods.WaitForSingleObject(handle, 100));
            NativeMethods.ResetEvent(handle);
            Assert.Equal((uint)NativeMethods.WAIT_STATUS.WAIT_TIMEOUT, NativeMethods.WaitForSingleObject(handle, 100));
        }
        finally
        {
            NativeMethods.CloseHandle(handle);
        }
    }

    [Fact]
    public void A_started_program_is_waited_for_and_its_exit_code_read()
    {
        string program = m_Dir + "player";
        // The script sleeps 1 s so its exit code can be read while it still runs, then it exits
        // with 3.
        File.WriteAllText(program, "#!/bin/sh\nsleep 1\nexit 3\n");
        // chmod runs as a separate program, so it is given the full path from Path.GetFullPath.
        System.Diagnostics.Process.Start("chmod", "+x " + Path.GetFullPath(program)).WaitForExit();
        NativeMethods.ProcessInformation info;
        int exitCode = 0;

        Assert.NotEqual(0, NativeMethods.CreateProcess(program, "", IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, new byte[128], out info));
        Assert.True(FenvaNix.Process.GetExitCodeProcess(info.hProcess.ToInt32(), ref exitCode));
        // Read right after the start, while the script sleeps, the code is 259, the value given
        // for a process that has not ended.
        Assert.Equal(259, exitCode);
        // uint.MaxValue as the timeout waits until the script exits, after which the code reads 3.
        NativeMethods.WaitForSingleObject(info.hProcess.ToInt32(), uint.MaxValue);
        Assert.True(FenvaNix.Process.GetExitCodeProcess(info.hProcess.ToInt32(), ref exitCode));
        Assert.Equal(3, exitCode);
        NativeMethods.CloseHandle(info.hThread.ToInt32());
        NativeMethods.CloseHandle(info.hProcess.ToInt32());
        // Starting a file that does not exist returns false.
        Assert.False(FenvaNix.Process.AsyncCall(m_Dir + "nothing.exe", ""));
    }

    [Fact]
    public void A_setting_saved_keeps_the_settings_after_a_blank_line()
    {
        string file = Constants.WzdActivePath + Constants.WzdSettingsFile;
        string saved = File.Exists(file) ? File.ReadAllText(file) : null;
        try
        {
            // A blank line sits between the two keys, so the test shows that saving a key keeps
            // the line after that gap.
            File.WriteAllText(file, "MUSIC_REPEAT=YES\n\nONLINE_STATUS=NO\n");
            Utility.SetAppSettings("FRAME_LOCK", "NO");
            Assert.Equal("YES", Utility.GetAppSettings("MUSIC_REPEAT"));
            Assert.Equal("NO", Utility.GetAppSettings("ONLINE_STATUS"));
            Assert.Equal("NO", Utility.GetAppSettings("FRAME_LOCK"));
        }
        finally
        {
            if (saved == null) File.Delete(file);
            else File.WriteAllText(file, saved);
        }
    }

    [Fact]
    public void More_than_five_old_logs_are_deleted_and_no_other_file()
    {
        // Six logs are made, one more than the five in the test's name; each name starts with
        // log_.
        string[] logs = Enumerable.Range(0, 6).Select(i => BaseForm.WzdFtpPath + "log_" + i + "platformtests.txt").ToArray();
        string other = BaseForm.WzdFtpPath + "platformtests" + Guid.NewGuid().ToString("N") + ".txt";
        Directory.CreateDirectory(BaseForm.WzdFtpPath);
        foreach (string file in logs.Append(other)) File.WriteAllText(file, "");
        try
        {
            // CleanOldLogFiles is private, so it is called through reflection.
            typeof(Utility).GetMethod("CleanOldLogFiles", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            // All six are gone, not just the one above five.
            Assert.DoesNotContain(logs, File.Exists);
            // A file whose name does not start with log_ is left in place.
            Assert.True(File.Exists(other));
        }
        finally
        {
            foreach (string file in logs.Append(other)) File.Delete(file);
        }
    }

    [Fact]
    public void The_clock_is_set_from_the_one_address_of_the_time_server()
    {
        // pool.ntp.org is this machine (stubs/device/setup); the seconds sent have the top bit of their lowest byte set.
        DateTime era = new DateTime(1900, 1, 1);
        // The seconds are counted from the start of the NTP era, as the protocol counts time.
        uint seconds = (uint)(DateTime.UtcNow - era).TotalSeconds | 0x80;
        // UDP port 123 on loopback is the NTP port, so the client's request reaches this socket.
        using (System.Net.Sockets.UdpClient server = new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 123)))
        {
            Thread answer = new Thread(() =>
            {
                System.Net.IPEndPoint client = null;
                server.Receive(ref client);
                byte[] reply = new byte[48];
                // Reversing puts BitConverter's little-endian bytes into network order, and the
                // seconds go at offset 32 of the 48-byte reply.
                BitConverter.GetBytes(seconds).Reverse().ToArray().CopyTo(reply, 32);
                server.Send(reply, reply.Length, client);
            });
            answer.Start();
            DateTime dt = DateTime.MinValue;
            Assert.True(Utility.SyncServerTime(ref dt));
            // FromUniversalTime is private; it turns the instant that was sent into the expected
            // local time.
            DateTime local = (DateTime)typeof(Utility).GetMethod("FromUniversalTime", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { era.AddSeconds(seconds) });
            // The 1 s margin covers the fraction dropped when the seconds were cast to uint.
            Assert.InRange((dt - local).TotalSeconds, -1, 1);
            answer.Join();
        }
    }
}
