using System;
using System.Reflection;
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
			// Mono's X11 keyboard has no virtual key for F17-F24, so the remote's power keys F23/F24
			// would arrive as Keys.None: they are added before the first window opens the display.
			Type x11Keyboard = typeof(Form).Assembly.GetType("System.Windows.Forms.X11Keyboard");
			if (x11Keyboard != null)
			{
				int[] vkeys = (int[])x11Keyboard.GetField("nonchar_key_vkey", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
				for (int i = 0; i < 8; i++)
					vkeys[0xCE + i] = (int)Keys.F17 + i;
			}
			// SignHome is built first, so Windows Forms starts on this thread before the splash
			// thread uses it; the splash then covers SignHome's Load.
			SignHome home = new SignHome(3);
			WaitForm.ShowSplashScreen();
			Application.Run(home);
		}
	}
}
