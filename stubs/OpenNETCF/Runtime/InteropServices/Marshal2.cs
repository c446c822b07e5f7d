// Stand-in for OpenNETCF.Runtime.InteropServices.Marshal2: extra marshalling helpers of the
// compact framework, here copying unmanaged memory with System.Runtime.InteropServices.Marshal.
using System;

namespace OpenNETCF.Runtime.InteropServices
{
    public sealed class Marshal2
    {
        private Marshal2() { }

        /// <summary>Copies length bytes starting offset bytes after ptr into a new array.</summary>
        public static byte[] ReadByteArray(IntPtr ptr, int offset, int length)
        {
            byte[] data = new byte[length];
            System.Runtime.InteropServices.Marshal.Copy(new IntPtr(ptr.ToInt64() + offset), data, 0, length);
            return data;
        }
    }
}
