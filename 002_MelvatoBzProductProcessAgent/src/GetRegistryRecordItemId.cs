using Melvato.Util;

namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>レジストリ値取得要求のリスト内の位置</summary>
    public enum GetRegistryRecordItemId
    {
        HKeyItemId = 0,
        SubKeyItemId = 1,
        RegNameItemId = 2,
        DefaultValueItemId = 3,
        RegDataTypeItemId = 4,
    }
}
