using System;
using System.Collections.Generic;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.General
{
    /// <summary>
    /// 調査ログ設定情報取得 レスポンスクラス
    /// </summary>
    public class GetResearchLogSettingResponse
    {
        /// <summary>
        /// 調査対象がディレクトリ
        /// </summary>
        public const string RESEARCH_COND_TYPE_DIRECTORY = "0";

        /// <summary>
        /// 調査対象がファイル
        /// </summary>
        public const string RESEARCH_COND_TYPE_FILE = "1";

        /// <summary>
        /// 調査対象がレジストリ
        /// </summary>
        public const string RESEARCH_COND_TYPE_REGISTRY = "2";

        /// <summary>
        /// コマンド状態が無効
        /// </summary>
        public const string COMMAND_FLAG_INVALID = "0";

        /// <summary>
        /// コマンド状態が有効
        /// </summary>
        public const string COMMAND_FLAG_VALID = "1";

        /// <summary>
        /// システムが実行
        /// </summary>
        public const string COMMAND_RUN_BY_SYSTEM = "0";

        /// <summary>
        /// ユーザが実行
        /// </summary>
        public const string COMMAND_RUN_BY_USER = "1";

        /// <summary>
        /// 調査対象がディレクトリ
        /// </summary>
        public const string RESEARCH_TARGET_TYPE_DIRECTORY = "0";

        /// <summary>
        /// 調査対象がファイル
        /// </summary>
        public const string RESEARCH_TARGET_TYPE_FILE = "1";

        /// <summary>
        /// 調査対象がレジストリ
        /// </summary>
        public const string RESEARCH_TARGET_TYPE_REGISTRY = "2";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GetResearchLogSettingResponse()
        {
            // Starts empty. The list is filled from the research_conds elements in the response.
            this.ResearchConds = new List<ResearchCond>();
        }

        /// <summary>
        /// テーブル格納上限値
        /// </summary>
        public Int32 MaxSize { get; set; }

        /// <summary>
        /// 調査ログ設定情報リスト
        /// </summary>
        [ResponseXmlList("research_conds")]
        public List<ResearchCond> ResearchConds { get; set; }
    }

    /// <summary>
    /// 調査ログ情報
    /// </summary>
    public class ResearchLog
    {
        /// <summary>
        /// One log-target rule. Its type and flag values are strings that match the
        /// RESEARCH_TARGET_TYPE and COMMAND constants of the response class.
        /// </summary>
        public string TargetType { get; set; }
        public string TargetDel { get; set; }
        public string Target { get; set; }
        public string TargetPattern { get; set; }
        public string CommandFlag { get; set; }
        public string CommandUser { get; set; }
        public string CommandCmd { get; set; }
    }

    /// <summary>
    /// 調査対象情報
    /// </summary>
    public class ResearchCond
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ResearchCond()
        {
            // Starts empty. The list is filled from the research_logs elements in the response.
            this.ResearchLogs = new List<ResearchLog>();
        }
        /// <summary>
        /// 調査種別
        /// </summary>
        public string ResearchCondType { get; set; }

        /// <summary>
        /// 調査対象
        /// </summary>
        public string ResearchCondTarget { get; set; }

        /// <summary>
        /// 調査ログ情報リスト
        /// </summary>
        [ResponseXmlList("research_logs")]
        public List<ResearchLog> ResearchLogs { get; set; }
    }
}
