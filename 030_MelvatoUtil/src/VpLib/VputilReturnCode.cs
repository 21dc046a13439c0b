namespace Melvato.Util.VpLib
{
    /// <summary>
    /// Starting at 6001 keeps these above every MeReturnCode value.
    /// </summary>
    public enum VputilReturnCode : uint
    {
        // It was already on.
        ALREADY_POWERON            = 6001,
    }
}
