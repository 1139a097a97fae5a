/*
 * Runs a job that drains two database queues of interface messages in a fixed order: first it
 * consumes received HL7 messages, then it generates outgoing HL7 messages from pending action
 * records. Each queue is read through one long-lived object context. Every item is processed,
 * saved or marked as failed in its own fresh context, so one bad item does not stop the batch.
 * Before either pass, a license check counts active interfaces and may write an error report. That
 * check never blocks processing. Generation also gives special handling to a DO_NOT_PROCESS
 * sentinel, to ORM partner remapping, to DFT03 tracking rows and to four QRDA-style export
 * folders.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using Neo.Core;
using cyviRix.Framework.Util;
using cyviRix.Framework.Interfaces;
using cyviRix.Framework.XmlGenerators;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies;
using cyviRix.JobEngine.Jobs;
using cyviRix.Framework.Exceptions;
using System.Diagnostics;
using cyviRix.Framework.InterfaceEngine.Util;
using FrameworkBO.Util;

namespace cyviRix.Framework.InterfaceEngine
{
    /// <summary>
    /// Job that processes and generates messages
    /// </summary>
    public class MessageProcessor : cyviRix.JobEngine.Jobs.JobBase
    {
        /// <summary>
        /// One static logger shared by every instance; ConsumeMessages checks its debug flag to
        /// decide whether to echo progress to the console.
        /// </summary>
        protected static log4net.ILog logger = cyviRix.Framework.Util.Logging.MyLogger;
        /// <summary>
        /// Sentinel a generating processor returns instead of message XML; GenerateMessages then
        /// deletes the new HL7Message and its action type object instead of saving it.
        /// </summary>
        public const string DO_NOT_PROCESS = "DO_NOT_PROCESS";

        /// <summary>
        /// Maximum number of received messages fetched per run; GetFetchSpecification copies it
        /// into FetchLimit, and subclasses may change it since it is protected.
        /// </summary>
        protected int _fetchMessageLimit;

        public MessageProcessor() : base()
        {
            // The default limit of 200 means a backlog larger than that is worked off over several
            // job runs, oldest first.
            _fetchMessageLimit = 200;
        }

        /// <summary>
        /// Entry point called by the job engine; sParams and the JobHistory record are not read
        /// here.
        /// </summary>
        public override void StartJob(cyviRix.Prm.BusinessObject.JobHistory eo, IDBContext dbCntx, string sParams)
        {
            // Any exception that escapes both passes is logged once and rethrown wrapped in a
            // DeveloperException, so the job engine sees a failed run.
            try
            {
                // Runs before any queue work; it can write an ErrorReport row but only returns
                // normally, so a license shortfall never stops messages from flowing.
                InterfaceValidation.Validate(dbCntx);

                // The error buffer and both counters are shared by reference between the two
                // passes, so totals accumulate across consumption and generation.
                System.Text.StringBuilder errors = new System.Text.StringBuilder();
                int numprocessed = 0;
                int numerrors = 0;

                //messages that have been consumed (input and output)
                ConsumeMessages(dbCntx, ref numprocessed, ref numerrors, errors);

                //create messages that will be sent (output)
                GenerateMessages(dbCntx, ref numprocessed, ref numerrors, errors);
            }
            catch (System.Exception ex)
            {
                // Logs the full exception before wrapping it, so the original stack is kept in the
                // log even if the caller discards the wrapper.
                cyviRix.Framework.Util.Logging.LogException(logger, "MessageProcessor exception: " , ex);
                throw new DeveloperException("MessageProcessor Do not log.", ex);
            }
        }

        /// <summary>
        /// Builds the query for inbound work: rows in RECEIVED status that are not ERA, capped at
        /// _fetchMessageLimit and ordered by LastModifiedDate ascending so the oldest messages are
        /// consumed first; virtual so a subclass can narrow or widen the selection.
        /// </summary>
        protected virtual FetchSpecification GetFetchSpecification(MessagesToConsumeFactory factory)
        {
            FetchSpecification spec = new FetchSpecification(factory.EntityMap);
            // ERA messages are excluded here even when RECEIVED, so nothing in this pass ever
            // picks them up.
            spec.Qualifier = Qualifier.Format("Status={0} AND MessageType != {1}", HL7MessageStatus.RECEIVED, HL7MessageType.ERA);
            spec.FetchLimit = _fetchMessageLimit;
            spec.SortOrderings = new PropertyComparer[] { new PropertyComparer(MessagesToConsume.LastModifiedDateProperty, SortDirection.Ascending) };

            return spec;
        }

        /// <summary>
        /// Consumes each fetched message with the processor class named by its definition.
        /// Per-message failures are caught, counted and written back to the HL7Message as ERROR,
        /// and the loop then moves on to the next message.
        /// </summary>
        protected void ConsumeMessages(IDBContext dbCntx, ref int numprocessed, ref int numerrors, System.Text.StringBuilder errors)
        {           

            // This outer context only holds the fetched list; every write below happens in a
            // separate short-lived context, so a failed save for one message cannot leave pending
            // changes that the next message's save would carry along.
            using (ObjectContext context = dbCntx.GetObjectContext(this.GetType().ToString(), true))
            {
                MessagesToConsumeFactory factory = new MessagesToConsumeFactory(context);
                FetchSpecification spec = GetFetchSpecification(factory);

                IEntityObjectList<MessagesToConsume> list = factory.Find(spec);

                foreach (MessagesToConsume eo in list)
                {
                    IInterfaceProcessor interfaceProcessor = null;

                    try
                    {

                        // The console echo is tied to the logger's debug level, so it appears only
                        // when debug logging is on.
                        if (logger.IsDebugEnabled)
                        {
                            Console.WriteLine(string.Format("Processing: {0}", eo.HL7MessageUid));
                        }

                        LogError.LogToInterfaceEngineLog_Debug("Processor.ConsumeMessages - " + eo.MessageEvent +" - "+ eo.HL7MessageUid.ToString());

                        HL7Message message = eo.HL7Message;

                        // A row without XmlMessage cannot be parsed, so it is marked ERROR without
                        // creating a processor; it counts toward neither numprocessed nor
                        // numerrors.
                        if (message.IsDBNullValue("XmlMessage"))
                        {
                            string errormessage = "HL7Message row does not contain data in XMLMessage column.  HL7MessageUid = '" + message.HL7MessageUid.ToString() + "'";
                            LogError.LogToInterfaceEngineLog_Error(errormessage);

                            // A fresh context reloads the message by uid, so this status change is
                            // saved on its own and is independent of the listing context.
                            using (ObjectContext newContext = dbCntx.GetObjectContext(this.GetType().ToString(), true))
                            {
                                HL7Message mesg = new HL7MessageFactory(newContext).FindObject(eo.HL7MessageUid);
                                mesg.Status = HL7MessageStatus.ERROR;
                                // Clears RetryTime and sets RetryMinutes to 64 alongside the ERROR
                                // status before saving.
                                mesg.SetProperty(HL7Message.RetryTimeProperty, null);
                                mesg.RetryMinutes = 64;
                                newContext.SaveChanges();
                            }
                            // Skips to the next queued message without running the processor or
                            // the catch block below.
                            continue;
                        }

                        //create the processor
                        
                        if (eo.MessageXmlDefinition != null)
                        {
                            LogError.LogToInterfaceEngineLog_Debug("Creating processor of type " + eo.ProcessorAQN);
                            // The processor type comes from the assembly-qualified name on the
                            // queue row; if that type cannot be created or does not implement
                            // IInterfaceProcessor, the `as` cast yields null.
                            interfaceProcessor = global::Framework.Activation.TypeResolver.CreateInstance(eo.ProcessorAQN) as IInterfaceProcessor;

                            if (interfaceProcessor == null)
                            {
                                string errorMessage = "Could not create processor. MessageEvent=" + eo.MessageEvent + "   HL7PartnerMessageUid=" + eo.HL7PartnerMessageUid.ToString() + "   Processor AQN=" + eo.ProcessorAQN;
                                // Thrown inside the per-message try, so it ends up in the catch
                                // below, which marks the HL7Message as ERROR with this text.
                                throw new ProcessorException(errorMessage);
                            }
                        }
                        else
                        {
                            // A queue row whose MessageXmlDefinition is missing takes the same
                            // error path as a processor that cannot be created.
                            throw new ProcessorException("Could not load the MessageXmlDefinition " + eo.HL7PartnerMessageUid.ToString());
                        }

                        LogError.LogToInterfaceEngineLog_Debug("Processor.ConsumeMessages - Creating object context - "+ eo.HL7MessageUid.ToString());

                        // The processor receives its own context and the queue row; the processor
                        // decides whether and when to save changes in this context.
                        using (ObjectContext newContext = dbCntx.GetObjectContext(this.GetType().ToString(), true))
                        {
                            LogError.LogToInterfaceEngineLog_Debug("Processor.ConsumeMessages - object context created - " + eo.HL7MessageUid.ToString());

                            // The stopwatch covers only ConsumeMessage, not processor creation or
                            // context setup.
                            Stopwatch sw = new Stopwatch();
                            sw.Start();

                            //have at her
                            interfaceProcessor.ConsumeMessage(newContext, eo.MessageXmlDefinition, eo);

                            sw.Stop();
                            // Only ORU messages get the timing line; e.g. 2500 elapsed ms is
                            // logged as 2.5 seconds.
                            if (eo.MessageType == "ORU")
                            {
                                // Re-reads the message in the processor's context so the logged
                                // Status reflects what the processor set; if the lookup returns
                                // null the status is shown as "?".
                                HL7Message mesg = new HL7MessageFactory(newContext).FindObject(eo.HL7MessageUid);
                                string s = string.Format("Finished processing ORU in {0} seconds. HL7MessageUid = {1}. Status = {2}.", sw.ElapsedMilliseconds / 1000.0, eo.HL7MessageUid.ToString(), mesg == null ? "?" : mesg.Status.ToString());
                                LogError.LogToInterfaceEngineLog_Debug(s);
                            }
                        }
                        // Counts only messages whose processor returned without throwing.
                        numprocessed++;
                    }
                    catch (System.Exception ex)
                    {
                        
                        // Error handling uses yet another fresh context so that partial changes
                        // the processor made in its own context are not saved together with the
                        // error status.
                        using (ObjectContext newContext = dbCntx.GetObjectContext(this.GetType().ToString(), true))
                        {
                            LogError.LogToInterfaceEngineLog_Error(ex.Message);

                            numerrors++;
                            logger.Error("Unexpected error occured during processing message " + eo.HL7MessageUid.ToString(), ex);

                            // The job assembly's version goes into the error text, which ties a
                            // stored error to the build that produced it.
                            string message = "Unexpected error (" + GetType().Assembly.GetName().Version.ToString() + "): " + ex.Message;
                            System.Exception newEx = new System.Exception(message, ex);
                            errors.Append(ErrorMessage.FullErrorMessage(newEx));

                            //get the HL7 message and mark it as invalid
                            HL7MessageFactory messageFactory = new HL7MessageFactory(newContext);
                            // Reloads the message by the queue row's uid rather than reusing
                            // eo.HL7Message, so the update is tracked by newContext.
                            HL7Message message2 = messageFactory.FindObject(eo.HL7MessageUid);
                            // GenerateError is called with ERROR, and Status is then set to ERROR
                            // explicitly before the save.
                            message2.GenerateError(HL7MessageStatus.ERROR, newEx);
                            message2.Status = HL7MessageStatus.ERROR;
                            newContext.SaveChanges();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Serialises the queue row's identifying fields into a small ATO document with child
        /// elements ObjectUid, ObjectType, ActionType, PartnerMessageUid and MessageContextXml. The
        /// result is stored on the generated HL7Message as OriginalAtoXml.
        /// </summary>
        protected string GenerateAtoXml(MessagesToGenerate ato)
        {
            XmlDocument xmldoc = new XmlDocument();
            
            //create parent
            XmlNode parent = xmldoc.CreateElement("ATO");
            // The ATO element is the document's only root, so every field element below is
            // appended under it.
            xmldoc.AppendChild(parent);

            //add elements
            XmlElement objectUid = xmldoc.CreateElement("ObjectUid");
            parent.AppendChild(objectUid);
            objectUid.InnerText = ato.ObjectUid.ToString();

            XmlElement objectType = xmldoc.CreateElement("ObjectType");
            parent.AppendChild(objectType);
            objectType.InnerText = ato.ObjectType;

            XmlElement actionType = xmldoc.CreateElement("ActionType");
            parent.AppendChild(actionType);
            actionType.InnerText = ato.ActionType;

            XmlElement pmuid = xmldoc.CreateElement("PartnerMessageUid");
            parent.AppendChild(pmuid);
            pmuid.InnerText = ato.HL7PartnerMessageUid.ToString();

            XmlElement contexttext = xmldoc.CreateElement("MessageContextXml");
            parent.AppendChild(contexttext);
            // Assigned through InnerText, so any markup in MessageContextXML is escaped and stored
            // as text rather than as child nodes.
            contexttext.InnerText = ato.MessageContextXML;

            // No XML declaration node is created, so the returned string starts directly with the
            // ATO element.
            return xmldoc.OuterXml;
        }

        /// <summary>
        /// Turns each pending MessagesToGenerate row into a new HL7Message: it creates the message
        /// as VALIDATED, asks the processor for XML, then either discards it (sentinel) or saves it
        /// as SAVED with partner remapping and tracking. After the per-row try/catch, it runs four
        /// QRDA-style folder checks for the same row.
        /// </summary>
        protected void GenerateMessages(IDBContext dbCntx, ref int numprocessed, ref int numerrors, System.Text.StringBuilder errors)
        {
            // The outer context is used for the listing, for the structure preload and for the
            // QRDA sections; each message's own writes use newContext.
            using (ObjectContext context = dbCntx.GetObjectContext(this.GetType().ToString(), true))
            {
                MessagesToGenerateFactory factory = new MessagesToGenerateFactory(context);
                // No qualifier, limit or ordering is set, so every row the MessagesToGenerate
                // factory maps is fetched in one batch.
                FetchSpecification spec = new FetchSpecification(factory.EntityMap);

                IEntityObjectList<MessagesToGenerate> list = factory.Find(spec);

                foreach (MessagesToGenerate eo in list)
                {
                    // Declared outside the try so the catch can look up the HL7Message created for
                    // this row; while it is still Guid.Empty, no HL7Message has been created yet.
                    Guid hl7MessageUid = Guid.Empty;

                    try
                    {
                        IInterfaceProcessor interfaceProcessor = null;
                        //create a processor and let them have at it
                        
                        if (eo.MessageXmlDefinition != null)
                        {
                            logger.Debug("$$$$$$$$ messageXmlDefinition $$$$$$$$$$");
                            
                            // When the definition carries no FieldMappingTable, the interface
                            // message structure rows for this partner message are loaded into the
                            // outer context, sorted by FieldXPath.
                            if (eo.MessageXmlDefinition.IsDBNullValue(MessageXmlDefinition.FieldMappingTableProperty))
                            {
                                // Clears the loaded mark for InterfaceMessageStructure before the
                                // fetch and sets it again afterwards, so the fetch runs against
                                // the database for each row that needs it.
                                context.UnMarkAsLoaded(typeof(InterfaceMessageStructure));
                                FetchSpecification iSpec = new FetchSpecification(ObjectContext.EntityMapFactory.GetMap(typeof(InterfaceMessageStructure), true));       // dont clone list
                                iSpec.Qualifier = Qualifier.Format(InterfaceMessageStructure.HL7PartnerMessageUidProperty + "={0}", eo.HL7PartnerMessageUid);
                                iSpec.SortOrderings = new PropertyComparer[] { new PropertyComparer(InterfaceMessageStructure.FieldXPathProperty, SortDirection.Ascending) };
                                
                                InterfaceMessageStructureFactory tempFact = new InterfaceMessageStructureFactory(context);
                                // The returned list is not kept; the fetch is done for its effect
                                // on the outer context.
                                tempFact.Find(iSpec);

                                context.MarkAsLoaded(typeof(InterfaceMessageStructure));
                            }
                            
                            logger.Debug("ProcessorAQN is" + eo.MessageXmlDefinition.ProcessorAQN);
                            // Unlike ConsumeMessages, a null processor here is only logged; the
                            // later call on interfaceProcessor then throws inside this try, and
                            // the catch below handles it.
                            interfaceProcessor = global::Framework.Activation.TypeResolver.CreateInstance(eo.MessageXmlDefinition.ProcessorAQN) as IInterfaceProcessor;
                            if (interfaceProcessor == null)
                            {
                                logger.Debug("!!! Processor is NULL");
                            }
                        }
                        else
                        {
                            // Thrown before any HL7Message exists, so hl7MessageUid is still empty
                            // when the catch runs.
                            throw new ProcessorException("Could not load the MessageXmlDefinition " + eo.HL7PartnerMessageUid.ToString());
                        }

                        logger.Debug("$$$$$$$$$$$$$$$ calling processor.GenerateMessage() $$$$$$ " + eo.ObjectUid.ToString());
                        logger.Debug("Object type is " + eo.ObjectType);
                        logger.Debug("Action type is " + eo.ActionType);
                        using (ObjectContext newContext = dbCntx.GetObjectContext(this.GetType().ToString(), true))
                        {
                            HL7MessageFactory msf = new HL7MessageFactory(newContext);
                            // The new message's uid is read from the created object before its
                            // first save, so it is available to the catch even if generation fails
                            // later.
                            HL7Message hl7message = msf.CreateObject();
                            // Captures the source row as ATO XML before generation, so a saved
                            // message always records what it was built from.
                            string originalMessageXML = GenerateAtoXml(eo);

                            hl7message.OriginalAtoXml = originalMessageXML;
                            hl7message.OriginalObjectType = eo.ObjectType;
                            hl7message.OriginalObjectUid = eo.ObjectUid;
                            hl7message.OriginalActionType = eo.ActionType;

                            hl7MessageUid = hl7message.HL7MessageUid;

                            hl7message.HL7PartnerMessageUid = eo.HL7PartnerMessageUid;

                            // Four partner names, compared case-insensitively; for these partners
                            // the message takes LastModifiedByUid from the action type object
                            // rather than keeping whatever CreateObject set.
                            if (String.Compare(eo.HL7PartnerMessage.HL7Partner.Name, "QRDA Partner", true) == 0 ||
                                String.Compare(eo.HL7PartnerMessage.HL7Partner.Name, "QRDA Aggregate", true) == 0 ||
                                String.Compare(eo.HL7PartnerMessage.HL7Partner.Name,"MUIIQRDA Partner",true)==0 ||
                                String.Compare(eo.HL7PartnerMessage.HL7Partner.Name,"MUIIQRDA Aggregate Partner",true)==0)
                            {
                                HL7ActionTypeObject hl7ActionTypeCheck=(new HL7ActionTypeObjectFactory(newContext)).FindObject(eo.HL7ActionTypeObjectUid);
                                hl7message.LastModifiedByUid = hl7ActionTypeCheck.LastModifiedByUid;
                            }
                           
                            // Saved as VALIDATED before the processor runs, so a row exists for
                            // the catch to find and annotate if generation throws.
                            hl7message.Status = HL7MessageStatus.VALIDATED;
                            newContext.SaveChanges();

                            //Mark the hl7message if we are processing base64 content.
                            if (interfaceProcessor is IBase64VisitNoteProcessor)
                            {
                                // A second processor instance of the same type is created through
                                // the base64 interface, and it receives the job's IDBContext, the
                                // outer context and the new message's uid in place of the object
                                // type, action type and context XML.
                                IBase64VisitNoteProcessor b64Processor = global::Framework.Activation.TypeResolver.CreateInstance(eo.MessageXmlDefinition.ProcessorAQN) as IBase64VisitNoteProcessor;
                                hl7message.XmlMessage = b64Processor.GenerateMessage(dbCntx, context, hl7MessageUid, eo.HL7ActionTypeObjectUid, eo.ObjectUid, eo.MessageXmlDefinition);
                            }
                            else
                            {
                                // Every other processor receives the per-message context plus the
                                // row's object, action and context XML, and returns the message
                                // text.
                                hl7message.XmlMessage = interfaceProcessor.GenerateMessage(newContext, eo.MessageXmlDefinition, eo.ObjectUid, eo.ObjectType, eo.ActionType, eo.MessageContextXML, eo.HL7ActionTypeObjectUid);
                            }

                            // A processor signals "nothing to send" by returning the sentinel; the
                            // empty-string check means an empty result is never treated as the
                            // sentinel.
                            if (!string.IsNullOrEmpty(hl7message.XmlMessage) && hl7message.XmlMessage == (DO_NOT_PROCESS))
                            {
                                // Both the just-saved HL7Message and its action type object are
                                // deleted, so the request leaves no queue entry behind.
                                hl7message.Delete(true);

                                HL7ActionTypeObjectFactory hl7ActionTypeFact = new HL7ActionTypeObjectFactory(newContext);
                                HL7ActionTypeObject hl7ActionType = hl7ActionTypeFact.FindFirst(HL7ActionTypeObject.HL7ActionTypeObjectUidProperty + "={0}", eo.HL7ActionTypeObjectUid);
                                hl7ActionType.Delete(true);
                                newContext.SaveChanges();
                                // The continue also skips the four QRDA sections below for this
                                // row.
                                continue;
                            }
                            else
                            {
                                // ORM orders are re-pointed at a partner message uid chosen by the
                                // partner's ExternalId, with four specific ids each mapped to
                                // their own ORMO01 class constant; any other id falls back to
                                // ORM's uid. Non-ORM messages keep the row's partner message uid.
                                if (eo.ActionType == Hl7ATOActionType.ORM)
                                {
                                    if (hl7message.HL7PartnerMessage.HL7Partner.ExternalId == "PAML")
                                    {
                                        hl7message.HL7PartnerMessageUid = new Guid(MessageAssemblies.ORMO01_Emdeon.Hl7PartnerMessageUid);
                                    }
                                    else if (hl7message.HL7PartnerMessage.HL7Partner.ExternalId == "PONS")
                                    {
                                        hl7message.HL7PartnerMessageUid = new Guid(ORMO01_Orchard.Hl7PartnerMessageUid);
                                    }
                                    else if (hl7message.HL7PartnerMessage.HL7Partner.ExternalId == "Meditech")
                                    {
                                        hl7message.HL7PartnerMessageUid = new Guid(ORMO01_Meditech.Hl7PartnerMessageUid);
                                    }
                                    else if (hl7message.HL7PartnerMessage.HL7Partner.ExternalId == "Seltaza")
                                    {
                                        hl7message.HL7PartnerMessageUid = new Guid(ORMO01_Seltaza.Hl7PartnerMessageUid);
                                    }
                                    else
                                    {
                                        hl7message.HL7PartnerMessageUid = new Guid(ORM.Hl7PartnerMessageUid);
                                    }
                                }
                                else
                                {
                                    hl7message.HL7PartnerMessageUid = eo.HL7PartnerMessageUid;
                                }

                                // SAVED replaces VALIDATED only on this success path; a failure
                                // before the next save leaves the row VALIDATED.
                                hl7message.Status = HL7MessageStatus.SAVED;

                                //Simulate ATO coming back.
                                if (eo.ActionType != Hl7ATOActionType.ORM)
                                {
                                    HL7ActionTypeObjectFactory talFact = new HL7ActionTypeObjectFactory(newContext);
                                    HL7ActionTypeObject hl7ActionType = talFact.FindFirst(HL7ActionTypeObject.HL7ActionTypeObjectUidProperty + "={0}", eo.HL7ActionTypeObjectUid);
                                    if (hl7ActionType != null)
                                        hl7ActionType.Delete(true);
                                }

                                // This single save persists the XML, the final partner message
                                // uid, the SAVED status and the deletion of the action type object
                                // together.
                                newContext.SaveChanges();

                                // Update the SuperbillProcedure.DFTDateTimeGenerated to show that it was generated.
                                // Of all the interface processors, InterfaceEngine.MessageAssembles.DFT03
                                // is the only one that uses SuperbillProceduresGenerated.
                                if (interfaceProcessor.GetType() == typeof(DFT03))
                                {
                                    DFT03 dft03 = (DFT03)interfaceProcessor;
                                    if (dft03.SuperbillProceduresGenerated != null)
                                    {
                                        // Each procedure uid is stamped with the local time and
                                        // given a tracking row, and the changes are saved after
                                        // every uid rather than once at the end.
                                        foreach (Guid sbUid in dft03.SuperbillProceduresGenerated)
                                        {
                                            SuperbillProcedure sbProc = new SuperbillProcedureFactory(newContext).FindObject(sbUid);
                                            if (sbProc != null)
                                            {
                                                sbProc.DFTGeneratedDateTime = DateTime.Now;
                                            }

                                            // Create or update the HL7MessageTracking so that the HL7Message can find the associated SuperbillProcedure.
                                            HL7MessageTracking msgTrack = new HL7MessageTrackingFactory(newContext).FindFirst("HL7MessageUid = {0} and ObjectUid = {1}", hl7message.HL7MessageUid, sbUid);
                                            // Find-or-create keyed on message uid plus object uid,
                                            // so running this loop twice for the same message
                                            // updates one tracking row instead of adding a
                                            // duplicate.
                                            if (msgTrack == null)
                                            {
                                                msgTrack = new HL7MessageTrackingFactory(newContext).CreateObject();
                                            }
                                            msgTrack.HL7MessageUid = hl7message.HL7MessageUid;
                                            // Takes the uid from the navigated HL7PartnerMessage,
                                            // so after ORM remapping it reflects the remapped
                                            // partner message.
                                            msgTrack.HL7PartnerMessageUid = hl7message.HL7PartnerMessage.HL7PartnerMessageUid;
                                            msgTrack.ObjectType = ObjectType.SuperbillProcedure;
                                            msgTrack.ObjectUid = sbUid;
                                            
                                            newContext.SaveChanges();
                                        }
                                    }
                                }

                            } // else
                            //message is not DO_NOT_PROCESS
                        }
                    }
                    catch (System.Exception ex)
                    {
                        System.Console.WriteLine("$$$$$$$$$$$$$$      Exception  $$$$$$$$$$$");
                        System.Console.WriteLine(ex.Message);
                        // Failure handling uses a fresh context so that unsaved changes from the
                        // failed attempt are not written; counters and the errors buffer are not
                        // updated on this path.
                        using (ObjectContext newContext = dbCntx.GetObjectContext(this.GetType().ToString(), true))
                        {
                            logger.Error("Exception in GenerateMessage()", ex);

                            HL7MessageErrorFactory errorFactory = new HL7MessageErrorFactory(newContext);

                            // Existing error rows for this action type object decide below whether
                            // a new error is created or the earlier one is updated.
                            IEntityObjectList<HL7MessageError> messages = errorFactory.Find("ActionTypeObjectUid={0}", eo.HL7ActionTypeObjectUid);

                            HL7ActionTypeObject hl7ActionType = new HL7ActionTypeObjectFactory(newContext).FindFirst(HL7ActionTypeObject.HL7ActionTypeObjectUidProperty + "={0}", eo.HL7ActionTypeObjectUid);
                            if (hl7ActionType != null)
                            {
                                // Flags the action type object, which stays in place, so the
                                // failed request remains recorded.
                                hl7ActionType.ProcessingError = true;
                            }


                            //If we can some how find the hl7Message go ahead and mark the error
                            HL7Message hl7message = new HL7MessageFactory(newContext).FindObject(hl7MessageUid);
                            // If generation failed before the HL7Message was created, no message
                            // is found and only the ProcessingError flag is saved.
                            if (hl7message != null)
                            {
                                System.Exception newEx = new System.Exception(ErrorMessage.FullExceptionAndStack(ex));

                                // For a first failure the message itself carries the error and
                                // stays VALIDATED; on a repeat failure the stored error text and
                                // date are refreshed and this attempt's message is deleted, so
                                // repeated failures leave one error row.
                                if (messages.Count == 0)
                                {
                                    hl7message.GenerateATOError(HL7MessageStatus.VALIDATED, newEx, eo.HL7ActionTypeObjectUid);
                                }
                                else
                                {
                                    messages[0].Error = ErrorMessage.FullExceptionAndStack(ex);
                                    messages[0].LastModifiedDate = DateTime.Now;
                                    hl7message.Delete();
                                }
                            }

                            newContext.SaveChanges();
                        }
                    }

                    #region QRDA
                    // Runs after the try/catch for every row that did not hit the sentinel
                    // continue, whether or not generation succeeded; it matches only when this
                    // row's action type object also belongs to one fixed partner message uid. This
                    // section and the three below sit outside the try, so an exception here
                    // reaches StartJob's catch and ends the pass.
                    HL7ActionTypeObject hl7ActionTypeQRDA = (new HL7ActionTypeObjectFactory(context)).FindFirst(HL7ActionTypeObject.HL7ActionTypeObjectUidProperty + "={0} AND "+ HL7ActionTypeObject.HL7PartnerMessageUidProperty +"= {1}", eo.HL7ActionTypeObjectUid,new Guid("8A144BF4-9DCB-4E1A-B9D0-0772550D3484"));
                    if(hl7ActionTypeQRDA !=null)
                    {
                        HL7Partner hl7PartnerQRDA = (new HL7PartnerFactory(context)).FindFirst("Name = {0} ", "QRDA Partner");
                        if(hl7PartnerQRDA!=null)
                        {
                            FetchSpecification<UserPRM> fsLogin2 = new FetchSpecification<UserPRM>();
                            fsLogin2.Qualifier = Qualifier.Format(PersonBase.PersonUidProperty + " = {0}", hl7ActionTypeQRDA.LastModifiedByUid);
                            fsLogin2.IncludeLargeProperties = new string[] { UserPRMBase.SettingsProperty };
                            FetchSpecification<UserPRM> spec2 = fsLogin2;
                            // The user is the person recorded as LastModifiedByUid on the action
                            // type object, loaded with its Settings large property.
                            UserPRM loggedInUser = (UserPRM)   (new UserPRMFactory(context)).FindFirst(spec2);
                            //load directory for the current day
                            string directoryNameQRDA = dbCntx.Database + "_" + loggedInUser.Login.ToString()+"_"+String.Format("{0:yyyyMMdd}", DateTime.Now);

                            string pathQRDA;
                            // With no SendMessageDirectory on the partner, the path falls back to
                            // a QRDA folder under the machine-wide application data directory.
                            if (string.IsNullOrEmpty(hl7PartnerQRDA.SendMessageDirectory))
                            {
                                pathQRDA = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\QRDA\\" + directoryNameQRDA;
                            }
                            else
                            {
                                pathQRDA = hl7PartnerQRDA.SendMessageDirectory.ToString() + "\\" + directoryNameQRDA;
                            }

                            System.IO.DirectoryInfo directoryQRDA = new System.IO.DirectoryInfo(pathQRDA);
                            // Nothing here creates the folder; the utility is constructed only
                            // when the day's folder already exists.
                            if (directoryQRDA.Exists)
                            {
                                QRDAUtil qRDAUtil = new QRDAUtil(hl7ActionTypeQRDA.HL7PartnerMessageUid, hl7ActionTypeQRDA.LastModifiedByUid,
                                                                 dbCntx,
                                                            directoryQRDA,
                                                            pathQRDA, directoryNameQRDA
                                                                );
                            }

                        }

                    }
                    #endregion

                    #region QRDAAggregate
                    // Same pattern as the QRDA section, with a different fixed partner message uid
                    // and a different partner name.
                    HL7ActionTypeObject hl7ActionTypeQRDAAggregate = (new HL7ActionTypeObjectFactory(context)).FindFirst(HL7ActionTypeObject.HL7ActionTypeObjectUidProperty + "={0} AND " + HL7ActionTypeObject.HL7PartnerMessageUidProperty + "= {1}", eo.HL7ActionTypeObjectUid, new Guid("D4F325FA-1FAD-41E9-ADC6-2A6C2874AD20"));
                    if (hl7ActionTypeQRDAAggregate != null)
                    {
                        HL7Partner hl7PartnerQRDAAggregate = (new HL7PartnerFactory(context)).FindFirst("Name = {0} ", "QRDA Aggregate");
                        if (hl7PartnerQRDAAggregate != null)
                        {
                            FetchSpecification<UserPRM> fsLogin2 = new FetchSpecification<UserPRM>();
                            fsLogin2.Qualifier = Qualifier.Format(PersonBase.PersonUidProperty + " = {0}", hl7ActionTypeQRDAAggregate.LastModifiedByUid);
                            fsLogin2.IncludeLargeProperties = new string[] { UserPRMBase.SettingsProperty };
                            FetchSpecification<UserPRM> spec2 = fsLogin2;
                            UserPRM loggedInUser = (UserPRM)(new UserPRMFactory(context)).FindFirst(spec2);
                            //load directory for the current day
                            string directoryNameQRDAAggregate = dbCntx.Database + "_" + loggedInUser.Login.ToString() + "_" + String.Format("{0:yyyyMMdd}", DateTime.Now);

                            string pathQRDAAggregate;
                            if (string.IsNullOrEmpty(hl7PartnerQRDAAggregate.SendMessageDirectory))
                            {
                                // The fallback subfolder here is QRDAA, which keeps aggregate
                                // output apart from the per-patient QRDA folder.
                                pathQRDAAggregate = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\QRDAA\\" + directoryNameQRDAAggregate;
                            }
                            else
                            {
                                pathQRDAAggregate = hl7PartnerQRDAAggregate.SendMessageDirectory.ToString() + "\\" + directoryNameQRDAAggregate;
                            }

                            System.IO.DirectoryInfo directoryQRDAAggregate = new System.IO.DirectoryInfo(pathQRDAAggregate);
                            if (directoryQRDAAggregate.Exists)
                            {
                                QRDAAggregateUtil qRDAAggregateUtil = new QRDAAggregateUtil(hl7ActionTypeQRDAAggregate.HL7PartnerMessageUid, hl7ActionTypeQRDAAggregate.LastModifiedByUid,
                                                                 dbCntx,
                                                            directoryQRDAAggregate,
                                                            pathQRDAAggregate, directoryNameQRDAAggregate
                                                                );
                            }

                        }

                    }
                    #endregion

                    #region MUIIQRDA
                    // Same pattern again, matching a third fixed partner message uid and the
                    // partner named MUIIQRDA Partner.
                    HL7ActionTypeObject hl7ActionTypeMUIIQRDA = (new HL7ActionTypeObjectFactory(context)).FindFirst(HL7ActionTypeObject.HL7ActionTypeObjectUidProperty + "={0} AND " + HL7ActionTypeObject.HL7PartnerMessageUidProperty + "= {1}", eo.HL7ActionTypeObjectUid, new Guid("76D7BB15-0751-40C2-A12C-195AFD191DFF"));
                    if (hl7ActionTypeMUIIQRDA != null)
                    {
                        HL7Partner hl7PartnerMUIIQRDA = (new HL7PartnerFactory(context)).FindFirst("Name = {0} ", "MUIIQRDA Partner");
                        if (hl7PartnerMUIIQRDA != null)
                        {
                            FetchSpecification<UserPRM> fsLoginMUIIQRDA = new FetchSpecification<UserPRM>();
                            fsLoginMUIIQRDA.Qualifier = Qualifier.Format(PersonBase.PersonUidProperty + " = {0}", hl7ActionTypeMUIIQRDA.LastModifiedByUid);
                            fsLoginMUIIQRDA.IncludeLargeProperties = new string[] { UserPRMBase.SettingsProperty };
                            FetchSpecification<UserPRM> spec3 = fsLoginMUIIQRDA;
                            UserPRM loggedInUserMUIIQRDA = (new UserPRMFactory(context)).FindFirst(spec3);
                            //load directory for the current day
                            string directoryNameMUIIQRDA = dbCntx.Database + "_" + loggedInUserMUIIQRDA.Login.ToString() + "_" + String.Format("{0:yyyyMMdd}", DateTime.Now);

                            string pathMUIIQRDA;
                            if (string.IsNullOrEmpty(hl7PartnerMUIIQRDA.SendMessageDirectory))
                            {
                                // Falls back to a MUIIQRDA subfolder when the partner has no send
                                // directory.
                                pathMUIIQRDA = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\MUIIQRDA\\" + directoryNameMUIIQRDA;
                            }
                            else
                            {
                                pathMUIIQRDA = hl7PartnerMUIIQRDA.SendMessageDirectory.ToString() + "\\" + directoryNameMUIIQRDA;
                            }

                            System.IO.DirectoryInfo directoryMUIIQRDA = new System.IO.DirectoryInfo(pathMUIIQRDA);
                            if (directoryMUIIQRDA.Exists)
                            {
                                MUIIQRDAUtil mUIIQRDAUtil = new MUIIQRDAUtil(hl7ActionTypeMUIIQRDA.HL7PartnerMessageUid, hl7ActionTypeMUIIQRDA.LastModifiedByUid,
                                                                 dbCntx,
                                                            directoryMUIIQRDA,
                                                            pathMUIIQRDA, directoryNameMUIIQRDA
                                                                );
                            }
                        }
                    }
                    #endregion 

                    #region MUIIQRDAAggregate
                    // The fourth section reuses the MUIIQRDA variable names but matches its own
                    // fixed partner message uid and the aggregate partner name.
                    HL7ActionTypeObject hl7ActionTypeMUIIQRDA2 = (new HL7ActionTypeObjectFactory(context)).FindFirst(HL7ActionTypeObject.HL7ActionTypeObjectUidProperty + "={0} AND " + HL7ActionTypeObject.HL7PartnerMessageUidProperty + "= {1}", eo.HL7ActionTypeObjectUid, new Guid("84575DD6-5EEC-4450-AC6B-557E497FC4F5"));
                    if (hl7ActionTypeMUIIQRDA2 != null)
                    {
                        HL7Partner hl7PartnerMUIIQRDA = (new HL7PartnerFactory(context)).FindFirst("Name = {0} ", "MUIIQRDA Aggregate Partner");
                        if (hl7PartnerMUIIQRDA != null)
                        {
                            FetchSpecification<UserPRM> fsLoginMUIIQRDA = new FetchSpecification<UserPRM>();
                            fsLoginMUIIQRDA.Qualifier = Qualifier.Format(PersonBase.PersonUidProperty + " = {0}", hl7ActionTypeMUIIQRDA2.LastModifiedByUid);
                            fsLoginMUIIQRDA.IncludeLargeProperties = new string[] { UserPRMBase.SettingsProperty };
                            FetchSpecification<UserPRM> spec3 = fsLoginMUIIQRDA;
                            UserPRM loggedInUserMUIIQRDA = (new UserPRMFactory(context)).FindFirst(spec3);
                            //load directory for the current day
                            string directoryNameMUIIQRDA = dbCntx.Database + "_" + loggedInUserMUIIQRDA.Login.ToString() + "_" + String.Format("{0:yyyyMMdd}", DateTime.Now);

                            string pathMUIIQRDA;
                            if (string.IsNullOrEmpty(hl7PartnerMUIIQRDA.SendMessageDirectory))
                            {
                                // Uses a MUIIQRDA3 subfolder as its fallback, which keeps it apart
                                // from the per-patient MUIIQRDA folder.
                                pathMUIIQRDA = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\MUIIQRDA3\\" + directoryNameMUIIQRDA;
                            }
                            else
                            {
                                pathMUIIQRDA = hl7PartnerMUIIQRDA.SendMessageDirectory.ToString() + "\\" + directoryNameMUIIQRDA;
                            }

                            System.IO.DirectoryInfo directoryMUIIQRDA = new System.IO.DirectoryInfo(pathMUIIQRDA);
                            if (directoryMUIIQRDA.Exists)
                            {
                                MUIIQRDAAggregateUtil mUIIQRDAAggregateUtil = new MUIIQRDAAggregateUtil(hl7ActionTypeMUIIQRDA2.HL7PartnerMessageUid, hl7ActionTypeMUIIQRDA2.LastModifiedByUid,
                                                                 dbCntx,
                                                            directoryMUIIQRDA,
                                                            pathMUIIQRDA, directoryNameMUIIQRDA
                                                                );
                            }
                        }
                    }
                    #endregion
                }
            }
        }

        // Validates the interface count against the license count.
        private static class InterfaceValidation
        {
            /// <summary>
            /// Static, so the last successful check time is shared by every MessageProcessor in the
            /// process and is lost on restart, which forces a fresh check.
            /// </summary>
            private static DateTime _lastVerified = DateTime.MinValue;
            /// <summary>
            /// Throttles failure reports separately from successful checks, so a persistent
            /// shortfall writes at most one report per 12 hours.
            /// </summary>
            private static DateTime _lastReport = DateTime.MinValue;

            /// <summary>
            /// A passing result is cached for 12 hours; a failing result is not cached, so while
            /// counts fail every job run queries both counts again and relies on GenerateReport's
            /// own throttle.
            /// </summary>
            public static void Validate(IDBContext dbContext)
            {
                if (_lastVerified.AddHours(12) > DateTime.UtcNow)
                    return;

                var licenseCount = GetLicenseCount(dbContext);
                var interfaceCount = GetInterfaceCount(dbContext);

                // Passes only when licenses strictly exceed interfaces; e.g. 3 licenses and 3
                // interfaces gives 3 > 3 false, so a report is attempted.
                if (licenseCount > interfaceCount)
                {
                    _lastVerified = DateTime.UtcNow;
                    return;
                }

                GenerateReport(dbContext, licenseCount, interfaceCount);
            }

            private static int GetLicenseCount(IDBContext dbContext)
            {
                LicenseVerification lv = new LicenseVerification();
                // The total is the sum of the two license tiers, IFTIER1 and IFTIER2.
                return lv.GetLicenseCount(dbContext, "IFTIER1") + lv.GetLicenseCount(dbContext, "IFTIER2");
            }

            private static int GetInterfaceCount(IDBContext dbContext)
            {
                using (var context = dbContext.GetObjectContext("InterfaceValidation", true))
                {
                    // Counts only active partners whose translator is this engine's HL7Translator
                    // type; partners using another translator are not counted.
                    return new HL7PartnerFactory(context).Find(
                        "Inactive = 0 AND TranslatorAQN = 'cyviRix.Framework.InterfaceEngine.HL7Translator, InterfaceEngine'").Count;
                }
            }

            private static void GenerateReport(IDBContext dbContext, int licenseCount, int interfaceCount)
            {
                // Returns without writing if a report was already written within the last 12
                // hours.
                if (_lastReport.AddHours(12) > DateTime.UtcNow)
                    return;

                // The timestamp is set before the save, so a save that throws still suppresses
                // further report attempts for 12 hours.
                _lastReport = DateTime.UtcNow;

                using (var context = dbContext.GetObjectContext("InterfaceValidation", true))
                {
                    var er = new ErrorReportFactory(context).CreateObject();
                    er.ComputerName = Environment.MachineName;
                    er.Message = "Interface Validation Failed";
                    er.Text = $"Number of licenses is less than the number of active interfaces{Environment.NewLine}LicenseCount = {licenseCount}, InterfaceCount = {interfaceCount}";
                    // Each null-conditional step falls back to "undefined" when there is no entry
                    // assembly or version, so the report is still saved.
                    er.Version = (System.Reflection.Assembly.GetEntryAssembly()?.GetName()?.Version?.ToString() ?? "undefined");
                    context.SaveChanges();
                }
            }
        }
    }
}
