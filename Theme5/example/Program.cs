/*
 * Example: does the theme host's part. Loads Theme5.dll by reflection, finds its IBackground,
 * prints its name and colours, and creates the bitmap named on the command line.
 */
using System;
using System.IO;
using System.Reflection;
using MyInterface;

static class ThemeHost
{
    static void Main(string[] args)
    {
        Assembly theme = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Theme5.dll"));
        foreach (Type t in theme.GetTypes())
        {
            if (!typeof(IBackground).IsAssignableFrom(t)) continue;
            IBackground bg = (IBackground)Activator.CreateInstance(t);
            Console.WriteLine("FriendlyName: " + bg.FriendlyName());
            Console.WriteLine("MenuColor: " + bg.MenuColor().Name);
            Console.WriteLine("BackgroundColor: " + bg.BackgroundColor().Name);
            using (var bmp = bg.CreateBitmap(args.Length > 0 ? args[0] : "logo.bmp"))
                Console.WriteLine("Bitmap: " + bmp.Width + "x" + bmp.Height);
        }
    }
}
