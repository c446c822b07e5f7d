/*
 * The device calls of the monitor: whether FenvaNix runs, closing the dialog boxes that the
 * desktop raises over it, and starting a program without waiting for it.
 */
using System;
using System.Runtime.InteropServices;

namespace ValdeVelMonitor
{
    public class NativeMethods
    {
        private const int WM_CLOSE = 0x0010;

        /// <summary>
        /// FenvaNix's windows: the splash while it starts, then the home form, which lives, shown or
        /// hidden, until the program ends.
        /// </summary>
        private const string ValdeVelSplashTitle = "Waitform1";
        private const string ValdeVelHomeTitle = "SignHome";

        /// <summary>
        /// Captions of the desktop's dialog boxes, as in FenvaNix's Utility.
        /// </summary>
        private static readonly string[] DesktopDialogTitles = { "Windows CE Networking", "AR6K_SD1" };

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern int FindWindow(string strClassName, string strWindowName);

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern int SendMessage(int hWnd, int Msg, int wParam, int lParam);

        public static bool IsValdeVelRunning()
        {
            return FindWindow(null, ValdeVelHomeTitle) > 0 || FindWindow(null, ValdeVelSplashTitle) > 0;
        }

        public static void CloseDesktopDialogBoxes()
        {
            foreach (string strCaption in DesktopDialogTitles)
            {
                int hWnd = FindWindow(null, strCaption);
                if (hWnd > 0)
                    SendMessage(hWnd, WM_CLOSE, 0, 0);
            }
        }
    }

    public class ValdeVelProcess
    {
        private struct ProcessInformation
        {
            public IntPtr hProcess;
            public IntPtr hThread;
            public int dwProcessId;
            public int dwThreadId;
        }

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern int CreateProcess(string pszImageName, string pszCmdLine,
            IntPtr psaProcess, IntPtr psaThread, int fInheritHandles, int fdwCreate,
            IntPtr pvEnvironment, IntPtr pszCurDir, byte[] psiStartInfo,
            out ProcessInformation pProcInfo);

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// Starts the program and lets it run on: both handles are closed at once. False when it
        /// could not be started.
        /// </summary>
        public static bool AsyncCall(string executable, string arguments)
        {
            ProcessInformation processInfo;
            if (CreateProcess(executable, arguments, IntPtr.Zero, IntPtr.Zero, 0, 0,
                    IntPtr.Zero, IntPtr.Zero, null, out processInfo) == 0)
                return false;
            CloseHandle(processInfo.hThread);
            CloseHandle(processInfo.hProcess);
            return true;
        }
    }
}
