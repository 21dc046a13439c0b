/*
 * Holds one installed-software record for a device as public fields, most of them strings set to
 * null explicitly.
 */
using System;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Upload
{
    public class UiSoftInfoData
    {
        public string DeviceID = null;
        public string OsID = null;
        /// <summary>
        /// SoftID and ViolateFlag have no initializer, so they start as 0 and false; InstallDate is
        /// a string and starts as null.
        /// </summary>
        public Int32 SoftID;
        public string SoftName = null;
        public string SoftVersion = null;
        public string SoftGUID = null;
        public string InfoType = null;
        public string LicenseInfo = null;
        public string InstallDate;
        public bool ViolateFlag;
        public string Publisher = null;
        public string CollectUser = null;
        public string UserName = null;
        public string UninstallString = null;
    }
}
