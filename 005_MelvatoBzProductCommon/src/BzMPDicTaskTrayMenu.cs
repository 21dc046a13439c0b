namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// タスクトレイメニューマスタを取り扱うクラス
    /// </summary>
    public class BzMPDicTaskTrayMenu
    {
        /// <summary>
        /// 共通マスタ項目名
        /// </summary>
        public const string COMMONCODE = "PC_AC_ACP_Menu";

        /// <summary>
        /// 基本情報
        /// </summary>
        public const string BASIC = "Basic";

        /// <summary>
        /// インベントリ
        /// </summary>
        public const string INVENTORY = "Inventory";

        /// <summary>
        /// セキュリティ
        /// </summary>
        public const string SECURITY = "Security";

        /// <summary>
        /// リモートサポート
        /// </summary>
        public const string REMOTESUPPORT = "RemoteSupport";

        /// <summary>
        /// 更新
        /// </summary>
        public const string UPDATE = "Update";

        /// <summary>
        /// 拡張・制御機能
        /// </summary>
        public const string EXTENTION = "Extension";

        /// <summary>
        /// 拡張制御機能：一括設定切り替え
        /// </summary>
        public const string EXAPPLYPOLICY = "Extension_ApplyPolicy";
        
        /// <summary>
        /// 設定情報一覧
        /// </summary>
        public const string ITPNINFO = "MelriraInfo";

        /// <summary>
        /// 拡張制御機能：トレイ非表示
        /// </summary>
        public const string EXREPORTSTATE = "Extension_ReportState";

        /// <summary>
        /// 拡張制御機能：キオスク強制解除
        /// </summary>
        public const string EXFORCERECOVERY = "Extension_ForceRecovery";


        /// <summary> コンストラクタ </summary>
        public BzMPDicTaskTrayMenu()
        {
            // Every menu setting starts at 0 until it is read from the master. Each property
            // matches the key constant of the same meaning. For example, ExApplyPolicy matches
            // EXAPPLYPOLICY ("Extension_ApplyPolicy"), and Extension matches EXTENTION
            // ("Extension").
            Basic              = 0;
            Inventory          = 0;
            Security           = 0;
            RemoteSupport      = 0;
            Update             = 0;
            Extension          = 0;
            ExApplyPolicy      = 0;
            ExReportState      = 0;
            ExForceRecovery    = 0;
            // MelriraInfo is assigned last, although its key is declared before EXREPORTSTATE. The
            // order has no effect, because each assignment stands alone.
            MelriraInfo           = 0;
        }

        /// <summary> デストラクタ </summary>
        ~BzMPDicTaskTrayMenu()
        {
        }

        /// <summary>基本情報</summary>
        public int Basic { get; set; }

        /// <summary>インベントリ</summary>
        public int Inventory { get; set; }

        /// <summary>セキュリティ</summary>
        public int Security { get; set; }

        /// <summary>リモートサポート</summary>
        public int RemoteSupport { get; set; }

        /// <summary>更新</summary>
        public int Update { get; set; }

        /// <summary>拡張・制御機能</summary>
        public int Extension { get; set; }

        /// <summary>拡張制御機能：一括設定切り替え</summary>
        public int ExApplyPolicy { get; set; }

        /// <summary>拡張制御機能：トレイ非表示</summary>
        public int ExReportState { get; set; }

        /// <summary>拡張制御機能：キオスク強制解除</summary>
        public int ExForceRecovery { get; set; }

        /// <summary>設定情報一覧</summary>
        public int MelriraInfo { get; set; }
    }
}
