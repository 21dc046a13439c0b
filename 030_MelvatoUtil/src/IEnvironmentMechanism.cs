namespace Melvato.Util
{
    /// <summary>
    /// Environment lookup that the framework (Melvato.Common NcEnvironment) registers with NcUtilEnvironment.
    /// </summary>
    public interface IEnvironmentMechanism
    {
        /// <summary>Returns the application's base registry key.</summary>
        string GetAppRegistry();
    }
}
