/*
 * Pairs a machine ID, tagged ResponseXml "device_id", with the group fields Gpid, Gpcatid and
 * Gpname as plain settable properties.
 */
using Melvato.BzProduct.Common;
using System;

namespace Melvato.BzProduct.Functional.ServerInterface.Machine
{
    public class GroupLinkData
    {
        [ResponseXml("device_id")]
        public String Mcid{ get; set;}
        public long Gpid { get; set; }
        public long Gpcatid { get; set; }
        public String Gpname { get; set; }
    }
}
