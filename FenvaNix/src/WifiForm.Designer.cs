namespace FenvaNix
{
    public partial class WifiForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lstRouter = new System.Windows.Forms.ListBox();
            this.timer1 = new System.Windows.Forms.Timer();
            this.lblApListStatus = new System.Windows.Forms.Label();
            this.lbl_con_stat = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lbl_internet = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblWifiConnected = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.lblWifiDhcp = new System.Windows.Forms.Label();
            this.lblWifiGateway = new System.Windows.Forms.Label();
            this.lblWifiMac = new System.Windows.Forms.Label();
            this.lblWifiSubnet = new System.Windows.Forms.Label();
            this.lblWifiIp = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.m_SlideShowLaunchTimer = new System.Windows.Forms.Timer();
            this.listViewAP = new System.Windows.Forms.ListView();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
           // 
            // lstRouter
            // 
            this.lstRouter.BackColor = System.Drawing.SystemColors.Control;
            this.lstRouter.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.lstRouter.Location = new System.Drawing.Point(609, 72);
            this.lstRouter.Name = "lstRouter";
            this.lstRouter.Size = new System.Drawing.Size(286, 380);
            this.lstRouter.TabIndex = 42;
            this.lstRouter.Visible = false;
            this.lstRouter.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstRouter_KeyDown);
            // 
            // timer1
            // 
            this.timer1.Interval = 2000;
            this.timer1.Tick += new System.EventHandler(this.timer1_tick);
            // 
            // lblApListStatus
            // 
            this.lblApListStatus.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lblApListStatus.ForeColor = System.Drawing.Color.White;
            this.lblApListStatus.Location = new System.Drawing.Point(14, 72);
            this.lblApListStatus.Name = "lblApListStatus";
            this.lblApListStatus.Size = new System.Drawing.Size(280, 26);
            this.lblApListStatus.Text = "Wireless Networks";
            // 
            // lbl_con_stat
            // 
            this.lbl_con_stat.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lbl_con_stat.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lbl_con_stat.Location = new System.Drawing.Point(300, 22);
            this.lbl_con_stat.Name = "lbl_con_stat";
            this.lbl_con_stat.Size = new System.Drawing.Size(294, 60);
            this.lbl_con_stat.Visible = false;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lbl_internet);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.lblWifiConnected);
            this.panel2.Controls.Add(this.label15);
            this.panel2.Controls.Add(this.lblWifiDhcp);
            this.panel2.Controls.Add(this.lblWifiGateway);
            this.panel2.Controls.Add(this.lblWifiMac);
            this.panel2.Controls.Add(this.lblWifiSubnet);
            this.panel2.Controls.Add(this.lblWifiIp);
            this.panel2.Controls.Add(this.label7);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.label6);
            // The device draws a panel in its own colour; desktop Windows Forms (Mono) would take
            // the form's black, under the panel's black labels.
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.panel2.Location = new System.Drawing.Point(300, 104);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(337, 305);
            // 
            // lbl_internet
            // 
            this.lbl_internet.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.lbl_internet.ForeColor = System.Drawing.Color.Black;
            this.lbl_internet.Location = new System.Drawing.Point(139, 257);
            this.lbl_internet.Name = "lbl_internet";
            this.lbl_internet.Size = new System.Drawing.Size(120, 35);
            this.lbl_internet.Text = "Not Connected";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(3, 257);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(130, 35);
            this.label1.Text = "Internet";
            // 
            // lblWifiConnected
            // 
            this.lblWifiConnected.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.lblWifiConnected.ForeColor = System.Drawing.Color.Black;
            this.lblWifiConnected.Location = new System.Drawing.Point(139, 82);
            this.lblWifiConnected.Name = "lblWifiConnected";
            this.lblWifiConnected.Size = new System.Drawing.Size(120, 35);
            // 
            // label15
            // 
            this.label15.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.label15.ForeColor = System.Drawing.Color.Black;
            this.label15.Location = new System.Drawing.Point(3, 82);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(130, 35);
            this.label15.Text = "Connected to:";
            // 
            // lblWifiDhcp
            // 
            this.lblWifiDhcp.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.lblWifiDhcp.ForeColor = System.Drawing.Color.Black;
            this.lblWifiDhcp.Location = new System.Drawing.Point(139, 222);
            this.lblWifiDhcp.Name = "lblWifiDhcp";
            this.lblWifiDhcp.Size = new System.Drawing.Size(120, 35);
            this.lblWifiDhcp.Text = "Yes";
            // 
            // lblWifiGateway
            // 
            this.lblWifiGateway.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.lblWifiGateway.ForeColor = System.Drawing.Color.Black;
            this.lblWifiGateway.Location = new System.Drawing.Point(139, 187);
            this.lblWifiGateway.Name = "lblWifiGateway";
            this.lblWifiGateway.Size = new System.Drawing.Size(120, 35);
            this.lblWifiGateway.Text = "0.0.0.0";
            // 
            // lblWifiMac
            // 
            this.lblWifiMac.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.lblWifiMac.ForeColor = System.Drawing.Color.Black;
            this.lblWifiMac.Location = new System.Drawing.Point(139, 152);
            this.lblWifiMac.Name = "lblWifiMac";
            this.lblWifiMac.Size = new System.Drawing.Size(195, 35);
            this.lblWifiMac.Text = "00:00:00:00";
            // 
            // lblWifiSubnet
            // 
            this.lblWifiSubnet.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.lblWifiSubnet.ForeColor = System.Drawing.Color.Black;
            this.lblWifiSubnet.Location = new System.Drawing.Point(139, 117);
            this.lblWifiSubnet.Name = "lblWifiSubnet";
            this.lblWifiSubnet.Size = new System.Drawing.Size(120, 35);
            this.lblWifiSubnet.Text = "0.0.0.0";
            // 
            // lblWifiIp
            // 
            this.lblWifiIp.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.lblWifiIp.ForeColor = System.Drawing.Color.Black;
            this.lblWifiIp.Location = new System.Drawing.Point(139, 47);
            this.lblWifiIp.Name = "lblWifiIp";
            this.lblWifiIp.Size = new System.Drawing.Size(120, 35);
            this.lblWifiIp.Text = "0.0.0.0";
            // 
            // label7
            // 
            this.label7.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Location = new System.Drawing.Point(3, 12);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(130, 35);
            this.label7.Text = "Wireless:";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(3, 222);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(130, 35);
            this.label2.Text = "DHCP Enabled:";
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(3, 187);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(130, 35);
            this.label3.Text = "Gateway:";
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Location = new System.Drawing.Point(3, 152);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(130, 35);
            this.label4.Text = "MAC Address:";
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Location = new System.Drawing.Point(3, 117);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(130, 35);
            this.label5.Text = "Subnet mask:";
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Location = new System.Drawing.Point(3, 47);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(130, 35);
            this.label6.Text = "IP Address:";
            // 
            // m_SlideShowLaunchTimer
            // 
            this.m_SlideShowLaunchTimer.Enabled = true;
            this.m_SlideShowLaunchTimer.Interval = 60000;
            this.m_SlideShowLaunchTimer.Tick += new System.EventHandler(this.SlideShowLaunchTimer_Tick);
            // 
            // listViewAP
            // 
            this.listViewAP.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.listViewAP.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewAP.Location = new System.Drawing.Point(0, 102);
            this.listViewAP.Name = "listViewAP";
            this.listViewAP.Size = new System.Drawing.Size(304, 307);
            this.listViewAP.TabIndex = 43;
            this.listViewAP.View = System.Windows.Forms.View.List;
            this.listViewAP.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewAP_KeyDown);
            // 
            // WifiForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.ControlBox = false;
            this.Controls.Add(this.listViewAP);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.lbl_con_stat);
            this.Controls.Add(this.lblApListStatus);
            this.Controls.Add(this.lstRouter);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            // The device puts a form at (0, 0); desktop Windows Forms (Mono) would offset it.
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Name = "WifiForm";
            this.Text = "WifiForm1";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.WifiForm1_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.WifiForm1_Paint);
            this.LostFocus += new System.EventHandler(this.WifiForm1_LostFocus);
            this.GotFocus += new System.EventHandler(this.WifiForm1_GotFocus);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.WifiForm1_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WifiForm1_KeyDown);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label lblApListStatus;
        private System.Windows.Forms.Panel panel2;
        public System.Windows.Forms.Label lblWifiConnected;
        public System.Windows.Forms.Label label15;
        public System.Windows.Forms.Label lblWifiDhcp;
        public System.Windows.Forms.Label lblWifiGateway;
        public System.Windows.Forms.Label lblWifiMac;
        public System.Windows.Forms.Label lblWifiSubnet;
        public System.Windows.Forms.Label lblWifiIp;
        public System.Windows.Forms.Label label7;
        public System.Windows.Forms.Label label2;
        public System.Windows.Forms.Label label3;
        public System.Windows.Forms.Label label4;
        public System.Windows.Forms.Label label5;
        public System.Windows.Forms.Label label6;
        public System.Windows.Forms.Label label1;
        public System.Windows.Forms.Label lbl_internet;
        public System.Windows.Forms.ListBox lstRouter;
        public System.Windows.Forms.Label lbl_con_stat;
        private System.Windows.Forms.Timer m_SlideShowLaunchTimer;
        private System.Windows.Forms.ListView listViewAP;

    }
}
