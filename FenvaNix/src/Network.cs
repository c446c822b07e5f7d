/*
 * Keeps a Windows CE device on the configured Wi-Fi network and reports connect and disconnect
 * changes. NetworkStatusNotify registers CE user notifications that signal two named events, and a
 * thread watches each one. On a signal it updates the SignHome flag and then stops or starts
 * reconnection through NetworkManager. NetworkManager runs one reconnect thread that waits on the
 * manual-reset event CONNECT_EVENT. While that event stays signaled, the thread retries the SSID,
 * mode and key from the settings about every ten seconds. Both classes open the events by the same
 * names, so they share one kernel object each.
 */
using System;
using System.Collections.Generic;
using OpenNETCF.WindowsCE.Notification;
using OpenNETCF.Diagnostics;
using OpenNETCF.Net;
using OpenNETCF.Net.NetworkInformation;
using OpenNETCF.WindowsCE;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;

namespace FenvaNix
{
    /// <summary>
    /// Owns the reconnect worker and the AutoConnect helper; NetworkStatusNotify builds it, passing
    /// itself in, and receives the associated access point back through Associated_ap.
    /// </summary>
    public class NetworkManager
    {
        /// <summary>
        /// Back-reference to the owner: read for IsConnected and its system event handles, written
        /// by IsNetworkOK.
        /// </summary>
        public NetworkStatusNotify m_Notify;
        // Set true to exit threads
        private bool m_ExitThread = false;
        private AutoConnect m_AutoConnect;
        private String ADAPTER_NAME = Constants.ADAPTER_NAME;
        private String WIRED_ADAPTER_NAME = Constants.WIRED_ADAPTER_NAME;
        /// <summary>
        /// Handle to the manual-reset CONNECT_EVENT; while it is signaled the reconnect loop keeps
        /// retrying. It is -1 until created.
        /// </summary>
        private int m_ReConnectEvent = -1;
        /// <summary>
        /// Auto-reset event used only as an interruptible ten-second pause; Cleanup signals it to
        /// end the pause early.
        /// </summary>
        private int m_TimeOutEvent = -1;

        /// <summary>
        /// Both events are created before the reconnect thread starts, because the thread waits on
        /// them as soon as it runs.
        /// </summary>
        public NetworkManager(NetworkStatusNotify notify)
        {
            m_Notify = notify;
            m_AutoConnect = new AutoConnect(0);

            // The arguments are security attributes, manual reset (true here), initial state and
            // name. A manual-reset event stays signaled after a wait returns, which lets ReConnect
            // keep looping until Stop resets it.
            m_ReConnectEvent = NativeMethods.CreateEvent(0,
                true,              
                false,       
                "CONNECT_EVENT");

            m_TimeOutEvent = NativeMethods.CreateEvent(0,
                false,             
                false,       
                "TIMEOUT_EVENT");

            // When built from the NetworkStatusNotify constructor, SetNotify has not yet run, so
            // IsConnected is still false here and a first attempt is queued.
            if (!notify.IsConnected)
            {
                // Set event
                NativeMethods.SetEvent(m_ReConnectEvent);
            }
            
            StartReconnectThread();
        }
    
        /// <summary>
        /// Resetting the manual-reset event makes ReConnect block at its next wait; an attempt
        /// already under way still finishes.
        /// </summary>
        public void Stop()
        {
            // Set reconnect evrnt to false
            NativeMethods.ResetEvent(m_ReConnectEvent);
        }
    
        /// <summary>
        /// Signals the event, so ReConnect wakes and retries on every pass until it sees a
        /// connection or Stop is called.
        /// </summary>
        public void Start()
        {
                // Set reconnect event to reconnet wifi 
                NativeMethods.SetEvent(m_ReConnectEvent);
        }
    
        /// <summary>
        /// Asks AutoConnect whether the network is up and, as a side effect, copies the associated
        /// access point into the owner's Associated_ap.
        /// </summary>
        public bool IsNetworkOK()
        {
            bool network_setup = m_AutoConnect.IsNetworkOK();

            m_Notify.Associated_ap = m_AutoConnect.m_associated_ap;

            return network_setup;
        }

