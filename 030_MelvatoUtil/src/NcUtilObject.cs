namespace Melvato.Util
{
    /// <summary>
    /// Base class of the utility classes of Melvato.Util.
    /// </summary>
    public class NcUtilObject
    {
    }
}
