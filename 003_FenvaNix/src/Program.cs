using System;
using System.Windows.Forms;

namespace FenvaNix
{
	/// <summary>
	/// Application entry point.
	/// </summary>
	static class Program
	{
		/// <summary>
		/// MTAThread is the threading model the Compact Framework supports for the entry point.
		/// </summary>
		[MTAThread]
		static void Main()
		{
			// SignHome is built first, so Windows Forms starts on this thread before the splash
			// thread uses it; the splash then covers SignHome's Load.
			SignHome home = new SignHome(3);
			WaitForm.ShowSplashScreen();
			Application.Run(home);
		}
	}
}
