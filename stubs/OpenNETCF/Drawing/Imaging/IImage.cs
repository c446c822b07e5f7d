// Stand-in for OpenNETCF.Drawing.Imaging.IImage and ImageInfo: a picture made by the imaging
// factory from a file or stream, kept as its bytes and decoded with System.Drawing when used.
using System.Drawing;
using System.IO;

namespace OpenNETCF.Drawing.Imaging
{
    public interface IImage
    {
        int GetImageInfo(out ImageInfo info);
    }

    public struct ImageInfo
    {
        public uint Width;
        public uint Height;
        public System.Drawing.Imaging.PixelFormat PixelFormat;
    }

    internal class ImageOnBytes : IImage
    {
        private readonly byte[] m_data;

        internal ImageOnBytes(byte[] data)
        {
            m_data = data;
        }

        /// <summary>Decodes the picture; the caller disposes the stream, which the bitmap reads from.</summary>
        internal Bitmap Decode(out MemoryStream stream)
        {
            stream = new MemoryStream(m_data, false);
            return new Bitmap(stream);
        }

        public int GetImageInfo(out ImageInfo info)
        {
            MemoryStream stream;
            using (Bitmap picture = Decode(out stream))
            using (stream)
            {
                info.Width = (uint)picture.Width;
                info.Height = (uint)picture.Height;
                info.PixelFormat = picture.PixelFormat;
            }
            return 0;
        }
    }
}
