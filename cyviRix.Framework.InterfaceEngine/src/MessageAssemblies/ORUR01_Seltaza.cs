/*
 * Consumes an incoming ORU lab-result message that is already in XML form and writes its contents
 * into the practice database through Neo entity factories. ConsumeMessage finds the laboratory
 * from the sending partner and matches the PID segment to one active patient. It then passes each
 * OBR segment to processOBR, which finds or creates the observation order, copies the order-level
 * fields and calls processOBX for each OBX result. A field-mapping XML document from the message
 * definition tells every step which HL7 field feeds which entity property. Instance fields carry
 * state between the calls made for one message, and error text gathered along the way is written
 * as one error row when changeStatus records the message status.
 */
namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    #region Namespace references

    using System;
    using System.Collections.Generic;
    using System.Xml;

    using Neo;
    using Neo.Core;
    using Neo.Framework;

    using cyviRix.Framework.InterfaceEngine;
    using cyviRix.Prm.BusinessObject;
    using cyviRix.Framework.Types;

    #endregion cyviRix namespace reference

    /// <summary>
    /// Implements IInterfaceProcessor for incoming ORU results, and only ConsumeMessage does any
    /// work. Per-message state lives in the instance fields below, so overlapping calls on one
    /// instance would share those fields.
    /// </summary>
    public class ORUR01_Seltaza : CommonBase, IInterfaceProcessor
    {

        #region Variables
        /// <summary>
        /// Laboratory found from the message's partner in ConsumeMessage. It scopes order, value
        /// and range lookups and is stamped on new orders; Guid.Empty means no laboratory matched.
        /// </summary>
        private Guid labUid = new Guid();
        /// <summary>
        /// Set by processOBR when an OBR yields no order. ConsumeMessage checks it before starting
        /// each following OBR and again after the loop to choose the final status.
        /// </summary>
        private bool errorFlag = false;
        /// <summary>
        /// Collects error text across the steps of one message, and changeStatus writes it into the
        /// error row and then empties it. Several provider lookups assign to it rather than append,
        /// which replaces any text gathered earlier.
        /// </summary>
        private string errorMessage;
        /// <summary>
        /// Field-mapping table parsed from the message definition. Every GetHL7SecondAttributeValue
        /// call queries it for the HL7 path of a mapped property.
        /// </summary>
        private XmlDocument xMapping = new XmlDocument();
        /// <summary>
        /// Parsed incoming message. findProvider reads its PID again when it has to choose among
        /// providers that share a name.
        /// </summary>
        private XmlDocument xMessage = new XmlDocument();
        /// <summary>
        /// Name of the sending partner, captured by getLabUid and used only in error text.
        /// </summary>
        private string labName;
        /// <summary>
        /// PID values cached by processPID so that later error text can name the patient.
        /// sBirthDate holds yyyy-MM-dd when the source value had at least eight characters.
        /// </summary>
        private string sBirthDate;
        private string sLastName;
        private string sFirstName;
        /// <summary>
        /// Procedure code from the OBR. Only the order-creation methods write it and insertMessage
        /// reads it for the review note, so it keeps whatever value the last creation call on this
        /// instance set.
        /// </summary>
        private string objCPTCode;
        /// <summary>
        /// Short description of the procedure, set by the order-creation methods. processOBR uses
        /// it to name panels it creates or renames.
        /// </summary>
        private string strCPTDesc;
        /// <summary>
        /// First PV1 segment of the current message, or null. The order-creation methods fall back
        /// to it when the OBR names no usable provider.
        /// </summary>
        private XmlNode pv1Node;
        #endregion

        #region Public Properties.

        /// <summary>
        /// Returns true unconditionally.
        /// </summary>
        public bool HandleErrors
        {
            get { return true; }
        }

        #endregion Public Properties.

        /// <summary>
        /// IInterfaceProcessor function to generate the messages in the xml format.
        /// </summary>
        /// <returns></returns>
        #region Public Methods

        public virtual string GenerateMessage(ObjectContext incomingObjectContext, MessageXmlDefinition messageXmlDefinition, Guid objectUid, string objectType, string actionType, string messageContextXML, Guid hL7ActionTypeObjectUid)
        {
            // Returns an empty string for every input; outbound messages are not built by this
            // processor.
            return "";
        }
        /// <summary>
        /// IInterfaceProcessor function to consume the messages in the xml format.
        /// </summary>
        /// <returns></returns>
        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {
            // The display order passed to processOBR starts at 1 and rises by one per OBR, so the
            // second OBR of a message gets 2. insertNewOrder uses it for new visit procedures.
            int objDisplayOrder = 1;
            // The flag and both XML documents are reset so that nothing from an earlier call on
            // this instance carries into this message.
            errorFlag = false;
            xMapping = new XmlDocument();
            xMessage = new XmlDocument();
            // The lab is found through the partner that sent the message. If none matches, the
            // message is marked Error before its XML is parsed.
            labUid = getLabUid(objectContext, message.HL7Message.HL7PartnerMessage.HL7PartnerUid);
            if (labUid == Guid.Empty)
            {
                // Assigning rather than appending starts this message's error text afresh.
                errorMessage = "Cannot Find Laboratory " + labName + " for the Message." + message.HL7MessageUid.ToString();
                changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
                return;
            }

            if (message.XmlMessage != "")
            {
                // Carriage returns, line feeds, tabs and backslashes are all removed from the
                // stored mapping table before it is parsed.
                xMapping.LoadXml(messageXmlDefintion.FieldMappingTable.Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("\\", ""));
                xMessage.LoadXml(message.XmlMessage);


                // Only the first PID and the first PV1 in the document are used. The PV1 is kept
                // in a field for the provider fallback during order creation.
                XmlNode pidNodes = xMessage.SelectSingleNode("//PID");
                pv1Node = xMessage.SelectSingleNode("//PV1");
                // Guid.Empty means no single active patient matched, and processPID has already
                // appended the reason to errorMessage.
                Guid personUid = processPID(objectContext, pidNodes);
                if (personUid != Guid.Empty)
                {
                    // Run from the document root, .//OBR finds OBR elements at any depth, in
                    // document order.
                    XmlNodeList xlObrs = xMessage.SelectNodes(".//OBR");
                    foreach (XmlNode obrNode in xlObrs)
                    {
                        // The flag raised by the previous OBR is checked before the next one
                        // starts. Earlier OBRs stay saved because processOBR calls SaveChanges
                        // itself. Example: with three OBRs where the second fails, the first is
                        // saved, the second sets the flag, and the loop returns Error before
                        // touching the third.
                        if (errorFlag)
                        {
                            changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
                            return;
                        }
                        else
                        {
                            processOBR(objectContext, personUid, obrNode, objDisplayOrder);
                            objDisplayOrder++;

                        }
                    }
                    // This check covers a failure on the last OBR, which the in-loop check never
                    // sees. A message with no OBR at all reaches this point with the flag false
                    // and is marked Successful.
                    if (!errorFlag)
                    {
                        changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Successful);
                    }
                    else
                    {
                        changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
                    }

                }
                else
                {
                    changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
                }
            }
            else
            {
                // The text is appended to any pending error text, which changeStatus then records.
                errorMessage += "XML Message is Blank. ";
                changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
            }


        }

        #endregion Public Methods

        /// <summary>
        /// Records the final status of the stored HL7 message. It loads the message row, sets its
        /// status and clears the message's existing error rows through Clear(true). On Error it
        /// adds one new row holding errorMessage with code 121 and status 500. All changes are
        /// saved together, and errorMessage is then emptied so the next message starts without the
        /// old text.
        /// </summary>
        private void changeStatus(ObjectContext objectContext, Guid hl7MessageUid, HL7MessageStatus status)
        {
            HL7Message hl7mes = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid = {0}", hl7MessageUid);
            hl7mes.Status = status;
            IEntityObjectList<HL7MessageError> hl7ErrorList = new HL7MessageErrorFactory(objectContext).Find("HL7MessageUid = {0}", hl7MessageUid);
            hl7ErrorList.Clear(true);
            if (status == HL7MessageStatus.Error)
            {
                HL7MessageError hl7Error = new HL7MessageErrorFactory(objectContext).CreateObject();
                hl7Error.HL7MessageErrorUid = Guid.NewGuid();
                hl7Error.HL7MessageUid = hl7MessageUid;
                hl7Error.Error = "Error while processing MessageType :'ORU' => " + errorMessage;
                hl7Error.ErrorCode = 121;
                hl7Error.ErrorStatus = 500;
                hl7Error.LastModifiedDate = DateTime.Now;
            }
            objectContext.SaveChanges();
            errorMessage = "";

        }

        /// <summary>
        /// To process the OBR part of the xml message
        /// </summary>
        /// <returns></returns>
        private void processOBR(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {
            // Guid.Empty means neither an existing order nor a new one could be set up. The else
            // branch then raises errorFlag, which stops ConsumeMessage before the next OBR.
            Guid observationOrderUid = getObservationOrderUid(objectContext, personUid, obrNode, objDisplayOrder);
            if (observationOrderUid != Guid.Empty)
            {
                ObservationOrder observationOrder = new ObservationOrderFactory(objectContext).FindUnique("ObservationOrderUid = {0}", observationOrderUid);
                // Each mapped field is read in two steps: GetHL7SecondAttributeValue looks up the
                // HL7 path for the named property in xMapping, and GetHL7FieldValue reads that
                // path from this OBR. A blank value leaves the stored property unchanged.
                string labAccessionNumber = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.LabAccessionNumber']", xMapping), obrNode);
                if (labAccessionNumber != "")
                {
                    // Accession numbers longer than 25 characters are cut to their first 25.
                    if (labAccessionNumber.Length > 25)
                    {
                        labAccessionNumber = labAccessionNumber.Substring(0, 25);
                    }
                    observationOrder.LabAccessionNumber = labAccessionNumber;
                }
                string objExtractDateTime = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ExtractDate']", xMapping), obrNode);
                if (objExtractDateTime != "")
                {
                    // convertToDateTime turns the HL7 timestamp into a DateTime, which is then
                    // cast to the PrmDateTime property type.
                    observationOrder.ExtractDateTime = (PrmDateTime)convertToDateTime(objExtractDateTime);
                }
                // The order date from the message replaces only an order date that is already set;
                // an order with no date keeps none.
                if (observationOrder.OrderDateTime != null)
                {
                    string objOrderDateTime = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderDate']", xMapping), obrNode);
                    if (objOrderDateTime != "")
                    {
                        observationOrder.OrderDateTime = (PrmDateTime)convertToDateTime(objOrderDateTime);
                    }
                }
                string objReceiveDateTime = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ReceiveDate']", xMapping), obrNode);
                if (objReceiveDateTime != "")
                {
                    observationOrder.ReceiveDateTime = (PrmDateTime)convertToDateTime(objReceiveDateTime);
                }
                else
                {
                    // A missing receive date falls back to the local time of processing.
                    observationOrder.ReceiveDateTime = (PrmDateTime)DateTime.Now;
                }
                // Here the mapping lookup is kept apart from the field read. If the mapping has no
                // ResultDate entry, or the field is blank, the result date copies the receive date
                // chosen just above, so the result date is set on every path.
                string objResultDateTime = GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultDate']", xMapping);
                if (objResultDateTime == "")
                {
                    observationOrder.ResultDateTime = observationOrder.ReceiveDateTime;
                }
                else
                {
                    objResultDateTime = CommonBase.GetHL7FieldValue(objResultDateTime, obrNode);
                    if (objResultDateTime != "")
                    {
                        observationOrder.ResultDateTime = (PrmDateTime)convertToDateTime(objResultDateTime);
                    }
                    else
                    {
                        observationOrder.ResultDateTime = observationOrder.ReceiveDateTime;
                    }
                }
                string objResultStatusCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultStatusCode']", xMapping), obrNode);
                if (objResultStatusCode != "")
                {
                    observationOrder.ResultStatusCode = objResultStatusCode;
                }
                string objUrgentTypeID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.UrgentTypeID']", xMapping), obrNode);
                // Any non-blank urgency other than exactly "R" becomes 1, and "R" becomes 2.
                // Example: "S" gives 1, and " R" with a leading space also gives 1, because only
                // the emptiness test trims the value.
                if (objUrgentTypeID.Trim() != "")
                {
                    if (objUrgentTypeID == "R")
                    {
                        observationOrder.UrgentTypeID = (short)2;
                    }
                    else
                    {
                        observationOrder.UrgentTypeID = (short)1;
                    }
                }

                // .//NTE also returns notes nested under this OBR's OBX children, so the
                // parent-name test keeps only the OBR's own notes.
                XmlNodeList xlNTE = obrNode.SelectNodes(".//NTE");
                string sNotes = "";
                foreach (XmlNode nteNode in xlNTE)
                {
                    if (nteNode.ParentNode.Name == "OBR")
                    {
                        string curNote = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Notes']", xMapping), nteNode);
                        if (curNote != "")
                        {
                            // Each non-empty note ends with a newline, and every note, empty or
                            // not, is followed by two spaces. Example: notes "A", "" and "B" give
                            // "A", a newline, two spaces, two more spaces, "B", a newline and two
                            // spaces.
                            curNote += Environment.NewLine;
                        }
                        sNotes += curNote;
                        sNotes += "  ";
                    }
                }
                // Notes are overwritten on every pass, so an OBR without notes clears any earlier
                // order notes.
                observationOrder.Notes = sNotes;
                XmlNodeList xlOBX = obrNode.SelectNodes(".//OBX");
                // Without OBX segments the order fields above are still saved, but no panel,
                // values, attachment type or inbox message are touched.
                if (xlOBX.Count > 0)
                {
                    ListObservation objListObservation = null;
                    // Searches existing panels with ObservationTypeID 2 for one whose items match
                    // this OBR's results, so repeated results of the same test reuse one panel.
                    IEntityObjectList<ListObservation> objListObservations = new ListObservationFactory(objectContext).Find("ObservationTypeID = 2");
                    foreach (ListObservation objTempListObservation in objListObservations)
                    {
                        // Only panels with exactly as many items as there are OBX segments are
                        // considered.
                        if (objTempListObservation.RelObservationObservationItemObservation.Count == xlOBX.Count)
                        {
                            // Every OBX must find a matching item in the panel, and a single OBX
                            // without a match rejects the panel.
                            bool objFound = true;
                            for (int i = 0; i < xlOBX.Count; i++)
                            {
                                bool flag = false;
                                // Name and reference range come from the OBX through the OBX
                                // mapping, which gives the same values processOBX stores.
                                string objTestName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.Name']", xMapping), xlOBX[i]);
                                string objRange = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ReferenceRange']", xMapping), xlOBX[i]);
                                string range1 = null;
                                string range2 = null;
                                // The reference range is split into min and max strings so it can
                                // be compared with the ranges saved per lab for each item.
                                // Examples: "3.5-5.0" gives "3.5" and "5.0"; "<10" gives "" and
                                // "<10"; ">5" gives ">5" and ""; "NEG" gives "NEG" for both. A
                                // blank range leaves both null.
                                if (objRange != "")
                                {
                                    if (objRange.IndexOf("-") > -1)
                                    {
                                        range1 = objRange.Substring(0, objRange.IndexOf("-"));
                                        range2 = objRange.Substring(objRange.IndexOf("-") + 1);
                                    }
                                    else if (objRange.IndexOf("<") > -1)
                                    {
                                        range1 = "";
                                        range2 = objRange;
                                    }
                                    else if (objRange.IndexOf(">") > -1)
                                    {
                                        range1 = objRange;
                                        range2 = "";
                                    }
                                    else
                                    {
                                        range1 = objRange;
                                        range2 = objRange;
                                    }
                                }
                                // Trimming means spaces around the dash, as in "3.5 - 5.0", do not
                                // block a match.
                                if (range1 != null) { range1 = range1.Trim(); }
                                if (range2 != null) { range2 = range2.Trim(); }
                                objTestName = objTestName.Trim();
                                // An item matches on its trimmed name. If this lab has range rows
                                // for the item, one of those rows must also have the same min and
                                // max strings; if it has none, the name alone decides.
                                for (int j = 0; j < xlOBX.Count; j++)
                                {
                                    string objListObservationItemName = objTempListObservation.RelObservationObservationItemObservation[j].ObservationItem.Name;
                                    IEntityObjectList<RelObservationItemLaboratory> rObservationItemLaboratory = new RelObservationItemLaboratoryFactory(objectContext).Find("LaboratoryUid={0} and ObservationItemUid={1}", labUid, objTempListObservation.RelObservationObservationItemObservation[j].ObservationItem.ObservationItemUid);
                                    if (rObservationItemLaboratory.Count > 0)
                                    {
                                        foreach (RelObservationItemLaboratory relObsItemLab in rObservationItemLaboratory)
                                        {
                                            string tempStringMin = relObsItemLab.StringMin;
                                            string tempStringMax = relObsItemLab.StringMax;
                                            if (objTestName == objListObservationItemName && (range1 == tempStringMin) && range2 == tempStringMax)
                                            {
                                                flag = true;
                                                break;
                                            }
                                        }
                                        // Moves on to the next item whether or not a range row
                                        // matched, and flag keeps any match already found.
                                        continue;
                                    }
                                    else
                                    {
                                        if (objTestName == objListObservationItemName)
                                        {
                                            flag = true;
                                            break;
                                        }
                                    }
                                }
                                if (!flag)
                                {
                                    objFound = false;
                                    break;
                                }

                            }
                            // The first panel whose OBX segments all matched is used.
                            if (objFound)
                            {
                                objListObservation = objTempListObservation;
                                break;
                            }

                        }
                    }
                    Guid objObservationUid;
                    // With no match, a new ordered-test panel is created. It is named from the
                    // procedure description, the OBX count and a 17-digit local timestamp: a
                    // four-digit year, two digits each for month, day, hour, minute and second,
                    // and three for milliseconds. Example: description "CBC" with 3 results gives
                    // "CBC - 3 - " followed by the stamp.
                    if (objListObservation == null)
                    {
                        objListObservation = new ListObservationFactory(objectContext).CreateObject();
                        objObservationUid = Guid.NewGuid();
                        objListObservation.ObservationUid = objObservationUid;
                        objListObservation.ObservationTypeID = ListObservation.ObservationTypeIDs.OrderedTest;
                        DateTime systemDateTime = System.DateTime.Now;
                        string strDateTimeStamp = systemDateTime.Year.ToString().PadLeft(4, '0') + systemDateTime.Month.ToString().PadLeft(2, '0') + systemDateTime.Day.ToString().PadLeft(2, '0') + systemDateTime.Hour.ToString().PadLeft(2, '0') + systemDateTime.Minute.ToString().PadLeft(2, '0') + systemDateTime.Second.ToString().PadLeft(2, '0') + systemDateTime.Millisecond.ToString().PadLeft(3, '0');
                        objListObservation.Name = string.Format("{0} - {1} - {2}", strCPTDesc, xlOBX.Count, strDateTimeStamp);
                    }
                    else
                    {
                        // A reused panel whose name contains "Tmplt" is renamed in the same
                        // pattern, so its name shows this result's description and count.
                        if (objListObservation.Name.IndexOf("Tmplt") >= 0)
                        {
                            DateTime systemDateTime = System.DateTime.Now;
                            string strDateTimeStamp = systemDateTime.Year.ToString().PadLeft(4, '0') + systemDateTime.Month.ToString().PadLeft(2, '0') + systemDateTime.Day.ToString().PadLeft(2, '0') + systemDateTime.Hour.ToString().PadLeft(2, '0') + systemDateTime.Minute.ToString().PadLeft(2, '0') + systemDateTime.Second.ToString().PadLeft(2, '0') + systemDateTime.Millisecond.ToString().PadLeft(3, '0');
                            objListObservation.Name = string.Format("{0} - {1} - {2}", strCPTDesc, xlOBX.Count, strDateTimeStamp);
                        }

                        // A reused panel keeps its Guid, and both the order and the item links
                        // point to that Guid.
                        objObservationUid = objListObservation.ObservationUid;
                    }
                    // Every OBX is written against the order and linked to the chosen panel.
                    foreach (XmlNode obxNode in xlOBX)
                    {
                        processOBX(objectContext, observationOrder, obxNode, objObservationUid);
                    }
                    // Result orders are filed under a "Lab Results" attachment type, which is
                    // created and hidden from display the first time it is missing.
                    ListAttachmentType objListAttachmentType = new ListAttachmentTypeFactory(objectContext).FindFirst("Name  = 'Lab Results'");
                    Guid AttachmentTypeUid;
                    if (objListAttachmentType == null)
                    {
                        objListAttachmentType = new ListAttachmentTypeFactory(objectContext).CreateObject();
                        AttachmentTypeUid = Guid.NewGuid();
                        objListAttachmentType.AttachmentTypeUid = AttachmentTypeUid;
                        objListAttachmentType.Name = "Lab Results";
                        objListAttachmentType.DisplayTypeID = ListAttachmentType.DisplayTypeIDs.DoNotDisplay;
                    }
                    else
                    {
                        AttachmentTypeUid = objListAttachmentType.AttachmentTypeUid;
                    }

                    observationOrder.ObservationUid = objObservationUid;
                    // A final result status "F" on the OBR sets the order's ResultStatusID to 7;
                    // other codes leave it unchanged.
                    if (objResultStatusCode == "F")
                    {
                        observationOrder.ResultStatusID = (short)7;
                    }
                    ProcessOBRAbnormalFlagCode(observationOrder);
                    observationOrder.AttachmentTypeUid = AttachmentTypeUid;
                    observationOrder.LastModifiedDate = DateTime.Now;
                    // The electronic-result mark and the inbox message are set only after every
                    // value row is in place.
                    observationOrder.ElectronicResult = true;
                    if (!errorFlag)
                    {
                        insertMessage(objectContext, observationOrder);
                    }
                }
                // The flag is cleared once an order has been found, so a successful OBR never
                // stops the loop.
                errorFlag = false;
            }
            else
            {
                errorFlag = true;
            }

            // Saves on both branches. This persists whatever this OBR created or changed,
            // including the visits, visit procedures and orders made by insertNewOrder.
            objectContext.SaveChanges();
        }

        /// <summary>
        /// To process the OBX part of the xml message
        /// </summary>
        private void processOBX(ObjectContext objectContext, ObservationOrder objOO, XmlNode obxNode, Guid listObservationUid)
        {
            // The test ID, name and measurement read here identify the observation item.
            string objTestID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.ExternalID']", xMapping), obxNode);
            // Test IDs longer than 25 characters are cut to their first 24.
            if (objTestID.Length > 25) { objTestID = objTestID.Substring(0, 24); }
            string objTestName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.Name']", xMapping), obxNode);
            string objMeasurement = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationItem.Measurement']", xMapping), obxNode);
            ListObservationItem objListObservationItem;
            Guid objObsItemUid;
            // The item is looked up by external ID and name, plus measurement when the OBX has
            // one. A blank measurement therefore matches any stored measurement.
            if (objMeasurement != "")
            {
                objListObservationItem = new ListObservationItemFactory(objectContext).FindFirst("ExternalID = {0} And Name = {1} And Measurement = {2}", objTestID, objTestName, objMeasurement);
            }
            else
            {
                objListObservationItem = new ListObservationItemFactory(objectContext).FindFirst("ExternalID = {0} And Name = {1}", objTestID, objTestName);
            }
            // Unknown items are created from the OBX values; a blank name or measurement leaves
            // that property unset.
            if (objListObservationItem == null)
            {
                objObsItemUid = Guid.NewGuid();
                objListObservationItem = new ListObservationItemFactory(objectContext).CreateObject();
                objListObservationItem.ObservationItemUid = objObsItemUid;
                objListObservationItem.ExternalID = objTestID;
                if (objTestName != "")
                {
                    objListObservationItem.Name = objTestName;
                }
                if (objMeasurement != "")
                {
                    objListObservationItem.Measurement = objMeasurement;
                }

            }
            else
            {
                objObsItemUid = objListObservationItem.ObservationItemUid;
            }
            // One value row exists per order, item and lab, so a repeated result for the same
            // order updates that row instead of adding another.
            ObservationValue objObservationValue = new ObservationValueFactory(objectContext).FindFirst("ObservationOrderUid = {0} And ObservationItemUid = {1} AND LaboratoryUid = {2}", objOO.ObservationOrderUid, objObsItemUid, objOO.LaboratoryUid);
            if (objObservationValue == null)
            {
                // A new value row copies the order's lab and visit and takes the OBX test name.
                objObservationValue = new ObservationValueFactory(objectContext).CreateObject();
                objObservationValue.ObservationValueUid = Guid.NewGuid();
                objObservationValue.ObservationOrderUid = objOO.ObservationOrderUid;
                objObservationValue.LaboratoryUid = objOO.LaboratoryUid;
                objObservationValue.ObservationItemUid = objObsItemUid;
                objObservationValue.Name = objTestName;
                objObservationValue.VisitUid = objOO.VisitUid;
            }
            objObservationValue.LastModifiedDate = DateTime.Now;
            string displayOrderStr = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.DisplayOrder']", xMapping), obxNode);
            // A blank display order becomes 0. Any other value must parse as an integer, because
            // Int32.Parse throws on non-numeric text.
            if (displayOrderStr == "") { displayOrderStr = "0"; }
            objObservationValue.DisplayOrder = Int32.Parse(displayOrderStr);
            string objValue = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationValue']", xMapping), obxNode);
            // Removes every literal \.br\ sequence from the value.
            objValue = objValue.Replace("\\.br\\", "");
            // A blank value clears the stored value rather than keeping an older one.
            if (objValue != "")
            {
                objObservationValue.ObservationValue = objValue;
            }
            else
            {
                objObservationValue.ObservationValue = "";
            }
            string objRange = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ReferenceRange']", xMapping), obxNode);
            if (objRange != "")
            {
                objObservationValue.ReferenceRange = objRange;
            }
            string objAbnormalFlagCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.AbnormalFlagCode']", xMapping), obxNode);
            // Only the first two characters of the abnormal flag are kept: "HH" stays "HH", "HIGH"
            // becomes "HI", and a blank flag stays blank.
            objObservationValue.AbnormalFlagCode = objAbnormalFlagCode.Substring(0, Math.Min(2, objAbnormalFlagCode.Length));
            string objResultStatusCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ResultStatusCode']", xMapping), obxNode);
            if (objResultStatusCode != "")
            {
                objObservationValue.ResultStatusCode = objResultStatusCode;
            }
            string objDateTime = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.DateTimeValue']", xMapping), obxNode);
            // A missing date-time falls back to the local time of processing.
            if (objDateTime != "")
            {
                objObservationValue.DateTimeValue = convertToDateTime(objDateTime);
                objObservationValue.DateTimeValue = convertToDateTime(objDateTime);
            }
            else
            {
                objObservationValue.DateTimeValue = System.DateTime.Now;
            }

            // Every NTE below this OBX is gathered with the OBX-NTE mapping, using the same
            // newline and two-space layout as the OBR notes.
            XmlNodeList xlNTE = obxNode.SelectNodes(".//NTE");
            string sNotes = "";
            foreach (XmlNode nteNode in xlNTE)
            {
                string curNote = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX-NTE']/HL7FieldMapping[@FieldName = 'ObservationValue.Notes']", xMapping), nteNode);
                if (curNote != "")
                {
                    curNote += Environment.NewLine;
                }
                sNotes += curNote;
                sNotes += "  ";
            }

            if (sNotes != "")
            {
                objObservationValue.Notes = sNotes;
            }
            else
            {
                objObservationValue.Notes = "";
            }
            RelObservationItemLaboratory objRelObservationItemLaboratory = new RelObservationItemLaboratoryFactory(objectContext).FindFirst("LaboratoryUid = {0} And ObservationItemUid = {1}", objOO.LaboratoryUid, objObsItemUid);
            // A range row for a lab and item is created only once, so later results with a
            // different range do not change the stored min and max.
            if (objRelObservationItemLaboratory == null)
            {
                objRelObservationItemLaboratory = new RelObservationItemLaboratoryFactory(objectContext).CreateObject();
                objRelObservationItemLaboratory.RelObservationItemLaboratoryUid = Guid.NewGuid();
                objRelObservationItemLaboratory.LaboratoryUid = objOO.LaboratoryUid;
                objRelObservationItemLaboratory.ObservationItemUid = objObsItemUid;
                // The stored range is split at the first "-" into min and max. A range without
                // "-", such as "<10" or ">5", is stored as both min and max, and a blank range
                // stores a single space in each. Example: "3.5-5.0" gives "3.5" and "5.0".
                if (objRange != "")
                {
                    if (objRange.IndexOf("-") > -1)
                    {
                        objRelObservationItemLaboratory.StringMin = objRange.Substring(0, objRange.IndexOf("-"));
                        objRelObservationItemLaboratory.StringMax = objRange.Substring(objRange.IndexOf("-") + 1);
                    }
                    else
                    {
                        objRelObservationItemLaboratory.StringMin = objRange;
                        objRelObservationItemLaboratory.StringMax = objRange;
                    }
                }
                else
                {
                    objRelObservationItemLaboratory.StringMin = " ";
                    objRelObservationItemLaboratory.StringMax = " ";
                }

            }
            // Links the item to the panel chosen in processOBR, once only, using the OBX display
            // order. An existing link keeps its earlier display order.
            RelObservationObservationItem objRelObservationObservationItem = new RelObservationObservationItemFactory(objectContext).FindFirst("ObservationItemUid  = {0} And ObservationUid = {1}", objObsItemUid, listObservationUid);
            if (objRelObservationObservationItem == null)
            {
                objRelObservationObservationItem = new RelObservationObservationItemFactory(objectContext).CreateObject();
                objRelObservationObservationItem.RelObservationObservationItemUid = Guid.NewGuid();
                objRelObservationObservationItem.ObservationItemUid = objObsItemUid;
                objRelObservationObservationItem.ObservationUid = listObservationUid;
                objRelObservationObservationItem.DisplayOrder = Int32.Parse(displayOrderStr);
            }
        }

        private void insertMessage(ObjectContext objectContext, ObservationOrder objObservationOrder)
        {
            // The inbox entry is addressed to the ordering provider's user account. If that
            // provider has no user record, nothing is posted.
            UserPRM objUserPRM = new UserPRMFactory(objectContext).FindFirst("PersonUid = {0}", objObservationOrder.OrderProviderUid);
            if (objUserPRM == null)
            {
                return;
            }
            // The header names the lab; a lab named "Main Lab" gives "Result received from Main
            // Lab. ". An order already linked to a message with exactly this header has been
            // posted before, so it is not posted again.
            IEntityObjectList<RelMessageHL7ObservationOrder> objRelMessageHL7ObservationOrders = new RelMessageHL7ObservationOrderFactory(objectContext).Find("ObservationOrderUid = {0}", objObservationOrder.ObservationOrderUid);
            RelMessageHL7ObservationOrder objRelMessageHL7ObservationOrder = null;
            string strHeader = "Result received from " + objObservationOrder.Laboratory.Name + ". ";
            foreach (RelMessageHL7ObservationOrder objTempRelMessageHL7ObservationOrder in objRelMessageHL7ObservationOrders)
            {
                if (objTempRelMessageHL7ObservationOrder.Message.Message.Header == strHeader)
                {
                    objRelMessageHL7ObservationOrder = objTempRelMessageHL7ObservationOrder;
                    break;
                }
            }
            if (objRelMessageHL7ObservationOrder == null)
            {
                Guid objMessageUid = Guid.Empty;
                // Otherwise the patient's existing HL7-type message with the same header is
                // reused, so results from one lab gather in one message. A new message is created
                // with Routine urgency and dated at the order's result date.
                Message objMessage = new MessageFactory(objectContext).FindFirst("PersonUid = {0} And MessageTypeUid = {1} And Header = {2}", objObservationOrder.PatientUid, MessageHL7.MessageType, strHeader);
                if (objMessage == null)
                {
                    objMessageUid = Guid.NewGuid();
                    objMessage = new MessageFactory(objectContext).CreateObject();
                    objMessage.MessageUid = objMessageUid;

                    objMessage.PersonUid = objObservationOrder.PatientUid;
                    objMessage.MessageTypeUid = MessageHL7.MessageType;
                    objMessage.Header = strHeader;
                    objMessage.MessageUrgencyUid = (new ListMessageUrgencyFactory(objectContext).FindFirst("Name = 'Routine'")).MessageUrgencyUid;
                    objMessage.CreatedDateTime = (DateTime)objObservationOrder.ResultDateTime;
                }
                else
                {
                    objMessageUid = objMessage.MessageUid;
                }
                // A new link row ties the order to the message.
                objRelMessageHL7ObservationOrder = new RelMessageHL7ObservationOrderFactory(objectContext).CreateObject();
                objRelMessageHL7ObservationOrder.RelMessageHL7ObservationOrderUid = Guid.NewGuid();
                objRelMessageHL7ObservationOrder.MessageUid = objMessageUid;
                objRelMessageHL7ObservationOrder.ObservationOrderUid = objObservationOrder.ObservationOrderUid;
                objRelMessageHL7ObservationOrder.LastModifiedDate = DateTime.UtcNow;
                // The ordering provider is added as a recipient of the message only if not already
                // one.
                MessageUser objMessageUser = new MessageUserFactory(objectContext).FindFirst("UserUid = {0} And MessageUid = {1}", objObservationOrder.OrderProviderUid, objMessageUid);
                if (objMessageUser == null)
                {
                    objMessageUser = new MessageUserFactory(objectContext).CreateObject();
                    objMessageUser.MessageUserUid = Guid.NewGuid();
                    objMessageUser.UserUid = objObservationOrder.OrderProviderUid;
                    objMessageUser.MessageUid = objMessageUid;
                    objMessageUser.LastModifiedDate = DateTime.UtcNow;
                }
                // The HL7 detail row for a message is created once. Its review notes are an RTF
                // snippet whose body reads "Review Result Data Test: " followed by objCPTCode.
                MessageHL7 objMessageHL7 = new MessageHL7Factory(objectContext).FindFirst("MessageUid = {0}", objMessageUid);
                if (objMessageHL7 == null)
                {
                    objMessageHL7 = new MessageHL7Factory(objectContext).CreateObject();
                    objMessageHL7.MessageUid = objMessageUid;
                    objMessageHL7.ObservationOrderUid = objObservationOrder.ObservationOrderUid;
                    string reviewNotesStr = "Review Result Data Test: " + objCPTCode + ". ";
                    objMessageHL7.ReviewNotes = "{\\rtf1\\ansi\\ansicpg1252\\deff0{\\fonttbl{\\f0\\fnil\\fcharset0 Microsoft Sans Serif;}}" +
                                                @"  \viewkind4\uc1\pard\lang1033\f0\fs17 "
                                                + reviewNotesStr +
                                                @"\par  " +"}" +"  ";
                    objMessageHL7.LastModifiedDate = DateTime.UtcNow;

                }
            }
        }

        /// <summary>
        /// To process the PID part of the xml message.
        /// </summary>
        /// <param name="pidNode">the current node that has to be processed in the xml message.</param>
        /// <returns></returns>
        private Guid processPID(ObjectContext objectContext, XmlNode pidNode)
        {
            try
            {
                // Reads the patient's last name, first name and birth date from the PID through
                // the mapping. The values stay in fields for later error text.
                sLastName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.LastName']", xMapping), pidNode);
                sFirstName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.FirstName']", xMapping), pidNode);
                sBirthDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.Birthdate']", xMapping), pidNode);
                // An eight-character birth date becomes yyyy-MM-dd, and a longer value is cut to
                // eight characters first. Example: both "19800115" and "198001150000" become
                // "1980-01-15". Shorter values are left as they are.
                if (sBirthDate.Length > 8)
                {
                    sBirthDate = sBirthDate.Substring(0, 8).ToString();
                    sBirthDate = sBirthDate.Insert(4, "-").Insert(7, "-");
                }
                else if (sBirthDate.Length == 8)
                {
                    sBirthDate = sBirthDate.Insert(4, "-").Insert(7, "-");
                }
                // Both names are required; without them the lookup is skipped and an error is
                // recorded.
                if (sLastName.Trim() != "" && sFirstName.Trim() != "")
                {
                    IEntityObjectList<ViewFindPatient> objPatients = new ViewFindPatientFactory(objectContext).Find("LastName = {0} and FirstName = {1} and Inactive = 0", sLastName, sFirstName);
                    // Exactly one active patient with this name is accepted without checking the
                    // birth date.
                    if (objPatients.Count == 1)
                    {
                        return objPatients[0].PersonUid;
                    }
                    else if (objPatients.Count > 1)
                    {
                        // For duplicate names the birth date decides, but only when it was
                        // reformatted above, which makes it longer than eight characters. It must
                        // then narrow the list to exactly one patient.
                        if (sBirthDate.Length > 8)
                        {
                            IEntityObjectList<ViewFindPatient> objFindPatient = objPatients.Find("LastName = {0} and FirstName = {1} and BirthDate = {2} and Inactive = 0", sLastName, sFirstName, Convert.ToDateTime(sBirthDate));
                            if (objFindPatient.Count == 1)
                            {
                                return objFindPatient[0].PersonUid;
                            }
                            else
                            {
                                errorMessage += "Could not create the order because of Duplication of Patient data LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + Convert.ToDateTime(sBirthDate).ToString();
                                return Guid.Empty;
                            }
                        }
                        else
                        {
                            errorMessage += "Could not create the order because of Duplication of Patient data LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + sBirthDate;
                            return Guid.Empty;
                        }
                    }
                    else
                    {
                        // When nothing matches, the error text includes the birth date, formatted
                        // through Convert.ToDateTime when one is present.
                        if (sBirthDate.Trim() != "")
                        {
                            errorMessage += "Could not find person with LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + Convert.ToDateTime(sBirthDate).ToString() + ". Please check in 'Desktop->Find Patient' that the patient with LastName = " + sLastName + " and FirstName = " + sFirstName + " exists";
                        }
                        else
                        {
                            errorMessage += "Could not find person with LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + sBirthDate + ". Please check in 'Desktop->Find Patient' that the patient with LastName = " + sLastName + " and FirstName = " + sFirstName + " exists";
                        }
                        return Guid.Empty;
                    }
                }
                else
                {
                    if (sBirthDate.Trim() != "")
                    {
                        errorMessage += "Could not find person with LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + Convert.ToDateTime(sBirthDate).ToString() + ". Please check in 'Desktop->Find Patient' that the patient with LastName = " + sLastName + " and FirstName = " + sFirstName + " exists";
                    }
                    else
                    {
                        errorMessage += "Could not find person with LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + sBirthDate + ". Please check in 'Desktop->Find Patient' that the patient with LastName = " + sLastName + " and FirstName = " + sFirstName + " exists";
                    }
                    return Guid.Empty;
                }
            }
            catch (Exception)
            {
                // Exceptions, for example from Convert.ToDateTime on an unusable birth date, pass
                // to the caller unchanged.
                throw;
            }
        }

        private Guid getObservationOrderUid(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {
            // Creating an order for a result that matches no existing order is allowed only when
            // getUnsoliciated returns "true".
            string strInsertNew = getUnsoliciated();
            string trackingNumber = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.TrackingNum']", xMapping), obrNode);
            // Without a tracking number no existing order can be matched, so the only choices are
            // to create an order or to fail.
            if (trackingNumber == "")
            {
                ListLaboratory labb = new ListLaboratoryFactory(objectContext).FindUnique("LaboratoryUid = {0}", labUid);
                if (strInsertNew.ToLower() == "true")
                {
                    return insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder);
                }
                else
                {
                    errorMessage += "Could not find Tracking Number in the message From the Laboratory." + labName + "For the Patient LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + Convert.ToDateTime(sBirthDate).ToString();
                    return Guid.Empty;
                }
            }
            // Orders are matched by tracking number for this patient and lab.
            IEntityObjectList<ObservationOrder> objObservationOrders = new ObservationOrderFactory(objectContext).Find("TrackingNum = {0} And PatientUid = {1} And LaboratoryUid = {2}", trackingNumber, personUid, labUid);
            if (objObservationOrders.Count == 1)
            {
                return objObservationOrders[0].ObservationOrderUid;
            }
            else if (objObservationOrders.Count > 1)
            {
                string strExtId = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.ExternalID']", xMapping), obrNode);
                foreach (ObservationOrder curOO in objObservationOrders)
                {
                    if (curOO.VisitProcedure != null)
                    {
                        if (curOO.VisitProcedure.Procedure.Code == strExtId || curOO.VisitProcedure.Procedure.ExternalID == strExtId)
                        {
                            return curOO.ObservationOrderUid;
                        }
                    }
                }
            }
            ListLaboratory lab = new ListLaboratoryFactory(objectContext).FindUnique("LaboratoryUid = {0}", labUid);
            if (strInsertNew.ToLower() == "true")
            {
                return insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder);
            }
            else
            {
                // The birth date is formatted only when present, since Convert.ToDateTime cannot
                // parse an empty string.
                errorMessage += "Could not find Observation for Laboraotory : " + labName + ", Tracking number " + trackingNumber + ", For the Patient LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + (sBirthDate.Trim() != "" ? Convert.ToDateTime(sBirthDate).ToString() : sBirthDate);
                return Guid.Empty;
            }
        }

        /// <summary>
        /// SelectSingleNode("ORU") on the document selects its root element only when that element
        /// is named ORU. So this returns "true" exactly for mappings rooted at ORU, and an empty
        /// string otherwise.
        /// </summary>
        public string getUnsoliciated()
        {
            XmlElement xRpt = (XmlElement)xMapping.SelectSingleNode("ORU");
            if (xRpt != null)
            {
                return "true";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Converts an HL7 timestamp to a DateTime by rebuilding it as "yyyy-MM-dd HH:mm" text,
        /// with any further characters added as seconds, and passing that text to
        /// Convert.ToDateTime. The input must begin with at least eight date digits.
        /// </summary>
        private DateTime convertToDateTime(string dateToConvert)
        {

            /* Remove Offset for Timezone at the end 
             * Format contains offset 20130201105421+0000
             */
            int ind = dateToConvert.IndexOfAny(new char[] { '+', '-' });
            if (ind > -1)
            {
                dateToConvert = dateToConvert.Substring(0, ind);
            }

            string datePart = dateToConvert.Substring(0, 8).ToString();
            string timePart = "";
            if (dateToConvert.Length > 8)
            {
                String input = dateToConvert;
                double d;
                // Hour and minute are taken only when the whole remaining string parses as a
                // number; otherwise midnight is used. Example: "201302011054" gives the time
                // "10:54".
                bool isNumber = Double.TryParse(input, out d);
                if (isNumber)
                {
                    timePart = dateToConvert.Substring(8, 2) + ":" + dateToConvert.Substring(10, 2);
                }
                else
                {
                    timePart = "00:00";
                }

                // Everything after the twelfth character is appended as seconds, fractions
                // included. Example: "20130201105421" gives "2013-02-01 10:54:21".
                if (dateToConvert.Length > 12)
                {
                    timePart = timePart + ":" + dateToConvert.Substring(12);
                }

                datePart = datePart.Insert(4, "-").Insert(7, "-");
                dateToConvert = datePart + " " + timePart;
            }
            else
            {
                // A date-only value such as "20130201" becomes "2013-02-01", which parses as
                // midnight.
                dateToConvert = dateToConvert.Insert(4, "-").Insert(7, "-");
            }
            return Convert.ToDateTime(dateToConvert);
        }

        /// <summary>
        /// Finds the partner that sent the message, records its name in labName, and matches the
        /// partner's ExternalId to a laboratory's ExternalID. If no laboratory matches, the result
        /// is Guid.Empty.
        /// </summary>
        private Guid getLabUid(ObjectContext objectContext, Guid partnerUid)
        {
            HL7Partner objHL7Partner = new HL7PartnerFactory(objectContext).FindFirst("HL7PartnerUid = {0}", partnerUid);
            labName = objHL7Partner.Name;
            ListLaboratory objLab = new ListLaboratoryFactory(objectContext).FindFirst("ExternalID = {0}", objHL7Partner.ExternalId);
            if (objLab != null)
            {
                return objLab.LaboratoryUid;
            }
            else
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Builds or reuses the visit, visit procedure and observation order for a result with no
        /// matching order. The chain runs from the procedure (by CPT code) to the provider (from
        /// the OBR or PV1), then to a visit for that patient and provider on the extract date, then
        /// to an unperformed visit procedure, and finally to the order. New entities are created in
        /// the object context and saved later by processOBR's SaveChanges.
        /// </summary>
        private Guid insertNewOrder(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {
            objCPTCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.ExternalID']", xMapping), obrNode);
            string objCPTDesc = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.Name']", xMapping), obrNode);
            objCPTCode = objCPTCode.Trim();
            // A blank CPT code stops creation before anything is written.
            if (objCPTCode == "")
            {
                errorMessage += "CPT Code not found in the Result, so could not create new order. ";
                return Guid.Empty;
            }
            Guid procedureUid;
            ListProcedure objListProcedure = new ListProcedureFactory(objectContext).FindFirst("ExternalID = {0}", objCPTCode);
            // An unknown code gets a new active procedure that uses the code as both Code and
            // ExternalID and the OBR test name as both short and long description. The procedure
            // code type Guid is a fixed value.
            if (objListProcedure == null)
            {
                objListProcedure = new ListProcedureFactory(objectContext).CreateObject();
                procedureUid = Guid.NewGuid();
                objListProcedure.ProcedureUid = procedureUid;
                objListProcedure.ExternalID = objCPTCode;
                objListProcedure.Inactive = false;
                objListProcedure.Code = objCPTCode;
                objListProcedure.ProcedureCodeTypeUid = (new Guid("00000000-0000-0000-0000-000000000001"));
                objListProcedure.ShortDescription = objCPTDesc.ToString();
                objListProcedure.LongDescription = objCPTDesc.ToString();
                objListProcedure.Notes = null;
                objListProcedure.IsEM = false;
                objListProcedure.GenerateObservationOrder = true;
                objListProcedure.LastModifiedDate = System.DateTime.Now;
                objListProcedure.UserDefined = (short)0;
            }
            else
            {
                procedureUid = objListProcedure.ProcedureUid;
            }
            // The procedure's description is kept so processOBR can name the panel later.
            strCPTDesc = objListProcedure.ShortDescription;
            Guid providerUid = findProvider(objectContext, obrNode);
            // The provider lookup falls back to the PV1 segment only when the OBR gives none.
            if (providerUid == Guid.Empty && pv1Node != null)
            {
                providerUid = findProvider(objectContext, pv1Node);
            }
            if (providerUid != Guid.Empty)
            {
                string objExtractDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ExtractDate']", xMapping), obrNode);
                Guid newVisitUid = new Guid();
                Guid newVisitProcedureUid = new Guid();
                Guid newObservationOrderUid = new Guid();
                Visit objVisit = null;
                IEntityObjectList<Visit> visitList = null;
                DateTime visDate;
                if (objExtractDate != "")
                {
                    // Only the first eight characters are used, so the visit date is the extract
                    // day at midnight. The search window runs from that point to 23:59:59 of the
                    // same day, built by reparsing the short date text.
                    objExtractDate = objExtractDate.Substring(0, 8);
                    visDate = convertToDateTime(objExtractDate);
                    string strWhereCondition = visDate.ToShortDateString() + " 23:59:59";
                    DateTime eDate = System.Convert.ToDateTime(strWhereCondition);
                    visitList = new VisitFactory(objectContext).Find("PatientUid = {0} And ProviderUid = {1} and VisitDate >= {2} and VisitDate <= {3}", personUid, providerUid, visDate, eDate);
                    // Newest visits come first, so an unperformed order on the latest visit of the
                    // day is found first, and visitList[0] below is that latest visit.
                    visitList.Sort("VisitDate", Neo.Core.SortDirection.Descending);
                    foreach (Visit curV in visitList)
                    {
                        IEntityObjectList<ObservationOrder> objObservationOrders = new ObservationOrderFactory(objectContext).Find("PatientUid = {0} And VisitUid = {1}", personUid, curV.VisitUid);
                        foreach (ObservationOrder curObsOrd in objObservationOrders)
                        {
                            // An existing order is reused only when its visit procedure is not yet
                            // performed and is for the same procedure.
                            if (curObsOrd.VisitProcedure != null && curObsOrd.VisitProcedure.IsPerformed == false)
                            {
                                if (curObsOrd.VisitProcedure.ProcedureUid == procedureUid)
                                {
                                    return curObsOrd.ObservationOrderUid;
                                }
                            }
                        }
                    }
                }
                else
                {
                    errorMessage += "Visit Date not found in the Result/Message, so could not create new order. ";
                    return Guid.Empty;
                }

                // With no visit that day, a new lab-type visit is created; otherwise the latest
                // visit of the day receives the procedure.
                if (visitList.Count == 0)
                {
                    objVisit = new VisitFactory(objectContext).CreateObject();
                    newVisitUid = Guid.NewGuid();
                    objVisit.VisitUid = newVisitUid;
                    objVisit.ProviderUid = providerUid;
                    objVisit.PatientUid = personUid;
                    objVisit.SuperbillRequired = false;
                    objVisit.VisitDate = (NeoDate)visDate;
                    objVisit.VisitTypeUid = SystemGuid.VisitType_Lab;
                }
                else
                {
                    newVisitUid = visitList[0].VisitUid;
                    objVisit = visitList[0];
                }
                // An unperformed visit procedure for this procedure on the visit is reused. A new
                // one gets one unit, the OBR display order and the name "(code) description"; code
                // "85025" with description "CBC" gives "(85025) CBC".
                VisitProcedure objVisitProcedure = new VisitProcedureFactory(objectContext).FindFirst("IsPerformed = 0 And VisitUid = {0} And ProcedureUid = {1}", newVisitUid, objListProcedure.ProcedureUid);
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
                // An order already on this patient, visit, visit procedure and lab is reused. A
                // new one starts at ResultStatusID 2, with the provider as ordering provider and
                // the visit date as order date.
                ObservationOrder objentity = new ObservationOrderFactory(objectContext).FindFirst("PatientUid = {0} And VisitUid = {1} And VisitProcedureUid = {2} And LaboratoryUid = {3}", personUid, newVisitUid, newVisitProcedureUid, labUid);
                if (objentity == null)
                {
                    objentity = new ObservationOrderFactory(objectContext).CreateObject();
                    newObservationOrderUid = Guid.NewGuid();
                    objentity.ObservationOrderUid = newObservationOrderUid;
                    objentity.PatientUid = personUid;
                    objentity.VisitUid = newVisitUid;
                    objentity.VisitProcedureUid = newVisitProcedureUid;
                    objentity.LaboratoryUid = labUid;
                    objentity.ResultStatusID = (short)2;
                    objentity.OrderProviderUid = providerUid;
                    objentity.OrderDateTime = (PrmDateTime)visDate;
                    return objentity.ObservationOrderUid;
                }
                else
                {
                    return objentity.ObservationOrderUid;
                }

            }
            // Reached only when no provider was found, and findProvider has left a reason in
            // errorMessage.
            return Guid.Empty;
        }
        /// <summary>
        /// Variant of insertNewOrder that scans every visit of the patient and provider and
        /// compares each visit date with the extract date as short date strings. It then hands the
        /// creation steps to CreateVisit, CreateVisitProcedure and CreateSOOrder.
        /// </summary>
        private Guid insertNewOrder_Old(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {
            objCPTCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.ExternalID']", xMapping), obrNode);
            string objCPTDesc = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.Name']", xMapping), obrNode);
            objCPTCode = objCPTCode.Trim();
            if (objCPTCode == "")
            {
                errorMessage += "CPT Code not found in the Result, so could not create new order. ";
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
                objListProcedure.ProcedureCodeTypeUid = (new Guid("00000000-0000-0000-0000-000000000001"));
                objListProcedure.ShortDescription = objCPTDesc.ToString();
                objListProcedure.LongDescription = objCPTDesc.ToString();
                objListProcedure.Notes = null;
                objListProcedure.IsEM = false;
                objListProcedure.GenerateObservationOrder = true;
                objListProcedure.LastModifiedDate = System.DateTime.Now;
                objListProcedure.UserDefined = (short)0;
            }
            strCPTDesc = objListProcedure.ShortDescription;
            Guid providerUid = findProvider(objectContext, obrNode);
            if (providerUid == Guid.Empty && pv1Node != null)
            {
                providerUid = findProvider(objectContext, pv1Node);
            }
            if (providerUid != Guid.Empty)
            {
                string objExtractDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ExtractDate']", xMapping), obrNode);
                Guid newVisitUid = Guid.Empty;
                Visit objVisit = null;
                DateTime visDate;
                bool visitExistsFlag = false;
                bool noNRorPerformed = false;
                if (objExtractDate != "")
                {
                    // The full extract timestamp is converted here, so the visit date can carry a
                    // time of day.
                    visDate = convertToDateTime(objExtractDate);
                    IEntityObjectList<Visit> visitList = null;
                    visitList = new VisitFactory(objectContext).Find("PatientUid = {0} And ProviderUid = {1}", personUid, providerUid);

                    if (visitList.Count != 0)
                    {
                        foreach (Visit tempVisit in visitList)
                        {
                            // A visit counts as the same day when its short date text equals that
                            // of the extract date.
                            NeoDate Ndate = tempVisit.VisitDate;
                            if (Ndate.ToShortDateString() == visDate.ToShortDateString())
                            {
                                visitExistsFlag = true;
                                // Unperformed visit procedures for this procedure decide reuse.
                                // With one, its order on that visit is returned if present; with
                                // several, the first one on an uncompleted visit that has an order
                                // is returned.
                                IEntityObjectList<VisitProcedure> visitProceduresList = tempVisit.VisitProcedureVisit.Find("IsPerformed = 0 AND ProcedureUid = {0}", objListProcedure.ProcedureUid);
                                if (visitProceduresList.Count == 0)
                                {
                                    noNRorPerformed = true;
                                }
                                else if (visitProceduresList.Count == 1)
                                {
                                    ObservationOrder objObservationOrders = new ObservationOrderFactory(objectContext).FindFirst("PatientUid = {0} And VisitUid = {1} And VisitProcedureUid = {2}", personUid, tempVisit.VisitUid, visitProceduresList[0].VisitProcedureUid);
                                    if (objObservationOrders != null)
                                    {
                                        return objObservationOrders.ObservationOrderUid;
                                    }
                                    else
                                    {
                                        noNRorPerformed = true;
                                    }
                                }
                                else
                                {
                                    foreach (VisitProcedure tempVP in visitProceduresList)
                                    {
                                        if (tempVP.Visit.IsCompleted == false)
                                        {
                                            ObservationOrder objObservationOrders = new ObservationOrderFactory(objectContext).FindFirst("PatientUid = {0} And VisitUid = {1} And VisitProcedureUid = {2}", personUid, tempVisit.VisitUid, tempVP.VisitProcedureUid);
                                            if (objObservationOrders != null)
                                            {
                                                return objObservationOrders.ObservationOrderUid;
                                            }
                                            else
                                            {
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            noNRorPerformed = true;
                                        }
                                    }
                                    noNRorPerformed = true;
                                }
                                noNRorPerformed = true;
                            }
                        }
                        if (!visitExistsFlag)
                        {
                            noNRorPerformed = true;
                        }
                    }
                    else
                    {
                        noNRorPerformed = true;
                    }

                }
                else
                {
                    return Guid.Empty;
                }
                // Every path that reaches this point without returning has set noNRorPerformed, so
                // a new visit is created here before the visit procedure and the order.
                if (noNRorPerformed)
                {
                    newVisitUid = CreateVisit(objectContext, ref personUid, ref providerUid, ref objVisit, ref visDate);
                }
                Guid newVisitProcedureUid = CreateVisitProcedure(objectContext, objDisplayOrder, objListProcedure, ref newVisitUid);
                return CreateSOOrder(objectContext, ref personUid, ref providerUid, ref newVisitUid, ref newVisitProcedureUid, ref visDate);
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Creates a lab-type visit for the patient and provider on the given date, hands the
        /// entity back through objVisit, and returns its new Guid.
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
        /// Applies the same find-or-create rule for orders as insertNewOrder: match on patient,
        /// visit, visit procedure and the current labUid, otherwise create a new order with
        /// ResultStatusID 2 dated at the visit date.
        /// </summary>
        private Guid CreateSOOrder(ObjectContext objectContext, ref Guid personUid, ref Guid providerUid, ref Guid newVisitUid, ref Guid newVisitProcedureUid, ref DateTime visitDate)
        {
            ObservationOrder objentity = new ObservationOrderFactory(objectContext).FindFirst("PatientUid = {0} And VisitUid = {1} And VisitProcedureUid = {2} And LaboratoryUid = {3}", personUid, newVisitUid, newVisitProcedureUid, labUid);
            Guid objOrderUid = Guid.Empty;
            if (objentity == null)
            {
                objentity = new ObservationOrderFactory(objectContext).CreateObject();
                objOrderUid = Guid.NewGuid();
                objentity.ObservationOrderUid = objOrderUid;
                objentity.PatientUid = personUid;
                objentity.VisitUid = newVisitUid;
                objentity.VisitProcedureUid = newVisitProcedureUid;
                objentity.LaboratoryUid = labUid;
                objentity.ResultStatusID = (short)2;
                objentity.OrderProviderUid = providerUid;
                objentity.OrderDateTime = (PrmDateTime)visitDate;
                return objOrderUid;
            }
            else
            {
                return objentity.ObservationOrderUid;
            }
        }

        /// <summary>
        /// Finds an unperformed visit procedure for this procedure on the visit, or creates one
        /// with one unit, the given display order and the name "(code) short description". Returns
        /// its Guid.
        /// </summary>
        private static Guid CreateVisitProcedure(ObjectContext objectContext, int objDisplayOrder, ListProcedure objListProcedure, ref Guid newVisitUid)
        {
            Guid newVisitProcedureUid;
            VisitProcedure objVisitProcedure = new VisitProcedureFactory(objectContext).FindFirst("IsPerformed = 0 And VisitUid = {0} And ProcedureUid = {1}", newVisitUid, objListProcedure.ProcedureUid);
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
        /// Resolves the ordering provider's person Guid from an OBR or PV1 segment. It tries the
        /// external ID first, then an exact first and last name match among active persons, and as
        /// a last resort the OBR's result-copy fields. A failed lookup returns Guid.Empty with a
        /// reason left in errorMessage.
        /// </summary>
        private Guid findProvider(ObjectContext objectContext, XmlNode obrNode)
        {
            Provider provider;
            Person person = null;
            string objExternalPrv = null;
            string objLastName = null;
            string objFirstName = null;
            // The node name decides which mapping segment supplies the provider fields, so the
            // same method serves both the OBR and the PV1 fallback.
            if (obrNode.Name == "OBR")
            {
                objExternalPrv = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.ExternalID']", xMapping), obrNode);
                objLastName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.LastName']", xMapping), obrNode);
                objFirstName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.FirstName']", xMapping), obrNode);
            }
            else if (obrNode.Name == "PV1")
            {
                objExternalPrv = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.ExternalID']", xMapping), obrNode);
                objLastName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.LastName']", xMapping), obrNode);
                objFirstName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.FirstName']", xMapping), obrNode);
            }
            // With no external ID, the provider must be found by name.
            if (objExternalPrv == "")
            {
                if (objLastName.Trim() != "" && objFirstName.Trim() != "")
                {
                    IEntityObjectList<Person> ObjPer = new PersonFactory(objectContext).Find("LastName = {0} And FirstName = {1} And Inactive = 0", objLastName, objFirstName);
                    // A single person with this name counts only if an active provider record
                    // exists for that person.
                    if (ObjPer.Count == 1)
                    {
                        person = ObjPer.FindFirst("LastName = {0} And FirstName = {1} And Inactive = 0", objLastName, objFirstName);
                        provider = new ProviderFactory(objectContext).FindFirst("PersonUid = {0} And Inactive = 0", person.PersonUid);
                        if (provider != null)
                            return person.PersonUid;
                        else
                        {
                            errorMessage = " Could not find Provider with Last Name = " + objLastName + " and FirstName = " + objFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                            return Guid.Empty;
                        }
                    }
                    else if (ObjPer.Count > 1)
                    {

                        // When several persons share the name, processPID runs again to find the
                        // patient, and the person recorded as that patient's provider is chosen
                        // from the duplicates. The rerun also rewrites the cached PID fields with
                        // the same values.
                        XmlNode pidNodes = xMessage.SelectSingleNode("//PID");
                        XmlNode obrNodes = xMessage.SelectSingleNode("//OBR");
                        Guid personUid = processPID(objectContext, pidNodes);
                        Patient objPatient = new PatientFactory(objectContext).FindFirst("PersonUid = {0}", personUid);
                        person = ObjPer.FindFirst("PersonUid = {0} And Inactive = 0", objPatient.ProviderUid);
                        if (person == null)
                        {
                            errorMessage = " Could not create the order because of Duplication of Provider data Last Name = " + objLastName + " and FirstName = " + objFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                            return Guid.Empty;
                        }
                        else
                        {
                            provider = new ProviderFactory(objectContext).FindFirst("PersonUid = {0} And Inactive = 0", person.PersonUid);
                            if (provider != null)
                                return person.PersonUid;
                            else
                            {
                                errorMessage = " Could not create the order because of Duplication of Provider data Last Name = " + objLastName + " and FirstName = " + objFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                                return Guid.Empty;
                            }
                        }
                    }
                    else
                    {
                        errorMessage = " Could not find Provider with Last Name = " + objLastName + " and FirstName = " + objFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                        return Guid.Empty;
                    }
                }
                else
                {
                    // The text is appended unless errorMessage already equals exactly this
                    // sentence, so a PV1 fallback after an OBR failure does not repeat it when
                    // nothing else is pending.
                    if (errorMessage != " Could not Map Provider as no Provider data found in Result. ")
                    {
                        errorMessage += " Could not Map Provider as no Provider data found in Result. ";
                    }
                    return Guid.Empty;
                }
            }
            // A provider found by external ID returns its person Guid directly, without any name
            // check.
            provider = new ProviderFactory(objectContext).FindFirst("ExternalID = {0} And Inactive = 0", objExternalPrv);
            if (provider != null)
                return provider.PersonUid;
            else
            {
                // For an unknown external ID, the same name rules as above apply, and the error
                // text also names the external ID.
                if (objLastName.Trim() != "" && objFirstName.Trim() != "")
                {
                    IEntityObjectList<Person> ObjPer = new PersonFactory(objectContext).Find("LastName = {0} And FirstName = {1} And Inactive = 0", objLastName, objFirstName);
                    if (ObjPer.Count == 1)
                    {
                        person = ObjPer.FindFirst("LastName = {0} And FirstName = {1} And Inactive = 0", objLastName, objFirstName);
                        provider = new ProviderFactory(objectContext).FindFirst("PersonUid = {0} And Inactive = 0", person.PersonUid);
                        if (provider != null)
                            return person.PersonUid;
                        else
                        {
                            errorMessage = " Could not find Provider with ExternalID '" + objExternalPrv + " and  Last Name = " + objLastName + " and FirstName = " + objFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                            return Guid.Empty;
                        }
                    }
                    else if (ObjPer.Count > 1)
                    {
                        XmlNode pidNodes = xMessage.SelectSingleNode("//PID");
                        XmlNode obrNodes = xMessage.SelectSingleNode("//OBR");
                        Guid personUid = processPID(objectContext, pidNodes);
                        Patient objPatient = new PatientFactory(objectContext).FindFirst("PersonUid = {0}", personUid);
                        person = ObjPer.FindFirst("PersonUid = {0} And Inactive = 0", objPatient.ProviderUid);
                        if (person == null)
                        {
                            errorMessage = " Could not find Provider with ExternalID '" + objExternalPrv + " and  Last Name = " + objLastName + " and FirstName = " + objFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                            return Guid.Empty;
                        }
                        else
                        {
                            provider = new ProviderFactory(objectContext).FindFirst("PersonUid = {0} And Inactive = 0", person.PersonUid);
                            if (provider != null)
                                return person.PersonUid;
                            else
                            {
                                errorMessage = " Could not find Provider with ExternalID '" + objExternalPrv + " and Last Name = " + objLastName + " and FirstName = " + objFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                                return Guid.Empty;
                            }
                        }
                    }
                    else
                    {
                        errorMessage = " Could not find Provider with ExternalID '" + objExternalPrv + " and  Last Name = " + objLastName + " and FirstName = " + objFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                        return Guid.Empty;
                    }
                }
                else
                {
                    // With an unknown external ID and no names, the OBR result-copy fields are
                    // tried. These use the OBR mapping even when a PV1 node was passed.
                    objExternalPrv = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultCopiestoFirst.ExternalID']", xMapping), obrNode);
                    if (objExternalPrv != null)
                    {
                        objExternalPrv = objExternalPrv.ToString();
                        provider = new ProviderFactory(objectContext).FindFirst("ExternalID = {0} And Inactive = 0", objExternalPrv);
                        if (provider == null)
                        {
                            objExternalPrv = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultCopiestoSecond.ExternalID']", xMapping), obrNode);
                            // The second copy field may hold repeats separated by "~", and the
                            // second repeat is used when present. Example: "P1~P2" gives "P2",
                            // while "P1" alone stays "P1".
                            String[] mySplit = objExternalPrv.Split(new Char[] { '~' });
                            if (mySplit.GetUpperBound(0) > 0 && mySplit[1].ToString() != null)
                            {
                                objExternalPrv = mySplit[1].ToString();
                            }
                            provider = new ProviderFactory(objectContext).FindFirst("ExternalID = {0} And Inactive = 0", objExternalPrv);
                        }
                    }

                    if (provider != null)
                        return provider.PersonUid;
                    else
                    {
                        // The text is appended rather than assigned, so any earlier pending text
                        // stays in front.
                        errorMessage += " Could not Map Provider as no Provider data found in Result. ";
                        return Guid.Empty;
                    }
                }
            }
        }
    }
}
