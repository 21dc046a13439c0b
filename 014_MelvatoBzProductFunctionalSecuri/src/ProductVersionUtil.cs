/*
 * Copies the four components of a System.Version into the inventory's ProductVersion; a component
 * missing from the source arrives as -1, as with new Version(1, 8).
 */
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using System;

namespace Melvato.BzProduct.Functional.SecurityCheck.InstalledApp
{
    internal class ProductVersionUtil
    {
        public static ProductVersion Convert(Version version)
        {
            return new ProductVersion()
            {
                major = version.Major,
                minor = version.Minor,
                build = version.Build,
                revision = version.Revision
            };
        }
    }
}
