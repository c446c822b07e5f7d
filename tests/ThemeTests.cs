/*
 * Checks two background providers: Theme5's, through the IBackground interface, for its name, menu
 * and background colours and a "logo.bmp" bitmap, and Background640480's for a 640 by 480
 * "Sky.bmp". Both must throw ArgumentException for "none.bmp".
 */
using System;
using System.Drawing;
using Xunit;

public class ThemeTests
{
    [Fact]
    public void Theme5_is_a_background_with_its_name_colours_and_logo()
    {
        MyInterface.IBackground bg = new Theme5.Background();
        Assert.Equal("Midnight", bg.FriendlyName());
        Assert.Equal(Color.White, bg.MenuColor());
        Assert.Equal(Color.Gray, bg.BackgroundColor());
        // Each bitmap is disposed once checked, since a Bitmap holds GDI+ resources.
        using (Bitmap bmp = bg.CreateBitmap("logo.bmp"))
            Assert.True(bmp.Width > 0);
        Assert.Throws<ArgumentException>(() => bg.CreateBitmap("none.bmp"));
    }

    [Fact]
    public void Background640480_creates_its_sky()
    {
        var bg = new Background640480.Background();
        using (Bitmap bmp = bg.CreateBitmap("Sky.bmp"))
            Assert.Equal(new Size(640, 480), bmp.Size);
        Assert.Throws<ArgumentException>(() => bg.CreateBitmap("none.bmp"));
    }
}
