/*
 * The device's coredll and wininet calls that the player makes: events, waits, processes, the
 * stream driver control, user notifications and the internet check. Handles are ints, as the
 * callers keep them. SetEvent and ResetEvent are EventModify on the device, as in its headers.
 * SMILNativeMethods is the same set with FindWindow and CloseWindow added for the SMIL player,
 * and Process adds the launch helpers of SMILProcess to System.Diagnostics.Process.
 */
using System;
using System.Runtime.InteropServices;

namespace FenvaNix
{
    public class NativeMethods
    {
        /// <summary>
        /// Wait time that never runs out.
        /// </summary>
        public const uint INFINITE = 0xFFFFFFFF;
        /// <summary>
        /// InternetCheckConnection: make the connection instead of only looking at the cache.
        /// </summary>
        public const int FLAG_ICC_FORCE_CONNECTION = 0x00000001;

        private const int EVENT_RESET = 2;
        private const int EVENT_SET = 3;

        public enum STATUS : uint
        {
            WAIT_OBJECT_0 = 0x00000000,
            WAIT_ABANDONED = 0x00000080
        }

        public enum WAIT_STATUS : uint
        {
            WAIT_TIMEOUT = 0x00000102,
            WAIT_FAILED = 0xFFFFFFFF
        }

        /// <summary>
        /// System events a user notification can be bound to.
        /// </summary>
        public enum NOTIFICATION_EVENT
        {
            NOTIFICATION_EVENT_NONE = 0,
            NOTIFICATION_EVENT_NET_CONNECT = 5,
            NOTIFICATION_EVENT_NET_DISCONNECT = 6
        }

        /// <summary>
        /// Kind of notification trigger.
        /// </summary>
        public enum CNT_TYPE
        {
            CNT_EVENT = 1,
            CNT_TIME,
            CNT_PERIOD,
            CNT_CLASSICTIME
        }

        public struct ProcessInformation
        {
            public IntPtr hProcess;
            public IntPtr hThread;
            public int dwProcessId;
            public int dwThreadId;
        }

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern int CreateEvent(int lpEventAttributes, bool bManualReset, bool bInitialState, string lpName);

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern bool EventModify(int hEvent, int func);

        public static bool SetEvent(int hEvent)
        {
            return EventModify(hEvent, EVENT_SET);
        }

        public static bool ResetEvent(int hEvent)
        {
            return EventModify(hEvent, EVENT_RESET);
        }

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern uint WaitForSingleObject(int hHandle, uint dwMilliseconds);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool CloseHandle(int hObject);

        /// <summary>
        /// Non-zero when the program was started.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        public static extern int CreateProcess(string pszImageName, string pszCmdLine,
            IntPtr psaProcess, IntPtr psaThread, int fInheritHandles, int fdwCreate,
            IntPtr pvEnvironment, IntPtr pszCurDir, byte[] psiStartInfo,
            out ProcessInformation pProcInfo);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool DeviceIoControl(IntPtr hDevice, uint dwIoControlCode,
            byte[] lpInBuffer, int nInBufferSize, byte[] lpOutBuffer, int nOutBufferSize,
            ref uint lpBytesReturned, IntPtr lpOverlapped);

        /// <summary>
        /// The user notification (third argument) may be null when the trigger names an event.
        /// Returns the notification handle, 0 on failure.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        public static extern int CeSetUserNotificationEx(IntPtr hNotification,
            CE_NOTIFICATION_TRIGGER pcnt, byte[] pceun);

        [DllImport("wininet.dll", SetLastError = true)]
        public static extern bool InternetCheckConnection(string lpszUrl, int dwFlags, int dwReserved);
    }

    /// <summary>
    /// What starts a user notification: for CNT_EVENT the system event, and in pAppName the
    /// program or named event to signal.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class CE_NOTIFICATION_TRIGGER
    {
        public uint Size;
        public NativeMethods.CNT_TYPE Type;
        public NativeMethods.NOTIFICATION_EVENT Event;
        public string pAppName;
        public string pArgs;
        public SYSTEMTIME StartTime;
        public SYSTEMTIME EndTime;

        [StructLayout(LayoutKind.Sequential)]
        public struct SYSTEMTIME
        {
            public short wYear;
            public short wMonth;
            public short wDayOfWeek;
            public short wDay;
            public short wHour;
            public short wMinute;
            public short wSecond;
            public short wMilliseconds;
        }
    }

    /// <summary>
    /// The SMIL player's native calls: NativeMethods' with the window calls it needs.
    /// </summary>
    public class SMILNativeMethods : NativeMethods
    {
        [DllImport("coredll.dll", SetLastError = true)]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        public static void CloseWindow(string strClassName, string strCaption)
        {
            Utility.CloseWindow(strClassName, strCaption);
        }
    }

    /// <summary>
    /// System.Diagnostics.Process with the device launch helpers of SMILProcess, so the short
    /// name serves both.
    /// </summary>
    public class Process : System.Diagnostics.Process
    {
        public static bool AsyncCall(String executable, String arguments)
        {
            return SMILProcess.AsyncCall(executable, arguments);
        }

        public static bool GetExitCodeProcess(int handle, ref int ExitCode)
        {
            return SMILProcess.GetExitCodeProcess(handle, ref ExitCode);
        }
    }
}
