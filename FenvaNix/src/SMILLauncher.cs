/*
 * Shows SMIL media regions as borderless forms whose per-region timer raises a duration-elapsed or
 * back-button event; video regions also host a player form that starts an external native player
 * on a background thread. SMILVideo builds a SMILVideoPlayer, which turns the region's pixel
 * rectangle into screen percentages and, on StartPlayer, either runs the PXA player or creates the
 * MIPS player process and waits for it to exit. The exit code is mapped to menu, power, back or
 * status actions on the owning Smil through BeginInvoke. Parent.finished, m_bVideoPlaying and
 * exitcode are shared state that the region timer polls to learn when the video is done. A
 * separate form fills a ListView with two fixed sample access points.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using OpenNETCF.Diagnostics;
using System.Timers;

namespace FenvaNix
{
    /// <summary>
    /// Form that lists fixed sample access points in three columns and logs the text of each
    /// selected row when Select is pressed.
    /// </summary>
    public class TableTest : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ListView lvAccessPoints;

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lvAccessPoints = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // lvAccessPoints
            // 
            this.lvAccessPoints.Location = new System.Drawing.Point(130, 47);
            this.lvAccessPoints.Name = "lvAccessPoints";
            this.lvAccessPoints.Size = new System.Drawing.Size(270, 200);
            this.lvAccessPoints.TabIndex = 0;
            this.lvAccessPoints.View = System.Windows.Forms.View.List;
            this.lvAccessPoints.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvAccessPoints_KeyDown);
            // 
            // TableTest
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.Controls.Add(this.lvAccessPoints);
            this.Name = "TableTest";
            this.Text = "TableTest";
            this.Load += new System.EventHandler(this.TableTest_Load);
            this.ResumeLayout(false);

        }
        #endregion

        public TableTest()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
            // Init must run after InitializeComponent, because it adds columns to lvAccessPoints,
            // which is only created there.
            Init();
        }
        void Init()
        {
            CreateHeadersAndFillListView();

        }
        /// <summary>
        /// Columns are added as Name, Security, Signal Strength, so the two subitems each row adds
        /// in PaintListView fill the second and third columns in that order.
        /// </summary>
        private void CreateHeadersAndFillListView()
        {
            ColumnHeader SSID = new ColumnHeader();
            SSID.Text = "Name";
            lvAccessPoints.Columns.Add(SSID);

           ColumnHeader Security = new ColumnHeader();
           Security.Text = "Security";
           lvAccessPoints.Columns.Add(Security);

            ColumnHeader Signal = new ColumnHeader();
            Signal.Text = "Signal Strength";
            lvAccessPoints.Columns.Add(Signal);

            PaintListView("Robin");
        }   
        /// <summary>
        /// This Function fills the list view with sample access points.
        /// </summary>
        private void PaintListView(string root)
        {
            try 
            {   
                // Clearing first means a repeat call replaces the rows instead of appending
                // duplicates.
                this.lvAccessPoints.Items.Clear();
                // BeginUpdate and EndUpdate bracket the additions so the list repaints once rather
                // than once per item.
                this.lvAccessPoints.BeginUpdate();
                //for each accesspoint add our items
                ListViewItem item = new ListViewItem();
                item.Text = "Zoom";
                item.ImageIndex = 1;
                ListViewItem.ListViewSubItem subItem = new ListViewItem.ListViewSubItem();
                subItem.Text = "PSK";
                item.SubItems.Add(subItem);
                subItem = new ListViewItem.ListViewSubItem();
                subItem.Text = "Excellent"; 
                item.SubItems.Add(subItem);
                this.lvAccessPoints.Items.Add(item);
                item = new ListViewItem();
                item.Text = "EVRALIX";
                item.ImageIndex = 1;
                subItem = new ListViewItem.ListViewSubItem();
                subItem.Text = "WPA";
                item.SubItems.Add(subItem);
                subItem = new ListViewItem.ListViewSubItem();
                subItem.Text = "Good";
                item.SubItems.Add(subItem);
                this.lvAccessPoints.Items.Add(item);

                this.lvAccessPoints.EndUpdate();
            } 
            catch (System.Exception err)
            {
                Utility.Log("Error: " + err.Message);                
            }
            // Sitting after the try block, this runs even when filling the rows threw and the
            // error was only logged.
            this.lvAccessPoints.View = View.Details;//calling this updates the headers

        }
        private void TableTest_Load(object sender, EventArgs e)
        {

        }

        private void lvAccessPoints_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.Log("KeyDown");
            // The loop checks every item rather than one index, so each selected row is logged
            // separately; other keys are only logged as "KeyDown".
            if (e.KeyCode == Keys.Select)
            {
                for (int i = 0; i < this.lvAccessPoints.Items.Count; i++)
                {
                    if (this.lvAccessPoints.Items[i].Selected)
                    {
                        Utility.Log("Accesspoint pressed = " + this.lvAccessPoints.Items[i].Text);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Form that plays one region's video by starting a native player and reporting its outcome
    /// back to the owning Smil through shared flags.
    /// </summary>
    public class SMILVideoPlayer : Form
    {
        #region "Windows Form Designer generated code"
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region "Dispose"
        private System.ComponentModel.IContainer components;
        #endregion
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SMILVideoPlayer
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimizeBox = false;
            this.Name = "SMILVideoPlayer";
            this.Text = "SMILVideoPlayer";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SMILVideoPlayer_KeyDown);
            this.ResumeLayout(false);

        }
        #endregion

        public Smil Parent;
        public SMILBase smilbase;
        /// <summary>
        /// Seconds after a MIPS player launch during which PlayVideo refuses to replace the running
        /// video.
        /// </summary>
        private const int VIDEO_CLOSE_DELAY = 5;
        private bool m_VideoFlag = true;
        /// <summary>
        /// Key names written into the "~"-separated parameter string handed to the MIPS player
        /// process.
        /// </summary>
        private const string VIDEO_RECTANGLE_X_ORIGIN = "videorectanglexorigin";
        private const string VIDEO_RECTANGLE_Y_ORIGIN = "videorectangleyorigin";
        private const string VIDEO_RECTANGLE_WIDTH = "videorectanglewidth";
        private const string VIDEO_RECTANGLE_HEIGHT = "videorectangleheight";
        private const string SET_APP_VOLUME = "setappvolume";
        /// <summary>
        /// Percent strings for the video rectangle; "0", "0", "100", "100" is the full screen, kept
        /// when the PXA path skips CreateVideoWindow.
        /// </summary>
        private string m_VideoRectangleXOrigin = "0";
        private string m_VideoRectangleYOrigin = "0";
        private string m_VideoRectangleWidth = "100";
        private string m_VideoRectangleHeight = "100";
        /// <summary>
        /// Volume setting read in StartPlayer and passed to the MIPS player as the last parameter.
        /// </summary>
        private string setappvolume = "";
        public System.Threading.Mutex mut1 = new System.Threading.Mutex();


        public SMILVideoPlayer(Smil objSmil,SMILRegionOptions options)
        {
            Parent = objSmil;
            smilbase = Parent.smilbase;
            InitializeComponent();
            // Cleared here so FinishedPlaying and SMILVideo's timer treat the video as unfinished
            // until a player thread sets it again.
            Parent.finished = false; 
            if((SignHome.IsPXA()))
            {
                
            }
            else
            {
                CreateVideoWindow (options);
            }
        }
        /// <summary>
        /// Converts the region's pixel rectangle into percentages of the screen size. For example,
        /// width 320 and left 160 on a 640-pixel screen give 50 and 25. A zero screen size yields
        /// Infinity or NaN in float arithmetic rather than an exception.
        /// </summary>
        public void CreateVideoWindow(SMILRegionOptions options)
        {
            int screenWidth = Parent.Myparent.m_ScreenWidth;
            int screenHeight = Parent.Myparent.m_ScreenHeight;
            
            float VideoX = 0;
            float VideoY = 0;
            float VideoHeight = 0;
            float VideoWidth = 0;
            VideoWidth = ((float)options.width / (float)screenWidth) * 100;
            VideoHeight = ((float)options.height / (float)screenHeight) * 100;
            VideoX = ((float)options.left / (float)screenWidth) * 100;
            VideoY = ((float)options.top / (float)screenHeight )* 100;
            // The argument is already a string, so the "00.00" pattern has no effect and the text
            // is exactly float.ToString's output, e.g. "50" or "33.33333".
            m_VideoRectangleWidth = string.Format("{0:00.00}", (VideoWidth.ToString()));
            m_VideoRectangleHeight = string.Format("{0:00.00}", (VideoHeight.ToString()));
            m_VideoRectangleXOrigin = string.Format("{0:00.00}", (VideoX.ToString()));
            m_VideoRectangleYOrigin = string.Format("{0:00.00}", (VideoY.ToString()));
        }

        /// <summary>
        /// Set to launch time plus VIDEO_CLOSE_DELAY; until a launch happens it stays
        /// DateTime.MinValue, so TooSoonToCloseVideoPlayer returns false.
        /// </summary>
        private DateTime m_dtSafeToCloseVideoPlayerTime;
        /// <summary>
        /// Set by PlayVideo when a new file replaces a running video; the MIPS loop reads and
        /// clears it after the process exits.
        /// </summary>
        private bool m_bNewVideoPlayList = false;
        /// <summary>
        /// Starts the player.
        /// </summary>
        /// <param name="file">The file.</param>
        public void StartPlayer(string file)
        {
            setappvolume = XmlSSettings.readSetting("AppSettings","VOLUME_INDEX");
        
                    // PlayVideo and the player threads read filePath rather than a parameter, so
                    // it must be assigned before PlayVideo runs.
                    filePath = file;
        
                   
          
            PlayVideo();
        }
        private string filePath;
        private bool m_StopVideo = false;
        private bool m_Exit = false;

        public bool FinishedPlaying
        {
            get { return Parent.finished; }
        }
        public delegate void InvokeDelegate();
        // Starts the video process with the PXA player (in case of xscale)
        
        private void StartPxaPlayer()
        {
            m_StopVideo = false;
            Parent.m_bVideoPlaying = true;
            SMILProcess.SyncCall(SMILBase.WzdDSIPXAVideoPlayer, filePath);
            
            // For PXA based Video player, reset message is sent into file
            if (System.IO.File.Exists(SMILBase.WzdActivePath + SMILBase.WzdResetFile))
            {
                System.IO.File.Delete(SMILBase.WzdActivePath + SMILBase.WzdResetFile);
                Parent.exitcode = 3;        // Mimic java reset onto application manager
                                                // SignHome checks the exit codes to accordingly reboot the SCD.
            }
            
            Parent.m_bVideoPlaying = false;
            Parent.finished = true;
        }

        private void StartMipsPlayer()
        {
            int ret = 0;
            int ExitCode = 0;

            bool tosleep = true;
            // Keeps checking for an existing player window; while one is found it loops again at
            // once, and only after a check finds none does it wait 200 ms and go on.
            while (tosleep)
            {

                int hwnd = SMILNativeMethods.FindWindow(SMILBase.WzdVideoPlayerClassName, null);
                if (hwnd > 0)
                {
                }
                else
                {
                    Thread.Sleep(200);
                    tosleep = false;
                }
            }

            int Retry = 0;
            m_StopVideo = false;
            Parent.m_bVideoPlaying = true;

            // m_StopVideo is set to true at the top of the body, so the body runs once unless
            // PlayVideo replaced the video meanwhile, which runs it again for the new file.
            while (!m_StopVideo)
            {
                m_StopVideo = true;
                try
                {

                    Retry = 0;
                    string fileName = filePath;
                    ExitCode = 0;
                    if (File.Exists(fileName) == true)
                    {

                        SMILNativeMethods.ProcessInformation pInfo = new SMILNativeMethods.ProcessInformation();
                        // The deadline is set before the launch, so a PlayVideo call in the next
                        // five seconds returns false without touching the running player.
                        m_dtSafeToCloseVideoPlayerTime = CurrentTime.AddSeconds(VIDEO_CLOSE_DELAY);
                        string Seperator = "~";
                        // Example result:
                        // "a.wmv~videorectanglexorigin:25~videorectangleyorigin:0~videorectanglewidth:50~videorectangleheight:100~setappvolume:"
                        // followed by the stored volume string.
                        string paramstr = fileName + Seperator + VIDEO_RECTANGLE_X_ORIGIN + ":" + m_VideoRectangleXOrigin +
                                                Seperator + VIDEO_RECTANGLE_Y_ORIGIN + ":" + m_VideoRectangleYOrigin +
                                                Seperator + VIDEO_RECTANGLE_WIDTH + ":" + m_VideoRectangleWidth +
                                                Seperator + VIDEO_RECTANGLE_HEIGHT + ":" + m_VideoRectangleHeight +
                                                Seperator + SET_APP_VOLUME + ":" + setappvolume;

                        // The executable is looked up under \NAND_Disk\Bin; a nonzero return means
                        // the process was created and pInfo holds its handles.
                        ret = SMILNativeMethods.CreateProcess(SMILBase.WzdBinPath + SMILBase.WzdDSIMIPSVideoPlayer, paramstr, IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, new byte[128], out pInfo);
                        if (ret != 0)
                        {

                            // uint.MaxValue is the infinite timeout, so this thread blocks until
                            // the player process ends.
                            SMILNativeMethods.WaitForSingleObject(pInfo.hProcess.ToInt32(), uint.MaxValue);
                            // The exit code is read while the process handle is still open; both
                            // handles are closed only afterwards.
                            Process.GetExitCodeProcess(pInfo.hProcess.ToInt32(), ref ExitCode);

                            SMILNativeMethods.CloseHandle(pInfo.hThread.ToInt32());
                            SMILNativeMethods.CloseHandle(pInfo.hProcess.ToInt32());
                            // The returned code is not used here; ExitCode itself is what gets
                            // stored in Parent.exitcode after the loop.
                            HandleEventFromMipsPlayer(ExitCode, fileName);
                        }
                    }

                    if (ExitCode != 6)
                    {
                        Retry++;
                    }
                    // When PlayVideo replaced the video during playback, the flag is cleared, the
                    // sleep below is skipped and the loop goes on with the new file.
                    if (m_bNewVideoPlayList == true)
                    {
                        Retry = 0;
                        m_bNewVideoPlayList = false;
                        m_StopVideo = false;
                        SMILBase.Log("Set m_bNewVideoPlayList to " + m_bNewVideoPlayList);
                        continue;
                    }

                    if (!m_StopVideo)
                    {
                        Thread.Sleep(500);
                    }
                }
                catch (Exception ex)
                {
                    SMILBase.Log(ex.ToString());
                    m_StopVideo = true;
                }
            }

            
            // The screen zone is reset to VIDEO_NONE unless m_Exit is set.
            if (!m_Exit)
            {
                RestoreVideoWindowSetttings();
            }
            Parent.m_bVideoPlaying = false;
            Parent.finished = true;
            // Holds the last player exit code, or 0 when the file was missing or the process could
            // not be created.
            Parent.exitcode = ExitCode; //for the player to receive exit code from videoplayer so as to proceed with playing video list.
        }

        /// <summary>
        /// Runs on the player thread, so UI actions are marshalled with BeginInvoke onto Parent's
        /// or smilmedia's thread. Codes not listed are ignored, and the code is returned unchanged.
        /// </summary>
        private int HandleEventFromMipsPlayer(int ExitCode, string VideoPath)
        {
            Utility.Log("Video Exit Code = " + ExitCode);
            switch (ExitCode)
            {
                case SMILBase.VIDEO_SUCCESS: // SUCCESS
                    break;
                case SMILBase.VIDEO_ERROR: //INCORRECT_FORMAT
                    Parent.SetStatusMessage("Failed to play Video");
                    break;
                case SMILBase.MENU_BUTTON: //HOME event
                    Parent.BeginInvoke(new InvokeDelegate(Parent.MenuButton));
                    break;
                case SMILBase.BACK_BUTTON: //Back button pressed
                    // finished and exitcode are set directly so SMILVideo.timer_Tick and
                    // SMILMedia.timer_Tick treat the region as ended by back before the queued
                    // back handler runs.
                    Parent.finished = true;
                    Parent.exitcode = SMILBase.BACK_BUTTON;
                    SMILNativeMethods.CloseWindow(SMILBase.WzdVideoPlayerClassName, null);
                    Parent.smilmedia.BeginInvoke(new InvokeDelegate(Parent.smilmedia.temp_BackButtonEvent));
                    break;
                case SMILBase.POWER_BUTTON: //Support Link
                    Parent.BeginInvoke(new InvokeDelegate(Parent.PowerButton));
                    break;
                case 2: //UNSUPPORTRED FORMAT
                    break;
                case 259: //TIMEOUT IN HW_DECODER
                    break;
            }
            return ExitCode;
        }

        private void RestoreVideoWindowSetttings()
        {
            smilbase.ScreenZone = SMILBase.ScreenZoneType.VIDEO_NONE;
        }
        /// <summary>
        /// There are three outcomes. A missing file returns false. A running player launched less
        /// than five seconds ago also returns false; for example, a launch at 10:00:00 and a call
        /// at 10:00:03. At 10:00:06 the flag is set and the player window is closed instead. With
        /// nothing playing, a new player thread is started.
        /// </summary>
        private bool PlayVideo()
        {
            if (!ValidVideoToPlay(filePath))
            {
                return false;
            }
            if (Parent.m_bVideoPlaying)
            {
                if (TooSoonToCloseVideoPlayer())
                {
                    return false;
                }
                m_bNewVideoPlayList = true;
                SMILNativeMethods.CloseWindow(SMILBase.WzdVideoPlayerClassName, null);
                return true;
            }
            SMILBase.Log("Launching StartMipsPlayer Thread");
            m_StopVideo = true;
            // Closes any leftover player window before launching, so the wait loop at the start of
            // StartMipsPlayer does not find one.
            SMILNativeMethods.CloseWindow(SMILBase.WzdVideoPlayerClassName, null);
            System.Threading.ThreadStart S;
            System.Threading.Thread T ;

            if (SignHome.IsPXA())
            {
                S = new ThreadStart(this.StartPxaPlayer );
                T = new Thread(S);
                // Both player threads run below normal priority, so the UI thread keeps handling
                // keys and timer ticks while a thread blocks on the player.
                T.Priority = ThreadPriority.BelowNormal ;
                T.Name = "StartPxaPlayer";
              }
            else
            {
                S = new ThreadStart(this.StartMipsPlayer );
                T = new Thread(S);
                T.Priority = ThreadPriority.BelowNormal ;
                T.Name = "StartMipsPlayer";
              }
            T.Start();


            return true;
        }

        private SMILBase.ScreenZoneType GetScreenZone()
        {
              // Always VIDEO_RIGHT, whatever the region.
              return SMILBase.ScreenZoneType.VIDEO_RIGHT ;
        }

        /// <summary>
        /// True only between a MIPS launch and VIDEO_CLOSE_DELAY seconds later.
        /// </summary>
        private bool TooSoonToCloseVideoPlayer()
        {
            if (CurrentTime < m_dtSafeToCloseVideoPlayerTime)
            {
                SMILBase.Log("Too Soon to close the video");
                return true;
            }
            return false;
        }

        private DateTime CurrentTime
        {
            get { return DateTime.Now; }
        }

        /// <summary>
        /// Returns false when m_VideoFlag is cleared or the file does not exist.
        /// </summary>
        private bool ValidVideoToPlay(string filePath)
        {
            if (!m_VideoFlag)
            {
                return false;
            }
            if (File.Exists(filePath)) return true;
            else return false;
        }

        /// <summary>
        /// Back, Menu, Escape and F13 set the owner's exitcode to 3, which SMILMedia.timer_Tick and
        /// SMILVideo.timer_Tick treat as a back request on their next tick.
        /// </summary>
        private void SMILVideoPlayer_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                 case Keys.Back:
                 case Keys.Menu:
                 case Keys.Escape:
                 case Keys.F13: //Back
                     Parent.exitcode = SMILBase.BACK_BUTTON;
                    break;
                default:
                       break;
            }
        }

        /// <summary>
        /// Same key mapping as SMILVideoPlayer_KeyDown.
        /// </summary>
        private void button1_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Back: //Back
                case Keys.Menu:
                case Keys.Escape:
                case Keys.F13: //Back
                    Parent.exitcode = SMILBase.BACK_BUTTON;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// All other SMIL extension Media instances must inherit from this class.
    /// </summary>
    public class SMILMedia : Form
    {
        #region "Windows Form Designer generated code"
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region "Dispose"
        private System.ComponentModel.IContainer components;
        #endregion
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SMILMedia
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimizeBox = false;
            this.Name = "SMILMedia";
            this.Text = "SMILMedia";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Pixel rectangle of the region, stored by the constructor but not applied to the form's
        /// own bounds.
        /// </summary>
        public int width, height, top, left;
        /// <summary>
        /// Becomes true when the duration timer fires without a pending back request.
        /// </summary>
        public bool hasExpired = false;
        public bool hitback;
        public System.Windows.Forms.Timer timer;
        /// <summary>
        /// A value of 0 means StartTimer creates no timer, so the region never expires on its own.
        /// </summary>
        private int duration = 0; // time in seconds
        private bool timerStarted = false;
        public Smil Myparent;
        public string filename;

        public event SMILMedia.DurationElapsedDelegate DurationElapsedEvent;
        public event SMILMedia.BackButtonDelegate BackButtonElapsedEvent;

        public SMILMedia(Smil objSmil, SMILRegionOptions options, int width, int height, int top, int left, string url)
        {
            Myparent = objSmil;
            // pbximage is created by its field initializer, so it already exists here; it stays
            // hidden until RenderMedia shows it.
            pbximage.Enabled = true;//Display Image
            pbximage.Visible = false;
            this.Hide();
            this.filename = url;
            this.width = width;
            this.height = height;
            this.top = top;
            this.left = left;

            this.TopMost = false;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Location = new System.Drawing.Point(0, 0);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.Transparent ;
            this.KeyDown += new KeyEventHandler (pbximage_keydown);
        }

        /// <summary>
        /// The timer is disabled before closing so no tick arrives after the form is gone;
        /// StartTimer must already have created it.
        /// </summary>
        public void BackButton(Object sender, System.Windows.Forms.KeyEventArgs e)
        {
            Utility.Log("back Selected.");
            timer.Enabled = false;
            this.Close();
            hitback = true ;
        }

        /// <summary>
        /// A handler must be attached to DurationElapsedEvent before the timer fires, because the
        /// event is invoked without a null check.
        /// </summary>
        public void SignalElapsedEvent()
        {
            hasExpired = true;
            DurationElapsedEvent.Invoke();
        }
        public delegate void BackButtonDelegate();
        public delegate void DurationElapsedDelegate();

        public PictureBox pbximage = new PictureBox();
        /// <summary>
        /// A back request takes precedence: with exitcode 3 it raises BackButtonElapsedEvent and
        /// leaves the timer enabled, so it repeats every interval. Otherwise the timer is stopped
        /// and the elapsed event is raised once.
        /// </summary>
        protected virtual void timer_Tick(Object sender, EventArgs e)
        {
            if(Myparent.exitcode ==SMILBase.BACK_BUTTON)
            {
                BackButtonElapsedEvent.Invoke ();
                return ;
            }
            timer.Enabled = false;
            SignalElapsedEvent();
        }

        /// <summary>
        /// Creates the timer only once per instance; the interval is in milliseconds, so a duration
        /// of 15 gives 15000.
        /// </summary>
        protected void StartTimer()
        {
            if (!(timerStarted) && (duration != 0))
            {
                timer = new System.Windows.Forms.Timer();
                timer.Interval = (1000) * duration;
                timer.Enabled = true;
                timer.Tick += new EventHandler(timer_Tick);
                timerStarted = true;
            }
        }
        /// <summary>
        /// Not used: Back sets Myparent.exitcode, the one timer_Tick checks.
        /// </summary>
        public int exitcode;
        public void Media_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.Back) || (e.KeyCode == Keys.F13))
            {
                Myparent.exitcode = SMILBase.BACK_BUTTON;
            }
        }

        /// <summary>
        /// Filters on the same keys as Media_KeyDown before forwarding, so other keys reach neither
        /// handler.
        /// </summary>
        public void pbximage_keydown(object sender,KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.Back) || (e.KeyCode == Keys.F13))
            {
                Media_KeyDown(sender,e);
            }
        }


        /// <summary>
        /// Subclasses override this and call the base to start the timer and show the image box.
        /// </summary>
        public virtual void RenderMedia()
        {
            StartTimer();
            pbximage.Visible = true;
        }

        public int Duration
        {
            get { return this.duration; }
            set { this.duration = value; }
        }
    }

    public class SMILVideo : SMILMedia
    {
        private const int VIDEO_CLOSE_DELAY = 5;
        private string filePath;
        public SMILRegionOptions opt;
        /// <summary>
        /// This is separate from the base class's duration; Duration sets only the base field that
        /// StartTimer reads.
        /// </summary>
        private int duration;
        public Smil Parent;
        public SMILBase smilbase;
        public string message;
        public SMILVideoPlayer videoPlayer;

        public SMILVideo(Smil objSmil, SMILRegionOptions options): base(objSmil, options, options.width, options.height, options.top, options.left, options.uri)
            {            
            Parent = objSmil;
                opt = options;
                filePath = options.uri;
                // With a missing file the constructor returns before videoPlayer is created,
                // leaving it null.
                if (!File.Exists(filePath)) return;
                // Int32.Parse throws on a non-numeric duration attribute, so construction fails
                // for such a region.
                duration = Int32.Parse(options.duration);

                videoPlayer = new SMILVideoPlayer(objSmil,options);
            videoPlayer.Width = options.width;
            videoPlayer.Height = options.height;
            videoPlayer.Location = new System.Drawing.Point(0, 0);
            videoPlayer.TopLevel = false;
            this.Controls.Add(videoPlayer);
        }
        /// <summary>
        /// With a duration of 0, Duration becomes 1, so the base timer ticks every second and the
        /// override below polls for the end of the video. A nonzero option duration is not copied
        /// into Duration, so the timer length comes from whatever Duration already holds.
        /// </summary>
        public override void RenderMedia()
        {
            if (this.duration == 0)
            {
                this.Duration = 1;
            }
            base.RenderMedia();
            // If showing or starting the player throws (no player when the file is missing), the
            // base tick runs at once and raises the back or elapsed event, ending the region.
            try { videoPlayer.Show(); if (filePath != null) { videoPlayer.StartPlayer(filePath); } }
            catch (Exception) { base.timer_Tick(null, null); }
        }
        /// <summary>
        /// With a duration of 0, ticks do nothing until the player thread sets Parent.finished or a
        /// back request sets exitcode 3; with a nonzero duration every tick passes straight to the
        /// base.
        /// </summary>
        protected override void timer_Tick(Object sender, EventArgs e)
        {
            if (this.duration == 0)
            {
                if (Parent.finished == true)
                {
                    base.timer_Tick(sender, e);
                    return;
                }
                else
                {
                    if (Parent.exitcode == SMILBase.BACK_BUTTON)
                    {
                        base.timer_Tick(sender, e);
                        return;
                    }
                }
            }
            else
            {
                base.timer_Tick(sender, e);
            }
        }

        /// <summary>
        /// The video player is hidden, detached, closed and disposed before the base form.
        /// Exceptions are swallowed, for example when videoPlayer is null because the file was
        /// missing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                this.Controls.Remove(this.pbximage);
                videoPlayer.Hide();
                this.Controls.Remove(videoPlayer);
                videoPlayer.Close();
                videoPlayer.Dispose();
                videoPlayer = null;
            }
            catch { }
            // Forces a garbage collection after the player is released and before the base form is
            // disposed.
            GC.Collect();
            base.Dispose(disposing);
        }
    }
}
