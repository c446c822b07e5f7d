/*
 * Shows the folders of one storage (internal, USB or SD) as a paged grid of 12 boxes, six per row
 * and two rows per page, and can switch to a file view of the files inside the marked folders, or
 * inside all folders when none is marked. The constructor sizes every control from the primary
 * screen through RedesignMediaManagerForm and then AssignPBoxArray; the Load handler picks the
 * storage icons and MakeAlbums draws page 0. Focus handlers swap each box between its normal and
 * active icon. KeyDown handlers move focus, turn pages, toggle selection marks and run the top-row
 * commands: play as music plus slideshow, delete on internal storage or copy into the internal
 * user disk from other storage, switch to file view, and stop music. The view mode, page, item
 * counts and cell size are static fields shared by every instance of the form.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using OpenNETCF.Windows.Forms;
using FenvaNix;

namespace FenvaNix
{
	/// <summary>
	/// Navigation state is curPage plus curAlbum: curAlbum is the grid index 0 to 11 of the focused
	/// item box, and the list index of that item is curPage * 12 + curAlbum. The grid KeyDown cases
	/// keep curAlbum in step with focus.
	/// </summary>
	public class MediaManager : System.Windows.Forms.Form
	{
		#region Consts
		/// <summary>
		/// Columns per row and rows per page; their product, 12, is the page size in every paging
		/// sum and the length of the pBox and pBoxM arrays.
		/// </summary>
		private const int numAlbumsRow = 6;
		private const int numRowsPage = 2;
		/// <summary>
		/// Item cell size of the full layout in pixels. RedesignMediaManagerForm keeps it while the
		/// screen is at least 692 wide and 556 high, and scales it down below that.
		/// </summary>
		private const int itemWidth = 102;
		private const int itemHeight = 122;
		/// <summary>
		/// Reference layout box. On larger screens the layout keeps this size and is centred: a
		/// 1024 x 768 screen gives a left edge of (1024 - 800) / 2 + 94 = 206 and a top of (768 -
		/// 600) / 2 + 20 = 104.
		/// </summary>
		private const int DefaultWidth = 800;
		private const int DefaultHeight = 600;
		private const int NumXGaps = 9; //9 spaces around 6 items and 2 icons at each left, right ends
		private const int NumYGaps = 6; //6 spaces around the six 2 rows
		/// <summary>
		/// Offset of the title label inside the 800 x 600 box; the grid columns start at this x in
		/// the full layout.
		/// </summary>
		private const int locX = 94;
		private const int locY = 20;
		private const int locW = 510;
		/// <summary>
		/// Title label height of the full layout; compact heights scale it by height / 556.
		/// </summary>
		private const int locH = 60;
		/// <summary>
		/// Storage icon width for a 102-pixel column; it scales with the column as thumbWidth * 48
		/// / 102.
		/// </summary>
		private const int iconW = 48;
		/// <summary>
		/// Extra vertical space after each row of marks, used in the full layout only.
		/// </summary>
		private const int gapItemH = 3;
		/// <summary>
		/// Side of the square selection mark under each item box.
		/// </summary>
		private const int markW = 25;
		/// <summary>
		/// Prev and Next arrow size; two arrow widths plus six columns give the 692-pixel minimum
		/// width of the full layout.
		/// </summary>
		private const int nextW = 40;
		private const int nextH = 50;
		/// <summary>
		/// Height of the item name label and of the count labels under it in the full layout.
		/// </summary>
		private const int albumH = 40;

		/// <summary>
		/// Each command icon has a Normal file drawn while its box is unfocused and an Active file
		/// drawn while it has focus; the GotFocus and LostFocus handlers swap them.
		/// </summary>
		private const string IconPlayAllNormal = @"\NAND_Disk\Bin\Icons\4_a_0.png";
		private const string IconPlayAllActive = @"\NAND_Disk\Bin\Icons\4_a_1.png";
		private const string IconPlaySelNormal = @"\NAND_Disk\Bin\Icons\4_b_0.png";
		private const string IconPlaySelActive = @"\NAND_Disk\Bin\Icons\4_b_1.png";
		private const string IconCopyAllNormal = @"\NAND_Disk\Bin\Icons\4_c_0.png";
		private const string IconCopyAllActive = @"\NAND_Disk\Bin\Icons\4_c_1.png";
		private const string IconCopySelNormal = @"\NAND_Disk\Bin\Icons\4_d_0.png";
		private const string IconCopySelActive = @"\NAND_Disk\Bin\Icons\4_d_1.png";
		private const string IconDelAllNormal = @"\NAND_Disk\Bin\Icons\4_e_0.png";
		private const string IconDelAllActive = @"\NAND_Disk\Bin\Icons\4_e_1.png";
		private const string IconDelSelNormal = @"\NAND_Disk\Bin\Icons\4_f_0.png";
		private const string IconDelSelActive = @"\NAND_Disk\Bin\Icons\4_f_1.png";
		private const string IconEditNormal = @"\NAND_Disk\Bin\Icons\4_g_0.png";
		private const string IconEditActive = @"\NAND_Disk\Bin\Icons\4_g_1.png";
		private const string IconStopMusicNormal = @"\NAND_Disk\Bin\Icons\4_h_0.png";
		private const string IconStopMusicActive = @"\NAND_Disk\Bin\Icons\4_h_1.png";

		/// <summary>
		/// Folder icons per storage; MediaManager_Load copies one pair into IconAlbumNormal and
		/// IconAlbumActive.
		/// </summary>
		private const string IconAlbumInternalNormal = @"\NAND_Disk\Bin\Icons\4_i_0.png";
		private const string IconAlbumInternalActive = @"\NAND_Disk\Bin\Icons\4_i_1.png";
		private const string IconAlbumUSBNormal = @"\NAND_Disk\Bin\Icons\4_j_0.png";
		private const string IconAlbumUSBActive = @"\NAND_Disk\Bin\Icons\4_j_1.png";
		private const string IconAlbumSDNormal = @"\NAND_Disk\Bin\Icons\4_k_0.png";
		private const string IconAlbumSDActive = @"\NAND_Disk\Bin\Icons\4_k_1.png";
		/// <summary>
		/// File icons per extension for the file view. JPEG files get a real thumbnail instead and
		/// fall back to these only when loading the thumbnail gives null.
		/// </summary>
		private const string IconPictureJPGNormal = @"\NAND_Disk\Bin\Icons\4_l_0.png";
		private const string IconPictureJPGActive = @"\NAND_Disk\Bin\Icons\4_l_1.png";
		private const string IconAudioMP3Normal = @"\NAND_Disk\Bin\Icons\4_m_0.png";
		private const string IconAudioMP3Active = @"\NAND_Disk\Bin\Icons\4_m_1.png";
		private const string IconVideoAVINormal = @"\NAND_Disk\Bin\Icons\4_n_0.png";
		private const string IconVideoAVIActive = @"\NAND_Disk\Bin\Icons\4_n_1.png";
		private const string IconPictureGIFNormal = @"\NAND_Disk\Bin\Icons\4_o_0.png";
		private const string IconPictureGIFActive = @"\NAND_Disk\Bin\Icons\4_o_1.png";
		private const string IconPicturePNGNormal = @"\NAND_Disk\Bin\Icons\4_p_0.png";
		private const string IconPicturePNGActive = @"\NAND_Disk\Bin\Icons\4_p_1.png";
		private const string IconPictureBMPNormal = @"\NAND_Disk\Bin\Icons\4_q_0.png";
		private const string IconPictureBMPActive = @"\NAND_Disk\Bin\Icons\4_q_1.png";

		/// <summary>
		/// Fallbacks for unknown extensions; they use the same files as the JPG, MP3 and AVI icons.
		/// </summary>
		private const string IconPictureNormal = @"\NAND_Disk\Bin\Icons\4_l_0.png";
		private const string IconPictureActive = @"\NAND_Disk\Bin\Icons\4_l_1.png";
		private const string IconAudioWAVNormal = @"\NAND_Disk\Bin\Icons\4_r_0.png";
		private const string IconAudioWAVActive = @"\NAND_Disk\Bin\Icons\4_r_1.png";
		private const string IconAudioWMANormal = @"\NAND_Disk\Bin\Icons\4_s_0.png";
		private const string IconAudioWMAActive = @"\NAND_Disk\Bin\Icons\4_s_1.png";
		private const string IconAudioNormal = @"\NAND_Disk\Bin\Icons\4_m_0.png";
		private const string IconAudioActive = @"\NAND_Disk\Bin\Icons\4_m_1.png";
		private const string IconVideoWMVNormal = @"\NAND_Disk\Bin\Icons\4_t_0.png";
		private const string IconVideoWMVActive = @"\NAND_Disk\Bin\Icons\4_t_1.png";
		private const string IconVideoMPGNormal = @"\NAND_Disk\Bin\Icons\4_u_0.png";
		private const string IconVideoMPGActive = @"\NAND_Disk\Bin\Icons\4_u_1.png";
		private const string IconVideoMP4Normal = @"\NAND_Disk\Bin\Icons\4_v_0.png";
		private const string IconVideoMP4Active = @"\NAND_Disk\Bin\Icons\4_v_1.png";
		private const string IconVideoNormal = @"\NAND_Disk\Bin\Icons\4_n_0.png";
		private const string IconVideoActive = @"\NAND_Disk\Bin\Icons\4_n_1.png";


		/// <summary>
		/// Storage icon drawn right of the title, chosen in MediaManager_Load.
		/// </summary>
		private const string IconLocUSB = @"\NAND_Disk\Bin\Icons\4_usb.png";
		private const string IconLocInternal = @"\NAND_Disk\Bin\Icons\4_im.png";
		private const string IconLocSD = @"\NAND_Disk\Bin\Icons\4_sd.png";

		private const string IconPrev = @"\NAND_Disk\Bin\Icons\4_prev.png";
		private const string IconNext = @"\NAND_Disk\Bin\Icons\4_next.png";
		private const string IconMark = @"\NAND_Disk\Bin\Icons\4_mark.png";
		/// <summary>
		/// Blank image used for empty grid cells, unset marks, hidden arrows and commands that do
		/// not apply in the current view.
		/// </summary>
		private const string IconBlack = @"\NAND_Disk\Bin\Icons\4_black.png";

		#endregion

		#region Variables
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		// Picture Boxes
		private OpenNETCF.Windows.Forms.PictureBox2	pBoxLoc, 
														pBoxCDSel,
														pBoxCDAll,
														pBoxPlaySel,
														pBoxPlayAll,
														pBox0,
														pBox1,
														pBox2,
														pBox3,
														pBox4,
														pBox5,
														pBox6,
														pBox7,
														pBox8,
														pBox9,
														pBox10,
														pBox11;

		/// <summary>
		/// Title label; the storage icon box pBoxLoc starts at its right edge.
		/// </summary>
		private System.Windows.Forms.Label lblLoc;

		private OpenNETCF.Windows.Forms.PictureBox2	pBoxEdit, 
														pBoxStopMusic;
		
		/// <summary>
		/// Shows the focused item's name, the description of the focused command, or progress text
		/// during delete and copy.
		/// </summary>
		private System.Windows.Forms.Label lblAlbum;

		private OpenNETCF.Windows.Forms.PictureBox2	pBoxPrev, 
														pBoxNext;

		/// <summary>
		/// Picture, audio and video counts of the focused folder; each spans two grid columns and
		/// is blank in file view.
		/// </summary>
		private System.Windows.Forms.Label lblPicture, 
											lblAudio, 
											lblVideo;

		/// <summary>
		/// Selection marks, pBoxM[i] under pBox[i]; declared out of order, but AssignPBoxArray puts
		/// them in index order.
		/// </summary>
		private OpenNETCF.Windows.Forms.PictureBox2	pBoxM0, 
														pBoxM6, 
														pBoxM7,
														pBoxM1, 
														pBoxM9, 
														pBoxM3, 
														pBoxM8,
														pBoxM2, 
														pBoxM11, 
														pBoxM5, 
														pBoxM10,
														pBoxM4;


		// flag to handle media manager form
		private static bool isAlbumMediaManager = true;
		// thumbnail
		private static int thumbWidth = itemWidth;
		/// <summary>
		/// thumbWidth and thumbHeight hold the cell size chosen by the last redesign; being static,
		/// a redesign in one instance changes the size every instance draws with, thumbnails
		/// included.
		/// </summary>
		private static int thumbHeight = itemHeight;
		/// <summary>
		/// Page count, the ceiling of numAlbums / 12; zero for an empty list.
		/// </summary>
		private static int numPages = 0;
		/// <summary>
		/// Zero-based page shown in the grid.
		/// </summary>
		private static int curPage = 0;
		/// <summary>
		/// Item count of the current view: folders in folder view, files in file view.
		/// </summary>
		private static int numAlbums = 0;
		/// <summary>
		/// Grid index 0 to 11 of the focused item box.
		/// </summary>
		private static int curAlbum = 0;
		/// <summary>
		/// Items on the current page: 12 on every page but the last, which holds the remainder; 25
		/// items give pages of 12, 12 and 1.
		/// </summary>
		private static int curNumAlbums = 0;

		/// <summary>
		/// Home form holding the player state, status form, key sound and power handling used
		/// throughout.
		/// </summary>
		public SignHome myHome;
		// Passing through Play Menu module for convenience
		public Play myParent;

		/// <summary>
		/// Selects delete commands for internal storage and copy commands for any other storage.
		/// </summary>
		private StorageType curStorage;

		// icons depending on the storage
		private string IconAlbumNormal;
		/// <summary>
		/// Set in MediaManager_Load from curStorage, together with IconAlbumNormal.
		/// </summary>
		private string IconAlbumActive;
		private string IconLoc;

		/// <summary>
		/// Folders of the storage as returned by BaseForm.GetAlbumInfo; replaced on each
		/// MakeAlbums.
		/// </summary>
		private System.Collections.ArrayList colAlbumList = new System.Collections.ArrayList();
		/// <summary>
		/// Marked folders; Select adds or removes the same AlbumInfo object and flips its
		/// IsSelected flag, so list and flags agree.
		/// </summary>
		private System.Collections.ArrayList colSelAlbumList = new System.Collections.ArrayList();
		/// <summary>
		/// Files of the file view, built by MakeMedia.
		/// </summary>
		private System.Collections.ArrayList colMediaList = new System.Collections.ArrayList();
		/// <summary>
		/// Marked files, kept in step with each MediaInfo IsSelected flag.
		/// </summary>
		private System.Collections.ArrayList colSelMediaList = new System.Collections.ArrayList();

		/// <summary>
		/// Primary screen size, refreshed by GetScreenSize before each redesign.
		/// </summary>
		private int ScreenWidth; 
		private int ScreenHeight;
		#endregion

		/// <summary>
		/// Order matters: InitializeComponent creates the controls, InitMediaManager lays them out
		/// and fills the pBox arrays, and only then are the labels cleared. curStorage is stored
		/// here and first read in MediaManager_Load.
		/// </summary>
		public MediaManager(Play obj, StorageType sType)
		{
			//
			// Required for Windows Form Designer support
			//
			myParent = obj;
			// The home form is taken from the Play form, so obj must not be null.
			myHome = obj.objSignHome;
			InitializeComponent();

			InitMediaManager();
			
			curStorage = sType;
			
			// Clear Text
			ClearText();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer container is released only on an explicit Dispose call, not from
			// finalization.
			if( disposing )
			{
				if (components != null) 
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
			this.pBoxLoc = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBoxCDSel = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBoxCDAll = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBoxPlaySel = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBoxPlayAll = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBox0 = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBox1 = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBox2 = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBox3 = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBox4 = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBox5 = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBox6 = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBox7 = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBox8 = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBox9 = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBox10 = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBox11 = new OpenNETCF.Windows.Forms.PictureBox2();
			this.lblLoc = new System.Windows.Forms.Label();
			this.pBoxEdit = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBoxStopMusic = new OpenNETCF.Windows.Forms.PictureBox2();
			this.lblAlbum = new System.Windows.Forms.Label();
			this.pBoxPrev = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBoxNext = new OpenNETCF.Windows.Forms.PictureBox2();
			this.lblPicture = new System.Windows.Forms.Label();
			this.lblAudio = new System.Windows.Forms.Label();
			this.lblVideo = new System.Windows.Forms.Label();
			this.pBoxM0 = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBoxM6 = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBoxM7 = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBoxM1 = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBoxM9 = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBoxM3 = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBoxM8 = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBoxM2 = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBoxM11 = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBoxM5 = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBoxM10 = new OpenNETCF.Windows.Forms.PictureBox2();
			this.pBoxM4 = new OpenNETCF.Windows.Forms.PictureBox2();
			this.SuspendLayout();
			// 
			// pBoxLoc
			// 
			this.pBoxLoc.Location = new System.Drawing.Point(658, 20);
			this.pBoxLoc.Name = "pBoxLoc";
			this.pBoxLoc.Size = new System.Drawing.Size(48, 60);
			// 
			// pBoxCDSel
			// 
			this.pBoxCDSel.Location = new System.Drawing.Point(400, 80);
			this.pBoxCDSel.Name = "pBoxCDSel";
			this.pBoxCDSel.Size = new System.Drawing.Size(102, 122);
			this.pBoxCDSel.GotFocus += new System.EventHandler(this.pBoxCDSel_GotFocus);
			this.pBoxCDSel.LostFocus += new System.EventHandler(this.pBoxCDSel_LostFocus);
			this.pBoxCDSel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pBoxCDSel_KeyDown);
			// 
			// pBoxCDAll
			// 
			this.pBoxCDAll.Location = new System.Drawing.Point(298, 80);
			this.pBoxCDAll.Name = "pBoxCDAll";
			this.pBoxCDAll.Size = new System.Drawing.Size(102, 122);
			this.pBoxCDAll.GotFocus += new System.EventHandler(this.pBoxCDAll_GotFocus);
			this.pBoxCDAll.LostFocus += new System.EventHandler(this.pBoxCDAll_LostFocus);
			this.pBoxCDAll.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pBoxCDAll_KeyDown);
			// 
			// pBoxPlaySel
			// 
			this.pBoxPlaySel.Location = new System.Drawing.Point(196, 80);
			this.pBoxPlaySel.Name = "pBoxPlaySel";
			this.pBoxPlaySel.Size = new System.Drawing.Size(102, 122);
			this.pBoxPlaySel.GotFocus += new System.EventHandler(this.pBoxPlaySel_GotFocus);
			this.pBoxPlaySel.LostFocus += new System.EventHandler(this.pBoxPlaySel_LostFocus);
			this.pBoxPlaySel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pBoxPlaySel_KeyDown);
			// 
			// pBoxPlayAll
			// 
			this.pBoxPlayAll.Location = new System.Drawing.Point(94, 80);
			this.pBoxPlayAll.Name = "pBoxPlayAll";
			this.pBoxPlayAll.Size = new System.Drawing.Size(102, 122);
			this.pBoxPlayAll.GotFocus += new System.EventHandler(this.pBoxPlayAll_GotFocus);
			this.pBoxPlayAll.LostFocus += new System.EventHandler(this.pBoxPlayAll_LostFocus);
			this.pBoxPlayAll.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pBoxPlayAll_KeyDown);
			// 
			// pBox0
			// 
			this.pBox0.Location = new System.Drawing.Point(94, 202);
			this.pBox0.Name = "pBox0";
			this.pBox0.Size = new System.Drawing.Size(102, 122);
			this.pBox0.GotFocus += new System.EventHandler(this.pBox0_GotFocus);
			this.pBox0.LostFocus += new System.EventHandler(this.pBox0_LostFocus);
			this.pBox0.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pBox0_KeyDown);
			// 
			// pBox1
			// 
			this.pBox1.Location = new System.Drawing.Point(196, 202);
			this.pBox1.Name = "pBox1";
			this.pBox1.Size = new System.Drawing.Size(102, 122);
			this.pBox1.GotFocus += new System.EventHandler(this.pBox1_GotFocus);
			this.pBox1.LostFocus += new System.EventHandler(this.pBox1_LostFocus);
			this.pBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pBox1_KeyDown);
			// 
			// pBox2
			// 
			this.pBox2.Location = new System.Drawing.Point(298, 202);
			this.pBox2.Name = "pBox2";
			this.pBox2.Size = new System.Drawing.Size(102, 122);
			this.pBox2.GotFocus += new System.EventHandler(this.pBox2_GotFocus);
			this.pBox2.LostFocus += new System.EventHandler(this.pBox2_LostFocus);
			this.pBox2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pBox2_KeyDown);
			// 
			// pBox3
			// 
			this.pBox3.Location = new System.Drawing.Point(400, 202);
			this.pBox3.Name = "pBox3";
			this.pBox3.Size = new System.Drawing.Size(102, 122);
			this.pBox3.GotFocus += new System.EventHandler(this.pBox3_GotFocus);
			this.pBox3.LostFocus += new System.EventHandler(this.pBox3_LostFocus);
			this.pBox3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pBox3_KeyDown);
			// 
			// pBox4
			// 
			this.pBox4.Location = new System.Drawing.Point(502, 202);
			this.pBox4.Name = "pBox4";
			this.pBox4.Size = new System.Drawing.Size(102, 122);
			this.pBox4.GotFocus += new System.EventHandler(this.pBox4_GotFocus);
			this.pBox4.LostFocus += new System.EventHandler(this.pBox4_LostFocus);
			this.pBox4.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pBox4_KeyDown);
			// 
			// pBox5
			// 
			this.pBox5.Location = new System.Drawing.Point(604, 202);
			this.pBox5.Name = "pBox5";
			this.pBox5.Size = new System.Drawing.Size(102, 122);
			this.pBox5.GotFocus += new System.EventHandler(this.pBox5_GotFocus);
			this.pBox5.LostFocus += new System.EventHandler(this.pBox5_LostFocus);
			this.pBox5.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pBox5_KeyDown);
			// 
			// pBox6
			// 
			this.pBox6.Location = new System.Drawing.Point(94, 352);
			this.pBox6.Name = "pBox6";
			this.pBox6.Size = new System.Drawing.Size(102, 122);
			this.pBox6.GotFocus += new System.EventHandler(this.pBox6_GotFocus);
			this.pBox6.LostFocus += new System.EventHandler(this.pBox6_LostFocus);
			this.pBox6.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pBox6_KeyDown);
			// 
			// pBox7
			// 
			this.pBox7.Location = new System.Drawing.Point(196, 352);
			this.pBox7.Name = "pBox7";
			this.pBox7.Size = new System.Drawing.Size(102, 122);
			this.pBox7.GotFocus += new System.EventHandler(this.pBox7_GotFocus);
			this.pBox7.LostFocus += new System.EventHandler(this.pBox7_LostFocus);
			this.pBox7.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pBox7_KeyDown);
			// 
			// pBox8
			// 
			this.pBox8.Location = new System.Drawing.Point(298, 352);
			this.pBox8.Name = "pBox8";
			this.pBox8.Size = new System.Drawing.Size(102, 122);
			this.pBox8.GotFocus += new System.EventHandler(this.pBox8_GotFocus);
			this.pBox8.LostFocus += new System.EventHandler(this.pBox8_LostFocus);
			this.pBox8.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pBox8_KeyDown);
			// 
			// pBox9
			// 
			this.pBox9.Location = new System.Drawing.Point(400, 352);
			this.pBox9.Name = "pBox9";
			this.pBox9.Size = new System.Drawing.Size(102, 122);
			this.pBox9.GotFocus += new System.EventHandler(this.pBox9_GotFocus);
			this.pBox9.LostFocus += new System.EventHandler(this.pBox9_LostFocus);
			this.pBox9.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pBox9_KeyDown);
			// 
			// pBox10
			// 
			this.pBox10.Location = new System.Drawing.Point(502, 352);
			this.pBox10.Name = "pBox10";
			this.pBox10.Size = new System.Drawing.Size(102, 122);
			this.pBox10.GotFocus += new System.EventHandler(this.pBox10_GotFocus);
			this.pBox10.LostFocus += new System.EventHandler(this.pBox10_LostFocus);
			this.pBox10.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pBox10_KeyDown);
			// 
			// pBox11
			// 
			this.pBox11.Location = new System.Drawing.Point(604, 352);
			this.pBox11.Name = "pBox11";
			this.pBox11.Size = new System.Drawing.Size(102, 122);
			this.pBox11.GotFocus += new System.EventHandler(this.pBox11_GotFocus);
			this.pBox11.LostFocus += new System.EventHandler(this.pBox11_LostFocus);
			this.pBox11.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pBox11_KeyDown);
			// 
			// lblLoc
			// 
			this.lblLoc.Font = new System.Drawing.Font("Tahoma", 32F, System.Drawing.FontStyle.Regular);
			this.lblLoc.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.lblLoc.Location = new System.Drawing.Point(94, 20);
			this.lblLoc.Name = "lblLoc";
			this.lblLoc.Size = new System.Drawing.Size(510, 60);
			this.lblLoc.Text = "Media Manager";
			this.lblLoc.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// pBoxEdit
			// 
			this.pBoxEdit.Location = new System.Drawing.Point(502, 80);
			this.pBoxEdit.Name = "pBoxEdit";
			this.pBoxEdit.Size = new System.Drawing.Size(102, 122);
			this.pBoxEdit.GotFocus += new System.EventHandler(this.pBoxEdit_GotFocus);
			this.pBoxEdit.LostFocus += new System.EventHandler(this.pBoxEdit_LostFocus);
			this.pBoxEdit.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pBoxEdit_KeyDown);
			// 
			// pBoxStopMusic
			// 
			this.pBoxStopMusic.Location = new System.Drawing.Point(604, 80);
			this.pBoxStopMusic.Name = "pBoxStopMusic";
			this.pBoxStopMusic.Size = new System.Drawing.Size(102, 122);
			this.pBoxStopMusic.GotFocus += new System.EventHandler(this.pBoxStopMusic_GotFocus);
			this.pBoxStopMusic.LostFocus += new System.EventHandler(this.pBoxStopMusic_LostFocus);
			this.pBoxStopMusic.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pBoxStopMusic_KeyDown);
			// 
			// lblAlbum
			// 
			this.lblAlbum.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.lblAlbum.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.lblAlbum.Location = new System.Drawing.Point(94, 502);
			this.lblAlbum.Name = "lblAlbum";
			this.lblAlbum.Size = new System.Drawing.Size(800, 40);
			this.lblAlbum.Text = "Playlist name or file name";
			// 
			// pBoxPrev
			// 
			this.pBoxPrev.Location = new System.Drawing.Point(27, 320);
			this.pBoxPrev.Name = "pBoxPrev";
			this.pBoxPrev.Size = new System.Drawing.Size(40, 50);
			// 
			// pBoxNext
			// 
			this.pBoxNext.Location = new System.Drawing.Point(733, 320);
			this.pBoxNext.Name = "pBoxNext";
			this.pBoxNext.Size = new System.Drawing.Size(40, 50);
			// 
			// lblPicture
			// 
			this.lblPicture.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.lblPicture.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.lblPicture.Location = new System.Drawing.Point(94, 542);
			this.lblPicture.Name = "lblPicture";
			this.lblPicture.Size = new System.Drawing.Size(204, 40);
			this.lblPicture.Text = "0 Picture(s)";
			// 
			// lblAudio
			// 
			this.lblAudio.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.lblAudio.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.lblAudio.Location = new System.Drawing.Point(298, 542);
			this.lblAudio.Name = "lblAudio";
			this.lblAudio.Size = new System.Drawing.Size(204, 40);
			this.lblAudio.Text = "0 Audio";
			// 
			// lblVideo
			// 
			this.lblVideo.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.lblVideo.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.lblVideo.Location = new System.Drawing.Point(502, 542);
			this.lblVideo.Name = "lblVideo";
			this.lblVideo.Size = new System.Drawing.Size(204, 40);
			this.lblVideo.Text = "0 Video";
			// 
			// pBoxM0
			// 
			this.pBoxM0.Location = new System.Drawing.Point(132, 324);
			this.pBoxM0.Name = "pBoxM0";
			this.pBoxM0.Size = new System.Drawing.Size(25, 25);
			// 
			// pBoxM6
			// 
			this.pBoxM6.Location = new System.Drawing.Point(132, 474);
			this.pBoxM6.Name = "pBoxM6";
			this.pBoxM6.Size = new System.Drawing.Size(25, 25);
			// 
			// pBoxM7
			// 
			this.pBoxM7.Location = new System.Drawing.Point(234, 474);
			this.pBoxM7.Name = "pBoxM7";
			this.pBoxM7.Size = new System.Drawing.Size(25, 25);
			// 
			// pBoxM1
			// 
			this.pBoxM1.Location = new System.Drawing.Point(234, 324);
			this.pBoxM1.Name = "pBoxM1";
			this.pBoxM1.Size = new System.Drawing.Size(25, 25);
			// 
			// pBoxM9
			// 
			this.pBoxM9.Location = new System.Drawing.Point(438, 474);
			this.pBoxM9.Name = "pBoxM9";
			this.pBoxM9.Size = new System.Drawing.Size(25, 25);
			// 
			// pBoxM3
			// 
			this.pBoxM3.Location = new System.Drawing.Point(438, 324);
			this.pBoxM3.Name = "pBoxM3";
			this.pBoxM3.Size = new System.Drawing.Size(25, 25);
			// 
			// pBoxM8
			// 
			this.pBoxM8.Location = new System.Drawing.Point(336, 474);
			this.pBoxM8.Name = "pBoxM8";
			this.pBoxM8.Size = new System.Drawing.Size(25, 25);
			// 
			// pBoxM2
			// 
			this.pBoxM2.Location = new System.Drawing.Point(336, 324);
			this.pBoxM2.Name = "pBoxM2";
			this.pBoxM2.Size = new System.Drawing.Size(25, 25);
			// 
			// pBoxM11
			// 
			this.pBoxM11.Location = new System.Drawing.Point(642, 474);
			this.pBoxM11.Name = "pBoxM11";
			this.pBoxM11.Size = new System.Drawing.Size(25, 25);
			// 
			// pBoxM5
			// 
			this.pBoxM5.Location = new System.Drawing.Point(642, 324);
			this.pBoxM5.Name = "pBoxM5";
			this.pBoxM5.Size = new System.Drawing.Size(25, 25);
			// 
			// pBoxM10
			// 
			this.pBoxM10.Location = new System.Drawing.Point(540, 474);
			this.pBoxM10.Name = "pBoxM10";
			this.pBoxM10.Size = new System.Drawing.Size(25, 25);
			// 
			// pBoxM4
			// 
			this.pBoxM4.Location = new System.Drawing.Point(540, 324);
			this.pBoxM4.Name = "pBoxM4";
			this.pBoxM4.Size = new System.Drawing.Size(25, 25);
			// 
			// MediaManager
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.ClientSize = new System.Drawing.Size(987, 455);
			this.Controls.Add(this.pBoxM11);
			this.Controls.Add(this.pBoxM5);
			this.Controls.Add(this.pBoxM10);
			this.Controls.Add(this.pBoxM4);
			this.Controls.Add(this.pBoxM9);
			this.Controls.Add(this.pBoxM3);
			this.Controls.Add(this.pBoxM8);
			this.Controls.Add(this.pBoxM2);
			this.Controls.Add(this.pBoxM7);
			this.Controls.Add(this.pBoxM1);
			this.Controls.Add(this.pBoxM6);
			this.Controls.Add(this.pBoxM0);
			this.Controls.Add(this.lblVideo);
			this.Controls.Add(this.lblAudio);
			this.Controls.Add(this.lblPicture);
			this.Controls.Add(this.pBoxNext);
			this.Controls.Add(this.pBoxPrev);
			this.Controls.Add(this.lblAlbum);
			this.Controls.Add(this.pBoxEdit);
			this.Controls.Add(this.pBoxStopMusic);
			this.Controls.Add(this.lblLoc);
			this.Controls.Add(this.pBox0);
			this.Controls.Add(this.pBox7);
			this.Controls.Add(this.pBox8);
			this.Controls.Add(this.pBox9);
			this.Controls.Add(this.pBox10);
			this.Controls.Add(this.pBox11);
			this.Controls.Add(this.pBox1);
			this.Controls.Add(this.pBox2);
			this.Controls.Add(this.pBox3);
			this.Controls.Add(this.pBox4);
			this.Controls.Add(this.pBox5);
			this.Controls.Add(this.pBox6);
			this.Controls.Add(this.pBoxPlayAll);
			this.Controls.Add(this.pBoxPlaySel);
			this.Controls.Add(this.pBoxCDAll);
			this.Controls.Add(this.pBoxCDSel);
			this.Controls.Add(this.pBoxLoc);
			this.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MinimizeBox = false;
			this.Name = "MediaManager";
			this.Text = "MediaManagerForm";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.MediaManager_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.MediaManager_Paint);
			this.Closed += new System.EventHandler(this.MediaManager_Closed);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MediaManager_Closing);
			this.Resize += new System.EventHandler(this.MediaManager_Resize);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Layout runs before the arrays are built because AssignPBoxArray reads the positions of
		/// pBox0, pBox6 and pBoxM0 that the redesign set.
		/// </summary>
		private void InitMediaManager()
		{
			GetScreenSize();
			RedesignMediaManagerForm(ScreenWidth, ScreenHeight, myHome.getStatus().getorentation_status());
			AssignPBoxArray();
		}

		/// <summary>
		/// Item and mark boxes in grid order, index = row * 6 + column, so pBox[i] and pBoxM[i] are
		/// the same cell.
		/// </summary>
		private OpenNETCF.Windows.Forms.PictureBox2 [] pBox;
		private OpenNETCF.Windows.Forms.PictureBox2 [] pBoxM;
		/// <summary>
		/// Fills both arrays and sets the name, location and size of every cell from the first cell
		/// and the row step.
		/// </summary>
		private void AssignPBoxArray()
		{
			// array of button boxes
			pBox = new OpenNETCF.Windows.Forms.PictureBox2[12];
			pBox[0] = pBox0;
			pBox[1] = pBox1;
			pBox[2] = pBox2;
			pBox[3] = pBox3;
			pBox[4] = pBox4;
			pBox[5] = pBox5;
			pBox[6] = pBox6;
			pBox[7] = pBox7;
			pBox[8] = pBox8;
			pBox[9] = pBox9;
			pBox[10] = pBox10;
			pBox[11] = pBox11;

			pBoxM = new OpenNETCF.Windows.Forms.PictureBox2[12];
			pBoxM[0] = pBoxM0;
			pBoxM[1] = pBoxM1;
			pBoxM[2] = pBoxM2;
			pBoxM[3] = pBoxM3;
			pBoxM[4] = pBoxM4;
			pBoxM[5] = pBoxM5;
			pBoxM[6] = pBoxM6;
			pBoxM[7] = pBoxM7;
			pBoxM[8] = pBoxM8;
			pBoxM[9] = pBoxM9;
			pBoxM[10] = pBoxM10;
			pBoxM[11] = pBoxM11;

			int gapItemX, gapItemY, offsetItemX, offsetItemY, itemLocY, stepItemX;
			int gapPBoxX, gapPBoxY, offsetPBoxX, offsetPBoxY;
			int heightItem, widthItem, heightPBox, widthPBox;

			// All gaps are zero, so each offset is the first cell's own position and the column
			// step is the cell width.
			gapItemX = 0;
			gapItemY = 0;
			gapPBoxX = 0;
			gapPBoxY = 0;

			offsetItemX = pBox0.Left + 2 * gapItemX;
			stepItemX = pBox0.Width + gapItemX;
			offsetItemY = pBox0.Top + 3 * gapItemY;
			// The row step is the one the redesign gave: thumbnail, mark and 3 pixels (122 + 25 +
			// 3 = 150) in the full layout, thumbnail and mark alone in the compact one.
			itemLocY = pBox6.Top - pBox0.Top + gapItemY;
			heightItem = thumbHeight;
			widthItem = thumbWidth;
			offsetPBoxX = pBoxM0.Left + 2 * gapPBoxX;
			offsetPBoxY = pBoxM0.Top + 3 * gapPBoxY;
			heightPBox = pBoxM0.Height;
			widthPBox = pBoxM0.Width;

			// Runs after RedesignMediaManagerForm and repositions the grid from pBox0 and pBoxM0,
			// at the thumbnail size the redesign chose. Calling it before the redesign would use
			// designer positions.
			for(int i = 0; i < numAlbumsRow; i++)
			{
				// Row 0, column i at pBox0.Left + i * step; in the 800 x 600 layout pBox2 lands at
				// 94 + 2 * 102 = 298.
				pBox[i].Location = new System.Drawing.Point(offsetItemX + i * stepItemX, offsetItemY);
				pBox[i].Name = "pBox" + i.ToString();
				pBox[i].Size = new System.Drawing.Size(widthItem, heightItem);

				// Marks step by the item column width, not the mark width, so each stays centred
				// under its box: pBoxM2 lands at 132 + 204 = 336 at 800 x 600.
				pBoxM[i].Location = new System.Drawing.Point(offsetPBoxX + i * stepItemX, offsetPBoxY);
				pBoxM[i].Name = "pBoxM" + i.ToString();
				pBoxM[i].Size = new System.Drawing.Size(widthPBox, heightPBox);

			}

			// Row 1 holds indices 6 to 11; the column is i - 6 and the row is shifted down by the
			// row step.
			for(int i = numAlbumsRow; i < numAlbumsRow * numRowsPage; i++)
			{
				// pBox8 is column 2, at y = 202 + 150 = 352 in the full layout.
				pBox[i].Location = new System.Drawing.Point(offsetItemX + (i - numAlbumsRow) * stepItemX, offsetItemY + itemLocY);
				pBox[i].Name = "pBox" + i.ToString();
				pBox[i].Size = new System.Drawing.Size(widthItem, heightItem);

				pBoxM[i].Location = new System.Drawing.Point(offsetPBoxX + (i - numAlbumsRow) * stepItemX, offsetPBoxY + itemLocY);
				pBoxM[i].Name = "pBoxM" + i.ToString();
				pBoxM[i].Size = new System.Drawing.Size(widthPBox, heightPBox);

			}

		}
		/// <summary>
		/// Places every control from the screen size in three width bands and three height bands.
		/// Compact bands scale sizes by width / 6 or height / 556; middle bands keep 102 x 122
		/// cells and add a margin; the largest bands centre the 800 x 600 layout.
		/// </summary>
		private void RedesignMediaManagerForm(int width, int height, bool isPortrait)
		{
			// Default width: 800, Default height: 600
			// Compact & Thumbnail only interface starts at W less than 692 or H less than 556

			int rW, rH;
			int offsetLocX = 0;
			int offsetLocY = 0;
			int gapX = 0;
			int gapY = 0;
			int gapX2 = 0;
			int rLocX = 0;
			int rLocY = 0;
			// check the minimum resolution that media manager can cover
			rW = numAlbumsRow * itemWidth + 2 * nextW;	// for thumbnail only interface
			// rW is 6 * 102 + 2 * 40 = 692, under 800, so with these constants the cap leaves it
			// unchanged.
			if(rW > DefaultWidth)	rW = DefaultWidth;
			// Compact width: six equal columns from the screen's left edge; 480 pixels give
			// 80-pixel columns. The arrows then go to the screen edges on the name-label row.
			if(width < rW)
			{
				offsetLocX = 0;
				thumbWidth = width / numAlbumsRow;
				// Keeps a column at least one pixel wide on a screen under 6 pixels wide.
				if(thumbWidth < 1)	thumbWidth = 1;
			}
			else if(width < DefaultWidth)
			{
				// Middle width: the pixels beyond 692 are split in quarters; 760 gives gapX 17 and
				// a left edge of 2 * 17 + 40 = 74.
				gapX = (width - rW) / 4;
				if(gapX < 0)	gapX = 0;
				offsetLocX = 2 * gapX + 40;
				thumbWidth = itemWidth;
			}
			else
			{
				// Wide screen: the 800-pixel box is centred, rLocX being its left edge, and
				// columns start 94 pixels into it.
				rLocX = (width - DefaultWidth) / 2;
				if(rLocX < 0)	rLocX = 0;

				// gapX is (800 - 692) / 4 = 27 here; it places the arrows below, putting Prev at
				// 27 on an 800-wide screen.
				gapX = (DefaultWidth - rW) / 4;
				
				if(gapX < 0)	gapX = 0;
				offsetLocX = rLocX + locX;
				thumbWidth = itemWidth;
			}

			// height set
			rH = 556;	// for thumbnail only interface
			// Compact height: the row height scales by height / 556; 480 gives 480 * 122 / 556 =
			// 105.
			if(height < rH)
			{
				offsetLocY = 0;
				thumbHeight = height * itemHeight / rH;
				if(thumbHeight < 1)	thumbHeight = 1;
			}
			else if(height < DefaultHeight)
			{
				// Middle height, 556 to 599: the top margin is half of 600 - height; 580 gives
				// gapY 5 and a top of 10.
				gapY = (DefaultHeight - height) / 4;
				if(gapY < 0)	gapY = 0;
				offsetLocY = 2 * gapY;
				thumbHeight = itemHeight;
			}
			else
			{
				// Tall screen: the 600-pixel box is centred and the title sits 20 pixels into it.
				rLocY = (height - DefaultHeight) / 2;
				if(rLocY < 0)	rLocY = 0;
				offsetLocY = rLocY + locY;
				thumbHeight = itemHeight;
			}
			
			lblLoc.Left = offsetLocX;
			// The title spans five columns and the storage icon starts at the sixth.
			lblLoc.Width = (numAlbumsRow-1) * thumbWidth;
			pBoxLoc.Left = offsetLocX + (numAlbumsRow-1) * thumbWidth;
			// 48 for a 102 column; 80 * 48 / 102 = 37 for an 80 column.
			pBoxLoc.Width = thumbWidth * iconW / itemWidth;
			lblLoc.Top = offsetLocY;
			pBoxLoc.Top = offsetLocY;
				
			// thumbHeight equals itemHeight exactly when the height band is not compact, so this
			// test picks the full vertical spacing here and in the later tests.
			if(thumbHeight == itemHeight)
			{
				lblLoc.Height = locH;	// 60
			}
			else
			{
				// 480 * 60 / 556 = 51 on a 480-high screen.
				lblLoc.Height = height * locH / rH;
			}
			// The storage icon takes the title's height.
			pBoxLoc.Height = lblLoc.Height;		// icon height

			// Control Boxes
			pBoxPlayAll.Left = offsetLocX;
			pBoxPlayAll.Width = thumbWidth;
			pBoxPlaySel.Left = offsetLocX + thumbWidth;
			pBoxPlaySel.Width = thumbWidth;
			pBoxCDAll.Left = offsetLocX + 2 * thumbWidth;
			pBoxCDAll.Width = thumbWidth;
			pBoxCDSel.Left = offsetLocX + 3 * thumbWidth;
			pBoxCDSel.Width = thumbWidth;
			pBoxEdit.Left = offsetLocX + 4 * thumbWidth;
			pBoxEdit.Width = thumbWidth;
			pBoxStopMusic.Left = offsetLocX + 5 * thumbWidth;
			pBoxStopMusic.Width = thumbWidth;

			// The command row sits right under the title and shares the grid's columns.
			pBoxPlayAll.Top = offsetLocY + lblLoc.Height;
			pBoxPlayAll.Height = thumbHeight;
			pBoxPlaySel.Top = pBoxPlayAll.Top;
			pBoxPlaySel.Height = thumbHeight;
			pBoxCDAll.Top = pBoxPlayAll.Top;
			pBoxCDAll.Height = thumbHeight;
			pBoxCDSel.Top = pBoxPlayAll.Top;
			pBoxCDSel.Height = thumbHeight;
			pBoxEdit.Top = pBoxPlayAll.Top;
			pBoxEdit.Height = thumbHeight;
			pBoxStopMusic.Top = pBoxPlayAll.Top;
			pBoxStopMusic.Height = thumbHeight;
				
			// Record Boxes
			pBox0.Left = offsetLocX;
			pBox0.Width = thumbWidth;
			pBox1.Left = offsetLocX + thumbWidth;
			pBox1.Width = thumbWidth;
			pBox2.Left = offsetLocX + 2 * thumbWidth;
			pBox2.Width = thumbWidth;
			pBox3.Left = offsetLocX + 3 * thumbWidth;
			pBox3.Width = thumbWidth;
			pBox4.Left = offsetLocX + 4 * thumbWidth;
			pBox4.Width = thumbWidth;
			pBox5.Left = offsetLocX + 5 * thumbWidth;
			pBox5.Width = thumbWidth;
			pBox6.Left = offsetLocX;
			pBox6.Width = thumbWidth;
			pBox7.Left = offsetLocX + thumbWidth;
			pBox7.Width = thumbWidth;
			pBox8.Left = offsetLocX + 2 * thumbWidth;
			pBox8.Width = thumbWidth;
			pBox9.Left = offsetLocX + 3 * thumbWidth;
			pBox9.Width = thumbWidth;
			pBox10.Left = offsetLocX + 4 * thumbWidth;
			pBox10.Width = thumbWidth;
			pBox11.Left = offsetLocX + 5 * thumbWidth;
			pBox11.Width = thumbWidth;

			// A column narrower than a mark gets a mark filling the column; otherwise the mark is
			// 25 wide and centred, (102 - 25) / 2 = 38 into it, so pBoxM0 lands at 94 + 38 = 132
			// at 800 x 600.
			if(thumbWidth < markW)
			{
				pBoxM0.Left = offsetLocX;
				pBoxM0.Width = thumbWidth;
				pBoxM1.Left = offsetLocX + thumbWidth;
				pBoxM1.Width = thumbWidth;
				pBoxM2.Left = offsetLocX + 2 * thumbWidth;
				pBoxM2.Width = thumbWidth;
				pBoxM3.Left = offsetLocX + 3 * thumbWidth;
				pBoxM3.Width = thumbWidth;
				pBoxM4.Left = offsetLocX + 4 * thumbWidth;
				pBoxM4.Width = thumbWidth;
				pBoxM5.Left = offsetLocX + 5 * thumbWidth;
				pBoxM5.Width = thumbWidth;
				pBoxM6.Left = offsetLocX;
				pBoxM6.Width = thumbWidth;
				pBoxM7.Left = offsetLocX + thumbWidth;
				pBoxM7.Width = thumbWidth;
				pBoxM8.Left = offsetLocX + 2 * thumbWidth;
				pBoxM8.Width = thumbWidth;
				pBoxM9.Left = offsetLocX + 3 * thumbWidth;
				pBoxM9.Width = thumbWidth;
				pBoxM10.Left = offsetLocX + 4 * thumbWidth;
				pBoxM10.Width = thumbWidth;
				pBoxM11.Left = offsetLocX + 5 * thumbWidth;
				pBoxM11.Width = thumbWidth;
			}
			else
			{
				gapX2 = offsetLocX + (thumbWidth - markW) / 2;
				pBoxM0.Left = gapX2;
				pBoxM0.Width = markW;
				pBoxM1.Left = gapX2 + thumbWidth;
				pBoxM1.Width = markW;
				pBoxM2.Left = gapX2 + 2 * thumbWidth;
				pBoxM2.Width = markW;
				pBoxM3.Left = gapX2 + 3 * thumbWidth;
				pBoxM3.Width = markW;
				pBoxM4.Left = gapX2 + 4 * thumbWidth;
				pBoxM4.Width = markW;
				pBoxM5.Left = gapX2 + 5 * thumbWidth;
				pBoxM5.Width = markW;
				pBoxM6.Left = gapX2;
				pBoxM6.Width = markW;
				pBoxM7.Left = gapX2 + thumbWidth;
				pBoxM7.Width = markW;
				pBoxM8.Left = gapX2 + 2 * thumbWidth;
				pBoxM8.Width = markW;
				pBoxM9.Left = gapX2 + 3 * thumbWidth;
				pBoxM9.Width = markW;
				pBoxM10.Left = gapX2 + 4 * thumbWidth;
				pBoxM10.Width = markW;
				pBoxM11.Left = gapX2 + 5 * thumbWidth;
				pBoxM11.Width = markW;
			}
			
			// First item row under the command row: 20 + 60 + 122 = 202 in the full layout at 600
			// high.
			pBox0.Top = pBoxPlayAll.Top + pBoxPlayAll.Height;
			pBox0.Height = thumbHeight;
				
			pBox1.Top = pBox0.Top;
			pBox1.Height = thumbHeight;
			pBox2.Top = pBox0.Top;
			pBox2.Height = thumbHeight;
			pBox3.Top = pBox0.Top;
			pBox3.Height = thumbHeight;
			pBox4.Top = pBox0.Top;
			pBox4.Height = thumbHeight;
			pBox5.Top = pBox0.Top;
			pBox5.Height = thumbHeight;
				
			// First-row marks sit right under the items: 202 + 122 = 324 in the full layout.
			pBoxM0.Top = pBox0.Top + pBox0.Height;
			pBoxM1.Top = pBoxM0.Top;
			pBoxM2.Top = pBoxM0.Top;
			pBoxM3.Top = pBoxM0.Top;
			pBoxM4.Top = pBoxM0.Top;
			pBoxM5.Top = pBoxM0.Top;
			if(thumbHeight == itemHeight)
			{
				pBoxM0.Height = markW;
				pBoxM1.Height = markW;
				pBoxM2.Height = markW;
				pBoxM3.Height = markW;
				pBoxM4.Height = markW;
				pBoxM5.Height = markW;
				pBoxM6.Height = markW;
				pBoxM7.Height = markW;
				pBoxM8.Height = markW;
				pBoxM9.Height = markW;
				pBoxM10.Height = markW;
				pBoxM11.Height = markW;
				// The 3-pixel gapItemH spacing after the marks is used only in the full layout.
				// AssignPBoxArray uses the same gap in the row step.
				pBox6.Top = pBoxM0.Top + pBoxM0.Height + gapItemH;
			}
			else 
			{
				// Compact mark height scales by height / 556 and never exceeds 25; 480 gives 21.
				int mtemp = height * markW / rH;
				if(mtemp > markW)	mtemp = markW;
				pBoxM0.Height = mtemp;
				pBoxM1.Height = mtemp;
				pBoxM2.Height = mtemp;
				pBoxM3.Height = mtemp;
				pBoxM4.Height = mtemp;
				pBoxM5.Height = mtemp;
				pBoxM6.Height = mtemp;
				pBoxM7.Height = mtemp;
				pBoxM8.Height = mtemp;
				pBoxM9.Height = mtemp;
				pBoxM10.Height = mtemp;
				pBoxM11.Height = mtemp;
				pBox6.Top = pBoxM0.Top + pBoxM0.Height;
			}
			
			// All six second-row boxes share the row top set above.
			pBox6.Height = thumbHeight;
			pBox7.Top = pBox6.Top;
			pBox7.Height = thumbHeight;
			pBox8.Top = pBox6.Top;
			pBox8.Height = thumbHeight;
			pBox9.Top = pBox6.Top;
			pBox9.Height = thumbHeight;
			pBox10.Top = pBox6.Top;
			pBox10.Height = thumbHeight;
			pBox11.Top = pBox6.Top;
			pBox11.Height = thumbHeight;

			// Second-row marks: 352 + 122 = 474 in the full layout.
			pBoxM6.Top = pBox6.Top + pBox6.Height;
			pBoxM7.Top = pBoxM6.Top;
			pBoxM8.Top = pBoxM6.Top;
			pBoxM9.Top = pBoxM6.Top;
			pBoxM10.Top = pBoxM6.Top;
			pBoxM11.Top = pBoxM6.Top;
			
			
			// gapX is zero in the compact width band and also for widths 692 to 695, where (width
			// - 692) / 4 rounds to zero; both put the arrows at the screen edges.
			if(gapX == 0)
			{
				pBoxPrev.Left = offsetLocX;
				// Arrows are never wider than a column.
				if (thumbWidth < nextW)
				{
					pBoxPrev.Width = thumbWidth;
					pBoxNext.Width = thumbWidth;
				}
				else
				{
					pBoxPrev.Width = nextW;
					pBoxNext.Width = nextW;
				}
				// Next ends 5 pixels in from the right screen edge.
				pBoxNext.Left = width - (pBoxNext.Width + 5);
			}
			else
			{
				// Prev, gap, six columns, gap, Next: Prev ends gapX before the first column and
				// Next starts gapX after the last. At 800 wide with gapX 27: Prev at 27, columns
				// 94 to 706, Next at 81 + 40 + 612 = 733.
				pBoxPrev.Left = rLocX + gapX;
				pBoxPrev.Width = nextW;
				pBoxNext.Left = rLocX + 3 * gapX + nextW + numAlbumsRow * thumbWidth;
				pBoxNext.Width = nextW;
			}
			// Arrow height scales by height / 556, capped at 50.
			pBoxPrev.Height = height * nextH / rH;
			if(pBoxPrev.Height > nextH)
			{
				pBoxPrev.Height = nextH;
			}
			pBoxNext.Height = pBoxPrev.Height;
			
			// With the arrows on the name-label row, the label starts one column in so Prev does
			// not cover it; either way it runs to the form's current right edge.
			if(gapX == 0)
			{
				lblAlbum.Left = offsetLocX + thumbWidth;
				lblAlbum.Width = this.Width - (offsetLocX + thumbWidth);
			}
			else
			{
				lblAlbum.Left = offsetLocX;
				lblAlbum.Width = this.Width - offsetLocX;
			}
			
			// Three count labels of two columns each, under the name label.
			lblPicture.Left = offsetLocX;
			lblPicture.Width = 2 * thumbWidth;
			lblAudio.Left = offsetLocX + 2 * thumbWidth;
			lblAudio.Width = 2 * thumbWidth;
			lblVideo.Left = offsetLocX + 4 * thumbWidth;
			lblVideo.Width = 2 * thumbWidth;

			if(thumbHeight == itemHeight)
			{
				// Full layout: 474 + 25 + 3 = 502 at 800 x 600.
				lblAlbum.Top = pBoxM6.Top + pBoxM6.Height + gapItemH;
				lblAlbum.Height = albumH;	// Y 40
			}
			else
			{
				lblAlbum.Top = pBoxM6.Top + pBoxM6.Height;
				lblAlbum.Height = height * albumH / rH;
			}

			// Count row: 502 + 40 = 542 in the full layout.
			lblPicture.Top = lblAlbum.Top + lblAlbum.Height;
			lblPicture.Height = lblAlbum.Height;
			lblAudio.Top = lblPicture.Top;
			lblAudio.Height = lblAlbum.Height;
			lblVideo.Top = lblPicture.Top;
			lblVideo.Height = lblAlbum.Height;
			if(gapX == 0)
			{
				pBoxPrev.Top = lblAlbum.Top;
			}
			else
			{
				// Arrows centred between the first item row and the name label: 202 + (502 - 202 -
				// 50) / 2 = 327 at 800 x 600.
				pBoxPrev.Top = pBox0.Top + (lblAlbum.Top - pBox0.Top - pBoxPrev.Height) / 2;
			}
			pBoxNext.Top = pBoxPrev.Top;
		}

		/// <summary>
		/// Runs when the form is first shown: picks icons for the storage, fills the screen, enters
		/// folder view and focuses Play All.
		/// </summary>
		private void MediaManager_Load(object sender, System.EventArgs e)
		{
			switch(curStorage)
			{
			case StorageType.INTERNAL_STORAGE:
				IconAlbumNormal = IconAlbumInternalNormal;
				IconAlbumActive = IconAlbumInternalActive;
				IconLoc = IconLocInternal;
				break;
			case StorageType.USB_STORAGE:
				IconAlbumNormal = IconAlbumUSBNormal;
				IconAlbumActive = IconAlbumUSBActive;
				IconLoc = IconLocUSB;
				break;
			case StorageType.SD_STORAGE:
				IconAlbumNormal = IconAlbumSDNormal;
				IconAlbumActive = IconAlbumSDActive;
				IconLoc = IconLocSD;
				break;
			// An unknown storage value gets the internal icons.
			default:
				IconAlbumNormal = IconAlbumInternalNormal;
				IconAlbumActive = IconAlbumInternalActive;
				IconLoc = IconLocInternal;
				break;				
			}

			// Maximized alone does not fill the screen where no window manager acts on it (Xvfb).
			this.Bounds = Screen.PrimaryScreen.Bounds;
			// The view flag is static and may have been left false by an earlier instance, so
			// folder view is set before drawing.
			isAlbumMediaManager = true;
			MakeAlbums(curStorage);
			// Focusing Play All runs its GotFocus handler, which draws the active icon and the
			// description text.
			pBoxPlayAll.Focus();
		}

		// goto SignHome menu
		private void GoToMainMenu()
		{
			// Empties all four lists before closing, then shows the home form rather than the Play
			// form.
			if(colAlbumList.Count > 0)
			{
				colAlbumList.Clear();				
			}
			if(colSelAlbumList.Count > 0)
			{
				colSelAlbumList.Clear();			
			}
			if(colMediaList.Count > 0)
			{
				colMediaList.Clear();
			}
			if(colSelMediaList.Count > 0)
			{
				colSelMediaList.Clear();
			}
			this.Hide();
			Close();
			myHome.Show();
        }

		// goto Play Menu
		private void GoBackToPlayMenu()
		{
			// Leaves for the Play form: empties the lists, closes this form, marks Play as the
			// current frame and shows it.
			if(colAlbumList.Count > 0)
			{
				colAlbumList.Clear();				
			}
			if(colSelAlbumList.Count > 0)
			{
				colSelAlbumList.Clear();			
			}
			if(colMediaList.Count > 0)
			{
				colMediaList.Clear();
			}
			if(colSelMediaList.Count > 0)
			{
				colSelMediaList.Clear();
			}

			// Show Play menu again
			this.Hide();
			// Close raises MediaManager_Closing, which detaches this form from the Play form.
			this.Close();
			BaseForm.set_frame_currentstate("Play");
			myParent.Show();
		}

		// goto Album Media Manager
		private void GoBackToAlbumMediaManager()
		{
			// Rescans the storage and returns to folder view on page 0 with all marks dropped. The
			// status form stays up through a one-second sleep on the UI thread before the scan.
			myHome.StartStatusForm("Scanning Media Files...");
			System.Threading.Thread.Sleep(1000);
			isAlbumMediaManager = true;
			if(colAlbumList.Count > 0)
			{
				colAlbumList.Clear();				
			}
			if(colSelAlbumList.Count > 0)
			{
				colSelAlbumList.Clear();			
			}
			if(colMediaList.Count > 0)
			{
				colMediaList.Clear();
			}
			if(colSelMediaList.Count > 0)
			{
				colSelMediaList.Clear();
			}

			// MakeAlbums replaces colAlbumList and redraws page 0.
			MakeAlbums(curStorage);
			pBoxPlayAll.Focus();

			// The status form is closed only when the home form still reports one.
			if(myHome.GetDispStatusForm() != null)
				myHome.GetDispStatusForm().CloseForm();
		}

		/// <summary>
		/// Blanks the name and count labels; an exception is logged and ignored.
		/// </summary>
		private void ClearText()
		{
			try
			{
				lblAlbum.Text = "";
				lblPicture.Text = "";
				lblAudio.Text = "";
				lblVideo.Text = "";
			}
			catch
			{
				Utility.Log("Exception Thrown at ClearText()");
			}
		}

		/// <summary>
		/// Loads the folder list of sType, computes the paging and draws page 0. colSelAlbumList is
		/// not cleared here, so callers that rescan clear it first.
		/// </summary>
		private void MakeAlbums(StorageType sType) 
		{
			// clear collection
			if(colAlbumList.Count > 0)
			{
				colAlbumList.Clear();
			}
			

			System.Collections.ArrayList factory = BaseForm.GetAlbumInfo(sType);
			numAlbums = factory.Count;
			// Ceiling division by 12: 25 folders give 2 full pages plus 1, so 3; 24 give exactly
			// 2; none give 0.
			numPages = numAlbums / (numAlbumsRow * numRowsPage);			
			if((numAlbums % (numAlbumsRow * numRowsPage)) > 0) numPages += 1;
			// With one page it holds every item; with more, page 0 is full.
			if(numPages > 1)
				curNumAlbums = numAlbumsRow * numRowsPage;
			else
				curNumAlbums = numAlbums;
			// The previous list was cleared above and is now replaced by the new one.
			colAlbumList = factory;
			curAlbum = 0;
			curPage = 0;
			
			DrawAlbumsMediaManager(curPage);
		}

		/// <summary>
		/// Builds the file view from the marked folders, or from every folder when none is marked,
		/// appending each folder's files in list order, then pages and draws it the way MakeAlbums
		/// does.
		/// </summary>
		private void MakeMedia()
		{
			// clear collection
			if(colMediaList.Count > 0)
			{
				colMediaList.Clear();
			}

			System.Collections.ArrayList factory;
			if(colSelAlbumList.Count > 0)
			{
				foreach(AlbumInfo info in colSelAlbumList)
				{
					factory = BaseForm.GetMediaFiles(info.Path);
					colMediaList.AddRange(factory);
				}
			}
			else
			{
				foreach(AlbumInfo info in colAlbumList)
				{
					factory = BaseForm.GetMediaFiles(info.Path);
					colMediaList.AddRange(factory);
				}
			}
			// numAlbums and curNumAlbums count files from here on; the paging sums match
			// MakeAlbums.
			numAlbums = colMediaList.Count;
			numPages = numAlbums / (numAlbumsRow * numRowsPage);			
			if((numAlbums % (numAlbumsRow * numRowsPage)) > 0) numPages += 1;
			if(numPages > 1)
				curNumAlbums = numAlbumsRow * numRowsPage;
			else
				curNumAlbums = numAlbums;
			curAlbum = 0;
			curPage = 0;
			
			DrawAlbumsMediaManager(curPage);
		}

		/// <summary>
		/// Returns a scaled thumbnail for .jpg and .jpeg, the JPG icon when that returns null, and
		/// an icon per extension for other types; the extension test ignores case. Any exception is
		/// logged and null is returned.
		/// </summary>
		private Bitmap GetPictureThumbnail(string path, bool isActive)
		{
			Bitmap bmp = null;
			string ext = System.IO.Path.GetExtension(path);
			try
			{
				switch(ext.ToLower())
				{
				case ".bmp":
					if(isActive)	bmp = new Bitmap(IconPictureBMPActive);
					else			bmp = new Bitmap(IconPictureBMPNormal);
					break;
				case ".gif":
					if(isActive)	bmp = new Bitmap(IconPictureGIFActive);
					else			bmp = new Bitmap(IconPictureGIFNormal);
					break;
				case ".jpg":
				case ".jpeg":
					// Thumbnails take the current cell size, so after a redesign later thumbnails
					// follow the new size.
					bmp = BaseForm.LoadPictureThumbnail(path, isActive, thumbWidth, thumbHeight);
					if(bmp == null)
					{
						if(isActive)	bmp = new Bitmap(IconPictureJPGActive);
						else			bmp = new Bitmap(IconPictureJPGNormal);
					}
					break;
				case ".png":
					if(isActive)	bmp = new Bitmap(IconPicturePNGActive);
					else			bmp = new Bitmap(IconPicturePNGNormal);
					break;
				default:
					if(isActive)	bmp = new Bitmap(IconPictureActive);
					else			bmp = new Bitmap(IconPictureNormal);
					break;
				}
			}
			catch(FileNotFoundException ex)
			{
				Utility.Log("Icon File Missing - " + ex.Message);
			}
			catch
			{
				Utility.Log("Exception Thrown at " + path);
			}
			// Null after a failed load; assigning it leaves the box with no image.
			return bmp;
		}
		/// <summary>
		/// Picks the audio icon by extension, ignoring case; unknown extensions get the generic
		/// audio icon. Errors are logged and give null.
		/// </summary>
		private Bitmap GetAudioIcon(string path, bool isActive)
		{
			Bitmap bmp = null;
			string ext = System.IO.Path.GetExtension(path);
			try
			{
				switch(ext.ToLower())
				{
				case ".wav":
					if(isActive)	bmp = new Bitmap(IconAudioWAVActive);
					else			bmp = new Bitmap(IconAudioWAVNormal);
					break;
				case ".mp3":
					if(isActive)	bmp = new Bitmap(IconAudioMP3Active);
					else			bmp = new Bitmap(IconAudioMP3Normal);
					break;
				case ".wma":
					if(isActive)	bmp = new Bitmap(IconAudioWMAActive);
					else			bmp = new Bitmap(IconAudioWMANormal);
					break;
				default:
					if(isActive)	bmp = new Bitmap(IconAudioActive);
					else			bmp = new Bitmap(IconAudioNormal);
					break;
				}
			}
			catch(FileNotFoundException ex)
			{
				Utility.Log("Icon File Missing - " + ex.Message);
			}
			catch
			{
				Utility.Log("Exception Thrown at " + path);
			}
			return bmp;
		}
		/// <summary>
		/// Picks the video icon by extension, ignoring case; unknown extensions get the generic
		/// video icon. Errors are logged and give null.
		/// </summary>
		private Bitmap GetVideoIcon(string path, bool isActive)
		{
			Bitmap bmp = null;
			string ext = System.IO.Path.GetExtension(path);
			try
			{
				switch(ext.ToLower())
				{
				case ".avi":
					if(isActive)	bmp = new Bitmap(IconVideoAVIActive);
					else			bmp = new Bitmap(IconVideoAVINormal);
					break;
				case ".mp4":
					if(isActive)	bmp = new Bitmap(IconVideoMP4Active);
					else			bmp = new Bitmap(IconVideoMP4Normal);
					break;
				case ".mpg":
					if(isActive)	bmp = new Bitmap(IconVideoMPGActive);
					else			bmp = new Bitmap(IconVideoMPGNormal);
					break;
				case ".wmv":
					if(isActive)	bmp = new Bitmap(IconVideoWMVActive);
					else			bmp = new Bitmap(IconVideoWMVNormal);
					break;
				default:
					if(isActive)	bmp = new Bitmap(IconVideoActive);
					else			bmp = new Bitmap(IconVideoNormal);
					break;
				}
			}
			catch(FileNotFoundException ex)
			{
				Utility.Log("Icon File Missing - " + ex.Message);
			}
			catch
			{
				Utility.Log("Exception Thrown at " + path);
			}
			return bmp;
		}

		/// <summary>
		/// Disposes every image on the form before a redraw; DrawAlbumsMediaManager calls this and
		/// then gives each of these boxes a new image.
		/// </summary>
		private void ClearMediaManager()
		{
			// first clear previous db to save free memory
			if(pBoxLoc.Image != null)		pBoxLoc.Image.Dispose();
			if(pBoxPlayAll.Image != null)	pBoxPlayAll.Image.Dispose();
			if(pBoxPlaySel.Image != null)	pBoxPlaySel.Image.Dispose();
			if(pBoxCDAll.Image != null)		pBoxCDAll.Image.Dispose();
			if(pBoxCDSel.Image != null)		pBoxCDSel.Image.Dispose();
			if(pBoxEdit.Image != null)		pBoxEdit.Image.Dispose();
			if(pBoxStopMusic.Image != null)	pBoxStopMusic.Image.Dispose();
			if(pBoxPrev.Image != null)		pBoxPrev.Image.Dispose();
			if(pBoxNext.Image != null)		pBoxNext.Image.Dispose();
			// All 12 cells are released, not just the filled ones, since empty cells also hold the
			// blank image.
			for(int i = 0; i < numAlbumsRow * numRowsPage; i++)
			{
				if(pBox[i].Image != null)		pBox[i].Image.Dispose();
				if(pBoxM[i].Image != null)		pBoxM[i].Image.Dispose();
			}

			ClearText();
		}

		/// <summary>
		/// Redraws the whole form for page: command icons, the page's items from index page * 12
		/// for curNumAlbums entries, blanks for the rest, and the arrows. curNumAlbums must already
		/// match page, or indexing the list goes past its end.
		/// </summary>
		private void DrawAlbumsMediaManager(int page)
		{
			int numItem = 0;

			// first clear previous db to save free memory
			ClearMediaManager();
			
			// Assign icons to picture boxes, in folder and in file view; Edit is blank in file view.
			AssignIcon2Image(ref pBoxLoc, IconLoc);
			AssignIcon2Image(ref pBoxPlayAll, IconPlayAllNormal);
			AssignIcon2Image(ref pBoxPlaySel, IconPlaySelNormal);
			// Internal storage gets delete icons and any other storage copy icons; the focus
			// handlers make the same choice.
			if(curStorage == StorageType.INTERNAL_STORAGE)
			{
				AssignIcon2Image(ref pBoxCDAll, IconDelAllNormal);
				AssignIcon2Image(ref pBoxCDSel, IconDelSelNormal);
			}
			else
			{
				AssignIcon2Image(ref pBoxCDAll, IconCopyAllNormal);
				AssignIcon2Image(ref pBoxCDSel, IconCopySelNormal);
			}
	
			AssignIcon2Image(ref pBoxEdit, isAlbumMediaManager ? IconEditNormal : IconBlack);

			// The stop box shows its icon only while the playlist reports it is running.
			if(myHome.m_PlayList.m_bRunning)
				AssignIcon2Image(ref pBoxStopMusic, IconStopMusicNormal);
			else
				AssignIcon2Image(ref pBoxStopMusic, IconBlack);

			// Insert Thumbnails
			if(isAlbumMediaManager)
			{
				// For page 1 of 25 folders, j runs 12 to 23 and fills pBox[0] to pBox[11].
				for(int j = page * (numAlbumsRow * numRowsPage); j < page * (numAlbumsRow * numRowsPage)  + curNumAlbums; j++)
				{
					AssignIcon2Image(ref pBox[numItem], IconAlbumNormal);

					// The mark follows the item's IsSelected flag, so marks survive page turns and
					// redraws.
					AlbumInfo info = (AlbumInfo) colAlbumList[j];
					if(info.IsSelected)
					{
						AssignIcon2Image(ref pBoxM[numItem], IconMark);
					}
					else
					{
						AssignIcon2Image(ref pBoxM[numItem], IconBlack);
					}
					numItem++;
				}
			}
			else
			{
				for(int j = page * (numAlbumsRow * numRowsPage); j < page * (numAlbumsRow * numRowsPage)  + curNumAlbums; j++)
				{
					// File cells show an inactive thumbnail or icon chosen by media type; unknown
					// types are drawn as pictures.
					MediaInfo info = (MediaInfo) colMediaList[j];
					try
					{
						switch(info.mType)
						{
						case MediaType.Picture:
							pBox[numItem].Image = GetPictureThumbnail(info.Path, false);
							break;
						case MediaType.Audio:
							pBox[numItem].Image = GetAudioIcon(info.Path, false);
							break;
						case MediaType.Video:
							pBox[numItem].Image = GetVideoIcon(info.Path, false);
							break;
						default:
							pBox[numItem].Image = GetPictureThumbnail(info.Path, false);
							break;
						}
					}
					catch(FileNotFoundException ex)
					{
						Utility.Log("Icon File Missing - " + ex.Message);
					}
					catch
					{
						Utility.Log("Exception Thrown at " + info.Path);
					}
					if(info.IsSelected)
					{
						AssignIcon2Image(ref pBoxM[numItem], IconMark);
					}
					else
					{
						AssignIcon2Image(ref pBoxM[numItem], IconBlack);
					}
					numItem++;
				}
			}

			// remainder
			for(int j = numItem; j < numAlbumsRow * numRowsPage; j++)
			{
				// Cells after the page's last item are blanked; the last page of 25 items fills
				// cell 0 and blanks cells 1 to 11.
				AssignIcon2Image(ref pBox[j], IconBlack);
				AssignIcon2Image(ref pBoxM[j], IconBlack);
			}
			
			// Next and Prev button
			if(page < numPages - 1)
			{
				// Next shows only when a later page exists and Prev only when an earlier one does.
				AssignIcon2Image(ref pBoxNext, IconNext);
			}
			else
			{
				AssignIcon2Image(ref pBoxNext, IconBlack);
			}
			if(page > 0)
			{
				AssignIcon2Image(ref pBoxPrev, IconPrev);
			}
			else
			{
				AssignIcon2Image(ref pBoxPrev, IconBlack);			
			}
		}


		/// <summary>
		/// Draws the active icon and a description that differs between folder and file view.
		/// </summary>
		private void pBoxPlayAll_GotFocus(object sender, System.EventArgs e)
		{
			// The old image is disposed first because AssignIcon2Image does not dispose the image
			// it replaces.
			if(pBoxPlayAll.Image != null)	pBoxPlayAll.Image.Dispose();
			AssignIcon2Image(ref pBoxPlayAll, IconPlayAllActive);

			if(isAlbumMediaManager)
				lblAlbum.Text = "Play all media files under all folders";
			else
				lblAlbum.Text = "Play all media files";
		}

		private void pBoxPlayAll_LostFocus(object sender, System.EventArgs e)
		{
			if(pBoxPlayAll.Image != null)	pBoxPlayAll.Image.Dispose();
			AssignIcon2Image(ref pBoxPlayAll, IconPlayAllNormal);
		}

		/// <summary>
		/// Plays everything in the current view: audio through the home form's music player,
		/// pictures and videos as a slideshow. Arrows move along the command row, Down enters the
		/// grid, and the back keys leave the current view.
		/// </summary>
		private void pBoxPlayAll_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// The key sound plays for every key, including keys no case handles.
			myHome.m_Sound.Play();

			System.Collections.ArrayList arrAudio;
			System.Collections.ArrayList arrGraphic;

			switch(e.KeyCode)
			{
			case System.Windows.Forms.Keys.Select:
			case System.Windows.Forms.Keys.Pause:
			{
				// An empty view ignores Select and Pause.
				if(numAlbums == 0)		return;
				arrAudio = new System.Collections.ArrayList();
				arrGraphic = new System.Collections.ArrayList();
				if(isAlbumMediaManager)
				{
					// In folder view files are read from disk per folder: all audio first, then
					// for each folder its pictures followed by its videos.
					foreach(AlbumInfo info in colAlbumList)
					{
						System.Collections.ArrayList factory = BaseForm.GetFiles(info.Path, MediaType.Audio);
						if(factory.Count > 0)	arrAudio.AddRange(factory);
					}
					foreach(AlbumInfo info in colAlbumList)
					{
						System.Collections.ArrayList factory = BaseForm.GetFiles(info.Path, MediaType.Picture);
						if(factory.Count > 0)	arrGraphic.AddRange(factory);
						System.Collections.ArrayList factoryV = BaseForm.GetFiles(info.Path, MediaType.Video);
						if(factoryV.Count > 0)	arrGraphic.AddRange(factoryV);
					}
				}
				else
				{
					// In file view the listed files are wrapped as FlashInfo entries in list
					// order; other media types are skipped.
					foreach(MediaInfo info in colMediaList)
					{
						if(info.mType == MediaType.Audio)
						{
							FlashInfo fInfo = new FlashInfo();
							fInfo.IsFolder = false;
							fInfo.mType = info.mType;
							fInfo.Path = info.Path;
							fInfo.Name = info.Name;
							fInfo.ChildCount = 0;
							arrAudio.Add(fInfo);
						}
						else if(info.mType == MediaType.Picture || info.mType == MediaType.Video)
						{
							FlashInfo fInfo = new FlashInfo();
							fInfo.IsFolder = false;
							fInfo.mType = info.mType;
							fInfo.Path = info.Path;
							fInfo.Name = info.Name;
							fInfo.ChildCount = 0;
							arrGraphic.Add(fInfo);
						}
					}
				}
				// With audio, the collection goes to the home form, a new Audio object is created
				// over it and the stop icon is drawn.
				if(arrAudio.Count > 0)
				{
					myHome.m_AudioObjectCollection = arrAudio;
					myHome.play_music = true;
					myHome.playmusic = new Audio(myHome);
					if(pBoxStopMusic.Image != null)	pBoxStopMusic.Image.Dispose();
					AssignIcon2Image(ref pBoxStopMusic, IconStopMusicNormal);
				}
				// With pictures or videos, the home form runs the slideshow, the manager rescans
				// back to folder view and then hides.
				if(arrGraphic.Count > 0)
				{
					myHome.m_SlideshowObjectCollection = arrGraphic;
					myHome.m_SlideshowDuration = BaseForm.DEFAULT_SLIDESHOW_DURATION;
					myHome.PlaySlideshowIntExtMemory();
					GoBackToAlbumMediaManager();
					this.Hide();
				}
			}
				break;
			case System.Windows.Forms.Keys.Left:
				// Left wraps to the last command that applies: Stop Music while music runs,
				// otherwise Edit in folder view or Copy/Delete Selected in file view, where Edit
				// is blank. The stop box is blanked when skipped.
				if(myHome.m_PlayList.m_bRunning)
				{
					pBoxStopMusic.Focus();
				}
				else
				{
					if(pBoxStopMusic.Image != null)	pBoxStopMusic.Image.Dispose();
					AssignIcon2Image(ref pBoxStopMusic, IconBlack);
					if(isAlbumMediaManager)
						pBoxEdit.Focus();
					else
						pBoxCDSel.Focus();
				}
					
				break;
			case System.Windows.Forms.Keys.Right:
				pBoxPlaySel.Focus();
				break;
			case System.Windows.Forms.Keys.Down:
				// Down always enters the grid at cell 0; curAlbum is 0 here because leaving the
				// grid upward resets it, as do page turns and MakeAlbums.
				pBox[0].Focus();
				break;
			case System.Windows.Forms.Keys.Back:
			case System.Windows.Forms.Keys.Menu:
			case System.Windows.Forms.Keys.Escape:
			case System.Windows.Forms.Keys.F13:
				// Back keys leave for the Play form from folder view and return to folder view
				// from file view.
				if(isAlbumMediaManager)
					GoBackToPlayMenu();
				else
					GoBackToAlbumMediaManager();
				break;
			case System.Windows.Forms.Keys.F11:
			case System.Windows.Forms.Keys.F15:
			case System.Windows.Forms.Keys.F16:
				// F11, F15 and F16 open the volume dialog; F23 and F24 are the power keys.
				AdjustVolume();
				break;
			case System.Windows.Forms.Keys.F23:
				ManagePower_F23();
				break;
			case System.Windows.Forms.Keys.F24:
				ManagePower_F24();
				break;
			}
		}

		/// <summary>
		/// Draws the active icon and a description for the current view.
		/// </summary>
		private void pBoxPlaySel_GotFocus(object sender, System.EventArgs e)
		{
			if(pBoxPlaySel.Image != null)	pBoxPlaySel.Image.Dispose();
			AssignIcon2Image(ref pBoxPlaySel, IconPlaySelActive);

			if(isAlbumMediaManager)
				lblAlbum.Text = "Play media files under the selected folders";
			else
				lblAlbum.Text = "Play selected files";
		}

		private void pBoxPlaySel_LostFocus(object sender, System.EventArgs e)
		{
			if(pBoxPlaySel.Image != null)	pBoxPlaySel.Image.Dispose();
			AssignIcon2Image(ref pBoxPlaySel, IconPlaySelNormal);
		}

		/// <summary>
		/// Works like Play All over the marked folders or files. Right goes to the copy or delete
		/// all command.
		/// </summary>
		private void pBoxPlaySel_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			myHome.m_Sound.Play();

			System.Collections.ArrayList arrAudio;
			System.Collections.ArrayList arrGraphic;

			switch(e.KeyCode)
			{
			case System.Windows.Forms.Keys.Select:
			case System.Windows.Forms.Keys.Pause:
				if(isAlbumMediaManager)
				{
					// Nothing happens while no folder, or in file view no file, is marked.
					if(colSelAlbumList.Count == 0)	return;
				}
				else
				{
					if(colSelMediaList.Count == 0)	return;
				}
				arrAudio = new System.Collections.ArrayList();
				arrGraphic = new System.Collections.ArrayList();
				if(isAlbumMediaManager)
				{
					foreach(AlbumInfo info in colSelAlbumList)
					{
						System.Collections.ArrayList factory = BaseForm.GetFiles(info.Path, MediaType.Audio);
						if(factory.Count > 0)	arrAudio.AddRange(factory);
					}
					foreach(AlbumInfo info in colSelAlbumList)
					{
						System.Collections.ArrayList factory = BaseForm.GetFiles(info.Path, MediaType.Picture);
						if(factory.Count > 0)	arrGraphic.AddRange(factory);
						System.Collections.ArrayList factoryV = BaseForm.GetFiles(info.Path, MediaType.Video);
						if(factoryV.Count > 0)	arrGraphic.AddRange(factoryV);
					}
				}
				else
				{
					foreach(MediaInfo info in colSelMediaList)
					{
						if(info.mType == MediaType.Audio)
						{
							FlashInfo fInfo = new FlashInfo();
							fInfo.IsFolder = false;
							fInfo.mType = info.mType;
							fInfo.Path = info.Path;
							fInfo.Name = info.Name;
							fInfo.ChildCount = 0;
							arrAudio.Add(fInfo);
						}
						else if(info.mType == MediaType.Picture || info.mType == MediaType.Video)
						{
							FlashInfo fInfo = new FlashInfo();
							fInfo.IsFolder = false;
							fInfo.mType = info.mType;
							fInfo.Path = info.Path;
							fInfo.Name = info.Name;
							fInfo.ChildCount = 0;
							arrGraphic.Add(fInfo);
						}
					}
				}
				if(arrAudio.Count > 0)
				{
					myHome.m_AudioObjectCollection = arrAudio;
                    myHome.play_music = true;
					myHome.playmusic = new Audio(myHome);
					if(pBoxStopMusic.Image != null)	pBoxStopMusic.Image.Dispose();
					AssignIcon2Image(ref pBoxStopMusic, IconStopMusicNormal);
				}
				if(arrGraphic.Count > 0)
				{
					myHome.m_SlideshowObjectCollection = arrGraphic;
					myHome.m_SlideshowDuration = BaseForm.DEFAULT_SLIDESHOW_DURATION;
					myHome.PlaySlideshowIntExtMemory();
					GoBackToAlbumMediaManager();
					this.Hide();
				}
				break;
			case System.Windows.Forms.Keys.Right:
				pBoxCDAll.Focus();
				break;
			case System.Windows.Forms.Keys.Left:
				pBoxPlayAll.Focus();
				break;
			case System.Windows.Forms.Keys.Down:
				pBox[0].Focus();
				break;
			case System.Windows.Forms.Keys.Back:
			case System.Windows.Forms.Keys.Menu:
			case System.Windows.Forms.Keys.Escape:
			case System.Windows.Forms.Keys.F13:
				if(isAlbumMediaManager)
					GoBackToPlayMenu();
				else
					GoBackToAlbumMediaManager();
				break;
			case System.Windows.Forms.Keys.F11:
			case System.Windows.Forms.Keys.F15:
			case System.Windows.Forms.Keys.F16:
				AdjustVolume();
				break;
			case System.Windows.Forms.Keys.F23:
				ManagePower_F23();
				break;
			case System.Windows.Forms.Keys.F24:
				ManagePower_F24();
				break;
			}
		}

		/// <summary>
		/// Picks the delete or copy icon by storage and describes the action for the current view.
		/// </summary>
		private void pBoxCDAll_GotFocus(object sender, System.EventArgs e)
		{
			if(pBoxCDAll.Image != null)		pBoxCDAll.Image.Dispose();
			if(curStorage == StorageType.INTERNAL_STORAGE)
			{
				AssignIcon2Image(ref pBoxCDAll, IconDelAllActive);
			}
			else
			{
				AssignIcon2Image(ref pBoxCDAll, IconCopyAllActive);
			}

			if(curStorage == StorageType.INTERNAL_STORAGE)
			{
				if(isAlbumMediaManager)
					lblAlbum.Text = "Delete all folders in the internal memory";
				else
					lblAlbum.Text = "Delete all files in the internal memory";
			}
			else
			{
				if(isAlbumMediaManager)
					lblAlbum.Text = "Copy all folders into the internal memory";
				else
					lblAlbum.Text = "Copy all files into the internal memory";
			}
		}

		private void pBoxCDAll_LostFocus(object sender, System.EventArgs e)
		{
			if(pBoxCDAll.Image != null)		pBoxCDAll.Image.Dispose();
			if(curStorage == StorageType.INTERNAL_STORAGE)
			{
				AssignIcon2Image(ref pBoxCDAll, IconDelAllNormal);
			}
			else
			{
				AssignIcon2Image(ref pBoxCDAll, IconCopyAllNormal);
			}
		}

		/// <summary>
		/// Select runs delete all on internal storage and copy all on other storage, over the
		/// current view. Pause does not trigger this command.
		/// </summary>
		private void pBoxCDAll_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			myHome.m_Sound.Play();


			switch(e.KeyCode)
			{
			case System.Windows.Forms.Keys.Select:
				// An empty view ignores Select.
				if(numAlbums == 0)		return ;

				if(curStorage == StorageType.INTERNAL_STORAGE)
				{
					DeleteInternalMemory(true);
				}
				else
				{
					CopyExternalStorage(true);
				}
				break;
			case System.Windows.Forms.Keys.Right:
				pBoxCDSel.Focus();
				break;
			case System.Windows.Forms.Keys.Left:
				pBoxPlaySel.Focus();
				break;
			case System.Windows.Forms.Keys.Down:
				pBox[0].Focus();
				break;
			case System.Windows.Forms.Keys.Back:
			case System.Windows.Forms.Keys.Menu:
			case System.Windows.Forms.Keys.Escape:
			case System.Windows.Forms.Keys.F13:
				if(isAlbumMediaManager)
					GoBackToPlayMenu();
				else
					GoBackToAlbumMediaManager();
				break;
			case System.Windows.Forms.Keys.F11:
			case System.Windows.Forms.Keys.F15:
			case System.Windows.Forms.Keys.F16:
				AdjustVolume();
				break;
			case System.Windows.Forms.Keys.F23:
				ManagePower_F23();
				break;
			case System.Windows.Forms.Keys.F24:
				ManagePower_F24();
				break;
			}
		}

		/// <summary>
		/// Deletes folders in folder view or files in file view from internal storage: all of them
		/// when isAll is true, otherwise the marked ones. A status form shows during the work and
		/// the view is rebuilt afterwards. Each item's IOException is logged and the loop
		/// continues.
		/// </summary>
		private void DeleteInternalMemory(bool isAll)
		{
			if(isAlbumMediaManager)
			{
				myHome.StartStatusForm("Deleting Media Files and Folders in Internal Memory...");
				System.Threading.Thread.Sleep(1000);
				System.Collections.ArrayList info;
				// info refers to the list itself; the loop below does not change it.
				if(isAll)	info = colAlbumList;
				else		info = colSelAlbumList;
				foreach(AlbumInfo album in info)
				{
					// Folders already gone are skipped.
					if(System.IO.Directory.Exists(album.Path))
					{
						// Don't delete userdisk directory, just delete all contents 
						if(album.Path == new System.IO.DirectoryInfo(BaseForm.WzdUserDiskPath).FullName)
						{
							// For the user disk folder only the files GetMediaFiles lists are
							// removed, one by one, so the folder itself remains.
							System.Collections.ArrayList files = BaseForm.GetMediaFiles(album.Path);
							foreach(MediaInfo media in files)
							{
								try
								{
									System.IO.File.Delete(media.Path);
								}
								catch(System.IO.IOException ex)
								{
									Utility.Log(ex.Message);
								}
							}
						}
						else
						{
							try
							{
								lblAlbum.Text = "Deleting " + album.Path + " ...";
								// Any other folder is removed with all its contents.
								System.IO.Directory.Delete(album.Path, true);
							}
							catch(System.IO.IOException ex)
							{
								Utility.Log(ex.Message);
							}
						}

					}
				}
				if(myHome.GetDispStatusForm() != null)
					myHome.GetDispStatusForm().CloseForm();
				// After deleting all folders the manager returns to the Play form; after deleting
				// some it rescans into folder view.
				if(isAll)
					GoBackToPlayMenu();
				else
					GoBackToAlbumMediaManager();

			}
			else
			{
				// File view: same status form and sleep, then deletes the chosen files.
				myHome.StartStatusForm("Deleting Media Files in Internal Memory...");
				System.Threading.Thread.Sleep(1000);

				System.Collections.ArrayList info;
				if(isAll)	info = colMediaList;
				else		info = colSelMediaList;
				foreach(MediaInfo media in info)
				{
					// Files already gone are skipped without a log entry.
					if(System.IO.File.Exists(media.Path))
					{
						try
						{
							lblAlbum.Text = "Deleting " + media.Path + " ...";
							System.IO.File.Delete(media.Path);
						}
						catch(System.IO.IOException ex)
						{
							Utility.Log(ex.Message);
						}
					}
				}
				if(myHome.GetDispStatusForm() != null)
					myHome.GetDispStatusForm().CloseForm();
				// After deleting all files, the view returns to the folder list. After deleting
				// some, the marks are dropped, the file list is rebuilt and file view is kept.
				if(isAll)
					GoBackToAlbumMediaManager();
				else
				{
					isAlbumMediaManager = false;
					// Marks are dropped before MakeMedia reads the folders again, so the deleted
					// files leave the list.
					colSelMediaList.Clear();
					MakeMedia();
					pBoxPlayAll.Focus();
				}
			}
		}

		/// <summary>
		/// Copies folders or files into BaseForm.WzdUserDiskPath, overwriting files of the same
		/// name. In folder view each folder becomes a subfolder named after it; in file view files
		/// land directly in the user disk folder. The view and marks are left as they are.
		/// </summary>
		private void CopyExternalStorage(bool isAll)
		{
			if(isAlbumMediaManager)
			{
				myHome.StartStatusForm("Copying Media Files and Folders into Internal Memory...");
				System.Threading.Thread.Sleep(1000);
				System.Collections.ArrayList info;
				if(isAll)	info = colAlbumList;
				else		info = colSelAlbumList;
				foreach(AlbumInfo album in info)
				{
					// The folder name is appended to WzdUserDiskPath with no separator added, and
					// the target folder is created before the source is checked.
					string newPath = BaseForm.WzdUserDiskPath + album.Name;
					if(!System.IO.Directory.Exists(newPath))	System.IO.Directory.CreateDirectory(newPath);
					if(System.IO.Directory.Exists(album.Path))
					{
						System.Collections.ArrayList files = BaseForm.GetMediaFiles(album.Path);
						int total = files.Count;
						int numFile = 1;
						foreach(MediaInfo media in files)
						{
							string newFile = System.IO.Path.Combine(newPath, media.Name);
							// The third of ten files named song.mp3 shows as "copying song.mp3 (3
							// of 10) to internal memory", since the whole text is lowercased.
							string filename = System.IO.Path.GetFileName(media.Path) + " (" + numFile + " of " + total + ") to Internal Memory";
							lblAlbum.Text = "Copying " + filename.ToLower();
							// The copy loop runs on the UI thread, so the label is repainted at
							// once here; otherwise the text would not show until the loop ends.
							lblAlbum.Update();
							try
							{
								// Any copy failure is logged with the label text and the loop goes
								// on.
								System.IO.File.Copy(media.Path, newFile, true);
							}
							catch
							{
								Utility.Log("Error: " + lblAlbum.Text);
							}
							numFile++;
						}
					}
					else
					{
						Utility.Log("Source path does not exist!");
					}
				}
			}
			else
			{
				myHome.StartStatusForm("Copying Media Files into Internal Memory...");
				System.Threading.Thread.Sleep(1000);
				System.Collections.ArrayList info;
				if(isAll)	info = colMediaList;
				else		info = colSelMediaList;
				// total counts every entry and numFile advances for missing files too, so the
				// numbering matches list positions.
				int total = info.Count;
				int numFile = 1;
				foreach(MediaInfo media in info)
				{
					if(System.IO.File.Exists(media.Path))
					{
						string newFile = System.IO.Path.Combine(BaseForm.WzdUserDiskPath, media.Name);
						string filename = System.IO.Path.GetFileName(media.Path) + " (" + numFile + " of " + total + ") to Internal Memory...";
						lblAlbum.Text = "Copying " + filename.ToLower();
						lblAlbum.Update();
						try
						{
							System.IO.File.Copy(media.Path, newFile, true);
						}
						catch
						{
							Utility.Log("Error: " + lblAlbum.Text);
						}
					}
					else
					{
						Utility.Log("Source file does not exist!");
					}
					numFile++;
				}
			}
			// Both branches close the status form here; the view is not rebuilt after a copy.
			if(myHome.GetDispStatusForm() != null)
				myHome.GetDispStatusForm().CloseForm();
		}

		/// <summary>
		/// Picks the delete or copy icon by storage and describes the selected-items action for the
		/// current view.
		/// </summary>
		private void pBoxCDSel_GotFocus(object sender, System.EventArgs e)
		{
			if(pBoxCDSel.Image != null)		pBoxCDSel.Image.Dispose();
			if(curStorage == StorageType.INTERNAL_STORAGE)
			{
				AssignIcon2Image(ref pBoxCDSel, IconDelSelActive);
			}
			else
			{
				AssignIcon2Image(ref pBoxCDSel, IconCopySelActive);
			}
				
			if(curStorage == StorageType.INTERNAL_STORAGE)
			{
				if(isAlbumMediaManager)
					lblAlbum.Text = "Delete selected folders in the internal memory";
				else
					lblAlbum.Text = "Delete selected files in the internal memory";
			}
			else
			{
				if(isAlbumMediaManager)
					lblAlbum.Text = "Copy selected folders into the internal memory";
				else
					lblAlbum.Text = "Copy selected files into the internal memory";
			}
		}

		private void pBoxCDSel_LostFocus(object sender, System.EventArgs e)
		{
			if(pBoxCDSel.Image != null)		pBoxCDSel.Image.Dispose();
			if(curStorage == StorageType.INTERNAL_STORAGE)
			{
				AssignIcon2Image(ref pBoxCDSel, IconDelSelNormal);
			}
			else
			{
				AssignIcon2Image(ref pBoxCDSel, IconCopySelNormal);
			}
		}

		/// <summary>
		/// Runs delete or copy over the marked items and does nothing when none are marked. Right
		/// goes to Edit in folder view; in file view it skips the blank Edit box to Stop Music
		/// while music runs, otherwise wraps to Play All.
		/// </summary>
		private void pBoxCDSel_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			myHome.m_Sound.Play();
			switch(e.KeyCode)
			{
			case System.Windows.Forms.Keys.Select:
			case System.Windows.Forms.Keys.Pause:
			{
				if(isAlbumMediaManager)
				{
					if(colSelAlbumList.Count == 0)	return;

				}
				else
				{
					if(colSelMediaList.Count == 0)	return;
				}
				if(curStorage == StorageType.INTERNAL_STORAGE)
				{
					DeleteInternalMemory(false);
				}
				else
				{
					CopyExternalStorage(false);
				}
			}
				break;
			case System.Windows.Forms.Keys.Right:
				if(isAlbumMediaManager)
				{
					pBoxEdit.Focus();
				}
				else
				{
					if(myHome.m_PlayList.m_bRunning)
						pBoxStopMusic.Focus();
					else
					{
						if(pBoxStopMusic.Image != null)	pBoxStopMusic.Image.Dispose();
						AssignIcon2Image(ref pBoxStopMusic, IconBlack);
						pBoxPlayAll.Focus();
					}
				}
                    
				break;
			case System.Windows.Forms.Keys.Left:
				pBoxCDAll.Focus();
				break;
			case System.Windows.Forms.Keys.Down:
				pBox[0].Focus();
				break;
			case System.Windows.Forms.Keys.Back:
			case System.Windows.Forms.Keys.Menu:
			case System.Windows.Forms.Keys.Escape:
			case System.Windows.Forms.Keys.F13:
				if(isAlbumMediaManager)
					GoBackToPlayMenu();
				else
					GoBackToAlbumMediaManager();
				break;
			case System.Windows.Forms.Keys.F11:
			case System.Windows.Forms.Keys.F15:
			case System.Windows.Forms.Keys.F16:
				AdjustVolume();
				break;
			case System.Windows.Forms.Keys.F23:
				ManagePower_F23();
				break;
			case System.Windows.Forms.Keys.F24:
				ManagePower_F24();
				break;
			}
		}

		/// <summary>
		/// Draws the active Edit icon; the text is the same in both views.
		/// </summary>
		private void pBoxEdit_GotFocus(object sender, System.EventArgs e)
		{
			if(pBoxEdit.Image != null)		pBoxEdit.Image.Dispose();
			AssignIcon2Image(ref pBoxEdit, IconEditActive);
			lblAlbum.Text = "Edit the sequence of the playlists";
		}

		/// <summary>
		/// In file view the Edit box goes back to the blank image.
		/// </summary>
		private void pBoxEdit_LostFocus(object sender, System.EventArgs e)
		{
			if(pBoxEdit.Image != null)		pBoxEdit.Image.Dispose();
			if(isAlbumMediaManager)
				AssignIcon2Image(ref pBoxEdit, IconEditNormal);
			else
				AssignIcon2Image(ref pBoxEdit, IconBlack);
		}

		/// <summary>
		/// Select or Pause switches to file view over the marked folders, or all folders when none
		/// is marked, under a status form; with no folders at all it does nothing. Right wraps past
		/// Stop Music when no music runs.
		/// </summary>
		private void pBoxEdit_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			myHome.m_Sound.Play();
			switch(e.KeyCode)
			{
			case System.Windows.Forms.Keys.Select:
			case System.Windows.Forms.Keys.Pause:
				// Both lists empty means the storage has no folders to open.
				if(colSelAlbumList.Count == 0 && colAlbumList.Count == 0)	break;
				myHome.StartStatusForm("Scanning Media Files...");
				System.Threading.Thread.Sleep(1000);
				isAlbumMediaManager = false;
				MakeMedia();
				pBoxPlayAll.Focus();
				if(myHome.GetDispStatusForm() != null)
					myHome.GetDispStatusForm().CloseForm();
				break;
			case System.Windows.Forms.Keys.Right:
				// Without music the stop box is blanked and focus wraps to Play All.
				if(myHome.m_PlayList.m_bRunning)
					pBoxStopMusic.Focus();
				else
				{
					if(pBoxStopMusic.Image != null)	pBoxStopMusic.Image.Dispose();
					AssignIcon2Image(ref pBoxStopMusic, IconBlack);
					pBoxPlayAll.Focus();
				}
				break;
			case System.Windows.Forms.Keys.Left:
				pBoxCDSel.Focus();
				break;
			case System.Windows.Forms.Keys.Down:
				pBox[0].Focus();
				break;
			case System.Windows.Forms.Keys.Back:
			case System.Windows.Forms.Keys.Menu:
			case System.Windows.Forms.Keys.Escape:
			case System.Windows.Forms.Keys.F13:
				if(isAlbumMediaManager)
					GoBackToPlayMenu();
				else
					GoBackToAlbumMediaManager();
				break;
			case System.Windows.Forms.Keys.F11:
			case System.Windows.Forms.Keys.F15:
			case System.Windows.Forms.Keys.F16:
				AdjustVolume();
				break;
			case System.Windows.Forms.Keys.F23:
				ManagePower_F23();
				break;
			case System.Windows.Forms.Keys.F24:
				ManagePower_F24();
				break;
			}
		}

		/// <summary>
		/// Draws the active icon and text only while the playlist is running.
		/// </summary>
		private void pBoxStopMusic_GotFocus(object sender, System.EventArgs e)
		{
			if(pBoxStopMusic.Image != null)	pBoxStopMusic.Image.Dispose();
			if(myHome.m_PlayList.m_bRunning)
			{
				AssignIcon2Image(ref pBoxStopMusic, IconStopMusicActive);
				lblAlbum.Text = "Stop music";
			}
		}

		private void pBoxStopMusic_LostFocus(object sender, System.EventArgs e)
		{
			if(pBoxStopMusic.Image != null)		pBoxStopMusic.Image.Dispose();
			if(myHome.m_PlayList.m_bRunning)
				AssignIcon2Image(ref pBoxStopMusic, IconStopMusicNormal);
			else
				AssignIcon2Image(ref pBoxStopMusic, IconBlack);
		}

		/// <summary>
		/// Select or Pause stops music through the home form and moves focus to Play All. LostFocus
		/// on this box then redraws it by the running flag, and the lines after set the blank image
		/// in any case.
		/// </summary>
		private void pBoxStopMusic_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			myHome.m_Sound.Play();

			switch(e.KeyCode)
			{
			case System.Windows.Forms.Keys.Pause:
			case System.Windows.Forms.Keys.Select:
				// Select does nothing while no music runs.
				if(myHome.m_PlayList.m_bRunning)
				{
					myHome.StopMusic();
					pBoxPlayAll.Focus();
					if(pBoxStopMusic.Image != null)	pBoxStopMusic.Image.Dispose();
					AssignIcon2Image(ref pBoxStopMusic, IconBlack);
				}
				break;
			case System.Windows.Forms.Keys.Right:
				// Right wraps to Play All.
				pBoxPlayAll.Focus();
				break;
			case System.Windows.Forms.Keys.Left:
				if(isAlbumMediaManager)
					pBoxEdit.Focus();
				else
					pBoxCDSel.Focus();
				break;
			case System.Windows.Forms.Keys.Down:
				pBox[0].Focus();
				break;
			case System.Windows.Forms.Keys.Back:
			case System.Windows.Forms.Keys.Menu:
			case System.Windows.Forms.Keys.Escape:
			case System.Windows.Forms.Keys.F13:
				if(isAlbumMediaManager)
					GoBackToPlayMenu();
				else
					GoBackToAlbumMediaManager();
				break;
			case System.Windows.Forms.Keys.F11:
			case System.Windows.Forms.Keys.F15:
			case System.Windows.Forms.Keys.F16:
				AdjustVolume();
				break;
			case System.Windows.Forms.Keys.F23:
				ManagePower_F23();
				break;
			case System.Windows.Forms.Keys.F24:
				ManagePower_F24();
				break;
			}
		}

		//Handling picture boxes
		private void pBox_GotFocus_Handler(object sender, System.EventArgs e, int i)
		{
			// Shared focus handler for grid cell i: draws the active icon or thumbnail of item
			// curPage * 12 + i and shows its name, plus its counts in folder view. Cells past the
			// page's last item stay blank.
			int offsetAlbum = 0;

			if(pBox[i].Image != null)		pBox[i].Image.Dispose();

			if(i > curNumAlbums - 1) // empty box on the last page
			{
				AssignIcon2Image(ref pBox[i], IconBlack);
				return;
			}
			// Page 1, cell 3 is item 15; an index past the list end falls back to item 0.
			offsetAlbum = curPage * (numAlbumsRow * numRowsPage) + i;
			if(offsetAlbum > numAlbums - 1)	offsetAlbum = 0;

			if(isAlbumMediaManager)
			{
				AlbumInfo info = (AlbumInfo)colAlbumList[offsetAlbum];
				lblAlbum.Text = info.Name;
				lblPicture.Text = info.NumPicture.ToString() + " Picture(s)";
				lblAudio.Text = info.NumAudio.ToString() + " Audio";
				lblVideo.Text = info.NumVideo.ToString() + " Video";

				AssignIcon2Image(ref pBox[i], IconAlbumActive);
			}
			else
			{
				// Count labels are blanked since files have no counts; only the name is shown.
				ClearText();
				
				MediaInfo info = (MediaInfo)colMediaList[offsetAlbum];
				lblAlbum.Text = info.Name;
				
				try
				{
					switch(info.mType)
					{
					case MediaType.Picture:
						pBox[i].Image = GetPictureThumbnail(info.Path, true);
						break;
					case MediaType.Audio:
						pBox[i].Image = GetAudioIcon(info.Path, true);
						break;
					case MediaType.Video:
						pBox[i].Image = GetVideoIcon(info.Path, true);
						break;
					default:
						pBox[i].Image = GetPictureThumbnail(info.Path, true);
						break;
					}
				}
				catch(FileNotFoundException ex)
				{
					Utility.Log("Icon File Missing - " + ex.Message);
				}
				catch
				{
					Utility.Log("Exception Thrown at " + info.Path);
				}

			}
		}

		/// <summary>
		/// Each cell's GotFocus, LostFocus and KeyDown handler forwards to the shared handler with
		/// a fixed index, which must match that cell's position in pBox.
		/// </summary>
		private void pBox0_GotFocus(object sender, System.EventArgs e)
		{
			pBox_GotFocus_Handler(sender, e, 0);
		}

		private void pBox1_GotFocus(object sender, System.EventArgs e)
		{
			pBox_GotFocus_Handler(sender, e, 1);
		}

		private void pBox2_GotFocus(object sender, System.EventArgs e)
		{
			pBox_GotFocus_Handler(sender, e, 2);
		}

		private void pBox3_GotFocus(object sender, System.EventArgs e)
		{
			pBox_GotFocus_Handler(sender, e, 3);
		}

		private void pBox4_GotFocus(object sender, System.EventArgs e)
		{
			pBox_GotFocus_Handler(sender, e, 4);
		}

		private void pBox5_GotFocus(object sender, System.EventArgs e)
		{
			pBox_GotFocus_Handler(sender, e, 5);
		}

		private void pBox6_GotFocus(object sender, System.EventArgs e)
		{
			pBox_GotFocus_Handler(sender, e, 6);
		}

		private void pBox7_GotFocus(object sender, System.EventArgs e)
		{
			pBox_GotFocus_Handler(sender, e, 7);
		}

		private void pBox8_GotFocus(object sender, System.EventArgs e)
		{
			pBox_GotFocus_Handler(sender, e, 8);
		}

		private void pBox9_GotFocus(object sender, System.EventArgs e)
		{
			pBox_GotFocus_Handler(sender, e, 9);
		}

		private void pBox10_GotFocus(object sender, System.EventArgs e)
		{
			pBox_GotFocus_Handler(sender, e, 10);
		}

		private void pBox11_GotFocus(object sender, System.EventArgs e)
		{
			pBox_GotFocus_Handler(sender, e, 11);
		}

		/// <summary>
		/// Restores the inactive icon or thumbnail of cell i, or the blank image past the page's
		/// last item.
		/// </summary>
		private void pBox_LostFocus_Handler(object sender, System.EventArgs e, int i)
		{
			if(pBox[i].Image != null)		pBox[i].Image.Dispose();

			if(i > curNumAlbums - 1)
			{
				AssignIcon2Image(ref pBox[i], IconBlack);
				return;
			}
			if(isAlbumMediaManager)
			{
				AssignIcon2Image(ref pBox[i], IconAlbumNormal);
			}
			else
			{
				// Same index sum as the GotFocus handler, with the same fallback to item 0.
				int offsetAlbum = curPage * (numAlbumsRow * numRowsPage) + i;
				if(offsetAlbum > numAlbums - 1)	offsetAlbum = 0;
				
				MediaInfo info = (MediaInfo) colMediaList[offsetAlbum];
				try
				{
					switch(info.mType)
					{
					case MediaType.Picture:
						pBox[i].Image = GetPictureThumbnail(info.Path, false);
						break;
					case MediaType.Audio:
						pBox[i].Image = GetAudioIcon(info.Path, false);
						break;
					case MediaType.Video:
						pBox[i].Image = GetVideoIcon(info.Path, false);
						break;
					default:
						pBox[i].Image = GetPictureThumbnail(info.Path, false);
						break;
					}
				}
				catch(FileNotFoundException ex)
				{
					Utility.Log("Icon File Missing - " + ex.Message);
				}
				catch
				{
					Utility.Log("Exception Thrown at " + info.Path);
				}

			}
			// Blanks all four labels; the next focused box writes its own text.
			ClearText();
		}

		private void pBox0_LostFocus(object sender, System.EventArgs e)
		{
			pBox_LostFocus_Handler(sender, e, 0);
		}

		private void pBox1_LostFocus(object sender, System.EventArgs e)
		{
			pBox_LostFocus_Handler(sender, e, 1);
		}

		private void pBox2_LostFocus(object sender, System.EventArgs e)
		{
			pBox_LostFocus_Handler(sender, e, 2);
		}

		private void pBox3_LostFocus(object sender, System.EventArgs e)
		{
			pBox_LostFocus_Handler(sender, e, 3);
		}

		private void pBox4_LostFocus(object sender, System.EventArgs e)
		{
			pBox_LostFocus_Handler(sender, e, 4);
		}

		private void pBox5_LostFocus(object sender, System.EventArgs e)
		{
			pBox_LostFocus_Handler(sender, e, 5);
		}

		private void pBox6_LostFocus(object sender, System.EventArgs e)
		{
			pBox_LostFocus_Handler(sender, e, 6);
		}

		private void pBox7_LostFocus(object sender, System.EventArgs e)
		{
			pBox_LostFocus_Handler(sender, e, 7);
		}

		private void pBox8_LostFocus(object sender, System.EventArgs e)
		{
			pBox_LostFocus_Handler(sender, e, 8);
		}

		private void pBox9_LostFocus(object sender, System.EventArgs e)
		{
			pBox_LostFocus_Handler(sender, e, 9);
		}

		private void pBox10_LostFocus(object sender, System.EventArgs e)
		{
			pBox_LostFocus_Handler(sender, e, 10);
		}

		private void pBox11_LostFocus(object sender, System.EventArgs e)
		{
			pBox_LostFocus_Handler(sender, e, 11);
		}

		/// <summary>
		/// Shared key handler for grid cell index. Select toggles the mark of the focused item;
		/// arrows move within the page and turn pages at its edges; back and function keys act as
		/// on the command row.
		/// </summary>
		private void pBox_KeyDown_Handler(object sender, System.Windows.Forms.KeyEventArgs e, int index)
		{
			myHome.m_Sound.Play();
			switch(e.KeyCode)
			{
			case System.Windows.Forms.Keys.Select:
				int offsetAlbum;
				// The item comes from curAlbum while the mark is drawn in pBoxM[index]; both name
				// the focused cell as long as curAlbum follows focus.
				offsetAlbum = curPage * (numAlbumsRow * numRowsPage) + curAlbum;
				// Blank cells past the last item have no item and ignore Select; with 25 items,
				// cell 3 on page 2 gives 27, past 24.
				if(offsetAlbum > numAlbums - 1)	return ;
				if(pBoxM[index].Image != null)		pBoxM[index].Image.Dispose();
				if(isAlbumMediaManager)
				{
					AlbumInfo info = (AlbumInfo) colAlbumList[offsetAlbum];
					// An unmarked item is marked and appended to the selected list; a marked one
					// is unmarked and removed, so no item is listed twice.
					if(!info.IsSelected)
					{
						AssignIcon2Image(ref pBoxM[index], IconMark);
						info.IsSelected = true;
						colSelAlbumList.Add(info);
					}
					else
					{
						AssignIcon2Image(ref pBoxM[index], IconBlack);
						info.IsSelected = false;
						colSelAlbumList.Remove(info);
					}
				}
				else
				{
					MediaInfo info = (MediaInfo)colMediaList[offsetAlbum];
					if(!info.IsSelected)
					{
						AssignIcon2Image(ref pBoxM[index], IconMark);
						info.IsSelected = true;
						colSelMediaList.Add(info);
					}
					else
					{
						AssignIcon2Image(ref pBoxM[index], IconBlack);
						info.IsSelected = false;
						colSelMediaList.Remove(info);
					}
				}
				break;
			case System.Windows.Forms.Keys.Left:
				// At the first column of either row, Left turns to the previous page and focuses
				// its cell 0, doing nothing on page 0. The page reached is never the last, so it
				// holds 12 items.
				if(curAlbum == 0 || curAlbum == numAlbumsRow)
				{
					if(curPage > 0)
					{
						curPage--;
						if(curPage == numPages - 1)
							curNumAlbums = numAlbums - curPage * numAlbumsRow * numRowsPage;
						else
							curNumAlbums = numAlbumsRow * numRowsPage;
						curAlbum = 0;
						DrawAlbumsMediaManager(curPage);
						pBox[0].Focus();
					}
				}
				else
				{
					// Otherwise one cell left, clamped inside the page; cell 7 goes to 6.
					curAlbum -= 1;
					if(curAlbum < 0)	curAlbum = 0;
					if(curAlbum >= curNumAlbums)	curAlbum = curNumAlbums - 1;
					pBox[curAlbum].Focus();
				}
				break;
			case System.Windows.Forms.Keys.Right:
				// Right turns the page from cell 5 or from the page's last item; with 25 items,
				// cell 11 on page 1 moves to page 2, which holds 25 - 24 = 1 item. Cell 5 turns
				// the page instead of moving to cell 6.
				if(curAlbum == numAlbumsRow - 1 || curAlbum == curNumAlbums - 1)
				{
					if(curPage < (numPages - 1))
					{
						curPage++;
						if(curPage == numPages - 1)
							curNumAlbums = numAlbums - curPage * numAlbumsRow * numRowsPage;
						else
							curNumAlbums = numAlbumsRow * numRowsPage;
						curAlbum = 0;
						DrawAlbumsMediaManager(curPage);
						pBox[0].Focus();
					}
				}
				else
				{
					// Otherwise one cell right, clamped to the page's last item.
					curAlbum += 1;
					if(curAlbum >= curNumAlbums)
					{
						curAlbum = Math.Max(0, curNumAlbums - 1);
					}
					pBox[curAlbum].Focus();
				}
				break;
			case System.Windows.Forms.Keys.Up:
				// Up from the first row goes to Play All and resets curAlbum to 0; from the second
				// row it moves six cells up.
				if(curAlbum < numAlbumsRow)
				{
					curAlbum = 0;
					pBoxPlayAll.Focus();
				}
				else
				{
					curAlbum -= numAlbumsRow;
					pBox[curAlbum].Focus();
				}
				break;
			case System.Windows.Forms.Keys.Down:
				// Down works only from the first row: to the cell below when it holds an item,
				// else to the page's last item when the second row has any; with 8 items, cell 3
				// goes to 7. With six items or fewer the same cell is focused again.
				if(curAlbum < numAlbumsRow)
				{
					if(curNumAlbums > curAlbum + numAlbumsRow)
						curAlbum += numAlbumsRow;
					else if(curNumAlbums > numAlbumsRow)
						curAlbum = curNumAlbums - 1;
					pBox[curAlbum].Focus();
				}
				break;
			case System.Windows.Forms.Keys.Back:
			case System.Windows.Forms.Keys.Menu:
			case System.Windows.Forms.Keys.Escape:
			case System.Windows.Forms.Keys.F13:
				if(isAlbumMediaManager)
					GoBackToPlayMenu();
				else
					GoBackToAlbumMediaManager();
				break;
			case System.Windows.Forms.Keys.F11:
			case System.Windows.Forms.Keys.F15:
			case System.Windows.Forms.Keys.F16:
				AdjustVolume();
				break;
			case System.Windows.Forms.Keys.F23:
				ManagePower_F23();
				break;
			case System.Windows.Forms.Keys.F24:
				ManagePower_F24();
				break;
			}
		}

		private void pBox0_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			pBox_KeyDown_Handler(sender, e, 0);
		}

		private void pBox1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			pBox_KeyDown_Handler(sender, e, 1);
		}

		private void pBox2_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			pBox_KeyDown_Handler(sender, e, 2);
		}

		private void pBox3_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			pBox_KeyDown_Handler(sender, e, 3);
		}

		private void pBox4_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			pBox_KeyDown_Handler(sender, e, 4);
		}

		private void pBox5_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			pBox_KeyDown_Handler(sender, e, 5);
		}

		private void pBox6_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			pBox_KeyDown_Handler(sender, e, 6);
		}

		private void pBox7_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			pBox_KeyDown_Handler(sender, e, 7);
		}

		private void pBox8_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			pBox_KeyDown_Handler(sender, e, 8);
		}

		private void pBox9_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			pBox_KeyDown_Handler(sender, e, 9);
		}

		private void pBox10_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			pBox_KeyDown_Handler(sender, e, 10);
		}

		private void pBox11_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			pBox_KeyDown_Handler(sender, e, 11);
		}

		/// <summary>
		/// Layout follows the primary screen, not the form's own size.
		/// </summary>
		private void GetScreenSize()
		{
			ScreenWidth = Screen.PrimaryScreen.Bounds.Width;
			ScreenHeight = Screen.PrimaryScreen.Bounds.Height;
		}

		/// <summary>
		/// Re-runs the layout on every resize from the screen size; the redesign places each cell
		/// itself, so the arrays stay valid.
		/// </summary>
		private void MediaManager_Resize(object sender, System.EventArgs e)
		{
			GetScreenSize();
			RedesignMediaManagerForm(ScreenWidth, ScreenHeight, myHome.getStatus().getorentation_status());
		}

		/// <summary>
		/// Shows the volume dialog modally, disposes it, then gives focus back to this form.
		/// </summary>
		private void AdjustVolume()
		{
			Volume volForm;
			volForm = new Volume(myHome);
			volForm.ShowDialog();
			volForm.Close();
			volForm.Dispose();
			this.Focus();
		}

		// assign icon to the pictures
		private void AssignIcon2Image(ref OpenNETCF.Windows.Forms.PictureBox2 pbox, string icon)
		{
			// Loads icon from its file and sets it as the box image. The old image is not disposed
			// here, so callers dispose it first. If loading throws, the error is logged and the
			// box keeps whatever image it had.
			try
			{			
				pbox.Image = new Bitmap(icon);
			}
			catch (ObjectDisposedException objEx)
			{
				Utility.Log(objEx.Message + ": Object has been closed and disposed for icon - " + icon);
				return;
			}
			catch (ArgumentNullException argEx)
			{
				Utility.Log(argEx.Message + ": Null Argument for icon - " + icon);
				return;
			}   
			catch(FileNotFoundException ex)
			{
				Utility.Log(ex.Message + ": Icon File Missing for icon - " + icon);
				return;
			}
			catch
			{
				Utility.Log("Exception Thrown at " + icon);
			}

		}

		/// <summary>
		/// Hides this form without closing it, shows the home form, runs its power toggle and marks
		/// SignHome as the current frame.
		/// </summary>
		private void ManagePower_F23()
		{
			this.Hide();
			myHome.Show();
			myHome.SignHome_PowerOnOff();
			BaseForm.set_frame_currentstate("SignHome");
		}

		/// <summary>
		/// Runs the power toggle first, then closes this form before showing the home form.
		/// </summary>
		private void ManagePower_F24()
		{
			myHome.SignHome_PowerOnOff();
			this.Close();
			myHome.Show();
			BaseForm.set_frame_currentstate("SignHome");
		}



		#region Closing routines
		/// <summary>
		/// Runs on every Close, including those from the back keys, GoToMainMenu and the F24 power
		/// key.
		/// </summary>
		private void MediaManager_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(myParent != null)
			{
				//Inform Play module that MediaManager will be disposed
				myParent.SetMediaManager(null);
			}
		}

		#endregion

		private void MediaManager_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{

		}

        private void MediaManager_Closed(object sender, System.EventArgs e)
        {
        }
	}
}
