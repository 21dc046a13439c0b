/*
 * Holds the quick update function's constants and enums: a numeric function ID, the
 * initial-setting accept flag, the operating mode, update triggers with Japanese labels, return
 * codes, setting parameter keys and server information keys.
 */
using Melvato.Util.ExtensionAttributes;

namespace Melvato.BzProduct.Functional.QuickUpdate
{
	class AgentLibDefine
	{
		internal const int  QUP_FUNCID                      = 3200;

        #region 初期設定の承認フラグ
        /// <summary>
        /// 初期設定の承認フラグ(レジストリに文字列の数値で保存される)。BzDefine.AgentInitAcceptFlag と同じ値です。
        /// </summary>
        public enum BzAgInitConfigAcceptFlag
        {
            /// <summary>
            /// Init is 0, the enum's default value, so an unset flag reads as Init.
            /// </summary>
            Init = 0,
            Accept = 1,
            Reject = 2,
            NotRun = 3,
        }
        #endregion

        #region 使用モード定義

        /// <summary>
        /// 動作モード
        /// </summary>
        public enum AGENT_STATE
        {
            /// <summary>
            /// No member is 0, so a default AGENT_STATE value matches neither mode.
            /// </summary>
            ONLINE = 1,
            STANDALONE = 2,
        }
        #endregion

        #region 更新契機
        /// <summary>
        /// Members have no explicit values, so Auto is 0, Cyclic 1, Once 2 and Daily 3.
        /// </summary>
        public enum Activation
        { 
            /// <summary>
            /// Each member carries a Japanese label through the DescriptionAttribute from
            /// Melvato.Util.ExtensionAttributes.
            /// </summary>
            [DescriptionAttribute("自動")]
            Auto ,
            [DescriptionAttribute("毎回")]
            Cyclic,
            [DescriptionAttribute("初回のみ")]
            Once, 
            [DescriptionAttribute("毎日")]
            Daily
        }
        #endregion

        #region 返却コード

        /// <summary>
        /// Success is 0 and every error code is negative, so any value below zero means failure.
        /// </summary>
        public enum ReturnCode
        {
            RET_SUCCESS                 = 0,    // 正常終了
            RET_ERROR_CONFIG_ACTION     = -1,   // 連携に必要なAPIの実行に失敗
            RET_ERROR_EXCEPTION         = -10,  // 処理エラー
            RET_ERROR_NOT_CONNECT_SERVER    = -15,  // サーバ未接続エラー
            RET_ERR_NON_INIFILE         = -20,  // 指定ファイルが存在しない場合のエラー
            RET_ERROR_UNKNOWN           = -99   // それ以外
        }

        #endregion
        #region エージェントライブラリ

        #region 設定項目パラメータ

        /// <summary>
        /// Values start at 1, so 0 matches no parameter.
        /// </summary>
        public enum PARMEX_QUP_PART
        {
            MODE_SAVE_BZ    = 1,
            FLG_APPLY       = 2,
            CMD_INFO        = 3,
            FLG_MODE_SAVE_BZ   = 4,
        }

        #endregion

        #region 情報関連

        //サーバ情報
        public enum SERVER_INFO
        {
            SERVER_NAME = 1,            // サーバ名称
            SERVER_VERSION = 2,         // バージョン
        }

        #endregion

        #endregion


    }
}