        /// <summary>
        /// Called from NetworkStatusNotify.Dispose after that object's exit flag is set. It signals
        /// every event so each blocked thread wakes, sees its flag and exits. The reconnect thread
        /// closes its own two handles on the way out.
        /// </summary>
        public void Cleanup()
        {
            m_ExitThread = true;

            // Cleanup reconnect thread
            NativeMethods.SetEvent(m_ReConnectEvent);
            // Signaling the timeout event too ends the ten-second pause if the thread is already
            // past its first wait.
            NativeMethods.SetEvent(m_TimeOutEvent);

            // Cleanup notification event and threads
            if (m_Notify.m_SysDisconnectEvt != -1)
            {
                NativeMethods.SetEvent(m_Notify.m_SysDisconnectEvt);
            }
            if (m_Notify.m_SysConnectEvt != -1)
            {
                NativeMethods.SetEvent(m_Notify.m_SysConnectEvt);
            }
            m_AutoConnect.Dispose();
        }

        public void StartReconnectThread()
        {
            // Not marked as a background thread, so it runs until m_ExitThread is set and the
            // events are signaled.
            Thread thread = new Thread(ReConnect);
            thread.Priority = ThreadPriority.Normal; 
            thread.Start();
        }
        /// <summary>
        /// Blocks until CONNECT_EVENT is signaled, then pauses up to 10 s. If already connected it
        /// resets the event; otherwise it makes one connection attempt. The event is manual-reset,
        /// so after a failed attempt it is still signaled and the next try comes about 10 s later.
        /// </summary>
        private void ReConnect()
        {
            // Kept across passes and passed by ref, so an adapter found on one attempt is handed
            // back to GetAdapter on the next.
            Adapter adapter = null;

            while (!m_ExitThread)
            {
                NativeMethods.WaitForSingleObject(m_ReConnectEvent, NativeMethods.INFINITE);
                Utility.Log("ReConnect event set");

                //Sleep 10 seconds
                uint time_out = 10000; 
                // The timeout event is auto-reset and normally unsignaled, so this acts as a 10 s
                // sleep that Cleanup can end early.
                NativeMethods.WaitForSingleObject(m_TimeOutEvent, time_out);
                // Checked after the pause because Cleanup wakes both waits; without it, shutdown
                // would set off one more connection attempt.
                if (m_ExitThread)
                    break;

                if (m_Notify.IsConnected)
                {
                    Utility.Log("Already connected");
                    // Reset so the next pass blocks again instead of spinning on the
                    // still-signaled manual-reset event.
                    NativeMethods.ResetEvent(m_ReConnectEvent);
                    continue;
                }

                StartRouterConnection(ref adapter);

            }
            // Cleanup handles
            NativeMethods.CloseHandle(m_ReConnectEvent);
            NativeMethods.CloseHandle(m_TimeOutEvent);
            Utility.Log("ReConnect thread exit");
        }

        /// <summary>
        /// Each of these three properties rereads the settings on every access, so a changed SSID,
        /// mode or key applies to the next attempt.
        /// </summary>
        private String Ssid
        {
            get
            {
                return XmlSSettings.readSetting("AppSettings", "SSID");
            }
        }
        private String SecurityMode
        {
            get
            {
                return XmlSSettings.readSetting("AppSettings", "SECURITY_MODE");
            }
        }
        private String SecurityKey
        {
            get
            {
                return XmlSSettings.readSetting("AppSettings", "SECURITY_KEY");    
            }
        }

