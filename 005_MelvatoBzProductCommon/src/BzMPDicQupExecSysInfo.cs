using System;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// 自己更新実行結果ファイル名マスタ
    /// </summary>
    public class BzMPDicQupExecSysInfo
    {
        /// <summary>
        /// 更新プロセス
        /// </summary>
        public enum UpdateProcess
        {
            /// <summary>
            /// 高速化
            /// </summary>
            QuickUpdate = 0,

            /// <summary>
            /// ダウンロード
            /// </summary>
            Download = 1,

            /// <summary>
            /// なし
            /// </summary>
            Non = 2,
        }

        /// <summary>フィールド名：コード［int型：NOT NULL］</summary>
        public const string CODE = "Code";
        /// <summary>フィールド名：自己更新バージョン［string型：NOT NULL］</summary>
        public const string VERSION = "Version";
        /// <summary>フィールド名：正常終了［int型：NOT NULL］</summary>
        public const string PROCESS = "Process";
        /// <summary>フィールド名：対象先URL［string型：NOT NULL］</summary>
        public const string URL = "URL";
        /// <summary>フィールド名：有効[bool型]</summary>
        public const string VALID = "Valid";
        /// <summary>フィールド名：画面表示[bool型]</summary>
        public const string VISIBLE = "Visible";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicQupExecSysInfo()
        {
            Code = 0;
            // Version and Url start as empty strings rather than null, so they can be read before
            // they are loaded.
            Version = string.Empty;
            // 0 is the int value of UpdateProcess.QuickUpdate, not Non, so a new record reads as a
            // quick update until Process is set. Process is an int, so comparing it with
            // UpdateProcess needs a cast.
            Process = 0;
            Url = string.Empty;
            // Valid and Visible start true here, unlike the OS version record, where both start
            // false.
            Valid = true;
            Visible = true;
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~BzMPDicQupExecSysInfo()
        {
        }

        /// <summary>
        /// コード
        /// </summary>
        public int Code { get; set; }
        /// <summary>
        /// 自己更新バージョン
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// 正常終了
        /// </summary>
        public int Process { get; set; }
        /// <summary>
        /// 対象先URL
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// 有効
        /// </summary>
        public bool Valid { get; set; }
        /// <summary>
        /// 画面表示
        /// </summary>
        public bool Visible { get; set; }
    }
}
