/*
 * Holds the values returned for a machine: identifiers, the A1 and A2 strings, an access token,
 * locale and asset ID. Every property, including CloningAutoNumErrFlag, is a string starting null.
 */
using Melvato.BzProduct.Common;
using System;

namespace Melvato.BzProduct.Functional.ServerInterface.Machine
{
    public class MachineResponseData
    {
        public String DeviceId { set; get; }
        public String A1 { set; get; }
        public String A2 { set; get; }
        public String Uuid { set; get; }
        public String AccessToken { set; get; }
        public String IOtaid { set; get; }
        public String IOtapass { set; get; }
        public String Locale { set; get; }
        public String AssetId { set; get; }
        public String CloningAutoNumErrFlag { set; get; }
    }
}
