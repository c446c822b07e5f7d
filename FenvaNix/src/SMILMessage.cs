/*
 * Shows a borderless, topmost, maximized black form with a fixed header label and a status label,
 * sized to the screen size read from the SignHome passed in. The constructor runs the designer
 * setup, then replaces its size and label positions.
 */
using System.Drawing;
using System.Windows.Forms;
using FenvaNix;

namespace FenvaNix
{
	public class SMILMessage : System.Windows.Forms.Form
	{
	
		System.ComponentModel.IContainer components;
		public System.Windows.Forms.Label DownStat;
		public System.Windows.Forms.Label Header;

		public SMILMessage(SignHome Myparent)
		{
			
			// This must run first, because it creates the labels that the lines below size and
			// place.
			InitializeComponent();
			
			// Sized to the parent's screen, replacing the designer size.
			this.Width = Myparent.m_ScreenWidth;
			this.Height = Myparent.m_ScreenHeight;
			
			// Labels start at the screen centre, with the status line placed just under the
			// header.
			Header.Location = new System.Drawing.Point(Myparent.m_ScreenWidth/2,Myparent.m_ScreenHeight/2);
			DownStat.Location = new System.Drawing.Point(Myparent.m_ScreenWidth/2,Myparent.m_ScreenHeight/2+Header.Height);
			DownStat.Enabled = true;

			this.Refresh();
			this.Invalidate();
	
		}

		private void SMILMessage_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.DownStat = new System.Windows.Forms.Label();
			this.Header = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// DownStat
			// 
			this.DownStat.BackColor = System.Drawing.Color.Black;
			this.DownStat.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.DownStat.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.DownStat.Location = new System.Drawing.Point(317, 357);
			this.DownStat.Name = "DownStat";
			this.DownStat.Size = new System.Drawing.Size(321, 42);
			this.DownStat.Text = "label1";
			// 
			// Header
			// 
			this.Header.BackColor = System.Drawing.Color.Black;
			this.Header.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.Header.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.Header.Location = new System.Drawing.Point(127, 126);
			this.Header.Name = "Header";
			this.Header.Size = new System.Drawing.Size(326, 25);
			this.Header.Text = "Downloading Content For all Regions,Please Wait ...";
			// 
			// SMILMessage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(638, 455);
			this.Controls.Add(this.Header);
			this.Controls.Add(this.DownStat);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.MinimizeBox = false;
			this.Name = "SMILMessage";
			this.Text = "SMILMessage";
			this.TopMost = true;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SMILMessage_KeyDown);
			this.ResumeLayout(false);		
		}

	}
}
