namespace Melvato.Net.PCS
{
    /// <summary>
    /// サーバ（PCS）がプロトコル変換に失敗した場合に返す SOAP フォールトの内容
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://pcs.carnival.example")]
    internal partial class PCSProtocolConversionException
    {
        private string messageField;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string Message
        {
            get { return this.messageField; }
            set { this.messageField = value; }
        }
    }
}
