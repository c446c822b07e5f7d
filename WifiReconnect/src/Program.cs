/*
 * Starts the message loop on Form1, which configures the network from its timer and then closes
 * itself, ending the program.
 */
using System;
using System.Windows.Forms;

namespace WifiReconnect
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            Application.Run(new Form1());
        }
    }
}
