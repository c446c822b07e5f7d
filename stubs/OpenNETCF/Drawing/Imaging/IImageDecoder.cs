// Stand-in for OpenNETCF.Drawing.Imaging.IImageDecoder and PropertyItem: the decoder's view of
// a picture's property tags (EXIF), read here through System.Drawing's property items (which
// libgdiplus fills from a file, not from a stream).
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace OpenNETCF.Drawing.Imaging
{
    public interface IImageDecoder
    {
        int GetPropertyCount(out uint numOfProperty);
        int GetPropertyIdList(uint numOfProperty, ImageTag[] list);
        int GetPropertyItemSize(ImageTag propId, out uint size);
        int GetPropertyItem(ImageTag propId, uint propSize, IntPtr buffer);
    }

    /// <summary>
    /// The header of a property as GetPropertyItem writes it: Len bytes of data at Value, which
    /// points into the same buffer just after the header.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PropertyItem
    {
        public uint Len;
        public IntPtr Value;
    }

    internal class ImageDecoder : IImageDecoder
    {
        private readonly System.Drawing.Imaging.PropertyItem[] m_items;

        internal ImageDecoder(string fileName)
        {
            using (Image picture = Image.FromFile(fileName))
            {
                m_items = picture.PropertyItems;
            }
        }

        private System.Drawing.Imaging.PropertyItem Find(ImageTag propId)
        {
            foreach (System.Drawing.Imaging.PropertyItem item in m_items)
            {
                if (item.Id == (int)propId)
                {
                    return item;
                }
            }
            throw new ArgumentException("The picture has no property " + propId);
        }

        public int GetPropertyCount(out uint numOfProperty)
        {
            numOfProperty = (uint)m_items.Length;
            return 0;
        }

        public int GetPropertyIdList(uint numOfProperty, ImageTag[] list)
        {
            for (int i = 0; i < numOfProperty; i++)
            {
                list[i] = (ImageTag)m_items[i].Id;
            }
            return 0;
        }

        public int GetPropertyItemSize(ImageTag propId, out uint size)
        {
            size = (uint)(Marshal.SizeOf(typeof(PropertyItem)) + Find(propId).Len);
            return 0;
        }

        public int GetPropertyItem(ImageTag propId, uint propSize, IntPtr buffer)
        {
            System.Drawing.Imaging.PropertyItem item = Find(propId);
            int header = Marshal.SizeOf(typeof(PropertyItem));
            PropertyItem head;
            head.Len = (uint)item.Len;
            head.Value = new IntPtr(buffer.ToInt64() + header);
            Marshal.StructureToPtr(head, buffer, false);
            Marshal.Copy(item.Value, 0, head.Value, item.Len);
            return 0;
        }
    }
}
