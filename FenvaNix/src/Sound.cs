/*
 * A wav file played through the device's sound system, e.g. the key click.
 */
using System;
using System.Runtime.InteropServices;

namespace FenvaNix
{
    public class Sound
    {
        private const int SND_ASYNC = 0x00000001;
        private const int SND_FILENAME = 0x00020000;

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern bool PlaySound(string szSound, IntPtr hMod, int flags);

        private string m_FileName;

        public Sound(string fileName)
        {
            m_FileName = fileName;
        }

        /// <summary>
        /// Starts the sound and returns at once.
        /// </summary>
        public void Play()
        {
            PlaySound(m_FileName, IntPtr.Zero, SND_ASYNC | SND_FILENAME);
        }
    }
}
