using System.Collections.Generic;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.ManagePolicy
{
    /// <summary>
    /// PF開始・終了条件情報取得プロパティリクエスト・ルートデータクラス
    /// </summary>
    public class SystemConditionRequest
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SystemConditionRequest()
        {
            // Starts the key list empty. Each item goes under key_item as a child element.
            this.ItemList = new List<SystemConditionRequestItem>();
        }

        /// <summary>
        /// PF終了情報リスト
        /// </summary>
        [RequestXmlAttribute("key_item", HasChild = true)]
        public List<SystemConditionRequestItem> ItemList { get; set; }
    }

    /// <summary>
    /// PF開始・終了条件情報取得プロパティアイテムデータクラス
    /// </summary>
    public class SystemConditionRequestItem
    {
        /// <summary>
        /// SystemConditionRequestItemコンストラクタ(Key1のみ設定)
        /// </summary>
        /// <param name="fixKey"></param>
        /// <param name="varKey1"></param>
        public SystemConditionRequestItem(string fixKey, string varKey1)
        {
            // Only FixKey and VarKey1 come from the caller. VarKey2 through VarKey5 are set to
            // empty strings.
            this.FixKey = fixKey;
            this.VarKey1 = varKey1;
            this.VarKey2 = string.Empty;
            this.VarKey3 = string.Empty;
            this.VarKey4 = string.Empty;
            this.VarKey5 = string.Empty;
        }

        /// <summary>
        /// FixKey and VarKey1 stay null until set. The other keys start as empty strings.
        /// </summary>
        public SystemConditionRequestItem()
        {
            this.VarKey2 = string.Empty;
            this.VarKey3 = string.Empty;
            this.VarKey4 = string.Empty;
            this.VarKey5 = string.Empty;
        }

        /// <summary>
        /// 共通 FixKey
        /// </summary>
        public string FixKey { get; set; }

        /// <summary>
        /// 固有 VarKey1
        /// </summary>
        public string VarKey1 { get; set; }

        /// <summary>
        /// 固有 VarKey2
        /// </summary>
        public string VarKey2 { get; set; }

        /// <summary>
        /// 固有 VarKey3
        /// </summary>
        public string VarKey3 { get; set; }

        /// <summary>
        /// 固有 VarKey4
        /// </summary>
        public string VarKey4 { get; set; }

        /// <summary>
        /// 固有 VarKey5
        /// </summary>
        public string VarKey5 { get; set; }
    }
}
