namespace Melvato.Net.PCS
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="send", WrapperNamespace="http://pcs.carnival.example", IsWrapped=true)]
    internal partial class sendRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://pcs.carnival.example", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string guid;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://pcs.carnival.example", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string issueDate;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://pcs.carnival.example", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string tenantid1;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://pcs.carnival.example", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string tenantid2;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://pcs.carnival.example", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public byte[] dh;

        public sendRequest()
        {
        }

        public sendRequest(string guid, string issueDate, string tenantid1, string tenantid2, byte[] dh)
        {
            this.guid = guid;
            this.issueDate = issueDate;
            this.tenantid1 = tenantid1;
            this.tenantid2 = tenantid2;
            this.dh = dh;
        }
    }
}
