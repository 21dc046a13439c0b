/*
 * Returns a device count plus a list of simple machine results tagged ResponseXmlList
 * "machine_simple_data"; the constructor creates that list empty.
 */
using System.Collections.Generic;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Machine
{
    public class SearchMcSimpleResponseData
    {
        public SearchMcSimpleResponseData()
        {
            mcSimpleDataList = new List<MachineSimpleResponseDataEx>();
        }
        public int DeviceCount { get; set; }

        [ResponseXmlList("machine_simple_data")]
        public List<MachineSimpleResponseDataEx> mcSimpleDataList { get; set; }
    }
}
