// Stand-in for OpenNETCF.Drawing.Imaging's imaging factory (IImagingFactory, the ImagingFactory
// coclass interface and ImagingFactoryClass): it decodes JPEG/PNG/BMP/GIF pictures from a file
// or an IStream and scales them to the asked size, all with System.Drawing.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using OpenNETCF.Runtime.InteropServices.ComTypes;

namespace OpenNETCF.Drawing.Imaging
{
    public interface IImagingFactory
    {
        int CreateImageFromStream(IStream stream, out IImage image);
        int CreateImageFromFile(string filename, out IImage image);
        int CreateBitmapFromImage(IImage image, uint width, uint height, System.Drawing.Imaging.PixelFormat pixelFormat, InterpolationHint hints, out IBitmapImage bitmap);
        int CreateImageDecoder(IStream stream, DecoderInitFlag flags, out IImageDecoder decoder);
    }

    public interface ImagingFactory : IImagingFactory
    {
    }

    public class ImagingFactoryClass : ImagingFactory
    {
        /// <summary>The picture of a StreamOnFile, the only stream the frame gives it, read from its file.</summary>
        public int CreateImageFromStream(IStream stream, out IImage image)
        {
            return CreateImageFromFile(((StreamOnFile)stream).FileName, out image);
        }

        public int CreateImageFromFile(string filename, out IImage image)
        {
            image = new ImageOnBytes(File.ReadAllBytes(filename));
            return 0;
        }

        /// <summary>Draws the whole picture scaled to width x height into a new 32 bpp bitmap, whatever
        /// format is asked: Mono's PictureBox draws nothing of a 24 bpp one.</summary>
        public int CreateBitmapFromImage(IImage image, uint width, uint height, System.Drawing.Imaging.PixelFormat pixelFormat, InterpolationHint hints, out IBitmapImage bitmap)
        {
            MemoryStream stream;
            Bitmap scaled = new Bitmap((int)width, (int)height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            using (Bitmap source = ((ImageOnBytes)image).Decode(out stream))
            using (stream)
            using (Graphics g = Graphics.FromImage(scaled))
            {
                g.InterpolationMode = hints == InterpolationHint.InterpolationHintBicubic
                    ? InterpolationMode.HighQualityBicubic : InterpolationMode.Default;
                g.DrawImage(source, new Rectangle(0, 0, (int)width, (int)height),
                    0, 0, source.Width, source.Height, GraphicsUnit.Pixel);
            }
            bitmap = new BitmapImage(scaled);
            return 0;
        }

        /// <summary>The decoder of a StreamOnFile's picture, the only stream the frame gives it.</summary>
        public int CreateImageDecoder(IStream stream, DecoderInitFlag flags, out IImageDecoder decoder)
        {
            decoder = new ImageDecoder(((StreamOnFile)stream).FileName);
            return 0;
        }
    }
}
