/*
 * Stand-in: OpenNETCF.Net.EAPParameters, the 802.1X part of a wireless profile as the programs
 * fill it in before SetWirelessSettingsAddEx.
 */
using System;

namespace OpenNETCF.Net
{
    public class EAPParameters
    {
        public IntPtr AuthData;
        public int AuthDataLen;
        public EAPType EapType;
        public bool Enable8021x;
        public EAPFlags EapFlags;
    }
}
