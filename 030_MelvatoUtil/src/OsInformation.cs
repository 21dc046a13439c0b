using System;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace Melvato.Util
{
    /// <summary>
    /// Information on the running OS, computer and users. Values come from the Windows API and WMI;
    /// where the platform has neither (Mono on Linux) the platform's own values are taken and WMI
    /// answers are left empty.
    /// </summary>
    public static class OsInformation
    {
        #region Types

        /// <summary>
        /// Version and kind of the OS (the fields of OSVERSIONINFOEX).
        /// </summary>
        public class Classification
        {
            public int MajorVersion { get; set; }
            public int MinorVersion { get; set; }
            public int BuildNo { get; set; }
            public int ServicePackMajorVersion { get; set; }
            public int ServicePackMinorVersion { get; set; }
            /// <summary>Suite mask (VER_SUITE_*).</summary>
            public int SuiteMask { get; set; }
            /// <summary>
            /// Edition bits of the suite mask: VER_SUITE_SINGLEUSERTS (256, client Windows) and
            /// VER_SUITE_PERSONAL (512, Home editions); 0 when unknown.
            /// </summary>
            public int SuitePersonal { get; set; }
            /// <summary>Product type (VER_NT_WORKSTATION 1, DOMAIN_CONTROLLER 2, SERVER 3); 0 when unknown.</summary>
            public int ProductType { get; set; }
            /// <summary>Server OS (product type other than workstation).</summary>
            public bool IsServer { get { return ProductType != 0 && ProductType != VER_NT_WORKSTATION; } }
            public bool Is64bit { get; set; }
            public bool IsWow64 { get; set; }
            /// <summary>32 or 64.</summary>
            public int CpuBit { get { return Is64bit ? 64 : 32; } }

            /// <summary>Writes the values to the log.</summary>
            public void Describe()
            {
                NcUtilLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "OsClassification: {0}", this.ToString());
            }

            public override string ToString()
            {
                return string.Format("{0}.{1}.{2} Suite={3:X4}({4}) SP{5}.{6} ProductType={7} {8}bit{9}", MajorVersion, MinorVersion, BuildNo,
                    SuiteMask, SuitePersonal, ServicePackMajorVersion, ServicePackMinorVersion, ProductType, CpuBit, IsWow64 ? " WOW64" : "");
            }
        }

        /// <summary>
        /// Role of the computer in a domain (Win32_ComputerSystem.DomainRole).
        /// </summary>
        public enum DomainRule
        {
            StandaloneWorkstation = 0,
            DomainComputer = 1,
            StandaloneServer = 2,
            MemberServer = 3,
            BackupDomainController = 4,
            PrimaryDomainController = 5,
            Unknown = -1,
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct OSVERSIONINFOEX
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public ushort wServicePackMajor;
            public ushort wServicePackMinor;
            public ushort wSuiteMask;
            public byte wProductType;
            public byte wReserved;
        }

        #endregion

        private const int VER_SUITE_SINGLEUSERTS = 0x0100;
        private const int VER_SUITE_PERSONAL = 0x0200;
        private const int VER_NT_WORKSTATION = 1;

        [DllImport("ntdll.dll", CharSet = CharSet.Unicode)]
        private static extern int RtlGetVersion(ref OSVERSIONINFOEX versionInfo);

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool IsWow64Process(IntPtr hProcess, [MarshalAs(UnmanagedType.Bool)] out bool wow64Process);

        private static readonly object lockObj = new object();
        private static OsClassification classification = null;
        private static ManagementClass mcComputerSystem = null;
        private static ManagementClass mcOperatingSystem = null;

        /// <summary>True on Windows; false where Mono runs on another OS.</summary>
        private static bool IsWindowsPlatform
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        #region OS version

        /// <summary>
        /// Version, service pack, suite and bitness of the OS (read once).
        /// </summary>
        public static OsClassification GetOsClassification()
        {
            lock (lockObj)
            {
                if (classification != null)
                {
                    return classification;
                }
                OsClassification oc = new OsClassification();
                Version v = Environment.OSVersion.Version;
                oc.MajorVersion = v.Major;
                oc.MinorVersion = v.Minor;
                oc.BuildNo = v.Build;
                oc.ProductType = VER_NT_WORKSTATION;
                if (IsWindowsPlatform)
                {
                    try
                    {
                        OSVERSIONINFOEX vi = new OSVERSIONINFOEX();
                        vi.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));
                        if (RtlGetVersion(ref vi) == 0)
                        {
                            oc.MajorVersion = vi.dwMajorVersion;
                            oc.MinorVersion = vi.dwMinorVersion;
                            oc.BuildNo = vi.dwBuildNumber;
                            oc.ServicePackMajorVersion = vi.wServicePackMajor;
                            oc.ServicePackMinorVersion = vi.wServicePackMinor;
                            oc.SuiteMask = vi.wSuiteMask;
                            oc.SuitePersonal = vi.wSuiteMask & (VER_SUITE_SINGLEUSERTS | VER_SUITE_PERSONAL);
                            oc.ProductType = vi.wProductType;
                        }
                    }
                    catch (Exception e)
                    {
                        NcUtilLogger.Warning(System.Reflection.MethodBase.GetCurrentMethod(), "OsInformation.GetOsClassification - RtlGetVersion: {0}", e.Message);
                    }
                }
                oc.Is64bit = Environment.Is64BitOperatingSystem;
                oc.IsWow64 = Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess;
                classification = oc;
                return classification;
            }
        }

        /// <summary>OS version as "major.minor.build".</summary>
        public static string GetOSVersion()
        {
            OsClassification oc = GetOsClassification();
            return string.Format("{0}.{1}.{2}", oc.MajorVersion, oc.MinorVersion, oc.BuildNo);
        }

        /// <summary>OS name (Win32_OperatingSystem.Caption, else the platform's version string).</summary>
        public static string GetOSName()
        {
            string caption = GetWmiValue(ref mcOperatingSystem, "Win32_OperatingSystem", "Caption");
            return string.IsNullOrEmpty(caption) ? Environment.OSVersion.VersionString : caption.Trim();
        }

        public static bool Is64BitOS()
        {
            return Environment.Is64BitOperatingSystem;
        }

        /// <summary>True for a 32-bit process on a 64-bit OS.</summary>
        public static bool IsWow64()
        {
            if (IsWindowsPlatform)
            {
                try
                {
                    bool wow64;
                    if (IsWow64Process(System.Diagnostics.Process.GetCurrentProcess().Handle, out wow64))
                    {
                        return wow64;
                    }
                }
                catch (Exception)
                {
                }
            }
            return Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess;
        }

        private static bool VersionAtLeast(int major, int minor)
        {
            OsClassification oc = GetOsClassification();
            return oc.MajorVersion > major || (oc.MajorVersion == major && oc.MinorVersion >= minor);
        }

        private static bool VersionIs(int major, int minor)
        {
            OsClassification oc = GetOsClassification();
            return oc.MajorVersion == major && oc.MinorVersion == minor;
        }

        /// <summary>Windows 2000 / XP / Server 2003 (kernel 5.x).</summary>
        public static bool IsNT5Kernel()
        {
            return GetOsClassification().MajorVersion == 5;
        }

        /// <summary>Windows Vista / Server 2008 or later (kernel 6.x and up).</summary>
        public static bool IsLonghornKernel()
        {
            return GetOsClassification().MajorVersion >= 6;
        }

        public static bool IsWindowsXP()
        {
            return VersionIs(5, 1) || (VersionIs(5, 2) && !GetOsClassification().IsServer);
        }

        public static bool IsWindowsServer2003()
        {
            return VersionIs(5, 2) && GetOsClassification().IsServer;
        }

        /// <summary>Windows Server 2003 R2 (version 5.2 server with SM_SERVERR2).</summary>
        public static bool IsWindowsServer2003R2()
        {
            return IsWindowsServer2003() && SystemMetricServerR2();
        }

        public static bool IsWindowsVista()
        {
            return VersionIs(6, 0) && !GetOsClassification().IsServer;
        }

        public static bool IsWindowsServer()
        {
            return GetOsClassification().IsServer;
        }

        public static bool IsWindows8orWindowsServer2012orLater()
        {
            return VersionAtLeast(6, 2);
        }

        public static bool IsWin8AndLater()
        {
            return IsWindows8orWindowsServer2012orLater();
        }

        public static bool IsWindows81orWindowsServer2012R2orLater()
        {
            return VersionAtLeast(6, 3);
        }

        public static bool IsWindows10orLater()
        {
            return VersionAtLeast(10, 0);
        }

        /// <summary>Windows 11: version 10.0 with build 22000 or later.</summary>
        public static bool IsWindows11()
        {
            OsClassification oc = GetOsClassification();
            return oc.MajorVersion == 10 && oc.BuildNo >= 22000 && !oc.IsServer;
        }

        [DllImport("user32.dll")]
        private static extern int GetSystemMetrics(int nIndex);

        private static bool SystemMetricServerR2()
        {
            try
            {
                return GetSystemMetrics(89) != 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region Paths, computer

        /// <summary>The Windows folder (%windir%).</summary>
        public static string GetWindowsPath()
        {
            string windir = Environment.GetEnvironmentVariable("windir");
            if (!string.IsNullOrEmpty(windir))
            {
                return windir;
            }
            string system = Environment.GetFolderPath(Environment.SpecialFolder.System);
            return string.IsNullOrEmpty(system) ? system : System.IO.Path.GetDirectoryName(system);
        }

        public static string GetComputerName()
        {
            return Environment.MachineName;
        }

        /// <summary>Host name with its DNS domain.</summary>
        public static string GetComputerFQDN()
        {
            string host = Dns.GetHostName();
            try
            {
                string domain = IPGlobalProperties.GetIPGlobalProperties().DomainName;
                // "(none)" is how Linux reports that no domain is set.
                if (!string.IsNullOrEmpty(domain) && domain != "(none)" && !host.EndsWith("." + domain, StringComparison.OrdinalIgnoreCase))
                {
                    return host + "." + domain;
                }
            }
            catch (Exception)
            {
            }
            return host;
        }

        /// <summary>Domain (or workgroup) of the computer.</summary>
        public static string GetDomainName()
        {
            string domain = GetWmiValue(ref mcComputerSystem, "Win32_ComputerSystem", "Domain");
            return string.IsNullOrEmpty(domain) ? Environment.UserDomainName : domain;
        }

        /// <summary>Role of the computer in a domain; Unknown when it cannot be read.</summary>
        public static DomainRule GetComputerRole()
        {
            string role = GetWmiValue(ref mcComputerSystem, "Win32_ComputerSystem", "DomainRole");
            int value;
            if (int.TryParse(role, out value) && Enum.IsDefined(typeof(DomainRule), value))
            {
                return (DomainRule)value;
            }
            return DomainRule.Unknown;
        }

        /// <summary>True when the host name or address names this computer.</summary>
        public static bool IsOneself(string host)
        {
            if (string.IsNullOrEmpty(host))
            {
                return false;
            }
            if (host.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase)
                || host.Equals("localhost", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            try
            {
                IPAddress[] local = Dns.GetHostAddresses(Dns.GetHostName());
                foreach (IPAddress addr in Dns.GetHostAddresses(host))
                {
                    if (IPAddress.IsLoopback(addr))
                    {
                        return true;
                    }
                    foreach (IPAddress l in local)
                    {
                        if (addr.Equals(l))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>True for a dotted IPv4 address text (four numbers 0-255).</summary>
        public static bool ValidStringAsIPAddress(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            string[] parts = text.Split('.');
            if (parts.Length != 4)
            {
                return false;
            }
            foreach (string part in parts)
            {
                int n;
                if (part.Length == 0 || part.Length > 3 || !int.TryParse(part, System.Globalization.NumberStyles.None, null, out n) || n > 255)
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region Users

        /// <summary>True when the process runs with administrator rights (root where there is no Windows).</summary>
        public static bool IsAdminProcess()
        {
            try
            {
                if (!IsWindowsPlatform)
                {
                    return string.Equals(Environment.UserName, "root", StringComparison.Ordinal);
                }
                using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
                {
                    return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The user logged on at the console as "DOMAIN\user" (Win32_ComputerSystem.UserName), or null when
        /// nobody is. Where there is no WMI, the user running this process.
        /// </summary>
        public static string GetActiveUserName()
        {
            if (!IsWindowsPlatform)
            {
                return string.Format(@"{0}\{1}", Environment.UserDomainName, Environment.UserName);
            }
            string user = GetWmiValue(ref mcComputerSystem, "Win32_ComputerSystem", "UserName");
            return string.IsNullOrEmpty(user) ? null : user;
        }

        /// <summary>The user name of GetActiveUserName without the domain.</summary>
        public static string GetActiveUserName2()
        {
            string user = GetActiveUserName();
            if (string.IsNullOrEmpty(user))
            {
                return user;
            }
            int pos = user.LastIndexOf('\\');
            return (pos < 0) ? user : user.Substring(pos + 1);
        }

        /// <summary>The logged-on user ("DOMAIN\user"), or null when nobody is logged on.</summary>
        public static string GetLogonUserName()
        {
            return GetActiveUserName();
        }

        #endregion

        #region WMI

        private static string GetWmiValue(ref ManagementClass mc, string className, string propertyName)
        {
            if (!IsWindowsPlatform)
            {
                return null;
            }
            try
            {
                lock (lockObj)
                {
                    if (mc == null)
                    {
                        mc = new ManagementClass(className);
                    }
                    using (ManagementObjectCollection moc = mc.GetInstances())
                    {
                        foreach (ManagementObject mo in moc)
                        {
                            using (mo)
                            {
                                object value = mo[propertyName];
                                return value == null ? null : value.ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                NcUtilLogger.Warning(System.Reflection.MethodBase.GetCurrentMethod(), "OsInformation: {0}.{1}: {2}", className, propertyName, e.Message);
            }
            return null;
        }

        /// <summary>Frees the WMI classes kept for the queries.</summary>
        public static void DisposeManagementClass()
        {
            lock (lockObj)
            {
                if (mcComputerSystem != null)
                {
                    mcComputerSystem.Dispose();
                    mcComputerSystem = null;
                }
                if (mcOperatingSystem != null)
                {
                    mcOperatingSystem.Dispose();
                    mcOperatingSystem = null;
                }
            }
        }

        #endregion
    }
}
