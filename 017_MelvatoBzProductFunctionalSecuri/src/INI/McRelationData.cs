/*
 * Plain data record that links an MCID to an asset number, a machine-type code, a PC name and an
 * upload time.
 */
using System;
namespace Melvato.BzProduct.Functional.SecurityCheck.Offline.INI
{
    public class McRelationData
    {
        /// <summary>
        /// Physical machine
        /// </summary>
        public const string MACHINE_TYPE_PHYSICAL_MACHINE = "0";
        /// <summary>
        /// Virtual machine
        /// </summary>
        public const string MACHINE_TYPE_VIRTUAL_MACHINE = "1";
        /// <summary>
        /// Master image
        /// </summary>
        public const string MACHINE_TYPE_MASTER_IMAGE = "2";

        /// <summary>
        /// Defaults to empty strings, the physical-machine code "0" and DateTime.MinValue, so no
        /// property starts out null.
        /// </summary>
        public McRelationData()
        {
            this.MCID = "";
            this.AssetNo = string.Empty;
            this.MachineType = MACHINE_TYPE_PHYSICAL_MACHINE;
            this.PcName = "";
            // Every constructor except the five-argument one sets this same MinValue, so an unset
            // time cannot be told apart from one passed as MinValue.
            this.UploadDate = DateTime.MinValue;
        }

        /// <summary>
        /// The machine type is stored as given and is not checked against the three constants.
        /// </summary>
        public McRelationData(string mcid, string assetNo, string machieType, string pcName, DateTime uploadDate)
        {
            this.MCID = mcid;
            this.AssetNo = assetNo;
            this.MachineType = machieType;
            this.PcName = pcName;
            this.UploadDate = uploadDate;
        }

        /// <summary>
        /// Same as the five-argument form, except that the upload time is left at
        /// DateTime.MinValue.
        /// </summary>
        public McRelationData(string mcid, string assetNo, string machineType, string pcName)
        {
            this.MCID = mcid;
            this.AssetNo = assetNo;
            this.MachineType = machineType;
            this.PcName = pcName;
            this.UploadDate = DateTime.MinValue;
        }

        //Machine type is not given: set Physical Machine.
        public McRelationData(string mcid, string assetNo, string pcName)
        {
            // Values may be null here, unlike in the parameterless constructor.
            this.MCID = mcid;
            this.AssetNo = assetNo;
            this.MachineType = MACHINE_TYPE_PHYSICAL_MACHINE;
            this.PcName = pcName;
            this.UploadDate = DateTime.MinValue;
        }

        /// <summary>
        /// MCID
        /// </summary>
        public string MCID { get; set; }

        /// <summary>
        /// Asset number
        /// </summary>
        public string AssetNo { get; set; }

        /// <summary>
        /// Machine type
        /// </summary>
        public string MachineType { get; set; }

        /// <summary>
        /// Computer name
        /// </summary>
        public string PcName { get; set; }
        
        /// <summary>
        /// Upload date/time
        /// </summary>
        public DateTime UploadDate { get; set; }
}
}
