using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// The radio stand-in's files in the device folder (networks in range, what the adapter keeps),
/// and any other files given: put back as they were on Dispose.
/// </summary>
public sealed class RadioFiles : IDisposable
{
    static readonly string Root = Environment.GetEnvironmentVariable("FRAME_ROOT") ?? "/var/tmp/signframe";
    public static readonly string Networks = Path.Combine(Root, "networks.txt");
    public static readonly string Wireless = Path.Combine(Root, "wireless.txt");
    readonly string[] m_Files;
    readonly string[] m_Saved;

    public RadioFiles(params string[] others)
    {
        m_Files = new[] { Networks, Wireless }.Concat(others).ToArray();
        m_Saved = m_Files.Select(f => File.Exists(f) ? File.ReadAllText(f) : null).ToArray();
    }

    public void Dispose()
    {
        for (int i = 0; i < m_Files.Length; i++)
        {
            if (m_Saved[i] == null) File.Delete(m_Files[i]);
            else File.WriteAllText(m_Files[i], m_Saved[i]);
        }
    }
}

/// <summary>
/// WifiReconnect as the frame runs it: Form1 on its own message loop, the settings in
/// \NAND_Disk\Active\Settings.txt and the radio stand-in's files in the device folder.
/// </summary>
public class WifiReconnectTests : IDisposable
{
    static readonly string Networks = RadioFiles.Networks;
    static readonly string Wireless = RadioFiles.Wireless;
    const string Settings = "\\NAND_Disk\\Active\\Settings.txt";
    readonly RadioFiles m_Files = new RadioFiles(Settings);

    public WifiReconnectTests()
    {
        Directory.CreateDirectory("\\NAND_Disk\\Active");
        File.WriteAllText(Networks, "Cafe|Open|WEPDisabled|-75|Infrastructure|\nHomeNet|WPA2PSK|AESEnabled|-52|Infrastructure|homenet-secret\n");
        File.WriteAllText(Wireless, "joined=\naddress=\npreferred=OldNet|WPAPSK|TKIPEnabled|Infrastructure|old-secret\n");
    }

    public void Dispose()
    {
        m_Files.Dispose();
    }

    /// <summary>Runs the program's form until it closes itself; returns the seconds it took.</summary>
    static double RunWifiReconnect()
    {
        Stopwatch watch = Stopwatch.StartNew();
        Thread ui = new Thread(() => Application.Run(new WifiReconnect.Form1()));
        ui.Start();
        Assert.True(ui.Join(60000), "WifiReconnect did not close");
        return watch.Elapsed.TotalSeconds;
    }

    static string[] Preferred()
    {
        return File.ReadAllLines(Wireless).Where(l => l.StartsWith("preferred=")).ToArray();
    }

    [Fact]
    public void Wpa2_network_from_the_settings_becomes_the_one_preferred_network()
    {
        File.WriteAllText(Settings, "SSID=HomeNet\nSECURITY_KEY=homenet-secret\nSECURITY_MODE=WPA2\n");
        RunWifiReconnect();
        Assert.Equal(new[] { "preferred=HomeNet|WPA2PSK|AESEnabled|Infrastructure|homenet-secret" }, Preferred());
        Assert.Contains("joined=HomeNet", File.ReadAllLines(Wireless));
    }

    [Fact]
    public void Ssid_not_in_the_scan_registers_nothing_and_closes()
    {
        File.WriteAllText(Settings, "SSID=Elsewhere\nSECURITY_KEY=homenet-secret\nSECURITY_MODE=WPA2\n");
        Assert.True(RunWifiReconnect() < 10);
        Assert.Equal(new[] { "preferred=OldNet|WPAPSK|TKIPEnabled|Infrastructure|old-secret" }, Preferred());
    }

    [Fact]
    public void Without_the_adapter_it_closes_at_once()
    {
        File.Delete(Networks);
        File.WriteAllText(Settings, "SSID=HomeNet\nSECURITY_KEY=homenet-secret\nSECURITY_MODE=WPA2\n");
        Assert.True(RunWifiReconnect() < 5);
        Assert.Equal(new[] { "preferred=OldNet|WPAPSK|TKIPEnabled|Infrastructure|old-secret" }, Preferred());
    }
}
