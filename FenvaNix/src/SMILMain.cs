/*
 * Plays a parsed SMIL presentation held by the Smil object in a full-screen form. On construction
 * it shows a progress message, sizes itself from the root layout, builds and downloads a playlist
 * for each layout region, and then adds one SMILRegion control per region. Regions report back
 * through three events. A duration event tears every region down once all have expired and hands
 * Back to the Smil parent, a back event closes the form, and a refresh event re-points each region
 * at its layout region's current playlist. Back, Escape, Menu and F13 close the form, and the
 * Closing handler disposes regions and shows the parent again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.IO;
using OpenNETCF.Windows.Forms;
using FenvaNix;
using System.Collections.ObjectModel;


namespace FenvaNix
{
    public class SMILMain : System.Windows.Forms.Form
	{
		# region CONST
		/// <summary>
		/// Millisecond units: sec is 1000, so min is 60 * 1000 = 60000.
		/// </summary>
		const int sec = 1000;
		const int min = 60 * sec;
        const int CLOCK_UPDATE_PERIOD = 15;		// When to re-paint the clock
		# endregion

        #region Variables
        private System.ComponentModel.IContainer components;
      
        public SignHome Myparent;
       	public Smil Parent;    
		public FenvaNix.Smil.Smilhead head;
		public FenvaNix.Smil.Smillayout layout;
		public FenvaNix.Smil.Smilrootlayout rootlayout;
		public FenvaNix.Smil.Smilregion regions;
        
        /// <summary>
        /// One SMILRegion control per layout region, in layout order. It is filled by SetRegions
        /// and stays null if startup stops early, which is why the Closing handler tests it.
        /// </summary>
        private Collection<SMILRegion> smilregions;
        protected Graphics m_bkgdG;
		private int m_SlideIndex;
		public Boolean dcom;
		bool IsExpired;
		public SMILMessage smilmessage;
		public bool status;
		public int filedowncount;
		/// <summary>
		/// Static, so one mutex is shared by every SMILMain instance; only the Dcom setter takes
		/// it.
		/// </summary>
		private static Mutex mut = new Mutex();
		public Mutex mit2 = new Mutex();

		// Video file endings
		public static string[] m_VideoEndings = { ".wmv",".mp4",".mpg"};

		public delegate void DurationElapsedDelegate();
        public delegate void BackButtonDelegate();
        public delegate void RefreshPlaylistDelegate();
        public delegate void InvokeDelegate();
		public event DurationElapsedDelegate DurationElapsedEvent;
        public event BackButtonDelegate BackButtonElapsedEvent;
        public event RefreshPlaylistDelegate RefreshPlaylistEvent;

		// Object for locking	
        private object locker = new object();
		private string m_SlideShowUrl = String.Empty;
        #endregion

		#region Private Methods
		
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		# region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			
			// 
			// SMILMain
			// 
			this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(64)), ((System.Byte)(64)), ((System.Byte)(128)));
			this.ClientSize = new System.Drawing.Size(638, 455);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Name = "SMILMain";
			this.Text = "SMILMedia";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.SMILMain_Closing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SMILMedia_KeyDown);
			this.ResumeLayout(false);
		}

		# endregion

		# endregion

		# region Constructor
        /// <summary>
        /// Myparent and Parent must be assigned before StartsmilEvent, because SetLayout and
        /// SetPlaylist read them. All downloads run inside this call, so the constructor returns
        /// only after content is fetched.
        /// </summary>
        public SMILMain(SignHome objSignHome, Smil obj) 
		{
			m_SlideIndex = 0;
			this.Myparent = objSignHome;
			this.Parent = obj;
			this.smilmessage = new SMILMessage(Myparent);
		    InitializeComponent();
			this.BackColor = Color.Black;
			this.Invalidate();
            StartsmilEvent();
        }
		# endregion

        # region Public interface
        public void StartsmilEvent()
        {              
            // The message form is shown first so SetPlaylist can update its Header and DownStat
            // text while downloading.
            smilmessage.Show();
			SetLayout();
			
			// With no files, the status is shown for 3 seconds and a synthetic Back key closes
			// this form and forwards Back to the parent. SetRegions is skipped, so smilregions
			// stays null.
			if (SetPlaylist() == 0) {
                Myparent.StartStatusForm("No Content To Play");
				Thread.Sleep(3000);
				SMILMedia_KeyDown(new object(), new KeyEventArgs(Keys.Back));
				return;				
			}
			SetRegions();
            smilmessage.Hide();
            
			
        }

		/// <summary>
		/// The setter serializes writers on the static mutex; the getter reads the field without
		/// it.
		/// </summary>
		public bool Dcom
		{
			set
			{

				mut.WaitOne();
				dcom = value;
				mut.ReleaseMutex();
			}
			get { return dcom; }
		}

		# region Playlist Methods

		/// <summary>
		/// Returns 1 when Parent.filecount is nonzero after all regions are processed, else 0.
		/// status from Smil_newpublish decides in Download_content whether existing local files are
		/// reused. Parent's timer and ttlStartTime are started only when the SMIL is not local.
		/// </summary>
		private int SetPlaylist()
		{
			filedowncount = 0;
			status = Parent.Smil_newpublish();
            // Relies on SetLayout having set layout.
            foreach (FenvaNix.Smil.Smilregion r in this.layout.smilregion){
                smilmessage.Header.Text = "Downloading Contents for " + r.id;
                
				SMILPlaylistMang playlist = new SMILPlaylistMang(this.Parent,this.Parent.smilparserdata.smilbody);
				playlist.CreatePlaylist(r.id);
				r.playlist.Add(playlist);

				// Download content
				Download_content(r.playlist[0]);
			}
            if (Parent.filecount == 0)
				return 0;

			smilmessage.Header.Hide();
			smilmessage.DownStat.Text = "Loading Regions...";
			if (!Parent.localsmil)
			{
				Parent.m_Timer.Enabled = true;
				Parent.ttlStartTime = Environment.TickCount;
			}
			return 1;
		}

		public void DownloadItems()
		{
            foreach (FenvaNix.Smil.Smilregion r in this.layout.smilregion){
                    Dcom = true;
			}
		}
		# endregion

		# region Setter methods

		/// <summary>
		/// Only the first smillayout and the first smilrootlayout of the head are read; the form is
		/// then sized to Myparent's screen dimensions.
		/// </summary>
		private void SetLayout()
		{
			// Set Layout
			head = Parent.smilparserdata.smilhead;
			if (head != null)
			{
				layout = head.smillayout[0];
				if (layout != null)
				{
					//Iterate through root layout
					rootlayout = layout.smilrootlayout[0];
					if (rootlayout != null)
					{
						if (Myparent.m_ScreenWidth > rootlayout.width)
						{
							this.Width = Myparent.m_ScreenWidth;
						}
						else
						{
							this.Width = Myparent.m_ScreenWidth;
						}
						if (Myparent.m_ScreenHeight > rootlayout.height)
						{
							this.Height = Myparent.m_ScreenHeight;
						}
						else
						{
							this.Height = Myparent.m_ScreenHeight;
						}
						this.BackColor = Color.Black;
						this.Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Each region's size is clamped to the screen while top and left are copied unchanged. For
		/// example, on an 800-wide screen a region 1024 wide gets width 800, and one 640 wide keeps
		/// 640.
		/// </summary>
		private void SetRegions()
		{
            SMILRegionOptions regionoptions = new SMILRegionOptions();
            smilregions = new Collection<SMILRegion>();
            
            foreach (FenvaNix.Smil.Smilregion r in this.layout.smilregion)
			{
				//Fill region options
                regionoptions.mediaid = r.id;
                if (r.width > Myparent.m_ScreenWidth)
                {
                    regionoptions.width = Myparent.m_ScreenWidth;
                }
                else 
                {
                    regionoptions.width = r.width;
                }
                if (r.height > Myparent.m_ScreenHeight)
                {
                    regionoptions.height = Myparent.m_ScreenHeight;
                }
                else 
                {
                    regionoptions.height = r.height;
                }
                regionoptions.top = r.top;
                regionoptions.left = r.left;
      			regionoptions.backgroundColor = Color.Black;
                regionoptions.playlist = r.playlist[0];
                
				// The three handlers are attached before the region is added to Controls, so its
				// events reach this form from the start.
				SMILRegion myRegion = new SMILRegion(this.Parent);
				myRegion.DurationElapsedEvent +=new SMILRegion.DurationElapsedDelegate(temp_DurationElapsedEvent);
                myRegion.BackButtonElapsedEvent += new SMILRegion.BackButtonDelegate(temp_BackButtonEvent);
                myRegion.RefreshPlaylistEvent += new SMILRegion.RefreshPlaylistDelegate(temp_RefreshPlaylistEvent);
                myRegion.regionOptions = regionoptions;
                smilregions.Add(myRegion);
				this.Controls.Add(myRegion);
			}
		}

        #region startup functions
        private void temp_RefreshPlaylistEvent()
        {
            // mit2 also guards item.Local in Download_content, so playlist swaps and downloads do
            // not interleave.
            mit2.WaitOne();
            SMILRegionOptions regionoptions;
            foreach (SMILRegion sr in smilregions)
            {
                regionoptions = sr.regionOptions;
                // Finds the layout region whose id equals the control's mediaid, puts that
                // region's first playlist into the options, and assigns the options back through
                // the regionOptions property.
                foreach (FenvaNix.Smil.Smilregion r in layout.smilregion) if (r.id == regionoptions.mediaid) regionoptions.playlist = r.playlist[0];
                sr.regionOptions = regionoptions;
            }
            mit2.ReleaseMutex();
        }

        public void temp_BackButtonEvent()
        {
			SMILMedia_KeyDown(new object(), new KeyEventArgs(Keys.Back));
        }
		/// <summary>
		/// Raised by a region when its duration ends. The layout counts as finished only if every
		/// region reports hasExpired. In that case each region's media timer is stopped, its media
		/// is closed and disposed, and the region is flagged, removed and disposed, after which
		/// Back goes to Parent.Smil_KeyDown.
		/// </summary>
		private void temp_DurationElapsedEvent()
		{
            IsExpired = true;
            System.GC.Collect();

            foreach (SMILRegion smilregion in smilregions)
            {
                if (!smilregion.hasExpired) //Still media left for playing
                {
                    IsExpired = false;
                }
            }
            if (IsExpired == true)
            {
                if (smilregions != null)
                {
                    foreach (SMILRegion smilregion in smilregions)
                    {
                        // Called once per region. It closes every EVRALIXVideoPlayer window, not only
                        // this region's.
                        SMILNativeMethods.CloseWindow(SMILBase.WzdVideoPlayerClassName, null); // For MIPS kill all EVRALIXVideoPlayer process

                        smilregion.media.timer.Enabled = false;
                        smilregion.media.Close();
                        smilregion.media.Dispose();
                        smilregion.layoutExpired = true;
                        smilregion.hasExpired = false;
                        this.Controls.Remove(smilregion);
                        smilregion.Dispose();
                    }
                    
                }
				Parent.Smil_KeyDown(new object(), new KeyEventArgs(Keys.Back));
            }

            // Runs whether or not the layout finished, letting queued window messages be
            // processed.
            System.Windows.Forms.Application.DoEvents();
		}

        /// <summary>
        /// Case-insensitive suffix test against m_VideoEndings. For example, "clip.MP4" gives true,
        /// while "clip.mp4?x=1", null and empty give false.
        /// </summary>
        public bool IsVideo(string sUrl)
        {
            if (string.IsNullOrEmpty(sUrl))
            {
                return false;
            }
            
            // Get Extension
            foreach (string EachEnding in m_VideoEndings)
            {
                if (sUrl.ToLower().EndsWith(EachEnding))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Download

        private void Download_content(SMILPlaylistMang playlist)
        {
			string MediaAddress = null;
			string filepath = null;
			// playlist.index is reset and advanced once per item, so it always holds the current
			// item's position for GetFileNameAndPathfromIndex.
			playlist.index = 0;
            foreach (SMILPlayListItem item  in playlist.NewPlayList)
			{
				filepath = playlist.GetFileNameAndPathfromIndex(playlist.index, playlist.NewPlayList);
				// An existing file is reused only when status is true; otherwise the item is
				// fetched. A null result leaves item.Local null and shows Parent.m_Status.
				if (status && File.Exists(filepath))
				{
					mit2.WaitOne();
					item.Local = filepath;
					mit2.ReleaseMutex();
				}
				else
				{
	            	MediaAddress = DownloadFile(playlist, item, filepath);
					if (MediaAddress == null)
					{
						smilmessage.DownStat.Text = Parent.m_Status.ToString();
					}
					mit2.WaitOne();
					item.Local = MediaAddress;
					mit2.ReleaseMutex();
				}
                
				// These counters grow for every item, whether reused, downloaded or failed.
				filedowncount++;
				m_SlideIndex++;
				playlist.index++;

            }
        }

        /// <summary>
        /// Picks DownloadVideo for video extensions and DownloadPicture1 otherwise, and returns the
        /// resulting local address or null.
        /// </summary>
        private string DownloadFile(SMILPlaylistMang playlist, SMILPlayListItem item, string filepath)
        {
			string MediaAddress = null;
        	if (IsVideo(item.Url))
        	{
				if ((MediaAddress = playlist.DownloadVideo(this, item.Url, filepath)) == null)
				{
					return null;
				}
			}
			else
			{
            	if ((MediaAddress = playlist.DownloadPicture1(this, item.Url, filepath)) == null)
            	{
					return null;
				}
			}

			return MediaAddress;
        }


		# endregion
		

        #endregion
        #endregion
  		private void SMILMedia_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
            // The sound plays for every key, handled or not.
            Myparent.m_Sound.Play();

			// F15, F16 and F11 each open the same modal Volume dialog and return focus to this
			// form afterwards.
			if (e.KeyCode == System.Windows.Forms.Keys.F15)
			{
				Volume frmvol = new Volume(Myparent);
				frmvol.ShowDialog();
				frmvol.Dispose();
				this.Focus();
			}
			else if (e.KeyCode == Keys.F16)
			{
				Volume frmvol = new Volume(Myparent);
				frmvol.ShowDialog();
				frmvol.Dispose();
				this.Focus();
			}
			else if (e.KeyCode == Keys.F11)
			{
				Volume frmvol = new Volume(Myparent);
				frmvol.ShowDialog();
				frmvol.Dispose();
				this.Focus();
			}

			switch (e.KeyCode)
			{
				case Keys.Back:
				case Keys.Escape:
				case Keys.Menu:
				case Keys.F13:
                    this.smilmessage.Close();
                    this.smilmessage.Dispose();
					// Nulling before Close makes the Closing handler skip the message form it
					// would otherwise close and dispose a second time.
					this.smilmessage = null;
					this.Close();
					Parent.Smil_KeyDown(sender, e);
					break;
			}
		}

		/// <summary>
		/// Disposes the message form if still present, then flags every region and disposes it,
		/// removing only regions of type "image" from Controls. IsExpired is set just before the
		/// test, so that branch always runs. Finally it hides the form, clears Parent.smilmedia,
		/// stops Parent's timer and shows the parent.
		/// </summary>
		private void SMILMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
            if (this.smilmessage != null)
            {
                this.smilmessage.Close();
                this.smilmessage.Dispose();
            }

            IsExpired = true;
            if (IsExpired == true)
            {
                if (smilregions != null)
                {
                    foreach (SMILRegion smilregion in smilregions)
                    {
                        SMILNativeMethods.CloseWindow(SMILBase.WzdVideoPlayerClassName, null); // For MIPS kill all EVRALIXVideoPlayer process
                        smilregion.layoutExpired = true;
                        smilregion.hasExpired = false;
                        if (smilregion.regionOptions.type == "image") {
                            this.Controls.Remove (smilregion);
                        }
                        smilregion.Dispose();
                    }
                }
            }
            this.Hide();
			Parent.smilmedia = null;
            Parent.m_Timer.Enabled = false;
            Parent.Show(); //show activity page
            System.GC.Collect();
		}
	}
}
