/*
 * Takes an HL7 ORU lab-result message that has already been parsed to XML and stores it in the
 * practice database as lab orders, result panels and result values, then marks the stored HL7
 * message Processed or Failed. ConsumeMessage finds the laboratory from the sending partner and
 * matches the patient from PID. It then hands each OBR to processOBR, which finds the observation
 * order, or creates one when the mapping allows unsolicited results. processOBR reuses or creates
 * a result panel, writes each OBX through processOBX and posts an inbox message to the ordering
 * provider. Every HL7 value is located through the field-mapping document xMapping, so it must be
 * loaded before any segment is read. Failures collect as text in errorMessage plus errorFlag
 * between OBRs, and each OBR is saved on its own, so an error on a later OBR leaves earlier ones
 * committed.
 */
namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    using System;
    using System.Xml;
    using cyviRix.Framework.Types;
    using cyviRix.Prm.BusinessObject;
    using log4net;
    using Neo.ApplicationFramework.Interfaces;
    using Neo.Core;
    using Neo.Framework;

    /// <summary>
    /// Message type class for HL7 2.5 version message specific to one laboratory partner... Need to be treated carefully while upgrading to next version
    /// </summary>
    public class ORUR01_Skinner : CommonBase, IInterfaceProcessor
    {
        #region Class Fields
        /// <summary>
        /// These fields carry per-message state between the private methods. labUid and labName
        /// come from getLabUid, pv1Node is set before any OBR is read, and objCPTCode and
        /// strCPTDesc hold the current OBR's test code and name, or the procedure's values when
        /// insertNewOrder ran for it. Because this state lives
        /// on the instance, one instance handles one message at a time.
        /// </summary>
        private Guid                    labUid;
        /// <summary>
        /// Set by processOBR when an OBR's order cannot be found or created. ConsumeMessage reads
        /// it before the next OBR and after the last one to decide the final status.
        /// </summary>
        private bool                    errorFlag;
        /// <summary>
        /// Accumulated failure text, mostly appended with +=. changeStatus copies it into the error
        /// row and then empties it, so text does not carry over to the next message.
        /// </summary>
        private string                  errorMessage;
        private string                  objCPTCode;
        private string                  strCPTDesc;
        
        /// <summary>
        /// Field-mapping table for the ORU message type. Every GetHL7SecondAttributeValue lookup in
        /// this class queries it, so it must be loaded before any segment is read.
        /// </summary>
        private XmlDocument             xMapping = new XmlDocument();              
        /// <summary>
        /// The incoming message as XML. findProvider queries it again for PID when it has to choose
        /// between several providers with the same name.
        /// </summary>
        private XmlDocument             xMessage = new XmlDocument();
        private string                  labName;
        private string                  patientExternalID;
        /// <summary>
        /// Extract date of the current OBR, written by insertNewOrder and used there both to find
        /// or create the visit and as the new order's OrderDateTime.
        /// </summary>
        private DateTime                visitDate;
        private XmlNode                 pv1Node;
        #endregion

        #region Public Methods
        /// <summary>
        /// This property determines wheather the exception will be written as the hl7 message status is failed...
        /// </summary>
        /// <seealso cref="Neo.ApplicationFramework.Generic.IGeneratedAdt.HandleErrors"/>
        public bool HandleErrors
        {
            get
            {
                // A constant. No state of the instance changes it.
                return true;
            }
        }

        /// <summary>
        /// This method is Not being Used
        /// </summary>
        /// <param name="objectContext"></param>
        /// <param name="messageXmlDefintion"></param>
        /// <param name="uid"></param>
        /// <param name="objectType"></param>
        /// <param name="actionType"></param>
        /// <param name="context"></param>
        /// <param name="HL7ActionTypeObjectUid"></param>
        public string GenerateMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, Guid uid, string objectType, string actionType, string context, Guid HL7ActionTypeObjectUid)
        {
            // Returns an empty string for every input. Only ConsumeMessage does work in this
            // class.
            string retVal=string.Empty;
            return retVal;
        }

        /// <summary>
        /// This method is called from the message assembly worker to process the xml string for the for the HL7
        /// Incomming message of ORU type.
        /// </summary>
        /// <param name="messageXmlDefintion">
        /// message Xml Defintion
        /// </param>
        /// <param name="objectContext">
        /// current Iedge Object Context
        /// </param>
        /// <param name="message">
        /// Message to Consume
        /// </param>
        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {
            // Starts at 1 and rises by one per OBR. insertNewOrder uses it as the DisplayOrder of
            // a new visit procedure, so the first OBR gets 1, the second 2, and so on.
            int objDisplayOrder = 1;
            errorFlag = false;
            // A fresh mapping document per message, so no mapping from an earlier call remains
            // when LoadXml runs below.
            xMapping = new XmlDocument();
            // The laboratory is resolved before anything else because every order lookup and
            // creation filters on labUid. getLabUid also sets labName, which the failure text
            // below uses.
            labUid = this.getLabUid(objectContext, message.HL7Message.HL7PartnerMessage.HL7PartnerUid);

            if (labUid == Guid.Empty)
            {
                errorMessage = "Cannot Find Laboratory " + labName + " for the Message." + message.HL7MessageUid.ToString();
                this.changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Failed);
                return;
            }

            // An empty XML string is recorded as a failure with its own message and no segment is
            // read.
            if (message.XmlMessage != string.Empty)
            {
                // Carriage returns, line feeds, tabs and every backslash are stripped from the
                // mapping text before parsing. Backslashes therefore cannot appear in any mapping
                // value.
                xMapping.LoadXml(messageXmlDefintion.FieldMappingTable.Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("\\", ""));
                xMessage.LoadXml(message.XmlMessage);

                //// PID Segement
                XmlNode pidNode = xMessage.SelectSingleNode("//PID");
                // PV1 is captured once per message so insertNewOrder can fall back to its provider
                // fields when the OBR names no usable provider.
                pv1Node  = xMessage.SelectSingleNode("//PV1");
                // Only the first PID in the message is used. All OBRs are filed under this one
                // patient, and an empty Guid stops the message before any OBR is read.
                Guid objPersonUid = this.processPID(objectContext, pidNode);
                if (objPersonUid != Guid.Empty)
                {
                    //// OBR Segement
                    XmlNodeList obrNodeList = xMessage.SelectNodes(".//OBR");
                    foreach (XmlNode obrNode in obrNodeList)
                    {
                        // The flag is tested before each OBR, so a failure in one OBR stops the
                        // rest. OBRs already handled stay saved because processOBR calls
                        // SaveChanges itself.
                        if (errorFlag)
                        {
                            this.changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Failed);
                            return;
                        }

                        this.processOBR(objectContext, objPersonUid, obrNode, objDisplayOrder);
                        objDisplayOrder++;
                    }

                    // errorFlag now reflects only the last OBR, since every earlier failure
                    // already returned above.
                    if (!errorFlag)
                    {
                        this.changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Processed);
                    }
                    else
                    {
                        this.changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Failed);
                    }
                }
                else
                {
                    this.changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Failed);
                }
            }
            else
            {
                this.errorMessage = this.errorMessage + "XML Message is Blank. ";
                this.changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Failed);
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Sets the HL7 message's status and replaces its error rows. On Failed it adds one row
        /// holding errorMessage. It then commits the whole object context, which also writes any
        /// pending entities from the OBR processing.
        /// </summary>
        private void changeStatus(ObjectContext objectContext, Guid hl7MessageUid, HL7MessageStatus status)
        {
            // FindUnique is used because exactly one HL7Message row is expected per HL7MessageUid.
            HL7Message m = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid = {0}", hl7MessageUid);
            m.Status = status;
            IEntityObjectList<HL7MessageError> hl7objMessageError = new HL7MessageErrorFactory(objectContext).Find("HL7MessageUid = {0}", hl7MessageUid);
            // Existing error rows for the message are cleared first, so a message that is run
            // again does not keep errors from an earlier attempt next to the new one.
            hl7objMessageError.Clear(true);
            if (status == HL7MessageStatus.Failed)
            {
                HL7MessageError objError = new HL7MessageErrorFactory(objectContext).CreateObject();
                objError.HL7MessageErrorUid = Guid.NewGuid();
                objError.HL7MessageUid = hl7MessageUid;
                objError.Error = (string.Format("Error while processing MessageType :'ORU' => {0}", errorMessage));
                objError.ErrorCode = 121;
                objError.ErrorStatus = (int)HL7MessageStatus.Failed;
                objError.LastModifiedDate = DateTime.Now;
            }

            // This SaveChanges commits everything still pending in the shared context, not just
            // the status and error rows.
            objectContext.SaveChanges();
            // Reset after saving so the next message handled by this instance starts with empty
            // error text.
            errorMessage = "";
        }
        /// <summary>
        /// Handles one OBR group. It finds or creates the order, copies order-level fields, matches
        /// or builds the result panel from the OBX children, writes each OBX, and links the
        /// attachment type and inbox message. It sets errorFlag only when no order is found, and
        /// always ends with SaveChanges.
        /// </summary>
        private void processOBR(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {
            // Code and description are kept in fields for this OBR. insertNewOrder may overwrite
            // both, and insertMessage and the panel naming read them later.
            objCPTCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.ExternalID']", this.xMapping), obrNode).Trim();
            strCPTDesc = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.Name']", this.xMapping), obrNode);
            // This may create a visit, procedure and order through insertNewOrder. An empty Guid
            // means the reason was already appended to errorMessage.
            Guid objectObservationOrder = this.getObservationOrderUid(objectContext, personUid, obrNode, objDisplayOrder);
            if (objectObservationOrder != Guid.Empty)
            {
                ObservationOrder objOO = new ObservationOrderFactory(objectContext).FindUnique("ObservationOrderUid = {0}", objectObservationOrder);
                // Add LabAccessionNumber 
                string labAccessionNumber = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.LabAccessionNumber']", this.xMapping), obrNode);

                if (labAccessionNumber != string.Empty)
                {
                    objOO.LabAccessionNumber = labAccessionNumber;
                }

                string extractDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ExtractDate']", this.xMapping), obrNode);
                if (extractDate != string.Empty)
                {
                    objOO.ExtractDateTime = this.convertToDateTime(extractDate);
                }

                // OrderDateTime from the message is applied only when the order already has one.
                // Orders made by insertNewOrder have it set to the extract date, so they also take
                // the OBR value when present.
                if (objOO.OrderDateTime.HasValue)
                {
                    string orderDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderDate']", this.xMapping), obrNode);
                    if (orderDate != string.Empty)
                    {
                        objOO.OrderDateTime = this.convertToDateTime(orderDate);
                    }
                }
                
                string receiveDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ReceiveDate']", this.xMapping), obrNode);
                if (receiveDate != string.Empty)
                {
                    objOO.ReceiveDateTime = this.convertToDateTime(receiveDate);
                }
                else
                {
                    objOO.ReceiveDateTime = DateTime.Now;
                }

                // The mapping entry is checked before the field value. When the mapping has no
                // ResultDate entry, or the field is empty, the result time falls back to the
                // receive time, which is itself the current time when no receive date came in.
                string resultDateTime = GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultDate']", this.xMapping);
                if (resultDateTime == string.Empty)
                {
                    objOO.ResultDateTime = objOO.ReceiveDateTime;
                }
                else
                {
                    resultDateTime = CommonBase.GetHL7FieldValue(resultDateTime, obrNode);
                    if (resultDateTime != string.Empty)
                    {
                        objOO.ResultDateTime = this.convertToDateTime(resultDateTime);
                    }
                    else
                    {
                        objOO.ResultDateTime = objOO.ReceiveDateTime;
                    }
                }
                string resultStatusCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultStatusCode']", this.xMapping), obrNode);
                if (resultStatusCode != string.Empty)
                {
                    objOO.ResultStatusCode = resultStatusCode;
                }

                // Changes for Urgent Type
                string urgentType = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.UrgentTypeID']", this.xMapping), obrNode);
                // A blank code leaves the stored urgency unchanged. The blank test trims but the
                // comparison does not, so only the exact value "R" gives Routine and any other
                // non-blank code, such as " R", gives Rush.
                if (urgentType.Trim() != "")
                {
                    if (urgentType == "R")
                    {
                        objOO.UrgentTypeID = (short)UrgentType.Routine;
                    }
                    else
                    {
                        objOO.UrgentTypeID = (short)UrgentType.Rush;
                    }
                }

                // SelectNodes(".//NTE") also returns notes nested under OBX children. The parent
                // check keeps only notes that sit directly under this OBR, so OBX notes stay with
                // their values.
                XmlNodeList NTENodeList = obrNode.SelectNodes(".//NTE");
                string notes = "";
                foreach (XmlNode nteNode in NTENodeList)
                {
                    if (nteNode.ParentNode.Name == "OBR")
                    {
                        string nte = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Notes']", this.xMapping), nteNode);

                        //Not appending the  tab's or multilpe space. as RTF format(\f0\fs17) is applied in front end
                        if (nte != string.Empty)
                        {
                            // Each non-empty note ends with a newline and every note, empty or
                            // not, is followed by two spaces. Notes "A" and "" give "A" + newline
                            // + four spaces.
                            nte += System.Environment.NewLine;
                        }

                        notes += nte;
                        notes += "  "; // Tab or Space.
                    }
                }

                // The HL7 line-break escape \.br\ becomes a real newline. Notes are always
                // overwritten, so a result without OBR notes clears any earlier notes.
                notes = notes.Replace(@"\.br\", Environment.NewLine);
                objOO.Notes = notes;

                XmlNodeList OBXNodeList = obrNode.SelectNodes(".//OBX");

                // With no OBX segments, no panel, attachment type or inbox message is set, and
                // only the order-level fields above are saved.
                if (OBXNodeList.Count > 0)
                {
                    //// Check already exist listObservationuid with same items
                    ListObservation objListObservation = null;
                    // Candidate panels are all ListObservation rows with type 2. A panel is reused
                    // only if it has exactly as many items as this OBR has OBX segments and every
                    // OBX matches one of its items.
                    IEntityObjectList<ListObservation> objListObservationList = new ListObservationFactory(objectContext).Find("ObservationTypeID = 2");
                    foreach (ListObservation item in objListObservationList)
                    {
                        //// If the Count of RelObservationObservtionItem matches with the count of OBX then
                        //// It might be present in the list.
                        if (item.RelObservationObservationItemObservation.Count == OBXNodeList.Count)
                        {
                            //// Check with all recordas to where exists or not.
                            //// Make it true of false
                            bool foundAll = true;
                            // For each OBX, its code and reference range are compared with the
                            // panel's items. The first OBX with no match rules the panel out.
                            for (int i = 0; i < OBXNodeList.Count; i++)
                            {
                                bool foundCurrentOBX = false;
                                string curObservationItemExternalId = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.ExternalID']", this.xMapping), OBXNodeList[i]);
                                string referenceRange = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ReferenceRange']", this.xMapping), OBXNodeList[i]);
                                
                                string StringMin = string.Empty;
                                string StringMax = string.Empty;
                                // The range is split the same way processOBX splits it when
                                // storing: "3.5-5.0" gives min "3.5" and max "5.0", "<10" gives
                                // max "<10", ">60" gives min ">60", and "NEG" gives "NEG" for
                                // both. A hyphen is tested first.
                                if (referenceRange != string.Empty)
                                {
                                    if (referenceRange.IndexOf("-") > -1)
                                    {
                                        StringMin = referenceRange.Substring(0, referenceRange.IndexOf("-"));
                                        StringMax = referenceRange.Substring(referenceRange.IndexOf("-") + 1);
                                    }
                                    else if (referenceRange.IndexOf("<") > -1)
                                    {
                                        StringMin = "";
                                        StringMax = referenceRange;
                                    }
                                    else if (referenceRange.IndexOf(">") > -1)
                                    {
                                        StringMin = referenceRange;
                                        StringMax = "";
                                    }
                                    else
                                    {
                                        StringMin = referenceRange;
                                        StringMax = referenceRange;
                                    }
                                }

                                // Both bounds are trimmed here, so "3.5 - 5.0" compares as "3.5"
                                // and "5.0".
                                if (StringMin != null)
                                {
                                    StringMin = StringMin.Trim();
                                }
                                if (StringMax != null)
                                {
                                    StringMax = StringMax.Trim();
                                }

                                curObservationItemExternalId = curObservationItemExternalId.Trim();
                                //now same record might be present in the List observation.
                                //Look for each elememnt
                                for (int j = 0; j < OBXNodeList.Count; j++)
                                {
                                    string ObservationItemExternalId = item.RelObservationObservationItemObservation[j].ObservationItem.ExternalID;
                                    // When this laboratory has stored ranges for the item, the
                                    // code and both trimmed bounds must equal one stored row. When
                                    // it has none, the code alone decides the match.
                                    IEntityObjectList<RelObservationItemLaboratory> objRelObsIteLab = new RelObservationItemLaboratoryFactory(objectContext).Find("LaboratoryUid={0} and ObservationItemUid={1}", labUid, item.RelObservationObservationItemObservation[j].ObservationItem.ObservationItemUid);
                                    if (objRelObsIteLab.Count > 0)
                                    {
                                        foreach (RelObservationItemLaboratory objObs in objRelObsIteLab)
                                        {
                                            string stringMin = objObs.StringMin;
                                            string stringMax = objObs.StringMax;
                                            if (curObservationItemExternalId == ObservationItemExternalId && StringMin == stringMin && StringMax == stringMax)
                                            {
                                                foundCurrentOBX = true;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (curObservationItemExternalId == ObservationItemExternalId)
                                        {
                                            foundCurrentOBX = true;
                                            break;
                                        }
                                    }

                                }

                                // One unmatched OBX rejects the whole panel, which keeps a reused
                                // panel an exact set match on item codes.
                                if (!foundCurrentOBX)
                                {
                                    foundAll = false;
                                    break;
                                }
                            }

                            // The first fully matching panel wins. If none matches,
                            // objListObservation stays null and a new panel is built below.
                            if (foundAll)
                            {
                                objListObservation = item;
                                break;
                            }
                        }
                    }

                    Guid observationUid = Guid.Empty;
                    // A new panel is named from the procedure description, the OBX count and a
                    // timestamp, e.g. "CBC - 5 - yyyyMMddHHmmssfff". strCPTDesc holds the
                    // description set for the current OBR.
                    if (objListObservation == null)
                    {
                        objListObservation = new ListObservationFactory(objectContext).CreateObject();
                        observationUid = Guid.NewGuid();
                        objListObservation.ObservationUid = observationUid;
                        objListObservation.ObservationTypeID = ListObservation.ObservationTypeIDs.Lab;

                        //// Get the formatted name.

                        DateTime currentDateTime = System.DateTime.Now;
                        // Each date part is zero-padded to a fixed width so the stamp always has
                        // 17 digits. For example, 9 March at 07:05:03.042 gives month "03", hour
                        // "07" and milliseconds "042".
                        string yearCompletePadding = currentDateTime.Year.ToString().PadLeft(4, '0');
                        string monthCompletePadding = currentDateTime.Month.ToString().PadLeft(2, '0');
                        string dayCompletePadding = currentDateTime.Day.ToString().PadLeft(2, '0');
                        string hourCompletePadding = currentDateTime.Hour.ToString().PadLeft(2, '0');
                        string minuteCompletePadding = currentDateTime.Minute.ToString().PadLeft(2, '0');
                        string secondCompletePadding = currentDateTime.Second.ToString().PadLeft(2, '0');
                        string millSecondCompletePadding = currentDateTime.Millisecond.ToString().PadLeft(3, '0');

                        string paddedDateTime = yearCompletePadding + monthCompletePadding + dayCompletePadding + hourCompletePadding + minuteCompletePadding + secondCompletePadding + millSecondCompletePadding;
                        objListObservation.Name = string.Format("{0} - {1} - {2}", strCPTDesc, OBXNodeList.Count, paddedDateTime);
                    }
                    else
                    {
                        observationUid = objListObservation.ObservationUid;
                    }

                    // Existing item links of the chosen panel are loaded once and passed to each
                    // processOBX call, so items can be matched by code or name without another
                    // query per OBX.
                    IEntityObjectList<RelObservationObservationItem> objRelObservationObservationItemlist = new RelObservationObservationItemFactory(objectContext).Find("ObservationUid = {0}", observationUid);

                    // OBX segments are handled in document order. Each call may create items,
                    // values and range rows in the shared context, which are committed by the
                    // SaveChanges at the end.
                    foreach (XmlNode obxnode in OBXNodeList)
                    {
                        this.processOBX(objectContext, objOO, obxnode, observationUid, objRelObservationObservationItemlist);
                    }

                    // The "Lab Results" attachment type is looked up by name and created with a
                    // PDF display type the first time it is missing.
                    ListAttachmentType objListAttachmentType = new ListAttachmentTypeFactory(objectContext).FindFirst("Name  = 'Lab Results'");
                    Guid objAttachmentTypeUid;
                    if (objListAttachmentType == null)
                    {
                        objListAttachmentType = new ListAttachmentTypeFactory(objectContext).CreateObject();
                        objAttachmentTypeUid = Guid.NewGuid();
                        objListAttachmentType.AttachmentTypeUid = objAttachmentTypeUid;
                        objListAttachmentType.Name = "Lab Results";
                        objListAttachmentType.DisplayTypeID = ListAttachmentType.DisplayTypeIDs.Pdf;
                    }
                    else
                    {
                        objAttachmentTypeUid = objListAttachmentType.AttachmentTypeUid;
                    }

                    // The order is linked to the matched or new panel, so the panel chosen above
                    // is the one the values are shown under.
                    objOO.ObservationUid = observationUid;

                    //Set Final Status inorder to Hit Supersede
                    if (resultStatusCode == "F")
                    {
                        objOO.ResultStatusID = (short)ResultStatus.Final;
                    }

                    // Called after every OBX value has been written for this order.
                    this.ProcessOBRAbnormalFlagCode(objOO);
                    objOO.AttachmentTypeUid = objAttachmentTypeUid;
                    objOO.LastModifiedDate = DateTime.Now;

                    
                    objOO.ElectronicResult = true;

                    if (!errorFlag)
                    {
                        this.insertMessage(objectContext, objOO);
                    }
                }

                // The flag is cleared whenever an order was found, so a failure can only come from
                // the order lookup in the else branch.
                errorFlag = false;
            }
            else
            {
                // No order was found or created; ConsumeMessage sees this flag before the next OBR
                // and marks the message Failed.
                errorFlag = true;
            }

            // Each OBR is committed on its own, whether or not an order was found.
            objectContext.SaveChanges();
        }

        /// <summary>
        /// Writes one OBX as a result value on the order. It finds or creates the observation item,
        /// the value row, the laboratory's reference range for the item and the item's link to the
        /// panel. Rows that already exist keep their range and display order; only the value row is
        /// updated.
        /// </summary>
        private void processOBX(ObjectContext objectContext, ObservationOrder objOO, XmlNode obxNode, Guid listObservationUid, IEntityObjectList<RelObservationObservationItem> objRelObservationObservationItemlist)
        {
            ListObservationItem objListObservationItem;
            Guid objectObservationItemUid = Guid.Empty;

            string observationItemExternalId = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.ExternalID']", this.xMapping), obxNode);
            string observationItemName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.Name']", this.xMapping), obxNode);
            string observationItemMeasurement = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationItem.Measurement']", this.xMapping), obxNode);

            string laboratoryExternalId = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Laboratory.ExternalID']", this.xMapping), obxNode);

            // OBX segments whose laboratory code is "PIT" are skipped entirely and create nothing.
            if (laboratoryExternalId != "PIT")
            {
                foreach (RelObservationObservationItem item in objRelObservationObservationItemlist)
                {
                    // An item of the panel matches on exact external code or on the trimmed name.
                    // The first match wins and no new item is created for it.
                    if (item.ObservationItem.ExternalID == observationItemExternalId || item.ObservationItem.Name == observationItemName.Trim())
                    {
                        {
                            objectObservationItemUid = item.ObservationItem.ObservationItemUid;
                            break;
                        }
                    }
                }

                // A new item takes the OBX code, and takes name and unit only when they are
                // non-empty.
                if (objectObservationItemUid == Guid.Empty)
                {
                    objectObservationItemUid = Guid.NewGuid();
                    objListObservationItem = new ListObservationItemFactory(objectContext).CreateObject();
                    objListObservationItem.ObservationItemUid = objectObservationItemUid;
                    objListObservationItem.ExternalID = observationItemExternalId;

                    if (observationItemName != string.Empty)
                    {
                        objListObservationItem.Name = observationItemName;
                    }

                    if (observationItemMeasurement != string.Empty)
                    {
                        objListObservationItem.Measurement = observationItemMeasurement;
                    }
                }

                // One value row is kept per order, item and laboratory, so a repeated result for
                // the same test updates that row instead of adding another.
                ObservationValue objOV = new ObservationValueFactory(objectContext).FindFirst("ObservationOrderUid = {0} And ObservationItemUid = {1} AND LaboratoryUid = {2}", objOO.ObservationOrderUid, objectObservationItemUid, objOO.LaboratoryUid);
                if (objOV == null)
                {
                    objOV = new ObservationValueFactory(objectContext).CreateObject();
                    objOV.ObservationValueUid = Guid.NewGuid();
                    objOV.ObservationOrderUid = objOO.ObservationOrderUid;
                    objOV.LaboratoryUid = objOO.LaboratoryUid;
                    objOV.ObservationItemUid = objectObservationItemUid;
                    objOV.Name = observationItemName;
                    objOV.VisitUid = objOO.VisitUid;
                }

                objOV.LastModifiedDate = DateTime.Now;
                string displayOrder = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.DisplayOrder']", this.xMapping), obxNode);
                // A missing display order becomes 0. A non-numeric value makes int.Parse throw,
                // and the rest of the message is not handled.
                if (displayOrder == string.Empty)
                {
                    displayOrder = "0";
                }

                objOV.DisplayOrder = int.Parse(displayOrder);

                string observationValue = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationValue']", this.xMapping), obxNode);
                // The HL7 formatting escapes \N\ and \H\ are removed and \.br\ becomes a newline,
                // so "\H\HIGH\N\" is stored as "HIGH".
                observationValue = observationValue.Replace(@"\N\", "");
                observationValue = observationValue.Replace(@"\H\", "");
                observationValue = observationValue.Replace(@"\.br\", Environment.NewLine);
                if (observationValue != string.Empty)
                {
                    objOV.ObservationValue = observationValue;
                }
                else
                {
                    objOV.ObservationValue = "";
                }

                string referenceRange = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ReferenceRange']", this.xMapping), obxNode);
                if (referenceRange != string.Empty)
                {
                    objOV.ReferenceRange = referenceRange;
                }

                string abnormalflagCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.AbnormalFlagCode']", this.xMapping), obxNode);

                // The flag keeps at most its first two characters: "HH" stays "HH", "HIGH" becomes
                // "HI" and an empty flag stays empty.
                objOV.AbnormalFlagCode = abnormalflagCode.Substring(0, Math.Min(2, abnormalflagCode.Length));

                string resultStatusCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ResultStatusCode']", this.xMapping), obxNode);
                if (resultStatusCode != string.Empty)
                {
                    objOV.ResultStatusCode = resultStatusCode;
                }

                // Without a mapped result time the value is stamped with the current local time.
                string dateTimeValue = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.DateTimeValue']", this.xMapping), obxNode);
                if (dateTimeValue != string.Empty)
                {
                    objOV.DateTimeValue = this.convertToDateTime(dateTimeValue);

                    objOV.DateTimeValue = this.convertToDateTime(dateTimeValue);
                }
                else
                {
                    objOV.DateTimeValue = DateTime.Now;
                }

                // Unlike the OBR notes, every NTE under this OBX is taken with no parent check,
                // joined as newline plus two spaces.
                XmlNodeList NTENodeList = obxNode.SelectNodes(".//NTE");
                string notes = "";
                foreach (XmlNode nteNode in NTENodeList)
                {
                    string nte = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.Notes']", this.xMapping), nteNode);

                    //Not appending the  tab's or multilpe space. as RTF format(\f0\fs17) is applied in front end
                    if (nte != string.Empty)
                    {
                        nte += System.Environment.NewLine;
                    }

                    notes += nte;
                    notes += "  "; // Tab or Space.
                }
         
                if (notes != string.Empty)
                {
                    objOV.Notes = notes;
                }
                else
                {
                    objOV.Notes = "";
                }
                

                // The laboratory's range for an item is written only when no row exists yet. Later
                // results with a different range do not change it, and panel matching compares
                // against this stored range.
                RelObservationItemLaboratory objRelLabOi = new RelObservationItemLaboratoryFactory(objectContext).FindFirst("LaboratoryUid = {0} And ObservationItemUid = {1}", objOO.LaboratoryUid, objectObservationItemUid);
                if (objRelLabOi == null)
                {
                    objRelLabOi = new RelObservationItemLaboratoryFactory(objectContext).CreateObject();
                    objRelLabOi.RelObservationItemLaboratoryUid = Guid.NewGuid();
                    objRelLabOi.LaboratoryUid = objOO.LaboratoryUid;
                    objRelLabOi.ObservationItemUid = objectObservationItemUid;

                    // The split follows the same rules as the panel matching in processOBR, but
                    // the bounds are stored without trimming.
                    if (referenceRange != string.Empty)
                    {
                        if (referenceRange.IndexOf("-") > -1)
                        {
                            objRelLabOi.StringMin = referenceRange.Substring(0, referenceRange.IndexOf("-"));
                            objRelLabOi.StringMax = referenceRange.Substring(referenceRange.IndexOf("-") + 1);
                        }
                        else if (referenceRange.IndexOf("<") > -1)
                        {
                            objRelLabOi.StringMin = "";
                            objRelLabOi.StringMax = referenceRange;
                        }
                        else if (referenceRange.IndexOf(">") > -1)
                        {
                            objRelLabOi.StringMin = referenceRange;
                            objRelLabOi.StringMax = "";
                        }
                        else
                        {
                            objRelLabOi.StringMin = referenceRange;
                            objRelLabOi.StringMax = referenceRange;
                        }
                    }
                    else
                    {
                        objRelLabOi.StringMin = "";
                        objRelLabOi.StringMax = "";
                    }
                }

                // The item is linked to the panel once, taking the display order of the first OBX
                // that created the link.
                RelObservationObservationItem objRelObsOi = new RelObservationObservationItemFactory(objectContext).FindFirst("ObservationItemUid  = {0} And ObservationUid = {1}", objectObservationItemUid, listObservationUid);
                if (objRelObsOi == null)
                {
                    objRelObsOi = new RelObservationObservationItemFactory(objectContext).CreateObject();
                    objRelObsOi.RelObservationObservationItemUid = Guid.NewGuid();
                    objRelObsOi.ObservationItemUid = objectObservationItemUid;
                    objRelObsOi.ObservationUid = listObservationUid;
                    objRelObsOi.DisplayOrder = int.Parse(displayOrder);
                }
            }
        }

        /// <summary>
        /// Posts the result to the ordering provider's inbox. Nothing happens unless
        /// OrderProviderUid belongs to a user, and an order already linked to a message with this
        /// laboratory's header is left as it is.
        /// </summary>
        private void insertMessage(ObjectContext objectContext, ObservationOrder objObservationOrder)
        {
            UserPRM objUser = new UserPRMFactory(objectContext).FindFirst("PersonUid = {0}", objObservationOrder.OrderProviderUid);

            if (objUser == null)
            {
                return;
            }

            IEntityObjectList<RelMessageHL7ObservationOrder> objRelMessageHL7ObsOrderList = new RelMessageHL7ObservationOrderFactory(objectContext).Find("ObservationOrderUid = {0}", objObservationOrder.ObservationOrderUid);

            RelMessageHL7ObservationOrder objMsgHl7ObsOrder = null;
            // The header holds the laboratory name, for example "Result received from Acme Lab. ".
            // It is used both to find an existing message and as the new message's header.
            string msgHeader = "Result received from " + objObservationOrder.Laboratory.Name + ". ";

            // The break is reached only on a header match. If no link of this order has the
            // header, objMsgHl7ObsOrder stays null and a link is made below.
            foreach (RelMessageHL7ObservationOrder item in objRelMessageHL7ObsOrderList)
            {
                if (item.Message.Message.Header == msgHeader)
                {
                    {
                        objMsgHl7ObsOrder = item;
                    }

                    break;
                }
            }

            if (objMsgHl7ObsOrder == null)
            {
                Guid objMessageUid = Guid.Empty;
                // A message with the same patient, type and header is reused. Results from one
                // laboratory for one patient therefore gather under one message, each order adding
                // its own link row.
                Message objMessage = new MessageFactory(objectContext).FindFirst("PersonUid = {0} And MessageTypeUid = {1} And Header = {2}", objObservationOrder.PatientUid, MessageHL7.MessageType, msgHeader);
                
                if (objMessage == null)
                {
                    objMessageUid = Guid.NewGuid();
                    objMessage = new MessageFactory(objectContext).CreateObject();
                    objMessage.MessageUid = objMessageUid;
                    objMessage.PersonUid = objObservationOrder.PatientUid;
                    objMessage.MessageTypeUid = MessageHL7.MessageType;
                    objMessage.Header = msgHeader;
                    ListMessageUrgency objListMessageUrgency = new ListMessageUrgencyFactory(objectContext).FindFirst("Name = 'Routine'");
                    // A new message takes the urgency named 'Routine' and takes the order's result
                    // time as its creation time.
                    objMessage.MessageUrgencyUid = objListMessageUrgency.MessageUrgencyUid;
                    objMessage.CreatedDateTime = objObservationOrder.ResultDateTime;
                }
                else
                {
                    objMessageUid = objMessage.MessageUid;
                }

                // The link is created even when the message was reused, joining this order to that
                // message.
                objMsgHl7ObsOrder = new RelMessageHL7ObservationOrderFactory(objectContext).CreateObject();
                objMsgHl7ObsOrder.RelMessageHL7ObservationOrderUid = Guid.NewGuid();
                objMsgHl7ObsOrder.MessageUid = objMessageUid;
                objMsgHl7ObsOrder.ObservationOrderUid = objObservationOrder.ObservationOrderUid;
                objMsgHl7ObsOrder.LastModifiedDate = DateTime.UtcNow;

                // The provider becomes a recipient of the message once. An existing recipient row
                // is left unchanged.
                MessageUser objMessageUser = new MessageUserFactory(objectContext).FindFirst("UserUid = {0} And MessageUid = {1}", objObservationOrder.OrderProviderUid, objMessageUid);

                if (objMessageUser == null)
                {
                    objMessageUser = new MessageUserFactory(objectContext).CreateObject();
                    objMessageUser.MessageUserUid = Guid.NewGuid();
                    objMessageUser.UserUid = objObservationOrder.OrderProviderUid;
                    objMessageUser.MessageUid = objMessageUid;
                    objMessageUser.LastModifiedDate = DateTime.UtcNow;
                }

                // Only one HL7 detail row exists per message. A reused message keeps the order and
                // review notes of the first order that created it.
                MessageHL7 objMessageHl7 = new MessageHL7Factory(objectContext).FindFirst("MessageUid = {0}", objMessageUid);

                // Review notes are written only when the message gets its first HL7 detail row.
                // They embed objCPTCode in an RTF body, as set for the current OBR.
                if (objMessageHl7 == null)
                {
                    objMessageHl7 = new MessageHL7Factory(objectContext).CreateObject();
                    objMessageHl7.MessageUid = objMessageUid;
                    objMessageHl7.ObservationOrderUid = objObservationOrder.ObservationOrderUid;
                    msgHeader = "Review Result Data Test: " + objCPTCode + ". ";
                    objMessageHl7.ReviewNotes = "{\\rtf1\\ansi\\ansicpg1252\\deff0{\\fonttbl{\\f0\\fnil\\fcharset0 Microsoft Sans Serif;}}  \\viewkind4\\uc1\\pard\\lang1033\\f0\\fs17 " + msgHeader + "\\par  }  ";
                    objMessageHl7.LastModifiedDate = DateTime.UtcNow;
                }
            }
        }

        /// <summary>
        /// Returns the active patient whose names match PID, or an empty Guid with a reason in
        /// errorMessage. One name match is accepted without checking the birth date, and the birth
        /// date is used only when names are shared.
        /// </summary>
        private Guid processPID(ObjectContext objectContext, XmlNode pidNode)
        {
            if (pidNode != null)
            {
                string patLastName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.LastName']", this.xMapping), pidNode);
                string patFirstName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.FirstName']", this.xMapping), pidNode);

                string dob = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.Birthdate']", this.xMapping), pidNode);

                // An HL7 date such as "19800115093000" is cut to "19800115" and shaped as
                // "1980-01-15". An 8-character date gets the dashes without cutting.
                if (dob.Length > 8)
                {
                    dob = dob.Substring(0, 8).ToString();
                    dob = dob.Insert(4, "-").Insert(7, "-");
                }
                else if (dob.Length == 8)
                {
                    dob = dob.Insert(4, "-").Insert(7, "-");
                }

                // Any date shorter than 8 characters stops the lookup before names are searched.
                if (dob.Length < 8)
                {
                    this.errorMessage = this.errorMessage + "Length of Birth Date Should be more than or Equal to 8 Characters";
                    return Guid.Empty;
                }

                ////Find Patient with Last Name, First Name And DOB.
                if (patLastName.Trim() != "" && patFirstName.Trim() != "")
                {
                    // Names must match exactly and the patient must be active.
                    IEntityObjectList<ViewFindPatient> objPatientList = new ViewFindPatientFactory(objectContext).Find("LastName = {0} and FirstName = {1} and Inactive = 0", patLastName, patFirstName);

                    if (objPatientList.Count == 1)
                    {
                        return objPatientList[0].PersonUid;
                    }
                    else if (objPatientList.Count > 1)
                    {
                        if (dob.Length >= 8)
                        {
                            // The filter runs on the list already loaded, adding the birth date.
                            // Exactly one remaining patient is required; zero or several both
                            // count as duplication.
                            IEntityObjectList<ViewFindPatient> obj = objPatientList.Find("LastName = {0} and FirstName = {1} and BirthDate = {2} and Inactive = 0", patLastName, patFirstName, Convert.ToDateTime(dob));

                            if (obj.Count == 1)
                            {
                                return obj[0].PersonUid;
                            }
                            else
                            {
                                this.errorMessage = this.errorMessage + "Could not create the order because of Duplication of Patient data LastName = " + patLastName + " and FirstName = " + patFirstName + " and dob = " + Convert.ToDateTime(dob).ToString();
                                return Guid.Empty;
                            }
                        }
                        else
                        {
                            this.errorMessage = this.errorMessage + "Length of Birth Date Should be more than or Equal to 8 Characters"; 
                            return Guid.Empty;
                        }
                    }
                    else
                    {
                        if (dob.Trim() != "")
                        {
                            this.errorMessage = this.errorMessage + "Could not find person with LastName = " + patLastName + " and FirstName = " + patFirstName + " and dob = " + Convert.ToDateTime(dob).ToString() + ". Please check in 'Desktop->Find Patient' that the patient with LastName = " + patLastName + " and FirstName = " + patFirstName + " exists";
                        }
                        else
                        {
                            this.errorMessage = this.errorMessage + "Could not find person with LastName = " + patLastName + " and FirstName = " + patFirstName + " and dob = " + dob + ". Please check in 'Desktop->Find Patient' that the patient with LastName = " + patLastName + " and FirstName = " + patFirstName + " exists";
                        }

                        return Guid.Empty;
                    }
                }

                //// Find Patient with DOB Only
                else
                {
                    if (dob.Trim() != "")
                    {
                        this.errorMessage = this.errorMessage + "Could not find person with LastName = " + patLastName + " and FirstName = " + patFirstName + " and dob = " + Convert.ToDateTime(dob).ToString() + ". Please check in 'Desktop->Find Patient' that the patient with LastName = " + patLastName + " and FirstName = " + patFirstName + " exists";
                    }
                    else
                    {
                        this.errorMessage = this.errorMessage + "Could not find person with LastName = " + patLastName + " and FirstName = " + patFirstName + " and dob = " + dob + ". Please check in 'Desktop->Find Patient' that the patient with LastName = " + patLastName + " and FirstName = " + patFirstName + " exists";
                    }

                    return Guid.Empty;
                }
            }
            else
            {
                // A missing PID node is reported as a missing segment separator, the one cause
                // this code names for it.
                this.errorMessage = this.errorMessage + "HL7 Message is not having the Segment Seperator like Carriage Return OR Line Feed.";
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Chooses the order for an OBR. With a tracking number it looks for orders with that
        /// number for the same patient and laboratory. When several exist it picks the one whose
        /// procedure Code or ExternalID equals the OBR code. When no order is chosen it creates one
        /// only if unsolicited results are allowed.
        /// </summary>
        private Guid getObservationOrderUid(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {
            // Read once and compared case-insensitively with "true" in both fallback branches.
            string unsol = this.getUnsoliciated();
            
            string trackingNum = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.TrackingNum']", this.xMapping), obrNode);
            if (trackingNum == string.Empty)
            {
                ListLaboratory labObject = new ListLaboratoryFactory(objectContext).FindUnique("LaboratoryUid = {0}", this.labUid);

                if (unsol.ToLower() == "true")
                {
                    return this.insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder);
                }
                else
                {
                    this.errorMessage = this.errorMessage + "Could not find Tracking Number in the message From the Laboratory." + this.labName + "For Patient ExternalID: " + this.patientExternalID;
                    return Guid.Empty;
                }
            }
            else
            {
                // The tracking number alone is not enough; the order must also belong to this
                // patient and this laboratory.
                IEntityObjectList<ObservationOrder> objOOList = new ObservationOrderFactory(objectContext).Find("TrackingNum = {0} And PatientUid = {1} And LaboratoryUid = {2}", trackingNum, personUid, this.labUid);
                if (objOOList.Count == 1)
                {
                    return objOOList[0].ObservationOrderUid;
                }
                else if (objOOList.Count > 1)
                {
                    // This code is compared untrimmed against both the procedure code and its
                    // external code. The first order that matches is returned.
                    string cptCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.ExternalID']", this.xMapping), obrNode);

                    foreach (ObservationOrder oo in objOOList)
                    {
                        if (oo.VisitProcedure != null)
                        {
                            ListProcedure procedure = oo.VisitProcedure.Procedure;

                            if (procedure.Code == cptCode || procedure.ExternalID == cptCode)
                            {
                                return oo.ObservationOrderUid;
                            }
                        }
                    }
                }

                ListLaboratory labObject = new ListLaboratoryFactory(objectContext).FindUnique("LaboratoryUid = {0}", this.labUid);

                // Reached both when no order has this tracking number and when several exist but
                // none matches the procedure.
                if (unsol.ToLower() == "true")
                {
                    return this.insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder);
                }
                else
                {
                    this.errorMessage = this.errorMessage + "Could not find Observation for Laboraotory : " + this.labName + ", Tracking number " + trackingNum + ", Patient ExternalID :" + this.patientExternalID + ".";
                    return Guid.Empty;
                }

            }
        }

        /// <summary>
        /// This function gets the value - unsolicited for the "unsolicited" check box
        /// in MessageXMLDefinition table
        /// </summary>
        /// <returns>
        /// Returns a string value
        /// </returns>
        public string getUnsoliciated()
        {
            // SelectSingleNode("ORU") on the document is a relative path from the document node,
            // so it matches only when the mapping's root element is named ORU. The result is
            // "true" in that case and "" otherwise.
            XmlElement unSoliObject = (XmlElement)xMapping.SelectSingleNode("ORU");

            if (unSoliObject != null)
            {
                return "true";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Turns an HL7 timestamp into a DateTime by inserting separators and calling
        /// Convert.ToDateTime. The input needs at least 8 characters, and 12 or more once it is
        /// longer than 8.
        /// </summary>
        private DateTime convertToDateTime(string dateToConvert)
        {
            string date = dateToConvert.Substring(0, 8).ToString();
            string time = "";
            if
                (dateToConvert.Length > 8)
            {
                // "202301151230" gives "2023-01-15 12:30", and "20230115123045" gives "2023-01-15
                // 12:30:45". Everything after the first 12 characters is appended as the seconds
                // part.
                time = dateToConvert.Substring(8, 2) + ":" + dateToConvert.Substring(10, 2);
                if (dateToConvert.Length > 12)
                {
                    time = time + ":" + dateToConvert.Substring(12);
                }

                date = date.Insert(4, "-").Insert(7, "-");

                dateToConvert = date + " " + time;
            }
            else
            {
                // A date-only value such as "20230115" becomes "2023-01-15", which parses as
                // midnight.
                dateToConvert = dateToConvert.Insert(4, "-").Insert(7, "-");
            }

            return Convert.ToDateTime(dateToConvert);
        }

        /// <summary>
        /// Maps the sending HL7 partner to a laboratory through the partner's ExternalId. An empty
        /// Guid means no laboratory carries that code.
        /// </summary>
        private Guid getLabUid(ObjectContext objectContext, Guid partnerUid)
        {
            HL7Partner objHL7Partner = new HL7PartnerFactory(objectContext).FindFirst("HL7PartnerUid = {0}", partnerUid);
            // labName is set before the laboratory lookup so the failure text in ConsumeMessage
            // can name the partner even when no laboratory is found.
            this.labName = objHL7Partner.Name;
            ListLaboratory objListLaboratory = new ListLaboratoryFactory(objectContext).FindFirst("ExternalID = {0}", objHL7Partner.ExternalId);
            if (objListLaboratory != null)
            {
                return objListLaboratory.LaboratoryUid;
            }
            else
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Builds an order for a result that arrived without a matching order. In turn it finds or
        /// creates the procedure, the provider, a lab visit on the extract date, an unperformed
        /// visit procedure and the order itself. Existing rows at each step are reused, so one OBR
        /// sent twice maps to the same order.
        /// </summary>
        private Guid insertNewOrder(ObjectContext objectContext,Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {
            objCPTCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.ExternalID']", this.xMapping), obrNode);
            string cptCodeDesc = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.Name']", this.xMapping), obrNode);
            // The code is trimmed here and stored back in objCPTCode, replacing the value
            // processOBR read.
            objCPTCode = objCPTCode.Trim();

            if (objCPTCode == "")
            {
                this.errorMessage = this.errorMessage + "CPT Code not found in the Result, so could not create new order. ";
                return Guid.Empty;
            }

            // Procedures are matched on Code only. A new one is active, uses the OBR name as both
            // descriptions and is marked to generate observation orders.
            ListProcedure objListProcedure = new ListProcedureFactory(objectContext).FindFirst("Code = {0}", objCPTCode);
            if (objListProcedure == null)
            {
                objListProcedure = new ListProcedureFactory(objectContext).CreateObject();
                objListProcedure.ProcedureUid = Guid.NewGuid();
                objListProcedure.ExternalID = objCPTCode;
                objListProcedure.Inactive = false;
                objListProcedure.Code = objCPTCode;

                objListProcedure.ProcedureCodeTypeUid = new Guid("00000000-0000-0000-0000-000000000001");
                objListProcedure.ShortDescription = cptCodeDesc.ToString();
                objListProcedure.LongDescription = cptCodeDesc.ToString();
                objListProcedure.Notes = null;
                objListProcedure.IsEM = false;
                objListProcedure.GenerateObservationOrder = true;
                objListProcedure.LastModifiedDate = DateTime.Now;
                objListProcedure.UserDefined = 0;
            }

            // The panel name in processOBR now uses the procedure's stored short description
            // rather than the OBR text.
            strCPTDesc = objListProcedure.ShortDescription;
            // The OBR's provider fields are tried first, then PV1's. An empty Guid means
            // findProvider has already written the reason.
            Guid userPrmUid = this.findProvider(objectContext, obrNode);
            if (userPrmUid == Guid.Empty && pv1Node != null)
            {
                userPrmUid = this.findProvider(objectContext, pv1Node);
            }

            if (userPrmUid == Guid.Empty)
            {
                return Guid.Empty;
            }

            ////VisitDate will be Extract date
            string visitDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ExtractDate']", this.xMapping), obrNode);
            Visit objVisit = null;
            // The extract date doubles as the visit date, and a missing one stops the order from
            // being created.
            if (visitDate != string.Empty)
            {
                this.visitDate = this.convertToDateTime(visitDate);
                // A visit is reused only when date, patient and provider all match.
                objVisit = new VisitFactory(objectContext).FindFirst("VisitDate = {0} AND PatientUid = {1} AND ProviderUid = {2}", this.visitDate, personUid, userPrmUid);
            }
            else
            {
                this.errorMessage = this.errorMessage + "Visit date not found in the Result, so could not create new order. ";
                return Guid.Empty;
            }

            Guid objVisitUid;
            // A new visit is created as a completed lab visit with no superbill required.
            if (objVisit == null)
            {
                objVisit = new VisitFactory(objectContext).CreateObject();
                objVisitUid = Guid.NewGuid();
                objVisit.VisitUid = objVisitUid;
                objVisit.ProviderUid = userPrmUid;
                objVisit.PatientUid = personUid;
                objVisit.SuperbillRequired = false;
                objVisit.VisitDate = (NeoDate)this.visitDate;
                objVisit.IsCompleted = true;
                
                objVisit.VisitTypeUid = SystemGuid.VisitType_Lab;
            }
            else
            {
                objVisitUid = objVisit.VisitUid;
            }

            // Only a procedure not yet performed on this visit is reused, so results for one test
            // on one visit share a visit procedure.
            VisitProcedure objVP = new VisitProcedureFactory(objectContext).FindFirst("IsPerformed = 0 And VisitUid = {0} And ProcedureUid = {1}", objVisitUid, objListProcedure.ProcedureUid);
            Guid objVisitProcedureUid;

            if (objVP == null)
            {
                objVP = new VisitProcedureFactory(objectContext).CreateObject();
                objVisitProcedureUid = Guid.NewGuid();
                objVP.IsPerformed = false;
                objVP.VisitProcedureUid = objVisitProcedureUid;
                objVP.VisitUid = objVisitUid;
                objVP.Unit = 1;
                // The OBR's position in the message sets where the procedure is listed on the
                // visit.
                objVP.DisplayOrder = objDisplayOrder;
                objVP.SetProcedure(objListProcedure);
                objVP.Name = "(" + objListProcedure.Code + ") " + objListProcedure.ShortDescription;
            }
            else
            {
                objVisitProcedureUid = objVP.VisitProcedureUid;
            }

            // At most one order is kept per patient, visit, visit procedure and laboratory, which
            // keeps repeated insertNewOrder calls from making duplicates.
            ObservationOrder observationOrder = new ObservationOrderFactory(objectContext).FindFirst("PatientUid = {0} AND VisitUid = {1} AND VisitProcedureUid = {2} And LaboratoryUid = {3}", personUid, objVisitUid, objVisitProcedureUid, this.labUid);

            if (observationOrder == null)
            {
                observationOrder = new ObservationOrderFactory(objectContext).CreateObject();
                Guid objOOuid = Guid.NewGuid();

                observationOrder.ObservationOrderUid = objOOuid;
                observationOrder.PatientUid = personUid;
                observationOrder.VisitUid = objVisitUid;
                observationOrder.VisitProcedureUid = objVisitProcedureUid;
                observationOrder.LaboratoryUid = this.labUid;
                // A new order starts as OrderReceived. processOBR may then set Final when the OBR
                // status is "F".
                observationOrder.ResultStatusID = (short)ResultStatus.OrderReceived;
                observationOrder.OrderProviderUid = userPrmUid;
                observationOrder.OrderDateTime = (PrmDateTime)this.visitDate;

                return objOOuid;
            }
            else
            {
                return observationOrder.ObservationOrderUid;
            }
        }

        /// <summary>
        /// Returns the person uid of an active provider named in an OBR or PV1 segment, chosen by
        /// the node's name. An external code is tried first, then the name. When several people
        /// share the name, the patient's own provider is taken. Some failure branches replace
        /// errorMessage instead of appending to it, so earlier text is lost there.
        /// </summary>
        private Guid findProvider(ObjectContext objectContext, XmlNode obrNode)
        {
            Provider objProvider;
            Person objPerson = null;

            ////Adding externalId and also changing the parameters to be from HL7 mapping Contstants
            string externalId = null;
            string lastName = null;
            string firstName = null;

            // Which mapping entries are read depends on the segment name. The same property names
            // are looked up under the OBR or the PV1 mapping section.
            if (obrNode.Name == "OBR")
            {
                externalId = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.ExternalID']", this.xMapping), obrNode);
                lastName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.LastName']", this.xMapping), obrNode);
                firstName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.FirstName']", this.xMapping), obrNode);
            }
            else if (obrNode.Name == "PV1")
            {
                externalId = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.ExternalID']", this.xMapping), obrNode);
                lastName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.LastName']", this.xMapping), obrNode);
                firstName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.FirstName']", this.xMapping), obrNode);

                // A last name of "." counts as blank, so it cannot trigger a person search.
                if (lastName == ".") 
                {
                    lastName = "";
                }

                //Get ReferringProvider, if there is no OrderProvider
                if (externalId == "" && lastName == "" && firstName == "") {
                    externalId = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.ReferringProvider.ExternalID']", this.xMapping), obrNode);
                    lastName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.ReferringProvider.Person.LastName']", this.xMapping), obrNode);
                    firstName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.ReferringProvider.Person.FirstName']", this.xMapping), obrNode);
                }
            }

            // Without an external code, the provider is found by exact active name. The person
            // found must also be an active provider.
            if (externalId == string.Empty)
            {
                if (lastName.Trim() != "" && firstName.Trim() != "")
                {
                    IEntityObjectList<Person> objPersonlist = new PersonFactory(objectContext).Find("LastName = {0} And FirstName = {1} And Inactive = 0", lastName, firstName);
                    if (objPersonlist.Count == 1)
                    {
                        objPerson = objPersonlist.FindFirst("LastName = {0} And FirstName = {1} And Inactive = 0", lastName, firstName);

                        objProvider = new ProviderFactory(objectContext).FindFirst("PersonUid = {0} And Inactive = 0", objPerson.PersonUid);
                        
                        if (objProvider != null)
                        {
                            return objPerson.PersonUid;
                        }
                        else
                        {
                            this.errorMessage = " Could not find Provider with Last Name = " + lastName + " and FirstName = " + firstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                            return Guid.Empty;
                        }
                    }
                    else if (objPersonlist.Count > 1)
                    {
                        ////Find PAT UID and Find the Provider.
                        XmlNode pidNode = xMessage.SelectSingleNode("//PID");
                        XmlNode obrNodeList = xMessage.SelectSingleNode("//OBR");
                        // When names are shared, PID is matched again to find the patient, and the
                        // person chosen is the one set as that patient's provider.
                        Guid objPersonUid = this.processPID(objectContext, pidNode);
                        Patient objPatient = new PatientFactory(objectContext).FindFirst("PersonUid = {0}", objPersonUid);

                        objPerson = objPersonlist.FindFirst("PersonUid = {0} And Inactive = 0", objPatient.ProviderUid);
                        if (objPerson == null)
                        {
                            this.errorMessage = " Could not create the order because of Duplication of Provider data Last Name = " + lastName + " and FirstName = " + firstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                            return Guid.Empty;
                        }
                        else
                        {
                            objProvider = new ProviderFactory(objectContext).FindFirst("PersonUid = {0} And Inactive = 0", objPerson.PersonUid);
                            
                            if (objProvider != null)
                            {
                                return objPerson.PersonUid;
                            }
                            else
                            {
                                this.errorMessage = " Could not create the order because of Duplication of Provider data Last Name = " + lastName + " and FirstName = " + firstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                                return Guid.Empty;
                            }
                        }
                    }
                    else
                    {
                        this.errorMessage = " Could not find Provider with Last Name = " + lastName + " and FirstName = " + firstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                        return Guid.Empty;
                    }
                }
                else
                {
                    this.errorMessage = this.errorMessage + " Could not Map Provider as no Provider data found in Result. ";
                    return Guid.Empty;
                }
            }
            
            // An active provider with this external code is returned directly, and its name is not
            // checked.
            objProvider = new ProviderFactory(objectContext).FindFirst("ExternalID = {0} And Inactive = 0", externalId);
            
            if (objProvider != null)
            {
                return objProvider.PersonUid;
            }
            else
            {
                // When the code matches no active provider, the same name search as above runs.
                // Its messages include the external code.
                if (lastName.Trim() != "" && firstName.Trim() != "")
                {
                    IEntityObjectList<Person> objPersonlist = new PersonFactory(objectContext).Find("LastName = {0} And FirstName = {1} And Inactive = 0", lastName, firstName);
                    if (objPersonlist.Count == 1)
                    {
                        objPerson = objPersonlist.FindFirst("LastName = {0} And FirstName = {1} And Inactive = 0", lastName, firstName);
                        objProvider = new ProviderFactory(objectContext).FindFirst("PersonUid = {0} And Inactive = 0", objPerson.PersonUid);
                        
                        if (objProvider != null)
                        {
                            return objPerson.PersonUid;
                        }
                        else
                        {
                            this.errorMessage = " Could not find Provider with ExternalID '" + externalId + " and  Last Name = " + lastName + " and FirstName = " + firstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                            return Guid.Empty;
                        }
                    }
                    else if (objPersonlist.Count > 1)
                    {
                        ////Find PAT UID and Find the Provider.
                        XmlNode pidNode = xMessage.SelectSingleNode("//PID");
                        XmlNode obrNodeList = xMessage.SelectSingleNode("//OBR");
                        Guid objPersonUid = this.processPID(objectContext, pidNode);
                        Patient objPatient = new PatientFactory(objectContext).FindFirst("PersonUid = {0}", objPersonUid);

                        objPerson = objPersonlist.FindFirst("PersonUid = {0} And Inactive = 0", objPatient.ProviderUid);
                        if (objPerson == null)
                        {
                            this.errorMessage = " Could not find Provider with ExternalID '" + externalId + " and  Last Name = " + lastName + " and FirstName = " + firstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                            return Guid.Empty;
                        }
                        else
                        {
                            objProvider = new ProviderFactory(objectContext).FindFirst("PersonUid = {0} And Inactive = 0", objPerson.PersonUid);
                            if (objProvider != null)
                            {
                                return objPerson.PersonUid;
                            }
                            else
                            {
                                this.errorMessage = " Could not find Provider with ExternalID '" + externalId + " and Last Name = " + lastName + " and FirstName = " + firstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                                return Guid.Empty;
                            }
                        }
                    }
                    else
                    {
                        this.errorMessage = " Could not find Provider with ExternalID '" + externalId + " and  Last Name = " + lastName + " and FirstName = " + firstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                        return Guid.Empty;
                    }
                }
                else
                {
                    this.errorMessage = this.errorMessage + " Could not Map Provider as no Provider data found in Result. ";
                    return Guid.Empty;
                }
            }
        }
        #endregion
    }
}
