using System.Runtime.InteropServices;


namespace Melvato.BzProduct.Functional.SecurityCheck.OsInfo {
    //数値型だと2バイトとかになって、systemstructと合わない(引数の受け渡しで影響が出る)
    //文字列だとNULL終端じゃないので、受け渡し引数ですべて指定したサイズにしておかなければいけない。
    //モジュール内でNULL終端にしてしまうと、その前にいれても意味なさ気
    /// <summary>
    /// ゲストアカウント取得後の情報
    /// </summary>
    public struct CheckGuestAccountResult {
        /// <summary>
        /// ゲストアカウント処理結果
        /// </summary>
        public bool bGuestAccount;

        /// <summary>
        /// アカウント名称
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public string pszAccountName;
    }
    /// <summary>
    /// 共有フォルダ取得後の情報
    /// </summary>
    public struct ChaeckShareFolderResult {
        /// <summary>
        /// 共有フォルダ処理結果
        /// </summary>
        public bool bShareFolder;

        /// <summary>
        /// 共有フォルダ情報
        /// </summary>
        public nint shareFolderSettings;

        /// <summary>
        /// NumberOfPropertiesと設定される。
        /// Entries入力に対して、実際にセットされた数
        /// </summary>
        public int index;
    }

    /// <summary>
    /// 共有フォルダの設定情報
    /// </summary>
    public struct ShareFolderSettings {
        /// <summary>
        /// 共有名
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public string pszShareName;

        /// <summary>
        /// フォルダ名
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public string pszFolderName;

        /// <summary>
        /// ユーザー名
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public string pszUserName;
    }
}
