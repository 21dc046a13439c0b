namespace Melvato.BzProduct.Process.Agent.BzConfig
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using Microsoft.Win32;
    using Melvato.Common;

    /// <summary>
    /// SKCONFIG.DLL を使わない Bzconfig の ZC_ 関数 (レジストリと Windows のアカウント API で判定する)。
    /// </summary>
    public static class BzConfigFunction
    {
        private const string WINLOGON_KEY = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon";
        private const string SESSION_MANAGER_KEY = @"SYSTEM\CurrentControlSet\Control\Session Manager";
        private const string MSGINA_DLL = "msgina.dll";

        private const int NERR_Success = 0;
        private const int USER_PRIV_ADMIN = 2;
        private const int LOGON32_LOGON_NETWORK = 3;
        private const int LOGON32_PROVIDER_DEFAULT = 0;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct USER_INFO_1
        {
            public string usri1_name;
            public string usri1_password;
            public int usri1_password_age;
            public int usri1_priv;
            public string usri1_home_dir;
            public string usri1_comment;
            public int usri1_flags;
            public string usri1_script_path;
        }

        [DllImport("Netapi32.dll", CharSet = CharSet.Unicode)]
        private static extern int NetUserGetInfo(string serverName, string userName, int level, out IntPtr bufPtr);

        [DllImport("Netapi32.dll")]
        private static extern int NetApiBufferFree(IntPtr buffer);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool LogonUser(string userName, string domain, string password, int logonType, int logonProvider, out IntPtr token);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// MsgnaDLLレジストリ確認: Winlogon の GinaDLL が未設定か msgina.dll (標準の GINA) のとき true。
        /// </summary>
        public static bool ZC_CheckMsginaDLL()
        {
            MethodBase me = MethodBase.GetCurrentMethod();
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(WINLOGON_KEY))
                {
                    string gina = (key == null) ? null : key.GetValue("GinaDLL") as string;
                    return string.IsNullOrEmpty(gina) || string.Equals(gina, MSGINA_DLL, StringComparison.OrdinalIgnoreCase);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(me, "Winlogon GinaDLL の取得に失敗。{0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// ログオンID存在確認 (ローカルアカウント)
        /// </summary>
        public static bool ZC_IsExistLogonID(string id)
        {
            return GetUserPriv(id) >= 0;
        }

        /// <summary>
        /// パスワードチェック: id と pass でローカルにログオンできるとき true。
        /// </summary>
        public static bool ZC_CheckPassword(string id, string pass)
        {
            MethodBase me = MethodBase.GetCurrentMethod();
            if (string.IsNullOrEmpty(id))
            {
                return false;
            }
            try
            {
                IntPtr token;
                if (!LogonUser(id, ".", pass, LOGON32_LOGON_NETWORK, LOGON32_PROVIDER_DEFAULT, out token))
                {
                    return false;
                }
                CloseHandle(token);
                return true;
            }
            catch (Exception ex)
            {
                NcLogger.Error(me, "LogonUser の呼び出しに失敗。{0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Administratosrチェック: ローカルアカウント id が管理者権限を持つとき true。
        /// </summary>
        public static bool ZC_IsAdminUser(string id)
        {
            return GetUserPriv(id) == USER_PRIV_ADMIN;
        }

        /// <summary>
        /// XP環境チェック (Windows NT 5.1)
        /// </summary>
        public static bool ZC_IsWindowsXP()
        {
            OperatingSystem os = Environment.OSVersion;
            return os.Platform == PlatformID.Win32NT && os.Version.Major == 5 && os.Version.Minor == 1;
        }

        /// <summary>
        /// 再起動時に処理されるファイル (Session Manager の PendingFileRenameOperations) の一覧
        /// </summary>
        public static List<string> ZC_GetPendingFileList()
        {
            MethodBase me = MethodBase.GetCurrentMethod();
            List<string> list = new List<string>();
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SESSION_MANAGER_KEY))
                {
                    string[] values = (key == null) ? null : key.GetValue("PendingFileRenameOperations") as string[];
                    if (values != null)
                    {
                        foreach (string value in values)
                        {
                            if (!string.IsNullOrEmpty(value))
                            {
                                list.Add(value);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(me, "PendingFileRenameOperations の取得に失敗。{0}", ex.Message);
            }
            return list;
        }

        /// <summary>
        /// ローカルアカウントの権限 (USER_PRIV_*)。アカウントが無いか取得できないとき -1。
        /// </summary>
        private static int GetUserPriv(string id)
        {
            MethodBase me = MethodBase.GetCurrentMethod();
            if (string.IsNullOrEmpty(id))
            {
                return -1;
            }
            try
            {
                IntPtr buf;
                if (NetUserGetInfo(null, id, 1, out buf) != NERR_Success)
                {
                    return -1;
                }
                try
                {
                    USER_INFO_1 info = (USER_INFO_1)Marshal.PtrToStructure(buf, typeof(USER_INFO_1));
                    return info.usri1_priv;
                }
                finally
                {
                    NetApiBufferFree(buf);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(me, "NetUserGetInfo の呼び出しに失敗。{0}", ex.Message);
                return -1;
            }
        }
    }
}
