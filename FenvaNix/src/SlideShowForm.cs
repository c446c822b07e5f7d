/*
 * Runs a slide show of pictures and videos in step with a BlankSignChannel form. Init picks the
 * source from settings, or reuses a playlist manager the blank form already holds for local media.
 * For an online feed, SignChannelConnect loads the feed, writes the flag file and calls Success,
 * which starts the PlaySlideShow thread. That thread loops until m_exiting, reads the
 * m_CurrentAction set by the button handlers, refreshes the playlist when the TTL expires,
 * downloads missing media and waits out each slide's duration in one-second steps; videos run as
 * an external player process whose exit code is mapped to form buttons. Dispose sets m_exiting,
 * cancels downloads, waits up to five seconds for the loop, saves the slide index, then aborts the
 * threads.
 */
using System;
using System.Text;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Threading;
using System.Net;




using OpenNETCF.WindowsCE;
using OpenNETCF.Drawing.Imaging;





namespace FenvaNix
{
	//-------------------------------------------------------------------------
	public class SlideShowForm : BaseForm, IForm, ITransitionable
	{
		#region Fields
		/// <summary>
		/// Don't love this solution but it is simple!
		/// </summary>



		private int m_DefaultDuration = 5;  // seconds





		/// <summary>
		/// Upper bound copied into SlideLimit; ConvertUrlToFilename resets the slide counter to 0
		/// once it passes this value, so local names run from 0 through 50.
		/// </summary>
		public const int FILELIMIT = 50;

		

		

		/// <summary>
		/// Millisecond multipliers: sec is used for Thread.Sleep waits, and min turns TickCount
		/// differences into whole minutes.
		/// </summary>
		private const int sec = 1000;
		private const int min = 1000 * 60;
		/// <summary>
		/// The value 100 is used as a 100 ms sleep step in StopVideo and the slide timer, and as
		/// the cap on the shown download percentage.
		/// </summary>
		private const int fileNameLength = 100;
		/// <summary>
		/// Minutes between server time syncs; TimeToSyncTime compares whole elapsed minutes against
		/// it.
		/// </summary>
		private const int CLOCK_UPDATE_PERIOD = 15; // minutes

		/// <summary>
		/// Worker threads started by Validate and Success; Dispose aborts and joins whichever one
		/// was created.
		/// </summary>
		private Thread m_SignChannelRegister;
		private Thread m_SignChannelSlidePlay;
		private SignHome objSignHome;
		private BlankSignChannel objBlankSignChan;
		/// <summary>
		/// Starts true so no loop runs before Init; both Init paths clear it, and Dispose sets it
		/// again to stop PlaySlideShow, the slide timer and new video starts.
		/// </summary>
		private bool m_exiting = true;
		private Bitmap m_Bitmap;
		private Graphics g;
		private int m_PlayBackCount;
		/// <summary>
		/// True for a feed-driven show; Init clears it when it reuses an existing playlist manager
		/// for local media, which turns off time sync, TTL refreshes and downloads in
		/// PlaySlideShow.
		/// </summary>
		private bool Isitsignchannel = true;
		/// <summary>
		/// Written by the button handlers and read by PlaySlideShow and Transition on other
		/// threads; None and Play both mean keep playing.
		/// </summary>
		private SlideShowAction m_CurrentAction = SlideShowAction.None;
		private string m_SlideShowUrl = string.Empty;
		private bool m_InternetConnected;
		private int WAIT = 2000;
		/// <summary>
		/// Guards m_SlideShowMode in EndVideoPlay and IsVideoPlaying, and serialises DoTransition.
		/// </summary>
		private object locker = new object();
		/// <summary>
		/// A clone of the incoming slide and the target surface during DoTransition; CopyRect draws
		/// from the clone onto the surface.
		/// </summary>
		private Bitmap m_bkgdImage;
		protected Graphics m_bkgdG;
		/// <summary>
		/// Created for each slide in PlaySlideShow and used by DoTransition under locker.
		/// </summary>
		private Transition m_transition;
		/// <summary>
		/// When set, the next Transition copies the whole frame at once and clears the flag.
		/// </summary>
		private bool m_SkipTransition;
		/// <summary>
		/// Shared download state: StopVideo polls m_Status while it is DOWNLOADING and sets
		/// m_InterruptDownload, which the DownloadVideo loop checks after each chunk.
		/// </summary>
		private DownloadVideoStatus m_Status = DownloadVideoStatus.NO_STATUS;
		private bool m_InterruptDownload;
		/// <summary>
		/// Read from SignHome in Init and passed to CreateTransition for every slide.
		/// </summary>
		private bool bPortrait;
		private static int SlideLimit = FILELIMIT;
		/// <summary>
		/// Lower-case suffixes that IsVideo matches against a lower-cased path, so '.MP4' also
		/// counts as video.
		/// </summary>
		public static string[] m_VideoEndings = new string[] { ".wmv", ".mp4", ".mpg" };

		/// <summary>
		/// Position in the playlist; Dispose saves it and GetLastIndexFromSettingsFile restores it.
		/// It can briefly go negative or past the end, and the top of each loop pass wraps it back
		/// into range.
		/// </summary>
		private int m_SlideIndex;
		private int m_LastClockUpdateTick;
		/// <summary>
		/// True while PlaySlideShow is inside its loop; Dispose polls it to give the loop up to
		/// five seconds to finish.
		/// </summary>
		private bool m_SlideShowRunning;
		private VideoPlay m_VideoPlay;
		private VideoForm m_VideoForm;
		/// <summary>
		/// While this is Video, the button handlers go to m_VideoPlay and PlaySlideShow idles;
		/// EndVideoPlay sets it back to Picture.
		/// </summary>
		private SlideShowMode m_SlideShowMode;
		/// <summary>
		/// Either created in Init and handed to the blank form, or taken from it, so the blank form
		/// and this show share one instance.
		/// </summary>
		private PlayListManager m_PlayListManager;
        #endregion

		#region ctors
		/// <summary>
		/// Init runs inside the constructor, so source selection and, when online, the direct feed
		/// load in SignChannelConnect finish before the caller gets the form.
		/// </summary>
		public SlideShowForm(SignHome objSignHomeArg, BlankSignChannel objBlankSignChanArg)
		{


			objSignHome = objSignHomeArg;
			objBlankSignChan = objBlankSignChanArg;
			Init();
        }
        #endregion

		#region Methods

