/*
 * Reports whether proxy auto-detection is enabled by asking WinInet for the per-connection flags
 * through InternetQueryOption. GetAutoSettingFlag builds an InternetPerConnOptionList that points
 * at a single InternetConnectionOption in CoTaskMem memory. WinInet fills that option in place,
 * and the method reads it back and tests the auto-detect bit. The structs mirror the native
 * per-connection option list and option layouts, so their field order must not change.
 */
using Melvato.Util;
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Melvato.Common;
using System.Runtime.InteropServices.ComTypes;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Newtonsoft.Json;

namespace Melvato.BzProduct.Functional.SecurityCheck.AppSetting
{
    /// <summary>
    /// The MS WinInet.dll state property collection operation, the API was asked
    /// to refer
    /// https://msdn.microsoft.com/ja-jp/library/windows/desktop/aa385328(v=vs.85).aspx
    /// </summary>

    class InternetSettingsReader
    {
        private const int INTERNET_PER_CONN_FLAGS = 1;
        /// <summary>
        /// Windows 7 and later are queried with this option instead of INTERNET_PER_CONN_FLAGS;
        /// both return a bit mask that is tested against PROXY_TYPE_AUTO_DETECT.
        /// </summary>
        private const int INTERNET_PER_CONN_FLAGS_UI = 10;
        private const int PROXY_TYPE_AUTO_DETECT = 8;

        // http://source.winehq.org/git/wine.git/blob/HEAD:/include/wininet.h#l2948          
        private const int INTERNET_OPTION_PER_CONNECTION_OPTION = 75;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct InternetConnectionOption
        {
            public UInt32 dwOption;
            public InternetConnectionOptionValue m_Value;

            /// <summary>
            /// The three fields overlap at offset 0 like the native union, which makes the struct
            /// as large as its largest member; only dwValue is read here.
            /// </summary>
            [StructLayout(LayoutKind.Explicit)]
            public struct InternetConnectionOptionValue
            {
                [FieldOffset(0)] public System.Runtime.InteropServices.ComTypes.FILETIME ftValue;
                [FieldOffset(0)] public int dwValue;
                [FieldOffset(0)] public IntPtr pszValue;
            }
        }

        // http://source.winehq.org/git/wine.git/blob/HEAD:/include/wininet.h#l2479
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct InternetPerConnOptionList
        {
            /// <summary>
            /// dwSize must hold the struct's own size before the call, and GetAutoSettingFlag fills
            /// it in from Marshal.SizeOf.
            /// </summary>
            public int dwSize;
            public IntPtr pszConnection;
            public int dwOptionCount;
            public int dwOptionError;
            public IntPtr pOptions;
        }

        // http://msdn.microsoft.com/ja-jp/library/windows/desktop/aa385101(v=vs.85).aspx
        [DllImport("WinInet.dll", SetLastError = true)]
        public static extern bool InternetQueryOption(IntPtr hInternet, int dwOption, ref InternetPerConnOptionList optionsList, ref int bufferLength);
        public static bool GetAutoSettingFlag()
        {
            MethodBase mb = MethodInfo.GetCurrentMethod();
            InternetPerConnOptionList optionList = default(InternetPerConnOptionList);
            int optionListSize = Marshal.SizeOf(optionList);
            optionList.dwSize = optionListSize;
            // A zero connection pointer selects the LAN connection rather than a named dial-up
            // entry.
            optionList.pszConnection = IntPtr.Zero;
            optionList.dwOptionCount = 1;
            optionList.dwOptionError = 0;

            InternetConnectionOption icOption = default(InternetConnectionOption);
            if(OsUtil.isWin7AndLater())
            {
                icOption.dwOption = INTERNET_PER_CONN_FLAGS_UI;
            }
            else
            {
                icOption.dwOption = INTERNET_PER_CONN_FLAGS;
            }
            int icOptionSize = Marshal.SizeOf(icOption);
            // The one-entry option array lives in unmanaged memory because WinInet writes the
            // result into it; the finally frees it on every path, including the early returns.
            optionList.pOptions = Marshal.AllocCoTaskMem(icOptionSize);
            try
            {
                IntPtr intPrt = optionList.pOptions;
                Marshal.StructureToPtr(icOption, intPrt, false);

                // On failure the Win32 error is logged and false is returned, so false means
                // either off or unreadable.
                if (!InternetQueryOption(IntPtr.Zero, INTERNET_OPTION_PER_CONNECTION_OPTION, ref optionList, ref optionListSize))
                {
                    int errorCode = Marshal.GetLastWin32Error();
                    NcLogger.Error(mb, "「設定を自動的に検出する」の設定取得に失敗：errorcode={0}",errorCode);
                    
                    return false;
                }

                icOption = (InternetConnectionOption)Marshal.PtrToStructure(optionList.pOptions, typeof(InternetConnectionOption));

                // Example: a flags value of 9 (1 + 8) gives 9 & 8 = 8, so the result is true; a
                // value of 1 gives 0, so the result is false.
                if (PROXY_TYPE_AUTO_DETECT == (icOption.m_Value.dwValue & PROXY_TYPE_AUTO_DETECT))
                {
                    NcLogger.Trace(mb, "「設定を自動的に検出する」はON");
                    return true;
                }

                NcLogger.Trace(mb, "「設定を自動的に検出する」はOFF");
                return false;

            }
            catch (Exception ex)
            {
                NcLogger.Warning(mb, "「設定を自動的に検出する」の取得でエラー発生");
                NcLogger.Warning(ex);
            }
            finally
            {
                Marshal.FreeCoTaskMem(optionList.pOptions);
            }
            // Reached only after the catch has logged an exception.
            return false;
        }

    }
}
