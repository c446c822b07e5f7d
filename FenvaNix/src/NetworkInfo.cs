/*
 * Fills a WifiForm's network labels with the wireless adapter's settings, or with the wired
 * adapter's when the wireless one is missing or has no address. Adapters are picked out by the
 * names in Constants. A separate thread runs an internet check and marshals its result to the UI
 * thread with Invoke. Other handlers refresh labels on paint, set the application state on key or
 * click, and stop the check thread on closing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using OpenNETCF.Diagnostics;
using OpenNETCF.Imaging;
using System.Web;
using OpenNETCF.WindowsCE.Notification;
using OpenNETCF.WindowsCE;
using OpenNETCF.Windows.Forms;
using OpenNETCF.Net.NetworkInformation;
using OpenNETCF.Net;

namespace FenvaNix
{
    #region wifi

    public class NetworkInfo
    {
        #region Private members

        /// <summary>
        /// Signature used to pass CheckInternet's result onto the form's thread.
        /// </summary>
        private delegate void MyDelegate(bool b);
        private Adapter m_WirelessAdapter;
        private Adapter m_EthernetAdapter;
        private Thread m_CheckInternetThread;
        private Graphics m_g;
        private WifiForm objParent;
        private string ADAPTER_NAME = Constants.ADAPTER_NAME;
        private string WIRED_ADAPTER_NAME = Constants.WIRED_ADAPTER_NAME;

        #endregion

        public NetworkInfo(WifiForm obj)
        {
            objParent = obj;
            InitializeComponent();
            m_g = objParent.CreateGraphics();
        }

        /// <summary>
        /// Sends one ping with a 100 ms timeout. The loop returns on the first reply or exception,
        /// so the result comes from the first address in the array.
        /// </summary>
        private bool PingInternet()
        {
            string[] pingAddress = { "4.2.2.2", "8.8.8.8" };
            using (Ping myPing = new Ping())
            {
                foreach (string ip in pingAddress)
                {
                    try
                    {
                        PingReply pr = myPing.Send(ip, 100);
                        if (pr.Status == IPStatus.Success)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        private bool TestInternet()
        {
            return Utility.TestInternetConnection();
        }
        /// <summary>
        /// An adapter counts as addressed only when it exists and does not report 0.0.0.0.
        /// </summary>
        private bool IsValidIP(Adapter a)
        {
            if ((a == null) || (a.CurrentIpAddress.Equals("0.0.0.0")))
            {
                return false;
            }
            return true;
        }

        #region Component Designer generated code

        /// <summary>
        /// Finds the adapters, starts the check thread, then fills the labels, using one
        /// synchronous internet test. A wireless adapter with a valid address returns early.
        /// Otherwise the wired adapter's values overwrite the same labels, with Ethernet as the
        /// connection name, and lbl_con_stat shows whether it has an address.
        /// </summary>
        private void InitializeComponent()
        {
            this.GetAdpaters();

            m_CheckInternetThread = new Thread(new ThreadStart(CheckInternet));
            m_CheckInternetThread.Priority = ThreadPriority.BelowNormal;
            m_CheckInternetThread.Start();

            bool bConnected = TestInternet();
            if (m_WirelessAdapter != null && m_WirelessAdapter.CurrentIpAddress.ToString() == "0.0.0.0")
            {
                m_WirelessAdapter.DhcpRelease();
            }
            if (m_WirelessAdapter != null)
            {
                objParent.lblWifiIp.Text = m_WirelessAdapter.CurrentIpAddress;
                objParent.lblWifiSubnet.Text = m_WirelessAdapter.CurrentSubnetMask;
                objParent.lblWifiMac.Text = BitConverter.ToString(m_WirelessAdapter.MacAddress).Replace("-", ":");
                objParent.lblWifiDhcp.Text = m_WirelessAdapter.DhcpEnabled ? "Yes" : "No";
                objParent.lblWifiGateway.Text = m_WirelessAdapter.Gateway;
                objParent.lblWifiConnected.Text = m_WirelessAdapter.AssociatedAccessPoint;
                if (bConnected)
                {
                    objParent.lbl_internet.Text = "Connected";
                }
                else
                {
                    objParent.lbl_internet.Text = "Not Connected";
                }

                if (IsValidIP(m_WirelessAdapter))
                {
                    return;
                }
            }
            else
            {
                Utility.Log("need wired Network connection");
            }

            if (m_EthernetAdapter != null)
            {
                bool b = IsValidIP(m_EthernetAdapter);
                Utility.Log("need wired Network connection");
                objParent.lblWifiIp.Text = m_EthernetAdapter.CurrentIpAddress;
                objParent.lblWifiSubnet.Text = m_EthernetAdapter.CurrentSubnetMask;
                objParent.lblWifiMac.Text = BitConverter.ToString(m_EthernetAdapter.MacAddress).Replace("-", ":");
                objParent.lblWifiDhcp.Text = m_EthernetAdapter.DhcpEnabled ? "Yes" : "No";
                objParent.lblWifiGateway.Text = m_EthernetAdapter.Gateway;
                objParent.lblWifiConnected.Text = "Ethernet";
                if (bConnected)
                {
                    objParent.lbl_internet.Text = "Connected";
                }
                else
                {
                    objParent.lbl_internet.Text = "Not Connected";
                }

                if (!b)
                {
                    objParent.lbl_con_stat.Text = " Not Connected";
                }
                else
                {
                    objParent.lbl_con_stat.Text = " Connected to Ethernet";
                }
            }
            else
            {
                Utility.Log("need wired Network connection");
            }
        }

        #endregion Designer generated code
        /// <summary>
        /// Repeats the adapter lookup and starts a new check thread, replacing the reference to any
        /// earlier one.
        /// </summary>
        private void NetworkInfo_Load(object sender, EventArgs e)
        {
            this.GetAdpaters();

            m_CheckInternetThread = new Thread(new ThreadStart(CheckInternet));
            m_CheckInternetThread.Priority = ThreadPriority.BelowNormal;
            m_CheckInternetThread.Start();
        }
        /// <summary>
        /// Runs on the UI thread through Invoke; both branches only log.
        /// </summary>
        private void UpdateCheckInternetUI(bool b)
        {
            if (b)
            {
                if (m_EthernetAdapter != null)
                {
                    Utility.Log("need wired Network connection");
                }
            }
            else
            {
                if (m_EthernetAdapter != null)
                {
                    Utility.Log("need wired Network connection");
                }
            }
        }
        /// <summary>
        /// Runs on m_CheckInternetThread, and Invoke blocks until the UI thread has run the update.
        /// Any exception, including the abort from the Closing handler, is logged.
        /// </summary>
        private void CheckInternet()
        {
            try
            {
                if (NativeMethods.InternetCheckConnection("http://www.yahoo.com", 
                    NativeMethods.FLAG_ICC_FORCE_CONNECTION, 0))
                {
                    objParent.Invoke(new MyDelegate(UpdateCheckInternetUI), true);
                }
                else
                {
                    objParent.Invoke(new MyDelegate(UpdateCheckInternetUI), false);
                }
            }
            catch (Exception ex)
            {
                Utility.Log("Exception in CheckInternet " + ex.ToString());
            }
        }
        /// <summary>
        /// Refreshes the wireless labels; in this handler the gateway label is filled from
        /// DhcpServer.
        /// </summary>
        private void NetworkInfo_Paint(object sender, PaintEventArgs e)
        {
            if (m_WirelessAdapter != null)
            {
                objParent.lblWifiIp.Text = m_WirelessAdapter.CurrentIpAddress;
                objParent.lblWifiSubnet.Text = m_WirelessAdapter.CurrentSubnetMask;
                objParent.lblWifiMac.Text = BitConverter.ToString(m_WirelessAdapter.MacAddress).Replace("-", ":");
                objParent.lblWifiDhcp.Text = m_WirelessAdapter.DhcpEnabled ? "Yes" : "No";
                objParent.lblWifiGateway.Text = m_WirelessAdapter.DhcpServer;
                objParent.lblWifiConnected.Text = m_WirelessAdapter.AssociatedAccessPoint;
            }
            else
            {
                Utility.Log("need wired Network connection");
            }

            if (m_EthernetAdapter != null)
            {
                Utility.Log("need wired Network connection");
            }
            else
            {
                Utility.Log("need wired Network connection");
            }
        }


        /// <summary>
        /// If several adapters match a name, the last one wins. Clearing the collection in finally
        /// only empties the list; the adapters stored in the fields stay referenced.
        /// </summary>
        private void GetAdpaters()
        {
            OpenNETCF.Net.AdapterCollection adapters = null;

            try
            {
                adapters = OpenNETCF.Net.Networking.GetAdapters();
                foreach (OpenNETCF.Net.Adapter a in adapters)
                {
                    if (a.Name == ADAPTER_NAME)
                    {
                        m_WirelessAdapter = a;
                    }
                    else if (a.Name == WIRED_ADAPTER_NAME)
                    {
                        m_EthernetAdapter = a;
                    }
                }
            }
            catch (AdapterException ex)
            {
                Utility.Log("Error GetAdpaters " + ex.Message);
            }
            catch (Exception ex)
            {
                Utility.Log("Error GetAdpaters " + ex.Message);
            }
            finally
            {
                if (adapters != null)
                {
                    adapters.Clear();
                }
            }
        }

        /// <summary>
        /// A key press returns the application to the MAIN state, while a click (NetworkInfo_Click)
        /// sets EXIT.
        /// </summary>
        private void NetworkInfo_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.Log("Main_KeyDown");
            Utility.AppState = Utility.APP_STATE.MAIN;
        }

        private void NetworkInfo_LostFocus(object sender, EventArgs e)
        {
            Utility.CloseWindow("Windows CE Networking");
        }

        /// <summary>
        /// Abort followed by Join waits for the check thread to end before the graphics object is
        /// disposed.
        /// </summary>
        private void NetworkInfo_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (m_CheckInternetThread != null)
            {
                m_CheckInternetThread.Abort();
                m_CheckInternetThread.Join();
                m_CheckInternetThread = null;
            }
            if (m_g != null)
            {
                m_g.Dispose();
            }
        }

        private void NetworkInfo_Click(object sender, EventArgs e)
        {
            Utility.AppState = Utility.APP_STATE.EXIT;
        }


    }

    #endregion
}
