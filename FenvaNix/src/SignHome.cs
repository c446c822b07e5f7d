/*
 * Runs the main menu of a Windows CE signage frame. It shows three icons (Settings, Play, WiFi) as
 * a carousel: Left and Right rotate it, and Return, Pause or Select opens the highlighted item,
 * which hides this form and shows another one. Load prepares folders, reads the saved AppSettings
 * through XmlSSettings, and applies volume, brightness and orientation. It then resumes the
 * activity saved under LAST_STATE. A one-minute power timer compares the clock with the stored
 * sleep and wake times and moves CurrentPowerState through a scheduler and power-button state
 * machine, saving each state. A nested MessageWindow turns device-change messages into
 * DeviceNotification events, and status messages appear as modal dialogs on their own thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Microsoft.WindowsCE.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using OpenNETCF.WindowsCE;
using System.Xml.Serialization;
using System.Threading;
using OpenNETCF.Win32;
using OpenNETCF.Threading;
using OpenNETCF.IO;
using OpenNETCF.Net;
using PictureBox2 = OpenNETCF.Windows.Forms.PictureBox2;

namespace FenvaNix
{
    /// <summary>
    /// Summary description for SignHome.
    /// </summary>
    public class SignHome : Form
    {
        #region Data and Types
		/// <summary>
		/// Milliseconds in a second
		/// </summary>
		private const int sec = 1000;
		/// <summary>
		/// Minutes in a milliseconds
		/// </summary>
		private const int min = 60000;

		/// <summary>
		/// Identity of USB device
		/// </summary>
		private const int USB_INDEX = 4;

		/// <summary>
		/// Identity of SD storage cards
		/// </summary>
		private const int SD_INDEX = 5;

        /// <summary>
        /// The three icon boxes created by the designer. redesign_picboxes copies them into
        /// pictureBoxes in left-to-right order and sets their positions from the real screen size.
        /// </summary>
        private PictureBox2 pictureBox21;
        private PictureBox2 pictureBox22;
        private PictureBox2 pictureBox23;
        private Label lblHome;
        private Label label1;
        /// <summary>
        /// InitializeComponent starts this timer enabled with a DETECT_DELAY (5000 ms) interval.
        /// Each tick acts on m_LaunchType, and a tick that launches something disables the timer
        /// first, so one scheduled launch happens once.
        /// </summary>
        public System.Windows.Forms.Timer m_LaunchTimer;
        private Label labelPartner;
        private Label labelVersion;
        private IContainer components;
        /// <summary>
        /// Holds the internet and WiFi connected flags and the orientation flag. Load fills them
        /// from NetworkStatusNotify and from the Orientation setting, and
        /// ReadandWriteToSettingsValdeVel saves the orientation back.
        /// </summary>
        private Status m_frameStatus        //contain all status info of the frame (orientation, is internet live, etc)
            = new Status();

        //Picturebox properties
        public readonly int zoom_pixels = 40;

        //Devices event handler
        private MsgWnd msgwnd;

        /// <summary>
        /// device event handler
        /// </summary>
        public event MyDeviceNotificationEventHandler DeviceNotification;

        public event ActivationCompletedEventHandler ActivationCompleted;

        /// <summary>
        /// Determines if there is need of converting of the screen
        /// </summary>
        ScreenMode objScreenMode = new ScreenMode();

        // Screen (displaying the 3 icons and number
        public int distance;
        /// <summary>
        /// With distance, these are filled by reference from ScreenMode.Signhome_portratit in Load
        /// and then handed to icon_locations.
        /// </summary>
        public int mid_point;
        public int icon_width;
        public int icon_height;
        public int n;

        /// <summary>
        /// The name of the activity to resume, such as "SignHome", "SlideShowSignChannel",
        /// "SlideShowRssFeed", "SlideShowDSISignControl" or "SlideShowIntExtMemory". It is kept in
        /// memory and only reaches the LAST_STATE setting when a method writes it there.
        /// </summary>
        public string m_LastState = string.Empty;

        private Logging m_Logging;
        private PowerManage m_PowerManage;
        /// <summary>
        /// The power scheduler timer. Load sets its interval to min (60000 ms) and enables it only
        /// when the PowerStatus setting is "True"; SetPowerTimer can switch it later. Each tick may
        /// call DoPowerManager, and Closing disposes the timer and sets it to null.
        /// </summary>
        System.Windows.Forms.Timer m_timerPower = new System.Windows.Forms.Timer(); 

        //settings menu
        public Form Tutorial;
        public Form SettingsSelectForm;

        //Launcing play
        private Play objPlay;

        //Settings form object
        public SettingsSelectForm objSettingsSelectForm;

        /// <summary>
        /// Index into m_VolStep. Load reads it from VOLUME_INDEX, and MouseDown and Closing save it
        /// back.
        /// </summary>
        public int m_VolIndex;
        
        /// <summary>
        /// The position of the highlighted box among the iNoofIcon boxes. The constructor sets it
        /// to the middle box: with 3 icons, (3 - 1) / 2 = 1.
        /// </summary>
        private int iCurIndex = 1;
        /// <summary>
        /// The iIndex of the item shown in the highlighted box, set by load_picsboxes. Select opens
        /// the submenu with this index.
        /// </summary>
        private int iSubmenuIndex = 1;
        private int iNoofIcon = 3;
        /// <summary>
        /// The number of menu items. It sizes pbinfos and is the modulus used when Left and Right
        /// rotate iItemIndex.
        /// </summary>
        private int iNoofItems = 3;

        private Graphics m_Graphics;
        /// <summary>
        /// The current slideshow form, typed as IForm. The same object is also stored in
        /// BlankSignChan and objBlankSignChan, and Closing disposes it.
        /// </summary>
        private IForm m_oControlSign;

        //BlankSignChannel 
        public Form BlankSignChan;
        public BlankSignChannel objBlankSignChan;

        /// <summary>
        /// Used as the launch timer interval and as the pause between failed connection attempts in
        /// VerifyInternetConnection.
        /// </summary>
        private const int DETECT_DELAY = 5000;                      // Delay between status checks
        /// <summary>
        /// Loaded from the SlideIndex setting and saved by ReadandWriteToSettingsValdeVel.
        /// PlayListIntExtMemory resets only the setting to 0, not this field.
        /// </summary>
        private int m_SlideIndex;

        /// <summary>
        /// Created in Load. IsInternetConnected reads it directly, so that property is usable only
        /// after Load has run.
        /// </summary>
        public NetworkStatusNotify m_NetworkNotify = null;
        
        //Wifi definition
        public WifiForm wifi1;
                        
        //Screen Width And Height
        public int m_ScreenWidth;
        /// <summary>
        /// Together with m_ScreenWidth, refreshed from the primary screen bounds by
        /// AdjustForScreenSize. Layout code reads these values instead of the form's own size.
        /// </summary>
        public int m_ScreenHeight;

        /// <summary>
        /// The status dialog currently open on the ShowStatus thread, or null when there is none.
        /// </summary>
        private StatusForm m_StatusForm = null;
        /// <summary>
        /// Three entries filled by redesign_picboxes. Index i is the i-th box from the left, and
        /// load_picsboxes fills them in that order.
        /// </summary>
        private PictureBox2[] pictureBoxes;
        /// <summary>
        /// Offset into pbinfolist of the item shown in the leftmost box. Left and Right change it
        /// modulo iNoofItems.
        /// </summary>
        private int iItemIndex = 0;
        /// <summary>
        /// When true, Closing neither tells the monitor to stop auto launch nor starts explorer.
        /// </summary>
        private bool bRestart = false;
        private bool bUpdating = false;

        //PictureBox Informations
        private PicboxInfo[] pbinfos;
        /// <summary>
        /// Walked by load_picsboxes, which fetches a fresh enumerator every time it runs.
        /// </summary>
        private IEnumerator pbEnumerator;
        /// <summary>
        /// The same three PicboxInfo items as pbinfos, in the same order. load_picsboxes cycles
        /// through this list and wraps at its end.
        /// </summary>
        private List<PicboxInfo> pbinfolist = new List<PicboxInfo>();

        //Extern MediaPlayer.
        public PlayList m_PlayList;
        public bool play_music=false;
        public Audio playmusic;

        //List Of Extern Memory Item
        public ArrayList m_AudioObjectCollection;
        /// <summary>
        /// FlashInfo items whose Path values PlaySlideshowIntExtMemory turns into playlist entries.
        /// </summary>
        public ArrayList m_SlideshowObjectCollection;

        //Sound Object For Sounding KeyDown
        public Sound m_Sound;
        public int mute_volume_idx;

        /// <summary>
        /// The duration given to every item built by PlaySlideshowIntExtMemory.
        /// </summary>
        public string m_SlideshowDuration = BaseForm.DEFAULT_SLIDESHOW_DURATION;
        
		/// <summary>
		/// An array of strings defining the available volume steps
		/// </summary>
		private string[] m_VolStep = new string[] { "0", "858993459", "1717986918", "-1717986919", "-858993460", "-1" };

        //back light
        [DllImport("LCDController2.dll")]
        public static extern bool SetBrightness(int brightness);

        /// <summary>
        /// Read from BRIGHTNESS_CONTROL and multiplied by brightness_mult_fact before
        /// SetBrightness. With no setting it defaults to brightness_steps, so the call gets 10 * 10
        /// = 100.
        /// </summary>
        public int brightness_index;
        public int brightness_steps = 10;
        public int brightness_mult_fact = 10;

        /// <summary>
        /// Loaded from the RSSURL setting in Load and exposed through RSSFeedUrl.
        /// </summary>
        private string m_RssFeedUrl;

        /// <summary>
        /// Reset to false at the start of Load. Set to true only when the saved state resumes
        /// SignControl through LaunchSigncontrol.
        /// </summary>
        public bool signcontrolflag = false;
        /// <summary>
        /// Tells m_LaunchTimer_Tick what to start. DONOTHING and LAUNCH_DSISIGNCONTROL lead to no
        /// action in that tick.
        /// </summary>
        public enum LaunchType
        {
            LAUNCH_SIGNCHANNEL = 0,
            LAUNCH_DSISIGNCONTROL,
            LAUNCH_WIFI,
            DONOTHING
        };
        public enum PowerState
        {
            SleepPowerbutton = 0,        //0       sleeping by pressing on power button
            Wakeboot,                    //1       waking up by pressing on power button
            SleepScheduler,              //2       sleeping by scheduler
            WakeScheduler,               //3       waking up by scheduler  
            ForcedWake,                  //4       waking up by power button while sleeping with scheduler
            ForcedSleep                  //5       sleeping by power button while waking up with scheduler
        };

    	/// <summary>
    	/// Starts as Wakeboot. Load replaces it according to the saved CurrentPowerState, and each
    	/// change is written back under that key as the enum name.
    	/// </summary>
    	public PowerState CurrentPowerState = PowerState.Wakeboot;
    	public LaunchType m_LaunchType = LaunchType.DONOTHING;
    	public PartnerType m_PartnerType = PartnerType.NONE;
	    /// <summary>
	    /// SetPartnerType assigns only SIGNCHANNEL or NONE.
	    /// </summary>
	    public enum PartnerType
    	{
	        SIGNCHANNEL=0,
    	    DSISIGNCONTROL,           
        	NONE
    	};
        /// <summary>
        /// Four URL strings for SignControl. Load makes an instance with every field null and
        /// writes those values into any DSISIGNCONTROL* setting that is missing or empty.
        /// </summary>
        public class signcontrolurls
        {
            public string url;
            public string purl;
            public string lurl;
            public string surl;
        }

        public signcontrolurls dsiurls;

        private string m_DSC_Uname;
        private string m_DSC_Pass;
        private string m_DSC_Dname;
        public string Kbd_string = null;

        #endregion

        #region Construction
        /// <summary>
        /// The MessageWindow is created first so device messages can reach this form. The menu
        /// items are built before InitializeComponent, and the controls must exist before
        /// redesign_picboxes can place them.
        /// </summary>
        public SignHome( int numoficon)
        {
            msgwnd = new MsgWnd(this);                  //Message Window in Signhome for Custom Devices
            
            m_Sound = new Sound("\\Windows\\menusel.wav");

            iNoofIcon = numoficon;
            iCurIndex = (iNoofIcon - 1) / 2;
            // pbinfos is sized by iNoofItems (3), so it has exactly these three entries. The texts
            // and trailing numbers match the cases in handlePicturboxesEvents: 0 Settings, 1 Play,
            // 2 WiFi.
            pbinfos = new PicboxInfo[iNoofItems];
            pbinfos[0] = new PicboxInfo("\\NAND_Disk\\Bin\\Icons\\0_A_1.png", "\\NAND_Disk\\Bin\\Icons\\0_A_2.png", "Settings", true, 0);
            pbinfos[1] = new PicboxInfo("\\NAND_Disk\\Bin\\Icons\\0_B_1.png", "\\NAND_Disk\\Bin\\Icons\\0_B_2.png", "Play", true, 1);
            pbinfos[2] = new PicboxInfo("\\NAND_Disk\\Bin\\Icons\\0_C_1.png", "\\NAND_Disk\\Bin\\Icons\\0_C_2.png", "WiFi", true, 2);
            pbinfolist.Add(pbinfos[0]);
            pbinfolist.Add(pbinfos[1]);
            pbinfolist.Add(pbinfos[2]);
            // load_picsboxes fetches its own enumerator, so this one only holds a starting value.
            pbEnumerator = pbinfolist.GetEnumerator();


            // Must run before the picture boxes are referenced below and in redesign_picboxes.
            InitializeComponent();

            m_Logging = new Logging(this);
            // Allocated before redesign_picboxes assigns the three designer boxes into it. Its
            // length, 3, drives the layout arithmetic.
            this.pictureBoxes = new PictureBox2[3]; ;
            // Subscribes the form to its own event, so notifications raised by MsgWnd reach
            // OnDeviceEvent_SignHome.
            DeviceNotification += new MyDeviceNotificationEventHandler(OnDeviceEvent_SignHome);
            // A failure is only logged and construction goes on; later setting reads then return
            // whatever XmlSSettings gives.
            if (XmlSSettings.initSettings() == false)
            {
                Utility.Log("Unable to init xml setting file\n");
            }
            
            // Records the frame's current screen as the main menu. Each hand-off below records the
            // new screen's name the same way.
            BaseForm.set_frame_currentstate("SignHome");

            //Initialize Picboxes Location With Screen Size
            redesign_picboxes();            //newly added for intial picboxes locations
        }

        #endregion

        #region Windows Form Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout for an 800x600 client area. The box and label positions set here are
        /// replaced by redesign_picboxes and SetVersionAndPartnerLabel once the real screen size is
        /// known. The launch timer starts enabled, so it first ticks five seconds after creation.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox21 = new PictureBox2();
            this.pictureBox22 = new PictureBox2();
            this.pictureBox23 = new PictureBox2();
            this.lblHome = new Label();
            this.label1 = new Label();
            this.m_LaunchTimer = new System.Windows.Forms.Timer();
            this.labelPartner = new Label();
            this.labelVersion = new Label();
            this.SuspendLayout();
            // 
            // pictureBox21
            // 
            this.pictureBox21.Location = new System.Drawing.Point(26, 106);
            this.pictureBox21.Name = "pictureBox21";
            this.pictureBox21.Size = new System.Drawing.Size(180, 300);
            this.pictureBox21.KeyDown += new KeyEventHandler(this.pictureBox21_KeyDown);
            // 
            // pictureBox22
            // 
            this.pictureBox22.Location = new System.Drawing.Point(222, 106);
            this.pictureBox22.Name = "pictureBox22";
            this.pictureBox22.Size = new System.Drawing.Size(180, 300);
            this.pictureBox22.KeyDown += new KeyEventHandler(this.pictureBox22_KeyDown);
            // 
            // pictureBox23
            // 
            this.pictureBox23.Location = new System.Drawing.Point(418, 106);
            this.pictureBox23.Name = "pictureBox23";
            this.pictureBox23.Size = new System.Drawing.Size(180, 300);
            this.pictureBox23.KeyDown += new KeyEventHandler(this.pictureBox23_KeyDown);
            // 
            // lblHome
            // 
            this.lblHome.Font = new Font("Tahoma", 28F, FontStyle.Bold);
            this.lblHome.ForeColor = Color.SteelBlue;
            this.lblHome.Location = new System.Drawing.Point(250, 350);
            this.lblHome.Name = "lblHome";
            this.lblHome.Size = new System.Drawing.Size(330, 70);
            this.lblHome.Text = "Getting Started!";
            this.lblHome.TextAlign = ContentAlignment.TopCenter;
            // 
            // label1
            // 
            this.label1.Font = new Font("Tahoma", 24F, FontStyle.Bold);
            this.label1.ForeColor = SystemColors.Desktop;
            this.label1.Location = new System.Drawing.Point(26, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(250, 60);
            this.label1.Text = "Main Menu";
            // 
            // m_LaunchTimer
            // 
            this.m_LaunchTimer.Enabled = true;
            this.m_LaunchTimer.Interval = DETECT_DELAY;
            this.m_LaunchTimer.Tick += new EventHandler(this.m_LaunchTimer_Tick);
            // 
            // labelPartner
            // 
            this.labelPartner.ForeColor = Color.RoyalBlue;
            this.labelPartner.Location = new System.Drawing.Point(26, 544);
            this.labelPartner.Name = "labelPartner";
            this.labelPartner.Size = new System.Drawing.Size(320, 20);
            // 
            // labelVersion
            // 
            this.labelVersion.ForeColor = Color.RoyalBlue;
            this.labelVersion.Location = new System.Drawing.Point(26, 564);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(320, 20);
            // 
            // SignHome
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.AutoValidate = AutoValidate.EnableAllowFocusChange;
            this.BackColor = Color.Black;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.labelPartner);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblHome);
            this.Controls.Add(this.pictureBox23);
            this.Controls.Add(this.pictureBox22);
            this.Controls.Add(this.pictureBox21);
            this.FormBorderStyle = FormBorderStyle.None;
            // The device puts a form at (0, 0); desktop Windows Forms (Mono) would offset it.
            this.StartPosition = FormStartPosition.Manual;
            this.Name = "SignHome";
            this.Text = "SignHome";
            this.Load += new EventHandler(this.SignHome_Load);
            this.Closed += new EventHandler(this.SignHome_Closed);
            this.LostFocus += new EventHandler(this.SignHome_LostFocus);
            this.GotFocus += new EventHandler(this.SignHome_GotFocus);
            this.MouseDown += new MouseEventHandler(this.SignHome_MouseDown);
            this.Closing += new CancelEventHandler(this.SignHome_Closing);
            this.Resize += new EventHandler(this.SignHome_Resize);
            this.KeyDown += new KeyEventHandler(this.SignHome_KeyDown);
            this.ResumeLayout(false);
        }
        #endregion

        #region Callback functions

    	/// <summary>
    	/// Reacts to MsgWnd notifications by opening the Play form, but only while the
    	/// CURRENT_STATE setting is "SignHome". For example, a USB drive inserted while Settings is
    	/// open leaves CURRENT_STATE at "Settings", so the event is ignored.
    	/// </summary>
    	void OnDeviceEvent_SignHome(object sender, MyDeviceNotificationArgs e)
	    {

            string CurrentState = XmlSSettings.readSetting("AppSettings", "CURRENT_STATE");
            if (CurrentState == null)
            {
                // A missing CURRENT_STATE is first written as empty and then read back trimmed.
                XmlSSettings.updateSetting("AppSettings", "CURRENT_STATE", "");
                CurrentState = XmlSSettings.readSetting("AppSettings", "CURRENT_STATE").Trim();
            }

            if (CurrentState != null)
            {

                // Only the main-menu state reacts. Any other value, including the empty string
                // written above, falls through and the event is ignored.
                switch (CurrentState)
                {
                    case "SignHome":
                        {
                            // USB_INSERTED is raised by MsgWnd when the thumb-drive path appears
                            // and SD_INSERTED when the SD path appears. Either one opens the Play
                            // form, but only while the main menu is the current state.
                            if ((e.DeviceAttached == BaseForm.USB_INSERTED) || (e.DeviceAttached == BaseForm.SD_INSERTED))//For SDRR USB Thumb drives
                            {
                                // One Play form is created and then reused for every later launch,
                                // sized to the full primary screen.
                                if (objPlay == null)
                                {
                                    objPlay = new Play(this, false);
                                    objPlay.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);

                                }
                                this.Hide();
                                BaseForm.set_frame_currentstate("Play");
                                objPlay.Show();
                            }
                        }
                        break;
                }
            
            }
        
	    }

        public void SoundClick()
        {
            if (m_Sound != null)
            {
                m_Sound.Play();
            }
        }
        /// <summary>
        /// Starts or stops the one-minute power timer. While it is stopped, DoPowerManager does not
        /// run.
        /// </summary>
        public void SetPowerTimer(bool value)
        {
            if (value == true)
            {
                m_timerPower.Enabled = true;
            }
            else
            {
                m_timerPower.Enabled = false;
            }
        }
        /// <summary>
        /// Marks the app as updating or not; while it is set Closing does not start explorer.
        /// </summary>
        public bool Updating
        {
            set
            {
                bUpdating = value;
            }
        }
        /// <summary>
        /// Closing reads this flag to decide whether to stop auto launch and start explorer.
        /// </summary>
        public bool Restart
        {
            get
            {
                return bRestart;
            }
            set
            {
                bRestart = value;
            }
        }

        /// <summary>
        /// Closes this main-menu form itself, which raises SignHome_Closing and its cleanup.
        /// </summary>
        public void CloseBlankSignChannel()
        {
            this.Close();
        }

        /// <summary>
        /// True only on the PXA platform. Load skips the brightness call and the storage-memory
        /// change when this returns true.
        /// </summary>
        public static bool IsPXA( )
        {
            if ( Constants.Platform == Constants.PlatformBase.PXA )
                return true; 
            return false; 
        }

        
        public bool IsPortrait
        {
            get  
            { 
                return Utility.IsPortrait(); 
            }
        }

        /// <summary>
        /// Reads the primary screen bounds. Load calls it again after changing orientation, because
        /// the width and height swap.
        /// </summary>
        public void AdjustForScreenSize()
        {
            this.m_ScreenHeight = Screen.PrimaryScreen.Bounds.Height;
            this.m_ScreenWidth = Screen.PrimaryScreen.Bounds.Width;
        }

        public void SetPlayForm(Play o)
        {
            objPlay = o;
        }

        public Play GetPlayForm()
        {
            return objPlay;
        }

        /// <summary>
        /// Sets only BlankSignChan; m_oControlSign and objBlankSignChan keep their values.
        /// </summary>
        public void SetBlankSignChannel(BlankSignChannel bsc)
        {
            this.BlankSignChan = bsc;
        }

        /// <summary>
        /// Whenever the menu loses focus, open desktop dialog boxes are closed.
        /// </summary>
        private void SignHome_LostFocus(object sender, System.EventArgs e)
        {
            Utility.Log("SignHome Lost Focus");
            Utility.CloseDesktopDialogBoxes();
        }

        /// <summary>
        /// Uses a new ScreenMode, not objScreenMode. Load passes 90 for portrait and 0 otherwise.
        /// </summary>
        protected void SetOrientationMode(int iOrientation)
        {
            ScreenMode objScreenMode = new ScreenMode();
            objScreenMode.SetOrientation(iOrientation);
        }

        /// <summary>
        /// Saves the playlist to the internal-memory playlist file, then opens a BlankSignChannel
        /// that plays it through a PlayListManager. Each item becomes one line of four fields
        /// joined by "~": Url, Duration, FileNumber and Ext. For example, an item with Url "a.jpg"
        /// and Duration "10" starts its line with "a.jpg~10~".
        /// </summary>
        public void PlayListIntExtMemory(List<PlayListItem> objList)
        {
            #region List Update
            // The false argument overwrites the file, so it holds only the current list.
            StreamWriter sw = new StreamWriter("\\NAND_Disk\\Bin\\Active\\playlistIntMem.txt", false);
            foreach (PlayListItem pi in objList)
            {
                sw.WriteLine(pi.Url + "~" + pi.Duration + "~" + pi.FileNumber + "~" + pi.Ext);
            }
            // The file is closed, and so complete on disk, before the slideshow starts.
            sw.Close();
            #endregion

           {
                #region Blank Sign Channel Object Creation

                PlayListManager obj = new PlayListManager(objList);
                this.Hide();
                // Resets the saved slide position so the new list starts at its first slide.
                XmlSSettings.updateSetting("AppSettings", "SlideIndex", "0");
                m_oControlSign = new BlankSignChannel(this, obj);
                objBlankSignChan = ((BlankSignChannel)(m_oControlSign));
                BlankSignChan = ((BlankSignChannel)(m_oControlSign));
                BaseForm.set_frame_currentstate("BlankSignChannel");
                BlankSignChan.Show();
                // Updates only m_LastState. The LAST_STATE setting changes when
                // ReadandWriteToSettingsValdeVel or another writer saves it.
                this.SetLastState(BaseForm.WzdAppSettings_State_SlideShowIntExtMemory);
                BlankSignChan.BringToFront();
                #endregion
           }
        }

        /// <summary>
        /// Builds one playlist item per FlashInfo, using its Path and the common
        /// m_SlideshowDuration, and leaves FileNumber and Ext at their defaults. An empty
        /// collection still writes an empty file and opens the slideshow.
        /// </summary>
        public void PlaySlideshowIntExtMemory()
        {
            #region List Initializationg and Population

            List<PlayListItem> objList = new List<PlayListItem>();
            objList.Clear();
            foreach (FlashInfo fp in m_SlideshowObjectCollection)
            {
                PlayListItem fi = new PlayListItem();
                fi.Url = fp.Path;
                fi.Duration = m_SlideshowDuration;
                objList.Add(fi);
            }
            #endregion
            PlayListIntExtMemory(objList);
            
        }
        
        /// <summary>
        /// Asks m_NetworkNotify. This differs from InternetConnected, which returns the flag stored
        /// in m_frameStatus.
        /// </summary>
        public bool IsInternetConnected
        {
            get
            {
                return m_NetworkNotify.InternetConnected;
            }
        }


        //Re Adjust PictureBox Locations 
        private void redesign_picboxes()
        {
            AdjustForScreenSize();

            pictureBoxes[0] = this.pictureBox21; 
            pictureBoxes[1] = this.pictureBox22; 
            pictureBoxes[2] = this.pictureBox23; 
        
            int num = pictureBoxes.Length;
            int height = 300;
            int width = 180;

            // The spare width is split into equal gaps before, between and after the boxes. On an
            // 800x600 screen: (800 - 3 * 180) / 4 = 65, so incr is 245, the x positions are 65,
            // 310 and 555, and y is 300 - 150 = 150.
            int space = (m_ScreenWidth - (pictureBoxes.Length * width)) / (pictureBoxes.Length + 1);
            int incr = width + space;

            for (int i = 0; i < num; i++)
            {
                this.pictureBoxes[i].Location = new System.Drawing.Point(space + (i * incr), m_ScreenHeight / 2 - height / 2);
                // Renames the boxes to pictureBox0, pictureBox1 and pictureBox2, replacing the
                // designer names.
                this.pictureBoxes[i].Name = "pictureBox" + i.ToString();
                this.pictureBoxes[i].Size = new System.Drawing.Size(width, height);
            }

            // Centres the label horizontally and places it below the boxes. On a 600-high screen,
            // y = 300 + 100 + 60 = 460, just under the box bottoms at 450.
            lblHome.Location = new System.Drawing.Point(m_ScreenWidth / 2 - (lblHome.Width / 2), m_ScreenHeight/2 + (height/3) + (height/5));

        }

        /// <summary>
        /// All three box handlers are identical. With FRAME_LOCK equal to BaseForm.YES, keys on the
        /// icons are dropped before any sound or navigation.
        /// </summary>
        private void pictureBox21_KeyDown(object sender, KeyEventArgs e)
        {

            if (XmlSSettings.readSetting("AppSettings", "FRAME_LOCK") == BaseForm.YES)
                            return;
            handlePicturboxesEvents(sender, e); 
        }
        private void pictureBox22_KeyDown(object sender, KeyEventArgs e)
        {

            if (XmlSSettings.readSetting("AppSettings", "FRAME_LOCK") == BaseForm.YES)
                            return;
                            handlePicturboxesEvents(sender, e); 
        }
        private void pictureBox23_KeyDown(object sender, KeyEventArgs e)
        {
            if (XmlSSettings.readSetting("AppSettings", "FRAME_LOCK") == BaseForm.YES)
                            return;
                            handlePicturboxesEvents(sender, e); 
        }
        //Load Images and Text
        private void load_picsboxes()
        {
            // Fills the boxes from the carousel: it starts at item iItemIndex and wraps around the
            // list. The box at iCurIndex gets the large image, sets lblHome and sets
            // iSubmenuIndex; the other boxes get the small image. Example with iItemIndex 2: box 0
            // shows WiFi, box 1 highlights Settings (iSubmenuIndex 0), and box 2 shows Play.
            Utility.Log(pbinfolist.Count.ToString());
            pbEnumerator = pbinfolist.GetEnumerator();
            pbEnumerator.MoveNext();   
            // Skips ahead iItemIndex items; the MoveNext above already placed the enumerator on
            // the first one.
            for (int i = 0; i < iItemIndex; i++)
            {
                pbEnumerator.MoveNext();
            }
            
            for (int i = 0; i < iNoofIcon; i++)
            {
                String s = "";

                try
                {
                    // If reading Current throws, the catch logs it and restarts at the first item,
                    // so the box is still filled.
                    s = ((PicboxInfo)pbEnumerator.Current).strText;
                }
                catch (Exception e)
                {
                    m_Logging.logPrintf(e.ToString());
                    pbEnumerator = pbinfolist.GetEnumerator();
                    pbEnumerator.MoveNext();   
                }
                if (i == iCurIndex)
                {
                    try
                    {
                        string iconname;

                        iconname = ((PicboxInfo)pbEnumerator.Current).strLImage;

                        // The previous bitmap is disposed only after the new one is assigned, so
                        // the box never shows a disposed image.
                        Image old = pictureBoxes[i].Image;
                        pictureBoxes[i].Image = new Bitmap(iconname);
                        if (old != null) old.Dispose();
                        lblHome.Text = ((PicboxInfo)pbEnumerator.Current).strText;

                        iSubmenuIndex = ((PicboxInfo)pbEnumerator.Current).iIndex;

                        pictureBoxes[i].Update();
                    }
                    catch (Exception e)
                    {
                        Utility.Log(e.ToString());
                    }

                }
                else
                {
                    Image old = pictureBoxes[i].Image;
                    pictureBoxes[i].Image = new Bitmap(((PicboxInfo)pbEnumerator.Current).strSImage);
                    if (old != null) old.Dispose();
                }

                // At the end of the list the enumerator restarts, which makes the carousel wrap;
                // for example, the item after WiFi is Settings.
                if (!pbEnumerator.MoveNext())
                {
                    pbEnumerator = pbinfolist.GetEnumerator();
                    pbEnumerator.MoveNext();
                }
            }

        }

        /// <summary>
        /// ShowDialog blocks until the table test closes, and the menu is hidden only afterwards.
        /// </summary>
        private void LaunchTabelTest()
        {
            TableTest tbltest = new TableTest();          //Table Test
            tbltest.ShowDialog();
            this.Hide();
        }


        /// <summary>
        /// Loads up the wifi form
        /// </summary>
        private void LaunchWifi()
        {
            {
                Utility.Log("Wifi Selected.");
                Utility.Log("Launching WifiForm1");
                BaseForm.set_frame_currentstate("Wifi");
                // A new WifiForm is created on each launch. It is kept in wifi1 so DoPowerManager
                // can close it and its keyboard.
                wifi1 = new WifiForm(this);
                wifi1.Show();
                this.Hide();
            }
        }
        //Picbox Keys Events
        private void handlePicturboxesEvents(Object sender, KeyEventArgs e)
        {
            
            // While the frame is off, the icons take no key: the form-level handler acts on the
            // power keys only.
            if (Constants.IsPowerOff())
            {
                SignHome_KeyDown(sender, e);
                return;
            }
            // The frame is on here, so the key clicks.
            m_Sound.Play();

            // Only keys that reach an icon come here; form-level keys go to SignHome_KeyDown.
            switch (e.KeyCode)
            {
                case Keys.Left:
                    {
                        // Adding iNoofItems - 1 instead of subtracting 1 keeps the value from
                        // going negative: 0 becomes (0 + 2) % 3 = 2, and the carousel wraps left
                        // to WiFi.
                        iItemIndex = (iItemIndex + iNoofItems - 1) % iNoofItems;
                        load_picsboxes();
                    }
                    break;

                case Keys.Right:
                    {
                        // Wraps right: 2 becomes (2 + 1) % 3 = 0.
                        iItemIndex = (iItemIndex + 1) % iNoofItems;
                        load_picsboxes();
                    }
                    break;

                case Keys.Return:
                case Keys.Pause:
                case Keys.Select:
                    {
                        // Chooses by the iIndex of the highlighted item as set by the last
                        // load_picsboxes, not by the box position.
                        switch (iSubmenuIndex)
                        {
                            case 0: //Settings
                                {
                                    #region Launching Settings Menu

                                    Utility.Log("Settings Selected.");
                                    // A new settings form is made on each selection and kept in
                                    // objSettingsSelectForm, so DoPowerManager can reach its open
                                    // dialogs.
                                    objSettingsSelectForm = new SettingsSelectForm(this);
                                    objSettingsSelectForm.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
                                    BaseForm.set_frame_currentstate("Settings");
                                    objSettingsSelectForm.Show();
                                    this.Hide();
                                    #endregion
                                    break;
                                }
                            case 1: //PlayMedia
                                {
                                    #region Extern Media Launch
                                    Utility.Log("Play Selected.");
                                    // Play is created only once. Whichever path creates it first,
                                    // here with false or LaunchSigncontrol with true, fixes its
                                    // second constructor argument for all later uses.
                                    if (objPlay == null)
                                    {
                                        objPlay = new Play(this, false);
                                        objPlay.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);

                                    }
                                    
                                    BaseForm.set_frame_currentstate("Play");
                                    objPlay.Show();
                                    this.Hide();
                                    #endregion
                                    break;
                                }
                            case 2:      //Wifi
                                {
                                    LaunchWifi();
                                    break;
                                }
                        }       //Switch End
                        break;
                    }
                // Any other key, such as the power or volume keys, goes to the form-level handler.
                default:
                    {
                        SignHome_KeyDown(sender, e);
                    }break;
            }
        }

        public Play GetPlayObj()
        {
            return objPlay;
        }
        /// <summary>
        /// Returns null when no Play form exists yet or when it has no media manager.
        /// </summary>
        public MediaManager GetMediaManager()
        {
            if (objPlay != null && objPlay.GetMediaManager() != null)
            {
                return objPlay.GetMediaManager();
            }
            return null;
        }

        /// <summary>
        /// Tries up to retryCount times, showing a status dialog with one more dot on each attempt.
        /// After a failed attempt it waits DETECT_DELAY. It returns false when every attempt fails
        /// or when retryCount is 0 or less. With retryCount 2 the dialogs read "Connecting.." and
        /// then "Connecting...".
        /// </summary>
        public bool VerifyInternetConnection(int retryCount)
        {
            bool bConnected = false;
            try
            {
                string connecting = ".";
                for (int i = 0; i < retryCount && !bConnected; i++)
                {
                    Utility.Log("Calling m_NetworkNotify.InternetConnected");

                    connecting = connecting + '.';
                    StartStatusForm("Connecting" + connecting);
                    if (Utility.TestInternetConnection() == false)
                    {
                        // Five seconds pass between attempts, and after the last failed attempt as
                        // well, before false is returned.
                        System.Threading.Thread.Sleep(DETECT_DELAY);
                        if (m_StatusForm != null)
                            m_StatusForm.CloseForm();
                    }
                    else
                    {
                        if (m_StatusForm != null)
                            m_StatusForm.CloseForm();
                        bConnected = true;
                    }
                }

                if (bConnected == false)
                    return false;

                // Gives a one-second pause after a successful test, before the caller goes on.
                System.Threading.Thread.Sleep(sec);

            }
            catch (Exception)
            {
            }

            return true;
        }

        
        /// <summary>
        /// Opens the Play form for SignControl, reusing an existing Play, and always returns true.
        /// </summary>
        public bool LaunchSigncontrol()
        {
            Utility.Log("Play Selected.");
            if (objPlay == null)
            {
                objPlay = new Play(this,true);
                objPlay.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);

            }
            BaseForm.set_frame_currentstate("Play");
            this.Hide();
            objPlay.Show();
            objPlay.BringToFront();
            return true;
        }


        /// <summary>
        /// Starts a slideshow form for the source named in SlideShowSourceType:
        /// "SlideShowSignChannel", "SlideShowDSISignControl" or "SlideShowRssFeed". It first needs
        /// a working connection, may sync the clock, saves the source and LAST_STATE, and then
        /// shows the form. It returns false only when the connection check fails.
        /// </summary>
        public bool LaunchBlankSignChannel(string SlideShowSourceType)
        {
            #region

            if (SlideShowSourceType.Equals("SlideShowDSISignControl"))
            {
                Utility.Log("Enter: LaunchBlankSignControl");
            }
            else
            {
                Utility.Log("Enter: LaunchBlankSignChannel");
            }

            // Without a connection after two attempts, the launch timer is set to open the WiFi
            // form on its next tick, five seconds later.
            if (!VerifyInternetConnection(2))
            {
                m_LaunchType = LaunchType.LAUNCH_WIFI;
                m_LaunchTimer.Enabled = true;
                return false;
            }

            //Auto Update Date Time  
            string strAutoUpdateTime = XmlSSettings.readSetting("AppSettings", BaseForm.WzdAppSettings_AutoUpdationTime);
            // The clock is synced only when the setting equals "true", ignoring case. A failed
            // sync leaves the clock as it was, and the launch continues.
            if ((string.IsNullOrEmpty(strAutoUpdateTime) == false) &&
                    (strAutoUpdateTime.Equals("true",StringComparison.OrdinalIgnoreCase)))
            {
                DateTime serverDateTime = new DateTime();
                bool retSts = Utility.SyncServerTime(ref serverDateTime);
                if (retSts)
                {
                    if (SlideShowSourceType.Equals("SlideShowDSISignControl"))
                    {
                        Utility.Log("LaunchBlankSignControl: Successfully Updated Date/Time");
                    }
                    else
                    {
                        Utility.Log("LaunchBlankSignChannel: Successfully Updated Date/Time");
                    }
                }
            }

            // Any other source type leaves the message null, and ShowStatus then returns without
            // showing a dialog.
            string message = null;
            if (SlideShowSourceType.Equals("SlideShowSignChannel"))
            {
                message = "Connecting to SignChannel...";

            }
            else if (SlideShowSourceType.Equals("SlideShowDSISignControl"))
            {
                message = "Connecting to SignControl...";
            }
            else if (SlideShowSourceType.Equals("SlideShowRssFeed"))
            {
                message = "Connecting to RSS Feed...";
            }

            StartStatusForm(message);

            // The source is saved before the form is created, because its constructor reads it. An
            // RSS feed keeps its own source and LAST_STATE, so a saved RSS launch resumes as RSS.
            if (SlideShowSourceType.Equals("SlideShowSignChannel") ||
                SlideShowSourceType.Equals("SlideShowRssFeed"))
            {

                XmlSSettings.updateSetting("AppSettings", BaseForm.WzdAppSettings_SlideShowSource, SlideShowSourceType.Equals("SlideShowRssFeed") ?
                    BaseForm.WzdAppSettings_SlideShowSource_RssFeed : BaseForm.WzdAppSettings_SlideShowSource_SignChannel);


                XmlSSettings.updateSetting("AppSettings", "LAST_STATE", SlideShowSourceType);

                SetLastState(SlideShowSourceType);
            }
            else if (SlideShowSourceType.Equals("SlideShowDSISignControl"))
            {
                // SignControl is saved under its own slideshow-source value and LAST_STATE,
                // separate from SignChannel and RSS.
                XmlSSettings.updateSetting("AppSettings", BaseForm.WzdAppSettings_SlideShowSource,
                    BaseForm.WzdAppSettings_SlideShowSource_EVRALIXSignControl);

                XmlSSettings.updateSetting("AppSettings", "LAST_STATE", "SlideShowDSISignControl");

                SetLastState("SlideShowDSISignControl");
            }

            // Each launch makes a new slideshow form, and the three fields are repointed to it.
            m_oControlSign = new BlankSignChannel(this);
            BlankSignChan = ((BlankSignChannel)(m_oControlSign));
            objBlankSignChan = ((BlankSignChannel)(m_oControlSign));
            BaseForm.set_frame_currentstate("BlankSignChannel");

            // The status dialog is closed and given a second to go away before the slideshow is
            // shown and brought to the front.
            if (m_StatusForm != null)
            {
                m_StatusForm.CloseForm();
            }
            System.Threading.Thread.Sleep(sec);
            m_Logging.logPrintf("Auto slideshow launch");
            BlankSignChan.Show();
            BlankSignChan.BringToFront();
            #endregion
            return true;
        }

        private void DoPowerManager()
        {
			// Runs once a minute while power management is on. Example with sleep 22:00 and wake
			// 06:00: at 23:00 the sleep block runs because the sleep time is later than the wake
			// time. At 07:00 the wake block runs because 07:00 is after 06:00 and before 22:00.
			// With sleep 01:00 and wake 05:00, 02:00 sleeps, and 23:00 does neither.
			string CurrentState = XmlSSettings.readSetting("AppSettings", "CURRENT_STATE");

            try
            {
            // Sleep applies when the current time is between sleep and wake; a sleep time later
            // than the wake time spans midnight, as the defaults, 12:00 and 06:00, do.
            if (DateTime.Now.TimeOfDay >= m_PowerManage.GetSleepTime() || (m_PowerManage.GetSleepTime() > m_PowerManage.GetWakeTime() && DateTime.Now.TimeOfDay <= m_PowerManage.GetWakeTime()))
            {
                if (DateTime.Now.TimeOfDay <= m_PowerManage.GetWakeTime() || m_PowerManage.GetSleepTime() > m_PowerManage.GetWakeTime())
                {
                    // Only a frame that is awake through the scheduler or from boot is put to
                    // sleep. ForcedWake gets no branch, so a power-button wake stays awake through
                    // the window, and SleepPowerbutton is left as it is.
                    if (CurrentPowerState == PowerState.WakeScheduler ||
                            CurrentPowerState == PowerState.Wakeboot)
                    {
                        // A running slideshow is closed and the state is saved, so the wake block
                        // can relaunch it from LAST_STATE.
                        if (m_LastState.Equals("SlideShowSignChannel") ||
                            m_LastState.Equals("SlideShowIntExtMemory")||
                            m_LastState.Equals("SlideShowRssFeed"))
                        {
                            this.objBlankSignChan.Close();
                            SetLastState(this.GetLastState().ToString());
                            ReadandWriteToSettingsValdeVel();
                            Utility.Log("BlankSignChan closed and main-menu opened");
                        }
                        else if (CurrentState == "CalenderTime")
                        {
                            // The settings dialogs are closed through Invoke on their own
                            // controls, and then the menu is shown so the frame sleeps on the main
                            // menu.
                            if (objSettingsSelectForm!=null && objSettingsSelectForm.GetCalenderandTimer() != null) objSettingsSelectForm.GetCalenderandTimer().Invoke(new InvokeDelegate(objSettingsSelectForm.GetCalenderandTimer().CloseDialog));
                            this.Show();
                        }

						else if (CurrentState == "PowerManager")
						{
                            if (objSettingsSelectForm != null && objSettingsSelectForm.GetPowerManager() != null) objSettingsSelectForm.GetPowerManager().Invoke(new InvokeDelegate(objSettingsSelectForm.GetPowerManager().CloseDialog));
							this.Show();
						}
                        
                        else if (CurrentState == "QualityControl")
						{
                            if (objSettingsSelectForm != null && objSettingsSelectForm.GetQualityControl() != null)objSettingsSelectForm.GetQualityControl().Invoke(new InvokeDelegate(objSettingsSelectForm.GetQualityControl().CloseDialog));
							this.Show();
						}

                        else if (CurrentState == "Settings")
                        {
                            if (objSettingsSelectForm != null) objSettingsSelectForm.Close();
                        
                            this.Show();
                        }

                        else if (CurrentState == "Wifi")
                        {
                            if (wifi1 != null) wifi1.Close();
                        
                            this.Show();
                        }

                        else if (CurrentState == "WifiKeyBoard")
                        {
                            if (wifi1.wifiKeyboard != null) wifi1.wifiKeyboard.Invoke(new InvokeDelegate(wifi1.wifiKeyboard.Close));

                            this.Show();
                        }
						Utility.Log("Going to sleep");

                        // Turns the backlight off, raises the power-off flag that makes key
                        // handlers ignore most keys, and stops background music.
                        BaseForm.TurnOnBackLight(false);
                        
                        //power on off
                        Constants.SetPowerOff(true);

                        ///to stop music if this playing when power off happens
                        if (m_PlayList.ceProcess != null)
                            m_PlayList.Stop();

                        // Saved so that a reboot during scheduled sleep is turned into ForcedWake
                        // by Load.
                        CurrentPowerState = PowerState.SleepScheduler;
                        XmlSSettings.updateSetting("AppSettings", "CurrentPowerState", CurrentPowerState.ToString());
                    }
                    else if (CurrentPowerState == PowerState.ForcedSleep)
                    {
                        // A frame already put to sleep by the power button is relabelled as
                        // scheduler sleep, so the next wake time wakes it.
                        CurrentPowerState = PowerState.SleepScheduler;
                        XmlSSettings.updateSetting("AppSettings", "CurrentPowerState", CurrentPowerState.ToString());
                    }
                }

            }   // DateTime.Now.TimeOfDay

            // Wake happens only after the wake time has passed, and before a sleep time that
            // spans midnight. Each wake relaunches whatever LAST_STATE was saved, and the tick
            // repeats every minute.
            if (DateTime.Now.TimeOfDay > m_PowerManage.GetWakeTime() && (m_PowerManage.GetSleepTime() <= m_PowerManage.GetWakeTime() || DateTime.Now.TimeOfDay < m_PowerManage.GetSleepTime()))
            {
                if (CurrentPowerState == PowerState.SleepPowerbutton ||
                        CurrentPowerState == PowerState.SleepScheduler)
                {
                    // Reloads LAST_STATE and the other saved keys, so the relaunch below matches
                    // what was saved before sleeping.
                    ReadFromSettingsValdeVel();

                    //SignPack restart
                    if (m_LastState.Equals("SlideShowSignChannel"))
                    {
                        LaunchBlankSignChannel(BaseForm.WzdAppSettings_State_SlideShowSignChannel);
                    }
                    //SignPack restart
                    else if (m_LastState.Equals("SlideShowRssFeed"))
                    {
                        LaunchBlankSignChannel("SlideShowRssFeed");
                    }
                    //DSC restart
                    else if (m_LastState.Equals("SlideShowDSISignControl"))
                    {
                        LaunchBlankSignChannel("SlideShowDSISignControl");
                    }
                    //SignPack restart
                    else if (m_LastState.Equals("SlideShowIntExtMemory"))
                    {
                        PlayListManager objList = new PlayListManager();
                        objList.ReadMemoryPlayList();
                        this.PlayListIntExtMemory(objList.GetCurrentPlayList());

                    }
                    else
                    {
                        // With no saved slideshow, waking shows the main menu.
                        this.Show();
                    }
                    Utility.Log("Waking up");
                    BaseForm.TurnOnBackLight(true);
                    
                    // Power on True
                    Constants.SetPowerOff(false);
                    CurrentPowerState = PowerState.WakeScheduler;
                    XmlSSettings.updateSetting("AppSettings", "CurrentPowerState", CurrentPowerState.ToString());
                }
                else if (CurrentPowerState == PowerState.ForcedWake)
                {
                    // A power-button wake becomes an ordinary scheduler wake once the wake window
                    // is reached.
                    CurrentPowerState = PowerState.WakeScheduler;
                    XmlSSettings.updateSetting("AppSettings", "CurrentPowerState", CurrentPowerState.ToString());

                }
            }
            }

            catch (Exception x)
            {
                // An exception stops the rest of this pass, and the next tick tries again.
                Utility.Log("DoPowerManager: " + x.ToString());
            }


        }

        private void m_timerPower_Tick(object sender, EventArgs e)
        {
            // Memory is logged on every tick. Nothing else happens until Load has created
            // m_PowerManage, or while its power status is false.
            Utility.PrintMemory("PowerManager ");
            if (m_PowerManage == null)
            {
                Utility.Log(" m_PowerManage is NULL");
                return;
            }

            if (m_PowerManage.GetPowerStatus() == true)
            {
                DoPowerManager();
            }
        }



        /// <summary>
        /// A parameterless delegate used with Invoke and BeginInvoke to run Close, CloseDialog and
        /// Hide on the owning control's thread.
        /// </summary>
        public delegate void InvokeDelegate();

        public delegate void ActivationCompletedEventHandler(object sender);

        public delegate void StatusFormDelegate();
        /// <summary>
        /// Runs on the thread started by StartStatusForm. It does nothing when there is no message
        /// or when a dialog is already open. ShowDialog blocks this thread until the dialog closes,
        /// and then the field and flag are cleared.
        /// </summary>
        private void ShowStatus()
        {

            if (m_message == null)
                return;
            if ( m_StatusShowing )
                return;

            if (m_StatusForm != null || m_StatusShowing)
            {
                try
                {
                    if (m_StatusForm != null)
                    {
                        m_StatusForm.CloseForm();
                    }
                }
                catch (Exception x)
                {
                    m_Logging.logPrintf(x.ToString());
                }
            }

            m_StatusForm = new StatusForm(m_message);
            m_StatusShowing = true;
            m_StatusForm.ShowDialog();
            m_StatusForm = null;
            m_StatusShowing = false;
        }
        private static int cnt = 1;
        /// <summary>
        /// Static, so it is shared by every SignHome. It is true while a status dialog is open, and
        /// StartStatusForm polls it.
        /// </summary>
        private static bool m_StatusShowing = false;

		public static bool iszoom=true;
        /// <summary>
        /// Text for the next status dialog. StartStatusForm writes it before starting the thread
        /// that reads it.
        /// </summary>
        private string m_message;

        public StatusForm GetDispStatusForm() 
        { 
            return this.m_StatusForm; 
        }


        /// <summary>
        /// Asks the open status dialog to close. Any exception is logged instead of passed to the
        /// caller.
        /// </summary>
        public void CloseStatusForm()
        {
            try
            {
                if (m_StatusForm != null)
                {
                    Utility.Log("Calling m_StatusForm.CloseForm()");
                    m_StatusForm.CloseForm();
                }
            }
            catch (Exception x)
            {
                Utility.Log(x.ToString());
            }

        }

        //Invoke From Control Sign Channel TO Display Status
        public void StartStatusForm(string s)
        {
            // The previous dialog is closed before the message is replaced, and its thread is given
            // up to a second to finish, so the new thread sees m_StatusShowing go false.
            if (m_StatusForm != null)
            {
                m_StatusForm.CloseForm();
            }
            // Polls at most 20 times 50 ms, one second in total. If the old dialog is still open
            // after that, the new thread's ShowStatus sees m_StatusShowing and shows nothing.
            for (int i = 0; m_StatusShowing && i < 20; i++)
                Thread.Sleep(50);

            m_message = s;
            // A separate thread is used because ShowDialog blocks until the dialog closes, and the
            // caller must keep working while the status shows.
            Thread thread =
                    new Thread(new ThreadStart(ShowStatus));
            thread.Priority = System.Threading.ThreadPriority.Normal;
            thread.Name = "ShowStatusThread";
            thread.Start();
        }

		private static Font m_MenuSmallFont = null;
		private static string FontType= "Tahoma";

		private static Color m_MenuColor = Color.Green;

		/// <summary>
		/// The font is created once, on first read, as Tahoma 16 bold through MyFont, and then
		/// shared by every caller.
		/// </summary>
		public static Font MenuSmallFont
		{
			get
			{
				if(m_MenuSmallFont==null)
				{
					MyFont font = new MyFont(FontType, 16, FontStyle.Bold);
					m_MenuSmallFont = font.Font;
				}
				return m_MenuSmallFont;
			}
		}

        //Set Last State
        public void SetLastState(string Str)
        {
            // Only memory changes here; ReadandWriteToSettingsValdeVel saves the value under
            // LAST_STATE.
            m_LastState = Str;
        }

        public int GetSlideIndex()
        {
            return m_SlideIndex;
        } 

        public void SetSlideIndex(int Index)
        {
            m_SlideIndex = Index;
        }

        //Get Last State
        public string GetLastState()
        {
            return m_LastState;
        }

        //Get members and set-up values
        public Status getStatus()
        {
            return this.m_frameStatus;
        }
        //Keep track for Internet Connection
        public bool InternetConnected
        {
            set
            {
                this.m_frameStatus.setNetConnected(value);
            }

            get
            {
                return this.m_frameStatus.isNetConnected();
            }
        }

        /// <summary>
        /// Sets the flags on the instance passed in, not necessarily on this one.
        /// </summary>
        public void setStatus(SignHome objSignHome, bool set_isNetConnected, bool set_isWifiConnected)
        {
            objSignHome.m_frameStatus.setNetConnected(set_isNetConnected);
            objSignHome.m_frameStatus.setWifiConnected(set_isWifiConnected);
        }
        public Logging GetLogging()
        {
            return m_Logging;
        }

        /// <summary>
        /// Reports PLAY_STOP when no playlist exists yet, which is the case before Load creates
        /// one.
        /// </summary>
        public PlayList.PlaybackStatus IsMusicPlaying
        {
            get
            {
                if (m_PlayList != null)
                {
                    return m_PlayList.PlayStatus;
                }
                return PlayList.PlaybackStatus.PLAY_STOP;
            }
        }
        public void PauseMusic()
        {
            if(m_PlayList != null)
            {
                m_PlayList.Pause();
            }
        }
        public void StopMusic()
        {
            if(m_PlayList != null)
            {
                m_PlayList.Stop();
            }
        }
        /// <summary>
        /// An empty list does nothing. Otherwise the playlist is reinitialised, each element is
        /// added as a URL string, and playback starts. m_PlayList exists only after Load.
        /// </summary>
        public void PlayMusic(ArrayList arPlayList, bool bBackground)
        {
            if (arPlayList.Count > 0)
            {
                m_PlayList.InitializePlayList(bBackground);
                foreach (string url in arPlayList)
                {
                    m_PlayList.AddMediaToPlayList(url);
                }
                m_PlayList.Play();
            }

        }
        public PowerManage GetPowerManage()
        {
            return m_PowerManage;
        }

        /// <summary>
        /// Loads the saved state into memory and the helper objects, with these defaults:
        /// LAST_STATE "SignHome", SlideIndex 0, logging off, log file 0, power management on, sleep
        /// 12:00, wake 06:00, landscape. A value that fails to parse jumps to the catch, so the
        /// keys after it are not applied. m_Logging and m_PowerManage must already exist.
        /// </summary>
        public void ReadFromSettingsValdeVel()
        {
            try
            {
                string sts = XmlSSettings.readSetting("AppSettings", "LAST_STATE");
                if (sts == null)
                    sts = "SignHome";
                SetLastState(sts);
                sts = XmlSSettings.readSetting("AppSettings", "SlideIndex");
                if (sts != null)
                {
                    m_SlideIndex = int.Parse(sts);
                }
                else
                {
                    m_SlideIndex = 0;
                }
                sts = XmlSSettings.readSetting("AppSettings", "LoggingStatus");
                if (sts != null)
                {
                    m_Logging.SetLoggingStatus(Boolean.Parse(sts));
                }
                else
                {
                    m_Logging.SetLoggingStatus(false);
                }
                sts = XmlSSettings.readSetting("AppSettings", "LoggingFileNumber");
                if (sts != null)
                {
                    m_Logging.SetLogFileNumber(int.Parse(sts));
                }
                else
                {
                    m_Logging.SetLogFileNumber(0);
                }
                sts = XmlSSettings.readSetting("AppSettings", "PowerStatus");
                if (sts != null)
                {
                    m_PowerManage.SetPowerStatus(Boolean.Parse(sts));
                }
                else
                {
                    m_PowerManage.SetPowerStatus(true);
                }
                sts = XmlSSettings.readSetting("AppSettings", "SleepTime");
                if (sts != null)
                {
                    // TimeSpan.Parse reads the "hh:mm:ss" form that ReadandWriteToSettingsValdeVel
                    // writes; for example, "22:30:00" is 22 hours 30 minutes.
                    m_PowerManage.SetSleepTime(TimeSpan.Parse(sts));
                }
                else
                {
                    m_PowerManage.SetSleepTime(TimeSpan.Parse("12:00:00"));
                }
                sts = XmlSSettings.readSetting("AppSettings", "WakeTime");
                if (sts != null)
                {
                    m_PowerManage.SetWakeTime(TimeSpan.Parse(sts));
                }
                else
                {
                    m_PowerManage.SetWakeTime(TimeSpan.Parse("06:00:00"));
                }
                sts = XmlSSettings.readSetting("AppSettings", "Orientation");
                if (sts != null)
                {
                    m_frameStatus.setorentation_status(Boolean.Parse(sts));
                }
                else
                {
                    m_frameStatus.setorentation_status(false);
                }
            }
            catch (Exception e)
            {
                Utility.Log(e.ToString());
            }
        }
        #endregion

        #region  WndProc - IMPORTANT: This is for USB and Network
        private const int DBT_DEVTYP_DEVICEINTERFACE = 5;
        private const int DBT_DEVTYP_HANDLE = 6;
        private const int BROADCAST_QUERY_DENY = 0x424D5144;      //ID of media querry gug

        private const int WM_DEVICECHANGE = 0x0219;
        private const int DBT_DEVICEARRIVAL = 0x8000;   // system detected a new device
        private const int DBT_DEVICEQUERYREMOVE = 0x8001;   // wants to remove, may fail
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004; // removed
        private const int DBT_DEVTYP_VOLUME = 2;
        private const int WM_USER = 0x0400;

        /// <summary>
        /// Receives device-change messages for the form. After a change it waits five seconds, then
        /// checks whether the thumb-drive and SD paths exist. The two flags make each insertion and
        /// removal raise at most one DeviceNotification, and messages are ignored while FRAME_LOCK
        /// equals BaseForm.YES.
        /// </summary>
        internal class MsgWnd : MessageWindow
        {
            private bool bUsbEnable = false;
            private bool bSDEnable = false;

            // LOCALS
            private SignHome parent;
            private const int DETECT_DELAY = 5000;                      // Delay between status checks

            // CTOR
            public MsgWnd(SignHome parent)
            {
                this.parent = parent;
            }

            // OVERRIDES
            protected override void WndProc(ref Microsoft.WindowsCE.Forms.Message m)
            {
                // The base class handles the message first; this override only reacts afterwards.
                base.WndProc(ref m);

                // The event code is taken from WParam, such as DBT_DEVICEARRIVAL (0x8000) or
                // DBT_DEVICEREMOVECOMPLETE (0x8004).
                switch (m.WParam.ToInt32())
                {

                    case DBT_DEVICEARRIVAL:
                        {

                            if (XmlSSettings.readSetting("AppSettings", "FRAME_LOCK") == BaseForm.YES)
                                            return;

                            // Blocks the thread handling messages for five seconds so a new volume
                            // can appear before the paths are checked.
                            System.Threading.Thread.Sleep(DETECT_DELAY);

                            // If an SD card is already present and a USB drive is added, bSDEnable
                            // is already true, so only USB_INSERTED is raised.
                            if (Directory.Exists(BaseForm.WzdThumbDrivePath) && !bUsbEnable)
                            {
                                if (parent.DeviceNotification != null)
                                    parent.DeviceNotification(parent, new MyDeviceNotificationArgs(new Guid(), BaseForm.USB_INSERTED, "usb"));
                                bUsbEnable = true;
                                Utility.Log(" .....USBCard inserted ...");
                            } 

                            if (Directory.Exists(BaseForm.WzdSDFlashPath) && !bSDEnable)
                            {
                                bSDEnable = true;
                                if(parent.DeviceNotification != null)
                                    parent.DeviceNotification(parent, new MyDeviceNotificationArgs(new Guid(), BaseForm.SD_INSERTED, "usb"));
                                Utility.Log(" .....SDCard inserted ...");
                            }

                            Utility.Log("....... ExternalDevice inserted ...");                            
                        }
                        break;

                    case DBT_DEVICEREMOVECOMPLETE:
                        {

                            if (XmlSSettings.readSetting("AppSettings", "FRAME_LOCK") == BaseForm.YES)
                                            return;

                            System.Threading.Thread.Sleep(DETECT_DELAY);

                            // A removal is reported only when the path is gone and an insertion
                            // was reported earlier.
                            if(!Directory.Exists(BaseForm.WzdThumbDrivePath) && bUsbEnable)
                            {
                                bUsbEnable = false;

                                if (parent.DeviceNotification != null)
                                    parent.DeviceNotification(parent, new MyDeviceNotificationArgs(new Guid(), BaseForm.USB_REMOVED, "usb"));
                                Utility.Log(" .....USBCard removed ...");
                           }

                           if (!Directory.Exists(BaseForm.WzdSDFlashPath) && bSDEnable)
                           {
                               bSDEnable = false;
                               if (parent.DeviceNotification != null)
                                   parent.DeviceNotification(parent, new MyDeviceNotificationArgs(new Guid(), BaseForm.SD_REMOVED, "usb"));
                               Utility.Log(" .....SDCard removed ...");
                           }

                           Utility.Log("....... ExternalDevice removed ...");
                        }
                        break;
                }
            }
        };
        #endregion 

        /// <summary>
        /// Deletes every .txt file in the user disk folder larger than 2097152 bytes (2 * 1024 *
        /// 1024). An error ends the loop silently, and the files after it are left as they are.
        /// </summary>
        public void CleanupLogFiles()
        {
            try
            {
                string[] files = System.IO.Directory.GetFiles(BaseForm.WzdUserDiskPath, "*.txt");
                for (int i = 0; i < files.Length; i++)
                {
                    FileInfo fInfo = new FileInfo(files[i]);
                    if (fInfo.Length > 2097152L)
                    {
                        File.Delete(files[i]);
                    }
                }
            }
            catch
            {
            }
        }

        private void CreateUserDiskDirectoty()
        {
            try
            {
                if (System.IO.Directory.Exists(BaseForm.WzdUserDiskPath) == false)
                {
                    System.IO.Directory.CreateDirectory(BaseForm.WzdUserDiskPath);
                }
            }
            catch (Exception)
            {

            }

        }

        private void CreateWzdDefaultDataPath()
        {
            try
            {
                if (Directory.Exists(BaseForm.WzdDefaultDataPath) == false)
                {
                    Directory.CreateDirectory(BaseForm.WzdDefaultDataPath);
                }
            }
            catch (Exception)
            {
                Utility.Log("Failed in Create " + BaseForm.WzdDefaultDataPath);
            }
        }
        /// <summary>
        /// Creates the user and FTP folders if absent, then the user-disk and default-data folders.
        /// CreateDirectories also makes the user-disk folder before calling this.
        /// </summary>
        private void CreateUserDirectory()
        {
            try
            {
                if (Directory.Exists(BaseForm.WzdUserPath) == false)
                {
                    Directory.CreateDirectory(BaseForm.WzdUserPath);
                }

                if (Directory.Exists(BaseForm.WzdFtpPath) == false)
                {
                    Directory.CreateDirectory(BaseForm.WzdFtpPath);
                }

                CreateUserDiskDirectoty();
                CreateWzdDefaultDataPath();
            }
            catch (Exception e)
            {
                Utility.Log("Failed in CreateUserDirectory: " + e.ToString());
            }
        }

        /// <summary>
        /// Reads only the first line of the partner file. A case-insensitive match with
        /// WzdPartnerSignChannel sets SIGNCHANNEL; any other line leaves m_PartnerType unchanged. A
        /// missing file, or any exception, gives NONE, and the reader is closed in finally.
        /// </summary>
        private void SetPartnerType()
        {
            string NewPath = BaseForm.WzdBinPath + BaseForm.WzdPartnerTypeFileName;
            StreamReader sr = null;
            try
            {

                if (System.IO.File.Exists(NewPath) == false)
                {
                    m_PartnerType = PartnerType.NONE;
                }
                else
                {
                    sr = new System.IO.StreamReader(NewPath);
                    String line = sr.ReadLine();

                    if (line.Equals(BaseForm.WzdPartnerSignChannel, StringComparison.OrdinalIgnoreCase))
                    {
                        m_PartnerType = PartnerType.SIGNCHANNEL;
                    }
                }
            }
            catch (Exception e)
            {
                Utility.Log("Failed to set partnertype " + e.ToString());
                m_PartnerType = PartnerType.NONE;
            }
            finally
            {
                if (sr != null)
                    sr.Close();
            }
        }

        private void CreateDirectories()
        {
            try
            {
                if (Directory.Exists(BaseForm.WzdUserDiskPath) == false)
                {
                    Directory.CreateDirectory(BaseForm.WzdUserDiskPath);
                }
                CreateUserDirectory();
            }
            catch (Exception e)
            {
                Utility.Log("Failed in Create User_Disk Directory: " + e.ToString());
            }
        }
        public string RSSFeedUrl
        {
            set
            {
                m_RssFeedUrl = value;
            }
            get
            {
                return m_RssFeedUrl;
            }
        }
        public string DSIUNAME
        {
            set
            {
                m_DSC_Uname = value;
            }
            get
            {
                return m_DSC_Uname;
            }
        }
        public string DSIUPASS
        {
            set
            {
                m_DSC_Pass = value;
            }
            get
            {
                return m_DSC_Pass;
            }
        }
        public string DSIUDISPLAYNAME
        {
            set
            {
                m_DSC_Dname = value;
            }
            get
            {
                return m_DSC_Dname;
            }
        }
        private void SetFtpParameters()
        {
            FtpSettings.CreateFtpPassWordEntry(); //Creating or updating the sign_channel_pak.txt file with the username and password to make sure everything is consistent
            FtpSettings.SetFtpRoot();       //set the ftp root in the registry
        }
        #region Show Form Components
        /// <summary>
        /// displays the version information
        /// </summary>
        private string SoftwareVersion()
        {
            Assembly assembly;
            // Gets the current assembly
            assembly = Assembly.GetExecutingAssembly();

            // Gets the assembly name
            AssemblyName name = assembly.GetName();

            // Builds info strings
            return name.Version.ToString();
        }
        private string FirmwareVersion()
        {
            return "V3.4";
        }

        /// <summary>
        /// Stacks the two labels at the bottom left with a 20-pixel margin: the version on the last
        /// row and the partner just above. With a 600-high screen and 20-high labels, they sit at y
        /// 560 and 580. The partner text is set only for SIGNCHANNEL.
        /// </summary>
        private void SetVersionAndPartnerLabel()
        {
            int marginx = 20;
            this.labelPartner.Location = new System.Drawing.Point(marginx, m_ScreenHeight - this.labelPartner.Height - this.labelVersion.Height);
            this.labelVersion.Location = new System.Drawing.Point(marginx, m_ScreenHeight - this.labelVersion.Height);
            if (m_PartnerType == PartnerType.SIGNCHANNEL)
            {
                this.labelPartner.Text = "SignChannel Integrated";
            }

            this.labelVersion.Text = "Firmware: " + FirmwareVersion() + " Software: " + SoftwareVersion();
        }
		#endregion

        /// <summary>
        /// Prepares folders, FTP and labels, and then applies volume, brightness, storage memory
        /// and the monitor process. Next it sets up power management, reads the saved settings and
        /// applies orientation and the icons. Last, it resumes LAST_STATE. m_PowerManage must exist
        /// before ReadFromSettingsValdeVel, and the screen must be rotated before the icons and
        /// form size are set.
        /// </summary>
        private void SignHome_Load(object sender, System.EventArgs e)
        {
            signcontrolflag = false;

            AdjustForScreenSize();
            // Find Partner file in User_Disk and Create User_Disk Directory
            SetPartnerType();
            CreateDirectories();
            SetFtpParameters();
            CleanupLogFiles();
            SetVersionAndPartnerLabel();
            // Keep track of what settings were saved for the launching of different apps
            XmlSSettings.updateSetting("AppSettings", BaseForm.WzdAppSettings_SlideShowSource, null);

            //DSC URLS
            dsiurls = new signcontrolurls();
            // Every field of dsiurls is null, so a missing or empty URL setting is written with
            // null here.
            dsiurls.url = null;
            string t = XmlSSettings.readSetting("AppSettings", "DSISIGNCONTROLURL");
            if (t == null || t == "")
            {
                XmlSSettings.updateSetting("AppSettings", "DSISIGNCONTROLURL", dsiurls.url);
            }
            t = null;
            t = XmlSSettings.readSetting("AppSettings", "DSISIGNCONTROLPURL");
            if (t == null || t == "")
            {
                XmlSSettings.updateSetting("AppSettings", "DSISIGNCONTROLPURL", dsiurls.purl);
            }
            string ts;
            ts = XmlSSettings.readSetting("AppSettings", "DSISIGNCONTROLLURL");
            if (ts == null || ts == "")
            {
                XmlSSettings.updateSetting("AppSettings", "DSISIGNCONTROLLURL", dsiurls.lurl);
            }
            string t2 = XmlSSettings.readSetting("AppSettings", "DSISIGNCONTROLSURL");
            if (t2 == null || t2 == "")
            {
                XmlSSettings.updateSetting("AppSettings", "DSISIGNCONTROLSURL", dsiurls.surl);
            }
            // pak vol_sett
            string strVolIndex = XmlSSettings.readSetting("AppSettings", "VOLUME_INDEX");
            // The saved index picks one of the six m_VolStep entries and applies it as the system
            // volume.
            if (strVolIndex !=null  && strVolIndex.Length >0)
            {
                m_VolIndex = int.Parse(strVolIndex);
                OpenNETCF.Media.SystemSound.SetVolume(int.Parse(m_VolStep[m_VolIndex]));
            }




            //back light
            if (IsPXA( )== false)
            {

                try
                {
                    String strBrightness = XmlSSettings.readSetting("AppSettings", "BRIGHTNESS_CONTROL");
                    if (string.IsNullOrEmpty(strBrightness))
                    {
                        brightness_index = brightness_steps;
                    }
                    else
                    {
                        brightness_index = int.Parse(strBrightness);
                    }
                    // The saved index from 0 to 10 is scaled by brightness_mult_fact, so an index
                    // of 7 sends 70.
                    if (SetBrightness(brightness_index * brightness_mult_fact))
                    {
                        Utility.Log("Brigntess setting is done.");
                    }
                    else
                    {
                        Utility.Log("Brigntess setting is not done.");
                    }
                }
                catch (Exception je)
                {
                    Utility.Log(je.ToString());
                }
            }

            m_Graphics = this.CreateGraphics();
            m_PlayList = new PlayList(this);

            Utility.Log("=========Load of SignHome==========");
            Utility.Log("Firmware: " + FirmwareVersion() + " Software: " + SoftwareVersion());

            // 20 * 1024 = 20480 KB. Storage memory is only lowered to this size when it is
            // currently larger, and never on PXA.
            int nStorageMem = 20 * 1024;
            if (IsPXA() == false && OpenNETCF.WindowsCE.MemoryManagement.SystemStorageMemory > nStorageMem)
            {
                OpenNETCF.WindowsCE.MemoryManagement.SystemStorageMemory = nStorageMem;
                Utility.Log("Set storage memory size to " + nStorageMem + " KB");
            }

            Utility.CloseDesktopDialogBoxes();
            Utility.PrintDiskSpace();
            // Starts the monitor process and hides it when it is not running; otherwise tells the
            // running monitor to start auto launch.
            if ( !Utility.IsValdeVelMonitorRunning() )
            {
                Process.AsyncCall( BaseForm.WzdBinPath + BaseForm.WzdMainAppMonitor, "\\");
                Thread.Sleep(sec);
                Utility.SendMessageToValdeVelMonitor(Utility.ID_VALDEVEL_MONITOR_HIDE);
            }
            else
            {
                Utility.SendMessageToValdeVelMonitor( Utility.ID_VALDEVEL_MONITOR_START_AUTO_LAUNCH );
            }
           
            
            m_PowerManage = new PowerManage(this);
            string sts = XmlSSettings.readSetting("AppSettings", "PowerStatus");
            // A missing PowerStatus is written as empty. Only the exact text "True", as
            // Boolean.ToString writes it, enables the timer.
            if (sts == null)
            {
                XmlSSettings.updateSetting("AppSettings", "PowerStatus", "");
            }
            if (sts != null && sts == "True")
            {
                m_timerPower.Enabled = true;
            }
            else
            {
                m_timerPower.Enabled = false;
            }
            m_timerPower.Tick += new EventHandler(m_timerPower_Tick);
            // The tick handler and the one-minute interval are set here, and the timer raises its
            // ticks on this form's UI thread.
            m_timerPower.Interval = min;

            sts = XmlSSettings.readSetting("AppSettings", "CurrentPowerState");
            Utility.Log("SignHome_load CurrentPowerState = " + sts);
            if (sts == null)
            {
                XmlSSettings.updateSetting("AppSettings", "CurrentPowerState", "");
            }
		
			// A saved SleepScheduler means the frame restarted during scheduled sleep, so it
			// becomes ForcedWake and stays on until the wake time. Any other saved value becomes
			// Wakeboot. A missing value is written empty and the field default, Wakeboot, stays.
			if (sts != null && sts.Equals(PowerState.SleepScheduler.ToString()))
			{
				CurrentPowerState = PowerState.ForcedWake;
				XmlSSettings.updateSetting("AppSettings", "CurrentPowerState", PowerState.ForcedWake.ToString());
			}
			else if (sts != null)
			{
				CurrentPowerState = PowerState.Wakeboot;
				XmlSSettings.updateSetting("AppSettings", "CurrentPowerState", PowerState.Wakeboot.ToString());
			}

			// Orientation is still at its default at this point, because ReadFromSettingsValdeVel
			// runs below. So the default settings file is created whenever it is missing.
			if (this.getStatus().getorentation_status() == false && !File.Exists(BaseForm.SettingsFile))
			{
				XmlSSettings.createDefaultSettingsFile();
			}

            m_RssFeedUrl = XmlSSettings.readSetting("AppSettings", "RSSURL");

			ReadFromSettingsValdeVel();
            // Portrait rotates the screen by 90 degrees and landscape by 0. In both cases the size
            // is re-read after rotation, before the icon layout is computed with zoom 4.
            if (this.getStatus().getorentation_status() == true)
            {
                //set all icon location according to the current Screen Orientation
                int nZoom = 4;
                SetOrientationMode(90);
                AdjustForScreenSize();
                objScreenMode.Signhome_portratit(m_ScreenWidth, m_ScreenHeight, ref distance, ref mid_point, ref icon_width, ref icon_height, nZoom);
                icon_locations(ref distance, ref mid_point, ref icon_width, ref icon_height);
            }
			else
			{
				//set all icon location according to the current Screen Orientation
                int nZoom = 4;
				SetOrientationMode(0);
				AdjustForScreenSize();
            objScreenMode.Signhome_portratit(m_ScreenWidth, m_ScreenHeight, ref distance, ref mid_point, ref icon_width, ref icon_height, nZoom);
				icon_locations(ref distance, ref mid_point, ref icon_width, ref icon_height);
			}

			// Load images
			load_picsboxes();
			// Focuses the highlighted box: with iItemIndex 0 and iCurIndex 1, (0 + 1) % 3 = 1, the
			// middle box.
			pictureBoxes[(this.iItemIndex + iCurIndex) % iNoofIcon].Focus();

			this.Size = new System.Drawing.Size(m_ScreenWidth, m_ScreenHeight);
            // Records the screen size in BaseForm after the form has been resized to it.
            BaseForm.SetScreenSize(m_ScreenWidth, m_ScreenHeight);

            m_NetworkNotify = new NetworkStatusNotify(this);
			// Both connected flags are set only when the network is up and internet is reachable;
			// otherwise both are false.
			if ( m_NetworkNotify.IsConnected && m_NetworkNotify.IsInternetConnected)
			{
                m_frameStatus.setWifiConnected(true);
                m_frameStatus.setNetConnected(true);
			}
			else
			{
                m_frameStatus.setWifiConnected(false);
                m_frameStatus.setNetConnected(false);
			}

			// This reads again the same settings that ReadFromSettingsValdeVel just loaded. A
			// missing SlideIndex here keeps the value already loaded.
			sts = XmlSSettings.readSetting("AppSettings", "LAST_STATE");
			if( sts == null )
			{
				m_LastState = "SignHome";
			}
			else
			{
				m_LastState = sts;
			}
            sts = XmlSSettings.readSetting("AppSettings", "SlideIndex");
            if (sts != null)
            {
                m_SlideIndex = int.Parse(sts);
            }

			sts = XmlSSettings.readSetting("AppSettings", "LoggingStatus");
			if (sts != null)
			{
				m_Logging.SetLoggingStatus(Boolean.Parse(sts));
			}
			else
			{
				m_Logging.SetLoggingStatus(false);
			}

			sts = XmlSSettings.readSetting("AppSettings", "LoggingFileNumber");
			if (sts != null)
			{
				m_Logging.SetLogFileNumber(int.Parse(sts));
			}
			else
			{
				m_Logging.SetLogFileNumber(0);
			}



            // A saved SignControl state hides the menu and opens Play through LaunchSigncontrol.
            if (m_LastState.Equals("SlideShowDSISignControl"))
            {
                signcontrolflag = true;
                this.Hide();
                Utility.Log("last State = "+m_LastState+" Calling Signcontrol");
                LaunchSigncontrol();
                
            }

            if (!m_LastState.Equals("SlideShowSignChannel"))
            {
                pictureBoxes[(this.iItemIndex + iCurIndex) % iNoofIcon].Focus();
                m_Logging.logPrintf("Main-menu launched");
            }

            // A failed launch leaves the timer set to open WiFi and returns, so the
            // memory-playlist check and the final hide below are skipped.
            if (m_LastState.Equals("SlideShowSignChannel")||
                m_LastState.Equals("SlideShowRssFeed"))
            {
                this.Hide();
                Utility.Log("last State = " + m_LastState + " Calling LaunchBlankSignChannel");
                bool Is_success = LaunchBlankSignChannel(m_LastState);
                if (Is_success == false)
                {
                    m_LaunchTimer.Enabled = true;
                    m_LaunchType = LaunchType.LAUNCH_WIFI;
                    return;
                }
                else
                {
                    m_LaunchTimer.Enabled = false;
                }
            }

            // A saved memory slideshow is rebuilt with PlayListManager and started again through
            // PlayListIntExtMemory.
            if (m_LastState.Equals("SlideShowIntExtMemory"))
            {
                PlayListManager objList = new PlayListManager();
                objList.ReadMemoryPlayList();
                this.PlayListIntExtMemory(objList.GetCurrentPlayList());

            }
            // Mono shows the form after Load even when Load hid it, which would leave a resumed
            // activity under the menu; the menu hides again once it shows.
            if (XmlSSettings.readSetting("AppSettings", "CURRENT_STATE") != "SignHome")
                this.BeginInvoke(new InvokeDelegate(this.Hide));
        }

        private void SignHome_GotFocus(object sender, System.EventArgs e)
        {
            Utility.Log("SignHome Got Focus");
            
            // Whenever the menu gets focus while a slideshow form exists, the slideshow is raised
            // back above it.
            if (BlankSignChan != null)
            {
                try
                {
                    BlankSignChan.BringToFront();
                }
                catch (Exception x)
                {
                    Utility.Log(x.ToString());
                }
            }
        }

        /// <summary>
        /// Every tap saves the volume index. A tap inside the top-left 60x60 pixel corner releases
        /// the network monitor and tutorial, stops music and closes the form with bRestart false.
        /// Closing then stops auto launch and, unless updating, starts explorer.
        /// </summary>
        private void SignHome_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            XmlSSettings.updateSetting("AppSettings", "VOLUME_INDEX", m_VolIndex.ToString());
            if (e.X < 60 && e.Y < 60)
            {
				if (m_NetworkNotify != null)
					m_NetworkNotify.Dispose();

                if (this.Tutorial != null)
                    this.Tutorial.Dispose();

                //STOP PLAYING IF IT COMES W/OUT DOING 'Close'
                if (m_PlayList.ceProcess != null)
                    m_PlayList.Stop();

                bRestart = false;
                this.Close();
            }
        }

        private void SignHome_Closed(object sender, System.EventArgs e)		//System Shutdown  not used for now
        {
        }

        /// <summary>
        /// Toggles power from the power button: Wakeboot and SleepPowerbutton swap, ForcedSleep
        /// goes to Wakeboot, SleepScheduler to ForcedWake, WakeScheduler to ForcedSleep, and
        /// ForcedWake to SleepPowerbutton. Each new state is saved.
        /// </summary>
        public void SignHome_PowerOnOff()
        {
            if (CurrentPowerState == PowerState.Wakeboot)
            {
                CurrentPowerState = PowerState.SleepPowerbutton;
                XmlSSettings.updateSetting("AppSettings", "CurrentPowerState", CurrentPowerState.ToString());
            }
            else if (CurrentPowerState == PowerState.SleepPowerbutton)
            {
                CurrentPowerState = PowerState.Wakeboot;
                XmlSSettings.updateSetting("AppSettings", "CurrentPowerState", CurrentPowerState.ToString());
            }
            else if (CurrentPowerState == PowerState.ForcedSleep)
            {
                CurrentPowerState = PowerState.Wakeboot;
                XmlSSettings.updateSetting("AppSettings", "CurrentPowerState", CurrentPowerState.ToString());
            }
            else if (CurrentPowerState == PowerState.SleepScheduler)
            {
                CurrentPowerState = PowerState.ForcedWake;
                XmlSSettings.updateSetting("AppSettings", "CurrentPowerState", CurrentPowerState.ToString());
            }
            else if (CurrentPowerState == PowerState.WakeScheduler)
            {
                CurrentPowerState = PowerState.ForcedSleep;
                XmlSSettings.updateSetting("AppSettings", "CurrentPowerState", CurrentPowerState.ToString());
            }
            else if (CurrentPowerState == PowerState.ForcedWake)
            {
                CurrentPowerState = PowerState.SleepPowerbutton;
                XmlSSettings.updateSetting("AppSettings", "CurrentPowerState", CurrentPowerState.ToString());

            }

            // After the state change, the device power is toggled and any music stops.
            Constants.PowerOnOff();
            Constants.IsPowerOff();
            /// to stop music if this plying when power off happens
            if (m_PlayList.ceProcess != null)
                m_PlayList.Stop();
            //Last state set
            SetLastState("SignHome");
            // Saving "SignHome" means the next wake or restart opens the main menu instead of a
            // slideshow.
            XmlSSettings.updateSetting("AppSettings", "LAST_STATE", "SignHome");
        }
        public void FocusHighLightedButton()
        {
            pictureBoxes[(this.iItemIndex + iCurIndex) % iNoofIcon].Focus();
        }
        /// <summary>
        /// Form-level key handling. FRAME_LOCK drops every key. While powered off, only F23 and F24
        /// act, and they toggle power. Otherwise each key clicks, F23 or F24 toggle power, the
        /// slideshow is raised or the highlighted box refocused, and F11, F15 or F16 open the
        /// volume dialog.
        /// </summary>
        public void SignHome_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {

            if (XmlSSettings.readSetting("AppSettings", "FRAME_LOCK") == BaseForm.YES)
                return;

            if (Constants.IsPowerOff())
            {
                if (e.KeyCode == Keys.F24 || e.KeyCode == Keys.F23)
                {
                    SignHome_PowerOnOff();
                }
                return;
            }
            bool xmlhandled = false;
            m_Sound.Play();

            Utility.Log("SignHome keydown");
            GetLogging().logPrintf("SignHome keydown (?)");

            if (e.KeyCode == Keys.F24 || e.KeyCode == Keys.F23)
            {
                SignHome_PowerOnOff();
            }

            if (BlankSignChan != null)
            {
                this.AdjustForScreenSize();
                BlankSignChan.BringToFront();
            }
            else
            {
                pictureBoxes[(this.iItemIndex + iCurIndex) % iNoofIcon].Focus();
            }
            if ((e.KeyCode == Keys.F16) || (e.KeyCode == Keys.F15) || (e.KeyCode == Keys.F11))
            {
                // The volume dialog is modal; it is disposed after it closes and focus returns to
                // the menu.
                Volume vol = new Volume(this);
                vol.ShowDialog();
                vol.Dispose();
                this.Focus();
            }

            if (!xmlhandled)
            {
                if (BlankSignChan != null)
                {
                    BlankSignChan.BringToFront();
                }
                else
                {
                    pictureBoxes[(this.iItemIndex + iCurIndex) % iNoofIcon].Focus();
                }
            }
        }

		/// <summary>
		/// Saves the volume and releases the slideshow forms, timer, network monitor and tutorial,
		/// and stops music. Restart true skips stopping auto launch and starting explorer. Updating
		/// true skips only explorer.
		/// </summary>
		private void SignHome_Closing(object sender, System.ComponentModel.CancelEventArgs e)		//System Shutdown  not used for now
		{
			//Initate Shutdown of the killing background apps
		    XmlSSettings.updateSetting("AppSettings", "VOLUME_INDEX", m_VolIndex.ToString());
			if (!bRestart)
			{
				Utility.SendMessageToValdeVelMonitor( Utility.ID_VALDEVEL_MONITOR_STOP_AUTO_LAUNCH );
			}
			if (m_oControlSign != null)
			{
				m_oControlSign.Dispose();
				m_oControlSign = null;
			}
			if (objBlankSignChan != null)
			{
				objBlankSignChan.Dispose();
				objBlankSignChan = null;
			}
			if (m_timerPower != null)
			{
				m_timerPower.Dispose();
				m_timerPower = null;
			}
			if (m_NetworkNotify != null)
				m_NetworkNotify.Dispose();

            if (this.Tutorial != null)
                this.Tutorial.Dispose();

            //STOP PLAYING IF IT COMES W/OUT DOING 'Close'
            if (m_PlayList.ceProcess != null)
                m_PlayList.Stop();

            //Start Explorer
			if( !bRestart && !bUpdating )
			{
                Process.AsyncCall("explorer.exe", "\\");
            }

		}
		/// <summary>
		/// called whenever form is resized
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void SignHome_Resize(object sender, System.EventArgs e)
		{
            // The layout is recomputed from the primary screen size, not from the form's new size.
            redesign_picboxes();
            SetVersionAndPartnerLabel();
		}
		public void ReadandWriteToSettingsValdeVel()
		{
			// This saves the same keys that ReadFromSettingsValdeVel reads, so state survives sleep
			// and restart. TimeSpan.ToString gives "hh:mm:ss", which TimeSpan.Parse reads back.
			XmlSSettings.updateSetting("AppSettings", "LAST_STATE", GetLastState());
			XmlSSettings.updateSetting("AppSettings", "SlideIndex", GetSlideIndex().ToString());
			XmlSSettings.updateSetting("AppSettings", "LoggingStatus", GetLogging().GetLoggingStatus().ToString());
			XmlSSettings.updateSetting("AppSettings", "LoggingFileNumber", GetLogging().GetLogFileNumber().ToString());
			XmlSSettings.updateSetting("AppSettings", "PowerStatus", GetPowerManage().GetPowerStatus().ToString());
			XmlSSettings.updateSetting("AppSettings", "SleepTime", GetPowerManage().GetSleepTime().ToString());
			XmlSSettings.updateSetting("AppSettings", "WakeTime", GetPowerManage().GetWakeTime().ToString());
            // The orientation flag is saved as "True" or "False", which Boolean.Parse reads back.
            XmlSSettings.updateSetting("AppSettings", "Orientation", getStatus().getorentation_status().ToString());
		}

        public void icon_locations(ref int distance, ref int mid_point, ref int icon_width, ref int icon_height)
        {
        }

        /// <summary>
        /// LAUNCH_SIGNCHANNEL disables the timer and launches. If the connection check fails,
        /// LaunchBlankSignChannel sets LAUNCH_WIFI and re-enables the timer, so the WiFi form opens
        /// five seconds later. LAUNCH_WIFI is cleared and the timer stopped before LaunchWifi, so
        /// it runs once.
        /// </summary>
        private void m_LaunchTimer_Tick(object sender, EventArgs e)
        {
            Utility.Log("m_LaunchTimer_Tick  m_LaunchType = " + m_LaunchType);
            if (m_LaunchType == LaunchType.LAUNCH_SIGNCHANNEL)
            {
                //  first slide condition.............//
                this.m_LastState = "SlideShowSignChannel";
                m_LaunchTimer.Enabled = false;
                if (LaunchBlankSignChannel(m_LastState) == true)
                {
                    this.Hide();
                    m_LaunchType = LaunchType.DONOTHING;
                }

            }
            else if (m_LaunchType == LaunchType.LAUNCH_WIFI)
            {
                m_LaunchType = LaunchType.DONOTHING;
                m_LaunchTimer.Enabled = false;

                LaunchWifi();
            }
        }

        /// <summary>
        /// Callers set SlideShowLaunchType first, then enable the timer, so the next tick knows
        /// what to start.
        /// </summary>
        public bool EnableLaunchTimer
        {
            set
            {
                m_LaunchTimer.Enabled = value;
            }
        }

        public LaunchType SlideShowLaunchType
        {
            set
            {
                m_LaunchType = value;
            }
        }


    }
}
