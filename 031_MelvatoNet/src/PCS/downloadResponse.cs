namespace Melvato.Net.PCS
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="downloadResponse", WrapperNamespace="http://pcs.carnival.example", IsWrapped=true)]
    internal partial class downloadResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://pcs.carnival.example", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true)]
        public byte[] @return;

        public downloadResponse()
        {
        }

        public downloadResponse(byte[] @return)
        {
            this.@return = @return;
        }
    }
}
