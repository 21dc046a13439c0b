using System;
using System.Runtime.InteropServices;

namespace Melvato.BzProduct.Functional.SecurityCheck.AntiVirusSetting
{
    /// <summary>
    /// ウイルス対策ソフト設定
    /// </summary>
    public struct AntiVirusCheck
    {
        /// <summary>
        ///  定義ファイルの最新状態のチェックを行うか否か
        /// </summary>
        public bool bEnableVirusPattern;

        /// <summary>
        /// リアルタイムスキャンの実行状況チェック
        /// </summary>
        public bool bEnableRealTime;

        /// <summary>
        /// 最終スキャンのチェックを行うか否か
        /// </summary>
        public bool bEnableLastScan;

        /// <summary>
        /// 検索の保存期限(日)
        /// 当項目は使用しない。APIのパラメータ整合性のために削除しない。
        /// </summary>
        public int lastScanLimit;

        /// <summary>
        ///  スキャン設定チェックを行うか否か。
        /// </summary>
        public bool bEnableScanObject;

        /// <summary>
        /// セキュリティセンターのチェックを行うか否か
        /// </summary>
        public bool bEnableLastSecurityCenter;

        /// <summary>
        /// スキャンの実施を可能とするか否か。ポリシー「ウイルス対策ソフトの最終スキャン日を確認する」の場合のみ参照が有効となる。
        /// Falseならスキャン実施不可
        /// </summary>
        public bool bAllowManualScan;

        /// <summary>
        /// 現在のスキャン率設定
        /// </summary>
        public int comparedPercentage;

        /// <summary>
        /// ログファイルのスキャン設定レジストリチェック（１）
        /// </summary>
        public bool bEnableLogScan;
    }

    /// <summary>
    /// Filled by the native InitProcess calls through an out parameter; its field order and types
    /// must match the native layout. The strings are marshaled as BSTR.
    /// </summary>
    public struct CheckResult
    {
        /// <summary>
        /// ウイルス対策ソフト製品名
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public string pszProductName;

        /// <summary>
        /// 製品のインストール状態
        /// </summary>
        public bool bInstalled;

        /// <summary>
        /// ウイルス対策ソフト製品バージョン
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public string pszVirusSoftVersion;

        /// <summary>
        /// バージョンが不明かどうか
        /// </summary>
        public bool bUnknownVersion;

        /// <summary>
        /// パターンファイルの日付
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public string pszPatternDate;

        /// <summary>
        /// リアルタイムスキャンの状態
        /// </summary>
        public int realTimeScanState;

        /// <summary>
        /// 最終スキャンの日付
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public string pszLastScanDate;

        /// <summary>
        /// スキャン状態取得コード
        /// </summary>
        public int scanObjectCode;

        /// <summary>
        /// スキャン設定取得コード
        /// </summary>
        public int scanSettingObjectCode;

        /// <summary>
        /// Symanecレジストリ取得フラグ（initaping「LiveUpdateInData」）
        /// </summary>
        public bool bSymantecLiveUpdateInstalled;

        /// <summary>
        /// Security Center（Vista以前）、Action Center（Windows7以降）の状態
        /// </summary>
        public int securityCenterStatus;

        /// <summary>
        /// パターンファイルの最終更新日時が更新頻度に沿っているかどうか
        /// </summary>
        public bool bSecurityCenterPattern;


        /// <summary>
        /// スキャン定義ファイル最新状態率
        /// </summary>
        public int scanRate;
    }

    /// <summary>
    /// The policy array is passed [In, Out], so the native side may also write these fields back.
    /// Field order, and CharSet Auto, which is Unicode on supported Windows, must match what the
    /// native library expects.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct AntiVirusInfo
    {
        /// <summary>
        /// 発行者
        /// </summary>
        public int Publisher;

        /// <summary>
        /// 製品名
        /// </summary>
        public string pszProductName;

        /// <summary>
        /// 製品名表示名
        /// </summary>
        public string pszDisplayName;
        /// <summary>
        /// 発行者名
        /// </summary>
        public string pszPublisherName;
        /// <summary>
        /// 製品バージョン
        /// </summary>
        public string pszDisplayVersion;

        /// <summary>
        /// 内部製品バージョン
        /// </summary>
        public string pszProductVersion;
        /// <summary>
        /// サポート提供日付
        /// </summary>
        public int SupportLimitDate;
        /// <summary>
        /// バージョンサポート上限判定文字列
        /// </summary>
        public string pszVersionUpperLimit;
        /// <summary>
        /// バージョンサポート下限判定文字列
        /// </summary>
        public string pszVersionLowerLimit;
        /// <summary>
        /// 内部バージョンフォーマット文字列
        /// </summary>
        public string pszProductVersionFormat;
    }

    /// <summary>
    /// Passed [In] only; the native library reads the domain, user and password but nothing is
    /// copied back into this struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct UserPassword
    {
        /// <summary>
        ///  ドメイン名
        /// </summary>
        public string szDomainName;

        /// <summary>
        /// ユーザー
        /// </summary>
        public string szUserName;

        /// <summary>
        /// パスワード
        /// </summary>
        public string szPassword;

    }
}
