/*
 * Wraps a list of MachineEssentialData rows, each giving a device's IDs, PC name, user name and
 * two int OS codes; the list is tagged ResponseXmlList "machine_essential_data".
 */
using Melvato.BzProduct.Common;
using System.Collections.Generic;

namespace Melvato.BzProduct.Functional.ServerInterface.Machine
{
    public class McEssentialResponseData
    {
        public McEssentialResponseData()
        {
            // Starts empty, so callers can add rows or iterate without a null check.
            McEssentialDataList = new List<MachineEssentialData>();
        }
        [ResponseXmlList("machine_essential_data")]
        public List<MachineEssentialData> McEssentialDataList { get; set; }
    }

    public class MachineEssentialData
    {
        public string DeviceId { get; set; }
        public string AssetId { get; set; }
        public string PcName { get; set; }
        public string McUsedUserName { get; set; }
        public int OsStatusCode { get; set; }
        public int OsKind { get; set; }
    }
}
