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
			// The splash screen is shown before SignHome is built, so it covers the startup time.
			WaitForm.ShowSplashScreen();
			Application.Run(new SignHome(3));
		}
	}
}
