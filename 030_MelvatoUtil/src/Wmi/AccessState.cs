/*
 * Three-state status backed by ushort, where Unknown is zero and so is the default for an unset
 * value.
 */
namespace Melvato.Util.Wmi
{
    public enum AccessState : ushort
    {
        Unknown = 0,
        Active = 1,
        Inactive = 2
    }
}
