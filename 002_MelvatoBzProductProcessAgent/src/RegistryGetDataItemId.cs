using Melvato.Util;

namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>レジストリ文字列取得要求のリスト内の位置</summary>
    public enum RegistryGetDataItemId
    {
        HKeyItemId = 0,
        SubKeyItemId = 1,
        RegNameItemId = 2,
        DefaultValueItemId = 3,
    }
}
