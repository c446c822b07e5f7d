/*
 * Stand-in: OpenNETCF.Net.AdapterException, thrown when the adapter cannot be read (here: a line
 * of the networks file that the radio stand-in cannot read).
 */
using System;

namespace OpenNETCF.Net
{
    public class AdapterException : Exception
    {
        public AdapterException(string message) : base(message)
        {
        }
    }
}
