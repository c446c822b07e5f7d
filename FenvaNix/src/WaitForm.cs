/*
 * Shows a splash form on its own background thread with its own message loop, and the form closes
 * itself after a countdown. ShowSplashScreen starts the thread, and ShowForm creates the instance
 * and runs it. A one-second timer decrements a static counter and closes the form once the counter
 * has passed zero. Resize centres a logo image loaded from disk, and Paint draws a firmware and
 * software version line just below it. CenterPicture and StartMipsPlayer are self-contained
 * helpers that do not depend on the form's state.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.ComponentModel;
using Microsoft.Win32;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Web;


namespace FenvaNix
{
	/// <summary>
	/// Summary description for WaitForm.
	/// </summary>
	public class WaitForm : System.Windows.Forms.Form
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Created in the constructor rather than by the designer; WaitForm_Closing disposes it and
		/// sets it to null.
		/// </summary>
		private System.Windows.Forms.Timer m_Timer;

		/// <summary>
		/// Assigned on the splash thread in ShowForm and checked on the caller's thread. Once it is
		/// set, later ShowSplashScreen calls return without starting a thread.
		/// </summary>
		private static WaitForm ms_frmSplash = null;
	    /// <summary>
	    /// Static and not reset in this class, so its value carries over between instances.
	    /// </summary>
	    private static int m_ExitCount = 5;
		private System.Windows.Forms.PictureBox pictureBox1;

  		public WaitForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            m_Timer = new System.Windows.Forms.Timer();
            m_Timer.Enabled = true;
            m_Timer.Interval = 1000;
            m_Timer.Tick += new System.EventHandler(Timer_Tick);
		}

        private void Timer_Tick(object sender, EventArgs e)
        {
           
            // The post-decrement compares the old value, so ticks see 5, 4, 3, 2, 1, 0 and the
            // sixth tick closes the form, about six seconds after start.
            if (m_ExitCount-- <= 0)
            {
                m_Timer.Enabled = false;

                this.Close();
            }
        }
        
        public static void ShowSplashScreen()
        {
            // Make sure only one object is created
            if (ms_frmSplash != null)
                return;

            // Show the form in a new thread
            System.Threading.Thread myThread = new
                 System.Threading.Thread(new System.Threading.ThreadStart(ShowForm));
            // A background thread keeps the splash loop from holding the process open after the
            // main threads end.
            myThread.IsBackground = true;
            myThread.Start();
        }

        private static void ShowForm()
        {
            ms_frmSplash = new WaitForm();
            // Blocks this thread in a separate message loop until the form closes, which then ends
            // the thread.
            System.Windows.Forms.Application.Run(ms_frmSplash);
        }

        private void WaitForm_Resize(object sender, EventArgs e)
        {
            // The logo is reloaded on every resize, and the previous image is disposed before it
            // is replaced. For example, a 640x480 form with a 200x100 logo places it at (220,
            // 190).
            Bitmap bitmap = new Bitmap("\\NAND_Disk\\Bin\\Icons\\caldavan_logo.png");

            int x, y;
            
            x = (Size.Width - bitmap.Width) / 2;
            y = (Size.Height - bitmap.Height) / 2;
            pictureBox1.Location = new Point(x,y);
            pictureBox1.Size = new Size(bitmap.Width, bitmap.Height);
            if (pictureBox1.Image != null) pictureBox1.Image.Dispose();
            pictureBox1.Image = bitmap;
           
        }

        private void WaitForm_Paint(object sender, PaintEventArgs e)
        {
            Font font = new Font("Tahoma", 12, FontStyle.Bold);
            SolidBrush brush = new SolidBrush(Color.AliceBlue);
            string displayText = "Firmware: " + FirmwareVersion() + " Software: " + SoftwareVersion();
            SizeF size = e.Graphics.MeasureString(displayText, font);
            
            float x, y;
            
            x = (Size.Width - size.Width) / 2;
            // The text sits 10 pixels below the picture box, so it follows wherever Resize last
            // placed the logo.
            y = pictureBox1.Location.Y + pictureBox1.Size.Height + 10; 


            e.Graphics.DrawString(displayText,
                                  font,
                                  brush,
                                  new RectangleF(
                                        x, y, size.Width, size.Height));
            
            font.Dispose();
            font =null;
            brush.Dispose();
		}
        private void WaitForm_Closing(object sender, CancelEventArgs e)
        {
            if (m_Timer != null)
            {
                m_Timer.Dispose();
                m_Timer = null;
            }

        }

        /// <summary>
        /// Returns null for null input or on any exception, and returns the same object if it is
        /// already 800x600. Otherwise it draws the original centred on a new 800x600 bitmap and
        /// disposes the original, so callers must not use it afterwards. A 400x300 image lands at
        /// (200, 150), while a larger image gets negative offsets and its edges are cut off.
        /// </summary>
        protected static Bitmap CenterPicture(Bitmap objOriginal)
        {
            // Creates a new image of specified dimensions, cuting the original
            //  image if required.

            const int m_ScreenWidth = 800;
            const int m_ScreenHeight = 600;

            if (objOriginal == null)
            {
                return null;
            }

            try
            {
                if (objOriginal.Width == m_ScreenWidth && objOriginal.Height == m_ScreenHeight)
                {
                    return objOriginal;
                }

                Bitmap objNew = new Bitmap(m_ScreenWidth, m_ScreenHeight);
                Graphics objGraphics = System.Drawing.Graphics.FromImage(objNew);

                //   Center the image.
                int intX =
                    (m_ScreenWidth - objOriginal.Width) / 2;
                int intY =
                    (m_ScreenHeight - objOriginal.Height) / 2;



                objGraphics.DrawImage(
                    objOriginal,
                    intX,
                    intY);
                objGraphics.Dispose();

                objOriginal.Dispose();

                return objNew;
            }
            catch (Exception)
            {
                return null;
            }
        }
		private void WaitForm_Load(object sender, System.EventArgs e)
		{
		}
        // get SoftwarePackage build version from package assembly
        private string SoftwareVersion()
        {
            // get executing assembly
            Assembly assembly = Assembly.GetExecutingAssembly();

            // now get assembly name
            AssemblyName assemblyName = assembly.GetName();

            // load 
            return assemblyName.Version.ToString();
        }

        // get Firmware Version 
        private string FirmwareVersion()
        {
            // get value
            string firmware = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\Ident", "Desc", "");
            // When the registry text contains "Firmware", a fixed prefix is stripped and the rest
            // is trimmed; otherwise it falls back to "V1.0".
            if (firmware.IndexOf("Firmware") != -1)
            {
                return firmware.Replace("DPF Firmware ", "").Trim();
            }
            return "V1.0";
        }

        /// <summary>
        /// Launches the player executable with filePath as its command line. A nonzero cResult
        /// means the process was created. The wait with uint.MaxValue blocks the calling thread
        /// until the player exits, then the exit code is read, both handles are closed and the code
        /// is passed on.
        /// </summary>
        private void StartMipsPlayer(string filePath)
        {
            int cResult = 0;
            int ExitCode = 0;
            NativeMethods.ProcessInformation ProcessInfo = new NativeMethods.ProcessInformation();

            cResult = NativeMethods.CreateProcess(BaseForm.WzdBinPath + "DSIVideoPlayer.exe", filePath,
                                        IntPtr.Zero, IntPtr.Zero, 0, 0,
                                        IntPtr.Zero, IntPtr.Zero,
                                        new byte[128],
                                        out ProcessInfo);

            if (cResult != 0)
            {
                // start the process and wait for the output
                NativeMethods.WaitForSingleObject(ProcessInfo.hProcess.ToInt32(), uint.MaxValue);

                // get the exit code
                Process.GetExitCodeProcess(ProcessInfo.hProcess.ToInt32(), ref ExitCode);

                // close process and thread handles
                NativeMethods.CloseHandle(ProcessInfo.hThread.ToInt32());
                NativeMethods.CloseHandle(ProcessInfo.hProcess.ToInt32());

                // Handle the event for Mipsplayer
                HandleEventFromMipsPlayer(ExitCode);

            }
        }

        private void HandleEventFromMipsPlayer(int ExitCode)
        {
             
        }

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(245, 220);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(100, 50);
            // 
            // WaitForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.ControlBox = false;
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "WaitForm";
            this.Text = "Waitform1";
            this.TopMost = true;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.WaitForm_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.WaitForm_Paint);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.WaitForm_Closing);
            this.Resize += new System.EventHandler(this.WaitForm_Resize);
            // Maximized needs a window manager under Mono (X11): the form takes the screen itself.
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            this.ResumeLayout(false);

		}
		#endregion
	}
}
