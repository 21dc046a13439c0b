/*
 * Holds the outcome of a file check: an overall result flag, whether the file exists, its version
 * text and its last update time, which may be absent.
 */
using System;

namespace Melvato.BzProduct.Functional.SecurityCheck.Common
{
    /// <summary>
    /// <para># UniversalDiagnosisFileResult</para>
    /// </summary>
    public class UniversalDiagnosisFileResult
    {
        public bool Result { get; set; }

        public bool FileExists { get; set; }

        public string FileVersion { get; set; }

        public DateTime? FileLastUpdate { get; set; }

    }
}
