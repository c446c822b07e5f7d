/*
 * One region of a SMIL layout: it shows its playlist's media one after the other (pictures for
 * their duration, videos until the player is done). After the last one it keeps that media on
 * screen, marks itself expired and tells SMILMain, which ends the layout once every region is
 * expired. Its designer half is SMILRegion.Designer.cs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaNix {
	/// <summary>
	/// What a region, and each media shown in it, is given: the region's rectangle, background and
	/// playlist, and the current media's file, duration and type.
	/// </summary>
	public struct SMILRegionOptions {
		public string mediaid;
		public string uri;
		public string duration;
		public string type;
		public int width;
		public int height;
		public int top;
		public int left;
		public Color backgroundColor;
		public SMILPlaylistMang playlist;
	}

	public partial class SMILRegion : System.Windows.Forms.Panel {
		public delegate void DurationElapsedDelegate();
		public delegate void BackButtonDelegate();
		public delegate void RefreshPlaylistDelegate();
		public event DurationElapsedDelegate DurationElapsedEvent;
		public event BackButtonDelegate BackButtonElapsedEvent;
		public event RefreshPlaylistDelegate RefreshPlaylistEvent;

		/// <summary>
		/// The media on screen.
		/// </summary>
		public SMILMedia media;
		/// <summary>
		/// Set when the last media has played.
		/// </summary>
		public bool hasExpired = false;
		/// <summary>
		/// Set by SMILMain when the layout ends; no further media is shown.
		/// </summary>
		public bool layoutExpired = false;

		private Smil Myparent;
		private SMILRegionOptions m_Options;
		private int m_Index = 0;
		private bool m_Started = false;

		public SMILRegion(Smil obj) {
			Myparent = obj;
			InitializeComponent();
			this.Disposed += new EventHandler(SMILRegion_Disposed);
		}

		public SMILRegionOptions regionOptions {
			get { return m_Options; }
			set {
				m_Options = value;
				this.Bounds = new Rectangle(m_Options.left, m_Options.top, m_Options.width, m_Options.height);
				this.BackColor = m_Options.backgroundColor;
			}
		}

		/// <summary>
		/// Playback starts when the layout is shown, not while SMILMain builds it.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e) {
			base.OnVisibleChanged(e);
			if (this.Visible && !m_Started) {
				m_Started = true;
				ShowNextMedia();
			}
		}

		/// <summary>
		/// Shows the next downloaded item of the playlist. A region with nothing to play shows its
		/// background for a second.
		/// </summary>
		private void ShowNextMedia() {
			if (layoutExpired) {
				return;
			}
			List<SMILPlayListItem> list = m_Options.playlist.NewPlayList;
			while ((m_Index < list.Count) && (list[m_Index].Local == null)) {
				m_Index++;
			}
			if ((m_Index >= list.Count) && (media != null)) {
				hasExpired = true;
				DurationElapsedEvent();
				return;
			}

			SMILRegionOptions options = m_Options;
			if (m_Index < list.Count) {
				SMILPlayListItem item = list[m_Index++];
				options.uri = item.Local;
				// Videos have no duration: they play until the player is done.
				options.duration = (item.Duration == null) ? "0" : item.Duration;
				options.type = item.type;
			}
			else {
				options.uri = null;
				options.duration = "1";
				options.type = "image";
			}

			SMILMedia next;
			if (options.type == "video") {
				next = new SMILVideo(Myparent, options);
			}
			else {
				next = new SMILImagePosition(Myparent, options);
			}
			next.Duration = Int32.Parse(options.duration);
			next.TopLevel = false;
			next.WindowState = FormWindowState.Normal;
			next.Bounds = new Rectangle(0, 0, options.width, options.height);
			next.Controls.Add(next.pbximage);
			next.DurationElapsedEvent += new SMILMedia.DurationElapsedDelegate(ShowNextMedia);
			next.BackButtonElapsedEvent += new SMILMedia.BackButtonDelegate(media_BackButtonElapsedEvent);
			this.Controls.Add(next);
			next.Show();
			next.RenderMedia();

			SMILMedia old = media;
			media = next;
			if (old != null) {
				this.Controls.Remove(old);
				old.Dispose();
			}
		}

		private void media_BackButtonElapsedEvent() {
			BackButtonElapsedEvent();
		}

		/// <summary>
		/// A media does not stop its timer when disposed, and a live timer would report Back
		/// again on every tick.
		/// </summary>
		private void SMILRegion_Disposed(object sender, EventArgs e) {
			if ((media != null) && (media.timer != null)) {
				media.timer.Enabled = false;
			}
		}
	}
}