        /// <summary>
        /// Makes one attempt: it finds the adapter, finds the access point matching the configured
        /// SSID, then picks the AutoConnect call by security mode. An empty SSID skips the attempt.
        /// A missing adapter or access point, a failed connect or an exception is only logged, and
        /// ReConnect tries again on its next pass.
        /// </summary>
        private void StartRouterConnection(ref Adapter adapter)
        {
            try
            {
                if (Ssid != null && Ssid.Length > 0)
                {
                    AccessPoint accessPoint = null;
                    bool ret = false;
                    m_AutoConnect.GetAdapter(ref adapter);
                    if (null == adapter)
                    {
                        Utility.Log("Can't find adapter");
                        return;
                    }
                    Utility.Log("Found adapter");

                    // Get AccessPoint
                    m_AutoConnect.GetAccessPoint(ref accessPoint, Ssid, adapter);

                    if (null == accessPoint)
                    {
                        Utility.Log("Can't find accesspoint");
                        return;
                    }
                    Utility.Log("Connecting to " + Ssid);

                    // An empty key takes precedence over the mode, so mode WPA2 with an empty key
                    // still connects with no key. A mode that matches no branch leaves ret false
                    // and logs a failure.
                    if (this.SecurityMode == "UNSECURE" || this.SecurityKey.Length == 0)
                    {
                        // Connect AccessPoint
                        ret = m_AutoConnect.SetWirelessWithNoKey(accessPoint, adapter);
                    }

                    else if (this.SecurityMode == "WEP")
                    {
                        ret = m_AutoConnect.SetWirelessKey(this.SecurityKey, accessPoint, adapter);
                    }

                    else if (this.SecurityMode == "WEPPP64")
                    {
                        ret = m_AutoConnect.SetWirelessKeyHex64(this.SecurityKey, accessPoint, adapter);
                    }

                    else if (this.SecurityMode == "WEPPP128")
                    {
                        ret = m_AutoConnect.SetWirelessKeyHex128(this.SecurityKey, accessPoint, adapter);
                    }

                    else if (this.SecurityMode == "WPAPSK")
                    {
                        ret = m_AutoConnect.SetWirelessKeyWPA(this.SecurityKey, accessPoint, adapter,AuthenticationMode.WPAPSK);
                    }

                    else if (this.SecurityMode == "WPA")
                    {
                        ret = m_AutoConnect.SetWirelessKeyWPA(this.SecurityKey, accessPoint, adapter,AuthenticationMode.WPA);
                    }

                    else if (this.SecurityMode == "WPA2")
                    {
                        ret = m_AutoConnect.SetWirelessKeyWPA2(this.SecurityKey, accessPoint, adapter,AuthenticationMode.WPA2PSK);
                    }

                    else if (this.SecurityMode == "WPAPSKAES")
                    {
                        // WPAPSKAES passes AuthenticationMode.WPAPSK, the same mode as the WPAPSK
                        // branch, but goes through SetWirelessKeyWPAPSKAES.
                        ret = m_AutoConnect.SetWirelessKeyWPAPSKAES(this.SecurityKey, accessPoint, adapter, AuthenticationMode.WPAPSK);
                    }

                    if (ret)
                    {
                        Utility.Log("Connect successfully");
                    }
                    else
                    {
                        Utility.Log("Connect fail");
                    }

                }
            }
            catch (Exception e)
            {
                if (m_AutoConnect == null)
                {
                    Utility.Log("m_AutoConnect is NULL");
                }
                Utility.Log(e.ToString());
            }
        }
    }

    /// <summary>
    /// Tracks connection state from CE network notifications, owns the NetworkManager and passes
    /// each connect or disconnect to the SignHome object.
    /// </summary>
    public class NetworkStatusNotify
    {
        // Exit
        private bool m_ExitThread = false;
        /// <summary>
        /// Each name is used both to create the event and in the trigger path, so the notification
        /// signals exactly this event.
        /// </summary>
        private const String m_EvtDisconnectName = "MyNetDisconnect";
        private const String m_EvtConnectName = "MyNetConnect";

        /// <summary>
        /// Written by the monitor threads and SetNotify; NetworkManager's reconnect thread reads it
        /// through IsConnected.
        /// </summary>
        public bool m_IsConnected;
        public bool m_IsInternetConnected;
        /// <summary>
        /// The monitor thread sets these to -1 after closing them; Dispose polls for that value to
        /// know the thread has exited.
        /// </summary>
        public int m_SysDisconnectEvt = -1;
        public int m_SysConnectEvt = -1;
        /// <summary>
        /// Second handles to the same named events NetworkManager creates; opened in SetNotify and
        /// closed in Dispose.
        /// </summary>
        public int m_ReConnectEvent = -1;
        public int m_TimeOutEvent = -1;

