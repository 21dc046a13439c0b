/*
 * Holds one additional asset-information entry (code, item, description, value and an enabled
 * flag) as settable data, and gives each field a non-null starting value.
 */
using System;
using Melvato.Util;

namespace Melvato.BzProduct.Common {
    /// <summary>
    /// 設定ファイルMPDicAssetInfoExのデータクラス
    /// </summary>
    public class BzMPDicAssetInfoExDataList {
        #region プロパティ
        /// <summary>
        /// Each constant matches one property name below.
        /// </summary>
        public const String CODE = "Code";
        public const String ITEM = "Item";
        public const String DESCRIPTION = "Description";
        public const String VALUE = "Value";
        public const String VALID = "Valid";

        public int Code { get; set; }
        public string Item { get; set; } 
        public string Description { get; set; }
        public string Value { get; set; }
        public bool Valid { get; set; }
        #endregion

        /// <summary>
        /// 設定ファイルMPDicAssetInfoEXのデータクラスのコンストラクタ
        /// </summary>
        /// <remarks>引数なしで生成する場合に使用します</remarks>
        public BzMPDicAssetInfoExDataList() {
            // New instances start with Code 0, empty strings rather than null, and Valid true, so
            // an entry is enabled unless a caller turns it off.
            Code = 0;
            Item = String.Empty;
            Description = String.Empty;
            Value = String.Empty;
            Valid = true;
        }
    }
}
