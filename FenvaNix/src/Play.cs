/*
 * Runs a play menu form that shows a wrap-around carousel of three picture boxes over a list of
 * playback sources and launches the one chosen. The full set of entries sits in pbinfos at fixed
 * indices, while pbinfolist holds only the entries now offered, in display order; device
 * notifications from SignHome add and remove the USB and SD entries at run time. load_picsboxes
 * draws the carousel starting at iItemIndex and stores the centre entry's index in iSubmenuIndex.
 * The Select keys in handlePicturboxesEvents switch on that index to open MediaManager,
 * BlankSignChannel, Smil or FtpScan. Most of these paths hide this form first and record the new
 * state through BaseForm and XmlSSettings; the Smil paths show it again instead.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using System.Web;
using System.IO;
using OpenNETCF;
using OpenNETCF.Windows.Forms;
using OpenNETCF.Net;
using OpenNETCF.Drawing;

namespace FenvaNix
{
    public class Play : Form
    {
        /// <summary>
        /// These constants index pbinfos. They are also the values PicboxInfo.iIndex carries into
        /// iSubmenuIndex, which the Select switch matches, so each constant must stay unique and
        /// below the pbinfos length of 9.
        /// </summary>
        private const int INTERNAL_MEMORY_INDEX = 0;
        private const int SIGNCHANNEL_INDEX = 2;
        private const int RSS_INDEX = 3;
        private const int RESERVEIT_INDEX = 4;
        private const int FTP_INDEX = 5;
        private const int USB_INDEX = 6;
        private const int SD_INDEX = 7;
        private const int VOD_INDEX = 8;
        private const int SMIL_INDEX = 1;
        /// <summary>
        /// Milliseconds the UI thread sleeps so the invalid-URL message in PlayRssFeed stays on
        /// screen.
        /// </summary>
        private const int DETECT_DELAY = 5000;

        public delegate void RefreshLayoutDelegate();
        /// <summary>
        /// The add and remove accessors use MethodImplOptions.Synchronized, which locks on this
        /// instance, so subscriptions from different threads cannot lose an update to
        /// refreshLayout.
        /// </summary>
        public event RefreshLayoutDelegate RefreshLayoutEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                refreshLayout += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                refreshLayout -= value;
            }
        }

        public SignHome objSignHome;
        private IForm m_oControlSign = null;
        public BlankSignChannel oBlankSignChannel = null;
        public Form MediaManager;
        private MediaManager objMediaManager = null;

        private string toolTipText = String.Empty;
        /// <summary>
        /// sUrl is shared by two jobs: it holds the RSS feed URL shown in the tooltip, and the
        /// Select handlers reuse it briefly for registration URLs. That is why each of those
        /// handlers sets it back to objSignHome.RSSFeedUrl afterwards.
        /// </summary>
        private string sUrl = null;
        public Smil Smileform = null;

        /// <summary>
        /// This is the carousel slot that shows the large image and decides iSubmenuIndex. Init
        /// sets it to (3 - 1) / 2 = 1, the middle of three boxes.
        /// </summary>
        private int iCurIndex = 1;
        /// <summary>
        /// This is the pbinfos index of the entry in the centre slot. load_picsboxes and
        /// Recall_Smilform write it, and the Select keys dispatch on it.
        /// </summary>
        private int iSubmenuIndex = 1;
        private RefreshLayoutDelegate refreshLayout;
        private int iNoofIcon = 4;
        /// <summary>
        /// This is the base term of the count that Left and Right take the modulus by. Each enable
        /// flag below adds one to it.
        /// </summary>
        private int iNoofItems = 3;
        /// <summary>
        /// FTP starts as enabled (1), so ftp_enabled does nothing until ftp_disable has run.
        /// </summary>
        private int iFtpEnable = 1;

        private PictureBox2[] pictureBoxes;
        /// <summary>
        /// This is how many entries load_picsboxes skips before filling slot 0. The entry shown in
        /// the centre is therefore at list position iItemIndex + iCurIndex.
        /// </summary>
        private int iItemIndex = 0;
        private int iUsbEnable = 0;
        private int iSDEnable = 0;
        private int iVodlityEnable = 0;
        private int smilEnable = 0;
        /// <summary>
        /// pbinfos holds all nine entries at their constant indices, so the insert and remove
        /// handlers can find the same PicboxInfo instance again by reference.
        /// </summary>
        private PicboxInfo[] pbinfos;
        /// <summary>
        /// pbinfolist holds only the entries offered now, in carousel order. The insert handlers
        /// keep USB, SD, FTP and VOD at its tail in that relative order.
        /// </summary>
        List<PicboxInfo> pbinfolist = new List<PicboxInfo>();
        System.Collections.IEnumerator pbEnumerator;
        /// <summary>
        /// When this is true, the constructor bypasses the menu and starts sign control at once.
        /// </summary>
        bool play_signcontrol = false;

        private System.ComponentModel.IContainer components = null;
        private PictureBox2 pictureBox21;
        private PictureBox2 pictureBox22;
        private PictureBox2 pictureBox23;
        private Label lblPlay;
        private Label label1;
        private Label lblToolTip;
        private Label lblToolTip2;

        /// <summary>
        /// The constructor subscribes to SignHome's device notifications, and Dispose removes that
        /// subscription. When laststate_play is set, it hides SignHome, shows a status message for
        /// 3 seconds and then acts as if sign control had been selected.
        /// </summary>
        public Play(SignHome obj, bool laststate_play)
        {
            objSignHome = obj;
            play_signcontrol = laststate_play;

            objSignHome.DeviceNotification += new MyDeviceNotificationEventHandler(OnDeviceEvent_Play);
            InitializeComponent();
            Init();

            if (play_signcontrol)
            {
                objSignHome.Hide();
                this.Focus();
                objSignHome.StartStatusForm("Launching Signcontrol...");
                System.Threading.Thread.Sleep(3000);
                objSignHome.CloseStatusForm();
                // This call runs before the form's Load event. Recall_Smilform sets iSubmenuIndex
                // directly, so the dispatch does not depend on the carousel having been drawn yet.
                Recall_Smilform("signcontrol");
            }
        }

        /// <summary>
        /// Builds both entry collections, lays out the boxes, and adds USB and SD entries for media
        /// that is already present. Order matters here: redesign_picboxes must fill pictureBoxes
        /// before usb_inserted or sd_inserted call load_picsboxes.
        /// </summary>
        private void Init()
        {
            int iRowsNeeded = 3;
            iNoofIcon = iRowsNeeded;
            iCurIndex = (iNoofIcon - 1) / 2;
            pbinfos = new PicboxInfo[9];

            pbinfos[INTERNAL_MEMORY_INDEX] = new PicboxInfo("\\NAND_Disk\\Bin\\Icons\\1_A_1.png", "\\NAND_Disk\\Bin\\Icons\\1_A_2.png", "Internal Memory", true, INTERNAL_MEMORY_INDEX);
            pbinfos[SMIL_INDEX] = new PicboxInfo("\\NAND_Disk\\Bin\\Icons\\1_H_1.png", "\\NAND_Disk\\Bin\\Icons\\1_H_2.png", "SignControl", true, SMIL_INDEX);
            pbinfos[SIGNCHANNEL_INDEX] = new PicboxInfo("\\NAND_Disk\\Bin\\Icons\\1_B_1.png", "\\NAND_Disk\\Bin\\Icons\\1_B_2.png", "SignChannel", true, SIGNCHANNEL_INDEX);
            pbinfos[RSS_INDEX] = new PicboxInfo("\\NAND_Disk\\Bin\\Icons\\1_C_1.png", "\\NAND_Disk\\Bin\\Icons\\1_C_2.png", "Generic RSS", true, RSS_INDEX);
            pbinfos[RESERVEIT_INDEX] = new PicboxInfo("\\NAND_Disk\\Bin\\Icons\\1_R_1.png", "\\NAND_Disk\\Bin\\Icons\\1_R_2.png", "ReserveIt", true, RESERVEIT_INDEX);
            pbinfos[FTP_INDEX] = new PicboxInfo("\\NAND_Disk\\Bin\\Icons\\1_G_1.png", "\\NAND_Disk\\Bin\\Icons\\1_G_2.png", "FTP Scan", false, FTP_INDEX);
            pbinfos[USB_INDEX] = new PicboxInfo("\\NAND_Disk\\Bin\\Icons\\1_D_1.png", "\\NAND_Disk\\Bin\\Icons\\1_D_2.png", "USB Disk", false, USB_INDEX);
            pbinfos[SD_INDEX] = new PicboxInfo("\\NAND_Disk\\Bin\\Icons\\1_E_1.png", "\\NAND_Disk\\Bin\\Icons\\1_E_2.png", "SD Card", false, SD_INDEX);
            pbinfos[VOD_INDEX] = new PicboxInfo("\\NAND_Disk\\Bin\\Icons\\1_F_1.png", "\\NAND_Disk\\Bin\\Icons\\1_F_2.png", "Vodality", false, VOD_INDEX);

            // The starting list is Internal Memory, SignControl, Generic RSS and ReserveIt. That
            // is four entries, matching the Left/Right count of 0 + 3 + 0 + 0 + 1 + 0 = 4.
            pbinfolist.Add(pbinfos[INTERNAL_MEMORY_INDEX]);
            pbinfolist.Add(pbinfos[SMIL_INDEX]);
            pbinfolist.Add(pbinfos[RSS_INDEX]);
            pbinfolist.Add(pbinfos[RESERVEIT_INDEX]);

            pbEnumerator = pbinfolist.GetEnumerator();

            //picturizete the buttons
            pictureBoxes = new PictureBox2[3];
            redesign_picboxes();

            // Checking the directories catches media that was inserted before this form subscribed
            // to device notifications.
            if (Directory.Exists(BaseForm.WzdThumbDrivePath))
            {
                usb_inserted();
                Utility.Log(" .....USBCard inserted ...");
            }

            if (Directory.Exists(BaseForm.WzdSDFlashPath))
            {
                sd_inserted();
                Utility.Log(" .....SDCard inserted ...");
            }

            sUrl = objSignHome.RSSFeedUrl;
            // Both labels are cleared so they do not keep the placeholder text set in
            // InitializeComponent until load_picsboxes writes them.
            lblToolTip.Text = string.Empty;
            lblToolTip2.Text = string.Empty;
        }

        /// <summary>
        /// Spaces the three boxes evenly across the screen width and centres them vertically, then
        /// places the title and tooltip labels beneath them.
        /// </summary>
        private void redesign_picboxes()
        {
            //assign the picturebox array
            pictureBoxes[0] = pictureBox21;
            pictureBoxes[1] = pictureBox22;
            pictureBoxes[2] = pictureBox23;

            int pElements = pictureBoxes.Length;
            int pHeight = 300;
            int pWidth = 180;
            int iPaddingMin = (objSignHome.m_ScreenWidth - pictureBoxes.Length * pWidth) / pictureBoxes.Length + 2;
            int iTotalWidth = (pictureBoxes.Length * pWidth) + ((pictureBoxes.Length - 1) * iPaddingMin);
            int iLeftOffset = (objSignHome.m_ScreenWidth - iTotalWidth) / 2;

            // The free width is split into four equal gaps, one on each side and two between the
            // boxes. At a width of 1024 this gives (1024 - 540) / 4 = 121, so the boxes start at x
            // = 121, 422 and 723, and 121 pixels are left at the right edge.
            int iPaddingYMin = (objSignHome.m_ScreenWidth - pictureBoxes.Length * pWidth) / (pictureBoxes.Length + 1);
            int iCellWidth = pWidth + iPaddingYMin;

            for (int i = 0; i < pElements; i++)
            {
                // The top edge is m_ScreenHeight / 2 - 150, which centres the 300-pixel-high
                // boxes. The names are replaced with pictureBox0 to pictureBox2.
                pictureBoxes[i].Location = new Point(iPaddingYMin + (i * iCellWidth), objSignHome.m_ScreenHeight / 2 - pHeight / 2);
                pictureBoxes[i].Name = "pictureBox" + i.ToString();
                pictureBoxes[i].Size = new Size(pWidth, pHeight);
            }

            // Centres lblPlay horizontally just below the first box. Width 1366 adds 20 pixels of
            // extra gap.
            lblPlay.Location = new Point(objSignHome.m_ScreenWidth / 2 - lblPlay.Width / 2,
                pictureBoxes[0].Location.Y + pictureBoxes[0].Height);
            
            if (objSignHome.m_ScreenWidth == 1366)
            {
                lblPlay.Location = new Point(objSignHome.m_ScreenWidth / 2 - lblPlay.Width / 2,
                pictureBoxes[0].Location.Y + pictureBoxes[0].Height + 20);
            }

            //for SpectraBoxes only
            if (objSignHome.m_ScreenWidth == 1024)
            {
                // lblToolTip2 is placed one lblToolTip2 height below lblToolTip, left-aligned with
                // lblPlay. These lines move the tooltips only at width 1024; at other widths they
                // stay at their designer positions.
                lblToolTip.Location = new Point(lblPlay.Location.X, lblPlay.Location.Y + lblPlay.Height);
                lblToolTip2.Location = new Point(lblPlay.Location.X, lblPlay.Location.Y + lblPlay.Height + lblToolTip2.Height);
            }
        }

        /// <summary>
        /// Each box forwards its key events to one shared handler, so the behaviour is the same
        /// whichever box has focus.
        /// </summary>
        private void pictureBox21_KeyDown(object sender, KeyEventArgs e)
        {
            handlePicturboxesEvents(e);
        }
        private void pictureBox22_KeyDown(object sender, KeyEventArgs e)
        {
            handlePicturboxesEvents(e);
        }
        private void pictureBox23_KeyDown(object sender, KeyEventArgs e)
        {
            handlePicturboxesEvents(e);
        }
        private void pictureBox24_KeyDown(object sender, KeyEventArgs e)
        {
            handlePicturboxesEvents(e);
        }
        private void pictureBox25_KeyDown(object sender, KeyEventArgs e)
        {
            handlePicturboxesEvents(e);
        }
     
        /// <summary>
        /// Adds the USB entry once per insertion. The flag makes repeated insert notifications
        /// harmless, and the Remove before Add makes sure the list holds only one copy.
        /// </summary>
        void usb_inserted()
        {
            if (iUsbEnable == 0)
            {
                iUsbEnable = 1;
                pbinfolist.Remove(pbinfos[USB_INDEX]);
                pbinfolist.Add(pbinfos[USB_INDEX]);

                // SD, FTP and VOD entries that are present are moved behind USB, so the tail order
                // stays USB, SD, FTP, VOD. Example: [Internal, SignControl, RSS, ReserveIt]
                // becomes [..., ReserveIt, USB]; USB is at position 4 and iItemIndex = 4 - 1 = 3,
                // so the slots show ReserveIt, USB, Internal.
                if (pbinfolist.Remove(pbinfos[SD_INDEX]))
                    pbinfolist.Add(pbinfos[SD_INDEX]);

                if (pbinfolist.Remove(pbinfos[FTP_INDEX]))
                    pbinfolist.Add(pbinfos[FTP_INDEX]);

                if (pbinfolist.Remove(pbinfos[VOD_INDEX]))
                    pbinfolist.Add(pbinfos[VOD_INDEX]);

                // This puts the newly added entry in the centre slot: its place in the list, less
                // the slots before the centre.
                iItemIndex = pbinfolist.IndexOf(pbinfos[USB_INDEX]) - iCurIndex;
                load_picsboxes();
            }
        }

        /// <summary>
        /// Removes the USB entry once. When the centre position iItemIndex + iCurIndex is at or
        /// past the constant USB_INDEX (6), iItemIndex drops by one so the view steps back by one
        /// entry.
        /// </summary>
        void usb_removed()
        {
            if (iUsbEnable == 1)
            {
                iUsbEnable = 0;
                pbinfolist.Remove(pbinfos[USB_INDEX]);
                if (iItemIndex + iCurIndex >= USB_INDEX)
                    iItemIndex -= 1;
                load_picsboxes();
            }
        }

        /// <summary>
        /// Works like usb_inserted for the SD entry, but only FTP and VOD are moved behind it.
        /// </summary>
        void sd_inserted()
        {
            if (iSDEnable == 0)
            {
                iSDEnable = 1;
                pbinfolist.Remove(pbinfos[SD_INDEX]);
                pbinfolist.Add(pbinfos[SD_INDEX]);

                if (pbinfolist.Remove(pbinfos[FTP_INDEX]))
                    pbinfolist.Add(pbinfos[FTP_INDEX]);

                if (pbinfolist.Remove(pbinfos[VOD_INDEX]))
                    pbinfolist.Add(pbinfos[VOD_INDEX]);

                // The same centring as in usb_inserted.
                iItemIndex = pbinfolist.IndexOf(pbinfos[SD_INDEX]) - iCurIndex;
                load_picsboxes();
            }
        }

        /// <summary>
        /// Removes the SD entry once. iItemIndex drops by one when the centre position is at or
        /// past SD_INDEX (7).
        /// </summary>
        void sd_removed()
        {
            if (iSDEnable == 1)
            {
                iSDEnable = 0;
                pbinfolist.Remove(pbinfos[SD_INDEX]);
                if (iItemIndex + iCurIndex >= SD_INDEX)
                    iItemIndex -= 1;
                load_picsboxes();
            }
        }

        /// <summary>
        /// Codes 0 and 1 mean USB removed and inserted; codes 2 and 3 mean SD removed and inserted.
        /// Any other value is ignored.
        /// </summary>
        void OnDeviceEvent_Play(object sender, MyDeviceNotificationArgs e)
        {
            switch (e.DeviceAttached)
            {
                case 0:
                    usb_removed();
                    break;
                case 1:
                    usb_inserted();
                    break;
                case 2:
                    sd_removed();
                    break;
                case 3:
                    sd_inserted();
                    break;
            }
        }

        /// <summary>
        /// Adds the FTP entry at the tail, keeping VOD behind it, and centres the carousel on FTP.
        /// </summary>
        void ftp_enabled()
        {
            if (iFtpEnable == 0)
            {
                iFtpEnable = 1;
                pbinfolist.Remove(pbinfos[FTP_INDEX]);
                pbinfolist.Add(pbinfos[FTP_INDEX]);

                if (pbinfolist.Remove(pbinfos[VOD_INDEX]))
                    pbinfolist.Add(pbinfos[VOD_INDEX]);

                // The same centring as in usb_inserted.
                iItemIndex = pbinfolist.IndexOf(pbinfos[FTP_INDEX]) - iCurIndex;
                load_picsboxes();
            }
        }

        /// <summary>
        /// Removes the FTP entry once. iItemIndex drops by one when the centre position is at or
        /// past FTP_INDEX (5).
        /// </summary>
        void ftp_disable()
        {
            if (iFtpEnable == 1)
            {
                iFtpEnable = 0;
                pbinfolist.Remove(pbinfos[FTP_INDEX]);
                if (iItemIndex + iCurIndex >= FTP_INDEX)
                    iItemIndex -= 1;
                load_picsboxes();
            }
        }

        /// <summary>
        /// VOD is always placed last, so the entry is simply moved to the end and centred.
        /// </summary>
        void vod_enabled()
        {
            if (iVodlityEnable == 0)
            {
                iVodlityEnable = 1;
                pbinfolist.Remove(pbinfos[VOD_INDEX]);
                pbinfolist.Add(pbinfos[VOD_INDEX]);

                // The same centring as in usb_inserted.
                iItemIndex = pbinfolist.IndexOf(pbinfos[VOD_INDEX]) - iCurIndex;
                load_picsboxes();
            }
        }

        /// <summary>
        /// Removes the VOD entry once. iItemIndex drops by one when the centre position is at or
        /// past VOD_INDEX (8).
        /// </summary>
        void vod_disable()
        {
            if (iVodlityEnable == 1)
            {
                iVodlityEnable = 0;
                pbinfolist.Remove(pbinfos[VOD_INDEX]);
                if (iItemIndex + iCurIndex >= VOD_INDEX)
                    iItemIndex -= 1;
                load_picsboxes();
            }
        }

        /// <summary>
        /// Draws the carousel by walking pbinfolist with wrap-around. With four entries and
        /// iItemIndex 3, the skip loop lands on entry 3 and the slots show entries 3, 0 and 1, with
        /// entry 0 in the centre. Any exception stops the redraw and is logged.
        /// </summary>
        private void load_picsboxes()
        {
            Utility.Log(pbinfolist.Count.ToString());
            // A fresh enumerator is needed on each call, because a List enumerator fails once the
            // list has been changed by the insert or remove handlers.
            pbEnumerator = pbinfolist.GetEnumerator();
            
            pbEnumerator.MoveNext();

            try
            {
                for (int i = 0; i < iItemIndex; i++)
                {
                    Utility.Log("pbEnum.Current.index = " + ((PicboxInfo)pbEnumerator.Current).iIndex);
                    // At the end of the list, Reset leaves the enumerator before the first item.
                    // There Current cannot be read, which the probe in the next loop recovers
                    // from.
                    if (!pbEnumerator.MoveNext())
                        pbEnumerator.Reset();
                }

                for (int i = 0; i < iNoofIcon; i++)
                {
                    // This probe reads Current only to test it. If it throws, the enumerator is
                    // restarted at the first entry so the slot can still be filled.
                    try
                    {
                        string strText = ((PicboxInfo)pbEnumerator.Current).strText;
                    }
                    catch (Exception d)
                    {
                        pbEnumerator = pbinfolist.GetEnumerator();
                        pbEnumerator.MoveNext();
                        Utility.Log("Play load_picsboxes" + d.ToString());
                    }

                    // Only the centre slot gets the large image, the title text, the tooltips and
                    // the iSubmenuIndex update. The side slots get the small image.
                    if (i == iCurIndex)
                    {
                        try
                        {
                            string imgLoc = ((PicboxInfo)pbEnumerator.Current).strLImage;
                            Bitmap img = new Bitmap(imgLoc);
                            // The old bitmap is disposed before it is replaced, so repeated
                            // Left/Right presses do not pile up undisposed images.
                            if (pictureBoxes[i].Image != null) pictureBoxes[i].Image.Dispose();
                            pictureBoxes[i].Image = img;
                            lblPlay.Text = ((PicboxInfo)pbEnumerator.Current).strText;

                            // The RSS tooltip depends on sUrl, which is why sUrl is set back to
                            // the RSS feed URL after other handlers reuse it.
                            if (lblPlay.Text.Equals("Generic RSS"))
                            {
                                if (!string.IsNullOrEmpty(sUrl))
                                {
                                    lblToolTip.Text = "Current RSS URL: " + sUrl;
                                    lblToolTip2.Text = "Change Url from Settings Menu";
                                }
                                else
                                {
                                    lblToolTip.Text = "Setup Rss URL from Settings menu";
                                    lblToolTip2.Text = string.Empty; 
                                }
                            }
                            else 
                            {
                                lblToolTip.Text = string.Empty;
                                lblToolTip2.Text = string.Empty; 
                            }
                            iSubmenuIndex = ((PicboxInfo)pbEnumerator.Current).iIndex;
                        }
                        catch (Exception d) { Utility.Log(d.ToString()); }
                    }
                    else //s image
                    {
                        string imgLoc = ((PicboxInfo)pbEnumerator.Current).strSImage;
                        Bitmap img = new Bitmap(imgLoc);
                        if (pictureBoxes[i].Image != null) pictureBoxes[i].Image.Dispose();
                        pictureBoxes[i].Image = img;
                    }
                    // Wraps to the first entry after the last one. When the list holds fewer
                    // entries than there are slots, entries repeat across slots.
                    if (!pbEnumerator.MoveNext())
                    {
                        pbEnumerator = pbinfolist.GetEnumerator();
                        pbEnumerator.MoveNext();
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.Log(ex.ToString());
            }
        }

        /// <summary>
        /// Handles every key from the boxes and plays a sound first. Back keys return to SignHome,
        /// Select keys launch the centre entry, and Left/Right rotate the carousel. F15, F16 and
        /// F11 open the volume dialog, then fall through to the default case, which does nothing
        /// for them.
        /// </summary>
        private void handlePicturboxesEvents(KeyEventArgs e)
        {
            objSignHome.m_Sound.Play();
            if (e.KeyCode == Keys.F16 || e.KeyCode == Keys.F15 || e.KeyCode == Keys.F11)
            {
                Volume vol = new Volume(objSignHome);
                vol.ShowDialog();
                vol.Dispose();
                this.Focus();
            }

            switch (e.KeyCode)
            {
                //back
                case Keys.Escape:
                case Keys.Back:
                case Keys.F13:
                case Keys.Menu:
                        Utility.Log("back Selected.");
                        // The form is closed and SignHome's reference to it is cleared before
                        // SignHome is shown again.
                        this.Close();
                        this.objSignHome.SetPlayForm(null);
                        objSignHome.Show();
                        BaseForm.set_frame_currentstate("SignHome");
                        break;

                //select
                case Keys.Return:
                case Keys.Select:
                case Keys.Pause:
                    {
                        // iSubmenuIndex is whatever load_picsboxes last put in the centre, or
                        // whatever Recall_Smilform set.
                        switch (iSubmenuIndex)
                        {
                            case INTERNAL_MEMORY_INDEX:
                                {
                                    {
                                        Utility.Log("Internal Memory Selected.");
                                        Utility.Log("MediaManager Selected.");

                                        // The 2-second sleep blocks the UI thread while the
                                        // scanning message stays on screen. The status form is
                                        // closed once MediaManager is shown.
                                        objSignHome.StartStatusForm("Scanning Media Files in Internal Memory...");
                                        System.Threading.Thread.Sleep(2000);

                                        this.Hide();
                                        // MediaManager receives this form so it can come back to
                                        // the menu. LAST_STATE records MediaManager as the current
                                        // state.
                                        objMediaManager = new MediaManager(this, StorageType.INTERNAL_STORAGE);
                                        XmlSSettings.updateSetting("AppSettings", "LAST_STATE", "MediaManager");
                                        BaseForm.set_frame_currentstate("MediaManager");
                                        objMediaManager.Show();
                                        if (objSignHome.GetDispStatusForm() != null)
                                            objSignHome.GetDispStatusForm().CloseForm();
                                    }
                                    break;
                                }
                            case SIGNCHANNEL_INDEX:
                                {
                                    objSignHome.signcontrolflag = false;
                                    // If PlaySignChannel reports no connection, the handler
                                    // returns, and this form stays visible.
                                    if (PlaySignChannel() == false)
                                        return;
                                    break;
                                }
                            case RSS_INDEX:
                                {
                                    // The URL is reread from SignHome before launching, so an RSS
                                    // URL changed in settings is the one that gets validated.
                                    sUrl = objSignHome.RSSFeedUrl;
                                    PlayRssFeed(true);
                                    break;
                                }
                            case VOD_INDEX:
                                {
                                    Utility.Log("Vodality Selected.");

                                    break;
                                }
                            case USB_INDEX:
                                {
                                    Utility.Log("USB Selected.");
                                    Utility.Log("MediaManager Selected.");

                                    objSignHome.StartStatusForm("Scanning Media Files in USB Drive...");
                                    System.Threading.Thread.Sleep(2000);
                                    
                                    this.Hide();
                                    objMediaManager = new MediaManager(this, StorageType.USB_STORAGE);
                                    XmlSSettings.updateSetting("AppSettings", "LAST_STATE", "MediaManager");
                                    BaseForm.set_frame_currentstate("MediaManager");
                                    objMediaManager.Show();
                                    if (objSignHome.GetDispStatusForm() != null)
                                        objSignHome.GetDispStatusForm().CloseForm();
                                    break;
                                }
                            case SD_INDEX:
                                {
                                    Utility.Log("SDCard Selected.");
                                    Utility.Log("MediaManager Selected.");

                                    objSignHome.StartStatusForm("Scanning Media Files in SD Card...");
                                    System.Threading.Thread.Sleep(2000);

                                    this.Hide();
                                    objMediaManager = new MediaManager(this, StorageType.SD_STORAGE);
                                    XmlSSettings.updateSetting("AppSettings", "LAST_STATE", "MediaManager");
                                    BaseForm.set_frame_currentstate("MediaManager");
                                    objMediaManager.Show();
                                    if (objSignHome.GetDispStatusForm() != null)
                                        objSignHome.GetDispStatusForm().CloseForm();
                                    break;
                                }
                            case FTP_INDEX:
                                {
                                    PlayFtpScan();
                                    break;
                                }
                            case SMIL_INDEX:
                                {
                                    Utility.Log("Smil Selected.");
                                    sUrl = XmlSSettings.readSetting("AppSettings", "DSISIGNCONTROLURL");
                                    // Without a registration URL, the message is shown for 3
                                    // seconds and nothing is launched.
                                    if ((sUrl == null) || (sUrl == ""))
                                    {
                                        objSignHome.StartStatusForm("Please Register With Signcontrol Server...");
                                        System.Threading.Thread.Sleep(3000);
                                    }
                                    else
                                    {
                                        sUrl = XmlSSettings.readSetting("AppSettings", "DSISIGNCONTROLSURL");
                                        // LAST_STATE is set to SlideShowDSISignControl, so the constructor
                                        // path in the next session can relaunch sign control.
                                        // pictureBox22 is the centre slot, and focusing it
                                        // restores key handling when this menu returns.
                                        Smileform = new Smil(objSignHome, this, "signcontrol");

                                        XmlSSettings.updateSetting("AppSettings", "LAST_STATE", "SlideShowDSISignControl");

                                        this.Focus();
                                        Show();

                                        // This restores sUrl to the RSS feed URL after its use for
                                        // the registration URLs above.
                                        sUrl = objSignHome.RSSFeedUrl;

                                        //To recover unused memory
                                        GC.Collect();

                                        //picturebox initial focus
                                        pictureBox22.Focus();

                                    }
                                    break;
                                }
                            case RESERVEIT_INDEX:
                                {
                                    // Without an internet connection, the handler returns with no
                                    // message.
                                    if (!VerifyInternetConnection())
                                        return;

                                    Utility.Log("Reserveit Selected.");
                                    sUrl = XmlSSettings.readSetting("AppSettings", "RESERVEITURL");
                                    if ((sUrl == null) || (sUrl == ""))
                                    {
                                        objSignHome.StartStatusForm("Please Register With Reserveit Server...");
                                        System.Threading.Thread.Sleep(3000);
                                    }
                                    else
                                    {
                                        // SignHome's launch timer is turned off before the Smil
                                        // form is created.
                                        objSignHome.m_LaunchTimer.Enabled = false;

                                        Smileform = new Smil(objSignHome, this, "reservit");
                                        XmlSSettings.updateSetting("AppSettings", "LAST_STATE", "BlankDSISmil");
                                        Show();
                                        this.Focus();
                                        this.Refresh();
                                        sUrl = objSignHome.RSSFeedUrl;

                                        //To recover unused memory
                                        GC.Collect();

                                        //picturebox initial focus
                                        pictureBox22.Focus();

                                    }
                                    break;
                                }
                        }

                        break;
                    }
                // F23 marks SignHome as the current frame state before toggling power; F24 does
                // not. Both hide this form and show SignHome first.
                default:
                    {
                        //power downkey pressed handling
                        if (e.KeyCode == Keys.F23)
                        {
                            this.Hide();
                            objSignHome.Show();
                            BaseForm.set_frame_currentstate("SignHome");

                            objSignHome.SignHome_PowerOnOff();
                        }

                        //power upkey pressed handling
                        if (e.KeyCode == Keys.F24)
                        {
                            this.Hide();
                            objSignHome.Show();
                            objSignHome.SignHome_PowerOnOff();
                        }

                        break;
                    }
                case Keys.Left:
                    {
                        // Adding the count before subtracting 1 keeps the value non-negative
                        // before the modulus. With a count of 4, Left from 0 gives (0 + 4 - 1) % 4
                        // = 3.
                        iItemIndex = (iItemIndex + smilEnable + iNoofItems + iUsbEnable + iSDEnable + iFtpEnable + iVodlityEnable - 1) % (smilEnable + iNoofItems + iUsbEnable + iSDEnable + iFtpEnable + iVodlityEnable);
                        load_picsboxes();
                        break;
                    }
                case Keys.Right:
                    {
                        // Rotates one entry to the right with wrap-around: with a count of 4, 3
                        // becomes 0.
                        iItemIndex = (iItemIndex + 1) % (smilEnable + iNoofItems + iUsbEnable + iSDEnable + iFtpEnable + iVodlityEnable);
                        load_picsboxes();
                        break;
                    }
            }
        }

        /// <summary>
        /// Runs the Select path for sign control or reservit without a key press. Any other
        /// playtype leaves iSubmenuIndex unchanged, so the current centre entry is launched.
        /// </summary>
        public void Recall_Smilform(string playtype)
        {
            if (playtype == "signcontrol")
            {
                iSubmenuIndex = SMIL_INDEX;
            }
            else if (playtype == "reservit")
            {
                iSubmenuIndex = RESERVEIT_INDEX;
            }
            
            KeyEventArgs keyEvent = new KeyEventArgs(Keys.Select);
            handlePicturboxesEvents(keyEvent);
        }

        public bool VerifyInternetConnection()
        {
            if (!objSignHome.m_NetworkNotify.InternetConnected)
                return false;
            return true;
        }

        /// <summary>
        /// Returns true only when a request to the URL gets a response within 10000 ms. A malformed
        /// URL, a timeout or an error response is logged and returns false. The response body is
        /// never read; it is only closed in the finally block so the connection is released.
        /// </summary>
        private bool ValidateUrl(string sUrl)
        {
            if (string.IsNullOrEmpty(sUrl))
                return false;

            Uri oUriResult = null; 
            WebRequest wr = null;
            WebResponse ws = null;

            try
            {
                oUriResult = new Uri(sUrl); 
                wr = WebRequest.Create(oUriResult);
                wr.Timeout = 10000;
                ws = wr.GetResponse(); 
            }
            catch (Exception e)
            {
                Utility.Log("ValidateUrl: " + e.ToString()); 
                return false;
            }
            finally
            {
                if (ws != null)
                    ws.Close();                
            }

            return true;            
        }

        /// <summary>
        /// Shows a connection-check message for 2 seconds, then shows another for 3 seconds and
        /// returns false when there is no connection. Otherwise it records the slide show source,
        /// creates BlankSignChannel and shares it through SignHome.objBlankSignChan.
        /// </summary>
        private bool PlaySignChannel()
        {
            Utility.Log("SignChannel Selected.");

            objSignHome.StartStatusForm("Verifying Connection to Internet...");
            System.Threading.Thread.Sleep(2000);
            if (objSignHome.GetDispStatusForm() != null)
                objSignHome.GetDispStatusForm().CloseForm();

            if (!objSignHome.m_NetworkNotify.InternetConnected)
            {
                objSignHome.StartStatusForm("Not Connected to Internet");
                System.Threading.Thread.Sleep(3000);
                if (objSignHome.GetDispStatusForm() != null)
                    objSignHome.GetDispStatusForm().CloseForm();
                return false;
            }
            this.Hide();
            objSignHome.StartStatusForm("Connecting to SignChannel...");
            BaseForm.set_frame_currentstate("BlankSignChannel");
            XmlSSettings.updateSetting("AppSettings", BaseForm.WzdAppSettings_SlideShowSource, BaseForm.WzdAppSettings_SlideShowSource_SignChannel);
            m_oControlSign = new BlankSignChannel(objSignHome);
            objSignHome.objBlankSignChan = (BlankSignChannel)m_oControlSign;
            oBlankSignChannel = objSignHome.objBlankSignChan;
            oBlankSignChannel.Show();
            if (objSignHome.GetDispStatusForm() != null)
                objSignHome.GetDispStatusForm().CloseForm();
            oBlankSignChannel.BringToFront();
            return true;
        }

        /// <summary>
        /// Shows the keyboard dialog modally. ExitValue 0 closes this form and returns false, 1
        /// returns false, and any other value returns true. The value is read before Dispose.
        /// </summary>
        private bool GetRSSUrl(bool mode)
        {
            Keyboard keyboard = new Keyboard(this, mode);
            keyboard.ShowDialog();
            int exitValue = keyboard.ExitValue;
            keyboard.Dispose();
            if (exitValue == 0)
            {
                this.Close();
                return false;
            }
            else if (exitValue == 1)
                return false;
            return true;
        }

        /// <summary>
        /// mode true plays the RSS feed and mode false plays the signcontrol source; the mode
        /// decides the settings key, the messages and the slide show source that is recorded. With
        /// no URL set, the keyboard is shown and the URL is then reread from settings.
        /// </summary>
        private bool PlayRssFeed(bool mode)
        {
            Utility.Log("RSS Selected.");
            if (string.IsNullOrEmpty(sUrl))
            {
                if (!GetRSSUrl(mode))
                    return false;
                if (mode)
                    sUrl = XmlSSettings.readSetting("AppSettings", "RSSURL");
                else
                    sUrl = XmlSSettings.readSetting("AppSettings", "DSISIGNCONTROLPURL");
            }
            if (!VerifyInternetConnection())
                return false;


            if (mode)
                objSignHome.StartStatusForm("Validating RSS Feed " + sUrl);
            else
                objSignHome.StartStatusForm("Validating signcontrol " + sUrl);

            // On failure, the error message stays up for DETECT_DELAY (5000 ms), and this form
            // stays visible.
            if (!ValidateUrl(sUrl))
            {
                objSignHome.CloseStatusForm();
                objSignHome.StartStatusForm("Invalid URL or incorrect XML format: " + sUrl);
                System.Threading.Thread.Sleep(DETECT_DELAY);
                objSignHome.CloseStatusForm();
                return false;
            }
            objSignHome.CloseStatusForm();

            // The form is hidden only after validation passes, so a failure leaves the user on the
            // menu.
            this.Hide();
            if (mode)
                objSignHome.StartStatusForm("Connecting to Rss Feed..");
            else
                objSignHome.StartStatusForm("Connecting to Signcontrol..");
            

            BaseForm.set_frame_currentstate("BlankSignChannel");
            if (mode)
                XmlSSettings.updateSetting("AppSettings", BaseForm.WzdAppSettings_SlideShowSource, BaseForm.WzdAppSettings_SlideShowSource_RssFeed);
            else
                XmlSSettings.updateSetting("AppSettings", BaseForm.WzdAppSettings_SlideShowSource, BaseForm.WzdAppSettings_SlideShowSource_EVRALIXSignControl);
            
            m_oControlSign = new BlankSignChannel(objSignHome);
            objSignHome.objBlankSignChan = (BlankSignChannel)m_oControlSign;
            oBlankSignChannel = objSignHome.objBlankSignChan;
            oBlankSignChannel.Show();
            objSignHome.CloseStatusForm();
            oBlankSignChannel.BringToFront();
            return true;
        }

        /// <summary>
        /// The FTP password is set to its default before FtpScan is opened; FtpScan receives this
        /// form.
        /// </summary>
        private void PlayFtpScan()
        {
            FtpSettings.SetDefaultFtpPassword();
            Utility.Log("FTP Selected.");
            BaseForm.set_frame_currentstate("FtpScan");
            this.Hide();
            FtpScan ftpscanfrm = new FtpScan(this);
            ftpscanfrm.Show();
        }

        /// <summary>
        /// These accessors let other forms read or replace the MediaManager this menu opened.
        /// </summary>
        public MediaManager GetMediaManager()
        {
            return objMediaManager;
        }
        public void SetMediaManager(MediaManager o)
        {
            objMediaManager = o;
        }

        /// <summary>
        /// Draws the carousel and then focuses box (iItemIndex + iCurIndex) % 3. iItemIndex 0 gives
        /// box 1, and iItemIndex 4 gives box 2. Any box can hold focus because all of them share
        /// the key handler.
        /// </summary>
        void Play_Load(object sender, EventArgs e)
        {
            load_picsboxes();

            pictureBoxes[(iItemIndex + iCurIndex) % (iNoofIcon)].Focus();
        }
        private void lblPlay_ParentChanged(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Removing the handler stops SignHome's event from holding on to this disposed form
            // and redrawing it. A new delegate instance works here because delegates compare equal
            // when their target and method match.
            objSignHome.DeviceNotification -= new MyDeviceNotificationEventHandler(OnDeviceEvent_Play);
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the boxes and labels with fixed designer positions. For the boxes, and for the
        /// tooltip labels at width 1024, redesign_picboxes replaces these positions in Init.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox21 = new PictureBox2();
            this.pictureBox22 = new PictureBox2();
            this.pictureBox23 = new PictureBox2();
            this.lblPlay = new Label();
            this.label1 = new Label();
            this.lblToolTip = new Label();
            this.lblToolTip2 = new Label();
            this.SuspendLayout();
            // 
            // pictureBox21
            // 
            this.pictureBox21.Location = new Point(26, 160);
            this.pictureBox21.Name = "pictureBox21";
            this.pictureBox21.Size = new Size(180, 300);
            this.pictureBox21.KeyDown += new KeyEventHandler(this.pictureBox21_KeyDown);
            // 
            // pictureBox22
            // 
            this.pictureBox22.Location = new Point(230, 160);
            this.pictureBox22.Name = "pictureBox22";
            this.pictureBox22.Size = new Size(180, 300);
            this.pictureBox22.KeyDown += new KeyEventHandler(this.pictureBox22_KeyDown);
            // 
            // pictureBox23
            // 
            this.pictureBox23.Location = new Point(433, 160);
            this.pictureBox23.Name = "pictureBox23";
            this.pictureBox23.Size = new Size(180, 300);
            this.pictureBox23.KeyDown += new KeyEventHandler(this.pictureBox23_KeyDown);
            // 
            // lblPlay
            // 
            this.lblPlay.Font = new Font("Tahoma", 28F, FontStyle.Bold);
            this.lblPlay.ForeColor = Color.SteelBlue;
            this.lblPlay.Location = new Point(60, 463);
            this.lblPlay.Name = "lblPlay";
            this.lblPlay.Size = new Size(513, 70);
            this.lblPlay.Text = "Play";
            this.lblPlay.TextAlign = ContentAlignment.TopCenter;
            this.lblPlay.ParentChanged += new EventHandler(this.lblPlay_ParentChanged);
            // 
            // label1
            // 
            this.label1.Font = new Font("Tahoma", 24F, FontStyle.Bold);
            this.label1.ForeColor = SystemColors.Desktop;
            this.label1.Location = new Point(26, 10);
            this.label1.Name = "label1";
            this.label1.Size = new Size(250, 60);
            this.label1.Text = "Play Menu";
            // 
            // lblToolTip
            // 
            this.lblToolTip.BackColor = Color.Black;
            this.lblToolTip.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.lblToolTip.ForeColor = SystemColors.Desktop;
            this.lblToolTip.Location = new Point(14, 533);
            this.lblToolTip.Name = "lblToolTip";
            this.lblToolTip.Size = new Size(599, 31);
            this.lblToolTip.Text = "tiptext line 1";
            this.lblToolTip.TextAlign = ContentAlignment.TopCenter;
            // 
            // lblToolTip2
            // 
            this.lblToolTip2.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.lblToolTip2.ForeColor = SystemColors.ControlDark;
            this.lblToolTip2.Location = new Point(76, 564);
            this.lblToolTip2.Name = "lblToolTip2";
            this.lblToolTip2.Size = new Size(446, 34);
            this.lblToolTip2.Text = "tiptext line 2";
            this.lblToolTip2.TextAlign = ContentAlignment.TopCenter;
            // 
            // Play
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BackColor = Color.Black;
            this.ClientSize = new Size(800, 670);
            this.Controls.Add(this.lblToolTip2);
            this.Controls.Add(this.lblToolTip);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblPlay);
            this.Controls.Add(this.pictureBox23);
            this.Controls.Add(this.pictureBox22);
            this.Controls.Add(this.pictureBox21);
            this.FormBorderStyle = FormBorderStyle.None;
            // The device puts a form at (0, 0); desktop Windows Forms (Mono) would offset it.
            this.StartPosition = FormStartPosition.Manual;
            this.Name = "Play";
            this.Text = "PlayForm";
            this.Load += new EventHandler(this.Play_Load);
            this.ResumeLayout(false);
        }
    }
}
