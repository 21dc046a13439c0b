/*
 * Declares the P/Invoke surface of two native password libraries. The structs are laid out in
 * sequence and are filled by the native functions through ref parameters, except the condition
 * struct, which is passed by value. There are five entry points, and each returns an int status.
 * Callers create a struct, pass it in, and read the fields back.
 */
using System;
using System.Runtime.InteropServices;

namespace Melvato.BzProduct.Functional.SecurityCheck.Paswd
{
    internal class UseSpSecPassword
    {
        /// <summary>
        /// A struct without StructLayout still marshals in sequence, and bSet uses the default
        /// 4-byte Win32 BOOL.
        /// </summary>
        public struct WindowsPasswordStatus
        {
            public bool bSet;
        }

        /// <summary>
        /// Passed by value, so the native side only reads these flags and cannot hand changes back.
        /// </summary>
        public struct ScreenSaverPasswordCondition
        {
            public bool collectGracePeriod;
            public bool collectStandbyPassword;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct ScreenSaverPasswordStatus
        {
            public UInt32 dwActive;
            public UInt32 dwIsSecure;
            public Int32 lnScreenTimeOut;
            /// <summary>
            /// ByValTStr embeds a fixed 260-character buffer inside the struct. The managed string
            /// ends at the first null within it.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szScrnsaveExe;
            public UInt32 dwGracePeriodTime;
            public UInt32 dwStandbyPassword;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct BiosPasswordStatus
        {
            public int nAdminPasswordStatus;
            public int nPowerOnPasswordStatus;
            public int nChassisTypeSize;
            /// <summary>
            /// ByValArray embeds exactly 10 ints inline, which is why callers treat
            /// nChassisTypeSize as a count into this fixed buffer.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public int[] nChassisTypeArray;
        }


        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct HddPasswordStatus
        {
            public int nAdminPasswordStatus;
            public int nChassisTypeSize;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public int[] nChassisTypeArray;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct HddPasswordStatusExNvme
        {
            public int nAdminPasswordStatus;
            public int nChassisTypeSize;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public int[] nChassisTypeArray;
            /// <summary>
            /// Sent as a pointer to a BSTR, not an inline buffer, so the chassis list has no fixed
            /// length.
            /// </summary>
            [MarshalAs(UnmanagedType.BStr)]
            public string pszNoteChassisTypes;
            /// <summary>
            /// Marshaled as a 4-byte Win32 BOOL.
            /// </summary>
            [MarshalAs(UnmanagedType.Bool)]
            public bool bNvmeTarget;
        }

        /// <summary>
        /// SetLastError = true lets Marshal.GetLastWin32Error read the native error code right
        /// after a call.
        /// </summary>
        [DllImport("SpSecPassword.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int GetWindowsPasswordStatus(
            ref WindowsPasswordStatus status
        );

        [DllImport("SpSecPassword.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int GetScreenSaverPasswordStatus(
            ScreenSaverPasswordCondition condition,
            ref ScreenSaverPasswordStatus status
        );

        [DllImport("SpSecPassword.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int GetBiosPasswordStatus(
            ref BiosPasswordStatus status
        );

        [DllImport("SpSecPassword.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int GetHardDiskPasswordStatus(
            ref HddPasswordStatus status
        );

        /// <summary>
        /// Lives in a separate DLL, so only the Windows 8.1-and-later path in
        /// HardDiskPasswordCollector needs it to load.
        /// </summary>
        [DllImport("SpSecPasswordExNvme.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int GetHardDiskPasswordStatusExNvme (
            ref HddPasswordStatusExNvme status
        );
    }
}