        /// <summary>
        /// Handles returned by CeSetUserNotificationEx; Dispose clears and closes each of them.
        /// </summary>
        private List<int> m_NotifyHandles;
        public NetworkManager m_Network;
        /// <summary>
        /// Filled by NetworkManager.IsNetworkOK with the access point AutoConnect reports.
        /// </summary>
        public string Associated_ap;
        private SignHome m_oSignHome;
        /// <summary>
        /// NetworkManager is created, and its reconnect thread started, before SetNotify tests the
        /// network and registers notifications.
        /// </summary>
        public NetworkStatusNotify(SignHome obj)
        {
            m_oSignHome = obj;
            m_NotifyHandles = new List<int>();
            m_Network = new NetworkManager(this);
            SetNotify();
        }

        public string get_current_AP()
        {
            return Associated_ap;
        }

        // reset current ap to new one.
        public void set_current_AP(string ap_name)
        {
            Associated_ap = ap_name;
        }
      
        // Dispose
        public void Dispose()
        {
            // Cleanup threads
            m_ExitThread = true;

            // Clean up notification event and threads
            if (m_SysDisconnectEvt != -1)
            {
                // m_ExitThread is already set, so the woken monitor thread breaks out, closes this
                // handle and sets the field to -1.
                NativeMethods.SetEvent(m_SysDisconnectEvt);
            }
            if (m_SysConnectEvt != -1)
            {
                NativeMethods.SetEvent(m_SysConnectEvt);
            }

            // Clean up notifications
            foreach (int notificationHandle in m_NotifyHandles)
            {
                // Each trigger is removed before its handle is closed, so the notification system
                // stops signaling the named events.
                Notify.ClearUserNotification(notificationHandle);
                Utility.Log("Clear notification for " + notificationHandle);
                NativeMethods.CloseHandle(notificationHandle);
            }

            // Cleanup signals the same system events again, ends the reconnect thread and disposes
            // AutoConnect.
            m_Network.Cleanup();
            // Closes only this object's handles to CONNECT_EVENT and TIMEOUT_EVENT; the reconnect
            // thread closes its own.
            NativeMethods.CloseHandle(m_ReConnectEvent);
            NativeMethods.CloseHandle(m_TimeOutEvent);

            // Clean up wifi threads and event handles
            for (int i = 0; (i < 5) && (-1 != m_SysDisconnectEvt); ++i)
            {
                // Polls up to five times, one second apart, for each monitor thread to reset its
                // handle to -1. Dispose therefore waits at most about ten seconds, then returns
                // even if a thread is still running.
                Utility.Log("Waiting for disconnect to exit");
                Thread.Sleep(1000);
            }
            for (int i = 0; (i < 5) && (-1 != m_SysConnectEvt); ++i)
            {
                Utility.Log("Waiting for connect to exit");
                Thread.Sleep(1000);
            }
        }

        public bool IsConnected
        {
            get { return m_IsConnected; }
            set { m_IsConnected = value; }
        }

