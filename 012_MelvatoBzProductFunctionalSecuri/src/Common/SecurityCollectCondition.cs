/*
 * Holds the two settings handed to each security collector when it runs.
 */
namespace Melvato.BzProduct.Functional.SecurityCheck.Common
{
    /// <summary>
    /// <para># SecurityCollectCondition</para>
    /// </summary>
    public class SecurityCollectCondition
    {
        public int ProcessPriority { get; set; }

        public bool LogonUser { get; set; }

    }
}
