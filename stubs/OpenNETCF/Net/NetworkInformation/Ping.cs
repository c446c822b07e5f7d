/*
 * Stand-in: OpenNETCF.Net.NetworkInformation.Ping, PingReply and IPStatus, on
 * System.Net.NetworkInformation.Ping. The frame's only network here is this machine's loopback
 * (the wireless adapter stand-in hands out 127.x addresses), so an echo is sent only to a
 * loopback address; any other host is unreachable and nothing is sent.
 */
using System;
using System.Net;

namespace OpenNETCF.Net.NetworkInformation
{
    public enum IPStatus
    {
        Success = 0,
        DestinationHostUnreachable = 11003,
        TimedOut = 11010,
    }

    public class PingReply
    {
        private IPAddress m_Address;
        private long m_RoundTripTime;
        private IPStatus m_Status;

        internal PingReply(IPAddress address, long roundTripTime, IPStatus status)
        {
            m_Address = address;
            m_RoundTripTime = roundTripTime;
            m_Status = status;
        }

        public IPAddress Address
        {
            get { return m_Address; }
        }

        public long RoundTripTime
        {
            get { return m_RoundTripTime; }
        }

        public IPStatus Status
        {
            get { return m_Status; }
        }
    }

    public class Ping : IDisposable
    {
        private System.Net.NetworkInformation.Ping m_Ping = new System.Net.NetworkInformation.Ping();

        public PingReply Send(string hostNameOrAddress, int timeout)
        {
            IPAddress address;
            if (hostNameOrAddress == "localhost")
                address = IPAddress.Loopback;
            else if (!IPAddress.TryParse(hostNameOrAddress, out address) || !IPAddress.IsLoopback(address))
                return new PingReply(address, 0, IPStatus.DestinationHostUnreachable);
            System.Net.NetworkInformation.PingReply reply = m_Ping.Send(address, timeout);
            return new PingReply(reply.Address, reply.RoundtripTime, (IPStatus)(int)reply.Status);
        }

        public void Dispose()
        {
            m_Ping.Dispose();
        }
    }
}
