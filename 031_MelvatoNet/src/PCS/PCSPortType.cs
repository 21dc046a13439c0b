namespace Melvato.Net.PCS
{
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://pcs.carnival.example", ConfigurationName="PCS.PCSPortType")]
    internal interface PCSPortType
    {
        [System.ServiceModel.OperationContractAttribute(Action="urn:disconnect", ReplyAction="urn:disconnectResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(PCSProtocolConversionException), Action="urn:disconnectPCSProtocolConversionException", Name="PCSProtocolConversionException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        disconnectResponse disconnect(disconnectRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:disconnect", ReplyAction="urn:disconnectResponse")]
        System.IAsyncResult Begindisconnect(disconnectRequest request, System.AsyncCallback callback, object asyncState);

        disconnectResponse Enddisconnect(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:download", ReplyAction="urn:downloadResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(PCSProtocolConversionException), Action="urn:downloadPCSProtocolConversionException", Name="PCSProtocolConversionException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        downloadResponse download(downloadRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:download", ReplyAction="urn:downloadResponse")]
        System.IAsyncResult Begindownload(downloadRequest request, System.AsyncCallback callback, object asyncState);

        downloadResponse Enddownload(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action="urn:send", ReplyAction="urn:sendResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(PCSProtocolConversionException), Action="urn:sendPCSProtocolConversionException", Name="PCSProtocolConversionException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        sendResponse send(sendRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:send", ReplyAction="urn:sendResponse")]
        System.IAsyncResult Beginsend(sendRequest request, System.AsyncCallback callback, object asyncState);

        sendResponse Endsend(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:upload", ReplyAction="urn:uploadResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(PCSProtocolConversionException), Action="urn:uploadPCSProtocolConversionException", Name="PCSProtocolConversionException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        uploadResponse upload(uploadRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:upload", ReplyAction="urn:uploadResponse")]
        System.IAsyncResult Beginupload(uploadRequest request, System.AsyncCallback callback, object asyncState);

        uploadResponse Endupload(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:connectAndConfirmMaxCon", ReplyAction="urn:connectAndConfirmMaxConResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(PCSProtocolConversionException), Action="urn:connectAndConfirmMaxConPCSProtocolConversionException", Name="PCSProtocolConversionException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        connectAndConfirmMaxConResponse connectAndConfirmMaxCon(connectAndConfirmMaxConRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:connectAndConfirmMaxCon", ReplyAction="urn:connectAndConfirmMaxConResponse")]
        System.IAsyncResult BeginconnectAndConfirmMaxCon(connectAndConfirmMaxConRequest request, System.AsyncCallback callback, object asyncState);

        connectAndConfirmMaxConResponse EndconnectAndConfirmMaxCon(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:connect", ReplyAction="urn:connectResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(PCSProtocolConversionException), Action="urn:connectPCSProtocolConversionException", Name="PCSProtocolConversionException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        connectResponse connect(connectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:connect", ReplyAction="urn:connectResponse")]
        System.IAsyncResult Beginconnect(connectRequest request, System.AsyncCallback callback, object asyncState);
        
        connectResponse Endconnect(System.IAsyncResult result);
    }
}
