using System;
using System.Xml.Serialization;

namespace Melvato.BzProduct.Functional.SecurityCheck.Offline.Xml
{
    /// <summary>
    /// One machine to check. Each one is written as a repeated TargetMachine element under the
    /// root, with its device id as an attribute.
    /// </summary>
    [System.Serializable]
    public class TargetMachine
    {
        /// <summary>
        /// DeviceId
        /// </summary>
        [XmlAttribute("deviceid")]
        public string DeviceId { get; set; }
        /// <summary>
        /// Asset number
        /// </summary>
        public string AssetNo { get; set; }
        /// <summary>
        /// Machine Type
        /// </summary>
        public string MachineType { get; set; }
        /// <summary>
        /// Username
        /// </summary>
        public string UserName { get; set; }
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
    }
}
