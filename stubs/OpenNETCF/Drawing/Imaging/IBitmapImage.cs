// Stand-in for OpenNETCF.Drawing.Imaging.IBitmapImage (a decoded, scaled bitmap of the imaging
// factory) and ImageUtils.IBitmapImageToBitmap, which turns it into a managed Bitmap.
using System.Drawing;

namespace OpenNETCF.Drawing.Imaging
{
    public interface IBitmapImage
    {
    }

    internal class BitmapImage : IBitmapImage
    {
        internal readonly Bitmap Picture;

        internal BitmapImage(Bitmap picture)
        {
            Picture = picture;
        }
    }

    public sealed class ImageUtils
    {
        private ImageUtils() { }

        /// <summary>Returns the bitmap itself: it is a bitmap of its own, tied to no stream, and
        /// releasing the IBitmapImage leaves it valid.</summary>
        public static Bitmap IBitmapImageToBitmap(IBitmapImage imageBitmap)
        {
            return ((BitmapImage)imageBitmap).Picture;
        }
    }
}
