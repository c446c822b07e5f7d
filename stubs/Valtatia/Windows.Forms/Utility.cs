// Stand-in for Valtatia.Windows.Forms.Utility.Log: writes a time-stamped line to the standard
// error stream.
using System;

namespace Valtatia.Windows.Forms
{
    public sealed class Utility
    {
        private Utility() { }

        public static void Log(string message)
        {
            Console.Error.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message);
        }
    }
}
