using System;
using System.IO;
using System.Xml;
using ApplicationServer.Interfaces;
using cyviRix.Framework.InterfaceEngine.Extensions;
using cyviRix.Framework.Interfaces;
using cyviRix.JobEngine.Jobs;
using cyviRix.Prm.BusinessObject;
using Framework.Activation;
using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    /// <summary>
    /// Receives a partner's messages (the application server's listener, lost and written from the pieces it joined).
    /// MethodParams: &lt;Control HL7PartnerUid="" WebServiceListenerAQN="" UserName="" Password=""/&gt;. Each run
    /// stores every message of each file in the partner's ReceiveMessageDirectory as ActXReceiveORUResults stores its
    /// results, for the partner message of its type and event, and deletes the file (one without a message, such as a
    /// report a message names, stays); then the IWebServiceListener named, if any, receives the partner's transmission.
    /// </summary>
    public class HL7PartnerListener : JobBase, IInterfaceListener
    {
        private string webServiceListenerAQN;
        private string userName;
        private string password;

        public override void StartJob(JobHistory eo, IDBContext dbContext, string sParams)
        {
            XmlNode control = GetXmlNodes(sParams).SelectSingleNode("Control");
            webServiceListenerAQN = GetValue(control, "WebServiceListenerAQN");
            userName = GetValue(control, "UserName");
            password = GetValue(control, "Password");
            int numprocessed = 0;
            int numerrors = 0;
            string errors = "";
            // new Guid throws unless HL7PartnerUid holds a valid GUID, so a bad value ends the run
            // before any file is read.
            Listen(dbContext, new Guid(GetValue(control, "HL7PartnerUid")), ref numprocessed, ref numerrors, ref errors);
            // Each error starts with a line break, so the counts come first and every error
            // follows on its own line, e.g. "2 message(s) received, 1 in error" then one error
            // line.
            _statusMsg = numprocessed + " message(s) received, " + numerrors + " in error" + errors;
        }

        public void Listen(IDBContext dbContext, Guid hl7PartnerUid, ref int numprocessed, ref int numerrors, ref string errors)
        {
            using (ObjectContext objectContext = dbContext.GetObjectContext("Listener", true, null))
            {
                HL7Partner partner = new HL7PartnerFactory(objectContext).FindObject(hl7PartnerUid);
                IInterfaceTranslator translator = ActXReceiveORUResults.Translator(partner);
                ICustomTranslator customTranslator = translator as ICustomTranslator;
                // Without a custom translator, messages are split where the standard HL7 MSH
                // header starts.
                string startOfMessage = customTranslator != null ? customTranslator.GetStartOfMessageString() : "MSH|^~";
                // No directory set means no files, but the web service listener below still runs.
                foreach (string file in string.IsNullOrEmpty(partner.ReceiveMessageDirectory) ? new string[0] : Directory.GetFiles(partner.ReceiveMessageDirectory))
                {
                    var messages = new FileMessageStream(File.ReadAllText(file)).ReadMessages(startOfMessage);
                    // A file yielding no message is skipped before the delete, so it stays in the
                    // directory.
                    if (messages.Count == 0)
                    {
                        continue;
                    }
                    foreach (string rawMsg in messages)
                    {
                        TranslatorMessage msg;
                        string parseError = null;
                        HL7Message message = ActXReceiveORUResults.Receive(new HL7MessageFactory(objectContext), translator, partner, rawMsg, out msg, ref parseError);
                        HL7PartnerMessage partnerMessage = new HL7PartnerMessageFactory(objectContext).FindFirst(
                            "Inactive = 0 AND Receive = 1 AND MessageType = {0} AND MessageEvent = {1} AND HL7PartnerUid = {2}", msg.MessageType, msg.MessageEvent, hl7PartnerUid);
                        // A parse error is kept over the missing partner message, so each failed
                        // message reports one cause.
                        if (partnerMessage == null && parseError == null)
                        {
                            parseError = "The message type " + msg.MessageType + " with event " + msg.MessageEvent + " could not be found for partner " + partner.Name;
                        }
                        if (partnerMessage != null)
                        {
                            message.HL7PartnerMessageUid = partnerMessage.HL7PartnerMessageUid;
                        }
                        if (parseError == null)
                        {
                            numprocessed++;
                        }
                        else
                        {
                            message.GenerateError(HL7MessageStatus.Error, new Exception(parseError));
                            numerrors++;
                            errors += Environment.NewLine + parseError;
                        }
                    }
                    // Saving before deleting means a failed save leaves the file in place to be
                    // read again on the next run.
                    objectContext.SaveChanges();
                    File.Delete(file);
                }
                if (!string.IsNullOrEmpty(webServiceListenerAQN))
                {
                    ((IWebServiceListener)TypeResolver.CreateInstance(webServiceListenerAQN)).ProcessTransmission(partner, objectContext, userName, password);
                }
            }
        }
    }
}
