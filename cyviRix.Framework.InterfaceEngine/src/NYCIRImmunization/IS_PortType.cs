// The WCF client of the immunization information system's SOAP service (CDC IIS interface) as Transmitter_NYCIR calls it:
// the IS_PortType contract with connectivityTest and submitSingleMessage, and IS_PortTypeClient.
namespace cyviRix.Framework.InterfaceEngine.NYCIRImmunization {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:cdc:iisb:2011", ConfigurationName="NYCIRImmunization.IS_PortType")]
    public interface IS_PortType {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:cdc:iisb:2011:connectivityTest", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        string connectivityTest(string echoBack);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:cdc:iisb:2011:submitSingleMessage", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        string submitSingleMessage(string username, string password, string facilityID, string hl7Message);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class IS_PortTypeClient : System.ServiceModel.ClientBase<IS_PortType>, IS_PortType {
        
        public IS_PortTypeClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public string connectivityTest(string echoBack) {
            return base.Channel.connectivityTest(echoBack);
        }
        
        public string submitSingleMessage(string username, string password, string facilityID, string hl7Message) {
            return base.Channel.submitSingleMessage(username, password, facilityID, hl7Message);
        }
    }
}
