/*
 * Pulls observation result (ORU) messages from ActX and stores each one as a received HL7 message.
 * StartJob reads the ActX partner's REST settings: credentials, the Corepoint URL, and the test or
 * live URL that TestMode selects. It asks an ActXRepository for the raw messages and runs each
 * through Receive, which builds the record and has the translator chosen by Translator encode the
 * text to XML. Every new record is linked to the partner's ORU message definition, and all are
 * saved in one SaveChanges call at the end. Nothing happens when the ActX partner is not found.
 */
using cyviRix.JobEngine.Jobs;
using cyviRix.Prm.BusinessObject;
using cyviRix.Prm.BusinessObject.Support.GlobalObjectFactory;
using cyviRix.Framework.Interfaces;
using Neo.Core;
using Neo.Framework;
using RestClients.ActX;
using RestClients.ActX.JsonObjects;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using ApplicationServer.Interfaces;
using Framework.Activation;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    using UserInfo = RestClients.ActX.JsonObjects.UserInfo;

    class ActXReceiveORUResults : JobBase
    {
        public override void StartJob(JobHistory eo, IDBContext dbContext, string sParams)
        {
            // Every factory below shares this context, so the final SaveChanges persists all
            // messages created in the loop.
            ObjectContext oc = dbContext.GetObjectContext("ActXContext", true);
            HL7Partner hl7Partner = new HL7PartnerFactory(oc).FindFirst("HL7PartnerUid = {0}", SystemGuid.ActXPartner);
            UserInfo ui = null;
            string corepointURL = "";
            string url = "";
            if (hl7Partner != null)
            {
                try
                {
                    // RestTabXML that is not well-formed XML throws here, before any setting is
                    // read, and the catch then leaves ui null.
                    XElement element = XElement.Parse(hl7Partner.RestTabXML);
                    ui = new UserInfo();
                    ui.EntityID = hl7Partner.GetRestTabValue("ActXClientID");
                    ui.EntitySecret = hl7Partner.GetRestTabValue("ActXClientSecret");
                    ui.PartnerID = hl7Partner.GetRestTabValue("ActXPartnerID");
                    ui.PartnerSecret = hl7Partner.GetRestTabValue("ActXPartnerSecret");

                    corepointURL = hl7Partner.GetRestTabValue("CorepointURL");

                    if (hl7Partner.TestMode)
                    {
                        url = hl7Partner.GetRestTabValue("ActXTestURL");
                    }
                    else
                    {
                        url = hl7Partner.GetRestTabValue("ActXURL");
                    }

                }
                catch (Exception e)
                {
                    
                    logger.Error("An exception occurred while loading the Rest Settings from HL7Partner.", e);
                }
                // A null ui is only logged, and execution continues to the request below.
                if (ui == null)
                {
                    logger.Error("An exception occurred while loading the Rest Settings from HL7Partner.", new Exception());
                }

                // Get observation results (ORU) from ActX as a list of raw HL7 messages (if any)
                ActXRepository actXRepo = new ActXRepository(corepointURL,url, hl7Partner.TestMode, ui,null);
                List<string> rawMessages = actXRepo.requestORUPatientResults();

                // The partner's ORU message definition; its Uid is stamped on every record created
                // below.
                HL7PartnerMessage partnerMessage = new HL7PartnerMessageFactory(oc).FindFirst("HL7PartnerUid = {0} AND MessageType = {1}", SystemGuid.ActXPartner, "ORU");
                HL7MessageFactory factory = new HL7MessageFactory(oc);
                IInterfaceTranslator obj = Translator(hl7Partner);
                TranslatorMessage msg;
                msg.Output = null;
                msg.MessageType = null;
                msg.MessageEvent = null;
                string patientName = null;

                // The same patientName variable goes by ref into every Receive call as parseError,
                // so each Encode sees whatever the previous call left there.
                foreach (string rawMsg in rawMessages)
                {
                    HL7Message hl7Message = Receive(factory, obj, hl7Partner, rawMsg, out msg, ref patientName);
                    hl7Message.HL7PartnerMessageUid = partnerMessage.HL7PartnerMessageUid;
                }
                oc.SaveChanges();
            }
            
        }

        /// <summary>
        /// The partner's translator: its TranslatorAQN, by default the HL7 v2 one.
        /// </summary>
        internal static IInterfaceTranslator Translator(HL7Partner hl7Partner)
        {
            string translatorAqn = hl7Partner.TranslatorAQN;
            if (string.IsNullOrEmpty(translatorAqn))
            {
                // This assembly-qualified name is used when the partner names no translator.
                translatorAqn = "cyviRix.Framework.InterfaceEngine.HL7Translator, InterfaceEngine";
            }
            // Because of the as cast, a type that does not implement IInterfaceTranslator yields
            // null rather than an exception.
            return TypeResolver.CreateInstance(translatorAqn) as IInterfaceTranslator;
        }

        /// <summary>
        /// A new received message of the raw text: Status Received and the XML the translator encodes (msg gives the
        /// encoded type and event, parseError the translator's error).
        /// </summary>
        internal static HL7Message Receive(HL7MessageFactory factory, IInterfaceTranslator obj, HL7Partner hl7Partner, string rawMsg, out TranslatorMessage msg, ref string parseError)
        {
            HL7Message hl7Message = factory.CreateObject();
            hl7Message.RawMessage = rawMsg;
            // The record is only created in the factory's context here, and saving is left to the
            // caller.
            hl7Message.Status = HL7MessageStatus.Received;

            // Encode raw HL7 messages into XML
            msg = obj.Encode(hl7Partner, rawMsg, ref parseError);

            // Only Output is stored on the record; the encoded type and event reach the caller
            // through msg.
            hl7Message.XmlMessage = msg.Output;
            return hl7Message;
        }
    }
}
