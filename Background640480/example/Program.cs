/*
 * Example: creates the embedded bitmap named on the command line and prints its size.
 */
using System;

static class BackgroundExample
{
    static void Main(string[] args)
    {
        using (var bmp = new Background640480.Background().CreateBitmap(args.Length > 0 ? args[0] : "Sky.bmp"))
            Console.WriteLine("Bitmap: " + bmp.Width + "x" + bmp.Height);
    }
}
