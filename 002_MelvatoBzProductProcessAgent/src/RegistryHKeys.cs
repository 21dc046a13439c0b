using Melvato.Util;

namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>レジストリ操作要求のハイブ番号（AgentLocalControl が送る RegistryUtil.Hkey の値）</summary>
    public enum RegistryHKeys
    {
        CurrentUserItemId = RegistryUtil.Hkey.CURRENT_USER,
        ClassesRootHKEYItemId = RegistryUtil.Hkey.CLASSES_ROOT,
        LocalMachineItemId = RegistryUtil.Hkey.LOCAL_MACHINE,
        UsersItemId = RegistryUtil.Hkey.USERS,
        CurrentConfigItemId = RegistryUtil.Hkey.CURRENT_CONFIG,
    }
}
