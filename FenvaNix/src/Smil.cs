/*
 * Plays the SMIL layout of SignControl or ReserveIt until the user leaves it. The constructor shows
 * this page as a dialog, so Play comes back only when the user returns. Each run fetches the SMIL
 * document (DSISIGNCONTROLSURL or RESERVEITURL), keeps the last good copy in the app folder for
 * when the server fails, and hands it to SMILMain, which downloads the media and plays the regions.
 * When every region is done, SMILMain reports Back while it is still smilmedia, and the layout
 * runs again; a Back after SMILMain has closed means the user left.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace FenvaNix
{
	public class Smil : System.Windows.Forms.Form
	{
		#region CONST
		const int sec = 1000;
		const int min = 60 * sec;
		/// <summary>
		/// How long a layout plays before the server is asked for a new publish.
		/// </summary>
		const int TTL = 2 * min;
		/// <summary>
		/// The last good SMIL document, kept in the app folder.
		/// </summary>
		const string SMILFILENAME = "smil.xml";
		#endregion

		#region Variables
		public SignHome Myparent;
		/// <summary>
		/// "signcontrol" or "reservit".
		/// </summary>
		public string Apps_Type;
		/// <summary>
		/// Media folder of this app type, so the numbered files of the two types do not mix.
		/// </summary>
		public string Apps_Folder;
		public Smildocument smilparserdata;
		/// <summary>
		/// Running file number of the layout's media; it starts at 0 on every run, so an
		/// unchanged layout finds its files again.
		/// </summary>
		public int filecount;
		/// <summary>
		/// True when the server failed and the layout came from the last good copy.
		/// </summary>
		public bool localsmil;
		public System.Windows.Forms.Timer m_Timer;
		public int ttlStartTime;
		public DownloadVideoStatus m_Status;
		public double m_downpercent;
		public SMILMain smilmedia;
		public SMILBase smilbase;
		// Shared with the video player thread.
		public volatile bool finished;
		public volatile bool m_bVideoPlaying;
		public volatile int exitcode;

		private bool m_newpublish;
		private System.Windows.Forms.Label lblStatus;
		#endregion

		#region Types
		public delegate void InvokeDelegate();
		public delegate void StatusDelegate(string s);

		public enum DownloadVideoStatus
		{
			FAIL = 0,
			SUCCESS,
			DOWNLOADING,
			DOWNLOAD_INTERRUPT,
			NODISKSPACE
		}

		/// <summary>
		/// The SMIL document: smil/head and smil/body.
		/// </summary>
		[XmlRoot("smil")]
		public class Smildocument
		{
			[XmlElement("head")]
			public Smilhead smilhead;
			[XmlElement("body")]
			public Smilbody smilbody;
		}

		public class Smilhead
		{
			[XmlElement("layout")]
			public List<Smillayout> smillayout = new List<Smillayout>();
		}

		public class Smillayout
		{
			[XmlElement("root-layout")]
			public List<Smilrootlayout> smilrootlayout = new List<Smilrootlayout>();
			[XmlElement("region")]
			public List<Smilregion> smilregion = new List<Smilregion>();
		}

		public class Smilrootlayout
		{
			[XmlAttribute]
			public int width;
			[XmlAttribute]
			public int height;
		}

		public class Smilregion
		{
			[XmlAttribute]
			public string id;
			[XmlAttribute]
			public int left;
			[XmlAttribute]
			public int top;
			[XmlAttribute]
			public int width;
			[XmlAttribute]
			public int height;
			/// <summary>
			/// Filled by SMILMain, one playlist per run.
			/// </summary>
			[XmlIgnore]
			public List<SMILPlaylistMang> playlist = new List<SMILPlaylistMang>();
		}

		/// <summary>
		/// The body holds seq elements, directly or inside par elements.
		/// </summary>
		public class Smilbody
		{
			[XmlElement("seq", typeof(Smilseq))]
			[XmlElement("par", typeof(Smilpar))]
			public List<object> items = new List<object>();

			/// <summary>
			/// Every seq of the body in document order, those inside a par included.
			/// </summary>
			[XmlIgnore]
			public List<Smilseq> smilseq
			{
				get
				{
					List<Smilseq> seqs = new List<Smilseq>();
					foreach (object item in items)
					{
						if (item is Smilpar)
							seqs.AddRange(((Smilpar)item).smilseq);
						else
							seqs.Add((Smilseq)item);
					}
					return seqs;
				}
			}

			[XmlIgnore]
			public bool seqflag
			{
				get { return smilseq.Count > 0; }
			}
		}

		public class Smilpar
		{
			[XmlElement("seq")]
			public List<Smilseq> smilseq = new List<Smilseq>();
		}

		public class Smilseq
		{
			[XmlElement("img")]
			public List<Smilimg> smilimg = new List<Smilimg>();
			[XmlElement("video")]
			public List<Smilvid> smilvid = new List<Smilvid>();

			[XmlIgnore]
			public bool iflag
			{
				get { return smilimg.Count > 0; }
			}

			[XmlIgnore]
			public bool vflag
			{
				get { return smilvid.Count > 0; }
			}
		}

		public class Smilimg
		{
			[XmlAttribute("src")]
			public string url;
			[XmlAttribute("region")]
			public string region;
			[XmlAttribute("dur")]
			public string dur;

			/// <summary>
			/// Seconds: dur is "10s" or "10".
			/// </summary>
			[XmlIgnore]
			public int duration
			{
				get { return Int32.Parse(dur.TrimEnd('s')); }
			}

			[XmlIgnore]
			public string type
			{
				get { return "image"; }
			}
		}

		public class Smilvid
		{
			[XmlAttribute("src")]
			public string url;
			[XmlAttribute("region")]
			public string region;

			[XmlIgnore]
			public string type
			{
				get { return "video"; }
			}
		}
		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblStatus = new System.Windows.Forms.Label();
			this.m_Timer = new System.Windows.Forms.Timer();
			this.SuspendLayout();
			// 
			// lblStatus
			// 
			this.lblStatus.BackColor = System.Drawing.Color.Black;
			this.lblStatus.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.lblStatus.ForeColor = System.Drawing.Color.White;
			this.lblStatus.Location = new System.Drawing.Point(0, 400);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(638, 30);
			this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// m_Timer
			// 
			this.m_Timer.Interval = min;
			this.m_Timer.Tick += new System.EventHandler(this.m_Timer_Tick);
			// 
			// Smil
			// 
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(638, 455);
			this.Controls.Add(this.lblStatus);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Name = "Smil";
			this.Text = "Smil";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Smil_KeyDown);
			this.Load += new System.EventHandler(this.Smil_Load);
			this.ResumeLayout(false);
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Returns only when the user leaves the layout.
		/// </summary>
		public Smil(SignHome objSignHome, Play objPlay, string type)
		{
			Myparent = objSignHome;
			Apps_Type = type;
			Apps_Folder = BaseForm.WzdDefaultDataPath + type + "\\";
			Directory.CreateDirectory(Apps_Folder);
			InitializeComponent();
			this.Width = Myparent.m_ScreenWidth;
			this.Height = Myparent.m_ScreenHeight;
			lblStatus.Width = Myparent.m_ScreenWidth;
			lblStatus.Top = Myparent.m_ScreenHeight * 2 / 3;
			this.ShowDialog();
			this.Dispose();
		}
		#endregion

		#region Layout
		private void Smil_Load(object sender, EventArgs e)
		{
			// The layout starts once this page is up.
			this.BeginInvoke(new InvokeDelegate(StartLayout));
		}

		/// <summary>
		/// Fetches the layout and plays it. SMILMain closes itself inside its constructor when
		/// there is nothing to play, and the Back it sends then finds smilmedia still null.
		/// </summary>
		public void StartLayout()
		{
			filecount = 0;
			exitcode = 0;
			finished = false;
			smilmedia = null;
			if (!LoadSmil())
			{
				Myparent.StartStatusForm("No Content To Play");
				Thread.Sleep(3000);
				Leave();
				return;
			}
			smilbase = new SMILBase();
			smilbase.m_ScreenWidth = Myparent.m_ScreenWidth;
			smilbase.m_ScreenHeight = Myparent.m_ScreenHeight;
			SMILMain layout = new SMILMain(Myparent, this);
			if (!layout.IsDisposed)
			{
				smilmedia = layout;
				smilmedia.Show();
			}
		}

		/// <summary>
		/// Takes the document from the server, or the last good copy when the server fails.
		/// Returns false when there is neither.
		/// </summary>
		private bool LoadSmil()
		{
			string localpath = Apps_Folder + SMILFILENAME;
			string sLocal = File.Exists(localpath) ? File.ReadAllText(localpath) : null;
			string sText = FetchSmil();

			localsmil = false;
			smilparserdata = ParseSmil(sText);
			if (smilparserdata == null)
			{
				localsmil = true;
				m_newpublish = false;
				smilparserdata = ParseSmil(sLocal);
				return smilparserdata != null;
			}
			m_newpublish = (sText != sLocal);
			if (m_newpublish)
			{
				File.WriteAllText(localpath, sText);
			}
			return true;
		}

		/// <summary>
		/// The SMIL document from the app type's URL, or null.
		/// </summary>
		private string FetchSmil()
		{
			string sUrl = XmlSSettings.readSetting(BaseForm.WzdAppSettings, (Apps_Type == "reservit") ? BaseForm.WzdAppSettings_RESERVEITURL : BaseForm.WzdAppSettings_DSISIGNCONTROLSURL);
			WebResponse response = null;
			try
			{
				WebRequest request = WebRequest.CreateDefault(new Uri(sUrl));
				request.Timeout = min;
				response = request.GetResponse();
				using (StreamReader reader = new StreamReader(response.GetResponseStream()))
				{
					return reader.ReadToEnd();
				}
			}
			catch (Exception ex)
			{
				Utility.Log("Smil fetch failed: " + ex.Message);
				return null;
			}
			finally
			{
				if (response != null)
					response.Close();
			}
		}

		/// <summary>
		/// The parsed document, or null when the text is missing or not a SMIL document.
		/// </summary>
		public static Smildocument ParseSmil(string sText)
		{
			if (sText == null)
				return null;
			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(Smildocument));
				return (Smildocument)serializer.Deserialize(new StringReader(sText));
			}
			catch (Exception ex)
			{
				Utility.Log("Smil parse failed: " + ex.Message);
				return null;
			}
		}

		/// <summary>
		/// True when the layout is the one last played, so its downloaded files are used again.
		/// </summary>
		public bool Smil_newpublish()
		{
			return !m_newpublish;
		}

		/// <summary>
		/// After TTL a changed document on the server starts the layout again.
		/// </summary>
		private void m_Timer_Tick(object sender, EventArgs e)
		{
			if (Environment.TickCount - ttlStartTime < TTL)
				return;
			ttlStartTime = Environment.TickCount;
			string sText = FetchSmil();
			string localpath = Apps_Folder + SMILFILENAME;
			if ((sText == null) || !File.Exists(localpath) || (sText == File.ReadAllText(localpath)))
				return;
			if (smilmedia != null)
			{
				smilmedia.Close();
				this.BeginInvoke(new InvokeDelegate(StartLayout));
			}
		}
		#endregion

		#region Keys and player events
		public void Smil_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Back:
				case Keys.Escape:
				case Keys.Menu:
				case Keys.F13:
					if (smilmedia != null)
					{
						// Every region is done: the layout runs again.
						smilmedia.Close();
						this.BeginInvoke(new InvokeDelegate(StartLayout));
					}
					else
					{
						Leave();
					}
					break;
				case Keys.F23:
				case Keys.F24:
					PowerButton();
					break;
			}
		}

		/// <summary>
		/// Home from the video player: back to the menu.
		/// </summary>
		public void MenuButton()
		{
			if (smilmedia != null)
			{
				smilmedia.Close();
			}
			Leave();
		}

		/// <summary>
		/// Ends the dialog, which returns to Play. It sets DialogResult rather than closing: on
		/// Mono a Close leaves the modal loop running while another thread shows a status dialog.
		/// </summary>
		private void Leave()
		{
			m_Timer.Enabled = false;
			this.DialogResult = DialogResult.Cancel;
		}

		public void PowerButton()
		{
			Myparent.SignHome_PowerOnOff();
		}

		/// <summary>
		/// Shows s on this page; callable from any thread.
		/// </summary>
		public void SetStatusMessage(string s)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new StatusDelegate(SetStatusMessage), new object[] { s });
				return;
			}
			lblStatus.Text = s;
		}
		#endregion
	}
}
