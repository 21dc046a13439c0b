using System.Collections.Generic;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Update
{
    /// <summary>
    /// 更新モジュール一覧取得 レスポンスデータクラス
    /// </summary>
    public class UpdateModuleListResponse
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UpdateModuleListResponse()
        {
        }

        /// <summary>
        /// 更新サーバーURL
        /// </summary>
        public string UpdateServerUrl { get; set; }

        /// <summary>
        /// 認証ID
        /// </summary>
        public string AuthId { get; set; }

        /// <summary>
        /// 認証パスワード
        /// </summary>
        public string AuthPassword { get; set; }

        /// <summary>
        /// Filled from the repeated update_module elements in the response. No constructor sets it,
        /// so it stays null until that happens.
        /// </summary>
        [ResponseXmlList("update_module")]
        public List<UpdateModule> UpdateModuleList { get; set; }
    }

    /// <summary>
    /// Describes one downloadable module. Every member is a string except UpdateVersionNo, which is
    /// a long.
    /// </summary>
    public class UpdateModule
    {
        /// <summary>
        /// ダウンロードURL
        /// </summary>
        public string DownloadUrl { get; set; }

        /// <summary>
        /// 更新バージョン番号
        /// </summary>
        public long UpdateVersionNo { get; set; }

        /// <summary>
        /// パッケージ名
        /// </summary>
        public string PackageName { get; set; }

        /// <summary>
        /// ファイルパス
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// CheckSum値
        /// </summary>
        public string CheckSum { get; set; }

        /// <summary>
        /// 更新タイトル
        /// </summary>
        public string UpdateTitle { get; set; }

        /// <summary>
        /// 更新メッセージ
        /// </summary>
        public string UpdateMesseage { get; set; }

        /// <summary>
        /// 対象OSコード
        /// </summary>
        public string TargetOs { get; set; }

        /// <summary>
        /// 対象機種コード
        /// </summary>
        public string TargetModel { get; set; }
    }
}
