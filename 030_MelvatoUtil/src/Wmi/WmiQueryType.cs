/*
 * Query kinds; Select is the only member and, being zero, is also the default of an unset field.
 */
namespace Melvato.Util.Wmi
{
    public enum WmiQueryType : int
    {
        Select = 0
    }
}
