using System.Runtime.InteropServices;
using System.Security;

namespace Melvato.BzProduct.Functional.SecurityCheck.OsInfo {
    /// <summary>
    /// セキュリティ機能 - OSのセキュリティ設定情報収集： SpSecOsSetting.dll を使用するクラス
    /// </summary>
    internal class UseSpSecOsSetting {
        /// <summary>
        /// ゲストアカウント情報取得
        /// </summary>
        /// <param name="guestAccountResult">ゲストアカウント情報</param>
        [DllImport("SpSecOsSetting.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int InitProcessGuestAccount(out CheckGuestAccountResult guestAccountResult);

        /// <summary>
        /// 共有フォルダ情報取得
        /// </summary>
        /// <param name="shareFolderResult">共有フォルダ取得結果</param>
        [DllImport("SpSecOsSetting.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int InitProcessShareFolder(out ChaeckShareFolderResult shareFolderResult);

        /// <summary>
        /// ユーザーグループ情報取得
        /// </summary>
        /// <param name="domainUser">ドメインユーザー</param>
        [DllImport("SpSecOsSetting.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int CheckUserGroup([In] string domainUser, out int result);
    }
}
