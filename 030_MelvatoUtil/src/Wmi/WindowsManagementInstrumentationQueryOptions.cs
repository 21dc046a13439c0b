/*
 * Combinable query options: each member is one bit, so e.g. Searcher | Distinct gives 0xA, and
 * None means no flags.
 */
using System;

namespace Melvato.Util.Wmi
{
    [Flags]
    public enum WindowsManagementInstrumentationQueryOptions
    {
        None = 0,
        EnumerateDeep = 0x1,
        Searcher = 0x2,
        Impersonation = 0x4,
        Distinct = 0x8,
        InfiniteTimeout = 0x400,
    }
}
