using System.Collections.Generic;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.ManagePolicy
{
    /// <summary>
    /// 共通ポリシー情報取得プロパティリクエスト・ルートデータクラス
    /// </summary>
    public class CommonPolicyRequest
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CommonPolicyRequest()
        {
            // Starts the key list empty. Each item goes under key_item as a child element.
            this.ItemList = new List<CommonPolicyRequestItem>();
        }

        /// <summary>
        /// PF情報リスト
        /// </summary>
        [RequestXmlAttribute("key_item", HasChild = true)]
        public List<CommonPolicyRequestItem> ItemList { get; set; }
    }

    /// <summary>
    /// 共通ポリシー情報取得プロパティアイテムデータクラス
    /// </summary>
    public class CommonPolicyRequestItem
    {
        /// <summary>
        /// CommonPolicyRequestItemコンストラクタ(Key1のみ設定)
        /// </summary>
        /// <param name="fixKey"></param>
        /// <param name="varKey1"></param>
        public CommonPolicyRequestItem(string fixKey, string varKey1)
        {
            // VarKey2 through VarKey5 are set to empty strings, not left null.
            this.FixKey = fixKey;
            this.VarKey1 = varKey1;
            this.VarKey2 = string.Empty;
            this.VarKey3 = string.Empty;
            this.VarKey4 = string.Empty;
            this.VarKey5 = string.Empty;
        }

        /// <summary>
        /// CommonPolicyRequestItemコンストラクタ(Key1、Key2のみ設定)
        /// </summary>
        /// <param name="fixKey"></param>
        /// <param name="varKey1"></param>
        /// <param name="varKey2"></param>
        public CommonPolicyRequestItem(string fixKey, string varKey1, string varKey2)
        {
            // VarKey3 through VarKey5 are set to empty strings, not left null.
            this.FixKey = fixKey;
            this.VarKey1 = varKey1;
            this.VarKey2 = varKey2;
            this.VarKey3 = string.Empty;
            this.VarKey4 = string.Empty;
            this.VarKey5 = string.Empty;
        }

        /// <summary>
        /// Only VarKey2 through VarKey5 get empty strings here. FixKey and VarKey1 stay null until
        /// they are set.
        /// </summary>
        public CommonPolicyRequestItem()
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
