using System;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzArea
{
    /// <summary>
    /// 復元対象外エリアの簡易設定 1 件 (アンチウイルス、除外項目)。BzClientData_MoutSetting と同じ項目を持つ。
    /// </summary>
    [Serializable]
    public class BzArea_SimpleSetting
    {
        public BzArea_SimpleSetting()
        {
            this.InfoID = string.Empty;
            this.ItemID = string.Empty;
            this.State = 0;
        }

        /// <summary>情報ID</summary>
        public string InfoID { get; set; }

        /// <summary>項目ID</summary>
        public string ItemID { get; set; }

        /// <summary>状態 (0:無効、1:有効)</summary>
        public int State { get; set; }
    }
}
