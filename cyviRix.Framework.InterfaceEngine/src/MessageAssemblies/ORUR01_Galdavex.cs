/*
 * Reads an inbound HL7 ORU result that arrives already converted to XML, and stores it as
 * observation orders, observation values and their list and link rows. ConsumeMessage resolves the
 * laboratory from the sending partner, loads the mapping table and the message, and matches the
 * patient from PID. It then passes each OBR to processOBR, which finds or creates the order, fills
 * it, hands every OBX to processOBX and adds an inbox message. Each field is read by passing a
 * mapping entry from xMapping and a segment node to CommonBase.GetHL7FieldValue. Per-message state
 * lives in instance fields that ConsumeMessage resets and fills first, and changeStatus records
 * the outcome.
 */
using System;
using System.Xml;

using Neo.Core;
using Neo.Framework;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.InterfaceEngine;
using cyviRix.Framework.Exceptions;
using cyviRix.Framework.Types;
using Neo.Utility;
using cyviRix.Prm.BusinessObject.Utilities;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// Inbound ORU processor. Members used here but not declared in this class come from ORUBase or
    /// its bases: GetHL7SecondAttributeValue, FindPatient, FindMatchingTemplate,
    /// ProcessOBRAbnormalFlagCode, logErrors and _objContext.
    /// </summary>
    public class ORUR01_Galdavex : ORUBase, IInterfaceProcessor
    {

        /// <summary>
        /// Laboratory the current message came from, set at the start of ConsumeMessage by
        /// getLabUid. getObservationOrderUid and insertNewOrder use it to filter existing orders
        /// and to stamp new ones. Before the first message it holds Guid.Empty.
        /// </summary>
        private Guid labUid = new Guid();
        /// <summary>
        /// Shared by processOBR and the loop in ConsumeMessage. It is an instance field and is
        /// reset when a new message starts.
        /// </summary>
        private bool errorFlag = false;
        /// <summary>
        /// Text that changeStatus writes into the error row when a message fails. Most helpers
        /// append to it, but findProvider and the FindPatient call in processPID replace its whole
        /// content. changeStatus empties it after every save, and ConsumeMessage does not reset it
        /// itself.
        /// </summary>
        private string errorMessage = "";

        private string labName; // Saving LabName for error messages

        // Patient Demographic data for Error Messages - BugID-4184
        private string sBirthDate;
        /// <summary>
        /// The patient name and birth date fields are filled by processPID and again by
        /// processPIDold. processPIDold also rewrites sBirthDate into yyyy-MM-dd form when it has
        /// at least 8 characters, and later error texts quote whichever values were stored last.
        /// </summary>
        private string sLastName;
        private string sFirstName;
        /// <summary>
        /// Set after FindPatient reports success in processPID, to the external id read from the
        /// PID segment.
        /// </summary>
        private string patientExternalID;

        /// <summary>
        /// Field-mapping table of the message definition. ConsumeMessage replaces it with a fresh
        /// document for every message and loads it before processPID runs, because every field read
        /// afterwards is an XPath query into it.
        /// </summary>
        private XmlDocument xMapping = new XmlDocument();

        /// <summary>
        /// Set only in insertNewOrder and insertNewOrder_Old and not cleared per message, so
        /// insertMessage builds its review note from the code most recently stored on this
        /// instance.
        /// </summary>
        private string objCPTCode; // Saving CPT Code for error messages
        private string strCPTDesc; // Saving CPT Desc for error messages

        /// <summary>
        /// Parsed message for the current run. findProvider queries it again for the first PID when
        /// a provider name matches several people.
        /// </summary>
        private XmlDocument xMessage = new XmlDocument();
        /// <summary>
        /// First PV1 segment of the message, or null when there is none. insertNewOrder tries it
        /// for the ordering provider when the OBR yields none.
        /// </summary>
        private XmlNode pv1Node = null;


        /// <summary>
        /// Returns true on every call, whatever the message.
        /// </summary>
        public bool HandleErrors { get { return true; } }

        /// <summary>
        /// Returns an empty string and ignores all of its arguments, so this class builds no
        /// outbound message.
        /// </summary>
        public override string GenerateMessage(ObjectContext parentObjectContext, MessageXmlDefinition messageXmlDefinition, Guid objectUid, string objectType, string actionType, string messageContextXML, Guid hL7ActionTypeObjectUid)
        {
            return "";
        }

        /// <summary>
        /// Processes one message end to end, and every path that returns normally ends with
        /// changeStatus. The order of steps matters: the laboratory must be known before orders are
        /// searched, and xMapping must be loaded before any field is read. The patient must also be
        /// matched before any OBR is processed, because every order lookup filters on that person.
        /// </summary>
        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {
            // Position handed to processOBR for each OBR, starting at 1 and raised by one after
            // each call. insertNewOrder uses it as the DisplayOrder of a new visit procedure, so
            // the third OBR gets 3.
            int displayOrder = 1;
            // Fresh documents for each message, so the XPath queries of this message cannot find
            // nodes or mappings left over from the previous one.
            xMapping = new XmlDocument();

            xMessage = new XmlDocument();
            // errorFlag stays true after a failed message, and the OBR loop checks it before its
            // first call, so it has to be cleared here.
            errorFlag = false;

            // getLabUid also stores the partner's name in labName. That is why the error text
            // below can name the laboratory even when no laboratory row matches.
            labUid = getLabUid(objectContext, message.HL7Message.HL7PartnerMessage.HL7PartnerUid);
            // Without a laboratory the message is marked Failed and not processed further.
            if (labUid == Guid.Empty)
            {
                errorMessage = "Cannot Find Laboratory " + labName + " for the Message." + message.HL7MessageUid.ToString();
                changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Failed);
                return;
            }

            // Only the exact empty string takes the blank-message branch. Any other text goes to
            // LoadXml, which throws on content that is not well-formed XML.
            if (message.XmlMessage != "")
            {
                xMapping.LoadXml(messageXmlDefintion.FieldMappingTable.Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("\\", ""));  // Remove \t + '/r' +'/n' +'/' IAP-1332
                xMessage.LoadXml(message.XmlMessage);

                // SelectSingleNode with // takes the first PID and the first PV1 anywhere in the
                // message. pv1Node is kept in a field because insertNewOrder reads it later, deep
                // inside processOBR.
                XmlNode pidNode = xMessage.SelectSingleNode("//PID");
                pv1Node = xMessage.SelectSingleNode("//PV1");

                // Guid.Empty means no patient could be matched. The reason is then in errorMessage
                // or in the exception processPID logged, and the message fails without touching
                // any OBR.
                Guid personUid = processPID(objectContext, pidNode, message);
                if (personUid != Guid.Empty)
                {
                    // .//OBR from the document returns every OBR in document order. Each is
                    // processed together with its own NTE and OBX descendants. A message with no
                    // OBR at all falls through to Processed with nothing changed.
                    XmlNodeList obrNodes = xMessage.SelectNodes(".//OBR");
                    foreach (XmlNode obrNode in obrNodes)
                    {
                        // The flag is tested before each OBR rather than after it, so a failure
                        // stops the remaining OBRs. For example, take three OBRs where the second
                        // finds no order: the first is saved, the second sets errorFlag, and the
                        // loop marks the message Failed before the third is read. The first OBR's
                        // saved changes stay.
                        if (errorFlag == true)
                        {
                            changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Failed);
                            return;
                        }
                        else
                        {
                            processOBR(objectContext, personUid, obrNode, displayOrder);
                            displayOrder++;
                        }
                    }

                    // Covers the last OBR, whose failure the check inside the loop never sees.
                    if (!errorFlag)
                    {
                        changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Processed);
                        return;
                    }
                    else
                    {
                        changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Failed);
                        return;
                    }

                }
                else
                {
                    // Unmatched patient: the message fails with whatever text processPID or
                    // FindPatient left in errorMessage.
                    changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Failed);
                    return;
                }
            }
            else
            {
                // Appended rather than assigned, so any text still left in errorMessage stays in
                // front of it.
                errorMessage = errorMessage + "XML Message is Blank. ";
                changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Failed);
            }
        }

        /// <summary>
        /// Writes the final status of one HL7 message. It loads the message by uid with FindUnique,
        /// clears the error rows listed for it, and adds one new error row only for Failed. It then
        /// saves the context and empties errorMessage.
        /// </summary>
        private void changeStatus(ObjectContext objectContext, Guid hl7MessageUid, HL7MessageStatus status)
        {
            HL7MessageFactory _HL7MessageFactory = new HL7MessageFactory(objectContext);
            HL7MessageErrorFactory _HL7MessageErrorFactory = new HL7MessageErrorFactory(objectContext);
            HL7Message hl7Message = _HL7MessageFactory.FindUnique("HL7MessageUid = {0}", hl7MessageUid);
            hl7Message.Status = status;

            IEntityObjectList<HL7MessageError> hl7MessageErrors = _HL7MessageErrorFactory.Find("HL7MessageUid = {0}", hl7MessageUid);
            // The error rows are cleared for every status, including Processed, before any new row
            // is added.
            hl7MessageErrors.Clear(true);

            if (status == HL7MessageStatus.Failed)
            {
                HL7MessageError hl7MessageError = _HL7MessageErrorFactory.CreateObject();
                hl7MessageError.HL7MessageErrorUid = Guid.NewGuid();
                hl7MessageError.HL7MessageUid = hl7MessageUid;
                // The error text is the fixed ORU prefix followed by errorMessage, so an empty
                // errorMessage leaves only the prefix. The code and status numbers are the same
                // for every failure this class reports.
                hl7MessageError.Error = "Error while processing MessageType :'ORU' => " + errorMessage;
                hl7MessageError.ErrorCode = 121;
                hl7MessageError.ErrorStatus = 500;
                hl7MessageError.LastModifiedDate = DateTime.Now;

            }

            objectContext.SaveChanges();

            // Cleared after the save, so text gathered for this message is not carried into the
            // next one handled by the same instance.
            errorMessage = "";
        }


        /// <summary>
        /// Applies one OBR segment to an observation order. It resolves the order first, and when
        /// none is found or created it only sets errorFlag. Otherwise it copies the header fields.
        /// When the OBR has OBX children it also resolves a result template, stores each OBX, sets
        /// the attachment type and result status, and adds an inbox message. SaveChanges runs at
        /// the end on both paths.
        /// </summary>
        private void processOBR(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {
            // Get Observation Order Uid !
            Guid observationOrderUid = getObservationOrderUid(objectContext, personUid, obrNode, objDisplayOrder);

            // Guid.Empty here normally comes with the reason already in errorMessage, put there by
            // getObservationOrderUid, insertNewOrder or findProvider. The else branch raises
            // errorFlag for ConsumeMessage.
            if (observationOrderUid != Guid.Empty)
            {

                ObservationOrderFactory _ObservationOrderFactory = new ObservationOrderFactory(objectContext);
                ObservationOrder objOO = _ObservationOrderFactory.FindUnique("ObservationOrderUid = {0}",observationOrderUid);

                // Setting LabAccessionNumber
                string labAccessionNumber = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.LabAccessionNumber']", xMapping), obrNode);
                // An empty accession number keeps the stored one. A longer value is cut to its
                // first 25 characters, so a 30-character number keeps characters 0 to 24.
                if (labAccessionNumber != "")
                {
                    if (labAccessionNumber.Length > 25)
                    {
                        labAccessionNumber = labAccessionNumber.Substring(0, 25);
                    }
                    objOO.LabAccessionNumber = labAccessionNumber;
                }

                // The extract date overwrites ExtractDateTime only when present. convertToDateTime
                // needs at least 8 characters, so a shorter non-empty value throws out of this
                // method.
                String strExtractDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ExtractDate']", xMapping), obrNode);
                if (strExtractDate != "")
                {
                    objOO.ExtractDateTime = (PrmDateTime)convertToDateTime(strExtractDate);
                }

                //Setting Order Date
                if (objOO.OrderDateTime.HasValue)
                {
                    // Reached only when the order already holds an order date, so a stored order
                    // with no date keeps none even if the OBR carries one. Orders made by
                    // insertNewOrder always have one set.
                    string strOrderDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderDate']", xMapping), obrNode);
                    if (strOrderDate != "")
                    {
                        objOO.OrderDateTime = (PrmDateTime)convertToDateTime(strOrderDate);
                    }
                }

                // Setting ReceiveDate
                string strReceiveDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ReceiveDate']", xMapping), obrNode);
                // ReceiveDateTime ends up set on every pass, and the result date below relies on
                // it as its fallback.
                if (strReceiveDate != "")
                {
                    objOO.ReceiveDateTime = (PrmDateTime)convertToDateTime(strReceiveDate);
                }
                else
                {
                    objOO.ReceiveDateTime = (PrmDateTime)DateTime.Now; // IAP-358: Set Receive DateTime to current DateTime in case we dont recevie one
                }                         
                   

                //Setting ResultDate
                string strResultDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultDate']", xMapping), obrNode);
                // A missing result date copies ReceiveDateTime, so for a message with neither date
                // both become the time of processing.
                if (strResultDate == "")
                {
                    objOO.ResultDateTime = objOO.ReceiveDateTime;
                }
                else if (strResultDate != "")
                {
                    objOO.ResultDateTime = (PrmDateTime)convertToDateTime(strResultDate);
                }
                else
                {
                    objOO.ResultDateTime = objOO.ReceiveDateTime;
                }


                // Setting  Result Status Code
                string strResultStatusCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultStatusCode']", xMapping), obrNode);
                // The raw status code is also kept in strResultStatusCode, because the OBX branch
                // below compares it with "F" after the order fields are filled.
                if (strResultStatusCode != "")
                {
                    objOO.ResultStatusCode = strResultStatusCode;
                }

                // IAP-398
                // Setting Urgency Type
                string strUrgency = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.UrgentTypeID']", xMapping), obrNode);
                // A blank or whitespace value leaves UrgentTypeID unchanged. The comparison uses
                // the untrimmed, case-sensitive value, so only exactly "R" gives 2, while "r", "S"
                // or " R" all give 1.
                if (strUrgency.Trim() != "")
                {
                    if (strUrgency == "R")
                    {
                        objOO.UrgentTypeID = (short)2; // 2 = Routine from ListUrgentType Table
                    }
                    else
                    {
                        objOO.UrgentTypeID = (short)1; //1 = STAT from ListUrgentType Table
                    }
                }
               

                // Setting Notes
                XmlNodeList orderNotes = obrNode.SelectNodes(".//NTE");
                // OBR notes are collected from .//NTE, which also returns NTE nodes nested under
                // this OBR's OBX segments; the parent test keeps only direct children of the OBR.
                // Each non-empty note gains a newline, and every note, even an empty one, adds two
                // spaces. So notes "A" and "" give "A", a newline and four spaces.
                string noteString = "";
                foreach (XmlNode note in orderNotes)
                {
                    if (note.ParentNode.Name == "OBR")
                    {
                        // For OBR NTE : [ORU/OBR/NTE]
                        string nt = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Notes']", xMapping), note);
                        if (nt != "")
                        {
                            // IAP-398
                            nt = nt + System.Environment.NewLine;
                        }
                        noteString = noteString + nt + "  ";
                    }
                }
                // Notes are replaced, not appended, so an OBR without NTE sets the order's notes
                // to an empty string.
                objOO.Notes = noteString;


                //Getting obxNodes - Observation Result Segment
                XmlNodeList obxNodes = obrNode.SelectNodes(".//OBX");

                // With no OBX, the template, values, attachment type, status and inbox message are
                // all skipped, and only the header fields above are saved.
                if (obxNodes.Count > 0)
                {
                    //Setting ListObservation
                    ListObservation objLO = FindMatchingTemplate(objectContext, xMapping, obrNode, objOO);

                    // Uid of the template that every OBX of this OBR is linked to through
                    // RelObservationObservationItem.
                    Guid objListObservationUid = Guid.Empty;

                    // No matching template: a new result-detail template is created. It is named
                    // from the short description of the order's visit procedure and made unique by
                    // GetProcedureName. With no visit procedure the base name is the empty string.
                    if (objLO == null)
                    {
                        string procedureName = "";

                        // Consider Visit Procedure Name
                        if (objOO.VisitProcedure != null)
                            procedureName = objOO.VisitProcedure.Procedure.ShortDescription.ToString();
                        else if (objOO.VisitProcedure != null)
                            procedureName = objOO.VisitProcedure.Procedure.ShortDescription.ToString();

                        string template_name = GetProcedureName(objectContext, procedureName);

                        // The uid is read right after CreateObject, so this relies on CreateObject
                        // assigning ObservationUid.
                        objLO = new ListObservationFactory(objectContext).CreateObject();
                        objListObservationUid = objLO.ObservationUid;

                        objLO.ObservationTypeID = ListObservation.ObservationTypeIDs.ResultDetail;
                        objLO.Name = template_name;
                    }
                    else
                    {
                        // An existing template whose name starts with "Tmplt" is renamed the same
                        // way as a new one. Templates with any other name keep it.
                        if (objLO.Name.StartsWith("Tmplt"))
                        {
                            string procedureName = "";

                            // Consider Visit Procedure Name
                            if (objOO.VisitProcedure != null)
                                procedureName = objOO.VisitProcedure.Procedure.ShortDescription.ToString();
                            else if (objOO.VisitProcedure != null)
                                procedureName = objOO.VisitProcedure.Procedure.ShortDescription.ToString();

                            objLO.Name = GetProcedureName(objectContext, procedureName);
                        }

                        objListObservationUid = objLO.ObservationUid;
                    }

                    // Process OBX vriables
                    foreach (XmlNode node in obxNodes)
                    {
                        // Each OBX is handled in document order against the same order and
                        // template.
                        processOBX(objectContext, objOO, node, objListObservationUid);
                    }

                    Guid attachmentTypeUid = Guid.Empty;
                    // The attachment type is found by its name "Lab Results" and created hidden
                    // when absent.
                    ListAttachmentType objLAT = new ListAttachmentTypeFactory(objectContext).FindFirst("Name  = 'Lab Results'");
                    if (objLAT == null)
                    {
                        objLAT = new ListAttachmentTypeFactory(objectContext).CreateObject();
                        attachmentTypeUid = objLAT.AttachmentTypeUid;
                        objLAT.Name = "Lab Results";
                        objLAT.DisplayTypeID = ListAttachmentType.DisplayTypeIDs.Hide;
                    }
                    else
                    {
                        attachmentTypeUid = objLAT.AttachmentTypeUid;
                    }
                    // Links the order to the template chosen above. Without OBX this line is never
                    // reached, so the order keeps whatever template it had.
                    objOO.ObservationUid = objListObservationUid;
                    if (strResultStatusCode == "F")  // Setting Signed for Final result IAP-1406
                        objOO.ResultStatusID = (short)7;


                    // Set Abnormal Flag based on Information of top Lab Value
                    ProcessOBRAbnormalFlagCode(objOO);

                    // The attachment type, the local modification time and the electronic-result
                    // mark are set only when the OBR has OBX children.
                    objOO.AttachmentTypeUid = attachmentTypeUid;
                    objOO.LastModifiedDate = System.DateTime.Now;
                    objOO.ElectronicResult = true;

                    // Creating Message
                    if (!errorFlag)
                    {
                        insertMessage(objectContext, objOO);
                    }
                }
                // Reached whenever an order was found, with or without OBX, so the flag is false
                // for the next OBR.
                errorFlag = false;
            }
            else
            {
                // Signals ConsumeMessage, which fails the whole message at its next check. None of
                // this OBR's fields are written.
                errorFlag = true;
            }
            // Runs on both paths, so each OBR's work is saved before the next OBR starts, and a
            // later failure does not take back what was saved here.
            objectContext.SaveChanges();
        }

        /// <summary>
        /// Returns ProcedureName itself when no ListObservation with ObservationTypeID 2 already
        /// has that name. Otherwise it returns the first free name of the form name_1, name_2 and
        /// so on. For example, with "CBC" and "CBC_1" taken, the loop checks "CBC", "CBC_1" and
        /// "CBC_2" and returns "CBC_2".
        /// </summary>
        private string GetProcedureName(ObjectContext objectContext, string ProcedureName)
        {
            int _Indx = 0;

            string template_name = ProcedureName;

            while (true)
            {
                IEntityObjectList<ListObservation> template_name1 = new ListObservationFactory(objectContext).Find("ObservationTypeID = 2 And Name = {0}", template_name);

                if (template_name1.Count == 0)
                    break;

                _Indx++;

                template_name = ProcedureName + "_" + _Indx.ToString();
            }

            return template_name;
        }


        /// <summary>
        /// Stores one OBX segment. It finds or creates the list item by code, name and, when
        /// present, measurement. It then finds or creates the value row for this order, item and
        /// laboratory and overwrites its fields. Last, it makes sure the item-to-laboratory and
        /// item-to-template link rows exist. Reprocessing the same result therefore updates the
        /// existing value rather than adding a second one.
        /// </summary>
        private void processOBX(ObjectContext objectContext, ObservationOrder objOO, XmlNode obxNode, Guid listObservationUid)
        {
            ListObservationItem objEO;
            Guid observationItemUid = new Guid();
            string observationItemCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.ExternalID']", xMapping), obxNode);
            // Codes longer than 25 characters are cut to 24. A 30-character code keeps characters
            // 0 to 23, while a code of exactly 25 stays whole. The shortened code is what the item
            // lookup and any new item use.
            if (observationItemCode.Length > 25)
            {
                observationItemCode = observationItemCode.Substring(0, 24);
            }
            string observationItemName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.Name']", xMapping), obxNode);
            String observationItemMeasurement = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationItem.Measurement']", xMapping), obxNode);

            // Measurement joins the key only when the OBX has one. Without it, the first item with
            // the same code and name is reused whatever its measurement.
            if (observationItemMeasurement != "")
            {
                objEO = new ListObservationItemFactory(objectContext).FindFirst("ExternalID = {0} And Name = {1} And Measurement = {2}", observationItemCode, observationItemName, observationItemMeasurement);
            }
            else
            {
                objEO = new ListObservationItemFactory(objectContext).FindFirst("ExternalID = {0} And Name = {1}", observationItemCode, observationItemName);
            }


            // A new item always gets the code, and gets the name and measurement only when they
            // are non-empty.
            if (objEO == null)
            {
                observationItemUid = Guid.NewGuid();
                objEO = new ListObservationItemFactory(objectContext).CreateObject();
                objEO.ObservationItemUid = observationItemUid;
                objEO.ExternalID = observationItemCode;
                if (observationItemName != "")
                {
                    objEO.Name = observationItemName;
                }
                if (observationItemMeasurement != "")
                {
                    objEO.Measurement = observationItemMeasurement;
                }
            }
            else
            {
                observationItemUid = objEO.ObservationItemUid;
            }

            //Getting Observation Value
            ObservationValue objOV = new ObservationValueFactory(objectContext).FindFirst("ObservationOrderUid = {0} And ObservationItemUid = {1} AND LaboratoryUid = {2}", objOO.ObservationOrderUid, observationItemUid, objOO.LaboratoryUid);
            // The value row is keyed by order, item and laboratory. Identity fields are written
            // only on creation, while the fields below are overwritten on every pass.
            if (objOV == null)
            {
                objOV = new ObservationValueFactory(objectContext).CreateObject();
                objOV.ObservationValueUid = Guid.NewGuid();
                objOV.ObservationOrderUid = objOO.ObservationOrderUid;
                objOV.LaboratoryUid = objOO.LaboratoryUid;
                objOV.ObservationItemUid = observationItemUid;
                objOV.Name = observationItemName;
                objOV.VisitUid = objOO.VisitUid; // To see observations on Labs and Office Procedures Tab in the Billing Form
            }


            objOV.LastModifiedDate = System.DateTime.Now;

            // Setting DisplayOrder
            String displayOrder = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.DisplayOrder']", xMapping), obxNode);
            // An empty display order counts as 0. Any other text must parse as an int, or
            // int.Parse throws a FormatException that propagates out through processOBR and
            // ConsumeMessage.
            if (displayOrder == "")
            {
                displayOrder = "0";
            }
            objOV.DisplayOrder = int.Parse(displayOrder);

            //Setting OBX.5 Observation Value
            string strObservationValue = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationValue']", xMapping), obxNode);
            // Removes every literal \.br\ sequence from the value before storing it. The stored
            // value is the empty string when nothing is left.
            strObservationValue = strObservationValue.Replace("\\.br\\", "");
            if (strObservationValue != "")
            {
                objOV.ObservationValue = strObservationValue;
            }
            else
            {
                objOV.ObservationValue = "";
            }

            // Setting Reference Range
            string res_range = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ReferenceRange']", xMapping), obxNode);
            // The range is split at its first hyphen and both halves are trimmed. "3.5 - 5.0"
            // gives 3.5 and 5.0, and "<200", with no hyphen, gives <200 for both bounds.
            // MeasurementUnits is copied only inside this branch.
            if (res_range != "")
            {
                string res_min = "";
                string res_max = "";
                if (res_range != "")
                {
                    if (res_range.IndexOf("-") > -1)
                    {
                        res_min = res_range.Substring(0, res_range.IndexOf("-")).Trim();
                        res_max = res_range.Substring(res_range.IndexOf("-") + 1).Trim();
                    }
                    else
                    {
                        res_min = res_range.Trim();
                        res_max = res_range.Trim();
                    }
                }

                objOV.ReferenceRange = res_range;
                objOV.MeasurementUnits = observationItemMeasurement;
                objOV.StringMin = res_min;
                objOV.StringMax = res_max;
            }

            // Setting OBX.8 Abnormal Flag
            string abFlag = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.AbnormalFlagCode']", xMapping), obxNode);
            // Keeps at most the first two characters of the flag: "HH" stays, "ABC" becomes "AB",
            // and an empty flag stays empty.
            objOV.AbnormalFlagCode = abFlag.Substring(0, Math.Min(2, abFlag.Length));

            //Setting OBX.Result Status Code
            string resultStatusCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ResultStatusCode']", xMapping), obxNode);
            if (resultStatusCode != "")
            {
                objOV.ResultStatusCode = resultStatusCode;
            }

            //Setting DateTime Value
            string strDateTimeValue = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.DateTimeValue']", xMapping), obxNode);
            // A present date/time is parsed by convertToDateTime, and a blank one records the
            // current local time.
            if (strDateTimeValue != "")
            {
                objOV.DateTimeValue = convertToDateTime(strDateTimeValue);
                objOV.DateTimeValue = convertToDateTime(strDateTimeValue);
            }
            else
            {
                objOV.DateTimeValue = System.DateTime.Now;
            }

            // Setting Notes
            XmlNodeList observationNotes = obxNode.SelectNodes(".//NTE");
            // OBX notes take every NTE below the OBX, read with the OBX-NTE mapping. They are
            // joined the same way as OBR notes: a newline after each non-empty note and two spaces
            // after every note.
            string noteString = "";
            foreach (XmlNode note in observationNotes)
            {
                // For OBX NTE : [ORU/OBX-NTE/NTE]
                string nt = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX-NTE']/HL7FieldMapping[@FieldName = 'ObservationValue.Notes']", xMapping), note);
                if (nt != "")
                {
                    // IAP-398
                    nt = nt + System.Environment.NewLine;
                }
                noteString = noteString + nt + "  ";
            }

            if (noteString != "")
            {
                objOV.Notes = noteString;
            }
            else
            {
                objOV.Notes = "";
            }

            // Create Relationship With laboratory with observation
            RelObservationItemLaboratory objLR;

            // The laboratory link for an item is made only once, and when it already exists the
            // range from this OBX is not written to it. A new link splits the range at the first
            // hyphen without trimming. A blank range stores a single space in both bounds.
            objLR = new RelObservationItemLaboratoryFactory(objectContext).FindFirst("LaboratoryUid = {0} And ObservationItemUid = {1}", objOO.LaboratoryUid, observationItemUid);
            if (objLR == null)
            {
                objLR = new RelObservationItemLaboratoryFactory(objectContext).CreateObject();
                objLR.RelObservationItemLaboratoryUid = Guid.NewGuid();
                objLR.LaboratoryUid = objOO.LaboratoryUid;
                objLR.ObservationItemUid = observationItemUid;
                if (res_range != "")
                {
                    if (res_range.IndexOf("-") > -1)
                    {
                        objLR.StringMin = res_range.Substring(0, res_range.IndexOf("-"));
                        objLR.StringMax = res_range.Substring(res_range.IndexOf("-") + 1);
                    }
                    else
                    {
                        objLR.StringMin = res_range;
                        objLR.StringMax = res_range;
                    }
                }
                else
                {
                    objLR.StringMin = " ";
                    objLR.StringMax = " ";
                }
            }

            // Create Relationship With exam with observation
            RelObservationObservationItem objOEO = new RelObservationObservationItemFactory(objectContext).FindFirst("ObservationItemUid  = {0} And ObservationUid = {1}", observationItemUid, listObservationUid);
            // The template link is made once per item and template. Its DisplayOrder comes from
            // the same OBX display order, parsed again.
            if (objOEO == null)
            {
                objOEO = new RelObservationObservationItemFactory(objectContext).CreateObject();
                objOEO.RelObservationObservationItemUid = Guid.NewGuid();
                objOEO.ObservationItemUid = observationItemUid;
                objOEO.ObservationUid = listObservationUid;
                objOEO.DisplayOrder = int.Parse(displayOrder);
            }
        }

        /// <summary>
        /// Adds an inbox entry for the ordering provider, and stops when that provider has no
        /// UserPRM row. The header "Result received from &lt;laboratory name&gt;. " is the matching
        /// key, so when the order is already linked to a message with that header nothing more
        /// happens. Otherwise the patient's MessageHL7-type message with that header is reused or
        /// created and the order is linked to it. The provider's MessageUser row and the MessageHL7
        /// row are added when missing.
        /// </summary>
        private void insertMessage(ObjectContext objectContext, ObservationOrder objObservationOrder)
        {
            UserPRM objUserPRM = new UserPRMFactory(objectContext).FindFirst("PersonUid = {0}", objObservationOrder.OrderProviderUid);
            if (objUserPRM == null)
            {
                return;
            }

            IEntityObjectList<RelMessageHL7ObservationOrder> existingMessageHL7ObservationOrders = new RelMessageHL7ObservationOrderFactory(objectContext).Find("ObservationOrderUid = {0}", objObservationOrder.ObservationOrderUid);
            RelMessageHL7ObservationOrder correspondingMessageHL7ObservationOrder = null;
            // For a laboratory named LabA the header is "Result received from LabA. ", including
            // the trailing space, and an existing header must match it exactly.
            string messageHeaderStr = "Result received from " + objObservationOrder.Laboratory.Name + ". ";
            foreach (RelMessageHL7ObservationOrder mhoo in existingMessageHL7ObservationOrders)
            {
                if (mhoo.Message.Message.Header == messageHeaderStr)
                {
                    correspondingMessageHL7ObservationOrder = mhoo;
                    break;
                }
            }

            if (correspondingMessageHL7ObservationOrder == null)
            {
                Guid messageUid = Guid.Empty;

                Message existingMessage = new MessageFactory(objectContext).FindFirst("PersonUid = {0} And MessageTypeUid = {1} And Header = {2}", objObservationOrder.PatientUid, MessageHL7.MessageType, messageHeaderStr);
                if (existingMessage == null)
                {
                    messageUid = Guid.NewGuid();
                    existingMessage = new MessageFactory(objectContext).CreateObject();
                    existingMessage.MessageUid = messageUid;
                    existingMessage.PersonUid = objObservationOrder.PatientUid;
                    existingMessage.MessageTypeUid = MessageHL7.MessageType;
                    existingMessage.Header = messageHeaderStr;
                    existingMessage.MessageUrgencyUid = (Guid)new ListMessageUrgencyFactory(objectContext).FindFirst("Name = 'Routine'").MessageUrgencyUid;
                    // The creation time is the order's result time, which processOBR always fills
                    // before calling here.
                    existingMessage.CreatedDateTime = (DateTime)objObservationOrder.ResultDateTime;
                }
                else
                {
                    messageUid = existingMessage.MessageUid;
                }

                correspondingMessageHL7ObservationOrder = new RelMessageHL7ObservationOrderFactory(objectContext).CreateObject();
                correspondingMessageHL7ObservationOrder.RelMessageHL7ObservationOrderUid = Guid.NewGuid();
                correspondingMessageHL7ObservationOrder.MessageUid = messageUid;
                correspondingMessageHL7ObservationOrder.ObservationOrderUid = objObservationOrder.ObservationOrderUid;
                correspondingMessageHL7ObservationOrder.LastModifiedDate = System.DateTime.UtcNow;

                // The provider is attached to the message once, so a reused message that already
                // lists the provider gets no second row.
                MessageUser messageUser = new MessageUserFactory(objectContext).FindFirst("UserUid = {0} And MessageUid = {1}", objObservationOrder.OrderProviderUid, messageUid);
                if (messageUser == null)
                {
                    messageUser = new MessageUserFactory(objectContext).CreateObject();
                    messageUser.MessageUserUid = Guid.NewGuid();
                    messageUser.UserUid = objObservationOrder.OrderProviderUid;
                    messageUser.MessageUid = messageUid;
                    messageUser.LastModifiedDate = System.DateTime.UtcNow;
                }

                MessageHL7 existingMessageHL7 = new MessageHL7Factory(objectContext).FindFirst("MessageUid = {0}", messageUid);
                if (existingMessageHL7 == null)
                {
                    existingMessageHL7 = new MessageHL7Factory(objectContext).CreateObject();
                    existingMessageHL7.MessageUid = messageUid;
                    existingMessageHL7.ObservationOrderUid = objObservationOrder.ObservationOrderUid;
                    // messageHeaderStr is reused for the review text here. The review note wraps
                    // "Review Result Data Test: <objCPTCode>. " in a fixed RTF document, and it is
                    // written only when the message has no MessageHL7 row yet.
                    messageHeaderStr = "Review Result Data Test: " + objCPTCode + ". ";
                    existingMessageHL7.ReviewNotes = @"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl{\f0\fnil\fcharset0 Microsoft Sans Serif;}}  \viewkind4\uc1\pard\lang1033\f0\fs17 " + messageHeaderStr + @"\par  }  ";
                    existingMessageHL7.LastModifiedDate = System.DateTime.UtcNow;
                }
            }
        }

        /// <summary>
        /// Finds the patient for the PID segment. ProcessorMessageBase.FindPatient is tried first
        /// on the HL7 message and wins when it returns a uid. Otherwise the inherited FindPatient
        /// receives the social security number, external id, medical record number, birth date and
        /// names as match targets. Failures are logged as HL7InterfaceException and return
        /// Guid.Empty.
        /// </summary>
        private Guid processPID(ObjectContext objectContext, XmlNode pidNode, MessagesToConsume message)
        {
            _objContext = objectContext; // Added for cyviRix161 for write value into hl7 messageerror       

            try
            {
                string externalId = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'patient.ExternalId']", xMapping), pidNode);

                // The name and birth date go into fields, not locals, so that later error texts in
                // getObservationOrderUid and findProvider can quote them.
                sLastName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.LastName']", xMapping), pidNode);
                sFirstName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.FirstName']", xMapping), pidNode);
                sBirthDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.Birthdate']", xMapping), pidNode);

                string medicalRecordNUmber = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'patient.MedicalRecordNumber']", xMapping), pidNode);
                string socialSecurityNumber = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.SocialSecurityNumber']", xMapping), pidNode);

                // Names are trimmed before matching, and the birth date is passed as read.
                sLastName = sLastName.Trim();
                sFirstName = sFirstName.Trim();
                Patient objPatient = null;

                PatientMatchTargets targets = new PatientMatchTargets();
                targets.KeyValuePairs["SocialSecurityNumber"] = socialSecurityNumber;
                targets.KeyValuePairs["ExternalID"] = externalId;
                targets.KeyValuePairs["MedicalRecordNumber"] = medicalRecordNUmber;
                targets.KeyValuePairs["BirthDate"] = sBirthDate;
                targets.KeyValuePairs["LastName"] = sLastName;
                targets.KeyValuePairs["FirstName"] = sFirstName;

                // A uid from ProcessorMessageBase.FindPatient ends the search at once, before
                // patientExternalID is set.
                Guid personUid = ProcessorMessageBase.FindPatient(message.HL7Message);
                if (personUid != Guid.Empty)
                {
                    return personUid;
                }

                // errorMessage is passed as the out argument, so whatever it held is replaced by
                // the text FindPatient returns.
                bool success = FindPatient(targets, out objPatient, out errorMessage);
                if (!success)
                {
                    // With no patient, the log gets the fixed "Patient Not Found". With a patient
                    // but no success, it gets the text FindPatient returned.
                    if (objPatient == null)
                    {
                        logErrors.LogErrorMessage(new HL7InterfaceException(0, "Patient Not Found", "ORU", objectContext, message.HL7MessageUid));
                    }
                    else
                    {
                        logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage, "ORU", objectContext, message.HL7MessageUid));
                    }
                    return Guid.Empty;
                }


                patientExternalID = externalId;

                // A reported success without a patient still fails, with the trimmed names in
                // errorMessage.
                if (objPatient == null)
                {
                    errorMessage = "Patient not found; Patient LastName: " + sLastName + ", FirstName: " + sFirstName;
                    return Guid.Empty;
                }

                return objPatient.PersonUid;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Resolves the order an OBR belongs to. With a tracking number, it looks for orders of
        /// this patient and laboratory carrying that number: a single hit is returned, and among
        /// several the first whose visit procedure code or external id equals the OBR observation
        /// id wins. When nothing fits, or there is no tracking number, a new order is made only if
        /// getUnsoliciated reports "true". Otherwise the reason is appended to errorMessage and
        /// Guid.Empty is returned.
        /// </summary>
        private Guid getObservationOrderUid(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {
            string unsol = getUnsoliciated();

            string trackingNUm = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.TrackingNum']", xMapping), obrNode);

            if (trackingNUm == "")
            {
                ListLaboratory objListLab = new ListLaboratoryFactory(objectContext).FindUnique("LaboratoryUid = {0}", labUid);
                if (unsol.ToLower() == "true")
                {
                    return insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder);
                }
                else
                {
                    errorMessage = errorMessage + "Could not find Tracking Number in the message From the Laboratory." + labName + "For the Patient LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + sBirthDate;
                    return Guid.Empty;
                }
            }
            else
            {
                IEntityObjectList<ObservationOrder> arrObservationOrders = new ObservationOrderFactory(objectContext).Find("TrackingNum = {0} And PatientUid = {1} And LaboratoryUid = {2}", trackingNUm, personUid, labUid);
                if (arrObservationOrders.Count == 1)
                {
                    return arrObservationOrders[0].ObservationOrderUid;
                }
                else if (arrObservationOrders.Count > 1)
                {
                    // Example: two orders share tracking number T1 and the OBR observation id is
                    // X1. The first order whose procedure Code or ExternalID is X1 is returned,
                    // and orders without a visit procedure are passed over.
                    string obsernvationId = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.ExternalID']", xMapping), obrNode);
                    foreach (ObservationOrder objObservationOrder in arrObservationOrders)
                    {
                        if (objObservationOrder.VisitProcedure != null)
                        {
                            if (objObservationOrder.VisitProcedure.Procedure.Code == obsernvationId || objObservationOrder.VisitProcedure.Procedure.ExternalID == obsernvationId)
                            {
                                return objObservationOrder.ObservationOrderUid;
                            }
                        }
                    }
                }

                ListLaboratory objListLab1 = new ListLaboratoryFactory(objectContext).FindUnique("LaboratoryUid = {0}", labUid);
                // Zero matches, or several with none fitting, arrive here.
                if (unsol.ToLower() == "true")
                {
                    return insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder);
                }
                else
                {
                    errorMessage = errorMessage + "Could not find Observation for Laboraotory : " + labName + ", Tracking number " + trackingNUm + ", For the Patient LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + sBirthDate;
                    return Guid.Empty;
                }
            }
        }

        /// <summary>
        /// SelectSingleNode("ORU") on the document itself matches only a document element named
        /// ORU. So this returns "true" for any mapping table whose root is ORU, and the empty
        /// string otherwise. Callers compare the result with "true" after ToLower.
        /// </summary>
        public string getUnsoliciated()
        {
            XmlElement root = (XmlElement)xMapping.SelectSingleNode("ORU");
            if (root != null)
            {
                return "true";
            }
            return "";
        }

        /// <summary>
        /// Parses an HL7-style timestamp of the form YYYYMMDD[HHMM[SS...]][+ZZZZ]. The input must
        /// hold at least 8 characters, or Substring throws. A numeric input of 9 to 11 characters
        /// has its missing hour and minute digits, read at offsets 8 and 10, taken as zeros. A '+' or '-'
        /// offset is cut off. The numeric test covers the whole remaining string, not just the time
        /// part, so a non-numeric tail gives a time of 00:00 with that tail still appended after
        /// it.
        /// </summary>
        private DateTime convertToDateTime(string dateToConvert)
        {
            // Only the part before the first '+' or '-' is kept, so "202301051230-0500" becomes
            // "202301051230" and the offset is dropped without adjusting the time.
            int timeZoneIndex = dateToConvert.IndexOfAny(new char[] { '+', '-' });
            if (timeZoneIndex > -1)
            {
                dateToConvert = dateToConvert.Substring(0, timeZoneIndex);
            }
            // The first eight characters are the date, and Substring throws
            // ArgumentOutOfRangeException when fewer remain.
            string date = dateToConvert.Substring(0, 8).ToString();
            string time = "";

            if (dateToConvert.Length > 8)
            {
                string strTime = dateToConvert;
                double d;

                // TryParse runs on the whole remaining string, so a 14-digit value still counts as
                // numeric.
                bool isNumeric = double.TryParse(strTime, out d);
                if (isNumeric == true)
                {
                    // PadRight to 12 fills missing hour or minute digits with zeros: "2023010512"
                    // gives "12:00" and "202301051230" gives "12:30".
                    time = dateToConvert.PadRight(12, '0').Substring(8, 2) + ":" + dateToConvert.PadRight(12, '0').Substring(10, 2);
                }
                else
                {
                    time = "00:00";
                }

                if (dateToConvert.Length > 12)
                {
                    // Anything after the twelfth character becomes the seconds part, so
                    // "20230105123045" ends as "2023-01-05 12:30:45".
                    time = time + ":" + dateToConvert.Substring(12);
                }
                // Inserting at 4 and then at 7 turns "20230105" into "2023-0105" and then
                // "2023-01-05"; the second index already counts the first hyphen.
                date = date.Insert(4, "-").Insert(7, "-");
                dateToConvert = date + " " + time;
            }
            else
            {
                dateToConvert = dateToConvert.Insert(4, "-").Insert(7, "-");
            }
            // Convert.ToDateTime parses the built text with the current culture and throws
            // FormatException when it is not a valid date.
            return Convert.ToDateTime(dateToConvert);
        }

        /// <summary>
        /// Looks up the partner by uid and remembers its name in labName. It returns the uid of the
        /// first laboratory whose ExternalID equals the partner's ExternalId, or Guid.Empty when
        /// none does.
        /// </summary>
        private Guid getLabUid(ObjectContext objectContext, Guid partnerUid)
        {
            HL7Partner objHL7Partner;

            objHL7Partner = new HL7PartnerFactory(objectContext).FindFirst("HL7PartnerUid = {0}", partnerUid);
            labName = objHL7Partner.Name; // Saving LabName for error messages

            ListLaboratory objLab = new ListLaboratoryFactory(objectContext).FindFirst("ExternalID = {0}", objHL7Partner.ExternalId);
            if (objLab != null)
            {
                return objLab.LaboratoryUid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Makes or reuses an order for an OBR that matched no existing order. It needs an
        /// observation code, a provider from the OBR or else the PV1, and an extract date; missing
        /// any of these returns Guid.Empty. It reuses an open order for the same procedure on one
        /// of that day's visits with this provider. Failing that, it takes the day's earliest visit
        /// or a new lab visit, finds or adds an unperformed visit procedure, and finds or adds the
        /// order for this laboratory.
        /// </summary>
        private Guid insertNewOrder(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {
            objCPTCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.ExternalID']", xMapping), obrNode);
            string objCPTDesc = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.Name']", xMapping), obrNode);
            objCPTCode = objCPTCode.Trim();

            if (objCPTCode == "")
            {
                errorMessage = errorMessage + "CPT Code not found in the Result, so could not create new order. ";
                return Guid.Empty;
            }
            ListProcedure objListProcedure;
            Guid procedureUid = new Guid();
            // The procedure is matched by ExternalID equal to the code. A new one takes the code
            // as both Code and ExternalID and the OBR name as both descriptions.
            objListProcedure = new ListProcedureFactory(objectContext).FindFirst("ExternalID = {0}", objCPTCode);
            if (objListProcedure == null)
            {
                objListProcedure = new ListProcedureFactory(objectContext).CreateObject();
                procedureUid = Guid.NewGuid();
                objListProcedure.ProcedureUid = procedureUid;
                objListProcedure.ExternalID = objCPTCode;
                objListProcedure.Inactive = false;
                objListProcedure.Code = objCPTCode;
                objListProcedure.ProcedureCodeTypeUid = new Guid("00000000-0000-0000-0000-000000000001"); //CPT CODE UID
                objListProcedure.ShortDescription = (string)objCPTDesc.ToString();
                objListProcedure.LongDescription = (string)objCPTDesc.ToString();
                objListProcedure.Notes = null;
                objListProcedure.IsEM = false;
                objListProcedure.GenerateObservationOrder = true;
                objListProcedure.LastModifiedDate = DateTime.Now;
                objListProcedure.UserDefined = (short)(0);
            }
            else
            {
                procedureUid = objListProcedure.ProcedureUid;
            }

            strCPTDesc = objListProcedure.ShortDescription; // Saving CPT Desc for error messages

            Guid providerUid = new Guid();
            providerUid = findProvider(objectContext, obrNode);
            // The PV1 fallback runs only when the OBR gives no provider and the message has a PV1,
            // and that second call can replace errorMessage again.
            if (providerUid == Guid.Empty)
            {
                if (pv1Node != null)
                {
                    providerUid = findProvider(objectContext, pv1Node);
                }
            }

            // With no provider, this returns before any visit, visit procedure or order is
            // created, leaving findProvider's reason in errorMessage.
            if (providerUid == Guid.Empty)
            {
                return Guid.Empty;
            }

            String observationDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ExtractDate']", xMapping), obrNode);

            Guid visitUid = new Guid();
            Guid subSetVisitProcedureUid = new Guid();
            Guid newObservationOrderUid = new Guid();
            Visit objVisit = null;
            IEntityObjectList<Visit> visits = null;
            DateTime datetimeobservationDate;

            if (observationDate != "")
            {
                // Only the date part is used, so the visit search spans the whole day: an extract
                // date of 202301051230 searches visits from 2023-01-05 00:00:00 through 23:59:59.
                // Values shorter than 8 characters make Substring throw.
                observationDate = observationDate.Substring(0, 8);
                datetimeobservationDate = convertToDateTime(observationDate);

                // The end bound is rebuilt as text through ToShortDateString and parsed back with
                // Convert.ToDateTime, so both steps use the current culture.
                string endDate = datetimeobservationDate.ToShortDateString() + " 23:59:59";
                DateTime endDateTime = Convert.ToDateTime(endDate);

                visits = new VisitFactory(objectContext).Find("PatientUid = {0} And ProviderUid = {1} and VisitDate >= {2} and VisitDate <= {3}", personUid, providerUid, datetimeobservationDate, endDateTime);
                // Ascending order makes visits[0] below the earliest visit of that day.
                visits.Sort("VisitDate", SortDirection.Ascending);
                foreach (Visit objExistingVisit in visits)
                {
                    IEntityObjectList<ObservationOrder> existingObservationOrders = new ObservationOrderFactory(objectContext).Find("PatientUid = {0} And VisitUid = {1}", personUid, objExistingVisit.VisitUid);
                    foreach (ObservationOrder objExistingObservationOrder in existingObservationOrders)
                    {
                        // An existing order is reused only when its visit procedure is for the
                        // same procedure and is not yet performed.
                        if (objExistingObservationOrder.VisitProcedure != null && !objExistingObservationOrder.VisitProcedure.IsPerformed && objExistingObservationOrder.VisitProcedure.ProcedureUid == procedureUid)
                        {
                            return objExistingObservationOrder.ObservationOrderUid;
                        }
                    }
                }
            }
            else
            {
                errorMessage = errorMessage + "Visit Date not found in the Result/Message, so could not create new order. ";
                return Guid.Empty;
            }

            // visits is always set here, because the missing-date branch has already returned.
            if (visits.Count == 0)
            {
                objVisit = new VisitFactory(objectContext).CreateObject();
                visitUid = Guid.NewGuid();
                objVisit.VisitUid = visitUid;
                objVisit.ProviderUid = providerUid;
                objVisit.PatientUid = personUid;
                objVisit.SuperbillRequired = false;
                // A new visit is a lab visit for this patient and provider, dated at midnight of
                // the extract date, with no superbill required.
                objVisit.VisitDate = (NeoDate)datetimeobservationDate;
                objVisit.VisitTypeUid = SystemGuid.VisitType_Lab;
            }
            else
            {
                visitUid = visits[0].VisitUid;
                objVisit = visits[0];
            }

            // Only an unperformed visit procedure for this procedure on the chosen visit is
            // reused. Otherwise a new one of one unit is added with the OBR's display order.
            VisitProcedure objVisitProcedure = new VisitProcedureFactory(objectContext).FindFirst("IsPerformed = 0 And VisitUid = {0} And ProcedureUid = {1}", visitUid, objListProcedure.ProcedureUid);
            if (objVisitProcedure == null)
            {
                objVisitProcedure = new VisitProcedureFactory(objectContext).CreateObject();
                subSetVisitProcedureUid = objVisitProcedure.VisitProcedureUid;
                objVisitProcedure.IsPerformed = false;
                objVisitProcedure.VisitProcedureUid = subSetVisitProcedureUid;
                objVisitProcedure.VisitUid = visitUid;
                objVisitProcedure.Unit = 1;
                objVisitProcedure.DisplayOrder = objDisplayOrder;
                objVisitProcedure.SetProcedure(objListProcedure);
                // The name reads as the code in parentheses followed by the short description, for
                // example "(X1) Glucose".
                objVisitProcedure.Name = "(" + objListProcedure.Code + ") " + objListProcedure.ShortDescription;
            }
            else
            {
                subSetVisitProcedureUid = objVisitProcedure.VisitProcedureUid;
            }

            // The order lookup includes the laboratory, so another laboratory's order on the same
            // visit procedure leads to a new order.
            ObservationOrder objObservationOrder = new ObservationOrderFactory(objectContext).FindFirst("PatientUid = {0} And VisitUid = {1} And VisitProcedureUid = {2} And LaboratoryUid = {3}", personUid, visitUid, subSetVisitProcedureUid, labUid);
            if (objObservationOrder == null)
            {
                objObservationOrder = new ObservationOrderFactory(objectContext).CreateObject();
                // The returned uid is the one CreateObject assigned, and processOBR loads the
                // order again by that uid.
                newObservationOrderUid = objObservationOrder.ObservationOrderUid;
                objObservationOrder.PatientUid = personUid;
                objObservationOrder.VisitUid = visitUid;
                objObservationOrder.VisitProcedureUid = subSetVisitProcedureUid;
                objObservationOrder.LaboratoryUid = labUid;
                objObservationOrder.ResultStatusID = (short)2;
                objObservationOrder.OrderProviderUid = providerUid;
                objObservationOrder.OrderDateTime = (PrmDateTime)datetimeobservationDate;
                return newObservationOrderUid;
            }
            else
            {
                return objObservationOrder.ObservationOrderUid;
            }
        }

        /// <summary>
        /// Builds or reuses an order like insertNewOrder, but compares every visit of this patient
        /// and provider by short date string. It returns the order of an open matching visit
        /// procedure. Otherwise it creates a new lab visit through CreateVisit, then a visit
        /// procedure and an order through CreateVisitProcedure and CreateSOOrder.
        /// </summary>
        private Guid insertNewOrder_Old(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {
            objCPTCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.ExternalID']", xMapping), obrNode);
            string objCPTDesc = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.Name']", xMapping), obrNode);
            objCPTCode = objCPTCode.Trim();

            if (objCPTCode == "")
            {
                errorMessage = errorMessage + "CPT Code not found in the Result, so could not create new order. ";
                return Guid.Empty;
            }

            ListProcedure objListProcedure = new ListProcedureFactory(objectContext).FindFirst("ExternalID = {0}", objCPTCode);
            if (objListProcedure == null)
            {
                objListProcedure = new ListProcedureFactory(objectContext).CreateObject();
                objListProcedure.ProcedureUid = Guid.NewGuid();
                objListProcedure.ExternalID = objCPTCode;
                objListProcedure.Inactive = false;
                objListProcedure.Code = objCPTCode;
                objListProcedure.ProcedureCodeTypeUid = new Guid("00000000-0000-0000-0000-000000000001"); //CPT CODE UID

                objListProcedure.ShortDescription = (string)objCPTDesc.ToString();
                objListProcedure.LongDescription = (string)objCPTDesc.ToString();
                objListProcedure.Notes = null;
                objListProcedure.IsEM = false;
                objListProcedure.GenerateObservationOrder = true;
                objListProcedure.LastModifiedDate = DateTime.Now;
                objListProcedure.UserDefined = (short)(0);
            }

            strCPTDesc = objListProcedure.ShortDescription; // Savint CPT Desc for error messages
                                                            // Create Obsevation Order
            Guid providerUid = new Guid();
            providerUid = findProvider(objectContext, obrNode);
            if (providerUid == Guid.Empty)
            {
                if (pv1Node != null)
                {
                    providerUid = findProvider(objectContext, pv1Node);
                }
            }

            if (providerUid == Guid.Empty)
            {
                return Guid.Empty;
            }

            String observationDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ExtractDate']", xMapping), obrNode);

            Guid newVisitUid = new Guid();
            Guid newSubSetVisitProcedureUid = new Guid();
            Guid newObservationOrderUid = new Guid();
            Visit objVisit = null;
            DateTime visitDate = new DateTime();
            bool sameDate = false;
            bool toCreateNewVisit = false;

            if (observationDate != "")
            {
                // Unlike insertNewOrder, the full extract date with its time is converted, and
                // that value later becomes the visit date and the order date.
                visitDate = convertToDateTime(observationDate);

                Neo.Core.IEntityObjectList<Visit> visits = null;

                // All visits of this patient with this provider are loaded and compared by
                // ToShortDateString, so a visit on the same calendar day counts as the same date
                // whatever its time.
                visits = new VisitFactory(objectContext).Find("PatientUid = {0} And ProviderUid = {1}", personUid, providerUid);

                if (visits.Count != 0)
                {
                    foreach (Visit objExistingVisit in visits)
                    {
                        NeoDate visdate = objExistingVisit.VisitDate;

                        if (visdate.ToShortDateString() == visitDate.ToShortDateString())
                        {
                            sameDate = true;
                            // The open visit procedures of this procedure on a same-day visit
                            // decide the outcome. None means a new visit. One returns its order
                            // when an order exists. Several return the first order found on a
                            // visit that is not completed.
                            IEntityObjectList<VisitProcedure> objExistingVisitProcedures = objExistingVisit.VisitProcedureVisit.Find("IsPerformed = 0 AND ProcedureUid = {0}", objListProcedure.ProcedureUid);
                            if (objExistingVisitProcedures.Count == 0)
                            {
                                toCreateNewVisit = true;
                            }
                            else if (objExistingVisitProcedures.Count == 1)
                            {
                                ObservationOrder objExistingObservationOrder = new ObservationOrderFactory(objectContext).FindFirst("PatientUid = {0} And VisitUid = {1} And VisitProcedureUid = {2}", personUid, objExistingVisit.VisitUid, objExistingVisitProcedures[0].VisitProcedureUid);
                                if (objExistingObservationOrder != null)
                                {
                                    return objExistingObservationOrder.ObservationOrderUid;  // New visit procedure will not be created if same Procedure is found here
                                }
                            }
                            else if (objExistingVisitProcedures.Count > 1)
                            {
                                foreach (VisitProcedure objExistingVisitProcedure in objExistingVisitProcedures)
                                {
                                    if (!objExistingVisitProcedure.Visit.IsCompleted)
                                    {
                                        ObservationOrder objExistingObservationOrder = new ObservationOrderFactory(objectContext).FindFirst("PatientUid = {0} And VisitUid = {1} And VisitProcedureUid = {2}", personUid, objExistingVisit.VisitUid, objExistingVisitProcedure.VisitProcedureUid);
                                        if (objExistingObservationOrder != null)
                                        {
                                            return objExistingObservationOrder.ObservationOrderUid;  // New visit procedure will not be created if same Procedure is found here
                                        }
                                    }
                                    else
                                    {
                                        toCreateNewVisit = true;
                                    }
                                }
                                // To fall in the below loop
                                toCreateNewVisit = true;
                            }
                            // To fall in the below loop
                            toCreateNewVisit = true;
                        }
                    }

                    if (!sameDate)
                    {
                        toCreateNewVisit = true;
                    }
                }
                else
                {
                    toCreateNewVisit = true;
                }
            }
            else
            {
                // A missing extract date returns Guid.Empty here without adding a reason to
                // errorMessage.
                return Guid.Empty;
            }

            // Every same-day pass that has not returned ends with toCreateNewVisit set, so any
            // path reaching this point without an existing order creates a new lab visit.
            if (toCreateNewVisit)
            {
                newVisitUid = CreateVisit(objectContext, ref personUid, ref providerUid, ref objVisit, ref visitDate);
            }
            // The visit procedure and the order are tied to newVisitUid, the visit just created.
            newSubSetVisitProcedureUid = CreateVisitProcedure(objectContext, objDisplayOrder, objListProcedure, ref newVisitUid);
            return CreateSOOrder(objectContext, ref personUid, ref providerUid, ref newVisitUid, ref newSubSetVisitProcedureUid, ref visitDate);
        }

        /// <summary>
        /// Creates a lab visit for the patient and provider on visitDate with a new uid, hands the
        /// entity back through objVisit and returns its uid. The other ref arguments are only read.
        /// </summary>
        private static Guid CreateVisit(ObjectContext objectContext, ref Guid personUid, ref Guid providerUid, ref Visit objVisit, ref DateTime visitDate)
        {
            objVisit = new VisitFactory(objectContext).CreateObject();
            Guid newVisitUid = Guid.NewGuid();
            objVisit.VisitUid = newVisitUid;
            objVisit.ProviderUid = providerUid;
            objVisit.PatientUid = personUid;
            objVisit.SuperbillRequired = false;
            objVisit.VisitDate = (NeoDate)visitDate;
            objVisit.VisitTypeUid = SystemGuid.VisitType_Lab;
            return newVisitUid;
        }

        /// <summary>
        /// Returns the order for this patient, visit, visit procedure and current laboratory. When
        /// none exists it creates one with a fresh uid, result status 2 and visitDate as the order
        /// date.
        /// </summary>
        private Guid CreateSOOrder(ObjectContext objectContext, ref Guid personUid, ref Guid providerUid, ref Guid newVisitUid, ref Guid newVisitProcedureUid, ref DateTime visitDate)
        {
            ObservationOrder objObservationOrder = new ObservationOrderFactory(objectContext).FindFirst("PatientUid = {0} And VisitUid = {1} And VisitProcedureUid = {2} And LaboratoryUid = {3}", personUid, newVisitUid, newVisitProcedureUid, labUid);
            Guid newObservationOrderUid = Guid.Empty;
            if (objObservationOrder == null)
            {
                objObservationOrder = new ObservationOrderFactory(objectContext).CreateObject();
                newObservationOrderUid = Guid.NewGuid();
                objObservationOrder.ObservationOrderUid = newObservationOrderUid;
                objObservationOrder.PatientUid = personUid;
                objObservationOrder.VisitUid = newVisitUid;
                objObservationOrder.VisitProcedureUid = newVisitProcedureUid;
                objObservationOrder.LaboratoryUid = labUid;
                objObservationOrder.ResultStatusID = (short)2;
                objObservationOrder.OrderProviderUid = providerUid;
                objObservationOrder.OrderDateTime = (PrmDateTime)visitDate;
                return newObservationOrderUid;
            }
            else
            {
                return objObservationOrder.ObservationOrderUid;
            }
        }

        /// <summary>
        /// Finds any visit procedure for this procedure on the visit, performed or not. Otherwise
        /// it adds an unperformed one of one unit with the given display order. It returns the uid
        /// either way.
        /// </summary>
        private static Guid CreateVisitProcedure(ObjectContext objectContext, int objDisplayOrder, ListProcedure objListProcedure, ref Guid newVisitUid)
        {
            Guid newVisitProcedureUid;

            VisitProcedure objVisitProcedure = new VisitProcedureFactory(objectContext).FindFirst("VisitUid = {0} And ProcedureUid = {1}", newVisitUid, objListProcedure.ProcedureUid);
            if (objVisitProcedure == null)
            {
                objVisitProcedure = new VisitProcedureFactory(objectContext).CreateObject();
                newVisitProcedureUid = Guid.NewGuid();
                objVisitProcedure.IsPerformed = false;
                objVisitProcedure.VisitProcedureUid = newVisitProcedureUid;
                objVisitProcedure.VisitUid = newVisitUid;
                objVisitProcedure.Unit = 1;
                objVisitProcedure.DisplayOrder = objDisplayOrder;
                objVisitProcedure.SetProcedure(objListProcedure);
                objVisitProcedure.Name = "(" + objListProcedure.Code + ") " + objListProcedure.ShortDescription;
            }
            else
            {
                newVisitProcedureUid = objVisitProcedure.VisitProcedureUid;
            }
            return newVisitProcedureUid;
        }

        /// <summary>
        /// Maps the ordering provider of an OBR or PV1 node to a person uid. With an external id,
        /// it first looks for an active provider with that id. Without one, or when the id finds
        /// nothing, it matches active persons by last and first name, and a single name match must
        /// also be an active provider. Several matches are narrowed to the patient's own provider,
        /// found by re-reading the PID through processPIDold. When an id finds no provider and the
        /// names are blank, it tries the result-copies-to providers.
        /// </summary>
        private Guid findProvider(ObjectContext objectContext, XmlNode obrNode)
        {
            Person objEP;
            Provider objEUP;

            string egProviderID = null;
            string egLastName = null;
            string egFirstName = null;

            // The node name picks the mapping segment, so OBR and PV1 use different mapping
            // entries for the same three provider fields.
            if (obrNode.Name == "OBR")
            {
                egProviderID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.ExternalID']", xMapping), obrNode);
                egLastName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.LastName']", xMapping), obrNode);
                egFirstName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.FirstName']", xMapping), obrNode);
            }
            else if (obrNode.Name == "PV1")
            {
                egProviderID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.ExternalID']", xMapping), obrNode);
                egLastName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.LastName']", xMapping), obrNode);
                egFirstName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.FirstName']", xMapping), obrNode);
            }

            // Only the exact empty string counts as a missing id.
            if (egProviderID == "")
            {
                if (egLastName.Trim() != "" && egFirstName.Trim() != "")
                {
                    // Find Provider matching using externalID, lastname and firstname
                    IEntityObjectList<Person> objEPList = new PersonFactory(objectContext).Find("LastName = {0} And FirstName = {1} And Inactive = 0", egLastName, egFirstName);
                    if (objEPList.Count == 1)
                    {
                        // With exactly one name match, that person must also be an active
                        // provider, or the error names the provider.
                        objEP = objEPList.FindFirst("LastName = {0} And FirstName = {1} And Inactive = 0", egLastName, egFirstName);
                        objEUP = new ProviderFactory(objectContext).FindFirst("PersonUid = {0} And Inactive = 0", objEP.PersonUid);
                        if (objEUP != null)
                        {
                            return objEP.PersonUid;
                        }
                        else
                        {
                            errorMessage = @" Could not find Provider with Last Name = " + egLastName + " and FirstName = " + egFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                            return Guid.Empty;
                        }
                    }
                    else if (objEPList.Count > 1) //Incase of duplication of person with same last name and first name.
                    {
                        // Need to find the Visit
                        XmlNode pidNode = xMessage.SelectSingleNode("//PID");
                        XmlNode obrNode1 = xMessage.SelectSingleNode("//OBR");
                        // processPIDold re-reads the PID and overwrites sLastName, sFirstName and
                        // sBirthDate. Error texts built later therefore quote the re-read values,
                        // with the birth date in yyyy-MM-dd form when it had 8 or more characters.
                        Guid personUid = processPIDold(objectContext, pidNode);
                        Patient objPatient = new PatientFactory(objectContext).FindFirst("PersonUid = {0}", personUid);
                        // Among the name matches, only the person whose uid equals the patient's
                        // ProviderUid is taken. When no patient is found, objEP is null and the
                        // duplicate error follows.
                        objEP = objPatient == null ? null : objEPList.FindFirst("PersonUid = {0} And Inactive = 0", objPatient.ProviderUid);
                        if (objEP == null)
                        {
                            errorMessage = @" Could not create the order because of Duplication of Provider data Last Name = " + egLastName + " and FirstName = " + egFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                            return Guid.Empty;
                        }

                        objEUP = new ProviderFactory(objectContext).FindFirst("PersonUid = {0} And Inactive = 0", objEP.PersonUid);
                        if (objEUP != null)
                        {
                            return objEP.PersonUid;
                        }
                        errorMessage = @" Could not create the order because of Duplication of Provider data Last Name = " + egLastName + " and FirstName = " + egFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                        return Guid.Empty;
                    }
                    else
                    {
                        errorMessage = @" Could not find Provider with Last Name = " + egLastName + " and FirstName = " + egFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                        return Guid.Empty;
                    }
                }
                else
                {
                    // The no-data text is appended unless errorMessage is already exactly that
                    // text. Starting from empty, two calls store it once, but with other text in
                    // front it is added again.
                    if (errorMessage != " Could not Map Provider as no Provider data found in Result. ")
                    {
                        errorMessage = errorMessage + " Could not Map Provider as no Provider data found in Result. ";
                    }

                    return Guid.Empty;
                }



            }
            else
            {

                // The id is tried against active providers first, and the names are consulted only
                // when it finds none.
                objEUP = new ProviderFactory(objectContext).FindFirst("ExternalID = {0} And Inactive = 0", egProviderID);
                if (objEUP != null)
                {
                    return objEUP.PersonUid;
                }
                else
                {
                    if (egLastName.Trim() != "" && egFirstName.Trim() != "")
                    {
                        //Find Provider matching using lastname and firstname
                        IEntityObjectList<Person> objEPList = new PersonFactory(objectContext).Find("LastName = {0} And FirstName = {1} And Inactive = 0", egLastName, egFirstName);
                        if (objEPList.Count == 1)
                        {
                            objEP = objEPList.FindFirst("LastName = {0} And FirstName = {1} And Inactive = 0", egLastName, egFirstName);
                            objEUP = new ProviderFactory(objectContext).FindFirst("PersonUid = {0} And Inactive = 0", objEP.PersonUid);
                            if (objEUP != null)
                            {
                                return objEP.PersonUid;
                            }
                            else
                            {
                                errorMessage = @" Could not find Provider with ExternalID '" + egProviderID + " and  Last Name = " + egLastName + " and FirstName = " + egFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                                return Guid.Empty;
                            }

                        }
                        else if (objEPList.Count > 1) //Incase of duplication of person with same last name and first name.
                        {
                            // Need to find the Visit
                            XmlNode pidNode = xMessage.SelectSingleNode("//PID");
                            XmlNode obrNode1 = xMessage.SelectSingleNode("//OBR");
                            Guid personUid = processPIDold(objectContext, pidNode);
                            Patient objPatient = new PatientFactory(objectContext).FindFirst("PersonUid = {0}", personUid);
                            objEP = objPatient == null ? null : objEPList.FindFirst("PersonUid = {0} And Inactive = 0", objPatient.ProviderUid);
                            if (objEP == null)
                            {
                                errorMessage = @" Could not find Provider with ExternalID '" + egProviderID + " and  Last Name = " + egLastName + " and FirstName = " + egFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                                return Guid.Empty;
                            }

                            objEUP = new ProviderFactory(objectContext).FindFirst("PersonUid = {0} And Inactive = 0", objEP.PersonUid);
                            if (objEUP != null)
                            {
                                return objEP.PersonUid;
                            }
                            else
                            {
                                errorMessage = @" Could not find Provider with ExternalID '" + egProviderID + " and Last Name = " + egLastName + " and FirstName = " + egFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                                return Guid.Empty;
                            }


                        }

                        else
                        {
                            errorMessage = @" Could not find Provider with ExternalID '" + egProviderID + " and  Last Name = " + egLastName + " and FirstName = " + egFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                            return Guid.Empty;
                        }



                    }

                    else
                    {
                        // We recieved ResultCopiestoFirst.ExternalID
                        string copyToProvider = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultCopiestoFirst.ExternalID']", xMapping), obrNode);
                        // Copy-to fallback: the first copy-to external id is tried first. When it
                        // finds no active provider, the second repetition of the second copy-to
                        // field is tried.
                        if (copyToProvider != null)
                        {
                            egProviderID = copyToProvider.ToString();
                            // Finding Provider With Out Inactive
                            objEUP = new ProviderFactory(objectContext).FindFirst("ExternalID = {0} And Inactive = 0", egProviderID);
                            if (objEUP == null)
                            {
                                copyToProvider = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultCopiestoSecond.ExternalID']", xMapping), obrNode);
                                // Splits on '~' and takes index 1, so "A~B" tries B. A value
                                // without '~' leaves egProviderID at the first copy-to id, which
                                // is then looked up again.
                                string[] arrCopyToProvider = copyToProvider.Split('~');
                                if (arrCopyToProvider.GetUpperBound(0) > 0 && arrCopyToProvider[1].ToString() != null)
                                {
                                    egProviderID = arrCopyToProvider[1].ToString();
                                }

                                // Finding Provider With Out Inactive
                                objEUP = new ProviderFactory(objectContext).FindFirst("ExternalID = {0} And Inactive = 0", egProviderID);
                            }
                        }
                        if (objEUP != null)
                        {
                            return objEUP.PersonUid;
                        }
                        else
                        {
                            if (errorMessage != " Could not Map Provider as no Provider data found in Result. ")
                            {
                                errorMessage = errorMessage + " Could not Map Provider as no Provider data found in Result. ";
                            }

                            return Guid.Empty;
                        }
                    }


                }
            }
        }

        /// <summary>
        /// Second patient lookup, called from findProvider to break provider name ties. It returns
        /// the one ViewFindPatient row with the PID external id, else the one active person with
        /// the PID names, else the first of several such persons whose birth date matches. Each
        /// miss appends a reason to errorMessage and returns Guid.Empty.
        /// </summary>
        private Guid processPIDold(ObjectContext objectContext, XmlNode pidNode)
        {
            try
            {
                string EXTERNALID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'patient.ExternalId']", xMapping), pidNode);
                sLastName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.LastName']", xMapping), pidNode);
                sFirstName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.FirstName']", xMapping), pidNode);
                sBirthDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.Birthdate']", xMapping), pidNode);

                // A non-empty external id with exactly one hit returns at once, while zero or
                // several hits fall through to the name search.
                if (EXTERNALID != "")
                {
                    IEntityObjectList<ViewFindPatient> objVFP = new ViewFindPatientFactory(objectContext).Find("ExternalID = {0}", EXTERNALID);
                    if (objVFP.Count == 1)
                    {
                        return objVFP[0].PersonUid;
                    }
                }

                // Birth dates of 8 or more characters are cut to 8 and rewritten as yyyy-MM-dd.
                // For example, "19800215" becomes "1980-02-15", which is 10 characters long and so
                // passes the Length > 8 tie-break test below. Shorter values stay as read.
                if (sBirthDate.Length > 8)
                {
                    sBirthDate = sBirthDate.Substring(0, 8).ToString();
                    sBirthDate = sBirthDate.Insert(4, "-").Insert(7, "-");
                }
                else if (sBirthDate.Length == 8)
                {
                    sBirthDate = sBirthDate.Insert(4, "-").Insert(7, "-");
                }
                if (sLastName.Trim() != "" && sFirstName.Trim() != "")
                {

                    IEntityObjectList<ViewFindPatient> objVFP = new ViewFindPatientFactory(objectContext).Find("LastName = {0} and FirstName = {1} and Inactive = 0", sLastName, sFirstName);
                    if (objVFP.Count == 1)
                    {
                        return objVFP[0].PersonUid;

                    }
                    else if (objVFP.Count > 1) //Incase of duplication of person with same last name and first name.
                    {
                        // Several same-name persons are told apart only by birth date, compared as
                        // short date strings. Without a formatted birth date, the duplicate error
                        // is returned.
                        if (sBirthDate.Length > 8)
                        {
                            for (int i = 0; i < objVFP.Count; i++)
                            {
                                if (objVFP[i].Birthdate.ToShortDateString() == Convert.ToDateTime(sBirthDate).ToShortDateString())
                                {
                                    return objVFP[i].PersonUid;
                                }
                            }
                            errorMessage = errorMessage + "Could not find person with External ID = " + EXTERNALID + " and LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + Convert.ToDateTime(sBirthDate).ToString() + " . Please check in 'Desktop->Find Patient' that the patient with ExternalID " + EXTERNALID + " exists";
                            return Guid.Empty;
                        }
                        else
                        {
                            errorMessage = errorMessage + "Could not create the order because of Duplication of Patient data LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + Convert.ToDateTime(sBirthDate).ToString();
                            return Guid.Empty;
                        }


                    }
                    else
                    {
                        if (sBirthDate.Trim() != "")
                        {
                            errorMessage = errorMessage + "Could not find person with LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + Convert.ToDateTime(sBirthDate).ToString() + ". Please check in 'Desktop->Find Patient' that the patient with LastName = " + sLastName + " and FirstName = " + sFirstName + " exists";
                        }
                        else
                        {
                            errorMessage = errorMessage + "Could not find person with LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + sBirthDate + ". Please check in 'Desktop->Find Patient' that the patient with LastName = " + sLastName + " and FirstName = " + sFirstName + " exists";
                        }
                        return Guid.Empty;
                    }


                }
                else
                {

                    if (sBirthDate.Trim() != "")
                    {
                        errorMessage = errorMessage + "Could not find person with LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + Convert.ToDateTime(sBirthDate).ToString() + ". Please check in 'Desktop->Find Patient' that the patient with LastName = " + sLastName + " and FirstName = " + sFirstName + " exists";
                    }
                    else
                    {
                        errorMessage = errorMessage + "Could not find person with LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + sBirthDate + ". Please check in 'Desktop->Find Patient' that the patient with LastName = " + sLastName + " and FirstName = " + sFirstName + " exists";
                    }

                    return Guid.Empty;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

    }
}
