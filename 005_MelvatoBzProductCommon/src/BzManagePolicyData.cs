using System;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// 運用ポリシーの項目（Item要素）1件分の情報を保持します。
    /// 属性 Serial, Version, Name, Valid, Alert, List, Value に対応します。
    /// </summary>
    public class BzManagePolicyData
    {
        /// <summary>シリアル番号</summary>
        public int Serial { get; set; }
        /// <summary>バージョン</summary>
        public string Version { get; set; }
        /// <summary>項目名</summary>
        public string Name { get; set; }
        /// <summary>有効/無効</summary>
        public bool Valid { get; set; }
        /// <summary>アラート種別</summary>
        public int Alert { get; set; }
        /// <summary>リスト値かどうか</summary>
        public bool List { get; set; }
        /// <summary>値</summary>
        public string Value { get; set; }
    }
}
