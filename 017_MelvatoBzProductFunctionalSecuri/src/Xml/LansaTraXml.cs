using System.Collections.Generic;
using System.Xml.Serialization;

namespace Melvato.BzProduct.Functional.SecurityCheck.Offline.Xml
{
    /// <summary>
    /// Root of the settings file. The same type is deserialized from the tool's own file and from
    /// each user's proxy file, so unset members keep their constructor defaults.
    /// </summary>
    [System.Serializable]
    [XmlRoot("LansaTra", IsNullable = false)]
    public class LansaTraXml
    {
        /// <summary>
        /// OutputFolder
        /// </summary>
        [XmlElement("OutputFolder")]
        public string OutputFolder;
        /// <summary>
        /// Tenant language
        /// </summary>
        [XmlElement("TenantLanguage")]
        public string TenantLanguage;

        public LansaTraXml()
        {
            // Defaults are set here because XmlSerializer calls this constructor and leaves absent
            // elements untouched, so a file without them still yields non-null objects and empty
            // strings.
            TargetMachineList = new List<TargetMachine>();
            PolicyName = "";
            PolicyId = 0;
            PolicyVersion = "";
            Proxy = new LansaTraXmlProxy();
            Registry = new LansaTraXmlRegistry();
            UseFunctional = new LansaTraXmlUseFunctional();
            ProductName = "";
            ProductVersion = "";
            Copyright = "";
        }

        /// <summary>
        /// if OfflineTarget == Machine
        /// </summary>
        [XmlElement("TargetMachine")]
        public List<TargetMachine> TargetMachineList { get; set; }


        /// <summary>
        /// Security Check Policy Name
        /// </summary>
        public string PolicyName { get; set; }

        /// <summary>
        /// Security Check Policy Version
        /// </summary>
        public string PolicyVersion { get; set; }

        /// <summary>
        /// Security Check PolicyId
        /// </summary>
        public long PolicyId { get; set; }


        /// <summary>
        /// proxy setting
        /// </summary>
        [XmlElement("Proxy")]
        public LansaTraXmlProxy Proxy { get; set; }

        /// <summary>
        /// registry (setting is management server)
        /// </summary>
        [XmlElement("Registry")]
        public LansaTraXmlRegistry Registry { get; set; }

        /// <summary>
        /// Use Function
        /// </summary>
        [XmlElement("UseFunctional")]
        public LansaTraXmlUseFunctional UseFunctional { get; set; }

        /// <summary>
        /// Use tool Name
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// Use tool Version
        /// </summary>
        public string ProductVersion { get; set; }

        /// <summary>
        /// For copyright.
        /// </summary>
        public string Copyright { get; set; }

        /// <summary>
        /// OfflineTarget Machine/Policy
        /// </summary>
        public int OfflineTarget { get; set; }

        #region constant value
        /// <summary>
        /// Values that OfflineTarget holds; it is stored as an int, so the XML carries 1 or 2
        /// rather than the names.
        /// </summary>
        public enum OFFLINE_TARGET
        {
            MACHINE = 1,
            POLICY = 2,
        }
        #endregion
    }
}
