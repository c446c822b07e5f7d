using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The watchdog through its own form: the 30-second tick and the commands FenvaNix broadcasts.
// Each test has a device folder of its own (FRAME_ROOT), so its FenvaNix.exe is a script that
// notes its start, and its broadcasts reach only its own monitor. The log is the device's
// (\NAND_Disk\Bin\ACTIVE\ValdeVelMonitor.log, laid out by stubs/device/setup).
public class MonitorTests : IDisposable
{
    [DllImport("libdevice.so")]
    private static extern int SendMessage(int hWnd, int Msg, int wParam, int lParam);

    private const int HWND_BROADCAST = 0xffff;
    private const int WM_COMMAND = 0x0111;
    private const string LogPath = @"\NAND_Disk\Bin\ACTIVE\ValdeVelMonitor.log";

    private readonly string m_OldRoot = Environment.GetEnvironmentVariable("FRAME_ROOT");
    private readonly string m_Root = Path.Combine(Path.GetTempPath(), "monitor-test-" + Guid.NewGuid().ToString("N"));
    private readonly string m_Started;
    private readonly ValdeVelMonitor.ValdeVelMonitor m_Monitor;

    public MonitorTests()
    {
        string bin = Path.Combine(m_Root, "NAND_Disk", "Bin");
        Directory.CreateDirectory(bin);
        m_Started = Path.Combine(m_Root, "started");
        File.WriteAllText(Path.Combine(bin, "FenvaNix.exe"), "#!/bin/sh\necho \"$@\" > " + m_Started + "\n");
        Process.Start("chmod", "+x " + Path.Combine(bin, "FenvaNix.exe")).WaitForExit();
        Environment.SetEnvironmentVariable("FRAME_ROOT", m_Root);
        m_Monitor = new ValdeVelMonitor.ValdeVelMonitor();
    }

    public void Dispose()
    {
        // Closed as the user closes it, so that its timer is gone with it.
        m_Monitor.Show();
        m_Monitor.Close();
        Pump(200);
        Environment.SetEnvironmentVariable("FRAME_ROOT", m_OldRoot);
        Directory.Delete(m_Root, true);
    }

    private void Tick()
    {
        typeof(ValdeVelMonitor.ValdeVelMonitor).GetMethod("m_timer_Tick", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(m_Monitor, new object[] { null, EventArgs.Empty });
    }

    /// <summary>Runs the form's message loop for a while, as the monitor's UI thread would.</summary>
    private static void Pump(int ms, Func<bool> until = null)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (watch.ElapsedMilliseconds < ms && (until == null || !until()))
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }
    }

    private string RestartCount()
    {
        return ((Control)typeof(ValdeVelMonitor.ValdeVelMonitor).GetField("textBoxRestartCount", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(m_Monitor)).Text;
    }

    [Fact]
    public void Tick_without_FenvaNix_counts_logs_and_launches_it()
    {
        int linesBefore = File.Exists(LogPath) ? File.ReadAllLines(LogPath).Length : 0;

        Tick();

        Assert.Equal("1", RestartCount());
        string[] lines = File.ReadAllLines(LogPath);
        Assert.Equal(linesBefore + 1, lines.Length);
        string last = lines[lines.Length - 1];
        Assert.EndsWith(" 1", last);
        DateTime.Parse(last.Substring(0, last.Length - 2));
        Pump(5000, () => File.Exists(m_Started));
        Assert.Equal("\\", File.ReadAllText(m_Started).Trim());
    }

    [Fact]
    public void Commands_outside_the_range_are_ignored_and_stop_auto_launch_makes_the_tick_show_the_form()
    {
        // Outside 40050-40099, though its low word is STOP_AUTO_LAUNCH: auto-launch stays on.
        SendMessage(HWND_BROADCAST, WM_COMMAND, 0x10000 + 40053, 0);
        Pump(1000);
        Tick();
        Pump(5000, () => File.Exists(m_Started));
        Assert.True(File.Exists(m_Started));
        File.Delete(m_Started);

        SendMessage(HWND_BROADCAST, WM_COMMAND, 40053, 0);
        Pump(1000);
        Tick();

        Assert.True(m_Monitor.Visible);
        Assert.Equal("1", RestartCount());
        Pump(1000);
        Assert.False(File.Exists(m_Started));
    }
}
