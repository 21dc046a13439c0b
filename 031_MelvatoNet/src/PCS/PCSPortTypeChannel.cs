namespace Melvato.Net.PCS
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    internal interface PCSPortTypeChannel : PCSPortType, System.ServiceModel.IClientChannel
    {
    }
}
