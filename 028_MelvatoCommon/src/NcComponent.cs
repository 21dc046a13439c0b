/*
 * Gives each application and product a distinct single bit so that values can be combined with
 * bitwise OR and tested with a mask. Many alternative spellings are mapped onto those same bits.
 * Aliases add no new bits and compare equal to the member they name.
 */
using System;

namespace Melvato.Common {
    /// <summary>
    /// With Flags, a combination such as Console | Agent (0x200 | 0x100 = 0x300) formats as a
    /// comma-separated list of names rather than 768.
    /// </summary>
    [Flags]
    public enum NcComponent {
        /// <summary>
        /// Zero has no bits, so any value's HasFlag(None) returns true; test for None with ==
        /// instead.
        /// </summary>
        None                        = 0,

        // [Applications]
        MainProgram                 = 0x10000000,
        Server                      = 0x00000400,

        Console                     = 0x00000200,
        Agent                       = 0x00000100,

        Manual                      = 0x00000800,
        AppPacking                  = 0x00008000,
        Tool                        = 0x00000001,

        SroAgent                    = 0x00010000,
        SroConsole                  = 0x00040000,
        SroServer                   = 0x00020000,

        // [Products]
        QuickUpdate                 = 0x00100000,
        QupAgent                    = 0x00200000,
        QupServer                   = 0x00400000,
        INetSecAgent                = 0x00800000,
        SkCoopAgent                 = 0x01000000,
        LLConsole                   = 0x02000000,

        // [Other spellings used by callers]
        ManagementConsole           = Console,
        /// <summary>
        /// Aliases share their target's bit, so a Console mask check also matches Win32App, and
        /// ToString may print any name sharing the value.
        /// </summary>
        COMPONENT_GROUP_CONSOLE_KEY = Console,
        Win32App                    = Console,
        BzAgCtrl                    = Console,
        EasyAgent                   = Agent,
        ProcessAgent                = Agent,
        LogTransfer                 = Agent,
        Security                    = Agent,
        SecurityHelper              = Agent,
        SubAgent                    = Agent,
        BzPresOnline                = Agent,
        W_COMPONENT_BIZSTATION      = Agent,
        BZ_DMZ                      = Agent,
        UpdateAgent                 = QupAgent,
        EPNet                       = Server,
        NcC                         = Tool,
        Other                       = Tool,
        BzPresOffline               = Tool,
        BizClient                   = Tool,
        W_COMPONENT_SPTOOL          = Tool,
        オフラインセキュリティチェック = Tool,
        /// <summary>
        /// Spellings that name no component; they compare equal to None.
        /// </summary>
        Invalid                     = None,
        LoccalFile                  = None,
        ManagementAgent             = None,
        Active                      = None,
    }

}
