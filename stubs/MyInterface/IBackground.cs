/*
 * Stand-in: the interface of the host program that loads theme plug-ins. The host is not part of
 * this repository; this declares the four members that the themes implement.
 */
using System.Drawing;

namespace MyInterface
{
    public interface IBackground
    {
        Bitmap CreateBitmap(string strBitmap);
        string FriendlyName();
        Color MenuColor();
        Color BackgroundColor();
    }
}
