namespace Melvato.Net.PCS
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="sendResponse", WrapperNamespace="http://pcs.carnival.example", IsWrapped=true)]
    internal partial class sendResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://pcs.carnival.example", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true)]
        public byte[] @return;

        public sendResponse()
        {
        }

        public sendResponse(byte[] @return)
        {
            this.@return = @return;
        }
    }
}
