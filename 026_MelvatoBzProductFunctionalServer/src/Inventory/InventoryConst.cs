namespace Melvato.BzProduct.Functional.ServerInterface.Inventory
{
    /// <summary>
    /// 棚卸機能用共通定数クラス
    /// </summary>
    public class InventoryConst
    {
        /// <summary>
        /// フラグ OFF
        /// </summary>
        public const string FLAG_OFF = "0";

        /// <summary>
        /// フラグ ON
        /// </summary>
        public const string FLAG_ON = "1";

        /// <summary>
        /// 依頼状態 (実行条件)
        /// </summary>
        public enum INV_AGENT_STATUS
        {
            /// <summary>
            /// 非依頼
            /// </summary>
            NOTACTIVE = 0,

            /// <summary>
            /// 棚卸依頼中
            /// </summary>
            ACTIVE = 1,

            /// <summary>
            /// 棚卸依頼終了
            /// </summary>
            FINISH = 2
        }

        /// <summary>
        /// OS種別ID
        /// </summary>
        public const int INV_OSID = 1;

        /// <summary>
        /// 受付ステータスコード# 棚卸機能
        /// </summary>
        public enum MFSTATUS_STATUSCODE
        {
            /// <summary>
            /// 作成済み
            /// </summary>
            WAIT = 10,

            /// <summary>
            /// 依頼中
            /// </summary>
            REQUEST = 50,

            /// <summary>
            /// 作業完了
            /// </summary>
            COMPLETE = 60,

            /// <summary>
            /// 作業取消
            /// </summary>
            CANCEL = 98
        }

        /// <summary>
        /// 受付ステータスフラグ# 棚卸機能
        /// </summary>
        public enum MFSTATUS_STATUSFLAG1
        {
            /// <summary>
            /// 作成済み
            /// </summary>
            WAIT = 1,

            /// <summary>
            /// 依頼中
            /// </summary>
            REQUEST = 2,

            /// <summary>
            /// 作業完了
            /// </summary>
            COMPLETE = 3,

            /// <summary>
            /// サーバ未完了
            /// </summary>
            NOT_COMPLETE = 4,

            /// <summary>
            /// 対象外
            /// </summary>
            OUTOF_OBJ = 9,

            /// <summary>
            /// 作業取消
            /// </summary>
            INTERRUPT = 99
        }

        /// <summary>
        /// ステータスフラグ
        /// </summary>
        public enum STATUS_FLAG
        {
            /// <summary>
            /// 作成済み
            /// </summary>
            WAIT = 1,

            /// <summary>
            /// 依頼中
            /// </summary>
            REQUEST = 2,

            /// <summary>
            /// 作業完了
            /// </summary>
            COMPLETE = 3,

            /// <summary>
            /// 作業取消
            /// </summary>
            INTERRUPT = 99
        }

        /// <summary>
        /// 未使用資産番号存在チェック戻り値
        /// </summary>
        public enum ASSETNO_CHECKCODE
        {
            /// <summary>
            /// 1、2よりどちらにも存在していない
            /// </summary>
            CHECK_OK = 0,

            /// <summary>
            /// 1、asset_nameテーブルにて存在チェック
            /// </summary>
            IN_ASSETINFO = 1,

            /// <summary>
            /// 取得資産番号が、inv_historyテーブルにて存在チェック
            /// </summary>
            IN_INVHISTORY = 2
        }

        /// <summary>
        /// 棚卸対象に含まれる機器がコロン管理対象であるかどうかを検証する機能結果情報
        /// </summary>
        public enum HAS_INVDATA_CODE
        {
            /// <summary>
            /// 該当する
            /// </summary>
            HAS_DATA = 0,

            /// <summary>
            /// 該当しない
            /// </summary>
            NO_DATA = 1
        }

        /// <summary>
        /// 棚卸計画取得SQLの引数で設定する「計画種別」に設定する値
        /// </summary>
        public enum INVENTORY_PLAN_TYPE
        {
            /// <summary>
            /// クライアントからの棚卸依頼の計画取得
            /// </summary>
            REQUEST,

            /// <summary>
            /// 対象ＰＣからの棚卸依頼の計画取得
            /// </summary>
            TARGET
        }

        /// <summary>
        /// デフォルト機能ID
        /// </summary>
        public const int FunctionID = 5200;

        /// <summary>
        /// 機能ID
        /// </summary>
        public const int FCID = 5200;

        /// <summary>
        /// グループ不明のグループID
        /// </summary>
        public const int UN_KNOWN_GROUP_ID = -1;
    }
}
