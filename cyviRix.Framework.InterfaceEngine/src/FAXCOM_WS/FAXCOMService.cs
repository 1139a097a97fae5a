// The FAXCOMService proxy and the enums of the Biscom FAXCOM web service (the part of the wsdl.exe output that was lost),
// with the operations BiscomFaxTransmitter calls. The service URL comes from appSettings "FAXCOM_WS.FAXCOMService".
namespace cyviRix.Framework.InterfaceEngine.FAXCOM_WS {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18047")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="FAXCOMServiceSoap", Namespace="www.biscom.com")]
    public partial class FAXCOMService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public FAXCOMService() {
            string urlSetting = System.Configuration.ConfigurationManager.AppSettings["FAXCOM_WS.FAXCOMService"];
            if ((urlSetting != null)) {
                this.Url = urlSetting;
            }
            else {
                this.Url = "http://localhost/FAXCOMService/FAXCOMService.asmx";
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.biscom.com/LogOn", RequestNamespace="www.biscom.com", ResponseNamespace="www.biscom.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResultMessage LogOn(string serverName, string userName, string password, int userType) {
            object[] results = this.Invoke("LogOn", new object[] {
                        serverName,
                        userName,
                        password,
                        userType});
            return ((ResultMessage)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.biscom.com/NewFaxMessage", RequestNamespace="www.biscom.com", ResponseNamespace="www.biscom.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResultMessage NewFaxMessage(int priority, string sendTime, int resolution, string subject, string coverPage, string memo, string senderName, string senderFax, string recipientName, string recipientCompany, string recipientFax, string recipientVoice, string recipientAccount) {
            object[] results = this.Invoke("NewFaxMessage", new object[] {
                        priority,
                        sendTime,
                        resolution,
                        subject,
                        coverPage,
                        memo,
                        senderName,
                        senderFax,
                        recipientName,
                        recipientCompany,
                        recipientFax,
                        recipientVoice,
                        recipientAccount});
            return ((ResultMessage)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.biscom.com/AddAttachment", RequestNamespace="www.biscom.com", ResponseNamespace="www.biscom.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResultMessage AddAttachment(string fileName, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] fileContent) {
            object[] results = this.Invoke("AddAttachment", new object[] {
                        fileName,
                        fileContent});
            return ((ResultMessage)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.biscom.com/SendFax", RequestNamespace="www.biscom.com", ResponseNamespace="www.biscom.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResultMessage SendFax(string sendOptions) {
            object[] results = this.Invoke("SendFax", new object[] {
                        sendOptions});
            return ((ResultMessage)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.biscom.com/ReleaseSession", RequestNamespace="www.biscom.com", ResponseNamespace="www.biscom.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResultMessage ReleaseSession() {
            object[] results = this.Invoke("ReleaseSession", new object[0]);
            return ((ResultMessage)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.biscom.com/GetMessageStatusByUniqueID", RequestNamespace="www.biscom.com", ResponseNamespace="www.biscom.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MessageStatus GetMessageStatusByUniqueID(string uniqueID) {
            object[] results = this.Invoke("GetMessageStatusByUniqueID", new object[] {
                        uniqueID});
            return ((MessageStatus)(results[0]));
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="www.biscom.com")]
    public enum LOGENTRYTYPE {
        
        Information,
        
        Warning,
        
        Error,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="www.biscom.com")]
    public enum PRIORITY {
        
        Low,
        
        Normal,
        
        High,
    }
}
