/*
 * Byte codes for special boot commands: NOP is zero, the forced boot choices run 1 to 5, and one
 * member sits apart at 193.
 */
namespace Melvato.Util.VpLib
{
    public enum SpecialCommandType : byte
    {
        NOP = 0,
        ForcePxeBoot = 1,
        ForceHardDriveBoot = 2,
        ForceHardDriveSafeModeBoot = 3,
        ForceDiagnosticsBoot = 4,
        ForceCdOrDvdBoot = 5,
        IntelOemCommand = 193,
    }
}