		/// <summary>
		/// Win32 FindWindow from the Windows CE core library; a returned handle above zero means a
		/// window of that class exists.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("coredll.dll",
			 EntryPoint = "FindWindow", SetLastError = true)]
		private static extern int FindWindow(string strClassName, string strwindowName);

		public SlideShowAction GetCurrentAction()
		{
			return m_CurrentAction;
		}

		/// <summary>
		/// Reads and writes the same field as GetCurrentAction; a value set from another thread is
		/// seen by the slide timer at its next one-second check.
		/// </summary>
		public SlideShowAction CurrentAction
		{
			get
			{
				return m_CurrentAction;
			}
			set
			{
				m_CurrentAction = value;
			}
		}

		void UpdateClockMessage()
		{
			string sTime = DateTime.Now.ToShortTimeString();
			objBlankSignChan.SetClockValue(sTime);
		}

		/// <summary>
		/// Shows the pause text only while paused; any other action clears the status line,
		/// including messages such as download progress.
		/// </summary>
		void UpdateStatusMessage()
		{
			if (m_CurrentAction == SlideShowAction.Pause)
			{
				objBlankSignChan.SetStatusMessage("Paused!");
			}
			else
			{

				objBlankSignChan.SetStatusMessage(string.Empty);
			}
		}

		/// <summary>
		/// Called when the Left Button is pressed on mips.
		/// </summary>
		public void LeftButton()
		{
			// While a video plays, the press goes to the video player; otherwise it sets Previous,
			// which the slide timer turns into a step back of one slide.
			if (m_VideoPlay != null && m_SlideShowMode == SlideShowMode.Video)
			{
				m_VideoPlay.Left();
			}
			else
			{
				m_CurrentAction = SlideShowAction.Previous;
				UpdateStatusMessage();
			}


		}
        /// <summary>
        /// Called when the Right Button is pressed on mips.
        /// </summary>
        public void RightButton()
		{

			// Next ends the current slide's wait early, and the loop then advances by one as
			// usual.
			if (m_VideoPlay != null && m_SlideShowMode == SlideShowMode.Video)
			{
				m_VideoPlay.Right();
			}
			else
			{
				m_CurrentAction = SlideShowAction.Next;
				UpdateStatusMessage();
			}


		}

		/// <summary>
		/// Called when the Play or Pause Button is pressed on mips.
		/// </summary>
		public void PlayButton()
		{
			// Outside video, this toggles: Pause becomes Next, so playback resumes and moves on to
			// the next slide, and Play or None become Pause. A pending Next or Previous is left as
			// it is.
			if (m_VideoPlay != null && m_SlideShowMode == SlideShowMode.Video)
			{
				m_VideoPlay.Play();
			}
			else
			{
				if (m_CurrentAction == SlideShowAction.Pause)
				{
					m_CurrentAction = SlideShowAction.Next;
				}
				else if (m_CurrentAction == SlideShowAction.Play || m_CurrentAction == SlideShowAction.None)
				{
					m_CurrentAction = SlideShowAction.Pause;
				}

				// The platform pause call is made on every non-video press, whether it pauses or
				// resumes.
				if (SignHome.IsPXA())
				{
					Constants.Pause();
				}
				else if (objBlankSignChan.objSignHome.m_PlayList.ceProcess != null)
				{
					objBlankSignChan.objSignHome.m_PlayList.Pause();
				}

				UpdateStatusMessage();
			}


		}


		// Tells the blank form whether this is the sign channel so it can restart the player.
		public bool GetIsItSignChannel()
		{
			return Isitsignchannel;
		}

		// Returns the internet connection status.
		public bool Getm_InternetConnected()
		{
			return m_InternetConnected;
		}



		/// <summary>
		/// Blocks the caller until DownloadVideo leaves DOWNLOADING, re-posting the message every
		/// 100 ms, then closes the player window by class name; it does nothing when no download is
		/// running.
		/// </summary>
		private void StopVideo()
		{
			//---- wait for the download to be stopped
			if (m_Status == DownloadVideoStatus.DOWNLOADING)
			{
				objBlankSignChan.SetStatusMessage("Canceling Download please wait...");
				m_InterruptDownload = true;
				while (m_Status == DownloadVideoStatus.DOWNLOADING)
				{
					Utility.Log("waiting for download to be interrupted");
					objBlankSignChan.SetStatusMessage("Canceling Download please wait...");
					Thread.Sleep(fileNameLength);
				}
				Utility.CloseWindow(WzdVideoPlayerClassName, null);
			}
		}

		/// <summary>
		/// Order matters: m_exiting is set first so the loops stop, the download is cancelled, and
		/// up to five one-second waits let PlaySlideShow end before the index is saved and the
		/// threads are aborted.
		/// </summary>
		public void Dispose()
		{
			Utility.Log("Dispose of SlideShowForm called");
			m_exiting = true;
			StopVideo();
			for (int i = 0; i < 5; i++)
			{
				if (!m_SlideShowRunning)
				{
					break;
				}
				Thread.Sleep(sec);
			}
			// Saves the current index so GetLastIndexFromSettingsFile resumes there next time.
			XmlSSettings.updateSetting(WzdAppSettings, WzdAppSettings_SlideIndex, m_SlideIndex.ToString());


			if (m_SignChannelRegister != null)
			{
				m_SignChannelRegister.Abort();
				m_SignChannelRegister.Join();
			}
			if (m_SignChannelSlidePlay != null)
			{
				m_SignChannelSlidePlay.Abort();
				m_SignChannelSlidePlay.Join();
			}
			if (m_Bitmap != null)
			{
				m_Bitmap.Dispose();
			}
			if (g != null)
			{
				g.Dispose();
			}

			// Video player and video form cleanup runs only when the platform is not PXA.
			if (!IsPXA())
			{
				if (m_VideoPlay != null)
				{
					m_VideoPlay.CleanUp();

				}
				if (m_VideoForm != null)
				{
					m_VideoForm.CleanUp();
					m_VideoForm.Close();
				}
			}
			Utility.Log("Exiting Dispose of SlideShowForm");
		}



		private void Init_test()
		{
			if (!IsPXA())
			{
				m_VideoForm = new VideoForm(this);
			}
			m_PlayListManager = new PlayListManager();
		}  // method
   
		/// <summary>
		/// Tick count at which the current TTL period began. It is static, so all instances and the
		/// getter and setter below share it; PlaySlideShow restarts it after each refresh.
		/// </summary>
		private static int ttlStartTime=0;

		

		public int GetTtlStartTime()
        {

			return SlideShowForm.ttlStartTime;
        }


		public void SetTtlStartTime(int value) {
			SlideShowForm.ttlStartTime = value;
		}

		/// <summary>
		/// The path depends on whether the blank form already holds a playlist manager. Without
		/// one, a new manager is created and shared, the source URL is picked from the
		/// SlideShowSource setting and saved as the last state, and the feed loads at once when
		/// online. With one, local media from that manager is played and Success starts the player
		/// thread at once.
		/// </summary>
		public void Init()
		{
			
			
			bPortrait = objSignHome.IsPortrait;

   
			if (objBlankSignChan.GetPlaylistmanager() == null)
			{
				bool pxa = IsPXA();
				m_PlayListManager = new PlayListManager();
				objBlankSignChan.SetPlaylistmanager(m_PlayListManager);
				m_exiting = false;
				string sp = XmlSSettings.readSetting(WzdAppSettings, BaseForm.WzdAppSettings_SlideShowSource);
				// A missing source setting falls back to the sign channel.
				if (sp == null)
				{
					// this will be Compatible with the UI Manager
					sp = BaseForm.WzdAppSettings_SlideShowSource_SignChannel;
				}
				if (sp.Equals(BaseForm.WzdAppSettings_SlideShowSource_SignChannel))
				{
					m_SlideShowUrl = BaseForm.SignChannelUrl;
					objSignHome.SetLastState(WzdAppSettings_State_SlideShowSignChannel);
					XmlSSettings.updateSetting(WzdAppSettings, WzdAppSettings_LastState, WzdAppSettings_State_SlideShowSignChannel);
				}
				else if (sp.Equals(BaseForm.WzdAppSettings_SlideShowSource_RssFeed))
				{
					string url = XmlSSettings.readSetting(WzdAppSettings, WzdAppSettings_RSSURL);

					// An empty RSS URL shows an error for three seconds and closes the blank form
					// asynchronously, leaving m_SlideShowUrl empty.
					if (!string.IsNullOrEmpty(url))
					{
						m_SlideShowUrl = url;
						objSignHome.SetLastState(WzdAppSettings_State_SlideShowRSSFeed);
						XmlSSettings.updateSetting(WzdAppSettings, WzdAppSettings_LastState, WzdAppSettings_State_SlideShowRSSFeed);
					}
					else
					{
						objBlankSignChan.SetStatusMessage("Invalid rssURL Reset RSSFeed from Settings Menu");
						Thread.Sleep(3000);
						objBlankSignChan.BeginInvoke(new SlideShowForm.InvokeDelegate(objBlankSignChan.Close));
					}
				}
				else if (sp.Equals(BaseForm.WzdAppSettings_SlideShowSource_EVRALIXSignControl))
				{
					// Same handling as the RSS branch, but it reads the sign-control URL and
					// records its own last-state name.
					string dsiurl = XmlSSettings.readSetting(WzdAppSettings, WzdAppSettings_DSISIGNCONTROLPURL);

					if (!string.IsNullOrEmpty(dsiurl))
					{
						m_SlideShowUrl = dsiurl;
						objSignHome.SetLastState("SlideShowDSISignControl");
						XmlSSettings.updateSetting(WzdAppSettings, WzdAppSettings_LastState, "SlideShowDSISignControl");
					}
					else
					{
						objBlankSignChan.SetStatusMessage("Invalid rssURL Reset RSSFeed from Settings Menu");
						Thread.Sleep(3000);
						objBlankSignChan.BeginInvoke(new SlideShowForm.InvokeDelegate(objBlankSignChan.Close));
					}

				}




				objBlankSignChan.SlideShowURL = m_SlideShowUrl;

				// Screen size is cached in the shared BaseForm fields that DrawImage, GetImgSize2,
				// GetWidth and GetHeight read.
				BaseForm.m_ScreenWidth = Screen.PrimaryScreen.Bounds.Width;
				m_ScreenHeight = Screen.PrimaryScreen.Bounds.Height;

				
				// Starting offline shows the Wi-Fi symbol and skips the feed load, so Init starts
				// no player thread on this path.
				if (objSignHome.IsInternetConnected)
				{
					m_InternetConnected = true;
					objBlankSignChan.BlankSignChannel_HideWifiSymb();
					SignChannelConnect();
				}
				else
				{
					objBlankSignChan.BlankSignChannel_DispWifiSymb();
					objSignHome.GetLogging().logPrintf("Wifi diconnected");
				}

			}
			else
			{
				if (objBlankSignChan.GetPlaylistmanager() != null)
				{
					// Clearing SlideShowURL and Isitsignchannel marks the show as local media, not
					// feed-driven.
					objBlankSignChan.SlideShowURL = null;
					objSignHome.SetLastState(WzdAppSettings_State_SlideShowIntExtMemory);
					XmlSSettings.updateSetting(WzdAppSettings, WzdAppSettings_LastState, WzdAppSettings_State_SlideShowIntExtMemory);
					Isitsignchannel = false;
					m_exiting = false;
					m_PlayListManager = objBlankSignChan.GetPlaylistmanager();
					// Invoke runs Success on the blank form's thread and returns once the player
					// thread has started.
					objBlankSignChan.Invoke(new SlideShowForm.InvokeDelegate(Success));
				}

			}
		}

		/// <summary>
		/// The getter returns a clone, so callers own and dispose their copy while m_Bitmap stays
		/// here; the setter stores the given bitmap reference without copying it.
		/// </summary>
		public Bitmap CurrentSlide
		{
			get
			{
				if (m_Bitmap == null)
				{
					return null;
				}
				return (Bitmap)m_Bitmap.Clone();
			}
			set
			{
				m_Bitmap = value;
			}
		}

		private void m_timer_Tick(object sender, EventArgs e)
		{

		}
    



		/// <summary>
		/// Starts Register on its own below-normal-priority thread, which draws m_Bitmap once onto
		/// the blank form's graphics.
		/// </summary>
		public void Validate()
		{
			m_SignChannelRegister = new Thread(new ThreadStart(Register));
			m_SignChannelRegister.Priority = ThreadPriority.BelowNormal;
			m_SignChannelRegister.Name = "Register";
			m_SignChannelRegister.Start();
			objSignHome.GetLogging().logPrintf("Registration with signchannel");
		}

		private void Register()
		{
			Graphics g = objBlankSignChan.MyGraphics;
			DrawScreen(ref g);
		}

		public void Success()
		{
			m_SignChannelSlidePlay = new Thread(new ThreadStart(PlaySlideShow));
			m_SignChannelSlidePlay.Priority = ThreadPriority.Normal;
			m_SignChannelSlidePlay.Name = "PlaySlideShow";
			m_SignChannelSlidePlay.Start();
		}


		/// <summary>
		/// Any exception, including one from a null m_Bitmap, is logged instead of being thrown.
		/// </summary>
		public void DrawScreen(ref Graphics g)
		{
			try
			{
				DrawImage(g, m_Bitmap);
			}
			catch (Exception ex)
			{
				objSignHome.GetLogging().logPrintf(ex.ToString());
			}
		}

		// prints the time as well as the string
		private void tLog(string s)
		{
			Utility.Log(DateTime.Now + " " + s);
		}

		/// <summary>
		/// Without the orientation flag, the bitmap is drawn unscaled and centred, and only if it
		/// fits the screen. With the flag, it is scaled to GetImgSize's size, centred on a black
		/// screen-sized bitmap, and that bitmap is drawn at the origin. Example: an 800x600 image
		/// on a 1024x768 screen is placed at (112, 84).
		/// </summary>
		private void DrawImage(Graphics g, Bitmap bmp)
		{
			if (!objSignHome.getStatus().getorentation_status())
			{
				if (bmp.Width <= m_ScreenWidth && bmp.Height <= m_ScreenHeight)
				{
					int x = (m_ScreenWidth - bmp.Width) / 2;
					int y = (m_ScreenHeight - bmp.Height) / 2;
					g.DrawImage(bmp, x, y);
				}
			}
			else
			{

				// Building the frame off-screen lets the picture and its black borders replace the
				// screen in one draw.
				Bitmap original = new Bitmap(BaseForm.m_ScreenWidth, BaseForm.m_ScreenHeight);
				Graphics gg = Graphics.FromImage(original);
				gg.Clear(Color.Black);

			
				Size tmp = GetImgSize(bmp);
				Rectangle rect1 = new Rectangle(0, 0, bmp.Width, bmp.Height); 
				int x = (m_ScreenWidth - tmp.Width) / 2;
				int y = (m_ScreenHeight - tmp.Height) / 2;
				Rectangle rect2 = new Rectangle(x, y, tmp.Width, tmp.Height);
				gg.DrawImage(bmp, rect2, rect1, System.Drawing.GraphicsUnit.Pixel);
				g.DrawImage(original, 0, 0);

				// Purpose of adding this.
				// ^^^^^^^^^^^^^^^^^^^^^^^
				// To save the memory usage. Because of the GC it was taken long time and slow the slider.
				original.Dispose();
				gg.Dispose();
			}
		}

		/// <summary>
		/// Runs SignChannelConnect on its own below-normal-priority thread, so the caller does not
		/// block as it does with Init's direct call.
		/// </summary>
		private void StartSignChannelConnect()
		{
			var connect = new Thread(new ThreadStart(SignChannelConnect));
			connect.Priority = ThreadPriority.BelowNormal;
			connect.Name = "SignChannelConnect";
			connect.Start();
		}

		/// <summary>
		/// Loads the feed, stores it in the playlist manager, writes one 'url+duration' line for
		/// each item of the first channel to the flag file, then starts the player through Success.
		/// A null or empty feed shows a three-second dialog and closes the blank form; exceptions
		/// are only logged.
		/// </summary>
		private void SignChannelConnect()
		{
			try
			{

				// The repaint request goes through Invoke so it runs on the form's thread.
				objBlankSignChan.Invoke(new SlideShowForm.InvokeDelegate(objBlankSignChan.Invalidate));

				Thread.Sleep(sec);
				// check if the server is busy
				GenericFeed gFeed = new GenericFeed();
				
				ArrayList arrlst = gFeed.LoadRssFeed(m_SlideShowUrl);


				if (arrlst == null || arrlst.Count == 0)
				{
					StatusForm frmStatus = new StatusForm("No Valid Media to Display",3000);
					frmStatus.ShowDialog();
					frmStatus.Dispose();
					objBlankSignChan.BeginInvoke(new SlideShowForm.InvokeDelegate(objBlankSignChan.Close));
					return;
				}
				else
				{
					m_PlayListManager.UpdatePlayListFile(arrlst);
				}

				// Only the first channel is used; an item with PicUrl 'a.jpg' and Duration 8 is
				// written as the line 'a.jpg+8'.
				GenericFeedChannel gChannel = (GenericFeedChannel)arrlst[0];
				ArrayList arr = new ArrayList();
				foreach (GenericFeedItem item in gChannel.FeedItems)
				{
					arr.Add(item.PicUrl + "+" + item.Duration);
				}

				if (arr.Count > 0)
				{
					// Passing false overwrites the flag file instead of appending to it.
					using (StreamWriter writer = new StreamWriter(BaseForm.m_FlagFile, false))
					{
						foreach (string s in arr)
						{
							// write to the file
							writer.WriteLine(s);
						}
						writer.Close();
					}
					objBlankSignChan.Invoke(new SlideShowForm.InvokeDelegate(Success));
				}
				else
				{
					// no valid addresses found
					objBlankSignChan.BlankSignChannel_DispWifiSymb();
				}

			}
			catch (Exception ex)
			{
				Utility.Log(ex.ToString());
			}
		}

		private void SignChannelConnect_old()
		{

		}

		/// <summary>
		/// Setting the field to null after Dispose makes CurrentSlide return null instead of
		/// cloning a disposed bitmap, and makes a second call harmless.
		/// </summary>
		private void DisposeCurrentBitmap()
		{
			if (m_Bitmap != null)
			{
				m_Bitmap.Dispose();
				m_Bitmap = null;
			}
		}

		private void PlayRandomSlide()
		{
		}

		/// <summary>
		/// Used to skip video work on the PXA platform.
		/// </summary>
		private bool IsPXA()
		{
			if(Constants.Platform == Constants.PlatformBase.PXA)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Counts whole minutes, rounded down: with a period of 15, an elapsed 14 min 59 s gives 14
		/// and returns false.
		/// </summary>
		private bool TimeToSyncTime(int lastUpdateTime)
		{
			int elapsed = System.Environment.TickCount;
			int elapsedMinutes = (elapsed - lastUpdateTime) / min;
			if (elapsedMinutes >= CLOCK_UPDATE_PERIOD)
			{
				return true;
			}
			else
			{
				return false;
			}


		}

		/// <summary>
		/// Offline passes skip the sync and leave the timer as it is, so the sync happens on the
		/// first online pass after the period has run out.
		/// </summary>
		private void SyncTime()
		{
			if (!m_InternetConnected)
			{
				return;
			}

			if (TimeToSyncTime(m_LastClockUpdateTick))
			{
				Utility.SyncServerTime();
				m_LastClockUpdateTick = Environment.TickCount;

			}
		}

		/// <summary>
		/// The playlist TTL is read as minutes with a floor of two: '1' waits 2 minutes and '10'
		/// waits 10. A TTL that is not an integer makes int.Parse throw, which ends PlaySlideShow
		/// through its catch.
		/// </summary>
		private bool TimeToUpdate(int ttlStartTime,string ttl)
		{
			int elapsed = System.Environment.TickCount;
			int elapsedMinutes = (elapsed - ttlStartTime )/ min;

			Utility.Log("elapsedMinutes = " + elapsedMinutes +" TTL = " +ttl);
			
			if (elapsedMinutes >= Math.Max(2, int.Parse(ttl)))

            {
				return true;
			}
			else
			{
				return false;
			}


		}

		/// <summary>
		/// Here we always check for the internet connectivity  
		/// as the updating the internetConnection status will not change often
		/// we needed to put this with out of the slide bitmap update in a thread
		/// </summary>
		private void UpdateInternetConnectionStatus()
		{
			// Touches the Wi-Fi symbol only when the connection flag changes, and uses Invoke
			// because this runs on the player thread.
			Utility.Log(DateTime.Now + " UpdateInternetConnectionStatus");
			bool temp = m_InternetConnected;
			m_InternetConnected = objSignHome.IsInternetConnected;
			if (temp == m_InternetConnected)
			{
				return;
			}
			if (!m_InternetConnected)
			{
				objBlankSignChan.Invoke(new SlideShowForm.InvokeDelegate(objBlankSignChan.BlankSignChannel_DispWifiSymb));
			}
			else
			{
				objBlankSignChan.Invoke(new SlideShowForm.InvokeDelegate(objBlankSignChan.BlankSignChannel_HideWifiSymb));
			}
		}


		/// <summary>
		/// Returns true after refreshing the status once a whole minute has passed since StartTime,
		/// so the caller restarts its timer only then.
		/// </summary>
		private bool UpdateConnectionIcon(int StartTime)
		{
			int cur = Environment.TickCount;
			int elapsedMinutes = (cur - StartTime) / min;
			if (elapsedMinutes >= 1)
			{
                UpdateInternetConnectionStatus();                   
				return true;

			}
			return false;
		}

		/// <summary>
		/// Returns the saved slide index, or 0 when none is stored. Text that is not an integer
		/// makes int.Parse throw to the caller.
		/// </summary>
		private int GetLastIndexFromSettingsFile()
		{
			string last_index_string = XmlSSettings.readSetting(WzdAppSettings, WzdAppSettings_SlideIndex);
			if (last_index_string == null)
			{
				//---- this adds the new setting
				XmlSSettings.updateSetting(WzdAppSettings, WzdAppSettings_SlideIndex, "");
				// The setting was just written as an empty string, which starts at the first
				// slide.
				last_index_string = XmlSSettings.readSetting(WzdAppSettings, WzdAppSettings_SlideIndex).Trim();
				
			}

			int lastIndex = 0;
			if (!string.IsNullOrEmpty(last_index_string))
			{
				lastIndex = int.Parse(last_index_string);
			}
			return lastIndex;
		}

		/// <summary>
		/// Returns false only when the fetched stamp differs from the stored one, after saving the
		/// new stamp; PlaySlideShow reloads the playlist only on false. A null stamp, a first-seen
		/// stamp (which is saved), an unchanged stamp or an exception all return true.
		/// </summary>
		private bool newpublish()
		{
			// The publish stamp is fetched from the URL in WzdAppSettings_DSISIGNCONTROLLURL and
			// compared with the one kept under WzdAppSettings_DSISIGNCONTROLURL_LAST_PUBLISH.
			string last_publish_url = XmlSSettings.readSetting(WzdAppSettings, WzdAppSettings_DSISIGNCONTROLLURL);
			try
			{
				GenericFeed gFeedLoad = new GenericFeed();

				string check_last_publish_string = gFeedLoad.LoadRssFeed_lastpublished(last_publish_url);

				if (check_last_publish_string == null)
					return true;

				string last_publish_string = XmlSSettings.readSetting(WzdAppSettings, WzdAppSettings_DSISIGNCONTROLURL_LAST_PUBLISH);

				if (last_publish_string == null)
				{
					//---- this adds the new setting
					XmlSSettings.updateSetting(WzdAppSettings, WzdAppSettings_DSISIGNCONTROLURL_LAST_PUBLISH, check_last_publish_string);
					return true ;
				}
				else
				{
				    if (last_publish_string == check_last_publish_string)
						return true;
				    else
				    {
						if (last_publish_string != check_last_publish_string)
						{
							XmlSSettings.updateSetting(WzdAppSettings, WzdAppSettings_DSISIGNCONTROLURL_LAST_PUBLISH, check_last_publish_string);
							return false;
						}
					}
				}   
            }

			catch (Exception)
			{
				return true;
			}

			return true;	 


		}


		/// <summary>
		/// This method is the meat and potatoes of the slideshow. It keeps the
		/// slides and videos running till you hit pause on the Mips device,
		/// or until it fails a number of times.
		/// </summary>
		private void PlaySlideShow()
		{
			// Supplies the transition for each new Slide built below.
			TransitionMgr tran = new TransitionMgr();

			// Restarts the shared TTL timer, so the first refresh waits a full TTL after start.
			ttlStartTime = System.Environment.TickCount;  

			m_LastClockUpdateTick = System.Environment.TickCount;
			int updateConnectionIconStartTime = System.Environment.TickCount;
			int count = 0;
			// Counts missing local files over the whole run; the fourth one closes the show.
			int missingFilecount = 0;


			// Get the index
			m_SlideIndex = GetLastIndexFromSettingsFile();
			if (Isitsignchannel)
			{
				m_PlayListManager.ClearDir();
			}

			// Marks the slide player as active
			m_SlideShowRunning = true;
			try
			{
				while (!m_exiting)
				{
					Utility.PrintMemory("playSlideShow");
					// A pause idles in one-second steps while pumping messages, and nothing moves
					// on until a button changes the action.
					if (m_CurrentAction == SlideShowAction.Pause)
					{
						Application.DoEvents();
						Thread.Sleep(sec);
						continue;
					}

					// if we are playing a video we don't want to do anything until its finished
					// and it sets the status back to SlideShowAction.Play
					// also, if the device was paused...it too would exit this loop
					if (m_SlideShowMode == SlideShowMode.Video)
					{
						Application.DoEvents();
						Thread.Sleep(sec);
						continue;
					}

					// Syncing time and updating the playlist
					if (Isitsignchannel)
					{

						SyncTime();




						// if time is up...update the slidelist with the rss feed
						if (TimeToUpdate(ttlStartTime,m_PlayListManager.TTL))
						{

							count++;

							// With the sign-control flag set, the playlist reloads only when
							// newpublish reports a changed stamp, but the TTL timer restarts
							// either way.
							if (objSignHome.signcontrolflag == true)
							{
								//---------------------------------
								// Publish time is checked here
								if (newpublish() == false)
								{
									if (m_InternetConnected)
									{
										m_PlayListManager.UpdatePlayListFile(m_SlideShowUrl);
									}
									m_PlayListManager.ClearDir();
								}

								ttlStartTime = Environment.TickCount;
								//--------------------------------
							}
							else
							{
								// Without the flag, each expired TTL reloads the playlist when
								// online; ClearDir runs even when offline.
								if (m_InternetConnected)
								{
									m_PlayListManager.UpdatePlayListFile(m_SlideShowUrl);
								}
								m_PlayListManager.ClearDir();
								ttlStartTime = Environment.TickCount;
							}
                        
						}

						// Update the internet connection symbol at the bottom left part.
						if (UpdateConnectionIcon(updateConnectionIconStartTime))
						{
							updateConnectionIconStartTime = System.Environment.TickCount;
						}
					}

					// Wrap around logic
					if (m_SlideIndex > m_PlayListManager.IndexOfLastSlide)
					{
						m_SlideIndex = 0;
					}
					else if (m_SlideIndex < 0)
					{
						m_SlideIndex = m_PlayListManager.IndexOfLastSlide;
					}


					// With no valid slides left, the show reports it, waits three seconds, closes
					// the blank form and ends the thread.
					if (m_PlayListManager.GetNumberOfValidSlides() == 0)
					{
						objBlankSignChan.SetStatusMessage("No Valid Media to Display");
						Thread.Sleep(3000);
						objBlankSignChan.BeginInvoke(new SlideShowForm.InvokeDelegate(objBlankSignChan.Close));
						return;
					}

					// Invalid entries are skipped one index at a time; the wrap check above keeps
					// the index in range, and the count check ensures a valid entry exists.
					if (!m_PlayListManager.IsMediaValid(m_SlideIndex))
					{
						m_SlideIndex++;
						continue;
					}




					string mediaURL = m_PlayListManager.GetUrlFromIndex(m_SlideIndex);
					string filePath = null;
					// Feed slides use a local file path from the manager; local-media slides use
					// their URL as the path.
					if (Isitsignchannel)
					{
						filePath = m_PlayListManager.GetFileNameAndPathfromIndex(m_SlideIndex);
					}
					else
					{
						filePath = mediaURL;
					}
   

                    
					// A missing or non-positive duration keeps the five-second default; '12' gives
					// twelve one-second timer steps.
					int duration = m_DefaultDuration;
					// get the duration from the playlist
					string sDuration = m_PlayListManager.GetDurationUsingIndex(m_SlideIndex);

					// An item with no duration arrives as -1 and keeps the default.
					if (sDuration != null && int.Parse(sDuration) > 0)
					{
						duration = int.Parse(sDuration);
					}




					UpdateStatusMessage();
					// check if the media is a video file
					if (m_CurrentAction != SlideShowAction.Pause && IsVideo(filePath))
					{
						// if it is a Media files
						if (IsPXA())
						{
							// On PXA, videos are skipped without being played.
							m_SlideIndex++;
						}
						else
						{

							// A missing video is downloaded first; a failed download marks the
							// entry invalid so later passes skip it.
							if (!File.Exists(filePath))
							{
								if (DownloadVideo(mediaURL, filePath) == null)
								{
									m_PlayListManager.UpdateMediaStatusUsingIndex(m_SlideIndex, false);
									m_SlideIndex++;
									continue;
								}
							}

							//by here we know the video is there...lets play the video
							if (!PlayVideo(filePath))
							{
								// A failed playback marks the entry invalid; the index moves on
								// either way.
								m_PlayListManager.UpdateMediaStatusUsingIndex(m_SlideIndex, false);

							}
							//continue to the next file........
							m_SlideIndex++;
						}
					}
					else
					{
						// Missing feed pictures are downloaded on demand; for local media, a
						// missing file counts toward the close limit instead.
						if (!File.Exists(filePath))
						{
                            if (Isitsignchannel) 
							{
								// try to download the picture
								if (DownloadPicture1(mediaURL, filePath) == null)
								{
									//If the signchannel media wasn't available, play
									//a random transition.         
									PlayRandomSlide();
									m_SlideIndex++;
									continue;
								}
							}
							else
							{
								
									// On the fourth missing local file, when the counter is
									// already 3, the blank form is closed and the thread returns.
									if (missingFilecount > 2)
									{
										objBlankSignChan.BeginInvoke(new SlideShowForm.InvokeDelegate(objBlankSignChan.Close));
										return;
									}
									else
									{
										missingFilecount++;
										//That slide is missing, skip to the next slide
										m_SlideIndex++;
										continue;
									}
							}
						}



						// The blank form loads the file into its slide bitmap; a failure marks the
						// entry invalid and moves on.
						if(!objBlankSignChan.UpdateSlideBitmap(filePath))
						{
							m_PlayListManager.UpdateMediaStatusUsingIndex(m_SlideIndex, false);
							m_SlideIndex++;
							continue;
						}



						// Stores the new transition in m_transition for DoTransition, then posts
						// the repaint with BeginInvoke so this thread does not wait for the paint.
						Slide slide = new Slide(tran.GetTransition(), duration);
						m_transition = FenvaNix.Transition.CreateTransition(bPortrait, slide, this);
						UpdateClockMessage();
						objBlankSignChan.BeginInvoke(new SlideShowForm.InvokeDelegate(objBlankSignChan.Invalidate));


						//---- this is the slides timer

						bool continueTransition = true;
						// Slide timer: one pass for each second of duration, each made of up to
						// ten 100 ms sleeps so an exit is seen quickly. Next or Previous set
						// during a pass is acted on at the start of the following pass.
						for (int i = 0; i < duration && continueTransition && !m_exiting; i++)
						{
							switch (m_CurrentAction)
							{
								case SlideShowAction.Next:
									m_CurrentAction = SlideShowAction.None;
									continueTransition = false;
									break;

								// Previous subtracts two so that, after the increment below, the
								// index ends one slide back: 7 becomes 5, then 6.
								case SlideShowAction.Previous:
									m_CurrentAction = SlideShowAction.None;
									continueTransition = false;

									m_SlideIndex -= 2;  // 1 for the head of the current slide + 1 for the 2 slides back


									break;

								default:
									Application.DoEvents();
									for (int j = 0; j < 10 && !m_exiting; j++)
									{
										Thread.Sleep(fileNameLength);
									}
									break;
							}
						}

						// A slide that ends while paused keeps its index, so the loop comes back
						// to the same entry after resuming.
						if (m_CurrentAction != SlideShowAction.Pause)
						{
							m_SlideIndex++;
						}
					}


				}  // while
			}
			catch (Exception ex)
			{
				Utility.Log("Exception in PlaySlideShow " + ex.ToString());
			}
			finally
			{
				// Cleared in finally so that Dispose's wait ends even after an exception.
				m_SlideShowRunning = false;
			}

			Utility.Log("Exiting PlaySlideShow()");
		}



		/// <summary>
		/// Fetches a JPEG rendition of sUrl sized for the frame type and streams it to localpath.
		/// Returns localpath, or null when offline, on a response with no positive length, on an
		/// error, or when nothing was written; if the inner copy returns nothing, any file it left
		/// is deleted.
		/// </summary>
		public string DownloadPicture1(string sUrl,string localpath)
		{
			if (!m_InternetConnected)
			{
				objBlankSignChan.SetStatusMessage(string.Empty);
				return null;
			}

			objBlankSignChan.SetStatusMessage("Downloading Slide");


			WebResponse response = null;
			Stream receiveStream = null;
			string url = sUrl;
			string qmiddle = "?";
			try
			{
				// Size parameters are joined with '&' when the URL already has a query and with
				// '?' otherwise; 'p.jpg?id=3' on a DSSP2200 frame gets
				// '&format=JPEG,width=1366,height=768'.
				if (url.IndexOf('?') != -1)
				{
					qmiddle = "&";
				}

			if (FrameType == DSMF8104)
			{
				url = url + qmiddle + "format=JPEG,width=800,height=600";
			}
			else if (FrameType == DSMF8115)
			{
				url = url + qmiddle + "format=JPEG,width=1024,height=768";
			}
			else if (FrameType == DSSP2200)
			{
				url = url + qmiddle + "format=JPEG,width=1366,height=768";
			}
			else
			{
				// Any other frame type gets the 800x600 rendition.
				url = url + qmiddle + "format=JPEG,width=800,height=600";
			}

				Uri uri = new Uri(url);

				WebRequest wReq = WebRequest.CreateDefault(uri);

				wReq.ContentType = "text/plain";
				wReq.Timeout = 10000;  //10 sec
				response = wReq.GetResponse();

				receiveStream = response.GetResponseStream();

				// A response with no positive Content-Length counts as no picture; the finally
				// block still closes the stream and response.
				if (response.ContentLength <= 0)
				{
					return null;
				}


				//This needs to return the filename so the Slide has something
				//to work with and load...probably not the best solution
				string sFile = DownloadPicture1(receiveStream, (int)response.ContentLength, sUrl,localpath);

				if (string.IsNullOrEmpty(sFile))
				{
					//test to see if a file was created or not
					if (File.Exists(localpath))
					{
						File.Delete(localpath);
						tLog("Bad picture deleted");
					}
				}
                


				return sFile;
			}
			catch (Exception ex)
			{
                Utility.Log(ex.ToString());
				return null;
			}
			finally
			{
				if (receiveStream != null)
					receiveStream.Close();
				if (response != null)
					response.Close();
				if (!m_exiting)
					objBlankSignChan.SetStatusMessage(string.Empty);
			}
		}


		/// <summary>
		/// Copies up to ContentLength bytes and creates the file only when the first bytes arrive,
		/// so an empty stream leaves no file. Returns localpath if anything was written, even if
		/// the stream ended early, and null otherwise.
		/// </summary>
		private string DownloadPicture1(Stream ReceiveStream, int ContentLength, string sUrl, string localpath)
		{
			try
			{
				int offset = 0;
				int Size = ContentLength;
				int BytesDownloaded;
				// The buffer is at least one byte and at most 512,000: a 200,000-byte picture gets
				// a 200,000-byte buffer, and a 2,000,000-byte one is read in 512,000-byte chunks.
				byte[] bytes = new byte[Math.Max(1, Math.Min(ContentLength, 512000))];

				//need local storage space to stream the response in
				FileStream fileStream = null;
				try
				{
					while (Size > 0)
					{
						// Reading at most the remaining Size stops the copy at the advertised
						// length.
						BytesDownloaded = ReceiveStream.Read(bytes, 0, Math.Min(bytes.Length, Size));
						if (BytesDownloaded == 0)
						{
							break;
						}
						if (fileStream == null)
						{
							fileStream = new FileStream(localpath, FileMode.Create);
						}
						fileStream.Write(bytes, 0, BytesDownloaded);
						offset += BytesDownloaded;
						Size -= BytesDownloaded;
					}
				}
				finally
				{
					if (fileStream != null)
					{
						fileStream.Close();
					}
				}

				if (offset <= 0)
				{
					return null;
				}
				return localpath;

			}
			catch (Exception ex)
			{
				Utility.Log(ex.ToString());
				return null;
			}
		}

		/// <summary>
		/// Decodes the file through the Windows CE imaging COM factory, has it build a 24-bit
		/// bitmap at GetImgSize2's screen-fitted size with bicubic interpolation, and returns the
		/// CenterPicture result. A missing file or decode error returns null, and the finally block
		/// releases each COM object that was created.
		/// </summary>
		public Bitmap FileToImageConvert(string sPath)
		{
			IImage Iimg = null;
			IBitmapImage IbitImg = null;
			IImagingFactory objIFactory = null;
			if (!File.Exists(sPath))
			{
				Utility.Log("File not found: " + sPath);
				return null;
			}

			try
			{
				if (String.IsNullOrEmpty(sPath))
				{
					return null;
				}
				objIFactory = new ImagingFactoryClass();
				objIFactory.CreateImageFromFile(sPath, out Iimg);
				ImageInfo pimgInfo;
				Iimg.GetImageInfo(out pimgInfo);

				Size tmp = GetImgSize2((int)pimgInfo.Width, (int)pimgInfo.Height);
				objIFactory.CreateBitmapFromImage(
					Iimg,
					(uint)tmp.Width,
					(uint)tmp.Height,
					System.Drawing.Imaging.PixelFormat.Format24bppRgb,
					InterpolationHint.InterpolationHintBicubic,
					out IbitImg);


				return CenterPicture(ImageUtils.IBitmapImageToBitmap(IbitImg));

			}
			catch (Exception exp)
			{
				Utility.Log("Exception FileToImageConvert path = " + sPath + " " + exp.ToString());
				return null;
			}
			finally
			{
				if (objIFactory != null)
				{
					if (System.Runtime.InteropServices.Marshal.IsComObject(objIFactory)) System.Runtime.InteropServices.Marshal.ReleaseComObject(objIFactory);
					objIFactory = null;
				}
				if (IbitImg != null)
				{
					if (System.Runtime.InteropServices.Marshal.IsComObject(IbitImg)) System.Runtime.InteropServices.Marshal.ReleaseComObject(IbitImg);
					IbitImg = null;
				}
				if (Iimg != null)
				{
					if (System.Runtime.InteropServices.Marshal.IsComObject(Iimg)) System.Runtime.InteropServices.Marshal.ReleaseComObject(Iimg);
					Iimg = null;
				}
			}


		}

        /// <summary>
        /// Fits the image to the screen by its longer side and keeps the aspect ratio: landscape
        /// images get the screen width and a scaled height, while portrait or square ones get the
        /// screen height and a scaled width. On 800x600, 1600x1200 has ratio 2 and gives 800x600,
        /// and 300x400 has ratio 1.5 and gives 450x600; an image exactly the screen size is
        /// returned unchanged.
        /// </summary>
        private Size GetImgSize2(int Width, int Height)
        {
			double ratio;
			int hh ,ww;
			bool bLandscape;

			int sub = 0;
			if (Width > BaseForm.m_ScreenWidth || Height > BaseForm.m_ScreenHeight)
			{

				//---------------------------------------------------------------------
				//the picture is larger than the screen, so we scale it down
				bLandscape = (Width > Height);
				if (bLandscape == true)
				{
					ratio = (double.Parse(Width.ToString() + ".0") / double.Parse(BaseForm.m_ScreenWidth.ToString() + ".0"));
					double sizeH = double.Parse(Height.ToString() + ".0") / double.Parse(ratio.ToString());
					double roundedValue = Math.Round(sizeH);
					hh = short.Parse(roundedValue.ToString());
					return new Size(BaseForm.m_ScreenWidth, hh - sub);
				}
				else
				{
					ratio = (double.Parse(Height.ToString() + ".0") / double.Parse(BaseForm.m_ScreenHeight.ToString() + ".0"));
					double sizeW = (double.Parse(Width.ToString() + ".0") / double.Parse(ratio.ToString()));
					double roundedValue = Math.Round(sizeW);
					ww = short.Parse(roundedValue.ToString());
					return new Size(ww, BaseForm.m_ScreenHeight);
				}
				//---------------------------------------------------------------------
			}
			else if (Width < BaseForm.m_ScreenWidth || Height < BaseForm.m_ScreenHeight)
			{
				//---------------------------------------------------------------------
				//the picture is smaller than the screen, so we scale it up
				bLandscape = (Width > Height);
				if (bLandscape == true)
				{
					ratio = (double.Parse(BaseForm.m_ScreenWidth.ToString() + ".0") / double.Parse(Width.ToString() + ".0"));
					double sizeH = (double.Parse(Height.ToString() + ".0") * double.Parse(ratio.ToString()));
					double roundedValue = Math.Round(sizeH);
					hh = short.Parse(roundedValue.ToString());
					return new Size(BaseForm.m_ScreenWidth, hh - sub);
				}
				else
				{
					ratio = (double.Parse(BaseForm.m_ScreenHeight.ToString() + ".0") / double.Parse(Height.ToString() + ".0"));
					double sizeW = (double.Parse(Width.ToString() + ".0") * double.Parse(ratio.ToString()));
					double roundedValue = Math.Round(sizeW);
					ww = short.Parse(roundedValue.ToString());
					return new Size(ww, BaseForm.m_ScreenHeight);
				}
				//---------------------------------------------------------------------
			}
			else
			{
				//---------------------------------------------------------------------
				//they are equals, just return it
				return new Size(Width, Height);
				//---------------------------------------------------------------------
			}
        }

        /// <summary>
        /// This takes the path from the playlist and converted to a local path to 
        /// write to.
        /// </summary>
        /// <param name="sUrl">The url to the media</param>
        /// <returns>The calculated file name with its index</returns>
        public string ConvertUrlToFilename(string sUrl)
		{

			// Names come from the SignHome slide counter, which resets to 0 once it passes
			// SlideLimit. Videos get '.mp4' and everything else '.jpg': counter 7 with 'clip.WMV'
			// gives '7.mp4', and counter 51 with 'a.png' resets and gives '0.jpg'.
			int index = objSignHome.GetSlideIndex();

			if (index > SlideLimit)
			{
				objSignHome.SetSlideIndex(0);
				index = 0;
			}

			if (IsVideo(sUrl))
			{
				return index + ".mp4";
			}
			else if (sUrl.IndexOf('?') == -1)
			{
				return index + ".jpg";
			}
			else if (IsVideo(sUrl))
			{
				return index + ".mp4";
			}
			else
			{
				return index + ".jpg";
			}
		}

		/// <summary>
		/// This takes the path from the playlist and determines whether it is a video if file
		/// or not.
		/// </summary>
		/// <param name="sUrl">The url to the media</param>
		/// <returns>Local True False to if the file is a video or not</returns>
		private bool IsVideo(string sUrl)
		{
			// Null or empty paths are not videos. Matching lower-cases the input and needs the
			// suffix at the very end, so 'a.mp4?x=1' is not a video.
			if (string.IsNullOrEmpty(sUrl))
			{
				return false;
			}
			foreach (string s in m_VideoEndings)
			{
				if (sUrl.ToLower().EndsWith(s))
				{
					return true;
				}
			}
			return false;
		}

		private string DownloadVideo2(string sUrl)
		{
			return null;
		}

		/// <summary>
		/// this will download the video to the given local path
		/// </summary>
		/// <param name="sUrl">the media url link from the playlist</param>
		/// <returns></returns>
		/// 

		public string DownloadVideo(string sUrl,string sPath)
		{
			// Streams sUrl to sPath in chunks of up to 512,000 bytes, showing a percentage and
			// checking m_InterruptDownload after each chunk. A missing Content-Length returns null
			// before m_Status changes; otherwise the status ends as SUCCESS, FAIL or
			// DOWNLOAD_INTERRUPT, only SUCCESS returns sPath, and FAIL or an interrupt deletes the
			// file.
			BinaryReader binReader = null;
			Stream receiveStream = null;
			WebResponse response = null;
			FileStream fs = null;
			BinaryWriter fileWriter = null;
			byte[] buffer = null;
			int nBytesDownloaded = 0;
			try
			{
				Uri uri = new Uri(sUrl);
				WebRequest wReq = WebRequest.CreateDefault(uri);
                
				wReq.ContentType = "text/plain";
				wReq.Timeout = 30000;  //30 seconds
				response = wReq.GetResponse();

				receiveStream = response.GetResponseStream();
				if (response.ContentLength <= 0)
				{
					return null;
				}
				int ContentLength = (int)response.ContentLength;
				
				tLog("video size " + ContentLength);
				tLog("Storage path " + sPath);
				binReader = new BinaryReader(receiveStream, System.Text.Encoding.ASCII);
				fs = new FileStream(sPath, FileMode.Create);
				fileWriter = new BinaryWriter(fs);
				
				int limit = 512000;  //512 k
				if (ContentLength < limit)
				{
					limit = ContentLength;
				}

				buffer = new byte[limit];
				objBlankSignChan.SetStatusMessage("Downloading Video");

				m_Status = DownloadVideoStatus.DOWNLOADING;
				m_InterruptDownload = false;
				while (nBytesDownloaded < ContentLength && !m_InterruptDownload && buffer.Length > 0)
				{
					buffer = binReader.ReadBytes(limit);
					fileWriter.Write(buffer);
					fileWriter.Flush();
					// The count grows by the bytes read; an empty read means the stream ended
					// early and stops the loop.
					nBytesDownloaded += buffer.Length;
					
					if (m_InterruptDownload)
					{
						Utility.Log("Video Download Interrupted ");
						break;
					}
					// Example: 256,000 of 1,024,000 bytes shows 25%, and the shown value is capped
					// at 100.
					double pctDone = ((double)nBytesDownloaded / (double)ContentLength) * 100d;
					string msg = "Downloading " + nBytesDownloaded + " of " + ContentLength;
					msg = "Downloading video " + (int)Math.Min(fileNameLength, pctDone) + "%";
					tLog(msg);
					objBlankSignChan.SetStatusMessage(msg);
					Application.DoEvents();
				}

				// Fewer bytes than advertised, with no interrupt, counts as FAIL.
				if (nBytesDownloaded < ContentLength && !m_InterruptDownload)
				{
					tLog("BytesDownloaded<ContentLength");
					m_Status = DownloadVideoStatus.FAIL;
				}
				else if (m_InterruptDownload)
				{
					m_Status = DownloadVideoStatus.DOWNLOAD_INTERRUPT;
				}
				else
				{
					m_Status = DownloadVideoStatus.SUCCESS;
				}

			}
			catch (Exception ex)
			{
				tLog("DownloadVideo Error: " + ex.Message);
				m_Status = DownloadVideoStatus.FAIL;
			}
			finally
			{
				tLog("Finally of DownloadVideo");
				//---- this will fix the closing issue
				if (!m_InterruptDownload)
				{
					if (binReader != null)
						binReader.Close();
				}
				
				if (fileWriter != null)
					fileWriter.Close();
				if (fs != null)
					fs.Close();
				if (!m_InterruptDownload)
				{
					if (receiveStream != null)
						receiveStream.Close();
					if (response != null)
						response.Close();
				}
				tLog("Checking..." + m_Status.ToString());


				if ((m_Status == DownloadVideoStatus.DOWNLOAD_INTERRUPT) || (m_Status == DownloadVideoStatus.FAIL))
				{
					tLog("Deleting bad video " + sPath);
					if (!string.IsNullOrEmpty(sPath))
					{
						//test to see if a file was created or not
						if (File.Exists(sPath))
						{
							File.Delete(sPath);
							tLog("Bad video deleted");
						}
					}
				}
				else if (m_Status == DownloadVideoStatus.NO_SPACE)
				{
					tLog("Disk is full");
				}
					else
				{
					tLog("DownloadVideo Done");
					objBlankSignChan.SetStatusMessage(string.Empty);
				}
			}



			if (m_Status == DownloadVideoStatus.SUCCESS)
			{
				return sPath;
			}

			return null;
		}

		/// <summary>
		/// Leaves video mode; PlaySlideShow goes back to pictures at its next one-second check.
		/// </summary>
		public void EndVideoPlay()
		{
			lock (locker)
			{
				m_SlideShowMode = SlideShowMode.Picture;
			}
		}

		public bool IsVideoPlaying
		{
			get
			{
				lock (locker)
				{
					return m_SlideShowMode == SlideShowMode.Video;
				}
			}
		}

		private bool IsCePlayerPlaying()
		{
			int h = FindWindow("MPContainerWindow", null);
			if (h > 0)
			{
				return true;
			}
			return false;
		}


		private bool IsEVRALIXPlayerPlaying()
		{
			int h = FindWindow(WzdVideoPlayerClassName, null);
			if (h > 0)
			{
				return true;
			}
			return false;
		}



		// The actual method for playing the video
		private bool PlayVideo(string filePath)
		{
			// If we are exiting, we don't want to start a video
			if (m_exiting)
			{
				// Returning true while exiting keeps the caller from marking the entry invalid.
				return true;
			}

			int result = 0; int Exit_Code = 0;

			// Mute the sound first
		    objSignHome.StopMusic();
			NativeMethods.ProcessInformation Info;

			Info = new NativeMethods.ProcessInformation();
			// Starts the player executable with the file path as its command line and blocks this
			// thread until the process ends (uint.MaxValue is an infinite wait). It then closes
			// both handles and maps the exit code; a CreateProcess result of 0 means the player
			// did not start and is reported as failure.
			result = NativeMethods.CreateProcess(BaseForm.WzdBinPath + WzdVideoPlayer,
				filePath, IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, new byte[128], out Info);
			if (result != 0)
			{
				NativeMethods.WaitForSingleObject(Info.hProcess.ToInt32(), uint.MaxValue);
				Process.GetExitCodeProcess(Info.hProcess.ToInt32(), ref Exit_Code);
				NativeMethods.CloseHandle(Info.hThread.ToInt32());
				NativeMethods.CloseHandle(Info.hProcess.ToInt32());
				return HandleEventFromMipsPlayer(Exit_Code);
			}


			return false;
		}

		/// <summary>
		/// Exit code -1 shows a failure message and returns false. Codes 1, 3 and 4 post the blank
		/// form's Menu, Back and Power button handlers, and all other codes return true with no
		/// further action.
		/// </summary>
		private bool HandleEventFromMipsPlayer(int ExitCode)
		{
			Utility.Log("Video Exit Code = " + ExitCode);
			bool result = true;
			switch (ExitCode)
			{
				case -1:
					objBlankSignChan.SetStatusMessage("Failed to play Video");
					result = false;
					break;
				case 1:
					objBlankSignChan.BeginInvoke(new SlideShowForm.InvokeDelegate(objBlankSignChan.MenuButton));
					break;
				case 3:
					objBlankSignChan.BeginInvoke(new SlideShowForm.InvokeDelegate(objBlankSignChan.BackButton));
					break;
				case 4:
					objBlankSignChan.BeginInvoke(new SlideShowForm.InvokeDelegate(objBlankSignChan.PowerButton));
					break;
				case 0:
					break;
				case 2:
					break;
				case 259:
					break;
			}

			return result;
		}

		private void PlayVideo_org(string filePath)
		{
			m_SlideShowMode = SlideShowMode.Video;
			System.Diagnostics.Process process;
			System.Diagnostics.ProcessStartInfo startInfo;

			// This method takes long to do because it has 
			// to create a new instance of the old video player while its still
			// playing
			bool bDone = false;
			startInfo = new System.Diagnostics.ProcessStartInfo();
			startInfo.FileName = WzdBinPath + WzdVideoPlayer;
			while (!bDone)
			{
			try
			{
				//attemp to play the video
				startInfo.Arguments = filePath;
				process = new System.Diagnostics.Process();
				process.StartInfo = startInfo;
				process.Start();

				//Wait for a sec to check if the video opened
				Thread.Sleep(sec);
				bool bPlaying = true;
				while (bPlaying && !m_exiting)
				{
					Thread.Sleep(sec);
					// This will check to see if the window is still up
					// ie: the video is still playing
					bPlaying = IsEVRALIXPlayerPlaying();
					Application.DoEvents();
				}//while


				process.Dispose();
				bDone = true;
			} //try    

			catch (Exception ex)
			{
				Utility.Log("PlayVideo : " + ex.ToString());
			}
			}
			// The video is finished playing, so unset the variable that says
			// a video is playing so the slideshow can continue

			Utility.Log("PlayVideo : Finished PlayBackCount = " + (m_PlayBackCount = m_PlayBackCount + 1));

			m_SlideShowMode = SlideShowMode.Picture;
		}




		private void StartTestXML()
		{
			var connect = new Thread(new ThreadStart(TextXML));
			connect.Priority = ThreadPriority.BelowNormal;
			connect.Name = "SignChannelConnect";
			connect.Start();
		} // method


		private void TextXML()
		{
			int count = 0;

			try
			{
			for (; count < 10000; count++)
			{
					m_PlayListManager.UpdatePlayListFile(BaseForm.SignChannelUrl);
				Thread.Sleep(sec);
				Utility.Log(@"Update Count = " + count);
			}
			}
			catch (Exception ex)
			{
				Utility.Log ("Exception from TextXML" + ex.ToString());
			}
		} // method


		 
		/// <summary>
		/// Report the screen size cached in BaseForm by Init.
		/// </summary>
		public int GetWidth()
		{
			return BaseForm.m_ScreenWidth;
		}

		public int GetHeight()
		{
			return BaseForm.m_ScreenHeight;
		}

		public void CopyRect(int x, int y, int width, int height)
		{
			CopyRect(new Rectangle(x, y, width, height));
		}

		/// <summary>
		/// Copies the rect region of the background clone onto the same position of m_bkgdG;
		/// transitions use it while DoTransition has both set.
		/// </summary>
		public void CopyRect(Rectangle rect)
		{
			m_bkgdG.DrawImage(m_bkgdImage, rect.X, rect.Y, rect, GraphicsUnit.Pixel);
		}

		/// <summary>
		/// Under locker, clones bmp so the transition works on its own copy, draws to g, runs the
		/// steps, then disposes the clone. A null transition or bitmap returns without drawing, and
		/// errors are logged.
		/// </summary>
		public void DoTransition(Graphics g, Bitmap bmp)
		{
			lock (locker)
			{
				try
				{
					if (m_transition == null)
					{
						return;
					}
					if (bmp == null)
					{
						return;
					}
					if (m_bkgdImage != null)
					{
						m_bkgdImage.Dispose();
					}
					m_bkgdImage = (Bitmap)bmp.Clone();
					m_bkgdG = g;
					Transition();
					m_bkgdImage.Dispose();
				}
				catch (Exception ex)
				{
					Utility.Log("Exception from DoTransition " + ex.ToString());
				}
			}
		}

		/// <summary>
		/// With m_SkipTransition set, the whole frame is copied at once and the flag is cleared.
		/// Otherwise Step runs until IsDone or until the action becomes Pause, so a pause stops a
		/// transition part-way.
		/// </summary>
		private void Transition()
		{

			try
			{
				if (m_SkipTransition)
				{
					CopyRect(0, 0, GetWidth(), GetHeight());
					m_SkipTransition = false;
					return;
				}
				while (m_CurrentAction != SlideShowAction.Pause)
				{
					m_transition.Step(this);
					if (m_transition.IsDone())
					{
						break;
					}
				}
			}
			catch (Exception ex)
			{
				Utility.Log("Error transition " + ex.Message);
			}
		}
		#endregion

		#region Types
		/// <summary>
		/// Parameterless signature used to run calls on the blank form's thread through Invoke and
		/// BeginInvoke.
		/// </summary>
		public delegate void InvokeDelegate();

		/// <summary>
		/// NO_STATUS is the starting value; DOWNLOADING holds for the whole copy loop so StopVideo
		/// can wait on it.
		/// </summary>
		public enum DownloadVideoStatus
		{
			NO_SPACE = 0,
			FAIL = 1,
			SUCCESS = 2,
			NO_STATUS = 3,
			DOWNLOADING = 4,
			DOWNLOAD_INTERRUPT = 5
		}

		/// <summary>
		/// Next and Previous are one-shot requests that the slide timer resets to None; Pause stays
		/// until PlayButton turns it into Next.
		/// </summary>
		public enum SlideShowAction
		{
			Next,
			Previous,
			Pause,
			Play,
			None
		}

		/// <summary>
		/// Video makes PlaySlideShow idle and sends button presses to the video player.
		/// </summary>
		public enum SlideShowMode
		{
			Picture,
			Video
		}
		#endregion
	}
}
