using System.CodeDom.Compiler;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace cyviRix.Framework.InterfaceEngine.CHS
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "http://nextgen.com/CHS/publicinterface/webservices/", ConfigurationName = "CHS.CHS_Public_InterfaceSoap")]
    public interface CHS_Public_InterfaceSoap
    {
        [OperationContract(Action = "http://nextgen.com/CHS/publicinterface/webservices/SiteRegistration", ReplyAction = "*")]
        SiteRegistrationResponse SiteRegistration(SiteRegistrationRequest request);

        [OperationContract(Action = "http://nextgen.com/CHS/publicinterface/webservices/SendReferral", ReplyAction = "*")]
        SendReferralResponse SendReferral(SendReferralRequest request);

        [OperationContract(Action = "http://nextgen.com/CHS/publicinterface/webservices/RetrieveClosedReferrals", ReplyAction = "*")]
        RetrieveClosedReferralsResponse RetrieveClosedReferrals(RetrieveClosedReferralsRequest request);

        [OperationContract(Action = "http://nextgen.com/CHS/publicinterface/webservices/RetrievePendingReferrals", ReplyAction = "*")]
        RetrievePendingReferralsResponse RetrievePendingReferrals(RetrievePendingReferralsRequest request);

        [OperationContract(Action = "http://nextgen.com/CHS/publicinterface/webservices/ClosedReferralProcessed", ReplyAction = "*")]
        ClosedReferralProcessedResponse ClosedReferralProcessed(ClosedReferralProcessedRequest request);

        [OperationContract(Action = "http://nextgen.com/CHS/publicinterface/webservices/SimulateClosingReferral", ReplyAction = "*")]
        SimulateClosingReferralResponse SimulateClosingReferral(SimulateClosingReferralRequest request);

        [OperationContract(Action = "http://nextgen.com/CHS/publicinterface/webservices/Hello", ReplyAction = "*")]
        HelloResponse Hello(HelloRequest request);

        [OperationContract(Action = "http://nextgen.com/CHS/publicinterface/webservices/TestCB", ReplyAction = "*")]
        TestCBResponse TestCB(TestCBRequest request);

        [OperationContract(Action = "http://nextgen.com/CHS/publicinterface/webservices/ProcessReferral", ReplyAction = "*")]
        ProcessReferralResponse ProcessReferral(ProcessReferralRequest request);

        [OperationContract(Action = "http://nextgen.com/CHS/publicinterface/webservices/AddAttachment", ReplyAction = "*")]
        AddAttachmentResponse AddAttachment(AddAttachmentRequest request);

        [OperationContract(Action = "http://nextgen.com/CHS/publicinterface/webservices/RetrieveCCR", ReplyAction = "*")]
        RetrieveCCRResponse RetrieveCCR(RetrieveCCRRequest request);

        [OperationContract(Action = "http://nextgen.com/CHS/publicinterface/webservices/SendCCR", ReplyAction = "*")]
        SendCCRResponse SendCCR(SendCCRRequest request);

        [OperationContract(Action = "http://nextgen.com/CHS/publicinterface/webservices/SendCompressedCCR", ReplyAction = "*")]
        SendCompressedCCRResponse SendCompressedCCR(SendCompressedCCRRequest request);

        [OperationContract(Action = "http://nextgen.com/CHS/publicinterface/webservices/RetrieveCompressedCCR", ReplyAction = "*")]
        RetrieveCompressedCCRResponse RetrieveCompressedCCR(RetrieveCompressedCCRRequest request);

        [OperationContract(Action = "http://nextgen.com/CHS/publicinterface/webservices/CheckForCCR", ReplyAction = "*")]
        CheckForCCRResponse CheckForCCR(CheckForCCRRequest request);

        [OperationContract(Action = "http://nextgen.com/CHS/publicinterface/webservices/CompleteInternalMessage", ReplyAction = "*")]
        CompleteInternalMessage1 UpdateInternalMessage(CompleteInternalMessage request);

        [OperationContract(Action = "http://nextgen.com/CHS/publicinterface/webservices/RetrieveCompressedCCRWithMPI", ReplyAction = "*")]
        RetrieveCompressedCCRWithMPIResponse RetrieveCompressedCCRWithMPI(RetrieveCompressedCCRWithMPIRequest request);
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "FailureCode", Namespace = "http://nextgen.com/CHS/publicinterface/webservices/")]
    public enum FailureCode : int
    {
        [EnumMember]
        None = 0,

        [EnumMember]
        ServerError = 1,

        [EnumMember]
        ReferralNumberNotOnFile = 2,

        [EnumMember]
        ReferralAlreadyClosed = 3,

        [EnumMember]
        ExtendedCode = 4,
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "ResultCode", Namespace = "http://nextgen.com/CHS/publicinterface/webservices/")]
    public enum ResultCode : int
    {
        [EnumMember]
        Success = 0,

        [EnumMember]
        Failure = 1,
    }
}
