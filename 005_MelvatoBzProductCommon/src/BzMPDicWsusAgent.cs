using System;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// Windows Update agent setting record; the constants are the key names for its fields.
    /// </summary>
    public class BzMPDicWsusAgent
    {
        public const string CODE = "Code";
        public const string SEARCH = "Search";
        public const string ERRORCODE = "ErrorCode";
        public const string VALID = "Valid";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicWsusAgent()
        {
        }

        /// <summary>
        /// 引数付きコンストラクタ
        /// </summary>
        /// <param name="code">コード</param>
        /// <param name="search">エージェントから直接サーバに接続し更新するかどうか</param>
        /// <param name="errorCode">エラーコード</param>
        /// <param name="valid">有効</param>
        public BzMPDicWsusAgent(int code, int search, String errorCode, bool valid)
        {
            Code = code;
            // Search is an int, not a bool, so values other than 0 and 1 are stored as they are.
            Search = search;
            ErrorCode = errorCode;
            Valid = valid;
        }

        /// <summary>
        /// コード
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// エージェントから直接サーバに接続し更新するかどうか
        /// </summary>
        public int Search { get; set; }

        /// <summary>
        /// エラーコード
        /// </summary>
        public String ErrorCode { get; set; }

        /// <summary>
        /// 有効
        /// </summary>
        public bool Valid { get; set; }
    }
}
