/*
 * Registry hive identifiers, backed by uint because 0x80000000 and above exceed int.MaxValue;
 * 0x80000004 has no member.
 */
namespace Melvato.Util.Wmi
{
    // https://msdn.microsoft.com/en-us/library/windows/desktop/aa390788(v=vs.85).aspx
    public enum RegistryKey : uint
    {
        HKEY_CLASSES_ROOT = 0x80000000,
        HKEY_CURRENT_USER = 0x80000001,
        HKEY_LOCAL_MACHINE = 0x80000002,
        HKEY_USERS = 0x80000003,
        HKEY_CURRENT_CONFIG = 0x80000005,
    }
}
