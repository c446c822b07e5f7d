// Stand-in for OpenNETCF.IO.FileHelper and FileCreateDisposition: CreateFile/CloseHandle on a
// file or device path, giving a handle of -1 when it cannot be opened, as coredll does.
using System;
using System.Collections.Generic;
using System.IO;

namespace OpenNETCF.IO
{
    /// <summary>The Win32 creation dispositions; their numbers are those of System.IO.FileMode.</summary>
    public enum FileCreateDisposition
    {
        OpenExisting = 3,
    }

    public sealed class FileHelper
    {
        private static readonly Dictionary<IntPtr, FileStream> s_open = new Dictionary<IntPtr, FileStream>();

        private FileHelper() { }

        public static IntPtr CreateFile(string fileName, FileAccess desiredAccess, FileShare shareMode, FileCreateDisposition creationDisposition, int flagsAndAttributes)
        {
            FileStream stream;
            try
            {
                stream = new FileStream(fileName, (FileMode)creationDisposition, desiredAccess, shareMode);
            }
            catch (Exception)
            {
                return new IntPtr(-1);
            }
            IntPtr handle = stream.SafeFileHandle.DangerousGetHandle();
            lock (s_open)
            {
                s_open[handle] = stream;
            }
            return handle;
        }

        public static bool CloseHandle(IntPtr hObject)
        {
            FileStream stream;
            lock (s_open)
            {
                if (!s_open.TryGetValue(hObject, out stream))
                {
                    return false;
                }
                s_open.Remove(hObject);
            }
            stream.Dispose();
            return true;
        }
    }
}
