using System;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzArea
{
    /// <summary>
    /// 復元対象外エリアの簡易設定
    /// </summary>
    [Serializable]
    public class BzArea_Simple
    {
        public BzArea_Simple()
        {
            this.SimpleAntivirus = new BzArea_SimpleSetting();
        }

        /// <summary>アンチウイルスの設定</summary>
        public BzArea_SimpleSetting SimpleAntivirus { get; set; }
    }
}
