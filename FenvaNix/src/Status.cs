/*
 * The frame's state flags: internet reachable, WiFi joined, and the screen orientation (true =
 * portrait).
 */
namespace FenvaNix
{
    /// <summary>
    /// Each getter returns whatever its setter last stored, and nothing here locks or validates the
    /// values.
    /// </summary>
    public class Status
    {
        /// <summary>
        /// All three flags start false, so until a setter runs the frame reads as offline, not on
        /// WiFi and not portrait.
        /// </summary>
        private bool m_NetConnected = false;
        private bool m_WifiConnected = false;
        private bool m_Portrait = false;

        public bool isNetConnected()
        {
            return m_NetConnected;
        }

        /// <summary>
        /// Independent of the WiFi flag, so the net flag can be true while the WiFi flag is false.
        /// </summary>
        public void setNetConnected(bool value)
        {
            m_NetConnected = value;
        }

        public bool isWifiConnected()
        {
            return m_WifiConnected;
        }

        public void setWifiConnected(bool value)
        {
            m_WifiConnected = value;
        }

        public bool getorentation_status()
        {
            return m_Portrait;
        }

        public void setorentation_status(bool value)
        {
            m_Portrait = value;
        }
    }
}
