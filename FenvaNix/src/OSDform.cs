/*
 * A borderless on-screen menu of four buttons, shown over a BlankSignChannel and driven by
 * remote-style keys rather than clicks. Each button's KeyDown handler moves focus up or down
 * around the ring of buttons and runs that button's action on Select. The same handlers hide the
 * menu on F13, after resuming a paused slide show, and open the modal Volume dialog on F16, F15 or
 * F11. Focus events paint the focused button LightSlateGray and play the parent's sound when a
 * button loses focus. The form centres itself on the primary screen when it loads.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;

namespace FenvaNix

{
    /// <summary>
    ///  OSD Display Form 
    /// </summary>
    public class OSDform : Form
    {
        /********************************************************************
        Description: OSD(On Screen Display) Popup Form that has different options like 
                     Brightness control, Signage Vol control, Playlist Manager Item, Quit App
                     Option.
        ********************************************************************/
        #region Declarations

        // Creation pof Window Controls // 
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// The buttons sit top to bottom as Brightnesscntrl, UpdatePlayListctrl, FrameLockctrl,
        /// MainMenuctrl (Y = 27, 76, 123, 173), and the Up and Down keys follow that order,
        /// wrapping at both ends.
        /// </summary>
        private System.Windows.Forms.Button Brightnesscntrl;
        private System.Windows.Forms.Button MainMenuctrl;
        private System.Windows.Forms.Button UpdatePlayListctrl;
        private System.Windows.Forms.Button FrameLockctrl;
        /// <summary>
        /// Source of every object the handlers act on: its SignHome (sound, audio playlist, last
        /// state), its slide show form and its playlist manager; set once in the constructor.
        /// </summary>
        private BlankSignChannel objBlankSignChan;
        /// <summary>
        /// Stays null until Select is pressed on the brightness button; each such press replaces it
        /// with a new, non-modal QualityControl.
        /// </summary>
        public QualityControl QualityContr;
        #endregion

        #region Constructor
        //constructor to create conatiners
        public OSDform(BlankSignChannel obj)
        {
            objBlankSignChan = obj;
            InitializeComponent();

        }

        #endregion
        public enum SlideShowAction
        {
             Next              //Forwards to next slide image, playlist item
            ,Previous          //rewind to previous playlist item    
            ,Pause             //Pause the OSD
            ,Play              //play the OSD
            ,None
        };

        //Dispose the objects 
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in this form, so base.Dispose does the real work here.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        //window controls for the OSD //
        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.Brightnesscntrl = new System.Windows.Forms.Button();
            this.MainMenuctrl = new System.Windows.Forms.Button();
            this.UpdatePlayListctrl = new System.Windows.Forms.Button();
            this.FrameLockctrl = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // Brightnesscntrl
            // 
            this.Brightnesscntrl.BackColor = System.Drawing.Color.Transparent;
            this.Brightnesscntrl.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.Brightnesscntrl.Location = new System.Drawing.Point(23, 27);
            this.Brightnesscntrl.Name = "Brightnesscntrl";
            this.Brightnesscntrl.Size = new System.Drawing.Size(275, 43);
            this.Brightnesscntrl.TabIndex = 0;
            this.Brightnesscntrl.Text = "Brightness/Contrast";
            this.Brightnesscntrl.GotFocus += new System.EventHandler(this.Brightnesscntrl_GotFocus);
            this.Brightnesscntrl.LostFocus += new System.EventHandler(this.Brightnesscntrl_LostFocus);
            this.Brightnesscntrl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Brightnesscntrl_KeyDown);
            // 
            // MainMenuctrl
            // 
            this.MainMenuctrl.BackColor = System.Drawing.Color.Transparent;
            this.MainMenuctrl.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.MainMenuctrl.Location = new System.Drawing.Point(23, 173);
            this.MainMenuctrl.Name = "MainMenuctrl";
            this.MainMenuctrl.Size = new System.Drawing.Size(275, 43);
            this.MainMenuctrl.TabIndex = 3;
            this.MainMenuctrl.Text = "MainMenu";
            this.MainMenuctrl.GotFocus += new System.EventHandler(this.MainMenuctrl_GotFocus);
            this.MainMenuctrl.LostFocus += new System.EventHandler(this.MainMenuctrl_LostFocus);
            this.MainMenuctrl.KeyDown+= new System.Windows.Forms.KeyEventHandler(this.MainMenu_KeyDown);
            // 
            // UpdatePlayListctrl
            // 
            this.UpdatePlayListctrl.BackColor = System.Drawing.Color.Transparent;
            this.UpdatePlayListctrl.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.UpdatePlayListctrl.Location = new System.Drawing.Point(23, 76);
            this.UpdatePlayListctrl.Name = "UpdatePlayListctrl";
            this.UpdatePlayListctrl.Size = new System.Drawing.Size(275, 41);
            this.UpdatePlayListctrl.TabIndex = 1;
            this.UpdatePlayListctrl.Text = "Update PlayList";
            this.UpdatePlayListctrl.GotFocus += new System.EventHandler(this.UpdatePlayListctrl_GotFocus);
            this.UpdatePlayListctrl.LostFocus += new System.EventHandler(this.UpdatePlayListctrl_LostFocus);
            this.UpdatePlayListctrl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.UpdatePlayList_KeyDown);
            // 
            // FrameLockctrl
            // 
            this.FrameLockctrl.BackColor = System.Drawing.Color.Transparent;
            this.FrameLockctrl.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.FrameLockctrl.Location = new System.Drawing.Point(23, 123);
            this.FrameLockctrl.Name = "FrameLockctrl";
            this.FrameLockctrl.Size = new System.Drawing.Size(275, 44);
            this.FrameLockctrl.TabIndex = 2;
            this.FrameLockctrl.Text = "Frame Lock";
            this.FrameLockctrl.GotFocus += new System.EventHandler(this.FrameLockctrl_GotFocus);
            this.FrameLockctrl.LostFocus += new System.EventHandler(this.FrameLockctrl_LostFocus);
            this.FrameLockctrl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrameLock_KeyDown);
            // 
            // OSDform
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.ClientSize = new System.Drawing.Size(321, 220);
            this.ControlBox = false;
            this.Controls.Add(this.FrameLockctrl);
            this.Controls.Add(this.MainMenuctrl);
            this.Controls.Add(this.UpdatePlayListctrl);
            this.Controls.Add(this.Brightnesscntrl);
            this.ForeColor = System.Drawing.Color.Black; // the buttons' text; Transparent draws none under Mono
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Location = new System.Drawing.Point(250, 250);
            this.MaximizeBox = false;
            this.Name = "OSDform";
            this.Text = "OSDform";
            this.Load += new System.EventHandler(this.OSDform_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OSDform_KeyDown);
            this.ResumeLayout(false);

        }
        #endregion 

        /********************************************************************
        Description: GetQualityform is a public function to get handle of the Quality form.
        ********************************************************************/
        public QualityControl GetQualityform()
        {
            // Returns null if the quality form was never opened; otherwise the one created by the
            // latest Select on the brightness button.
            return QualityContr;
        }

        /*************************************************************************
        Description: CenterForm center the current when the form get loaded
        **************************************************************************/
        private void CenterForm()
        {

            int height;
            int Width;

            // Uses the full bounds of the primary screen, not its working area, so a taskbar is
            // not taken into account.
            Rectangle m_ScreenBounds = Screen.PrimaryScreen.Bounds;
            height = m_ScreenBounds.Height;
            Width = Screen.PrimaryScreen.Bounds.Width;
            // Example: on a 1024x768 screen this 321x220 form gets (512 - 160, 384 - 110) = (352,
            // 274), integer division dropping the odd pixel.
            this.Location = new System.Drawing.Point(Width / 2 - this.Width / 2, height / 2 - this.Height / 2);

        }

        #region Key/Click Events
        /********************************************************************
           Description: Key down event for Brightness control button in OSD form
           ********************************************************************/
        private void Brightnesscntrl_KeyDown(object sender, KeyEventArgs e)
        {
            // Volume keys play the click sound, open the Volume dialog modally (the handler blocks
            // until it closes), dispose it and give focus back to the menu. The same block opens
            // every key handler in this form, and the if-chain below then finds nothing more to do
            // for these keys.
            if (e.KeyCode == Keys.F16 || e.KeyCode == Keys.F15 || e.KeyCode == Keys.F11)
            {
                objBlankSignChan.objSignHome.m_Sound.Play();
                Volume m_Volume = new Volume(objBlankSignChan.objSignHome); //handle for the Volume form
                m_Volume.ShowDialog();
                m_Volume.Dispose();
                this.Focus();
            }

            // Arrow navigation is a ring: from this top button, Down goes to Update PlayList and
            // Up wraps round to MainMenu at the bottom.
            if (e.KeyCode == Keys.Down)
            { UpdatePlayListctrl.Focus(); }
            else if (e.KeyCode == Keys.Up)
            { MainMenuctrl.Focus(); }
            else if (e.KeyCode == Keys.Select)
            {
                // Opened with Show, not ShowDialog, so this handler returns at once and the menu
                // is not hidden behind it.
                QualityContr = new QualityControl(this, objBlankSignChan.objSignHome);
                QualityContr.Show();
            }

            else if (e.KeyCode == Keys.F13)
            {

                // F13 closes the menu; a paused slide show is set back to Play first so hiding the
                // menu does not leave it paused, and any other state is left as it is.
                if (objBlankSignChan.GetControlSlideShowForm().GetCurrentAction() == SlideShowForm.SlideShowAction.Pause)
                {
                    objBlankSignChan.GetControlSlideShowForm().CurrentAction = SlideShowForm.SlideShowAction.Play;
                }
                this.Hide();

            }

        }

        /********************************************************************
         Description: Key down event for Update Playlist button in OSD form
         ********************************************************************/
        private void UpdatePlayList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F16 || e.KeyCode == Keys.F15 || e.KeyCode == Keys.F11)
            {
                objBlankSignChan.objSignHome.m_Sound.Play();
                Volume m_Volume = new Volume(objBlankSignChan.objSignHome);//handle for the Volume form 
                m_Volume.ShowDialog();
                m_Volume.Dispose();
                this.Focus();
            }
            // Down goes to Frame Lock and Up to Brightness.
            if (e.KeyCode == Keys.Down)
            { FrameLockctrl.Focus(); }
            else if (e.KeyCode == Keys.Up)
            { Brightnesscntrl.Focus(); }
            else if (e.KeyCode == Keys.Select)
            {
                // Select acts only when the channel has a slide show URL. It resets the slide
                // show's start time to the current tick count, rebuilds the playlist file from
                // that URL, resumes playback if paused and hides the menu. With a null URL the
                // sound plays but the menu stays open.
                objBlankSignChan.objSignHome.m_Sound.Play();
                if (objBlankSignChan.SlideShowURL != null)
                {

                    objBlankSignChan.GetControlSlideShowForm().SetTtlStartTime(Environment.TickCount);
                    objBlankSignChan.GetPlaylistmanager().UpdatePlayListFile(objBlankSignChan.SlideShowURL);
                    if (objBlankSignChan.GetControlSlideShowForm().GetCurrentAction() == SlideShowForm.SlideShowAction.Pause)
                    {
                        objBlankSignChan.GetControlSlideShowForm().CurrentAction = SlideShowForm.SlideShowAction.Play;
                    }
                    this.Hide();
                }

            }

            else if (e.KeyCode == Keys.F13)
            {

                if (objBlankSignChan.GetControlSlideShowForm().GetCurrentAction() == SlideShowForm.SlideShowAction.Pause)
                {
                    objBlankSignChan.GetControlSlideShowForm().CurrentAction = SlideShowForm.SlideShowAction.Play;
                }
                this.Hide();
            }

        }

        /********************************************************************
        Description: Key down event for Quit application button in OSD form
        ********************************************************************/
        private void MainMenu_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F16 || e.KeyCode == Keys.F15 || e.KeyCode == Keys.F11)
            {
                objBlankSignChan.objSignHome.m_Sound.Play();
                Volume m_Volume = new Volume(objBlankSignChan.objSignHome);//handle for the Volume form 
                m_Volume.ShowDialog();
                m_Volume.Dispose();
                this.Focus();
            }
            // From the bottom button, Down wraps to Brightness at the top and Up goes to Frame
            // Lock.
            if (e.KeyCode == Keys.Down)
            { Brightnesscntrl.Focus(); }
            else if (e.KeyCode == Keys.Up)
            { FrameLockctrl.Focus(); }
            else if (e.KeyCode == Keys.Select)
            {
                // Select leaves the signage channel and returns to SignHome. The external-media
                // flag is cleared and audio stopped before the channel form closes. The media
                // manager is closed only when both the play object and its manager exist.
                objBlankSignChan.SetboolExtMediaInserted(false);
                // Stop is called only when ceProcess is set, which the shown PlayList does only on
                // its non-PXA path.
                if (objBlankSignChan.objSignHome.m_PlayList.ceProcess != null)
                { objBlankSignChan.objSignHome.m_PlayList.Stop(); } //to Stop the playing mp3 files
                this.Hide(); //Close the OSD Form
                if (objBlankSignChan.GetSignHome().GetPlayObj() != null && objBlankSignChan.GetSignHome().GetPlayObj().GetMediaManager() != null)
                {
                    objBlankSignChan.GetSignHome().GetPlayObj().GetMediaManager().Close();
                }
                // Close the Slideshow form
                objBlankSignChan.Close();
                //Update the last states in the signhome form
                objBlankSignChan.GetSignHome().SetLastState("SignHome");
                // The last state is recorded in two places, the SignHome form and the LAST_STATE
                // entry of AppSettings.
                XmlSSettings.updateSetting("AppSettings", "LAST_STATE", "SignHome");

            }
            
            else if (e.KeyCode == Keys.F13)
            {

                if (objBlankSignChan.GetControlSlideShowForm().GetCurrentAction() == SlideShowForm.SlideShowAction.Pause)
                {
                    objBlankSignChan.GetControlSlideShowForm().CurrentAction = SlideShowForm.SlideShowAction.Play;
                }
                this.Hide();

            }

        }

        /********************************************************************
        Description: Key down event for Frame lock button in OSD form
        ********************************************************************/
        private void FrameLock_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F16 || e.KeyCode == Keys.F15 || e.KeyCode == Keys.F11)
            {
                objBlankSignChan.objSignHome.m_Sound.Play();
                Volume m_Volume = new Volume(objBlankSignChan.objSignHome);//handle for the Volume form 
                m_Volume.ShowDialog();
                m_Volume.Dispose();
                this.Focus();
            }
            // Down goes to MainMenu and Up to Update PlayList.
            if (e.KeyCode == Keys.Down)
            {
                MainMenuctrl.Focus();
            }
            else if (e.KeyCode == Keys.Up)
            {
                UpdatePlayListctrl.Focus();
            }
            else if (e.KeyCode == Keys.Select)
            {
                // Select stores FRAME_LOCK as YES in AppSettings, then calls PlayButton on the
                // slide show form and hides the menu; nothing in this form sets the value back.
                XmlSSettings.updateSetting("AppSettings", "FRAME_LOCK", BaseForm.YES);
                objBlankSignChan.GetControlSlideShowForm().PlayButton();
                this.Hide();
            }

            else if (e.KeyCode == Keys.F13)
            {

                if (objBlankSignChan.GetControlSlideShowForm().GetCurrentAction() == SlideShowForm.SlideShowAction.Pause)
                {
                    objBlankSignChan.GetControlSlideShowForm().CurrentAction = SlideShowForm.SlideShowAction.Play;
                }
                this.Hide();

            }

        }

        /********************************************************************
        Description: Onscreen display form load
        ********************************************************************/
        private void OSDform_Load(object sender, EventArgs e)
        {
            // Runs on Load and replaces the fixed (250, 250) Location set in InitializeComponent.
            CenterForm();
        }


        /********************************************************************
        Description: Osd Form Key event Fired
        ********************************************************************/
        private void OSDform_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is not enabled, so this fires only while the form itself rather than a
            // button has focus; it handles only the volume keys.
            if (e.KeyCode == Keys.F16 || e.KeyCode == Keys.F15 || e.KeyCode == Keys.F11)
            {
                objBlankSignChan.objSignHome.m_Sound.Play();
                Volume m_Volume = new Volume(objBlankSignChan.objSignHome);//handle for the Volume form 
                m_Volume.ShowDialog();
                m_Volume.Dispose();
                this.Focus();
            }
        }
        #endregion

        #region Got Focus /LostFocus
        /********************************************************************
         Description: Brightnesscontrol button gets focus
         ********************************************************************/
        private void Brightnesscntrl_GotFocus(object sender, EventArgs e)
        {
            // Focus highlight; the matching LostFocus handler restores Transparent.
            Brightnesscntrl.BackColor = Color.LightSlateGray;
        }


        /********************************************************************
         Description: Brightnesscontrol button lost focus
         ********************************************************************/
        private void Brightnesscntrl_LostFocus(object sender, EventArgs e)
        {
            // The click sound plays when a button loses focus rather than when one gains it, so
            // each arrow move sounds once as the old button gives up focus.
            objBlankSignChan.objSignHome.m_Sound.Play();
            Brightnesscntrl.BackColor = Color.Transparent;
        }

        /********************************************************************
         Description: Update playlist button gets focus
         ********************************************************************/
        private void UpdatePlayListctrl_GotFocus(object sender, EventArgs e)
        {
            UpdatePlayListctrl.BackColor = Color.LightSlateGray;


        }

        /********************************************************************
         Description: Update playlist button lost focus
         ********************************************************************/
        private void UpdatePlayListctrl_LostFocus(object sender, EventArgs e)
        {
            objBlankSignChan.objSignHome.m_Sound.Play();
            UpdatePlayListctrl.BackColor = Color.Transparent;
        }

        /********************************************************************
         Description: Frame lock button gets focus
         ********************************************************************/

        private void FrameLockctrl_GotFocus(object sender, EventArgs e)
        {
            FrameLockctrl.BackColor = Color.LightSlateGray;
        }

        /********************************************************************
         Description: Frame lock button lost focus
         ********************************************************************/
        private void FrameLockctrl_LostFocus(object sender, EventArgs e)
        {
            objBlankSignChan.objSignHome.m_Sound.Play();
            FrameLockctrl.BackColor = Color.Transparent;
        }

        /********************************************************************
         Description: Mainmenu button gets focus
         ********************************************************************/
        private void MainMenuctrl_GotFocus(object sender, EventArgs e)
        {
            MainMenuctrl.BackColor = Color.LightSlateGray;
        }

        /********************************************************************
         Description: Mainmenu button lost focus
         ********************************************************************/
        private void MainMenuctrl_LostFocus(object sender, EventArgs e)
        {
            objBlankSignChan.objSignHome.m_Sound.Play();
            MainMenuctrl.BackColor = Color.Transparent;
        }
        #endregion
    }
}
