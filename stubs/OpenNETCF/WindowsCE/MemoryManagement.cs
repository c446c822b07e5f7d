// Stand-in for OpenNETCF.WindowsCE.MemoryManagement: the device's memory figures, read here
// from /proc/meminfo; the storage/program split of CE's RAM is kept for the process.
using System;
using System.IO;

namespace OpenNETCF.WindowsCE
{
    public sealed class MemoryManagement
    {
        // CE gives part of its RAM to the object store; it starts at half of it.
        private static int s_storageKB = (int)Math.Min(int.MaxValue, ReadMeminfo("MemTotal") / 2);

        private MemoryManagement() { }

        /// <summary>Free physical memory in bytes.</summary>
        public static int AvailablePhysicalMemory
        {
            get { return ToBytes(ReadMeminfo("MemAvailable")); }
        }

        /// <summary>Memory a program can still commit, in bytes: free RAM and free swap.</summary>
        public static int AvailableVirtualMemory
        {
            get { return ToBytes(ReadMeminfo("MemAvailable") + ReadMeminfo("SwapFree")); }
        }

        /// <summary>The RAM given to the object store, in KB.</summary>
        public static int SystemStorageMemory
        {
            get { return s_storageKB; }
            set { s_storageKB = value; }
        }

        private static int ToBytes(long kb)
        {
            return (int)Math.Min(int.MaxValue, kb * 1024);
        }

        /// <summary>The value in kB of one line of /proc/meminfo, such as "MemAvailable:  123 kB".</summary>
        private static long ReadMeminfo(string key)
        {
            foreach (string line in File.ReadAllLines("/proc/meminfo"))
            {
                if (line.StartsWith(key + ":"))
                {
                    string[] parts = line.Substring(key.Length + 1).Trim().Split(' ');
                    return long.Parse(parts[0]);
                }
            }
            return 0;
        }
    }
}
