// Stand-in for OpenNETCF's StreamOnFile: an IStream over a file that is open for reading until
// it is disposed.
using System;
using System.IO;
using OpenNETCF.Runtime.InteropServices.ComTypes;

namespace OpenNETCF.Drawing.Imaging
{
    public class StreamOnFile : IStream, IDisposable
    {
        private FileStream m_stream;

        /// <summary>The file the stream reads.</summary>
        internal readonly string FileName;

        public StreamOnFile(string fileName)
        {
            FileName = fileName;
            m_stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public void Read(byte[] pv, int cb, out int pcbRead)
        {
            pcbRead = m_stream.Read(pv, 0, cb);
        }

        public void Dispose()
        {
            m_stream.Dispose();
        }
    }
}