        public bool IsInternetConnected
        {
            get { return m_IsInternetConnected; }
            set { m_IsInternetConnected = value; }
        }
        /// <summary>
        /// Records the initial connection and internet state, registers both CE notifications with
        /// a monitor thread each, then opens the shared reconnect events. A notification that fails
        /// to register gets no thread.
        /// </summary>
        private void SetNotify()
        {
            // Test if is connected
            m_IsConnected = m_Network.IsNetworkOK();
            // m_Network.m_Notify is this object, so set_current_AP below stores the value
            // IsNetworkOK has already written.
            if (m_IsConnected)
            {
                // set current ap
                set_current_AP(m_Network.m_Notify.Associated_ap);

                // Test if internet is accessible
                m_IsInternetConnected = TestInternetConnection();
            }

            // Setup Disconnect
            if (SetNotify(NativeMethods.NOTIFICATION_EVENT.NOTIFICATION_EVENT_NET_DISCONNECT, m_EvtDisconnectName))
            {
                // Start thread to monitor network disconnects
                Thread thread = new Thread(ProcessDisconnect);
                thread.Priority = ThreadPriority.BelowNormal;
                thread.Start();
            }
            // Setup Connect
            if (SetNotify(NativeMethods.NOTIFICATION_EVENT.NOTIFICATION_EVENT_NET_CONNECT, m_EvtConnectName))
            {
                // Start thread to monitor network connects
                Thread thread = new Thread(ProcessConnect);
                thread.Priority = ThreadPriority.BelowNormal;
                thread.Start();
            }

            // Opens the events NetworkManager already created; setting CONNECT_EVENT here queues a
            // reconnect when the initial test failed.
            m_ReConnectEvent = NativeMethods.CreateEvent(0,
                true,              
                false,       
                "CONNECT_EVENT");

            m_TimeOutEvent = NativeMethods.CreateEvent(0,
                false,             
                false,       
                "TIMEOUT_EVENT");

            if (!m_IsConnected)
            {
                // Set event
                NativeMethods.SetEvent(m_ReConnectEvent);
            }
        }

        /// <summary>
        /// Creates an auto-reset named event for the given kind, then registers a CE event trigger
        /// that signals it. Returns false for an unknown kind or when CreateEvent or
        /// CeSetUserNotificationEx returns 0.
        /// </summary>
        private bool SetNotify(NativeMethods.NOTIFICATION_EVENT evt, String  evtName)
        {
            if (evt == NativeMethods.NOTIFICATION_EVENT.NOTIFICATION_EVENT_NET_DISCONNECT)
            {
                m_SysDisconnectEvt = NativeMethods.CreateEvent(0, false, false, evtName);
                if (0 == m_SysDisconnectEvt)
                {
                    Utility.Log("Unable to create disconnect event");
                    return false;
                }
            }
            else if (evt == NativeMethods.NOTIFICATION_EVENT.NOTIFICATION_EVENT_NET_CONNECT)
            {
                m_SysConnectEvt = NativeMethods.CreateEvent(0, false, false, evtName);
                if (0 == m_SysConnectEvt)
                {
                    Utility.Log("Unable to create connect event");
                    return false;
                }
            }
            else
            {
                Utility.Log("Unknown notification");
                return false;
            }


            // Create notification structure
            CE_NOTIFICATION_TRIGGER pcent = new CE_NOTIFICATION_TRIGGER();
            // The structure's Size must hold its marshaled size before it is passed to the native
            // call.
            pcent.Size = (uint)System.Runtime.InteropServices.Marshal.SizeOf(pcent);
            pcent.Type = NativeMethods.CNT_TYPE.CNT_EVENT;
            pcent.Event = evt;
            // The NamedEvents path makes the CE notification system signal the named event instead
            // of launching an application.
            pcent.pAppName = @"\\.\Notifications\NamedEvents\" + evtName;
            pcent.pArgs = "";

            int notificationHandle = NativeMethods.CeSetUserNotificationEx(IntPtr.Zero, pcent, null);
            if (0 == notificationHandle)
            {
                Utility.Log("Unable to set notification " + evtName);
                return false;
            }

            Utility.Log("Notification set for " + evtName);

            // Update notification handles vector
            m_NotifyHandles.Add(notificationHandle);
            return true;
        }
        // Wait on disconnect event
        private void ProcessDisconnect()
        {
            // Runs on its own thread for the object's lifetime and calls
            // DisplayConnectionStatus(false) each time the event is signaled.
            while (!m_ExitThread)
            {
                uint wait = NativeMethods.WaitForSingleObject(m_SysDisconnectEvt, NativeMethods.INFINITE);
                // Dispose and Cleanup signal this event only to wake the thread, so the flag is
                // checked before the wake-up is treated as a disconnect.
                if (m_ExitThread)
                    break;

                switch (wait)
                {
                    case (uint)NativeMethods.STATUS.WAIT_OBJECT_0:
                        // Event signaled
                        DisplayConnectionStatus(false);
                        break;
                    case (uint)NativeMethods.WAIT_STATUS.WAIT_TIMEOUT:
                        // Time out
                        Utility.Log("ProcessDisconnect Time out");
                        break;
                    case (uint)NativeMethods.STATUS.WAIT_ABANDONED:
                        // Abandonded
                        Utility.Log("ProcessDisconnect Wait abandoned");
                        break;
                    case (uint)NativeMethods.WAIT_STATUS.WAIT_FAILED:
                        // Wait failed
                        Utility.Log("ProcessDisconnect Wait failed");
                        break;
                }
            }

            // Cleanup event handle
            NativeMethods.CloseHandle(m_SysDisconnectEvt);
            // -1 tells Dispose's polling loop and Cleanup that the handle is gone.
            m_SysDisconnectEvt = -1;
            Utility.Log("Disconnect thread exit");
        }

