using System.ComponentModel;
using System.Windows.Forms;

namespace FenvaNix {
	/// <summary>
	/// Designer half of SMILRegion, the control that shows one SMIL region's media
	/// </summary>
	public partial class SMILRegion : System.Windows.Forms.Panel {
		
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
		}
		#endregion
		
		public SMILRegion() {
			//Required for Windows.Forms Class Composition Designer support
			InitializeComponent();
		}
		
		public SMILRegion(System.ComponentModel.IContainer container) {
			container.Add(this);
			InitializeComponent();
		}
	}
}
