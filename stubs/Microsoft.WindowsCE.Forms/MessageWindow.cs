/*
 * Stands for Microsoft.WindowsCE.Forms.MessageWindow, the hidden window that receives window
 * messages. Here it is a message window of the device stand-in (libdevice.so): what any process
 * sends to its Hwnd or broadcasts to HWND_BROADCAST comes to WndProc on the thread that created
 * it, through a hidden control's BeginInvoke.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public class MessageWindow : IDisposable
    {
        [DllImport("coredll.dll")]
        private static extern int MsgWndCreate();

        [DllImport("coredll.dll")]
        private static extern int MsgWndReceive(int hWnd, out int msg, out int wParam, out int lParam, int timeout);

        [DllImport("coredll.dll")]
        private static extern void MsgWndDestroy(int hWnd);

        private Control m_Invoker = new Control();
        private IntPtr m_Hwnd;
        private string m_Text = String.Empty;

        public MessageWindow()
        {
            // Creating the handle here binds the control to this thread's message loop.
            IntPtr h = m_Invoker.Handle;
            m_Hwnd = (IntPtr)MsgWndCreate();
            if (m_Hwnd != IntPtr.Zero)
            {
                Thread receiver = new Thread(Receive);
                receiver.IsBackground = true;
                receiver.Start();
            }
        }

        public IntPtr Hwnd
        {
            get { return m_Hwnd; }
        }

        public string Text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }

        protected virtual void WndProc(ref Message m)
        {
        }

        private void Receive()
        {
            int msg, wParam, lParam, got;
            // Waits in short steps, so that the runtime can end this thread when the program exits.
            while ((got = MsgWndReceive(m_Hwnd.ToInt32(), out msg, out wParam, out lParam, 500)) != 0)
            {
                if (got < 0)
                    continue;
                Message m = Message.Create(m_Hwnd, msg, (IntPtr)wParam, (IntPtr)lParam);
                try
                {
                    m_Invoker.BeginInvoke((MethodInvoker)delegate { WndProc(ref m); });
                }
                catch (InvalidOperationException)
                {
                    // The window was disposed while the message was on its way.
                }
            }
        }

        public void Dispose()
        {
            if (m_Hwnd != IntPtr.Zero)
                MsgWndDestroy(m_Hwnd.ToInt32());
            m_Invoker.Dispose();
        }
    }
}
