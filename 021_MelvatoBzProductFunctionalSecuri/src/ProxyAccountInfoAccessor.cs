/*
 * Binds one native export of SpSecCommon.dll, WriteUserPasswordFile. CreateFile passes the file
 * path, domain, user name and password straight to it and returns its boolean result unchanged.
 */
using System.Runtime.InteropServices;

namespace Melvato.BzProduct.Functional.SecurityCheck.OsInfo {
    internal class ProxyAccountInfoAccessor {
        const string DLL_FILENAME = "SpSecCommon.dll";

        /// <summary>
        /// SetLastError is on, so after a false return a caller can read the native error code with
        /// Marshal.GetLastWin32Error before another interop call overwrites it.
        /// </summary>
        [DllImport(DLL_FILENAME, SetLastError = true)]
        public static extern bool WriteUserPasswordFile(
            [MarshalAs(UnmanagedType.LPTStr)] string szFile,
            [MarshalAs(UnmanagedType.LPTStr)] string szDomainName,
            [MarshalAs(UnmanagedType.LPTStr)] string szUserName,
            [MarshalAs(UnmanagedType.LPTStr)] string szPassword);

        /// <summary>
        /// パスワードファイル作成
        /// </summary>
        /// <param name="szFile">パスワードファイルのフルパス</param>
        /// <param name="szDomainName">ドメイン名</param>
        /// <param name="szUserName">ユーザー名</param>
        /// <param name="szPassword">パスワード</param>
        public static bool CreateFile(string szFile, string szDomainName, string szUserName, string szPassword) {
            return WriteUserPasswordFile(szFile, szDomainName, szUserName, szPassword);
        }
    }
}
