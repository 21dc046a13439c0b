namespace Melvato.Util
{
    /// <summary>
    /// Gives the utility layer the environment values of the framework (registered by Melvato.Common NcEnvironment).
    /// </summary>
    public class NcUtilEnvironment : NcUtilObject
    {
        private static IEnvironmentMechanism nenvironment = null;

        public static void RegistEnvironmentMechanism(IEnvironmentMechanism env)
        {
            nenvironment = env;
        }

        /// <summary>
        /// Returns the application's base registry key, or null while no mechanism is registered.
        /// </summary>
        public static string GetAppRegistry()
        {
            if (nenvironment == null)
            {
                return null;
            }
            return nenvironment.GetAppRegistry();
        }
    }
}
