/*
 * Stand-in: OpenNETCF.Net.AccessPoint and SignalStrength, one wireless network as the adapter
 * reports it: from a scan (NearbyAccessPoints) or from its preferred list (PreferredAccessPoints).
 */
using System;

namespace OpenNETCF.Net
{
    public class AccessPoint
    {
        private string m_Name;
        private AuthenticationMode m_AuthMode;
        private int m_Privacy;
        private SignalStrength m_Signal;
        private InfrastructureMode m_Mode;

        internal AccessPoint(string name, AuthenticationMode authMode, WEPStatus privacy, int decibels, InfrastructureMode mode)
        {
            m_Name = name;
            m_AuthMode = authMode;
            m_Privacy = (int)privacy;
            m_Signal = new SignalStrength(decibels);
            m_Mode = mode;
        }

        /// <summary>The SSID.</summary>
        public string Name
        {
            get { return m_Name; }
        }

        public AuthenticationMode AuthMode
        {
            get { return m_AuthMode; }
        }

        /// <summary>The NDIS WEP status: 0 WEP, 1 none, 4 TKIP, 6 AES.</summary>
        public int Privacy
        {
            get { return m_Privacy; }
        }

        public SignalStrength SignalStrength
        {
            get { return m_Signal; }
        }

        public InfrastructureMode InfrastructureMode
        {
            get { return m_Mode; }
        }
    }

    public class SignalStrength
    {
        private int m_Decibels;

        internal SignalStrength(int decibels)
        {
            m_Decibels = decibels;
        }

        /// <summary>-60 dBm and up is excellent; each class below is 10 dB weaker; under -100 dBm
        /// there is no signal.</summary>
        public StrengthType Strength
        {
            get
            {
                if (m_Decibels >= -60) return StrengthType.Excellent;
                if (m_Decibels >= -70) return StrengthType.VeryGood;
                if (m_Decibels >= -80) return StrengthType.Good;
                if (m_Decibels >= -90) return StrengthType.Low;
                if (m_Decibels >= -100) return StrengthType.VeryLow;
                return StrengthType.NoSignal;
            }
        }
    }
}
