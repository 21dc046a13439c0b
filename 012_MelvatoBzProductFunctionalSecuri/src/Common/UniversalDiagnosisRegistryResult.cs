/*
 * Holds the outcome of a registry check: an overall result flag, whether the value exists, and its
 * text as read from the 32-bit and 64-bit views.
 */
namespace Melvato.BzProduct.Functional.SecurityCheck.Common
{
    /// <summary>
    /// <para># UniversalDiagnosisRegistryResult</para>
    /// </summary>
    public class UniversalDiagnosisRegistryResult
    {
        public bool Result { get; set; }

        public bool RegExists { get; set; }

        public string RegValue32 { get; set; }
        public string RegValue64 { get; set; }

    }
}
