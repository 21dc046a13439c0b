using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace Melvato.Util
{
    /// <summary>
    /// Reads the memory status of the system: GlobalMemoryStatus(Ex) on Windows; where the platform
    /// has no kernel32 (Mono on Linux), /proc/meminfo.
    /// </summary>
    public static class MemoryInformation
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct MEMORYSTATUS
        {
            public uint dwLength;
            public uint dwMemoryLoad;
            public UIntPtr dwTotalPhys;
            public UIntPtr dwAvailPhys;
            public UIntPtr dwTotalPageFile;
            public UIntPtr dwAvailPageFile;
            public UIntPtr dwTotalVirtual;
            public UIntPtr dwAvailVirtual;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MEMORYSTATUSEX
        {
            public uint dwLength;
            public uint dwMemoryLoad;
            public ulong ullTotalPhys;
            public ulong ullAvailPhys;
            public ulong ullTotalPageFile;
            public ulong ullAvailPageFile;
            public ulong ullTotalVirtual;
            public ulong ullAvailVirtual;
            public ulong ullAvailExtendedVirtual;
        }

        [DllImport("kernel32.dll")]
        private static extern void GlobalMemoryStatus(ref MEMORYSTATUS lpBuffer);

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GlobalMemoryStatusEx(ref MEMORYSTATUSEX lpBuffer);

        private const string PROC_MEMINFO = "/proc/meminfo";

        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform != PlatformID.Unix && Environment.OSVersion.Platform != PlatformID.MacOSX; }
        }

        /// <summary>
        /// The current memory status (GlobalMemoryStatus).
        /// </summary>
        public static MemoryStatus CurrentMemoryStatus()
        {
            if (!IsWindows)
            {
                return ReadProcMeminfo();
            }
            MEMORYSTATUS ms = new MEMORYSTATUS();
            ms.dwLength = (uint)Marshal.SizeOf(typeof(MEMORYSTATUS));
            GlobalMemoryStatus(ref ms);
            return new MemoryStatus
            {
                TotalPhysical = ms.dwTotalPhys.ToUInt64(),
                AvailablePhysical = ms.dwAvailPhys.ToUInt64(),
            };
        }

        /// <summary>
        /// The current memory status (GlobalMemoryStatusEx, right above 4 GB).
        /// </summary>
        public static MemoryStatus CurrentMemoryStatusEx()
        {
            if (!IsWindows)
            {
                return ReadProcMeminfo();
            }
            MEMORYSTATUSEX ms = new MEMORYSTATUSEX();
            ms.dwLength = (uint)Marshal.SizeOf(typeof(MEMORYSTATUSEX));
            if (!GlobalMemoryStatusEx(ref ms))
            {
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            }
            return new MemoryStatus
            {
                TotalPhysical = ms.ullTotalPhys,
                AvailablePhysical = ms.ullAvailPhys,
            };
        }

        /// <summary>
        /// Builds the status from /proc/meminfo (values in kB).
        /// </summary>
        private static MemoryStatus ReadProcMeminfo()
        {
            ulong total = 0, available = 0, free = 0;
            bool hasAvailable = false;
            foreach (string line in File.ReadAllLines(PROC_MEMINFO))
            {
                string[] parts = line.Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 2)
                {
                    continue;
                }
                ulong bytes = ulong.Parse(parts[1], CultureInfo.InvariantCulture) * 1024UL;
                switch (parts[0])
                {
                    case "MemTotal": total = bytes; break;
                    case "MemFree": free = bytes; break;
                    case "MemAvailable": available = bytes; hasAvailable = true; break;
                }
            }
            if (!hasAvailable)
            {
                available = free;
            }
            return new MemoryStatus
            {
                TotalPhysical = total,
                AvailablePhysical = available,
            };
        }
    }
}
