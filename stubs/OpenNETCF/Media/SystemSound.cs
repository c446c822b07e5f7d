// Stand-in for OpenNETCF.Media.SystemSound: the device's wave-out volume (a DWORD, left channel
// in the low word and right in the high word), kept here for the process.
namespace OpenNETCF.Media
{
    public sealed class SystemSound
    {
        // A device starts at full volume on both channels (0xFFFFFFFF).
        private static int s_volume = -1;

        private SystemSound() { }

        public static int GetVolume()
        {
            return s_volume;
        }

        public static void SetVolume(int volume)
        {
            s_volume = volume;
        }
    }
}
