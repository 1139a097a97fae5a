using System;
using System.IO;
using System.Xml;
using Neo.Core;
using Neo.Framework;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// The generic ORU^R01 lab result processor (lost 007 class, written from its partner subclasses and
    /// the ORUR01_* processors' flow): the partner's laboratory, the PID patient, then per OBR the
    /// ordered (or, with ProcessUnsolicated, a new) ObservationOrder, its results as ObservationValue
    /// rows under a result template, and a desktop message to the ordering provider. The virtual
    /// Special*/Read*/insertAttachement members are the partners' hooks.
    /// </summary>
    public class ORU : ORUBase, IInterfaceProcessor
    {
        /// <summary>
        /// Reloaded for each message, so these fields hold only the current message's state.
        /// </summary>
        protected XmlDocument xMapping = new XmlDocument();
        protected XmlDocument xMessage = new XmlDocument();
        protected HL7Message hl7Message;
        protected string errorMessage = "";
        /// <summary>Set when an OBR's order can be neither found nor created; stops the message.</summary>
        protected bool errorFlag;
        /// <summary>Set by Special_Attachment when the OBR's result is an attachment, not lab values.</summary>
        protected bool isAttachment;
        protected Guid labUid;
        protected string labName = "";

        /// <summary>
        /// Always true; ConsumeMessage sets the message status itself.
        /// </summary>
        public bool HandleErrors
        {
            get { return true; }
        }

        public virtual void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, MessagesToConsume message)
        {
            _objContext = objectContext;
            hl7Message = message.HL7Message;
            // Reset here because the instance fields carry over from the previous message.
            errorMessage = "";
            errorFlag = false;
            // A blank XML message fails before any mapping is loaded.
            if (string.IsNullOrEmpty(message.XmlMessage))
            {
                changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Failed_2, "XML Message is Blank.");
                return;
            }
            xMapping = new XmlDocument();
            xMapping.LoadXml(messageXmlDefinition.FieldMappingTable);
            xMessage = new XmlDocument();
            xMessage.LoadXml(message.XmlMessage);
            // When the partner hook returns false, no status is set here.
            if (!Special_ProcessOnlyOutpatient(objectContext, message))
                return;

            HL7Partner partner = hl7Message.HL7PartnerMessage.HL7Partner;
            labName = partner.Name;
            // The lab is the list item whose ExternalID equals the partner's ExternalId. Without
            // it no OBR is processed and the message fails.
            ListLaboratory laboratory = new ListLaboratoryFactory(objectContext).FindFirst("ExternalID = {0}", partner.ExternalId);
            labUid = laboratory == null ? Guid.Empty : laboratory.LaboratoryUid;
            if (labUid == Guid.Empty)
            {
                errorMessage = "Cannot Find Laboratory " + labName + " for the Message.";
                errorFlag = true;
            }
            else
            {
                string pidError, patientExternalID;
                Guid patientUid = processPID(xMapping, objectContext, xMessage.SelectSingleNode("//PID"), message, out pidError, out patientExternalID);
                errorMessage += pidError;
                // An unknown patient fails the message and no OBR is processed. pidError is kept
                // in the status text either way.
                errorFlag = patientUid == Guid.Empty;
                // Starts at 1 and counts every OBR tried. It is used only as the display order of
                // a newly created visit procedure.
                int displayOrder = 1;
                foreach (XmlNode obrNode in xMessage.SelectNodes("//OBR"))
                {
                    // The first failing OBR stops the rest. Earlier OBRs stay saved, since
                    // processOBR saves each one on its own.
                    if (errorFlag)
                        break;
                    processOBR(objectContext, patientUid, obrNode, displayOrder++);
                }
            }
            // Failed_2 whenever errorFlag is set. Otherwise the status is Processed, still
            // carrying any text collected.
            changeStatus(objectContext, message.HL7MessageUid, errorFlag ? HL7MessageStatus.Failed_2 : HL7MessageStatus.Processed, errorMessage);
        }

        /// <summary>The OBR's order with its header fields, notes and results; saved at the end.</summary>
        private void processOBR(ObjectContext objectContext, Guid patientUid, XmlNode obrNode, int displayOrder)
        {
            // Reset per OBR so an attachment OBR doesn't suppress the results of the next one.
            isAttachment = false;
            ObservationOrder objOO = getObservationOrder(objectContext, patientUid, obrNode, displayOrder);
            if (objOO == null)
            {
                errorFlag = true;
                return;
            }
            string value = ReadField("OBR", "ObservationOrder.LabAccessionNumber", obrNode);
            if (value != "")
                objOO.LabAccessionNumber = value;
            // ExtractDate is also the visit date of an order created by insertNewOrder.
            value = ReadField("OBR", "ObservationOrder.ExtractDate", obrNode);
            if (value != "")
                objOO.ExtractDateTime = FormatToDateTime(value);
            value = ReadField("OBR", "ObservationOrder.ReceiveDate", obrNode);
            // A missing receive date defaults to now, and a missing result date to the receive
            // date. ResultDateTime is therefore always set past this point, which the cast in
            // ProviderMessage relies on.
            objOO.ReceiveDateTime = value != "" ? FormatToDateTime(value) : DateTime.Now;
            value = ReadField("OBR", "ObservationOrder.ResultDate", obrNode);
            objOO.ResultDateTime = value != "" ? FormatToDateTime(value) : (DateTime)objOO.ReceiveDateTime;
            string resultStatusCode = ReadField("OBR", "ObservationOrder.ResultStatusCode", obrNode);
            if (resultStatusCode != "")
                objOO.ResultStatusCode = resultStatusCode;
            value = ReadField("OBR", "ObservationOrder.UrgentTypeID", obrNode);
            // "R" maps to 2 and any other non-empty value to 1. An empty field keeps the stored
            // value.
            if (value != "")
                objOO.UrgentTypeID = (short)(value == "R" ? 2 : 1);

            string notes = "";
            // Each NTE adds one line ending in a newline. With no NTE the order's notes are
            // overwritten with empty text, after SpecialComment.
            foreach (XmlNode nteNode in obrNode.SelectNodes("NTE"))
                notes += FormatRawMessageSpecialCharacters(ReadField("OBR", "ObservationOrder.Notes", nteNode), false) + Environment.NewLine;
            objOO.Notes = SpecialComment(notes);

            // Set before the attachment hook, because AttachFile gives a new group the order's
            // AttachmentTypeUid.
            SetObservationOrderAttachmentType(objectContext, objOO);
            Special_Attachment(objectContext, objOO, obrNode, xMapping);
            XmlNodeList obxNodes = obrNode.SelectNodes(".//OBX");
            // An attachment OBR, or one without OBX, skips the results, the approval and the
            // provider message, but the order is still saved.
            if (!isAttachment && obxNodes.Count > 0)
            {
                // With no matching template a new lab-results template is created. Its name holds
                // the OBR name, the OBX count and a millisecond timestamp, so each created name is
                // distinct.
                ListObservation template = FindMatchingTemplate(objectContext, xMapping, obrNode, objOO);
                if (template == null)
                {
                    template = new ListObservationFactory(objectContext).CreateObject();
                    template.ObservationTypeID = ListObservation.ObservationTypeIDs.LabResults;
                    template.Name = string.Format("{0} - {1} - {2:yyyyMMddHHmmssfff}", ReadField("OBR", "ObservationOrder.Observation.Name", obrNode), obxNodes.Count, DateTime.Now);
                }
                foreach (XmlNode obxNode in obxNodes)
                    processOBX(objectContext, objOO, obxNode, template);
                // Set after all OBX so every value's item is already in the template.
                objOO.ObservationUid = template.ObservationUid;
                // Only an OBR status of "F" marks the order final. Other statuses leave
                // ResultStatusID as it was, which is Incomplete for a new order.
                if (resultStatusCode == "F")
                    objOO.ResultStatusID = (short)ObservationOrder.ResultStatusIDs.Final;
                SetObservationOrderApproval(objOO);
                ProcessOBRAbnormalFlagCode(objOO);
                objOO.ElectronicResult = true;
                // Runs last so the message's review notes get the order's final notes.
                insertMessage(objectContext, objOO);
            }
            objOO.LastModifiedDate = DateTime.Now;
            // Saved per OBR, so a later failing OBR does not undo this one.
            objectContext.SaveChanges(true);
        }

        /// <summary>
        /// The patient's order from this lab by the OBR's tracking number (or the accession number the
        /// order was sent with); with the mapping's ProcessUnsolicated option a result for no known
        /// order gets a new lab visit, visit procedure and order.
        /// </summary>
        private ObservationOrder getObservationOrder(ObjectContext objectContext, Guid patientUid, XmlNode obrNode, int displayOrder)
        {
            string trackingNumber = ReadField("OBR", "ObservationOrder.TrackingNum", obrNode);
            // An empty tracking number never searches; the order can then only be created.
            if (trackingNumber != "")
            {
                // The number may match either the lab's tracking number or the accession number
                // the order was sent with. Only this patient's orders from this lab are searched.
                ObservationOrder objOO = new ObservationOrderFactory(objectContext).FindFirst(
                    "PatientUid = {0} AND LaboratoryUid = {1} AND (TrackingNum = {2} OR CyvirixAccessionNumber = {2})", patientUid, labUid, trackingNumber);
                if (objOO != null)
                    return objOO;
            }
            // Without this mapping option an unmatched result returns null, and the caller fails
            // the message.
            if (GetMessageOption(xMapping, "ProcessUnsolicated"))
                return insertNewOrder(objectContext, patientUid, obrNode, displayOrder);
            errorMessage += "Could not find Observation for Laboratory : " + labName + ", Tracking number " + trackingNumber + ". ";
            return null;
        }

        private ObservationOrder insertNewOrder(ObjectContext objectContext, Guid patientUid, XmlNode obrNode, int displayOrder)
        {
            string cptDescription;
            // The partner hook picks the code; by default it is the OBR's observation ExternalID
            // and name.
            string cptCode = readCptfromXml(objectContext, xMapping, obrNode, labName, out cptDescription);
            if (cptCode == "")
            {
                errorMessage += "CPT Code not found in the Result, so could not create new order. ";
                return null;
            }
            // An unknown code creates a procedure with the code as its ExternalID and the name as
            // both descriptions.
            ListProcedure procedure = new ListProcedureFactory(objectContext).FindFirst("Code = {0}", cptCode);
            if (procedure == null)
            {
                procedure = new ListProcedureFactory(objectContext).CreateObject();
                procedure.Code = cptCode;
                procedure.ExternalID = cptCode;
                procedure.ShortDescription = cptDescription;
                procedure.LongDescription = cptDescription;
                procedure.GenerateObservationOrder = true;
                procedure.UserDefined = (short)ListProcedure.UserDefinedProcedure.No;
            }
            Guid providerUid = FindProvider(objectContext, obrNode, hl7Message);
            XmlNode pv1Node = xMessage.SelectSingleNode("//PV1");
            // The PV1 provider is the fallback when the OBR names none.
            if (providerUid == Guid.Empty && pv1Node != null)
                providerUid = FindProvider(objectContext, pv1Node, hl7Message);
            string visitDateText = ReadField("OBR", "ObservationOrder.ExtractDate", obrNode);
            if (providerUid == Guid.Empty || visitDateText == "")
            {
                // Only a missing visit date adds text here. The default provider lookup takes
                // errorMessage by ref.
                errorMessage += providerUid == Guid.Empty ? "" : "Visit date not found in the Result, so could not create new order. ";
                return null;
            }
            DateTime visitDate = FormatToDateTime(visitDateText);

            // Reuses a visit with the same date and time, patient and provider. Otherwise a new
            // completed lab visit is created.
            Visit visit = new VisitFactory(objectContext).FindFirst("VisitDate = {0} AND PatientUid = {1} AND ProviderUid = {2}", visitDate, patientUid, providerUid);
            if (visit == null)
            {
                visit = new VisitFactory(objectContext).CreateObject();
                visit.PatientUid = patientUid;
                visit.ProviderUid = providerUid;
                visit.VisitDate = visitDate;
                visit.VisitTypeUid = SystemGuid.VisitType_Lab;
                visit.IsCompleted = true;
            }
            // Only a visit procedure for this procedure that is not yet performed is reused.
            VisitProcedure visitProcedure = new VisitProcedureFactory(objectContext).FindFirst("IsPerformed = 0 AND VisitUid = {0} AND ProcedureUid = {1}", visit.VisitUid, procedure.ProcedureUid);
            if (visitProcedure == null)
            {
                visitProcedure = new VisitProcedureFactory(objectContext).CreateObject();
                visitProcedure.VisitUid = visit.VisitUid;
                visitProcedure.Unit = 1;
                visitProcedure.DisplayOrder = displayOrder;
                visitProcedure.SetProcedure(procedure);
                visitProcedure.Name = "(" + procedure.Code + ") " + procedure.ShortDescription;
            }
            ObservationOrder objOO = new ObservationOrderFactory(objectContext).CreateObject();
            objOO.PatientUid = patientUid;
            objOO.VisitUid = visit.VisitUid;
            objOO.VisitProcedureUid = visitProcedure.VisitProcedureUid;
            objOO.LaboratoryUid = labUid;
            objOO.OrderProviderUid = providerUid;
            objOO.OrderDateTime = visitDate;
            // Stored so a later result with the same tracking number finds this order.
            objOO.TrackingNum = ReadField("OBR", "ObservationOrder.TrackingNum", obrNode);
            objOO.ResultStatusID = (short)ObservationOrder.ResultStatusIDs.Incomplete;
            return objOO;
        }

        /// <summary>
        /// One OBX: its observation item (found through the lab's item links by code, else created with
        /// its range), the order's value for that item, and the item's place in the template.
        /// </summary>
        private void processOBX(ObjectContext objectContext, ObservationOrder objOO, XmlNode obxNode, ListObservation template)
        {
            string code = ReadField("OBX", "ObservationValue.ObservationOrder.Observation.ExternalID", obxNode);
            string name = ReadField("OBX", "ObservationValue.ObservationOrder.Observation.Name", obxNode);
            string range = ReadField("OBX", "ObservationValue.ReferenceRange", obxNode);
            string units = ReadField("OBX", "ObservationValue.ObservationItem.Measurement", obxNode);
            ListObservationItem item = null;
            // Scans every item link of the lab and keeps the last match. Codes are compared
            // exactly, including case.
            foreach (RelObservationItemLaboratory link in new RelObservationItemLaboratoryFactory(objectContext).Find("LaboratoryUid = {0}", labUid))
            {
                if (link.ObservationItem != null && link.ObservationItem.ExternalID == code)
                    item = link.ObservationItem;
            }
            if (item == null)
            {
                item = new ListObservationItemFactory(objectContext).CreateObject();
                item.ExternalID = code;
                item.Name = name;
                item.Measurement = units;
                RelObservationItemLaboratory link = new RelObservationItemLaboratoryFactory(objectContext).CreateObject();
                link.LaboratoryUid = labUid;
                link.ObservationItemUid = item.ObservationItemUid;
                // "3.5-5.0" gives min 3.5 and max 5.0. "<10" gives no min and max "<10", while
                // ">60" gives min ">60" and no max. A single value fills both. A dash at position
                // 0 is not a separator, so "-5" fills both with "-5".
                int dash = range.IndexOf('-');
                link.StringMin = dash > 0 ? range.Substring(0, dash).Trim() : range.StartsWith("<") ? "" : range;
                link.StringMax = dash > 0 ? range.Substring(dash + 1).Trim() : range.StartsWith(">") ? "" : range;
            }

            // One value per order and item, so a repeated OBX for the same item, or a resent
            // result, overwrites it.
            ObservationValue objOV = new ObservationValueFactory(objectContext).FindFirst("ObservationOrderUid = {0} AND ObservationItemUid = {1}", objOO.ObservationOrderUid, item.ObservationItemUid);
            if (objOV == null)
            {
                objOV = new ObservationValueFactory(objectContext).CreateObject();
                objOV.ObservationOrderUid = objOO.ObservationOrderUid;
                objOV.ObservationItemUid = item.ObservationItemUid;
                objOV.LaboratoryUid = labUid;
                objOV.VisitUid = objOO.VisitUid;
            }
            objOV.Name = name;
            string displayOrder = ReadField("OBX", "ObservationValue.DisplayOrder", obxNode);
            // An empty field means 0. int.Parse throws on text that isn't a whole number.
            objOV.DisplayOrder = displayOrder == "" ? 0 : int.Parse(displayOrder);
            objOV.ObservationValue = FormatRawMessageSpecialCharacters(ReadField("OBX", "ObservationValue.ObservationValue", obxNode), false);
            objOV.MeasurementUnits = units;
            objOV.ReferenceRange = range;
            string flag = ReadField("OBX", "ObservationValue.AbnormalFlagCode", obxNode);
            // Keeps at most the first two characters, e.g. "HH" from "HHX". An empty flag stays
            // empty.
            objOV.AbnormalFlagCode = flag.Substring(0, Math.Min(2, flag.Length));
            objOV.ResultStatusCode = ReadField("OBX", "ObservationValue.ResultStatusCode", obxNode);
            string observed = ReadField("OBX", "ObservationValue.DateTimeValue", obxNode);
            // A missing observation time defaults to now.
            objOV.DateTimeValue = observed != "" ? FormatToDateTime(observed) : DateTime.Now;
            string notes = "";
            // ".//NTE" matches NTEs at any depth under the OBX.
            foreach (XmlNode nteNode in obxNode.SelectNodes(".//NTE"))
                notes += ReadField("OBX", "ObservationValue.Notes", nteNode) + Environment.NewLine;
            objOV.Notes = notes;
            objOV.LastModifiedDate = DateTime.Now;

            // The item joins the template once, with the display order of the first value that
            // added it.
            if (new RelObservationObservationItemFactory(objectContext).FindFirst("ObservationUid = {0} AND ObservationItemUid = {1}", template.ObservationUid, item.ObservationItemUid) == null)
            {
                RelObservationObservationItem templateItem = new RelObservationObservationItemFactory(objectContext).CreateObject();
                templateItem.ObservationUid = template.ObservationUid;
                templateItem.ObservationItemUid = item.ObservationItemUid;
                templateItem.DisplayOrder = objOV.DisplayOrder;
            }
            // Called after the value is filled, so the hook can override any field.
            SpecialOBXProcess(objectContext, obxNode, objOV);
        }

        /// <summary>
        /// The ordering provider's result notice: one desktop message per patient, visit and lab,
        /// linked to each order it reports (only for providers who are users).
        /// </summary>
        private void insertMessage(ObjectContext objectContext, ObservationOrder objOO)
        {
            // The header includes the lab name, so each lab gets its own message per patient and
            // visit.
            Message objMessage = ProviderMessage(objectContext, objOO, MessageHL7.MessageType, "Result received from " + labName + ". ");
            if (objMessage == null)
                return;
            // The first order linked to a message writes its review notes. Later orders on the
            // same message only add links.
            if (new MessageHL7Factory(objectContext).FindFirst("MessageUid = {0}", objMessage.MessageUid) == null)
            {
                MessageHL7 messageHL7 = new MessageHL7Factory(objectContext).CreateObject();
                messageHL7.MessageUid = objMessage.MessageUid;
                messageHL7.ObservationOrderUid = objOO.ObservationOrderUid;
                messageHL7.ReviewNotes = @"{\rtf1\ansi\deff0 Review Result Data: " + objOO.Notes + @"\par }";
            }
            if (new RelMessageHL7ObservationOrderFactory(objectContext).FindFirst("MessageUid = {0} AND ObservationOrderUid = {1}", objMessage.MessageUid, objOO.ObservationOrderUid) == null)
            {
                RelMessageHL7ObservationOrder link = new RelMessageHL7ObservationOrderFactory(objectContext).CreateObject();
                link.MessageUid = objMessage.MessageUid;
                link.ObservationOrderUid = objOO.ObservationOrderUid;
            }
        }

        /// <summary>
        /// The ordering provider's desktop message of this type and header for the order's patient and
        /// visit, created with its MessageUser row when missing; null when the provider is no user.
        /// </summary>
        private Message ProviderMessage(ObjectContext objectContext, ObservationOrder objOO, Guid messageTypeUid, string header)
        {
            // The ordering provider must have a UserPRM row for the same PersonUid. Otherwise no
            // message is made at all.
            if (new UserPRMFactory(objectContext).FindFirst("PersonUid = {0}", objOO.OrderProviderUid) == null)
                return null;
            // Keyed on patient, type, header and visit, so repeated results reuse one message.
            Message objMessage = new MessageFactory(objectContext).FindFirst("PersonUid = {0} AND MessageTypeUid = {1} AND Header = {2} AND VisitUid = {3}",
                objOO.PatientUid, messageTypeUid, header, objOO.VisitUid);
            if (objMessage == null)
            {
                objMessage = new MessageFactory(objectContext).CreateObject();
                objMessage.PersonUid = objOO.PatientUid;
                objMessage.MessageTypeUid = messageTypeUid;
                objMessage.Header = header;
                objMessage.VisitUid = objOO.VisitUid;
                // Within this class, processOBR sets ResultDateTime before any path reaches here.
                objMessage.CreatedDateTime = (DateTime)objOO.ResultDateTime;
                // Only a new message gets a MessageUser row, addressed to the ordering provider.
                MessageUser messageUser = new MessageUserFactory(objectContext).CreateObject();
                messageUser.UserUid = objOO.OrderProviderUid;
                messageUser.Message = objMessage;
            }
            // Urgency is set again on every result, whether the message was found or new.
            SetMessageUrgency(objectContext, objOO, objMessage);
            return objMessage;
        }

        /// <summary>A field of a segment through the partner's mapping ("" when unmapped or absent).</summary>
        protected string ReadField(string segment, string fieldName, XmlNode node)
        {
            return ReadMapped(xMapping, segment, fieldName, node);
        }

        #region Partner hooks

        /// <summary>False stops the message here (the partner has dealt with it).</summary>
        protected virtual bool Special_ProcessOnlyOutpatient(ObjectContext objectContext, MessagesToConsume message)
        {
            return true;
        }

        /// <summary>The procedure a result for no known order is filed under: the OBR's code and name.</summary>
        protected virtual string readCptfromXml(ObjectContext objectContext, XmlDocument xMapping, XmlNode obrNode, string labName, out string cptCodeDescription)
        {
            cptCodeDescription = ReadField("OBR", "ObservationOrder.Observation.Name", obrNode);
            return ReadField("OBR", "ObservationOrder.Observation.ExternalID", obrNode);
        }

        /// <summary>The ordering provider of a new order, from the OBR (or PV1) fields.</summary>
        protected virtual Guid FindProvider(ObjectContext objectContext, XmlNode obrNode, HL7Message message)
        {
            return FindProvider(xMapping, objectContext, obrNode, message, ref errorMessage, "ObservationOrder.OrderProvider.ExternalID", "LongName",
                "ObservationOrder.OrderProvider.Person.LastName", "ObservationOrder.OrderProvider.Person.FirstName");
        }

        /// <summary>Reads partner-specific ordering-provider fields (called by the partners' FindProvider).</summary>
        protected virtual void Special_OrderingProvider(ObjectContext objectContext, XmlNode obrNode, XmlDocument xMapping)
        {
        }

        /// <summary>The order's notes as stored.</summary>
        protected virtual string SpecialComment(string note)
        {
            return note;
        }

        /// <summary>A result delivered as a file: set isAttachment and file it (Process_Attachment, insertAttachement).</summary>
        protected virtual void Special_Attachment(ObjectContext objectContext, ObservationOrder objOO, XmlNode obrNode, XmlDocument xMapping)
        {
        }

        protected virtual void SpecialOBXProcess(ObjectContext objectContext, XmlNode obxNode, ObservationValue observationValue)
        {
        }

        protected virtual void SetMessageUrgency(ObjectContext objectContext, ObservationOrder objObservationOrder, Message objMessage)
        {
            // Requires a message urgency item named "Routine"; FindFirst returning null here
            // throws.
            objMessage.MessageUrgencyUid = new ListMessageUrgencyFactory(objectContext).FindFirst("Name = 'Routine'").MessageUrgencyUid;
        }

        /// <summary>Results are filed as "Lab Results" (created when missing).</summary>
        protected virtual void SetObservationOrderAttachmentType(ObjectContext objectContext, ObservationOrder objOO)
        {
            objOO.AttachmentType = FindOrCreateAttachmentType(objectContext, "Lab Results", ListAttachmentType.DisplayTypeIDs.Document);
        }

        /// <summary>
        /// Found by name first, so each name is created once.
        /// </summary>
        protected ListAttachmentType FindOrCreateAttachmentType(ObjectContext objectContext, string name, ListAttachmentType.DisplayTypeIDs displayType)
        {
            ListAttachmentType attachmentType = new ListAttachmentTypeFactory(objectContext).FindFirst("Name = {0}", name);
            if (attachmentType == null)
            {
                attachmentType = new ListAttachmentTypeFactory(objectContext).CreateObject();
                attachmentType.Name = name;
                attachmentType.DisplayTypeID = displayType;
            }
            return attachmentType;
        }

        /// <summary>
        /// Asks the ordering provider (when a user) to approve an attached result: an attachment
        /// approval message for the patient and visit, pointing at the attachment group.
        /// </summary>
        protected virtual void insertAttachement(ObjectContext objectContext, ObservationOrder objObservationOrder, Guid objRelAttachmentGroupUid, string sResult)
        {
            string header = sResult + " received from " + labName;
            Message objMessage = ProviderMessage(objectContext, objObservationOrder, MessageAA.MessageType, header);
            if (objMessage == null)
                return;
            MessageAA approval = new MessageAAFactory(objectContext).FindFirst("MessageUid = {0}", objMessage.MessageUid);
            if (approval == null)
            {
                approval = new MessageAAFactory(objectContext).CreateObject();
                approval.Message = objMessage;
            }
            approval.RelAttachmentGroupUid = objRelAttachmentGroupUid;
            // Every new attachment resets approval, so a resent file must be approved again.
            approval.Approved = false;
            approval.Rejected = false;
            approval.Notes = header;
        }

        /// <summary>Files the document at filePath as the order's attachment.</summary>
        protected void ProcessAttachment(ObjectContext objectContext, ObservationOrder objOO, out RelAttachmentGroup relAttachmentGroup, string filePath)
        {
            FileInfo file = new FileInfo(filePath);
            relAttachmentGroup = null;
            Process_Attachment(objectContext, objOO, ref file, ref relAttachmentGroup, file.Name, filePath);
        }

        /// <summary>
        /// Files the document at filePath under the order's attachment group (named after the file),
        /// linked to the patient, visit and order. A file that can't be read throws "File Attachment failure - (reason)",
        /// which ends the message in error with nothing attached.
        /// </summary>
        protected void Process_Attachment(ObjectContext objectContext, ObservationOrder objOO, ref FileInfo file, ref RelAttachmentGroup relAttachmentGroup, string fileName, string filePath)
        {
            // Rebuilt from filePath; the FileInfo passed in only receives this one.
            file = new FileInfo(filePath);
            byte[] content;
            try
            {
                content = File.ReadAllBytes(file.FullName);
            }
            catch (Exception ex)
            {
                // Any read error becomes this ApplicationException, with the original kept as the
                // inner exception.
                throw new ApplicationException("File Attachment failure - " + ex.Message, ex);
            }
            AttachFile(objectContext, objOO, ref relAttachmentGroup, fileName, file.Extension, content);
        }

        /// <summary>Stores content as an attachment of the order (one group per name, one link per order).</summary>
        protected void AttachFile(ObjectContext objectContext, ObservationOrder objOO, ref RelAttachmentGroup relAttachmentGroup, string name, string extension, byte[] content)
        {
            // Groups are found by name across all orders. A new group takes the order's attachment
            // type.
            AttachmentGroup group = new AttachmentGroupFactory(objectContext).FindFirst("Name = {0}", name);
            if (group == null)
            {
                group = new AttachmentGroupFactory(objectContext).CreateObject();
                group.Name = name;
                group.AttachmentTypeUid = objOO.AttachmentTypeUid;
            }
            AttachGroup(objectContext, objOO, group, ref relAttachmentGroup, name, extension, content);
        }

        protected void AttachGroup(ObjectContext objectContext, ObservationOrder objOO, AttachmentGroup group, ref RelAttachmentGroup relAttachmentGroup, string name, string extension, byte[] content)
        {
            relAttachmentGroup = new RelAttachmentGroupFactory(objectContext).FindFirst("AttachmentGroupUid = {0} AND ObservationOrderUid = {1}", group.AttachmentGroupUid, objOO.ObservationOrderUid);
            if (relAttachmentGroup == null)
            {
                relAttachmentGroup = new RelAttachmentGroupFactory(objectContext).CreateObject();
                relAttachmentGroup.AttachmentGroupUid = group.AttachmentGroupUid;
                relAttachmentGroup.ObservationOrderUid = objOO.ObservationOrderUid;
                relAttachmentGroup.PersonUid = objOO.PatientUid;
                relAttachmentGroup.VisitUid = objOO.VisitUid;
            }
            // The same group and file name replaces the content rather than adding a second
            // attachment.
            Attachment attachment = new AttachmentFactory(objectContext).FindFirst("AttachmentGroupUid = {0} AND FileName = {1}", group.AttachmentGroupUid, name);
            if (attachment == null)
            {
                attachment = new AttachmentFactory(objectContext).CreateObject();
                attachment.AttachmentGroupUid = group.AttachmentGroupUid;
                attachment.AttachmentTypeUid = group.AttachmentTypeUid;
                attachment.FileName = name;
                attachment.FileExtension = extension;
                // The content type is stored as the extension, including the dot
                // FileInfo.Extension gives, e.g. ".pdf".
                attachment.AttachmentContentType = extension;
            }
            attachment.AttachmentData = content;
            attachment.AttachmentContentSize = content.Length;
            attachment.FileDate = DateTime.Now;
        }

        #endregion
    }
}
