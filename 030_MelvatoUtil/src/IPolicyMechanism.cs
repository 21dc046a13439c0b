namespace Melvato.Util
{
    /// <summary>
    /// Policy lookup that the framework (Melvato.Common NcPolicy) registers with NcUtilPolicy.
    /// </summary>
    public interface IPolicyMechanism
    {
        /// <summary>Returns the policy value of the key, or null.</summary>
        string GetValue(string key);
    }
}
