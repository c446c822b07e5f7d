namespace FenvaNix
{
    partial class Keyboard
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private OpenNETCF.Windows.Forms.TextBox2 textBoxKey;
        private System.Windows.Forms.Label labelTitle;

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
            this.panel1 = new System.Windows.Forms.Panel();
            this.textBoxKey = new OpenNETCF.Windows.Forms.TextBox2();
            this.labelTitle = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Location = new System.Drawing.Point(3, 65);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(595, 228);
            this.panel1.GotFocus += new System.EventHandler(this.panel1_GotFocus);
            // 
            // textBoxKey
            // 
            this.textBoxKey.CharacterCasing = OpenNETCF.Windows.Forms.CharacterCasing.Normal;
            this.textBoxKey.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.textBoxKey.Location = new System.Drawing.Point(3, 32);
            this.textBoxKey.Name = "textBoxKey";
            this.textBoxKey.Size = new System.Drawing.Size(590, 26);
            this.textBoxKey.TabIndex = 1;
            // 
            // labelTitle
            // 
            this.labelTitle.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
            this.labelTitle.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.labelTitle.Location = new System.Drawing.Point(4, 0);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(417, 29);
            this.labelTitle.Text = "Enter security key for: ";
            // 
            // Keyboard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(598, 300);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.textBoxKey);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Keyboard";
            this.Text = "Keyboard";
            this.Load += new System.EventHandler(this.KeyboardTemp_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.KeyboardTemp_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyboardTemp_KeyDown);
            this.ResumeLayout(false);
        }
    }
}