        // Wait on connect event
        private void ProcessConnect()
        {
            // Mirrors ProcessDisconnect for connect notifications and reports true.
            while (!m_ExitThread)
            {
                uint wait = NativeMethods.WaitForSingleObject(m_SysConnectEvt, NativeMethods.INFINITE);
                if (m_ExitThread)
                    break;

                switch (wait)
                {
                    case (uint)NativeMethods.STATUS.WAIT_OBJECT_0:
                        // Event signaled
                        DisplayConnectionStatus(true);
                        break;
                    case (uint)NativeMethods.WAIT_STATUS.WAIT_TIMEOUT:
                        // Time out
                        Utility.Log("ProcessConnect Time out");
                        break;
                    case (uint)NativeMethods.STATUS.WAIT_ABANDONED:
                        // Abandonded
                        Utility.Log("ProcessConnect Wait abandoned");
                        break;
                    case (uint)NativeMethods.WAIT_STATUS.WAIT_FAILED:
                        // Wait failed
                        Utility.Log("ProcessConnect Wait failed");
                        break;
                }
            }

            // Cleanup event handle
            NativeMethods.CloseHandle(m_SysConnectEvt);
            // -1 tells Dispose's polling loop and Cleanup that the handle is gone.
            m_SysConnectEvt = -1;
            Utility.Log("Connect thread exit");
        }

        // Display connection status on notify icon
        private void DisplayConnectionStatus(bool bConnect)
        {
            // Runs on a monitor thread. A connect stops reconnection. A disconnect is rechecked
            // with IsNetworkOK, and only a failed check signals the reconnect thread. SignHome
            // receives the raw notification value before that recheck.
            m_oSignHome.InternetConnected = bConnect;
            // Test if connected
            Utility.Log(bConnect ? "Connected!" : "Not connected!");
            m_IsConnected = bConnect;
            if (bConnect)
            {
                // connected.  Calm your reconnect 
                m_Network.Stop();
            }
            else
            {
                // If the recheck passes, IsConnected is set back to true and reconnection stays
                // stopped.
                if (m_Network.IsNetworkOK())
                {
                    Utility.Log("Verify that it is connected!");
                    // Actually Connected!
                    m_IsConnected = true;
                    m_Network.Stop();
                }

                else
                {
                    // Not connected.  Start thread to reconnect
                    m_Network.Start();
                }
            }
        }
        /// <summary>
        /// Runs a fresh test on every read, unlike the stored m_IsInternetConnected.
        /// </summary>
        public bool InternetConnected 
        {
            get { return TestInternetConnection(); }
        }
        public bool TestInternetConnection()
        {
            return Utility.TestInternetConnection();
        }
        /// <summary>
        /// Calls WinINet InternetCheckConnection with the force-connection flag against a fixed
        /// URL, then logs and returns the result.
        /// </summary>
        public bool TestInternetConnection_old()
        {
            string sContent = "http://www.status-check.example";

            bool blConnected = NativeMethods.InternetCheckConnection(sContent, NativeMethods.FLAG_ICC_FORCE_CONNECTION, 0);

            if (blConnected)
            {
                Utility.Log("TestInternetConnection successful");
                return true;
            }
            Utility.Log("TestInternetConnection fails");
            return false;
        }
    }
}
