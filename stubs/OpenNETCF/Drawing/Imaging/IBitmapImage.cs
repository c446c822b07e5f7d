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

        /// <summary>Returns a copy of the bitmap's pixels that stays valid after the IBitmapImage is released.</summary>
        public static Bitmap IBitmapImageToBitmap(IBitmapImage imageBitmap)
        {
            Bitmap source = ((BitmapImage)imageBitmap).Picture;
            return source.Clone(new Rectangle(0, 0, source.Width, source.Height), source.PixelFormat);
        }
    }
}
