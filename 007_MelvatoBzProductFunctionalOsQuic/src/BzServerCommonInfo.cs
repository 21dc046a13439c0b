using Melvato.BzProduct.Process.Agent.BzConfig;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    /// <summary>
    /// 起動ポイント (マルチ環境) 設定で使う定義
    /// </summary>
    public static class BzServerCommonInfo
    {
        /// <summary>ワンタイムアクション (Information.OneTimeAction)</summary>
        public static class OneTimeActionFlg
        {
            /// <summary>チェックポイント作成 (次回起動時の環境を保持)</summary>
            public const int CheckPoint = BzClientData.SKCL_ONETIME_ENVSAVE;
        }

        /// <summary>復元タイプ (Information.RepairTypeDefault)</summary>
        public static class RepairType
        {
            /// <summary>バックアップ区画 (修復機能なし)</summary>
            public const int BD = BzClientData.SKCL_REPAIRTYPE_NOINSTALL;
        }

        /// <summary>環境情報のタブ</summary>
        public enum BzClientData_MultiEnvTabIndex : int
        {
            /// <summary>現在の環境</summary>
            Current = 0,
            /// <summary>ひとつ前の環境 (マウント中)</summary>
            Mounting = 1,
        }
    }
}
