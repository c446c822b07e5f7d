// Stand-in for OpenNETCF.WindowsCE.Notification.Notify: clearing a user notification that
// CeSetUserNotificationEx registered. The device stand-in's notifications send nothing
// anywhere, so clearing one succeeds for any handle it gave out (never 0).
namespace OpenNETCF.WindowsCE.Notification
{
    public sealed class Notify
    {
        private Notify() { }

        public static bool ClearUserNotification(int handle)
        {
            return handle != 0;
        }
    }
}
