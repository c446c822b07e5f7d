/*
 * Starts the message loop on the monitor's form, which keeps FenvaNix running until it is closed.
 */
using System;
using System.Windows.Forms;

namespace ValdeVelMonitor
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            Application.Run(new ValdeVelMonitor());
        }
    }
}
