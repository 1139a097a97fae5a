/*
 * Consumes inbound ORU lab-result messages that have already been turned into XML, and writes them
 * into the clinical data model. ConsumeMessage resolves the laboratory from the sending partner
 * and loads the field-mapping XML. It then finds the patient from the PID segment and runs
 * processOBR for each OBR. Each OBR is tied to an existing or newly created observation order, its
 * OBX children become observation values through processOBX, and insertMessage may add an inbox
 * message for the ordering provider. Every field is read through XPaths into xMapping, so the
 * mapping must be loaded before any segment handler runs. Errors build up in errorMessage and
 * errorFlag, and changeStatus records the final status and then empties errorMessage.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters;
using Neo.ApplicationFramework.Interfaces;
using Neo.Common;
using log4net;
using System.Xml;
using System.Net.Http.Headers;
using System.Net.Http;
using AppService.Core;
using Neo.ApplicationFramework.Common;
using Neo.ApplicationFramework.Tools.Security;
using Neo.ApplicationFramework.Tools.DataObjectUtil;
using Neo.ApplicationFramework.Tools.EntityFactoryUtil;
using Neo.ApplicationFramework.Tools.LibraryFunction;
using Neo.Core;
using Neo.Framework;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.Types;

using cyviRix.Framework.InterfaceEngine;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// Inbound ORU processor. Per-message state lives in fields, so an instance must handle one
    /// message at a time. objCPTCode is assigned only in insertNewOrder and keeps its value
    /// between OBRs and between messages. strCPTDesc is cleared at the start of every OBR.
    /// </summary>
    public class ORUR01_EMDEON : CommonBase, IInterfaceProcessor
    {

        /// <summary>
        /// Field-mapping document that every GetHL7SecondAttributeValue lookup in this class
        /// queries. ConsumeMessage replaces and reloads it for each message, so the segment
        /// handlers only give valid results after that load.
        /// </summary>
        XmlDocument xMapping = new XmlDocument();
        private Guid labUid;
        /// <summary>
        /// Set when an OBR cannot be tied to an observation order, and cleared again after an OBR
        /// that was tied to one. ConsumeMessage stops looping over OBRs as soon as this is true and
        /// marks the message failed.
        /// </summary>
        private bool errorFlag = false;
        /// <summary>
        /// Error text that the lookup methods append to as they fail, so one message can collect
        /// several reasons. changeStatus writes it into the HL7MessageError row and then resets it
        /// to empty.
        /// </summary>
        private string errorMessage = "";
        /// <summary>
        /// Filled by getLabUid from the partner's name, even when no laboratory matches, so the
        /// later error texts can name the sender.
        /// </summary>
        private string labName = "";
        /// <summary>
        /// Cleaned PID external ID of the current message, kept only so that getObservationOrderUid
        /// can quote it in its error texts.
        /// </summary>
        private string patientExternalID = "";
        private string objCPTCode = "";
        private string strCPTDesc = "";
        /// <summary>
        /// Assigned only in insertNewOrder, from the OBR extract date, or the current time when the
        /// OBR has none.
        /// </summary>
        private DateTime visitDate;


        /// <summary>
        /// Always reports true, so the caller is told that this processor records its own failures
        /// through changeStatus.
        /// </summary>
        public bool HandleErrors
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Satisfies IInterfaceProcessor for the outbound direction; the caller always gets an
        /// empty string back.
        /// </summary>
        public string GenerateMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, Guid uid, string objectType, string actionType,  string context, Guid HL7ActionTypeObjectUid)
        {
            // This interface is an inbound interface only so don't implement this method
            return "";
        }

        /// <summary>
        /// Runs the whole inbound flow for one message and always ends by setting the message
        /// status, unless it hands the message to the other processor. Failure to find the lab, an
        /// empty XML body, an unmatched patient or a failed OBR each lead to
        /// HL7PROCESSING_FAILED_SEGMENT.
        /// </summary>
        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {
            // Stays 1 for every OBR of the message, so each visit procedure that insertNewOrder
            // creates gets display order 1.
            int objDisplayOrder = 1;
            // The raw text is checked before any parsing: if it contains "|H_Dx|" anywhere after
            // its first character, ORUR01_Colstrip_Rad handles the whole message and no status is
            // set here.
            if (message.HL7Message.RawMessage.IndexOf("|H_Dx|") > 0)
            {
                ORUR01_Colstrip_Rad oRUR01_Colstrip_Rad = new ORUR01_Colstrip_Rad();
                oRUR01_Colstrip_Rad.ConsumeMessage(objectContext, messageXmlDefintion, message);
                return;
            }


            // A fresh document per message keeps a mapping from an earlier message from leaking
            // into this one.
            xMapping = new XmlDocument();
            XmlDocument xMessage = new XmlDocument();

            // getLabUid also sets labName, which the error text on the next lines uses.
            labUid = getLabUid(objectContext, message.HL7Message.HL7PartnerMessage.HL7PartnerUid);
            if (labUid == Guid.Empty)
            {
                errorMessage = "Cannot Find Laboratory " + labName + " for the Message." + message.HL7MessageUid.ToString();
                changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.HL7PROCESSING_FAILED_SEGMENT);
                return;
            }

            // Only an exactly empty string counts as blank here; any other content goes on to
            // LoadXml, which throws on malformed XML.
            if (message.XmlMessage != "")
            {
                // Carriage returns, line feeds, tabs and every backslash are removed from the
                // stored mapping before parsing. Any backslash meant to be part of a mapping value
                // is therefore lost.
                xMapping.LoadXml(messageXmlDefintion.FieldMappingTable.Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("\\", ""));
                xMessage.LoadXml(message.XmlMessage);

                // Only the first PID in the document is used, so all OBRs of the message are filed
                // under that one patient.
                XmlNode pidNode = xMessage.SelectSingleNode("//PID");
                Guid personUid = processPID(objectContext, pidNode);

                // processPID returns Guid.Empty when it cannot settle on exactly one patient, and
                // it has already added the reason to errorMessage.
                if (personUid != Guid.Empty)
                {
                    // The search covers OBRs at any depth under the document node.
                    XmlNodeList obrNodes = xMessage.SelectNodes(".//OBR");
                    int i = obrNodes.Count;
                    for (int k = 0; k < obrNodes.Count; k++)
                    {
                        // Each OBR is saved inside processOBR, so OBRs handled before a failing
                        // one stay written even though the message is then marked failed.
                        processOBR(objectContext, personUid, obrNodes[k], objDisplayOrder);
                        // errorFlag is checked after each OBR, so processing stops at the first
                        // OBR that could not be matched to an order.
                        if (errorFlag)
                            break;
                    }

                    if (!errorFlag)
                    {
                        // changeStatus also removes any error rows left from an earlier attempt at
                        // this message, so a later successful run leaves no stale error text.
                        changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.HL7PROCESSED);
                       
                    }
                    else
                    {
                        changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.HL7PROCESSING_FAILED_SEGMENT);
                      
                    }
                }
                else
                {
                    changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.HL7PROCESSING_FAILED_SEGMENT);
                  
                }
            }
            else
            {
                // The XML body is empty, so no PID or OBR can be read; the failure text is
                // appended to anything already in errorMessage.
                errorMessage += "XML Message is Blank. ";
                changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.HL7PROCESSING_FAILED_SEGMENT);
                
            }
        }

        /// <summary>
        /// Sets the message's status, clears its existing error list, and for a failed status
        /// creates a single error row holding the built-up errorMessage. SaveChanges then writes
        /// everything and errorMessage is reset, so this must be the last step of a message.
        /// </summary>
        private void changeStatus(ObjectContext objectContext, Guid hl7MessageUid, HL7MessageStatus status)
        {
            // FindUnique is given the message's own uid, and the result is used without a null
            // check.
            HL7Message hl7MessageFact = (new HL7MessageFactory(objectContext)).FindUnique("HL7MessageUid = {0}", hl7MessageUid);

            hl7MessageFact.Status = status;

            IEntityObjectList<HL7MessageError> hl7MessageErrorFactList = (new HL7MessageErrorFactory(objectContext)).Find("HL7MessageUid = {0}", hl7MessageUid);
            ((IEntityObjectList)hl7MessageErrorFactList).Clear(true);
            if (status == HL7MessageStatus.HL7PROCESSING_FAILED_SEGMENT)
            {
                HL7MessageError hl7MessageError = (new HL7MessageErrorFactory(objectContext)).CreateObject();
                hl7MessageError.HL7MessageErrorUid = Guid.NewGuid();
                hl7MessageError.HL7MessageUid = hl7MessageUid;
                // The prefix is fixed; only errorMessage changes between failures. For example, an
                // errorMessage of "XML Message is Blank. " produces "Error while processing
                // MessageType :'ORU' => XML Message is Blank. ".
                hl7MessageError.Error = "Error while processing MessageType :'ORU' => " + errorMessage;
                hl7MessageError.ErrorCode = 121;
                hl7MessageError.ErrorStatus = 500;
                hl7MessageError.LastModifiedDate = DateTime.Now;

            }
            // This single SaveChanges writes the status change, the cleared errors and the new
            // error row together.
            objectContext.SaveChanges();
            errorMessage = "";
        }

        /// <summary>
        /// Applies one OBR and its nested NTE and OBX segments to an observation order. The order
        /// is resolved first, then dates, status and notes are copied over, the OBX set is matched
        /// to an observation list or a new one, each OBX is stored, and the provider inbox message
        /// is created. errorFlag is set when no order is found, and changes are saved in either
        /// case.
        /// </summary>
        private void processOBR(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {
            // strCPTDesc is cleared so a description from an earlier OBR cannot name this OBR's
            // new observation list; insertNewOrder may fill it during the next call.
            strCPTDesc = "";
            Guid observationOrderUid = getObservationOrderUid(objectContext, personUid, obrNode, objDisplayOrder);
            if (observationOrderUid != Guid.Empty)
            {
                ObservationOrder objOO = (new ObservationOrderFactory(objectContext)).FindUnique("ObservationOrderUid = {0}", observationOrderUid);
                // When insertNewOrder did not set a description, for example because an existing
                // order was found, it is taken from the order's linked procedure, if there is one.
                if (strCPTDesc == "" && objOO.VisitProcedure != null)
                {
                    strCPTDesc = objOO.VisitProcedure.Procedure.ShortDescription;
                }
                // Every field read follows the same pattern: GetHL7SecondAttributeValue reads the
                // mapping entry for the named target field, and GetHL7FieldValue reads that
                // location from the OBR node. An empty result means the field is absent, and the
                // order's current value is then kept.
                string labAccessionNumber = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.LabAccessionNumber']", xMapping), obrNode);
                if (labAccessionNumber != "")
                    objOO.LabAccessionNumber = labAccessionNumber;


                string extractDate = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ExtractDate']", xMapping), obrNode);
                // convertToDateTime needs the yyyyMMdd form with an optional HHmm and a trailing
                // seconds part. A non-empty value in another form throws here.
                if (extractDate != "")
                    objOO.ExtractDateTime = (PrmDateTime)convertToDateTime(extractDate);

                // The order date is overwritten only when the order already has one. A new order
                // from insertNewOrder already has its OrderDateTime set from visitDate, so this
                // also applies to new orders.
                if (objOO.OrderDateTime != null)
                {
                    string orderDate = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderDate']", xMapping), obrNode);
                    if (orderDate != "")
                        objOO.OrderDateTime = (PrmDateTime)convertToDateTime(orderDate);
                }

                string receiveDate = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ReceiveDate']", xMapping), obrNode);
                // Unlike the other dates, a missing receive date is not left alone: it falls back
                // to the current time, so ResultDateTime below always has a value to copy.
                if (receiveDate != "")
                    objOO.ReceiveDateTime = (PrmDateTime)convertToDateTime(receiveDate);
                else
                    objOO.ReceiveDateTime =(PrmDateTime) DateTime.Now;

                // Only the mapping location is read at first, so two cases can be told apart: no
                // mapping entry at all, and a mapped field that is empty in this OBR. Both fall
                // back to the receive date.
                string resultDate = GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultDate']", xMapping);
                if (resultDate == "")
                    objOO.ResultDateTime = objOO.ReceiveDateTime;
                else
                {
                    resultDate = GetHL7FieldValue(resultDate, obrNode);
                    if (resultDate != "")
                        objOO.ResultDateTime = (PrmDateTime)convertToDateTime(resultDate);
                    else
                        objOO.ResultDateTime = objOO.ReceiveDateTime;
                }
                // resultStatusCode stays in scope for the check further down that sets
                // ResultStatusID when the code is "F".
                string resultStatusCode = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultStatusCode']", xMapping), obrNode);
                if (resultStatusCode != "")
                    objOO.ResultStatusCode = resultStatusCode;

                // The descendant search also reaches NTEs nested under OBX children; the parent
                // check below keeps only the NTEs that sit directly under this OBR.
                XmlNodeList nteNodes = obrNode.SelectNodes(".//NTE");
                string objOrderNotes = "";
                foreach (XmlNode nteNode in nteNodes)
                {
                    if (nteNode.ParentNode.Name == "OBR")
                    {
                        string sNotes = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Notes']", xMapping), nteNode);
                        // Each note gets a line break and then two spaces, while an empty note
                        // adds only the two spaces. For example, two notes "A" and "B" give "A" +
                        // NewLine + "  B" + NewLine + "  ".
                        if (sNotes != "")
                            sNotes = sNotes + System.Environment.NewLine;
                        objOrderNotes = objOrderNotes + sNotes;
                        objOrderNotes = objOrderNotes + "  ";
                    }
                }

                // The order's notes are replaced, not appended to, so reprocessing an OBR does not
                // repeat the notes. An OBR without direct NTEs clears any existing notes.
                objOO.Notes = objOrderNotes;

                XmlNodeList obxNodes = obrNode.SelectNodes(".//OBX");

                // An OBR without OBX children still updates the order's dates and notes, but gets
                // no observation list, no attachment type and no inbox message.
                if (obxNodes.Count > 0)
                {
                    ListObservation objListObservation = null;



                    // Looks for a stored observation list with ObservationTypeID 2 whose item set
                    // matches this OBR's OBX set, so that repeated results reuse one list instead
                    // of creating a new one each time.
                    IEntityObjectList<ListObservation> listList = (new ListObservationFactory(objectContext)).Find("ObservationTypeID = 2");
                    foreach (ListObservation list in listList)
                    {
                        // Only lists with exactly as many items as there are OBXs are candidates.
                        // This also keeps the index j below within range of the list's items.
                        if (list.RelObservationObservationItemObservation.Count != obxNodes.Count)
                            continue;
                        // A list is accepted only if every OBX finds some item in it; the first
                        // OBX without a match rejects the list.
                        bool validateObrs = true;
                        for (int i = 0; i < obxNodes.Count; i++)
                        {
                            bool found = false;
                            string obx_bx3_value = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.Name']", xMapping), obxNodes[i]);
                            string obx_bx7_value = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ReferenceRange']", xMapping), obxNodes[i]);
                            string obx_bx9_min_value = "";
                            string obx_bx9_max_value = "";
                            // The reference range is split exactly as processOBX splits it when it
                            // stores StringMin and StringMax, so the comparison below can match
                            // stored values. For example, "3.5-5.0" gives min "3.5" and max "5.0",
                            // "<200" gives min "" and max "<200", ">60" gives min ">60" and max
                            // "", and "Negative" gives "Negative" for both. Both splits must be
                            // changed together.
                            if (obx_bx7_value != "")
                            {
                                if (obx_bx7_value.IndexOf("-") > -1)
                                {
                                    obx_bx9_min_value = obx_bx7_value.Substring(0, obx_bx7_value.IndexOf("-"));
                                    obx_bx9_max_value = obx_bx7_value.Substring(obx_bx7_value.IndexOf("-") + 1);
                                }
                                else if (obx_bx7_value.IndexOf("<") > -1)
                                {
                                    obx_bx9_min_value = "";
                                    obx_bx9_max_value = obx_bx7_value;
                                }
                                else if (obx_bx7_value.IndexOf(">") > -1)
                                {
                                    obx_bx9_min_value = obx_bx7_value;
                                    obx_bx9_max_value = "";
                                }
                                else
                                {
                                    obx_bx9_min_value = obx_bx7_value;
                                    obx_bx9_max_value = obx_bx7_value;

                                }
                            }
                            if (obx_bx9_min_value != null)
                                obx_bx9_min_value = obx_bx9_min_value.Trim();
                            if (obx_bx9_max_value != null)
                                obx_bx9_max_value = obx_bx9_max_value.Trim();
                            // Names are compared after trimming on the OBX side only; the stored
                            // item names are compared as they are.
                            obx_bx3_value = obx_bx3_value.Trim();
                            for (int j = 0; j < obxNodes.Count; j++)
                            {
                                string observationItemName = ((RelObservationObservationItem)(list.RelObservationObservationItemObservation[j])).ObservationItem.Name;

                                IEntityObjectList<RelObservationItemLaboratory> listRelObservationItemLaboratory = (new RelObservationItemLaboratoryFactory(objectContext)).Find("LaboratoryUid={0} and ObservationItemUid={1}", labUid, ((RelObservationObservationItem)(list.RelObservationObservationItemObservation[j])).ObservationItem.ObservationItemUid);

                                // When the lab has range records for an item, the OBX must match
                                // the name and both range ends of one of those records. When it
                                // has none, the name alone is enough.
                                if (listRelObservationItemLaboratory.Count > 0)
                                {
                                    foreach (RelObservationItemLaboratory relObsItem in listRelObservationItemLaboratory) //checking for Obx3_min_value and Obx9_max_value also
                                    {
                                        string min_value = relObsItem.StringMin;
                                        string max_value = relObsItem.StringMax;
                                        if (obx_bx3_value == observationItemName &&
                                            obx_bx9_min_value == min_value && obx_bx9_max_value == max_value)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                }
                                else if (obx_bx3_value == observationItemName)//checking only for Obx3_min_value
                                {
                                    found = true;
                                    break;
                                }
                            }
                            if (!found)
                            {
                                validateObrs = false;
                                break;
                            }
                        }
                        if (validateObrs)
                        {
                            objListObservation = list;
                            break;

                        }

                    }
                    // From here on, newListObservationUid identifies either the matched list or
                    // the one created below. The OBX handling and the order's ObservationUid both
                    // depend on it.
                    Guid newListObservationUid;
                    if (objListObservation == null)
                    {
                        objListObservation = (new ListObservationFactory(objectContext)).CreateObject();
                        newListObservationUid = Guid.NewGuid();
                        objListObservation.ObservationUid = newListObservationUid;
                        objListObservation.ObservationTypeID = ListObservation.ObservationTypeIDs.Laboratory;
                        DateTime now = DateTime.Now;
                        // Builds a 17-digit timestamp in the form yyyyMMddHHmmssfff from the local
                        // time, which makes the generated list name unique down to the
                        // millisecond.
                        string result = now.Year.ToString().PadLeft(4, '0') +
                                        now.Month.ToString().PadLeft(2, '0') +
                                        now.Day.ToString().PadLeft(2, '0') +
                                        now.Hour.ToString().PadLeft(2, '0') +
                                        now.Minute.ToString().PadLeft(2, '0') +
                                        now.Second.ToString().PadLeft(2, '0') +
                                        now.Millisecond.ToString().PadLeft(3, '0');
                        // The name joins the CPT description, the number of OBXs and the
                        // timestamp, for example "<description> - 3 - <timestamp>". The
                        // description is empty when no procedure text was found for this OBR.
                        objListObservation.Name = String.Format("{0} - {1} - {2}", strCPTDesc, obxNodes.Count, result);
                    }
                    else
                    {
                        newListObservationUid = objListObservation.ObservationUid;
                    }



                    RelObservationObservationItemFactory objRelObservationObservationItemFactory = new RelObservationObservationItemFactory(objectContext);
                    // The existing item links of the chosen list are fetched once and passed to
                    // every processOBX call, which uses them to match each OBX to an existing item
                    // before creating a new one.
                    IEntityObjectList<RelObservationObservationItem> objRelObservationObservationItemlist = objRelObservationObservationItemFactory.Find("ObservationUid = {0}", newListObservationUid);

                    foreach (XmlNode obxNode in obxNodes)
                    {
                        processOBX(objectContext, objOO, obxNode, newListObservationUid, objRelObservationObservationItemlist);
                    }
                    // The attachment type is looked up by its exact name "Lab Results" and created
                    // with that name when missing, so later OBRs find the same type.
                    ListAttachmentType objLstAttType = (new ListAttachmentTypeFactory(objectContext)).FindFirst("Name  = 'Lab Results'");
                    Guid newLstAttTypeUid;
                    if (objLstAttType == null)
                    {
                        objLstAttType = (new ListAttachmentTypeFactory(objectContext)).CreateObject();
                        newLstAttTypeUid = Guid.NewGuid();
                        objLstAttType.AttachmentTypeUid = newLstAttTypeUid;
                        objLstAttType.Name = "Lab Results";
                        objLstAttType.DisplayTypeID = ListAttachmentType.DisplayTypeIDs.Pdf;
                    }
                    else
                    {
                        newLstAttTypeUid = objLstAttType.AttachmentTypeUid;
                    }

                    objOO.ObservationUid = newListObservationUid;
                    // Only the status code "F" changes ResultStatusID; any other code leaves the
                    // order's current ResultStatusID as it was.
                    if (resultStatusCode == "F")
                        objOO.ResultStatusID = 7;
                    // Runs after all OBX values exist, so the order-level abnormal flag can be
                    // based on this result's values.
                    ProcessOBRAbnormalFlagCode(objOO);
                    objOO.AttachmentTypeUid = newLstAttTypeUid;
                    objOO.LastModifiedDate = DateTime.Now;

                    objOO.ElectronicResult = true;
                    // The inbox message is created only while errorFlag is clear.
                    if (!errorFlag)
                    {
                        insertMessage(objectContext, objOO);
                    }
                }
                // Clearing the flag here means the OBR loop in ConsumeMessage only stops for an
                // OBR whose order could not be found.
                errorFlag = false;
            }
            else
            {
                errorFlag = true;
            }
            // Saves after every OBR, whether or not it succeeded, so the entities created for this
            // OBR are written before the next one is handled.
            objectContext.SaveChanges();
        }

        /// <summary>
        /// Stores one OBX as an observation value on the order. It finds or creates the observation
        /// item, then finds or creates the value keyed by order, item and laboratory and overwrites
        /// its fields. Finally it makes sure the lab range record and the link between the list and
        /// the item exist. The list of links passed in belongs to listObservationUid.
        /// </summary>
        private void processOBX(ObjectContext objectContext, ObservationOrder objOO, XmlNode obxNode, Guid listObservationUid, IEntityObjectList<RelObservationObservationItem> objRelObservationObservationItemlist)
        {
            ListObservationItem objListObservationItem;
            Guid observationItemUid = Guid.Empty;

            string obx_bx3_apolloOBX3EID = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.ExternalID']", xMapping), obxNode);
            string obx_bx3_value = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.Name']", xMapping), obxNode);
            string obx_bx6_measurement = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationItem.Measurement']", xMapping), obxNode);

            foreach (RelObservationObservationItem relobs in objRelObservationObservationItemlist)
            {
                // The first link wins, matched either by the item's ExternalID or by its exact
                // name against the trimmed OBX name. An empty OBX identifier matches an item whose
                // ExternalID is also empty.
                if (relobs.ObservationItem.ExternalID == obx_bx3_apolloOBX3EID || relobs.ObservationItem.Name == obx_bx3_value.Trim())
                {
                    observationItemUid = relobs.ObservationItem.ObservationItemUid;
                    break;
                }
            }

            // No item in the list matched, so a new catalog item is created with the OBX
            // identifier. Name and Measurement are set only when the OBX carries them.
            if (observationItemUid == Guid.Empty)
            {
                observationItemUid = Guid.NewGuid();
                objListObservationItem = (new ListObservationItemFactory(objectContext)).CreateObject();
                objListObservationItem.ObservationItemUid = observationItemUid;
                objListObservationItem.ExternalID = obx_bx3_apolloOBX3EID;
                if (obx_bx3_value != "")
                    objListObservationItem.Name = obx_bx3_value;
                if (obx_bx6_measurement != "")
                    objListObservationItem.Measurement = obx_bx6_measurement;
            }
            // A value is reused when the same order, item and laboratory already have one, so
            // reprocessing a result updates values in place instead of adding duplicates.
            ObservationValue objObservationValue = (new ObservationValueFactory(objectContext)).FindFirst("ObservationOrderUid = {0} And ObservationItemUid = {1} AND LaboratoryUid = {2}",
                        objOO.ObservationOrderUid, observationItemUid, objOO.LaboratoryUid);

            if (objObservationValue == null)
            {
                objObservationValue = (new ObservationValueFactory(objectContext)).CreateObject();
                objObservationValue.ObservationValueUid = Guid.NewGuid();

                objObservationValue.ObservationOrderUid = objOO.ObservationOrderUid;
                objObservationValue.LaboratoryUid = objOO.LaboratoryUid;
                objObservationValue.ObservationItemUid = observationItemUid;
                objObservationValue.Name = obx_bx3_value;
                objObservationValue.VisitUid = objOO.VisitUid;
            }
            objObservationValue.LastModifiedDate = DateTime.Now;
            string obx_bx4_value = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.DisplayOrder']", xMapping), obxNode);
            // A missing OBX set ID becomes 0. A non-numeric value makes int.Parse throw a
            // FormatException, both here and when the link is created below.
            if (obx_bx4_value == "")
                obx_bx4_value = "0";
            objObservationValue.DisplayOrder = int.Parse(obx_bx4_value);

            string obx_bx5_value = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationValue']", xMapping), obxNode);
            if (obx_bx5_value != "")
            {
                objObservationValue.ObservationValue = obx_bx5_value;
            }
            else
                objObservationValue.ObservationValue = "";
            string obx_bx7_value = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ReferenceRange']", xMapping), obxNode);
            if (obx_bx7_value != "")
                objObservationValue.ReferenceRange = obx_bx7_value;
            string obx_bx8_value = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.AbnormalFlagCode']", xMapping), obxNode);
            // Keeps at most the first two characters of the abnormal flag: "HH" stays "HH", "ABC"
            // becomes "AB", and an empty value stays empty.
            objObservationValue.AbnormalFlagCode = obx_bx8_value.Substring(0, Math.Min(2, obx_bx8_value.Length));
            string obx_bx11_value = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ResultStatusCode']", xMapping), obxNode);
            if (obx_bx11_value != "")
                objObservationValue.ResultStatusCode = obx_bx11_value;
            // The observation time falls back to the current time when the OBX has none, so
            // DateTimeValue is always set.
            string obx_bx14_date_time = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.DateTimeValue']", xMapping), obxNode);
            if (obx_bx14_date_time != "")
            {
                objObservationValue.DateTimeValue = convertToDateTime(obx_bx14_date_time);
                objObservationValue.DateTimeValue = convertToDateTime(obx_bx14_date_time);
            }
            else
                objObservationValue.DateTimeValue = DateTime.Now;

            // These notes are read with the separate OBX-NTE mapping and use the same format as
            // the order notes: each note is followed by a line break and two spaces.
            XmlNodeList obrNoteNodes = obxNode.SelectNodes(".//NTE");
            string obrNotes = "";
            foreach (XmlNode nteNode in obrNoteNodes)
            {
                string obx_bx3_sNote = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX-NTE']/HL7FieldMapping[@FieldName = 'ObservationValue.Notes']", xMapping), nteNode);
                if (obx_bx3_sNote != "")
                    obx_bx3_sNote = obx_bx3_sNote + System.Environment.NewLine;
                obrNotes = obrNotes + obx_bx3_sNote;
                obrNotes = obrNotes + "  ";
            }


            if (obrNotes != "")
            {
                objObservationValue.Notes = obrNotes;
            }
            else
            {
                objObservationValue.Notes = "";
            }
            // A lab range record is written only once per lab and item; later results with a
            // different reference range do not change StringMin or StringMax.
            RelObservationItemLaboratory objRelObservationItemLaboratory = (new RelObservationItemLaboratoryFactory(objectContext)).FindFirst("LaboratoryUid = {0} And ObservationItemUid = {1}", objOO.LaboratoryUid, observationItemUid);

            if (objRelObservationItemLaboratory == null)
            {
                objRelObservationItemLaboratory = (new RelObservationItemLaboratoryFactory(objectContext)).CreateObject();
                objRelObservationItemLaboratory.RelObservationItemLaboratoryUid = Guid.NewGuid();

                objRelObservationItemLaboratory.LaboratoryUid = objOO.LaboratoryUid;
                objRelObservationItemLaboratory.ObservationItemUid = observationItemUid;
                // The same split as the list matching in processOBR. For example, "10-20" stores
                // min "10" and max "20", while an empty range stores empty strings for both.
                if (obx_bx7_value != "")
                {
                    if (obx_bx7_value.IndexOf("-") > -1)
                    {
                        objRelObservationItemLaboratory.StringMin = obx_bx7_value.Substring(0, obx_bx7_value.IndexOf("-"));
                        objRelObservationItemLaboratory.StringMax = obx_bx7_value.Substring(obx_bx7_value.IndexOf("-") + 1);
                    }
                    else if (obx_bx7_value.IndexOf("<") > -1)
                    {
                        objRelObservationItemLaboratory.StringMin = "";
                        objRelObservationItemLaboratory.StringMax = obx_bx7_value;
                    }
                    else if (obx_bx7_value.IndexOf(">") > -1)
                    {
                        objRelObservationItemLaboratory.StringMin = obx_bx7_value;
                        objRelObservationItemLaboratory.StringMax = "";
                    }
                    else
                    {
                        objRelObservationItemLaboratory.StringMin = obx_bx7_value;
                        objRelObservationItemLaboratory.StringMax = obx_bx7_value;

                    }
                }
                else
                {
                    objRelObservationItemLaboratory.StringMin = "";
                    objRelObservationItemLaboratory.StringMax = "";
                }

            }

            // Each item is linked to the list only once. The link takes its display order from the
            // OBX set ID of the result that created it.
            RelObservationObservationItem objRelObservationObservationItem = (new RelObservationObservationItemFactory(objectContext)).FindFirst("ObservationItemUid  = {0} And ObservationUid = {1}", observationItemUid, listObservationUid);

            if (objRelObservationObservationItem == null)
            {
                objRelObservationObservationItem = (new RelObservationObservationItemFactory(objectContext)).CreateObject();
                objRelObservationObservationItem.RelObservationObservationItemUid = Guid.NewGuid();

                objRelObservationObservationItem.ObservationItemUid = observationItemUid;
                objRelObservationObservationItem.ObservationUid = listObservationUid;
                objRelObservationObservationItem.DisplayOrder = int.Parse(obx_bx4_value);
            }

        }

        /// <summary>
        /// Makes sure the ordering provider has an inbox message about this order. The method
        /// returns without doing anything when the ordering provider has no UserPRM record. An
        /// existing link to a message with the same header is reused; otherwise a message is found
        /// or created and linked, with its recipient and its MessageHL7 record.
        /// </summary>
        private void insertMessage(ObjectContext objectContext, ObservationOrder objObservationOrder)
        {
            UserPRM userPRM = (new UserPRMFactory(objectContext)).FindFirst("PersonUid = {0}", objObservationOrder.OrderProviderUid);
            if (userPRM == null)
                return;
            IEntityObjectList<RelMessageHL7ObservationOrder> relMessageHL7ObservationOrderList=(new RelMessageHL7ObservationOrderFactory(objectContext)).Find("ObservationOrderUid = {0}", objObservationOrder.ObservationOrderUid);
            RelMessageHL7ObservationOrder relMessageHL7ObservationOrder = null;
            // The header carries the laboratory name and is used both to find existing message
            // links and to find an earlier message for the patient. For example, a lab named "Acme
            // Lab" gives "Result received from Acme Lab. ".
            string header = "Result received from " + objObservationOrder.Laboratory.Name + ". ";
            foreach (RelMessageHL7ObservationOrder relMessageHL7ObservationOrder1 in relMessageHL7ObservationOrderList)
            {
                if (relMessageHL7ObservationOrder1.Message.Message.Header == header)
                {
                    relMessageHL7ObservationOrder = relMessageHL7ObservationOrder1;
                    break;
                }
            }
            if (relMessageHL7ObservationOrder == null)
            {
                Guid newMessageUid = Guid.Empty;
                // Searches by patient, HL7 message type and header, so several orders from the
                // same lab can share one message for the patient.
                Message objMessage = (new MessageFactory(objectContext)).FindFirst("PersonUid = {0} And MessageTypeUid = {1} And Header = {2}", objObservationOrder.PatientUid, MessageHL7.MessageType, header);
                if (objMessage == null)
                {
                    newMessageUid = Guid.NewGuid();
                    objMessage = (new MessageFactory(objectContext)).CreateObject();
                    objMessage.MessageUid = newMessageUid;
                    objMessage.PersonUid = objObservationOrder.PatientUid;
                    objMessage.MessageTypeUid = MessageHL7.MessageType;
                    objMessage.Header = header;
                    // A list entry named "Routine" must exist; its result is used without a null
                    // check.
                    objMessage.MessageUrgencyUid = ((new ListMessageUrgencyFactory(objectContext)).FindFirst("Name = 'Routine'")).MessageUrgencyUid;
                    // The message's creation time is the order's result time, which processOBR has
                    // always set before this call.
                    objMessage.CreatedDateTime = (DateTime)objObservationOrder.ResultDateTime;
                }
                else
                {
                    newMessageUid = objMessage.MessageUid;
                }
                relMessageHL7ObservationOrder = (new RelMessageHL7ObservationOrderFactory(objectContext)).CreateObject();
                relMessageHL7ObservationOrder.RelMessageHL7ObservationOrderUid = Guid.NewGuid();
                relMessageHL7ObservationOrder.MessageUid = newMessageUid;
                relMessageHL7ObservationOrder.ObservationOrderUid = objObservationOrder.ObservationOrderUid;
                relMessageHL7ObservationOrder.LastModifiedDate = DateTime.UtcNow;
                // The recipient row is created only when the ordering provider is not already
                // attached to the message.
                MessageUser messageUser = (new MessageUserFactory(objectContext)).FindFirst("UserUid = {0} And MessageUid = {1}", objObservationOrder.OrderProviderUid, newMessageUid);

                if (messageUser == null)
                {
                    messageUser = (new MessageUserFactory(objectContext)).CreateObject();
                    messageUser.MessageUserUid = Guid.NewGuid();
                    messageUser.UserUid = objObservationOrder.OrderProviderUid;
                    messageUser.MessageUid = newMessageUid;
                    messageUser.LastModifiedDate = DateTime.UtcNow;
                }

                MessageHL7 messageHL7 = (new MessageHL7Factory(objectContext)).FindFirst("MessageUid = {0}", newMessageUid);
                if (messageHL7 == null)
                {
                    messageHL7 = (new MessageHL7Factory(objectContext)).CreateObject();
                    messageHL7.MessageUid = newMessageUid;
                    messageHL7.ObservationOrderUid = objObservationOrder.ObservationOrderUid;
                    // The header is reused here as the review-note text. It quotes objCPTCode, the
                    // CPT code that insertNewOrder last read.
                    header = "Review Result Data Test: " + this.objCPTCode + ". ";
                    // The text is placed inside a fixed RTF document, so any change must keep the
                    // RTF control words and braces balanced.
                    messageHL7.ReviewNotes = "{\\rtf1\\ansi\\ansicpg1252\\deff0{\\fonttbl{\\f0\\fnil\\fcharset0 Microsoft Sans Serif;}}  \\viewkind4\\uc1\\pard\\lang1033\\f0\\fs17 " + header + "\\par  }  ";
                    messageHL7.LastModifiedDate = DateTime.UtcNow;
                }

            }
        }

        /// <summary>
        /// Resolves the patient for the message and returns Guid.Empty with a reason in
        /// errorMessage when no single patient is found. A cleaned external ID is tried first. Last
        /// name, first name and birthdate are tried next, but only when all four demographic
        /// fields, gender included, are present; gender itself is not compared.
        /// </summary>
        private Guid processPID(ObjectContext objectContext, XmlNode pidNode)
        {
            string pid_bx21_external_id = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'patient.ExternalId']", xMapping), pidNode);
            // The external ID is cut at the first "/", then at the first "WC", and then every " I"
            // is removed. For example, "12345 I/99" becomes "12345 I" and then "12345".
            int index = pid_bx21_external_id.IndexOf("/");
            if (index > -1)
            {
                pid_bx21_external_id = pid_bx21_external_id.Substring(0, index);
            }
            index = pid_bx21_external_id.IndexOf("WC");
            if (index > -1)
            {
                pid_bx21_external_id = pid_bx21_external_id.Substring(0, index);
            }
            index = pid_bx21_external_id.IndexOf(" I");
            if (index > -1)
            {
                pid_bx21_external_id = pid_bx21_external_id.Replace(" I", "");
            }
            string pid_bx5_last_name = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.LastName']", xMapping), pidNode);
            string pid_bx5_first_name = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.FirstName']", xMapping), pidNode);
            string pid_bx7_dob = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.Birthdate']", xMapping), pidNode);
            // The birthdate keeps only its first eight characters and gets dashes at positions 4
            // and 7, giving yyyy-MM-dd for Convert.ToDateTime. A value shorter than eight
            // characters is left unchanged.
            if (pid_bx7_dob.Length > 8)
            {
                pid_bx7_dob = pid_bx7_dob.Substring(0, 8).ToString();
                pid_bx7_dob = pid_bx7_dob.Insert(4, "-").Insert(7, "-");
            }
            else if (pid_bx7_dob.Length == 8)
            {
                pid_bx7_dob = pid_bx7_dob.Insert(4, "-").Insert(7, "-");
            }

            string pid_bx8_gender = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.Gender.ANSICode']", xMapping), pidNode);
            patientExternalID = pid_bx21_external_id;

            // With no external ID, the only way to find the patient is the demographic search.
            if (pid_bx21_external_id == "")
            {
                if (pid_bx5_last_name.Trim() != "" && pid_bx5_first_name.Trim() != "" &&
                    pid_bx7_dob.Trim() != "" && pid_bx8_gender.Trim() != "")
                {
                    ListGenderFactory listGenderFactory = new ListGenderFactory(objectContext);
                    ListGender listGender = (new ListGenderFactory(objectContext)).FindUnique("ANSICode = {0}", pid_bx8_gender);
                    IEntityObjectList<ViewFindPatient> viewFindPatients = (new ViewFindPatientFactory(objectContext)).Find("LastName = {0} and FirstName = {1} and Inactive = 0", pid_bx5_last_name, pid_bx5_first_name);

                    // A single active patient with the same first and last name is accepted
                    // without checking the birthdate.
                    if (viewFindPatients.Count == 1)
                        return viewFindPatients[0].PersonUid;
                    else if (viewFindPatients.Count > 1)
                    {
                        // With several name matches, the first one whose birthdate has the same
                        // short-date text as the PID birthdate is chosen.
                        for (int i = 0; i < viewFindPatients.Count; i++)
                        {
                            if (viewFindPatients[i].Birthdate.ToShortDateString() == Convert.ToDateTime(pid_bx7_dob).ToShortDateString())
                                return viewFindPatients[i].PersonUid;
                        }

                        errorMessage = errorMessage + "Could not find person with External ID = " + pid_bx21_external_id + " and LastName = " + pid_bx5_last_name + " and FirstName = " + pid_bx5_first_name + " and dob = " + Convert.ToDateTime(pid_bx7_dob) + " and Gender = " + pid_bx8_gender + ". Please check in 'Desktop->Find Patient' that the patient with ExternalID " + pid_bx21_external_id + " exists";

                        return Guid.Empty;
                    }

                    else
                    {
                        // Convert.ToDateTime is used on the birthdate only when it is non-empty;
                        // the error text otherwise shows the empty value.
                        if (pid_bx7_dob.Trim() != "")
                            errorMessage = errorMessage + "Could not find person with External ID = " + pid_bx21_external_id + " and LastName = " + pid_bx5_last_name + " and FirstName = " + pid_bx5_first_name + " and dob = " + Convert.ToDateTime(pid_bx7_dob) + " and Gender = " + pid_bx8_gender + ". Please check in 'Desktop->Find Patient' that the patient with ExternalID " + pid_bx21_external_id + " exists";
                        else
                            errorMessage = errorMessage + "Could not find person with External ID = " + pid_bx21_external_id + " and LastName = " + pid_bx5_last_name + " and FirstName = " + pid_bx5_first_name + " and dob = " + pid_bx7_dob + " and Gender = " + pid_bx8_gender + ". Please check in 'Desktop->Find Patient' that the patient with ExternalID " + pid_bx21_external_id + " exists";

                        return Guid.Empty;
                    }
                }
                else
                {
                    if (pid_bx7_dob.Trim() != "")
                        errorMessage = errorMessage + "Could not find person with External ID = " + pid_bx21_external_id + " and LastName = " + pid_bx5_last_name + " and FirstName = " + pid_bx5_first_name + " and dob = " + Convert.ToDateTime(pid_bx7_dob) + " and Gender = " + pid_bx8_gender + ". Please check in 'Desktop->Find Patient' that the patient with ExternalID " + pid_bx21_external_id + " exists";
                    else
                        errorMessage = errorMessage + "Could not find person with External ID = " + pid_bx21_external_id + " and LastName = " + pid_bx5_last_name + " and FirstName = " + pid_bx5_first_name + " and dob = " + pid_bx7_dob + " and Gender = " + pid_bx8_gender + ". Please check in 'Desktop->Find Patient' that the patient with ExternalID " + pid_bx21_external_id + " exists";

                    return Guid.Empty;
                }
            }
            // The external ID must identify exactly one active patient; zero or several matches
            // fall through to the demographic search below.
            IEntityObjectList<ViewFindPatient> viewFindPatients1 = (new ViewFindPatientFactory(objectContext)).Find("ExternalID = {0} and Inactive = 0", pid_bx21_external_id);
            if (viewFindPatients1.Count == 1)
                return viewFindPatients1[0].PersonUid;

            if (pid_bx5_last_name.Trim() != "" && pid_bx5_first_name.Trim() != ""
                && pid_bx7_dob.Trim() != "" && pid_bx8_gender.Trim() != "")
            {
                ListGenderFactory listGenderFactory = new ListGenderFactory(objectContext);
                ListGender listGender = (new ListGenderFactory(objectContext)).FindUnique("ANSICode = {0}", pid_bx8_gender);
                viewFindPatients1 = (new ViewFindPatientFactory(objectContext)).Find("LastName = {0} and FirstName = {1} and Inactive = 0", pid_bx5_last_name, pid_bx5_first_name);
                if (viewFindPatients1.Count == 1)
                    return viewFindPatients1[0].PersonUid;
                else if (viewFindPatients1.Count > 1)
                {
                    for (int i = 0; i < viewFindPatients1.Count; i++)
                    {
                        if (viewFindPatients1[i].Birthdate.ToShortDateString() == Convert.ToDateTime(pid_bx7_dob).ToShortDateString())
                            return viewFindPatients1[i].PersonUid;
                    }

                    errorMessage = errorMessage + "Could not find person with External ID = " + pid_bx21_external_id + " and LastName = " + pid_bx5_last_name + " and FirstName = " + pid_bx5_first_name + " and dob = " + Convert.ToDateTime(pid_bx7_dob) + " and Gender = " + pid_bx8_gender + ". Please check in 'Desktop->Find Patient' that the patient with ExternalID " + pid_bx21_external_id + " exists";

                    return Guid.Empty;
                }

                else
                {
                    if (pid_bx7_dob.Trim() != "")
                        errorMessage = errorMessage + "Could not find person with External ID = " + pid_bx21_external_id + " and LastName = " + pid_bx5_last_name + " and FirstName = " + pid_bx5_first_name + " and dob = " + Convert.ToDateTime(pid_bx7_dob) + " and Gender = " + pid_bx8_gender + ". Please check in 'Desktop->Find Patient' that the patient with ExternalID " + pid_bx21_external_id + " exists";
                    else
                        errorMessage = errorMessage + "Could not find person with External ID = " + pid_bx21_external_id + " and LastName = " + pid_bx5_last_name + " and FirstName = " + pid_bx5_first_name + " and dob = " + pid_bx7_dob + " and Gender = " + pid_bx8_gender + ". Please check in 'Desktop->Find Patient' that the patient with ExternalID " + pid_bx21_external_id + " exists";

                    return Guid.Empty;
                }
            }
            else
            {
                if (pid_bx7_dob.Trim() != "")
                    errorMessage = errorMessage + "Could not find person with External ID = " + pid_bx21_external_id + " and LastName = " + pid_bx5_last_name + " and FirstName = " + pid_bx5_first_name + " and dob = " + Convert.ToDateTime(pid_bx7_dob) + " and Gender = " + pid_bx8_gender + ". Please check in 'Desktop->Find Patient' that the patient with ExternalID " + pid_bx21_external_id + " exists";
                else
                    errorMessage = errorMessage + "Could not find person with External ID = " + pid_bx21_external_id + " and LastName = " + pid_bx5_last_name + " and FirstName = " + pid_bx5_first_name + " and dob = " + pid_bx7_dob + " and Gender = " + pid_bx8_gender + ". Please check in 'Desktop->Find Patient' that the patient with ExternalID " + pid_bx21_external_id + " exists";

                return Guid.Empty;
            }
        }

        /// <summary>
        /// Finds the observation order for an OBR by its tracking number, patient and laboratory.
        /// Depending on getUnsoliciated, it either creates a new order through insertNewOrder or
        /// records an error. A Guid.Empty result always comes with a reason added to errorMessage.
        /// </summary>
        private Guid getObservationOrderUid(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {
            string isUnsoliciated = getUnsoliciated();
            string trackingNumber = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.TrackingNum']", xMapping), obrNode);

            // An OBR without a tracking number cannot match a stored order, so it is handled only
            // as an unsolicited result.
            if (trackingNumber == "")
            {
                ListLaboratory lab = (new ListLaboratoryFactory(objectContext)).FindUnique("LaboratoryUid = {0}", labUid);
                if (isUnsoliciated.ToLower() == "true")
                {
                    return insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder);
                }
                else
                {
                    errorMessage = errorMessage + "Could not find Tracking Number in the message From the Laboratory." + labName + "For Patient ExternalID: " + patientExternalID;
                    return Guid.Empty;
                }
            }


            IEntityObjectList<ObservationOrder> observationOrders = (new ObservationOrderFactory(objectContext)).Find("TrackingNum = {0} And PatientUid = {1} And LaboratoryUid = {2}", trackingNumber, personUid, labUid);
            if (observationOrders.Count == 1)
                return observationOrders[0].ObservationOrderUid;
            else if (observationOrders.Count > 1)
            {
                string obrBx4_id = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.ExternalID']", xMapping), obrNode);
                foreach (ObservationOrder observationOrder in observationOrders)
                {
                    if (observationOrder.VisitProcedure != null)
                    {
                        if (observationOrder.VisitProcedure.Procedure.Code == obrBx4_id || observationOrder.VisitProcedure.Procedure.ExternalID == obrBx4_id)
                        {
                            return observationOrder.ObservationOrderUid;
                        }
                    }
                }
            }

            // Reached when no order was found, or when several were found but none matched the
            // procedure.
            ListLaboratory laboratory = (new ListLaboratoryFactory(objectContext)).FindUnique("LaboratoryUid = {0}", labUid);

            if (isUnsoliciated.ToLower() == "true")
            {
                return insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder);
            }
            else
            {
                errorMessage = errorMessage + "Could not find Observation for Laboraotory : " + labName + ", Tracking number " + trackingNumber + ", Patient ExternalID :" + patientExternalID + ".";
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Returns "true" whenever the loaded mapping's root element is named ORU, and ""
        /// otherwise. The callers compare the result with "true" ignoring case.
        /// </summary>
        public string getUnsoliciated()
        {
            XmlElement node = (XmlElement)xMapping.SelectSingleNode("ORU");
            if (node != null)
            {
                return "true";
            }
            return "";
        }
        /// <summary>
        /// Turns an HL7 timestamp into a DateTime. The first eight characters are taken as yyyyMMdd
        /// and two more pairs as hours and minutes, and anything after position 12 is appended as
        /// seconds. For example, "yyyyMMddHHmmss" becomes "yyyy-MM-dd HH:mm:ss", and an
        /// eight-character value becomes "yyyy-MM-dd". Input shorter than eight characters, or
        /// longer than eight but shorter than twelve, makes Substring throw.
        /// </summary>
        private DateTime convertToDateTime(string dateToConvert)
        {
            string newDate = dateToConvert.Substring(0, 8).ToString();
            string newTime = "";
            if (dateToConvert.Length > 8)
            {
                newTime = dateToConvert.Substring(8, 2) + ":" + dateToConvert.Substring(10, 2); 

                
                if (dateToConvert.Length > 12)
                {
                    newTime = newTime + ":" + dateToConvert.Substring(12);
                }
                newDate = newDate.Insert(4, "-").Insert(7, "-");
                dateToConvert = newDate + " " + newTime;
            }
            else
            {
                dateToConvert = dateToConvert.Insert(4, "-").Insert(7, "-");

            }

            // Convert.ToDateTime parses with the current culture, so the dashed yyyy-MM-dd form
            // keeps the parse from depending on the day and month order.
            return Convert.ToDateTime(dateToConvert);
        }

        /// <summary>
        /// Maps the sending partner to a laboratory through the partner's ExternalId. The partner
        /// record is used without a null check, and labName is set whether or not a lab is found.
        /// </summary>
        private Guid getLabUid(ObjectContext objectContext, Guid partnerUid)
        {
              HL7Partner partner = new HL7PartnerFactory(objectContext).FindFirst("HL7PartnerUid = {0}", partnerUid);
                ListLaboratory lab = new ListLaboratoryFactory(objectContext).FindFirst("ExternalID = {0}", partner.ExternalId);
                labName = partner.Name;
                if (lab != null)
                    return lab.LaboratoryUid;
                else
                    return Guid.Empty;
            
        }

        /// <summary>
        /// Creates or reuses the visit, visit procedure and observation order for an unsolicited
        /// result. It sets objCPTCode, strCPTDesc and visitDate as it goes. It returns Guid.Empty,
        /// with a reason added to errorMessage in the CPT cases, when the CPT code is missing or
        /// unknown, or when findProvider finds no provider.
        /// </summary>
        private Guid insertNewOrder(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {

            objCPTCode = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.ExternalID']", xMapping), obrNode);
            objCPTCode = objCPTCode.Trim();
            if (objCPTCode == "")
            {
                errorMessage += "CPT Code not found in the Result, so could not create new order. ";
                return Guid.Empty;
            }
            // The code is cut at the first dot before the procedure lookup, for example "12345.01"
            // becomes "12345".
            int index = objCPTCode.IndexOf(".");
            if (index > -1)
                objCPTCode = objCPTCode.Substring(0, index);
            ListProcedure listProcedure = (new ListProcedureFactory(objectContext)).FindFirst("Code = {0}", objCPTCode);
            if (listProcedure == null)
            {
                errorMessage = errorMessage + " Invalid CPT Code '" + objCPTCode + "' found in the Result, so could not create new order. Please check in 'Desktop->Tools->List Editor->Clinical->Procedure Code' that the CPT code '" + objCPTCode + "' exists. ";
                return Guid.Empty;
            }
            strCPTDesc = listProcedure.ShortDescription;
            Guid providerUid = findProvider(objectContext, obrNode);
            if (providerUid == Guid.Empty)
            {
                return Guid.Empty;
            }

            string obrBx7_extractDate = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ExtractDate']", xMapping), obrNode);
            Visit visit = null;
            // With an extract date, a visit must match that exact date, patient and provider.
            // Without one, the first visit of that patient with that provider is reused, whatever
            // its date.
            if (obrBx7_extractDate != "")
            {
                visitDate = convertToDateTime(obrBx7_extractDate);
                visit = (new VisitFactory(objectContext)).FindFirst("VisitDate = {0} AND PatientUid = {1} AND ProviderUid = {2}", visitDate, personUid, providerUid);
            }
            else
            {
                visitDate = DateTime.Now;
                visit = (new VisitFactory(objectContext)).FindFirst("PatientUid = {0} AND ProviderUid = {1}", personUid, providerUid);
            }

            Guid visitUid;
            // A new visit is a completed Lab-type visit that needs no superbill, dated visitDate.
            if (visit == null)
            {
                visit = (new VisitFactory(objectContext)).CreateObject();
                visitUid = Guid.NewGuid();
                visit.VisitUid = visitUid;
                visit.ProviderUid = providerUid;
                visit.PatientUid = personUid;
                visit.SuperbillRequired = false;
                visit.VisitDate = (NeoDate)visitDate;
                visit.IsCompleted = true;
                visit.VisitTypeUid = SystemGuid.VisitType_Lab;
            }
            else
            {
                visitUid = visit.VisitUid;
            }
            // Only a procedure that has not yet been performed is reused; otherwise a new one is
            // created with a single unit.
            VisitProcedure visitProcedure = (new VisitProcedureFactory(objectContext)).FindFirst("IsPerformed = 0 And VisitUid = {0} And ProcedureUid = {1}", visitUid, listProcedure.ProcedureUid);
            Guid vpuid;
            if (visitProcedure == null)
            {
                visitProcedure = (new VisitProcedureFactory(objectContext)).CreateObject();
                vpuid = Guid.NewGuid();
                visitProcedure.IsPerformed = false;
                visitProcedure.VisitProcedureUid = vpuid;
                visitProcedure.VisitUid = visitUid;
                visitProcedure.Unit = 1;
                visitProcedure.DisplayOrder = objDisplayOrder;
                visitProcedure.SetProcedure(listProcedure);
                visitProcedure.Name = "(" + listProcedure.Code + ") " + listProcedure.ShortDescription;
            }
            else
            {
                vpuid = visitProcedure.VisitProcedureUid;
            }

            string obBx2_trackingNumber = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.TrackingNum']", xMapping), obrNode);

            // An order is reused when patient, visit, visit procedure and laboratory all match, so
            // repeated unsolicited results for the same procedure update one order.
            ObservationOrder observationOrder = (new ObservationOrderFactory(objectContext)).FindFirst("PatientUid = {0} AND VisitUid = {1} AND VisitProcedureUid = {2} And LaboratoryUid = {3}", personUid, visitUid, vpuid, labUid);
            if (observationOrder == null)
            {
                observationOrder = (new ObservationOrderFactory(objectContext)).CreateObject();
                Guid observationOrderUid = Guid.NewGuid();
                observationOrder.ObservationOrderUid = observationOrderUid;
                observationOrder.PatientUid = personUid;
                observationOrder.VisitUid = visitUid;
                observationOrder.VisitProcedureUid = vpuid;
                observationOrder.LaboratoryUid = labUid;
                // A new order starts with ResultStatusID 2. processOBR changes it to 7 only for a
                // final result status.
                observationOrder.ResultStatusID = 2;
                observationOrder.OrderProviderUid = providerUid;
                // OrderDateTime is set from visitDate, which is either the extract date or the
                // current time.
                observationOrder.OrderDateTime = (PrmDateTime) this.visitDate;

                return observationOrderUid;
            }
            else
            {
                return observationOrder.ObservationOrderUid;
            }
        }

        /// <summary>
        /// Returns the PersonUid of the provider whose ExternalID matches the OBR's ordering
        /// provider. When that field is empty or unmatched, it falls back to the provider whose
        /// ExternalID is "99999", and it returns Guid.Empty when that provider is missing too.
        /// </summary>
        private Guid findProvider(ObjectContext objectContext, XmlNode obrNode)
        {
            string obrBx16_orderingProvider = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.ExternalID']", xMapping), obrNode);
            if (obrBx16_orderingProvider != "")
            {
                Provider orderprovider = (new ProviderFactory(objectContext)).FindFirst("ExternalID = {0}", obrBx16_orderingProvider);
                if (orderprovider != null)
                    return orderprovider.PersonUid;
                else
                {
                    obrBx16_orderingProvider = "99999";
                    orderprovider = (new ProviderFactory(objectContext)).FindFirst("ExternalID = {0}", obrBx16_orderingProvider);
                    if (orderprovider != null)
                        return orderprovider.PersonUid;
                    else
                        return Guid.Empty;
                }
            }
            else
            {
                obrBx16_orderingProvider = "99999";
                Provider orderprovider = (new ProviderFactory(objectContext)).FindFirst("ExternalID = {0}", obrBx16_orderingProvider);
                if (orderprovider != null)
                    return orderprovider.PersonUid;
                else
                    return Guid.Empty;
            }
        }
    }
}
