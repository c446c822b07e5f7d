namespace FenvaNix
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;
    using System.IO;
    using OpenNETCF.Drawing.Imaging;
    using OpenNETCF.Net;
    using OpenNETCF.Security.Cryptography;
    /// <summary>
    /// Displays images uploaded by an FTP client to the ftp folder.
    /// FTP folder accepts images with the known picture endings.
    /// We sort the list of images that are uploaded and display the
    /// latest one uploaded.
    /// If there is no images to display, then it will display a gray panel
    /// with FTP url and user name and password to allow user to connect
    /// to our FTP server and upload images.
    /// </summary>
    public class FtpScan : System.Windows.Forms.Form
    {
        /// <summary>
        /// The wireless adapter is looked for first and the wired one second when the FTP address
        /// is built.
        /// </summary>
        private string ADAPTER_NAME = Constants.ADAPTER_NAME;
        private static string WIRED_ADAPTER_NAME = Constants.WIRED_ADAPTER_NAME;

        private const string SCANNING = "***Scanning....******";
        /// <summary>
        /// This is counted in timer ticks, not seconds. With the 2000 ms interval, the first 4
        /// ticks (about 8 s) always flash the info panel.
        /// </summary>
        private const int START_UP_DELAY = 5;
        private const string ACTION_FILE = "action.xml";
        private const string ACTION_FILE_VIDEO = "actionvideo.xml";
        /// <summary>
        /// The bad-file list and both current-file lists are declared here, but nothing in this
        /// form reads or fills them.
        /// </summary>
        List<string> m_BadFiles = new List<string>();
        List<string> m_CurrentFiles = new List<string>();
        List<string> m_CurrentFilesVideo = new List<string>();
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer m_timer;
        private System.Windows.Forms.Label labelFtpUrl;
        private System.Windows.Forms.Label labelLogin;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label labelScanning;

        SignHome oSignHome;
        Play oPlay;

        static int m_ScreenWidth;
        static int m_ScreenHeight;
        /// <summary>
        /// This counter is static, so it is shared by every FtpScan instance and keeps running
        /// across reopened screens. The startup flash therefore only happens on the first form.
        /// </summary>
        private static int m_tickCount = 0;
        Bitmap m_Bitmap;
        string m_CurrentFile;
        bool m_RefreshBlinkingGraphics;
        /// <summary>
        /// This rectangle is never assigned here, so it stays empty unless set elsewhere. When
        /// blinking graphics are refreshed, the slide bitmap is sized from it.
        /// </summary>
        private static Rectangle m_SlideRectangle = new Rectangle();

        BlinkObject m_Blink;
        private Boolean m_Blinking;
        bool m_PauseBlinking;
        /// <summary>
        /// Serializes image decoding between the timer thread and any other caller of
        /// UpdateSlideBitmap or ValidImageFile.
        /// </summary>
        object locker = new object();
        /// <summary>
        /// A value of -1 means no blink event exists. StopBlinking only signals and waits when this
        /// holds a real handle.
        /// </summary>
        int m_BlinkHandle = -1;
        VideoObject m_Video;
        
        /// <summary>
        /// DoBlink draws onto this background Graphics, the form's own, set by LaunchBlink.
        /// </summary>
        Graphics m_bkgdG;
        Bitmap m_DisplayImage;

        #region blinking class
        /// <summary>
        /// Data stucture for an image to be used by blinking code.
        /// </summary>
        internal class Blink
        {
            public string sFileName;
            public bool isReady;
            Bitmap m_Bitmap;

            /// <summary>
            /// constructor where file name is passed to initialize Filename property.
            /// </summary>
            /// <param name="Name"></param>
            public Blink(string Name)
            {
                //image filename, as spelled: the file system may tell case apart
                sFileName = Name;
            }

            /// <summary>
            /// attribute to get and set image bitmap
            /// </summary>
            public Bitmap oBitmap
            {
                get
                {
                    //if bitmap is not loaded then do it.
                    if (m_Bitmap == null)
                    {
                        // The bitmap loads lazily on first access from the ftproot folder, where
                        // the markers are. If loading fails the result is null, and the next
                        // access tries again.
                        m_Bitmap = FileToImageConvert(BaseForm.WzdFtpPath + sFileName);
                    }
                    //return value
                    return m_Bitmap;
                }
                set
                {
                    //set value
                    m_Bitmap = value;
                }
            }

            /// <summary>
            /// Release bitmap resources.
            /// </summary>
            public void Dispose()
            {
                //if it has not been released.
                if (m_Bitmap != null)
                {
                    //release it to avoid memory leaks.
                    m_Bitmap.Dispose();
                    m_Bitmap = null;
                }
            }

            /// <summary>
            /// Attribute to get image file name. It is readonly.
            /// </summary>
            public string FileName
            {
                get
                {
                    //get current file name.
                    return sFileName;
                }
            }
        }

        /// <summary>
        /// Holds bare video file names. Lookups and removals compare against Path.GetFileName, so
        /// full paths must never be added.
        /// </summary>
        internal class VideoObject
        {
            private List<string> lstVideos = new List<string>();

            public int Count
            {
                get
                {
                    return lstVideos.Count;
                }
            }

            public void Add(string videoFileName)
            {
                lstVideos.Add(videoFileName);
            }

            public bool Contains(string videoFileName)
            {
                if (lstVideos.Contains(videoFileName))
                    return true;
                else
                    return false;
            }

            /// <summary>
            /// An out-of-range index falls back to the first entry. With an empty list this still
            /// throws.
            /// </summary>
            public string GetVideoFileName(int i)
            {
                if (i >= 0 && i < lstVideos.Count)
                {
                    return lstVideos[i];
                }
                else
                    return lstVideos[0];

            }

            public void RemoveVideoFile(String VideoFileName)
            {
                try
                {
                    String vFilename = Path.GetFileName(VideoFileName);
                    if (lstVideos.Contains(vFilename))
                    {
                        lstVideos.Remove(vFilename);
                    }
                }
                catch (System.Exception ex)
                {
                    Utility.Log(ex.ToString());
                }
            }
        }
        /// <summary>
        /// Inner Private class to manage Blink objects
        /// </summary>
        internal class BlinkObject
        {
            //list of file names
            List<Blink> lstBlinks = new List<Blink>();
            //list index
            int m_Index;

            /// <summary>
            /// This lock only guards DisposeBitmaps. Current, Add and Dispose can run concurrently
            /// without it.
            /// </summary>
            object locker = new object();
            /// <summary>
            /// return number of items in collection.
            /// </summary>
            public int Count
            {
                get
                {
                    return lstBlinks.Count;
                }
            }

            /// <summary>
            /// Allow caller to enumerate strings collection
            /// </summary>
            public List<Blink> Items
            {
                get
                {
                    return lstBlinks;
                }
            }

            /// <summary>
            /// Returns next Blink image in the collection.
            /// </summary>
            public Blink Current
            {
                // Round-robin enumerator: each read returns one item and advances the index,
                // wrapping to 0 at the end. With two slides, successive reads give 0,1,0,1… On an
                // empty list this throws.
                get
                {
                    //if we reach end of a collection
                    if (m_Index >= lstBlinks.Count)
                    {
                        //reset the counter.
                        m_Index = 0;
                    }
                    //return the next item.
                    return lstBlinks[m_Index++];
                }
            }

            /// <summary>
            /// Add image to our collection.
            /// </summary>
            /// <param name="obj">Image object to be added.</param>
            public void Add(Blink obj)
            {
                // add to the internal list
                lstBlinks.Add(obj);
            }

            /// <summary>
            /// Call Blink class dispose method to release file references.
            /// </summary>
            public void Dispose()
            {
                //for all items
                foreach (Blink oItem in lstBlinks)
                {
                    //release the file.
                    oItem.Dispose();
                }
                //clear memory references
                lstBlinks.Clear();
            }

            /// <summary>
            /// Reading oBitmap here loads any image not yet decoded, only to dispose it straight
            /// away.
            /// </summary>
            public void DisposeBitmaps()
            {
                lock (locker)
                {
                    //for all items
                    for (int i = 0; i < lstBlinks.Count; i++)
                    {
                        //release the file.
                        if (lstBlinks[i].oBitmap != null)
                        {
                            lstBlinks[i].oBitmap.Dispose();
                            // Setting the bitmap to null means the next read of oBitmap decodes
                            // the file again from disk.
                            lstBlinks[i].oBitmap = null;
                        }
                    }
                }
            }
        }
        #endregion
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_timer = new System.Windows.Forms.Timer();
            this.labelFtpUrl = new System.Windows.Forms.Label();
            this.labelLogin = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelScanning = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_timer
            // 
            this.m_timer.Enabled = true;
            this.m_timer.Interval = 2000;
            this.m_timer.Tick += new System.EventHandler(this.m_timer_Tick);
            // 
            // labelFtpUrl
            // 
            this.labelFtpUrl.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.labelFtpUrl.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.labelFtpUrl.Location = new System.Drawing.Point(17, 26);
            this.labelFtpUrl.Name = "labelFtpUrl";
            this.labelFtpUrl.Size = new System.Drawing.Size(358, 35);
            this.labelFtpUrl.Text = "Url";
            // 
            // labelLogin
            // 
            this.labelLogin.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.labelLogin.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.labelLogin.Location = new System.Drawing.Point(17, 65);
            this.labelLogin.Name = "labelLogin";
            this.labelLogin.Size = new System.Drawing.Size(358, 35);
            this.labelLogin.Text = "Login: ";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panel1.Controls.Add(this.labelScanning);
            this.panel1.Controls.Add(this.labelFtpUrl);
            this.panel1.Controls.Add(this.labelLogin);
            this.panel1.Location = new System.Drawing.Point(134, 94);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(399, 160);
            // 
            // labelScanning
            // 
            this.labelScanning.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.labelScanning.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.labelScanning.Location = new System.Drawing.Point(75, 108);
            this.labelScanning.Name = "labelScanning";
            this.labelScanning.Size = new System.Drawing.Size(249, 35);
            this.labelScanning.Text = "Scanning";
            this.labelScanning.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // FtpScan
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FtpScan";
            this.Text = "FtpForm";
            this.Load += new System.EventHandler(this.FtpScan_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FtpScan_Paint);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FtpScan_KeyDown);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        /// <summary>
        /// Constructor for FtpScan
        /// </summary>
        public FtpScan()
        {
            // The parameterless form skips Init, so the screen size stays 0×0 and no current file
            // or info panel is set.
            InitializeComponent();

        }

        /// <summary>
        /// Constructor for FtpScan where parent is specified.
        /// Parent can be SignHome or Play class.
        /// </summary>
        /// <param name="parent"> The parent of FtpScan form. The parent can be SignHome or Play form</param>
        public FtpScan(SignHome parent)
        {
            InitializeComponent();
            oSignHome = parent;
            Init();

        }

        /// <summary>
        /// Constructor for FtpScan where parent is specified.
        /// Parent can be SignHome or Play class.
        /// </summary>
        /// <param name="parent"> The parent of FtpScan form. The parent can be SignHome or Play form</param>
        public FtpScan(Play parent)
        {
            InitializeComponent();
            oPlay = parent;
            // The Play parent's SignHome is kept as well, because key handling (sound click and
            // volume) always goes through oSignHome.
            oSignHome = oPlay.objSignHome;
            Init();

        }

        /// <summary>
        /// get current screen width and height. Find the last image
        /// uploaded to the FTP server and set up the info panel.
        /// </summary>
        private void Init()
        {
            // The screen dimensions are stored in statics, and the blink thread reads them later.
            Rectangle scrRect = Screen.PrimaryScreen.Bounds;
            m_ScreenHeight = scrRect.Height;
            m_ScreenWidth = Screen.PrimaryScreen.Bounds.Width;
            // Decoding the newest upload here decides whether the info panel starts hidden.
            m_CurrentFile = GetLastUploadedImageFile();
            SetInfoPanel();
        }

        /// <summary>
        /// Area where the blinking images are drawn.
        /// </summary>
        public static Rectangle SlideRectangle
        {
            get
            {
                return m_SlideRectangle;
            }
        }

        private void SetInfoPanel()
        {
            labelFtpUrl.Text = "Ftp url: " + GetFtpUrl();
            labelLogin.Text = "Login: admin   Password: ******";
            // Centers the panel on screen. For example, on an 800×480 screen the 399×160 panel
            // goes to (201,160).
            panel1.Location = new Point((m_ScreenWidth / 2) - (panel1.Width / 2), (m_ScreenHeight / 2) - (panel1.Height / 2));

            // The panel is hidden only when an image exists at startup. Otherwise it stays visible
            // for the flash cycle.
            if (m_CurrentFile != null)
                panel1.Hide();
        }

        private void FlashInfo()
        {
            this.panel1.Show();
            //flash the status for help how to connect.
            if ((m_tickCount % 2) == 0)
            {
                this.labelScanning.Text = SCANNING;
            }
            else
            {
                this.labelScanning.Text = string.Empty;
            }
        }
        /// <summary>
        /// Timer event to get the latest uploaded image file to display.
        /// It tries to get the latest file to display, start blinking.
        /// It also displays the FTP connection string for FTP client
        /// to connect.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_timer_Tick(Object sender, EventArgs e)
        {
            // check for marker files
            if (File.Exists(BaseForm.WzdFtpPath + "start.txt"))
            {
                // Marker files are checked before the blinking guard, so a stop.txt is still
                // handled while slides alternate. Each marker is deleted after it is acted on, so
                // it only triggers once.
                LaunchBlink();
                File.Delete(BaseForm.WzdFtpPath + "start.txt");
            }
            if (File.Exists(BaseForm.WzdFtpPath + "stop.txt"))
            {
                // This blocks the UI thread for up to 10 s while the blink thread finishes.
                this.StopBlinking();
                File.Delete(BaseForm.WzdFtpPath + "stop.txt");
                // Repaints the current upload over the last blink slide.
                this.Invalidate();
            }

            // if currently blinking, leave it
            if (m_Blinking) { return; }

            // This decodes the newest image every tick just to validate it, which costs a full
            // image load every 2 s.
            string sfile = GetLastUploadedImageFile();
            m_tickCount++;

            // During the startup window the info panel is flashed even when an image exists. From
            // the fifth tick on, it is hidden.
            if (m_tickCount < START_UP_DELAY)
            {
                FlashInfo();
            }
            if (sfile != null)
            {
                // hide the info panel if we're about to display an image
                if (m_tickCount >= START_UP_DELAY)
                    this.panel1.Hide();

                // A new file is decoded only when its path differs from the displayed one.
                // Re-uploading under the same name is therefore not picked up.
                if (!sfile.Equals(m_CurrentFile))
                {
                    bool fileloadedok = this.UpdateSlideBitmap(sfile);

                    // Old uploads are pruned only after the new image decodes. A broken upload
                    // leaves the current image and the folder unchanged.
                    if (fileloadedok)
                    {
                        ClearOldImages();
                        m_CurrentFile = sfile;
                        this.Invalidate();

                    }
                }

            }
            else
            {
                // if we have no image to show and we're past 
                // our start up time then flash the info panel
                if (m_tickCount >= START_UP_DELAY && m_Bitmap == null)
                    FlashInfo();
            }
        }

        private void CleanUp()
        {
            // Stop our timer and kill it, and the blinking, which draws on this form
            StopBlinking();
            m_timer.Enabled = false;
            // After dispose, the timer cannot be restarted, so the form must be closed afterwards.
            m_timer.Dispose();

        }

        /// <summary>
        /// Convert FTP image file to bitmap that we can display
        /// </summary>
        /// <param name="filepath">image file path</param>
        /// <returns></returns>
        public bool UpdateSlideBitmap(string filepath)
        {
            //lock graphics until we are done with it to avoid
            //contention with multiple threads.
            lock (locker)
            {
                //convert file to bitmap
                Bitmap oBmp = FileToImageConvert(filepath);
                //if valid, return the object
                if (oBmp != null)
                {
                    //if object already exists, dispose of it.
                    if (m_Bitmap != null)
                    {
                        //cleanup
                        m_Bitmap.Dispose();
                    }

                    //set the new object initialize properly.
                    m_Bitmap = (Bitmap)oBmp.Clone();
                    //cleanup
                    oBmp.Dispose();
                    //return the result
                    return true;
                }
                else
                {
                    //it is a bad file
                    if (oBmp == null)
                    {
                        //return the result
                        return false;
                    }
                    else
                    {
                        //return the result
                        return false;
                    }
                }
            }
        }



        /// <summary>
        /// when a key is pressed to exit or media volume adjust
        /// </summary>
        /// <param name="sender">key pressed</param>
        /// <param name="e">key stats</param>
        private void FtpScan_KeyDown(object sender, KeyEventArgs e)
        {
            #region Press Sound
            oSignHome.SoundClick();
            #endregion
			
            // Any of these three keys opens the volume dialog modally. Focus is then reclaimed so
            // that later key presses reach this form.
            if (e.KeyCode == Keys.F16 || e.KeyCode == Keys.F15 || e.KeyCode == Keys.F11)
            {
                Volume myVolume = new Volume(oSignHome);
                myVolume.ShowDialog();
                myVolume.Dispose();
                this.Focus();
            }

            //if back space or F13 key is pressed
            if (e.KeyCode == System.Windows.Forms.Keys.Back ||
                e.KeyCode == System.Windows.Forms.Keys.F13)
            {
                //cleanup
                CleanUp();
                //if parent is set, display the parent.
                if (oPlay != null)
                {
                    oPlay.Show();
                    this.Close();
                }
                else
                {
                    //otherwise, show sign home page.
                    oSignHome.Show();
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Converts a file into a bitmap to be displayed.
        /// </summary>
        /// <param name="sPath">Filename to be converted.</param>
        /// <returns></returns>
        static Bitmap FileToImageConvert(string sPath)
        {
            IImage pImage = null;
            IBitmapImage pBitmap = null;
            IImagingFactory pImgFactory = null;

            try
            {

                //check if file exists in ftp directory
                if (File.Exists(sPath) != true)
                {
                    return null;
                }
                //get filename full path
                if (String.IsNullOrEmpty(sPath))
                {
                    return null;
                }

                // Decoding goes through the CE Imaging COM factory. The finally block releases
                // every COM object even when the decode throws.
                pImgFactory = new ImagingFactoryClass();
                //create image
                pImgFactory.CreateImageFromFile(sPath, out pImage);
                //get image size
                ImageInfo pImageInfo;
                pImage.GetImageInfo(out pImageInfo);
                //limit size for display
                Size sz = BaseForm.GetImgSize((int)pImageInfo.Width, (int)pImageInfo.Height);
                //create image
                pImgFactory.CreateBitmapFromImage(pImage,
                    (uint)sz.Width,
                    (uint)sz.Height,
                    System.Drawing.Imaging.PixelFormat.Format24bppRgb,
                    InterpolationHint.InterpolationHintBicubic,
                    out pBitmap);
                //return a created image
                return BaseForm.CenterPicture(ImageUtils.IBitmapImageToBitmap(pBitmap));
            }
            catch (System.Exception)
            {
                // Any decode failure, such as a partly uploaded or corrupt file, is reported only
                // as null.
                return null;
            }
            finally
            {
                //cleanup
                if (pImgFactory != null)
                {
                    if (Marshal.IsComObject(pImgFactory)) Marshal.ReleaseComObject(pImgFactory);
                    pImgFactory = null;
                }
                //cleanup
                if (pBitmap != null)
                {
                    if (Marshal.IsComObject(pBitmap)) Marshal.ReleaseComObject(pBitmap);
                    pBitmap = null;
                }
                //cleanup
                if (pImage != null)
                {
                    if (Marshal.IsComObject(pImage)) Marshal.ReleaseComObject(pImage);
                    pImage = null;
                }
            }
        }

        bool isNewFile(string filename)
        {
            return false;
        }

        /// <summary>
        /// Get image file names in the ftp folder sorted by creation time.
        /// </summary>
        /// <returns></returns>
        private string[] GetSortedImageFilenames()
        {
            try
            {
                List<string> sNameList = new List<string>();
                string[] sNames = Directory.GetFiles(BaseForm.WzdFtpPath);

                // A file matching two endings is added twice. Ordinal, case-insensitive matching
                // lets "PIC.JPG" count as ".jpg".
                for (int j = 0; j < BaseForm.sPicEndings.Length; j++)
                {
                    for (int i = 0; i < sNames.Length; i++)
                    {
                        if (sNames[i].EndsWith(BaseForm.sPicEndings[j], StringComparison.OrdinalIgnoreCase))
                        {
                            sNameList.Add(sNames[i]);
                        }
                    }
                }

                string[] sNameArr = sNameList.ToArray();
                DateTime[] timeFile = new DateTime[sNameArr.Length];

                for (int i = 0; i < sNameArr.Length; i++)
                {
                    FileInfo f = new FileInfo(sNameArr[i]);
                    timeFile[i] = f.CreationTime;
                }

                // Sorting the times with the names as keyed items keeps each name paired with its
                // time. The result is ascending, so the newest file is last.
                Array.Sort(timeFile, sNameArr);

                return sNameArr;
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Clear old images from the ftproot folder, keeping the newest ten.
        /// </summary>
        private void ClearOldImages()
        {


            try
            {
                List<string> sNameList = new List<string>();
                string[] sNames = Directory.GetFiles(BaseForm.WzdFtpPath);

                for (int j = 0; j < BaseForm.sPicEndings.Length; j++)
                {
                    for (int i = 0; i < sNames.Length; i++)
                    {
                        if (sNames[i].EndsWith(BaseForm.sPicEndings[j], StringComparison.OrdinalIgnoreCase))
                        {
                            sNameList.Add(sNames[i]);
                        }
                    }
                }

                string[] sNameArr = sNameList.ToArray();
                DateTime[] timeFile = new DateTime[sNameArr.Length];

                for (int i = 0; i < sNameArr.Length; i++)
                {
                    FileInfo f = new FileInfo(sNameArr[i]);
                    timeFile[i] = f.CreationTime;
                }

                Array.Sort(timeFile, sNameArr);

                int iLastIndex = sNameArr.Length;
                for (int i = 0; i < (iLastIndex - 10); i++)
                {
                    File.Delete(sNameArr[i]);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Get the latest uploaded image to display.
        /// </summary>
        /// <returns>latest uploaded image file, or null</returns>
        private string GetLastUploadedImageFile()
        {
            try
            {
                List<string> sNameList = new List<string>();
                string[] sNames = Directory.GetFiles(BaseForm.WzdFtpPath);

                for (int j = 0; j < BaseForm.sPicEndings.Length; j++)
                {
                    for (int i = 0; i < sNames.Length; i++)
                    {
                        if (sNames[i].EndsWith(BaseForm.sPicEndings[j], StringComparison.OrdinalIgnoreCase))
                        {
                            sNameList.Add(sNames[i]);
                        }
                    }
                }

                //if no files then do nothing
                string[] sNameArr = sNameList.ToArray();
                if (sNameArr.Length == 0)
                {
                    return null;
                }

                DateTime[] timeFile = new DateTime[sNameArr.Length];

                for (int i = 0; i < sNameArr.Length; i++)
                {
                    FileInfo f = new FileInfo(sNameArr[i]);
                    timeFile[i] = f.CreationTime;
                }

                Array.Sort(timeFile, sNameArr);

                // Only the newest file is checked. If it cannot be decoded, null is returned even
                // when older valid images exist.
                int iLastIndex = sNameArr.Length-1;

                if (ValidImageFile(sNameArr[iLastIndex]))
                {
                    return sNameArr[iLastIndex];
                }

            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Determines if the ftp image can be converted to a bitmap.
        /// </summary>
        /// <param name="filename">ftp image file name</param>
        /// <returns></returns>
        bool ValidImageFile(string filename)
        {
            //lock graphics until we are done with it to avoid
            //contention with multiple threads.
            lock (locker)
            {
                //convert file to bitmap
                Bitmap oBmp = FileToImageConvert(filename);
                //if valid, return the object
                if (oBmp != null)
                {
                    oBmp.Dispose();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clear screen with Black.
        /// </summary>
        /// <param name="g"></param>
        public void ClearScreen(ref Graphics g)
        {
            try
            {
                g.Clear(Color.Black);
            }
            catch (Exception e)
            {
                Utility.Log(e.ToString());
            }
        }

        /// <summary>
        /// Draw screen dynamically
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FtpScan_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // e.Graphics belongs to the framework, which disposes it; any exception is
                // swallowed.
                Graphics graphics = e.Graphics;
                //after all file conversion we should have got a good
                //bitmap to display if not, we should be displaying an
                //empty frame.
                if (m_Bitmap != null)
                {
                    //draw the image.
                    graphics.DrawImage(m_Bitmap, 0, 0);
                }
            }
            catch (System.Exception)
            {
                //ignore error
            }
        }

        /// <summary>
        /// Get Current network adapter under which the FTP server is running.
        /// </summary>
        /// <returns>The current network adapter</returns>
        Adapter GetCurrentAdapter()
        {
            Adapter adapter = null;
            try
            {
                // get the wireless or wired adapter
                AdapterCollection adapters = Networking.GetAdapters();
                foreach (Adapter adapt in adapters)
                {
                    if (adapt.Name == ADAPTER_NAME &&
                        Utility.IsNetworkOK(adapt.CurrentIpAddress, adapt.CurrentSubnetMask))
                    {
                        adapter = adapt;
                        break;
                    }
                    else
                    {
                        if (adapt.Name == WIRED_ADAPTER_NAME &&
                            Utility.IsNetworkOK(adapt.CurrentIpAddress, adapt.CurrentSubnetMask))
                        {
                            adapter = adapt;
                            break;
                        }
                    }
                }

            }
            catch (AdapterException)
            {
                adapter = null;
            }
            return adapter;
        }

        /// <summary>
        /// Gets the FTP server connection url.
        /// </summary>
        /// <returns>Fully qualified FTP server url.</returns>
        private string GetFtpUrl()
        {
            Adapter adapter = GetCurrentAdapter();
            if (adapter != null)
            {
                return (string.Format("ftp://{0}/",
                adapter.CurrentIpAddress.ToString()));
            }
            else
            {
                // Without a usable adapter, the panel shows this message in place of a URL.
                return (string.Format("{0}", "Unable to retrieve IP address"));
            }
        }

        /// <summary>
        /// Adjust screen width and height.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FtpScan_Load(object sender, EventArgs e)
        {
            // Adjust screen size, from the screen's corner (Mono cascades a new form's position)
            this.Bounds = new System.Drawing.Rectangle(0, 0, m_ScreenWidth, m_ScreenHeight);
            //set a new image
            UpdateSlideBitmap(m_CurrentFile);
            //let Paint draw it.
            Invalidate();

        }

        /// <summary>
        /// Always false, so the 5 s standby wait branch in DoBlink never runs.
        /// </summary>
        bool StandBy()
        {
            return false;
        }
        #region Blinking

        /// <summary>
        /// Blink images dynamically and display them.
        /// </summary>
        void LaunchBlink()
        {
            // if already blinking, leave it
            if (m_Blinking) { return; }
            //initialize the handle 
            m_Blinking = true;
            m_bkgdG = this.CreateGraphics();
            // Auto-reset and initially unsignaled, so the blink loop waits its full 500 ms unless
            // StopBlinking signals it.
            m_BlinkHandle = NativeMethods.CreateEvent(0, false, false, "BLINK_EVENT");

            //create a blink thread.
            ThreadStart threadDelegateBlink = new ThreadStart(DoBlink);
            Thread th = new Thread(threadDelegateBlink);
            th.Name = "BlinkingThread";
            // Below-normal priority keeps the blink thread from starving the UI thread's timer and
            // input.
            th.Priority = ThreadPriority.BelowNormal;
            th.Start();
        }

        /// <summary>
        /// Immediately stop blinking.
        /// </summary>
        /// <returns></returns>
        private void StopBlinking()
        {
            // The flag is cleared before the signal, so the woken thread sees the loop exit at
            // once.
            m_Blinking = false;
            if (m_BlinkHandle != -1)
            {
                NativeMethods.SetEvent(m_BlinkHandle);

                // Polls once a second, up to 10 s, until DoBlink clears m_Blink at the end of its
                // cleanup.
                for (int i = 0; (m_Blink != null && i < 10); i++)
                    Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Routine that is kicked off in LaunchBlink as a thread.
        /// It blinks the images and sleeps for a predefined time.
        /// This thread exits when blinking is stopped.
        /// </summary>
        void DoBlink()
        {
            int width = m_ScreenWidth;
            int height = m_ScreenHeight;
            Graphics graphics = null;
            Bitmap flashI = null;

            //build our blink collection
            //create a list object
            m_Blink = new BlinkObject();
            //start with the map
            m_Blink.Add(new Blink(@"Slide1.jpg"));
            // Two fixed slides are loaded from ftproot, and Current alternates between them on
            // each pass.
            m_Blink.Add(new Blink(@"Slide2.jpg"));

            //create a picture
            flashI = new Bitmap(width, height);
            //create a new graphics object from the picture
            graphics = Graphics.FromImage(flashI);
            try
            {
                //while blinking flag is set
                while (m_Blinking)
                {
                    if (!StandBy())
                    {
                        if (m_RefreshBlinkingGraphics)
                        {
                            flashI.Dispose();

                            // After a refresh, the off-screen buffer follows SlideRectangle's size
                            // rather than the full screen.
                            flashI = new Bitmap(SlideRectangle.Width, SlideRectangle.Height);
                            graphics = Graphics.FromImage(flashI);
                            m_RefreshBlinkingGraphics = false;
                        }

                        //get the next picture
                        Blink info = m_Blink.Current;
                        //if the item is OK
                        if (info.oBitmap != null)
                        {
                            //draw the image to begin with.
                            if (!m_PauseBlinking)
                            {
                                graphics.DrawImage(info.oBitmap, 0, 0);
                            }
                            else
                            {
                                // While paused, the background is cleared instead of the slide
                                // being drawn, both here and below.
                                ClearScreen(ref m_bkgdG);
                            }

                        }
                        else
                        {
                            Utility.Log("ObjBlink.oBitmap is null in StartBlink");
                        }

                        // draw the picture at the slide position.
                        if (!m_PauseBlinking)
                        {
                            // The slide is composed off-screen first and then copied in one draw,
                            // so a half-drawn slide is never shown.
                            m_bkgdG.DrawImage(flashI, SlideRectangle.Left, SlideRectangle.Top);
                        }
                        else
                        {
                            ClearScreen(ref m_bkgdG);
                        }
                        //wait or until stop is signalled
                        NativeMethods.WaitForSingleObject(m_BlinkHandle, 500);
                    }
                    else
                    {
                        NativeMethods.WaitForSingleObject(m_BlinkHandle, 5000);
                    }
                }

                //get the next image to display.
                if (m_DisplayImage != null)
                {
                    m_DisplayImage.Dispose();
                    m_DisplayImage = null;
                }

                // Because Current advances, the retained image is the slide that would have been
                // shown next.
                Blink oItem = m_Blink.Current;
                // A slide that cannot be loaded leaves no image kept.
                if (oItem.oBitmap != null)
                    m_DisplayImage = (Bitmap)oItem.oBitmap.Clone();
            }
            //if error
            catch (System.Exception ex)
            {
                //show it to developer to debug.
                Utility.Log(ex.ToString());
            }
            finally
            {
                // close the event handle
                NativeMethods.CloseHandle(m_BlinkHandle);
                // Resetting the handle to -1 tells StopBlinking there is nothing left to signal.
                m_BlinkHandle = -1;

                //clear memory
                graphics.Dispose();
                graphics = null;
                flashI.Dispose();
                flashI = null;
                m_bkgdG.Dispose();
                m_Blink.Dispose();
                // Clearing m_Blink is what ends StopBlinking's wait loop; a loop that failed
                // ends the blinking too, so the timer shows uploads again.
                m_Blink = null;
                m_Blinking = false;
            }
        }
        #endregion
    }

    /// <summary>
    /// Captures an area of the screen to a file.
    /// </summary>
    class capturer
    {
        // for bitblt
        private const int SRCCOPY = 0x00CC0020;

        // bitblt interop
        [DllImport("coredll.dll")]
        public static extern int BitBlt(IntPtr hdcDest, int nXDest, int nYDest,
          int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, UInt32 dwRop);

        /// <summary>
        /// GetDC with a zero window returns the DC for the whole screen, so the capture coordinates
        /// are screen-relative.
        /// </summary>
        [DllImport("coredll.dll")]
        static extern IntPtr GetDC(IntPtr hwnd);

        [DllImport("coredll.dll")]
        static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);

        /// <summary>
        /// Take a screenshot of the given area and save it as a BMP file.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="rectangle"></param>
        public static void Snapshot(string fileName, Rectangle rectangle)
        {
            IntPtr hdc = capturer.GetDC(IntPtr.Zero);
            using (Bitmap bmp = new Bitmap(rectangle.Width, rectangle.Height))
            using (Graphics g = Graphics.FromHdc(hdc))
            using (Graphics gImg = Graphics.FromImage(bmp))
            {
                //bitblt into img
                IntPtr hdcImg = gImg.GetHdc();
                IntPtr hdcScreen = g.GetHdc();
                capturer.BitBlt(hdcImg, 0, 0, rectangle.Width, rectangle.Height, hdcScreen, rectangle.Left, rectangle.Top, SRCCOPY);
                // the bitmap cannot be saved while its HDC is held
                gImg.ReleaseHdc(hdcImg);
                g.ReleaseHdc(hdcScreen);
                //save as BMP
                bmp.Save(fileName, System.Drawing.Imaging.ImageFormat.Bmp);

            }
            capturer.ReleaseDC(IntPtr.Zero, hdc);
        }
    }
}
