/*
 * These tests drive FtpScan against a fresh folder that stands in for the FTP folder. They write
 * single-colour pictures and the start.txt and stop.txt triggers into it, then read the screen's
 * colour to judge what FtpScan shows. The constructor points BaseForm.WzdFtpPath at the folder,
 * and Dispose backs out of FtpScan, closes Play menus, restores the path and deletes the folder.
 * BlinkThreads finds the blinking thread by its name in /proc.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FenvaNix;
using Xunit;

// FtpScan (issue 12): the newest picture uploaded into the FTP folder, the ten kept, and the
// blinking of two slides between start.txt and stop.txt. The FTP folder (BaseForm.WzdFtpPath) is
// one of its own under /tmp; an upload is a new file written there, as the FTP server writes it.
public class FtpScanTests : IClassFixture<HomeFrame>, IDisposable
{
    readonly SignHome home;
    /// <summary>
    /// Eight characters of a new Guid give each test, run on its own instance of the class, a
    /// folder of its own.
    /// </summary>
    readonly string ftp = @"\tmp\ftpscantests-" + Guid.NewGuid().ToString("N").Substring(0, 8) + @"\";
    /// <summary>
    /// Field initializers run before the constructor body, so this keeps the path as it was before
    /// the constructor changes it.
    /// </summary>
    readonly string oldFtp = BaseForm.WzdFtpPath;

    public FtpScanTests(HomeFrame frame)
    {
        home = frame.Home;
        Directory.CreateDirectory(ftp);
        // Every test creates its FtpScan after this line, so the scan watches this folder.
        BaseForm.WzdFtpPath = ftp;
    }

    public void Dispose()
    {
        // FtpScan is left with Back, which stops its timer; the menus are closed
        foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            if (f is FtpScan)
                Screens.Press(f, Keys.F13);
        // ToArray takes a copy because closing a form changes Application.OpenForms while the loop
        // runs.
        foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            if (f is Play)
                f.Close();
        // Lets the closes and Back be processed before the folder is deleted under them.
        Screens.Pump(300);
        BaseForm.WzdFtpPath = oldFtp;
        Directory.Delete(ftp, true);
    }

    // ---- jobs ----

    [Fact]
    public void FtpScan_shows_the_newest_of_three_uploads_and_Back_returns_to_Play()
    {
        // Play is created but never shown; after Back, the test expects FtpScan to have made it
        // visible.
        Play play = new Play(home, false);
        FtpScan scan = new FtpScan(play);
        scan.Show();
        Screens.Pump(300);

        Upload("one.jpg", "red");
        Upload("two.png", "green");
        Upload("three.jpg", "blue");
        // WaitForColour returns the last colour it read when time runs out, so a failure reports
        // what was on screen.
        Assert.Equal("blue", Screens.WaitForColour(c => c == "blue", 5000));
        Upload("four.png", "yellow");
        Assert.Equal("yellow", Screens.WaitForColour(c => c == "yellow", 5000));

        Screens.Press(scan, Keys.F13);
        Assert.True(scan.IsDisposed);
        Assert.True(play.Visible);
    }

    [Fact]
    public void start_txt_blinks_the_two_slides_and_stop_txt_ends_it()
    {
        Upload("Slide1.jpg", "red");
        Upload("Slide2.jpg", "green");
        Upload("photo.png", "blue");
        // All three uploads exist before the scan starts, and blue is the newest of them.
        FtpScan scan = new FtpScan(home);
        scan.Show();
        Assert.Equal("blue", Screens.WaitForColour(c => c == "blue", 5000));

        File.WriteAllText(ftp + "start.txt", "");
        Assert.Equal("red", Screens.WaitForColour(c => c == "red", 5000));
        // The 2000 ms limits on these waits put an upper bound on each blink's length.
        Assert.Equal("green", Screens.WaitForColour(c => c == "green", 2000));
        Assert.Equal("red", Screens.WaitForColour(c => c == "red", 2000));
        Assert.False(File.Exists(ftp + "start.txt"));
        // a second start.txt while it blinks leaves the one blinking
        File.WriteAllText(ftp + "start.txt", "");
        // WaitFor stops once the file is gone and returns that false, so this checks the second
        // start.txt was taken within 5 s.
        Assert.False(Screens.WaitFor(() => File.Exists(ftp + "start.txt"), e => !e, 5000));
        Assert.Equal(1, BlinkThreads());

        File.WriteAllText(ftp + "stop.txt", "");
        Assert.Equal("blue", Screens.WaitForColour(c => c == "blue", 5000));
        Assert.False(File.Exists(ftp + "stop.txt"));
        Upload("after.png", "yellow");
        Assert.Equal("yellow", Screens.WaitForColour(c => c == "yellow", 5000));
        // Reading the colour without waiting, 1.2 s later, shows that no blink comes back over
        // yellow.
        Screens.Pump(1200);
        Assert.Equal("yellow", Screens.Colour());
        Assert.Equal(0, BlinkThreads());
    }

    [Fact]
    public void Back_while_blinking_ends_the_blinking()
    {
        Upload("Slide1.jpg", "red");
        Upload("Slide2.jpg", "green");
        FtpScan scan = new FtpScan(home);
        scan.Show();
        File.WriteAllText(ftp + "start.txt", "");
        Assert.Equal("red", Screens.WaitForColour(c => c == "red", 5000));

        Screens.Press(scan, Keys.F13);
        Assert.True(scan.IsDisposed);
        Assert.Equal(0, BlinkThreads());
    }

    [Fact]
    public void stop_txt_without_the_slides_shows_uploads_again_at_once()
    {
        Upload("photo.png", "blue");
        FtpScan scan = new FtpScan(home);
        scan.Show();
        Assert.Equal("blue", Screens.WaitForColour(c => c == "blue", 5000));
        // Neither Slide1 nor Slide2 exists, yet the test still expects start.txt to be consumed.
        File.WriteAllText(ftp + "start.txt", "");
        Assert.False(Screens.WaitFor(() => File.Exists(ftp + "start.txt"), e => !e, 5000));
        Screens.Pump(1000);

        File.WriteAllText(ftp + "stop.txt", "");
        Upload("after.png", "yellow");
        Assert.Equal("yellow", Screens.WaitForColour(c => c == "yellow", 5000));
        Assert.Equal(0, BlinkThreads());
    }

    // ---- rules ----

    [Fact]
    public void A_new_upload_leaves_only_the_ten_newest_pictures()
    {
        // With eleven old pictures plus new.png, keeping ten drops old0 and old1, which leaves
        // new.png and old2 to old10 (Range(2, 9)); notes.txt is not a picture and stays.
        for (int i = 0; i < 11; i++)
            Upload("old" + i + ".jpg", "red");
        File.WriteAllText(ftp + "notes.txt", "not a picture");
        FtpScan scan = new FtpScan(home);
        scan.Show();
        Upload("new.png", "green");

        Assert.Equal("green", Screens.WaitForColour(c => c == "green", 5000));
        // Both sides are sorted by name, so the order of GetFiles does not matter.
        string[] left = Directory.GetFiles(ftp).Select(Path.GetFileName).OrderBy(n => n).ToArray();
        Assert.Equal(new[] { "new.png", "notes.txt" }.Concat(Enumerable.Range(2, 9).Select(i => "old" + i + ".jpg")).OrderBy(n => n), left);
    }

    // The blink threads of this process, by the name that FtpScan gives them
    static int BlinkThreads()
    {
        // Gives a thread that is stopping time to end before the count.
        Screens.Pump(300);
        // Linux lists each thread of the process under /proc/self/task, with its name in comm;
        // that name is capped at 15 characters, and "BlinkingThread" fits.
        return Directory.GetDirectories("/proc/self/task").Count(t => File.ReadAllText(t + "/comm").Trim() == "BlinkingThread");
    }

    // A screen-sized picture of one of the feeds' colours, uploaded now: after every earlier one
    void Upload(string name, string colour)
    {
        // The 20 ms gap makes each file's write time later than the one before it.
        Thread.Sleep(20);
        using (Bitmap b = new Bitmap(800, 600))
        {
            using (Graphics g = Graphics.FromImage(b))
                g.Clear(Screens.Colours[colour]);
            // Names ending in .png are saved as PNG, and every other name as JPEG.
            b.Save(ftp + name, name.EndsWith(".png") ? ImageFormat.Png : ImageFormat.Jpeg);
        }
    }
}
