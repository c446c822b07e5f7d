using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaNix
{
    /// <summary>
    ///  Full-screen host of a slide show
    /// </summary>
    public class BlankSignChannel : Form, IForm
    {
        /********************************************************************
        Description: Black full-screen form that hosts a SlideShowForm, which has no window of its
                     own. It paints each new slide through SlideShowForm.DoTransition, with the
                     clock, the status text and the no-network symbol along the bottom, passes the
                     remote's keys to the show and opens the OSD menu. Closing it ends the show and
                     shows the home menu again.
        ********************************************************************/
        #region Declarations

        // Height of the band along the bottom that holds the symbol, the status and the clock //
        private const int BAND_HEIGHT = 40;
        private const int CLOCK_WIDTH = 120;

        private System.ComponentModel.Container components = null;
        public SignHome objSignHome;
        private SlideShowForm objSlideShow;
        private PlayListManager m_PlayListManager;
        private OSDform objOSDform;
        private string m_SlideShowURL;
        private bool m_ExtMediaInserted;

        // Current slide, screen size; guarded by locker as the show's thread replaces it //
        private Bitmap m_Bitmap;
        private bool m_NewSlide;
        private object locker = new object();
        private string m_Clock = string.Empty;
        private string m_Status = string.Empty;
        private bool m_WifiSymb;
        private Font m_Font;
        #endregion

        #region Constructor
        //constructor for the feed shows (SignChannel, RSS, SignControl)
        public BlankSignChannel(SignHome obj)
        {
            objSignHome = obj;
            InitializeComponent();
            StartSlideShow();
        }

        //constructor for the shows of internal or external memory: the playlist manager is set
        //before the show starts, so the show plays it in place
        public BlankSignChannel(SignHome obj, PlayListManager objPlayListManager)
        {
            objSignHome = obj;
            m_PlayListManager = objPlayListManager;
            InitializeComponent();
            StartSlideShow();
        }
        #endregion

        //Dispose the objects; a show still running (the form disposed without being closed) is
        //ended too
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                EndSlideShow();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BlankSignChannel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Bounds = Screen.PrimaryScreen.Bounds;
            this.ControlBox = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BlankSignChannel";
            this.Text = "BlankSignChannel";
            this.Shown += new System.EventHandler(this.BlankSignChannel_Shown);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.BlankSignChannel_Paint);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BlankSignChannel_KeyDown);
            this.Closed += new System.EventHandler(this.BlankSignChannel_Closed);
            this.ResumeLayout(false);
            m_Font = new Font("Tahoma", 16F, FontStyle.Bold);
        }
        #endregion

        /********************************************************************
        Description: The show invokes on this form from its constructor (Init), so the window
                     handle is made before the SlideShowForm.
        ********************************************************************/
        private void StartSlideShow()
        {
            CreateHandle();
            // The show's thread may reach UpdateSlideBitmap before the constructor returns: it
            // waits on the lock until objSlideShow is set.
            lock (locker)
            {
                objSlideShow = new SlideShowForm(objSignHome, this);
            }
        }

        /********************************************************************
        Description: Stops the show's threads (Dispose saves SlideIndex) and drops it.
        ********************************************************************/
        private void EndSlideShow()
        {
            if (objSlideShow != null)
            {
                objSlideShow.Dispose();
                objSlideShow = null;
            }
        }

        #region Members used by the show and the OSD menu
        public SignHome GetSignHome()
        {
            return objSignHome;
        }

        public SlideShowForm GetControlSlideShowForm()
        {
            return objSlideShow;
        }

        public PlayListManager GetPlaylistmanager()
        {
            return m_PlayListManager;
        }

        public void SetPlaylistmanager(PlayListManager obj)
        {
            m_PlayListManager = obj;
        }

        public string SlideShowURL
        {
            get { return m_SlideShowURL; }
            set { m_SlideShowURL = value; }
        }

        public void SetboolExtMediaInserted(bool value)
        {
            m_ExtMediaInserted = value;
        }

        public Graphics MyGraphics
        {
            get { return this.CreateGraphics(); }
        }

        /********************************************************************
        Description: Clock text; the show calls it from its thread just before it invalidates the
                     form for the new slide.
        ********************************************************************/
        public void SetClockValue(string sTime)
        {
            m_Clock = sTime;
        }

        /********************************************************************
        Description: Status text ("Paused!", "Downloading Slide", ...), mostly set from the show's
                     thread; only the bottom band is repainted.
        ********************************************************************/
        public void SetStatusMessage(string msg)
        {
            m_Status = msg;
            if (IsHandleCreated)
            {
                BeginInvoke(new SlideShowForm.InvokeDelegate(InvalidateBand));
            }
        }

        public void BlankSignChannel_DispWifiSymb()
        {
            m_WifiSymb = true;
            InvalidateBand();
        }

        public void BlankSignChannel_HideWifiSymb()
        {
            m_WifiSymb = false;
            InvalidateBand();
        }

        /********************************************************************
        Description: Decodes the picture into a bitmap of screen size (scaled to fit and centred)
                     for the next paint. Called from the show's thread; false if the file cannot
                     be decoded.
        ********************************************************************/
        public bool UpdateSlideBitmap(string path)
        {
            SlideShowForm show;
            lock (locker)
            {
                show = objSlideShow;
            }
            Bitmap oBmp = show.FileToImageConvert(path);
            if (oBmp == null)
            {
                return false;
            }
            lock (locker)
            {
                if (m_Bitmap != null)
                {
                    m_Bitmap.Dispose();
                }
                m_Bitmap = oBmp;
                m_NewSlide = true;
            }
            return true;
        }
        #endregion

        #region Buttons
        /********************************************************************
        Description: Opens the OSD menu. The show is paused while it is open; the menu's F13 and
                     Update PlayList set it back to Play, Frame Lock resumes it through PlayButton.
        ********************************************************************/
        public void MenuButton()
        {
            if (objOSDform == null)
            {
                objOSDform = new OSDform(this);
                objOSDform.VisibleChanged += new EventHandler(this.objOSDform_VisibleChanged);
            }
            if (objSlideShow != null && objSlideShow.GetCurrentAction() != SlideShowForm.SlideShowAction.Pause)
            {
                objSlideShow.CurrentAction = SlideShowForm.SlideShowAction.Pause;
            }
            objOSDform.Show();
            objOSDform.BringToFront();
            objOSDform.Focus();
        }

        public void BackButton()
        {
            this.Close();
        }

        public void PowerButton()
        {
            objSignHome.SignHome_PowerOnOff();
        }
        #endregion

        #region Key/Paint Events
        /********************************************************************
        Description: The remote's keys. While the frame is locked (FRAME_LOCK, set by the OSD's
                     Frame Lock) every key is ignored but Menu, which unlocks it.
        ********************************************************************/
        private void BlankSignChannel_KeyDown(object sender, KeyEventArgs e)
        {
            objSignHome.SoundClick();
            if (Utility.FrameLocked)
            {
                if (e.KeyCode == Keys.Menu)
                {
                    Utility.FrameLocked = false;
                    SetStatusMessage("Frame Unlocked");
                }
                else
                {
                    SetStatusMessage("Frame Locked: Menu unlocks");
                }
                return;
            }

            switch (e.KeyCode)
            {
                case Keys.Left:
                    objSlideShow.LeftButton();
                    break;
                case Keys.Right:
                    objSlideShow.RightButton();
                    break;
                case Keys.Select:
                case Keys.Pause:
                    objSlideShow.PlayButton();
                    break;
                case Keys.Menu:
                    MenuButton();
                    break;
                case Keys.Back:
                case Keys.Escape:
                case Keys.F13:
                    BackButton();
                    break;
                case Keys.F23:
                case Keys.F24:
                    PowerButton();
                    break;
                case Keys.F11:
                case Keys.F15:
                case Keys.F16:
                    Volume m_Volume = new Volume(objSignHome); //handle for the Volume form
                    m_Volume.ShowDialog();
                    m_Volume.Dispose();
                    this.Focus();
                    break;
            }
        }

        // The keys go back to the show once the OSD menu hides itself
        private void objOSDform_VisibleChanged(object sender, EventArgs e)
        {
            if (!objOSDform.Visible)
            {
                TakeKeys();
            }
        }

        // The opener (the media manager) still moves its own focus and hides itself after Show,
        // so the keys are taken once it is done
        private void BlankSignChannel_Shown(object sender, EventArgs e)
        {
            BeginInvoke(new SlideShowForm.InvokeDelegate(TakeKeys));
        }

        private void TakeKeys()
        {
            this.Activate();
            this.Focus();
        }

        // The old slide stays under the transition, so the background is not erased
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /********************************************************************
        Description: A new slide is drawn through the show's transition when the whole form is
                     repainted; any other repaint copies the current slide. The band along the
                     bottom is drawn over it.
        ********************************************************************/
        private void BlankSignChannel_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            lock (locker)
            {
                if (m_Bitmap == null)
                {
                    g.Clear(Color.Black);
                }
                else if (m_NewSlide && objSlideShow != null && e.ClipRectangle.Contains(this.ClientRectangle))
                {
                    m_NewSlide = false;
                    objSlideShow.DoTransition(g, m_Bitmap);
                }
                else
                {
                    g.DrawImage(m_Bitmap, 0, 0, m_Bitmap.Width, m_Bitmap.Height);
                }
            }

            Rectangle band = BandRectangle();
            using (SolidBrush brush = new SolidBrush(Color.White))
            {
                if (m_Status.Length > 0)
                {
                    StringFormat sf = new StringFormat();
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    SizeF size = g.MeasureString(m_Status, m_Font);
                    Rectangle rect = new Rectangle(band.X + (band.Width - (int)size.Width) / 2 - 4, band.Y, (int)size.Width + 8, band.Height);
                    using (SolidBrush back = new SolidBrush(Color.Black))
                    {
                        g.FillRectangle(back, rect);
                    }
                    g.DrawString(m_Status, m_Font, brush, rect, sf);
                }
                if (m_Clock.Length > 0)
                {
                    StringFormat sf = new StringFormat();
                    sf.Alignment = StringAlignment.Far;
                    sf.LineAlignment = StringAlignment.Center;
                    g.DrawString(m_Clock, m_Font, brush, new Rectangle(band.Right - CLOCK_WIDTH - 8, band.Y, CLOCK_WIDTH, band.Height), sf);
                }
            }
            if (m_WifiSymb)
            {
                DrawNoNetworkSymbol(g, new Rectangle(band.X + 8, band.Y + 4, band.Height - 8, band.Height - 8));
            }
        }

        // Three arcs of a wireless symbol crossed out in red, in the given square
        private void DrawNoNetworkSymbol(Graphics g, Rectangle r)
        {
            using (Pen pen = new Pen(Color.White, 3))
            {
                for (int i = 1; i <= 3; i++)
                {
                    int d = r.Width * i / 3;
                    g.DrawArc(pen, r.X + (r.Width - d) / 2, r.Bottom - d / 2, d, d, 225, 90);
                }
            }
            using (Pen pen = new Pen(Color.Red, 4))
            {
                g.DrawLine(pen, r.Left, r.Top, r.Right, r.Bottom);
                g.DrawLine(pen, r.Right, r.Top, r.Left, r.Bottom);
            }
        }

        private Rectangle BandRectangle()
        {
            return new Rectangle(0, this.ClientSize.Height - BAND_HEIGHT, this.ClientSize.Width, BAND_HEIGHT);
        }

        private void InvalidateBand()
        {
            this.Invalidate(BandRectangle());
        }

        /********************************************************************
        Description: Ends the show, clears SignHome's references to this form and shows the home
                     menu again.
        ********************************************************************/
        private void BlankSignChannel_Closed(object sender, EventArgs e)
        {
            if (objOSDform != null)
            {
                objOSDform.VisibleChanged -= new EventHandler(this.objOSDform_VisibleChanged);
                objOSDform.Close();
                objOSDform = null;
            }
            EndSlideShow();
            objSignHome.SetBlankSignChannel(null);
            objSignHome.objBlankSignChan = null;
            BaseForm.set_frame_currentstate("SignHome");
            objSignHome.Show();
            objSignHome.FocusHighLightedButton();
        }
        #endregion
    }
}
