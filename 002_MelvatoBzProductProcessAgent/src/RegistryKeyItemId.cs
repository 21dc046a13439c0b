using Melvato.Util;

namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>レジストリ削除・キー確認要求のリスト内の位置</summary>
    public enum RegistryKeyItemId
    {
        HKeyItemId = 0,
        SubKeyItemId = 1,
        RegNameItemId = 2,
    }
}
