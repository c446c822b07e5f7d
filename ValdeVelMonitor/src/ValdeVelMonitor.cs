/*
 * Keeps the signing application alive. A 30-second timer checks whether it is running. When it has
 * stopped and auto-launch is on, the timer relaunches it from the bin folder and appends a
 * timestamped restart count to a log. When it is running, the timer closes desktop dialog boxes
 * and hides the form. A hidden message window passes message IDs in a fixed range to
 * ProcessMessageFromValdeVel, which shows or hides the form or switches auto-launch on or off. The
 * buttons, the timer and those messages all share the restart counter and the auto-launch flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using OpenNETCF.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using Microsoft.WindowsCE.Forms;

namespace ValdeVelMonitor
{
    public class ValdeVelMonitor : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button buttonLaunchValdeVel;
        private System.Windows.Forms.Button buttonStopAutoLaunch;
        private OpenNETCF.Windows.Forms.TextBox2 textBoxRestartCount;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Timer m_Hide_timer;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The trailing backslash matters: the launch path is built by plain concatenation, giving
        /// \NAND_Disk\Bin\FenvaNix.exe.
        /// </summary>
        private const string strBinPath = @"\NAND_Disk\Bin\";
        private const string strLogPath = @"\NAND_Disk\Bin\ACTIVE\ValdeVelMonitor.log";
        private const string WzdMainApp = @"FenvaNix.exe";

        // NMD additions
        private const string strBinPathNMD = @"\NAND_Disk\Bin\";
        private const string WzdMainAppNMD = "NetWorkMediaDevice2.exe";

        /// <summary>
        /// MsgWnd forwards only WParam values from ID_VALDEVEL_RUNNING to ID_VALDEVEL_MONITOR_LAST
        /// inclusive, so any new ID must stay within 40050–40099. ID_VALDEVEL_RUNNING is forwarded
        /// but matches no branch, so it is ignored.
        /// </summary>
        public int ID_VALDEVEL_RUNNING = 40050;
        public int ID_VALDEVEL_MONITOR_HIDE = 40051;
        public int ID_VALDEVEL_MONITOR_SHOW = 40052;
        public int ID_VALDEVEL_MONITOR_STOP_AUTO_LAUNCH = 40053;
        public int ID_VALDEVEL_MONITOR_START_AUTO_LAUNCH = 40054;
        public int ID_VALDEVEL_MONITOR_REBOOT = 40055;
        public int ID_VALDEVEL_MONITOR_LAST = 40099;

        /// <summary>
        /// When false, a tick that finds the application stopped shows the form instead of
        /// relaunching.
        /// </summary>
        bool bAutoLaunch = true;
        /// <summary>
        /// Counts both manual and automatic launches, but only automatic ones are written to the
        /// log.
        /// </summary>
        private int m_RestartCount;
        private System.Windows.Forms.Timer m_timer = new System.Windows.Forms.Timer();
        ValdeVelMonitor.MsgWnd m_messageWindow;

        public ValdeVelMonitor()
        {

            InitializeComponent();
            m_messageWindow = new MsgWnd(this);
            m_timer.Enabled = true;
            m_timer.Tick += new EventHandler(m_timer_Tick);
            // 30000 ms gives one check every 30 seconds.
            m_timer.Interval = 30000;
            this.Hide();

        }

        #region - NMD additions -
        private void Reboot()
        {
        }
        #endregion

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null ) 
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void SaveRestartCount() {
            try {
                // Opens in append mode, so each restart adds one line of date and count. Any
                // failure, such as a missing folder or a locked file, is swallowed so logging
                // never stops the monitor.
                using( StreamWriter sw = new StreamWriter(strLogPath, true) ) {
                    sw.WriteLine(DateTime.Now + " " + m_RestartCount.ToString());
                    sw.Close();
                }
            } catch {
            }
        }

        /// <summary>
        /// IDs that match no branch do nothing.
        /// </summary>
        public void ProcessMessageFromValdeVel(int MessageId)
        {
            if (MessageId == ID_VALDEVEL_MONITOR_HIDE)
                this.Hide();
            else if (MessageId == ID_VALDEVEL_MONITOR_SHOW)
                this.Show();
            else if (MessageId == ID_VALDEVEL_MONITOR_STOP_AUTO_LAUNCH)
                bAutoLaunch = false;
            else if (MessageId == ID_VALDEVEL_MONITOR_START_AUTO_LAUNCH)
                bAutoLaunch = true;
            else if (MessageId == ID_VALDEVEL_MONITOR_REBOOT)
                Reboot();
        }

        private void buttonLaunchValdeVel_Click(object sender, System.EventArgs e)
        {
            // A manual launch raises the displayed count but calls no SaveRestartCount.
            m_RestartCount++;
            string strPath = strBinPath + WzdMainApp;

            // Starts the application with the root folder as its second argument, the same as the
            // automatic relaunch.
            ValdeVelProcess.AsyncCall(strPath, @"\");
            textBoxRestartCount.Text = m_RestartCount.ToString();
        }

        private void m_timer_Tick(object sender, EventArgs e)
        {
            if (!NativeMethods.IsValdeVelRunning())
            {
                if (bAutoLaunch)
                {
                    m_RestartCount++;
                    textBoxRestartCount.Text = m_RestartCount.ToString();
                    // The count is raised before logging, so the first automatic restart writes 1.
                    SaveRestartCount();
                    string strPath = strBinPath + WzdMainApp;
                    ValdeVelProcess.AsyncCall(strPath, @"\");
                }
                else
                {
                    // With auto-launch off, showing the form lets the user launch the application
                    // by hand.
                    this.Show();
                }
            }
            else
            {
                // Dialog boxes are closed only on ticks where the application is running.
                NativeMethods.CloseDesktopDialogBoxes();
                this.Hide();
            }
        }

        private void ValdeVelMonitor_Load(object sender, System.EventArgs e)
        {
            if (m_messageWindow != null)
            {
                m_messageWindow.Dispose();
            }
            m_messageWindow = new MsgWnd(this);
            this.Hide();
        }

        private void buttonStopAutoLaunch_Click(object sender, System.EventArgs e)
        {
            bAutoLaunch = false;
        }

        /// <summary>
        /// Disposing the timer stops further ticks from relaunching the application after the form
        /// closes.
        /// </summary>
        private void ValdeVelMonitor_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (m_timer != null)
            {
                m_timer.Dispose();
            }
            if (m_messageWindow != null)
            {
                m_messageWindow.Dispose();
            }
        }

        private void buttonClose_Click(object sender, System.EventArgs e) {
            this.Close();
        }

        /// <summary>
        /// Wired to the form and both left buttons, so any key press there closes the monitor.
        /// </summary>
        private void ValdeVelMonitor_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
            this.Close();
        }

        /// <summary>
        /// m_Hide_timer is enabled with its default interval; its first tick hides the form and
        /// disables itself, so it fires only once.
        /// </summary>
        private void m_Hide_timer_Tick(object sender, EventArgs e)
        {
            this.Hide();
            m_Hide_timer.Enabled = false;
        }

        #region - ValdeVelMonitorForm -
        private void InitializeComponent() {
            this.buttonLaunchValdeVel = new System.Windows.Forms.Button();
            this.buttonStopAutoLaunch = new System.Windows.Forms.Button();
            this.textBoxRestartCount = new OpenNETCF.Windows.Forms.TextBox2();
            this.buttonClose = new System.Windows.Forms.Button();
            this.m_Hide_timer = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            // 
            // buttonLaunchValdeVel
            // 
            this.buttonLaunchValdeVel.Location = new System.Drawing.Point(3, 3);
            this.buttonLaunchValdeVel.Name = "buttonLaunchValdeVel";
            this.buttonLaunchValdeVel.Size = new System.Drawing.Size(132, 20);
            this.buttonLaunchValdeVel.TabIndex = 0;
            this.buttonLaunchValdeVel.Text = "Launch SignPack";
            this.buttonLaunchValdeVel.Click += new System.EventHandler(this.buttonLaunchValdeVel_Click);
            this.buttonLaunchValdeVel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ValdeVelMonitor_KeyDown);
            // 
            // buttonStopAutoLaunch
            // 
            this.buttonStopAutoLaunch.Location = new System.Drawing.Point(3, 30);
            this.buttonStopAutoLaunch.Name = "buttonStopAutoLaunch";
            this.buttonStopAutoLaunch.Size = new System.Drawing.Size(132, 20);
            this.buttonStopAutoLaunch.TabIndex = 1;
            this.buttonStopAutoLaunch.Text = "Stop Auto Launch";
            this.buttonStopAutoLaunch.Click += new System.EventHandler(this.buttonStopAutoLaunch_Click);
            this.buttonStopAutoLaunch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ValdeVelMonitor_KeyDown);
            // 
            // textBoxRestartCount
            // 
            this.textBoxRestartCount.CharacterCasing = OpenNETCF.Windows.Forms.CharacterCasing.Normal;
            this.textBoxRestartCount.Location = new System.Drawing.Point(3, 50);
            this.textBoxRestartCount.Name = "textBoxRestartCount";
            this.textBoxRestartCount.ReadOnly = true;
            this.textBoxRestartCount.Size = new System.Drawing.Size(132, 23);
            this.textBoxRestartCount.TabIndex = 2;
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new System.Drawing.Point(141, 3);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(61, 20);
            this.buttonClose.TabIndex = 3;
            this.buttonClose.Text = "Close";
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // m_Hide_timer
            // 
            this.m_Hide_timer.Enabled = true;
            this.m_Hide_timer.Tick += new System.EventHandler(this.m_Hide_timer_Tick);
            // 
            // ValdeVelMonitor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(245, 76);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.textBoxRestartCount);
            this.Controls.Add(this.buttonStopAutoLaunch);
            this.Controls.Add(this.buttonLaunchValdeVel);
            // The device's system font fits the 20 px buttons; Mono's 8.25 pt default does not, and
            // Mono draws no text on a button that it does not fit.
            this.Font = new System.Drawing.Font("Tahoma", 8F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ValdeVelMonitor";
            this.Text = "ValdeVelMonitor";
            this.Load += new System.EventHandler(this.ValdeVelMonitor_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ValdeVelMonitor_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ValdeVelMonitor_KeyDown);
            this.ResumeLayout(false);
        }
        #endregion

        internal class MsgWnd : MessageWindow{
            private ValdeVelMonitor parent;
            private const int WM_USER = 0x00000400;
            private const int NCF_TEST = WM_USER+1;
            public MsgWnd(ValdeVelMonitor parent)
            {
                this.parent = parent;
                // Gives the message window fixed window text that identifies it.
                Text = "ValdeVelMonitor_MsgWnd";
            }
            protected override void WndProc(ref Microsoft.WindowsCE.Forms.Message m)
            {
                // The message ID travels in WParam; every message, forwarded or not, still reaches
                // base.WndProc.
                if (m.WParam.ToInt32() >= parent.ID_VALDEVEL_RUNNING && m.WParam.ToInt32() <= parent.ID_VALDEVEL_MONITOR_LAST)
                {
                    parent.ProcessMessageFromValdeVel(m.WParam.ToInt32());
                }
                base.WndProc(ref m);
            }
        }

    }   
}
