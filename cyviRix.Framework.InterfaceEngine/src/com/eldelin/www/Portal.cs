// The Portal proxy of the eldelin web service (the part of the wsdl.exe output that was lost), with the operations
// Transmitter_Welvevio calls. The service URL comes from appSettings "com.eldelin.www.Portal".
namespace cyviRix.Framework.InterfaceEngine.com.eldelin.www {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="PortalSoap", Namespace="http://www.eldelin.com/")]
    public partial class Portal : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public Portal() {
            string urlSetting = System.Configuration.ConfigurationManager.AppSettings["com.eldelin.www.Portal"];
            if ((urlSetting != null)) {
                this.Url = urlSetting;
            }
            else {
                this.Url = "http://localhost/Portal.asmx";
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.eldelin.com/cyviRixRadiology", RequestNamespace="http://www.eldelin.com/", ResponseNamespace="http://www.eldelin.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string cyviRixRadiology(string user, string pw) {
            object[] results = this.Invoke("cyviRixRadiology", new object[] {
                        user,
                        pw});
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.eldelin.com/cyviRixAK", RequestNamespace="http://www.eldelin.com/", ResponseNamespace="http://www.eldelin.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void cyviRixAK(string[] messages) {
            this.Invoke("cyviRixAK", new object[] {
                        messages});
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class cyviRixRadiologyCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal cyviRixRadiologyCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
    }
}
