/*
 * Stands for Microsoft.WindowsCE.Forms.Message, the window message that MessageWindow.WndProc
 * receives.
 */
using System;

namespace Microsoft.WindowsCE.Forms
{
    /// <summary>
    /// Holds a window message's handle, number and two parameters, but lacks the Result property of
    /// the Compact Framework's Message.
    /// </summary>
    public struct Message
    {
        public IntPtr HWnd { get; set; }
        public int Msg { get; set; }
        public IntPtr WParam { get; set; }
        public IntPtr LParam { get; set; }

        public static Message Create(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam)
        {
            Message m = new Message();
            m.HWnd = hWnd;
            m.Msg = msg;
            m.WParam = wparam;
            m.LParam = lparam;
            return m;
        }
    }
}
