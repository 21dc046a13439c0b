/*
 * Power state codes backed by uint; ON is 0 and OFF is 5, value 13 has no member, and Unknown and
 * Reserved take 14 and 15.
 */
namespace Melvato.Util.VpLib
{
    public enum SystemPowerStateType : uint
    {
        ON = 0,
        Sleep_S1 = 1,
        Sleep_S2 = 2,
        Sleep_S3 = 3,
        Sleep_S4 = 4,
        OFF = 5,
        determinedState = 6,
        MechanicalOff_G3 = 7,
        UnknownSleep = 8,
        Sleep_G1 = 9,
        ForcedOff = 10,
        LegacyOn = 11,
        LegacyOff = 12,
        Unknown = 14,
        Reserved = 15,
    }
}
