/*
 * Remote control command codes stored as bytes; power actions take 0x10 to 0x13 and boot options
 * 0x21.
 */
namespace Melvato.Util.VpLib
{
    public enum RemoteControlCommandType : byte
    {
        Reset = 0x10,
        PowerUp = 0x11,
        PowerDown = 0x12,
        PowerCycleReset = 0x13,
        SetBootOptions = 0x21,
    }
}
