using Melvato.Util;

namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>レジストリ設定要求のリスト内の位置</summary>
    public enum RegistryInsertItemId
    {
        HKeyItemId = 0,
        SubKeyItemId = 1,
        RegNameItemId = 2,
        RegDataItemId = 3,
    }
}
