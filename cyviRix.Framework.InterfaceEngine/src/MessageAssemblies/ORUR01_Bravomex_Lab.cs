/*
 * Consumes an inbound HL7 ORU lab-result message that has already been turned into XML, and
 * records its results against a matched patient. ConsumeMessage first resolves the laboratory from
 * the sending partner and loads the field-mapping XML and the message. It then matches the patient
 * from the PID segment through processPID and hands each OBR segment to processOBR with an
 * increasing display order. processOBR finds an observation order through getObservationOrderUid,
 * or creates one through insertNewOrder and findProvider, fills its dates and notes, and picks or
 * creates an observation template. It then calls processOBX for each OBX to upsert items, values
 * and lab reference ranges, and insertMessage links a review message to the ordering provider.
 * These calls share state in instance fields (mapping, lab uid, error flag and text, names, CPT
 * description, PV1 node, accession number), and changeStatus stores the final status, writes an
 * error row when needed and resets the error fields.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Web;
using System.Collections.Generic;
using Neo.Core;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.InterfaceEngine;
using Neo.Framework;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// MessageAssembly class for Laboratories .
    /// </summary>
    public class ORUR01_Bravomex_Lab : ADTBase, IInterfaceProcessor
    {
        #region Private Members

        /// <summary>
        /// Replaced with a fresh document for each message in ConsumeMessage. Every
        /// GetHL7SecondAttributeValue lookup in this class reads its field path from it, and
        /// getUnsoliciated tests its root, so it must be loaded before any process method runs.
        /// </summary>
        private XmlDocument xMapping = new XmlDocument();     //Variable to store XMLMapping references
        private XmlDocument xMessage = new XmlDocument();     //Variable to store XML Messages
        /// <summary>
        /// Set by getLabUid at the start of ConsumeMessage. Guid.Empty stops the message there;
        /// otherwise it filters order, procedure and lab-range lookups and becomes the
        /// LaboratoryUid of new orders.
        /// </summary>
        private Guid labUid = new Guid();     //Variable to store the laboratoryid sent in the message
        /// <summary>
        /// Set to true by processOBR only when no observation order can be found for an OBR.
        /// ConsumeMessage reads it before each OBR and after the loop, and both processOBR, after a
        /// found order, and changeStatus reset it to false.
        /// </summary>
        private bool errorFlag = false;       //a global variable to track if the error occured.
        /// <summary>
        /// Built up with += by the lookup helpers, except that processPID replaces it through
        /// FindPatient's out parameter. changeStatus copies it into the error row and then sets it
        /// to an empty string.
        /// </summary>
        private string errorMessage;    //a global variable to track the error message
        /// <summary>
        /// Filled from the HL7 partner name in getLabUid and used only inside error text.
        /// </summary>
        private string labName;    //global variable to track the laboratory name.
        /// <summary>
        /// Read from PID by processPID, which rejects values shorter than 8 characters;
        /// getObservationOrderUid converts it for its error text.
        /// </summary>
        private string sBirthDate;      //global variable used to store retrived dateofbirth from hl7 string
        /// <summary>
        /// Trimmed PID last name, kept so later error messages in getObservationOrderUid can name
        /// the patient.
        /// </summary>
        private string sLastName;       //global variable used to store retrived last name from hl7 string
        /// <summary>
        /// Trimmed PID first name, kept for the same error text as the last name.
        /// </summary>
        private string sFirstName;      //global variable used to store retrived first name from hl7 string
        /// <summary>
        /// Assigned only after FindPatient returns a patient; processPID works with a local of the
        /// same name until then.
        /// </summary>
        private string patientExternalID; //Global variable used to track the patient external id, as a pcp could be sent in the msh segment
        /// <summary>
        /// Set and trimmed in insertNewOrder from the OBR procedure external id. insertMessage
        /// writes it into the review-note header, so that header holds the value from the most
        /// recent insertNewOrder call on this instance, which can be another OBR's code or null.
        /// </summary>
        private string objCPTCode;    //Global variable to track the CPT code, as it is used in creation of new order
        /// <summary>
        /// Reset to null at the start of each processOBR. Set by getObservationOrderUid when
        /// several orders share a tracking number, by insertNewOrder, or from the order's visit
        /// procedure. It is used to match and name observation templates.
        /// </summary>
        private string strCPTDesc;    //Global variable to track the CPT description.
        /// <summary>
        /// Computed in insertNewOrder from the PV1 date, or from the OBR extract date when the PV1
        /// date is empty. It is the centre of the six-month visit search and the date of a new
        /// visit.
        /// </summary>
        private DateTime visitDate; //Global variable to track the Visit start date in the message.
        /// <summary>
        /// Computed in insertNewOrder from the OBR extract date, or from the visit date when the
        /// extract date is empty. It becomes OrderDateTime of a newly created order.
        /// </summary>
        private DateTime OrderStartDate;   //Global variable to track the Order start date in the message.
        /// <summary>
        /// Holds the first PV1 in the message, or null when there is none. insertNewOrder uses it
        /// as a second source for the provider, the visit date and the service site.
        /// </summary>
        private XmlNode pv1Node;        //Global variable to track the PV1 node, as the PV1 and OBR are sharing functionality
        /// <summary>
        /// Overwritten by processOBR and insertNewOrder, each time truncated to 25 characters.
        /// insertNewOrder's visit search compares Final or Amended orders with this value.
        /// </summary>
        private string labaccessionnumber;

        #endregion

        #region Public Properties

        /// <summary>
        /// Property to tell the interface engine that the message assembly will be handling
        /// everything. If this is false then the interface engine will handle exceptions etc..
        /// </summary>
        public bool HandleErrors
        {
            get
            {
                // Constant true, so the outcome of each message, including the early exits in
                // ConsumeMessage, is recorded by changeStatus here.
                return true;
            }
        }


        #endregion Public Properties


        #region Public Methods

        /// <summary>
        /// This function is present for future use. Not used. ( Mandatory function)
        /// </summary>
        /// <param name="parentObjectContext"></param>
        /// <param name="messageXmlDefinition"></param>
        /// <param name="objectUid"></param>
        /// <param name="objectType"></param>
        /// <param name="actionType"></param>
        /// <param name="messageContextXML"></param>
        /// <param name="hL7ActionTypeObjectUid"></param>
        /// <returns></returns>
        public override string GenerateMessage(Neo.Core.ObjectContext parentObjectContext, MessageXmlDefinition messageXmlDefinition, Guid objectUid, string objectType, string actionType, string messageContextXML, Guid hL7ActionTypeObjectUid)
        {
            // Returns an empty string whatever the arguments are; this class only consumes
            // messages.
            return "";
        }

        /// <summary>
        /// Consumes  messages from external labs and updates Observations
        /// </summary>
        /// <param name="objectContext">Objectcontext to SaveChanges</param>
        /// <param name="messageXmlDefintion">HL7MessagedDefinition To Fetch Mappings in XML</param>
        /// <param name="message">MessagesToConsume Containing the XML Message and other HL7 Message Information</param>
        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {
            // Starts at 1 and goes up by one per OBR handed to processOBR; insertNewOrder uses it
            // as the display order of a new visit procedure. For three OBR segments it passes 1, 2
            // and 3.
            int objDisplayOrder = 1;
            // A fresh mapping document, so lookups for this message never read the previous
            // message's definition.
            xMapping = new System.Xml.XmlDocument();
            // The parsed message lives in this local document; after parsing, only its PV1 node is
            // kept in a field for later use.
            System.Xml.XmlDocument xMessage = new System.Xml.XmlDocument();
            //Get the labuid from database based on the senderid from the MSH when is sent from the lab.
            labUid = getLabUid(objectContext, message.HL7Message.HL7PartnerMessage.HL7PartnerUid);

            // Without a laboratory the message is marked Error and not processed further.
            if (labUid == Guid.Empty)
            {
                // The message uid is appended straight after the period. changeStatus stores this
                // text with status Error, and the method returns before any XML is read.
                errorMessage = "6 - Cannot Find Laboratory " + labName + " for the Message." + message.HL7MessageUid.ToString();
                changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error); // Lab Module Error
                return;
            }

            // Only an exactly empty string counts as blank. Before parsing, the mapping table is
            // stripped of carriage returns, line feeds, tabs and backslashes so it loads as one
            // compact XML string.
            if (message.XmlMessage != "")
            {
                //Loads the mappings from XML
                xMapping.LoadXml(messageXmlDefintion.FieldMappingTable.Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace(@"\", ""));
                //Loads the xml messages from the database
                xMessage.LoadXml(message.XmlMessage);
                // Stays Guid.Empty when processPID cannot validate or match the patient, and that
                // value blocks all OBR processing.
                Guid personUid;

                // The // lookups take the first PID and the first PV1 anywhere in the message; any
                // later PID or PV1 segment is not read.
                XmlNode pidNode = xMessage.SelectSingleNode("//PID");
                // May be null; insertNewOrder checks it before each use and then falls back to OBR
                // values.
                pv1Node = xMessage.SelectSingleNode("//PV1");

                // processPID returns Guid.Empty after adding a reason to errorMessage, or returns
                // the matched patient's PersonUid.
                personUid = processPID(objectContext, pidNode, message);
                //If the person is not found, then donot search for OBR.
                if (personUid != Guid.Empty)
                {
                    // Selects every OBR in document order at any depth, so each order group in the
                    // message is processed in the order it was sent.
                    XmlNodeList nodeList = xMessage.SelectNodes(".//OBR");

                    foreach (XmlNode node in nodeList)
                    {
                        // The flag is checked before each OBR, so a failed OBR stops the loop at
                        // the next iteration and the message is marked Error. A failure in the
                        // last OBR is caught by the check after the loop.
                        if (errorFlag == true)
                        {
                            changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error); // Lab Module Error
                            return;
                        }
                        // processOBR saves the context itself when its OBR succeeds, so OBRs
                        // processed before a failing one stay saved even though the message ends
                        // with status Error.
                        processOBR(objectContext, personUid, node, objDisplayOrder);
                        objDisplayOrder = objDisplayOrder + 1;
                    }

                    // Reached after every OBR was handled, or when there were none; with no OBR
                    // segments the message is marked Success.
                    if (errorFlag == false)
                    {
                        changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Success); // Lab Module Success
                    }
                    else
                    {
                        changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error); // Lab Module Error
                    }
                }
                else
                {
                    //error occured while the patient processing, then donot look for the OBR in the message, as patient uid is required to process OBR
                    changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error); // Lab Module Error
                }

            }
            else
            {
                // Uses += so any text gathered earlier is kept ahead of error 7 in the stored row.
                errorMessage += "7 - XML Message is Blank. ";
                changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error); // Lab Module Error
            }

        }

        /// <summary>
        /// Used Primarily for Changing the status and Error records if any.
        /// </summary>
        /// <param name="objectContext">ObjectContext to SaveChanges</param>
        /// <param name="hl7MessageUid">Guid of HL7 Message</param>
        /// <param name="status">HL7MessageStatus</param>
        private void changeStatus(ObjectContext objectContext, Guid hl7MessageUid, HL7MessageStatus status)
        {
            // Looks up the stored message by uid. If none is found, the status is not set, but the
            // error rows below are still rewritten and the context is saved.
            cyviRix.Prm.BusinessObject.HL7Message cyviRixMessage = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid = {0}", hl7MessageUid) as cyviRix.Prm.BusinessObject.HL7Message;
            if (cyviRixMessage != null)
            {
                cyviRixMessage.Status = status;
            }

            // The error rows already recorded for this message are cleared before any new row is
            // made, so the row written below reflects this run and not an earlier attempt.
            IEntityObjectList<HL7MessageError> messageErrorList = new HL7MessageErrorFactory(objectContext).Find("HL7MessageUid = {0}", hl7MessageUid);
            if (messageErrorList != null)
            {
                messageErrorList.Clear(true);
            }
            // Only an Error status produces an error row; a Success leaves the message with its
            // old rows cleared and none added.
            if (status == HL7MessageStatus.Error)
            {
                // The new row pairs the fixed ORU prefix with the collected errorMessage, uses
                // code 121, and stores the Error status as an int.
                HL7MessageError hl7Message = new HL7MessageErrorFactory(objectContext).CreateObject() as HL7MessageError;
                hl7Message.HL7MessageUid = hl7MessageUid;
                hl7Message.Error = "Error while processing MessageType :'ORU' => " + errorMessage;
                hl7Message.ErrorCode = 121; //Error code to be refereed from HL7 Error table
                hl7Message.ErrorStatus = (int)HL7MessageStatus.Error;
                hl7Message.LastModifiedDate = DateTime.Now;
            }

            // One save commits the status and the error rows. errorMessage and errorFlag are then
            // reset so the next message on this instance starts with no carried-over error.
            objectContext.SaveChanges(true);
            errorMessage = "";
            errorFlag = false;
        }

        /// <summary>
        /// Used to create observation orders with found patientuid
        /// </summary>
        /// <param name="objectContext">ObjectContext to access database</param>
        /// <param name="personUid">PersonUid(patientUid)</param>
        /// <param name="obrNode">XMLNode which required further processing</param>
        private void processOBR(Neo.Core.ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {
            // Cleared for each OBR so a description from the previous OBR is not used to match or
            // name this OBR's template; getObservationOrderUid may set it again.
            strCPTDesc = null;
            // Returns Guid.Empty, with error text appended, when neither an existing order nor a
            // newly created one is available.
            Guid observationOrderUid = getObservationOrderUid(objectContext, personUid, obrNode, objDisplayOrder);

            if (observationOrderUid != Guid.Empty)
            {
                // Reloads the order by uid in this context so the OBR fields below can be written
                // onto it.
                cyviRix.Prm.BusinessObject.ObservationOrder objOO = new ObservationOrderFactory(objectContext).FindUnique("ObservationOrderUid = {0}", observationOrderUid) as cyviRix.Prm.BusinessObject.ObservationOrder;

                // The accession number is cut to its first 25 characters. An empty mapped value
                // leaves the stored number unchanged.
                string scyvirixAccessionNum = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.CyvirixAccessionNumber']", xMapping), obrNode);
                if (scyvirixAccessionNum != "")
                {
                    if (scyvirixAccessionNum.Length > 25)
                    {
                        scyvirixAccessionNum = scyvirixAccessionNum.Substring(0, 25);
                    }
                    objOO.CyvirixAccessionNumber = scyvirixAccessionNum;
                }

                // Stored in the shared field as well as on the order, cut to 25 characters like
                // the number above.
                labaccessionnumber = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.LabAccessionNumber']", xMapping), obrNode);
                if (labaccessionnumber != "")
                {
                    if (labaccessionnumber.Length > 25)
                    {
                        labaccessionnumber = labaccessionnumber.Substring(0, 25);
                    }

                    objOO.LabAccessionNumber = labaccessionnumber;
                }

                // When the extract date is empty, the order keeps its current ExtractDateTime.
                string strExtractDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ExtractDate']", xMapping), obrNode);
                if (strExtractDate != "")
                {

                    // convertToDateTime throws for a value shorter than 8 characters, and nothing
                    // in this call chain catches it.
                    objOO.ExtractDateTime = convertToDateTime(strExtractDate);

                }

                // The OBR order date replaces an order date only when one is already set. An order
                // with no date keeps none, while orders from insertNewOrder carry OrderStartDate
                // and so pass this test.
                if (objOO.OrderDateTime.HasValue)
                {
                    string strOrderDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderDate']", xMapping), obrNode);
                    if (strOrderDate != "")
                    {
                        objOO.OrderDateTime = convertToDateTime(strOrderDate);
                    }
                }

                // With no mapped receive date, the order is stamped with the local time of
                // processing.
                string strReceiveDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ReceiveDate']", xMapping), obrNode);
                if (strReceiveDate != "")
                {
                    objOO.ReceiveDateTime = convertToDateTime(strReceiveDate);
                }
                else
                {
                    // DateTime.Now is local time, unlike the UTC stamps written in insertMessage.
                    objOO.ReceiveDateTime = DateTime.Now;
                }

                // Only the mapping path is read first. When the mapping has no ResultDate entry,
                // or the message field is empty, the result date copies the receive date chosen
                // above.
                string strResultDate = GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultDate']", xMapping);
                //   Result and receive date are same
                if (strResultDate == "")
                {
                    objOO.ResultDateTime = objOO.ReceiveDateTime;
                }
                else
                {
                    strResultDate = CommonBase.GetHL7FieldValue(strResultDate, obrNode);
                    if (strResultDate != "")
                    {
                        objOO.ResultDateTime = convertToDateTime(strResultDate);

                    }
                    else
                    {
                        objOO.ResultDateTime = objOO.ReceiveDateTime;
                    }
                }
                // The label is always prefixed, so an empty technician field is stored as just the
                // label text.
                string strTechnician = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Technician']", xMapping), obrNode);
                objOO.Technician = "Technician : " + strTechnician;

                string strResultStatus = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultStatusCode']", xMapping), obrNode);
                if (strResultStatus != "")
                {

                    objOO.ResultStatusCode = strResultStatus;

                }

                // Only the exact value R gives urgency 2, and any other non-blank value gives 1; a
                // blank or all-space field leaves the existing urgency.
                string strUrgentTypIe = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.UrgentTypeID']", xMapping), obrNode);
                if (strUrgentTypIe.Trim() != "")
                {
                    if (strUrgentTypIe == "R")
                        objOO.UrgentTypeID = (short)2;
                    else
                        objOO.UrgentTypeID = (short)1;
                }




                // .//NTE also finds notes nested under this OBR's OBX children, so the loop keeps
                // only nodes whose parent is the OBR.
                XmlNodeList nodeListOBR = obrNode.SelectNodes(".//NTE");

                //for getting the NTE value
                string observationOrderNTEvalue = "";
                foreach (XmlNode node in nodeListOBR)
                {
                    // NTE nodes under OBX are left to processOBX, which reads them with the
                    // OBX-NTE mapping.
                    if (node.ParentNode.Name == "OBR")
                    {
                        string strObserOrNotes = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Notes']", xMapping), node);
                        if (strObserOrNotes != "")
                        {
                            strObserOrNotes = strObserOrNotes + System.Environment.NewLine;
                        }
                        // A non-empty note gets a newline, and two spaces follow every note, empty
                        // or not. For notes "A" and an empty one, the result is "A", a newline,
                        // then four spaces.
                        observationOrderNTEvalue = observationOrderNTEvalue + strObserOrNotes;
                        observationOrderNTEvalue = observationOrderNTEvalue + "  ";
                    }
                }
                // Replaces any earlier notes; with no direct NTE children the order's notes become
                // an empty string.
                objOO.Notes = observationOrderNTEvalue;


                //below code will get the CPT short description and is stored in global variable strCPTDesc

                if (strCPTDesc == null && objOO.VisitProcedure != null)
                {
                    // Used when getObservationOrderUid did not set a description, for example when
                    // exactly one order matched the tracking number.
                    strCPTDesc = objOO.VisitProcedure.Procedure.ShortDescription;
                }

                // Without OBX segments the template, values, attachment type and provider message
                // are all skipped, and only the order fields above change before saving.
                XmlNodeList nodeListOBX = obrNode.SelectNodes(".//OBX");
                if (nodeListOBX.Count > 0)
                {

                    cyviRix.Prm.BusinessObject.ListObservation objListObservation = null;
                    Guid listObservationUid;
                    // An order without an observation yet is matched against existing templates;
                    // an order that already has one reuses it directly.
                    if (objOO.ObservationUid == Guid.Empty)
                    {
                        // Only active Result-type templates are candidates, in the order the
                        // factory returns them.
                        IEntityObjectList<ListObservation> objListObservationlist = new ListObservationFactory(objectContext).Find("ObservationTypeID = 2 and Inactive=0"); //1 for Profile , 2 for result
                        foreach (ListObservation obj in objListObservationlist)
                        {
                            //if Name exists and Number of observations item's is same
                            //Then it means we found the observation
                            if (strCPTDesc != null && obj.Name.IndexOf(strCPTDesc) >= 0 && obj.RelObservationObservationItemObservation.Count == nodeListOBX.Count)
                            {

                                // A template is accepted when its name contains the CPT
                                // description, its item count equals the number of OBX segments,
                                // and each OBX matches one of its items. With a null description
                                // no template can match, so a new one is created.
                                bool IsObservationFound = true;
                                for (int i = 0; i < nodeListOBX.Count; i++)
                                {
                                    bool obxFound = false;

                                    // The OBX external id is the key compared with each template
                                    // item's ExternalID.
                                    string strOBXExternalID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.ExternalID']", xMapping), nodeListOBX[i]);
                                    string strOBxSubID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'SubExternalID']", xMapping), nodeListOBX[i]);

                                    // The OBX reference range is parsed so it can be compared with
                                    // the ranges this laboratory stored for the item.
                                    string value = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ReferenceRange']", xMapping), nodeListOBX[i]);
                                    string stringMin = "";
                                    string stringMax = "";

                                    if (value != "")
                                    {
                                        // The first hyphen splits the range: "3.5-5.0" gives min
                                        // "3.5" and max "5.0". A "<" puts the whole text in max
                                        // with an empty min, a ">" puts it in min with an empty
                                        // max, and any other text fills both.
                                        if (value.IndexOf("-") > -1)
                                        {
                                            stringMin = value.Substring(0, value.IndexOf("-"));
                                            stringMax = value.Substring(value.IndexOf("-") + 1);
                                        }
                                        else if (value.IndexOf("<") > -1)
                                        {
                                            stringMin = "";
                                            stringMax = value;
                                        }
                                        else if (value.IndexOf(">") > -1)
                                        {
                                            stringMin = value;
                                            stringMax = "";
                                        }
                                        else
                                        {
                                            stringMin = value;
                                            stringMax = value;
                                        }
                                    }
                                    if (stringMin != null)
                                        stringMin = stringMin.Trim();

                                    if (stringMax != null)
                                        stringMax = stringMax.Trim();

                                    // Tries each template item against the current OBX. Because
                                    // the item count was checked to equal the OBX count, index j
                                    // stays within the template's item list.
                                    for (int j = 0; j < nodeListOBX.Count; j++)
                                    {

                                        // External id of the j-th item linked to the candidate
                                        // template.
                                        string jobserItemExtID = obj.RelObservationObservationItemObservation[j].ObservationItem.ExternalID;

                                        IEntityObjectList<RelObservationItemLaboratory> RelobsItemLablist = new RelObservationItemLaboratoryFactory(objectContext).Find("LaboratoryUid={0} and ObservationItemUid={1}", labUid, obj.RelObservationObservationItemObservation[j].ObservationItem.ObservationItemUid);
                                        // When this laboratory has range rows for the item, the
                                        // external ids must match and the stored range must equal
                                        // the message range after trimming. With no range rows for
                                        // the item, an external id match alone is enough.
                                        if (RelobsItemLablist.Count > 0)
                                        {
                                            foreach (RelObservationItemLaboratory curRelobsItemLab in RelobsItemLablist)
                                            {
                                                string curStringMin = curRelobsItemLab.StringMin;
                                                string curStringMax = curRelobsItemLab.StringMax;

                                                if (strOBXExternalID != null && jobserItemExtID != null &&
                                                  strOBXExternalID == jobserItemExtID)
                                                {
                                                    // If any of the four range strings is null, the
                                                    // ranges are not compared and the id match counts as
                                                    // found.
                                                    if (curStringMin != null && curStringMax != null && stringMin != null && stringMax != null)
                                                    {
                                                        if (stringMin.Trim() == curStringMin.Trim() && stringMax.Trim() == curStringMax.Trim())
                                                        {
                                                            obxFound = true;
                                                            break;
                                                        }
                                                        else
                                                            continue;
                                                    }
                                                    else
                                                    {
                                                        obxFound = true;
                                                        break;
                                                    }
                                                }

                                            }
                                        }
                                        else if (strOBXExternalID == jobserItemExtID)
                                        {
                                            // No range rows for this lab and item, and the ids are
                                            // equal, so the OBX counts as found without comparing
                                            // ranges.
                                            obxFound = true;
                                            break;
                                        }

                                    }
                                    // One OBX without a matching item rejects the whole template,
                                    // and the next candidate is tried.
                                    if (obxFound == false)
                                    {
                                        IsObservationFound = false;
                                        break;
                                    }
                                }
                                // The first candidate in which every OBX found an item is used,
                                // and the search stops.
                                if (IsObservationFound)
                                {
                                    objListObservation = obj;
                                    break;
                                }

                            }

                        }
                    }
                    else
                    {
                        // The order already points at a template, which is loaded and reused
                        // without any name or item check.
                        objListObservation = new ListObservationFactory(objectContext).FindUnique("ObservationUid={0}", objOO.ObservationUid) as cyviRix.Prm.BusinessObject.ListObservation;
                    }

                    // No template matched or loaded, so a new Result template is created. Its name
                    // is the CPT description, a dash and the OBX count with a trailing space, so a
                    // description X with 3 OBX segments gives "X - 3 ".
                    if (objListObservation == null)
                    {
                        objListObservation = new ListObservationFactory(objectContext).CreateObject() as cyviRix.Prm.BusinessObject.ListObservation;
                        listObservationUid = Guid.NewGuid();

                        objListObservation.ObservationUid = listObservationUid;
                        // The type is set to Result so this template can be found by later
                        // messages in the search above.
                        objListObservation.ObservationTypeID = cyviRix.Prm.BusinessObject.ListObservation.ObservationTypeIDs.Result;

                        DateTime dTime = DateTime.Now;
                        string runningDateTimeInfo = dTime.Year.ToString().PadLeft(4, '0') + dTime.Month.ToString().PadLeft(2, '0') + dTime.Day.ToString().PadLeft(2, '0') + dTime.Hour.ToString().PadLeft(2, '0') + dTime.Minute.ToString().PadLeft(2, '0') + dTime.Second.ToString().PadLeft(2, '0') + dTime.Millisecond.ToString().PadLeft(3, '0');

                        //gets from the previous sub function, the CPT description and optheir count for the name
                        objListObservation.Name = string.Format("{0} - {1} ", strCPTDesc, nodeListOBX.Count);
                    }
                    else
                    {
                        // An existing template keeps its uid, so processOBX adds new item links to
                        // it.
                        listObservationUid = objListObservation.ObservationUid;
                    }

                    // The template's item links are read once before the OBX loop. processOBX
                    // searches them to reuse an item by external id or by name.
                    IEntityObjectList<RelObservationObservationItem> objrelObservationObservationItemlist = new RelObservationObservationItemFactory(objectContext).Find("ObservationUid = {0}", listObservationUid);

                    // Each OBX upserts its item, value, lab range and template link against the
                    // same order and template.
                    foreach (XmlNode node in nodeListOBX)
                    {
                        processOBX(objectContext, objOO, node, listObservationUid, objrelObservationObservationItemlist);
                    }
                    // Links are read again after the OBX loop, and the name is rebuilt from the
                    // count this query returns; the name is written only when it changes.
                    IEntityObjectList<RelObservationObservationItem> objrelObservationObservationItem = new RelObservationObservationItemFactory(objectContext).Find("ObservationUid = {0}", listObservationUid);
                    if (objrelObservationObservationItem.Count > 0)
                    {
                        string stupdateNames = string.Format("{0} - {1} ", strCPTDesc, objrelObservationObservationItem.Count);
                        if (objListObservation.Name != stupdateNames)
                        {
                            objListObservation.Name = stupdateNames;
                        }


                    }


                    Guid attlistId;
                    // A single attachment type named Lab Results is shared by all orders; the
                    // first match is reused, or one is created with the External display type.
                    ListAttachmentType obList = new ListAttachmentTypeFactory(objectContext).FindFirst("Name  = 'Lab Results'") as cyviRix.Prm.BusinessObject.ListAttachmentType;
                    if (obList == null)
                    {
                        obList = new ListAttachmentTypeFactory(objectContext).CreateObject() as cyviRix.Prm.BusinessObject.ListAttachmentType;
                        attlistId = Guid.NewGuid();

                        obList.AttachmentTypeUid = attlistId;
                        obList.Name = "Lab Results";
                        obList.DisplayTypeID = cyviRix.Prm.BusinessObject.ListAttachmentType.DisplayTypeIDs.External;
                    }
                    else
                    {
                        attlistId = obList.AttachmentTypeUid;
                    }

                    // Links the order to the matched, loaded or new template so later messages for
                    // this order skip the template search.
                    objOO.ObservationUid = listObservationUid;
                    // Only F marks the order Final; any other status, including a blank, sets
                    // Preliminary.
                    if (strResultStatus == "F")
                    {
                        objOO.ResultStatusID = ((short)ObservationOrder.ResultStatusIDs.Final);
                    }
                    else
                    {
                        objOO.ResultStatusID = ((short)ObservationOrder.ResultStatusIDs.Preliminary);
                    }
                    objOO.AttachmentTypeUid = attlistId;
                    objOO.LastModifiedDate = DateTime.Now;
                    // Flags the order as coming from an electronic result and stamps the local
                    // modification time.
                    objOO.ElectronicResult = true;

                    // insertMessage is skipped while the error flag is set.
                    if (!errorFlag)
                    {
                        insertMessage(objectContext, objOO);
                    }
                }
                // After a found order the flag is cleared, whether or not OBX segments were
                // present, so the save below runs.
                errorFlag = false;
            }
            else
            {
                // No order could be found or created, so the flag is set; ConsumeMessage marks the
                // whole message Error at its next check.
                errorFlag = true;   //we could not find the observation order, so make this observation fail
            }

            //if there is no problem with the process, save the data
            if (!errorFlag)
            {
                // Each successful OBR is committed on its own before the next OBR starts.
                objectContext.SaveChanges(true);
            }
        }

        /// <summary>
        /// DataDefinition - Create a new observation   
        /// </summary>
        /// <param name="objectContext">For Save Changes</param>
        /// <param name="objOO">Observation Order where observation is updated.</param>
        /// <param name="obxNode">OBXNode which requires mapping</param>
        /// <param name="listObservationUid">ListObservationUid(Observation) from message.</param>
        /// <param name="objRelObservationObservationItemlist">List of Relobservation observationItems</param>
        private void processOBX(Neo.Core.ObjectContext objectContext, ObservationOrder objOO, XmlNode obxNode, Guid listObservationUid, IEntityObjectList<RelObservationObservationItem> objRelObservationObservationItemlist)
        {
            ListObservationItem objListObservationItem;
            // Stays Guid.Empty until an existing template item matches; a new item is created if
            // none does.
            Guid listObservationItemUid = Guid.Empty;

            #region list_observationItem

            // External id, name and unit of measure are read from the OBX mapping for the item
            // lookup and for a new item.
            string externalId = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.ExternalID']", xMapping), obxNode);
            string strObservationName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.Name']", xMapping), obxNode);
            string measurement = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationItem.Measurement']", xMapping), obxNode);

            // With an external id present, items are matched only by ExternalID; otherwise they
            // are matched by name against the trimmed OBX name. The first match wins.
            foreach (RelObservationObservationItem objrelObservationObservationItem in objRelObservationObservationItemlist)
            {
                if (externalId != "")
                {
                    if (objrelObservationObservationItem.ObservationItem.ExternalID == externalId)
                    {
                        listObservationItemUid = objrelObservationObservationItem.ObservationItem.ObservationItemUid;
                        break;
                    }
                }
                else
                {
                    if (objrelObservationObservationItem.ObservationItem.Name == strObservationName.Trim())
                    {
                        listObservationItemUid = objrelObservationObservationItem.ObservationItem.ObservationItemUid;
                        break;
                    }
                }
            }
            // No existing item matched, so a new one is created with the OBX external id. Name and
            // measurement are set only when non-empty.
            if (listObservationItemUid == Guid.Empty)
            {
                listObservationItemUid = Guid.NewGuid();
                objListObservationItem = new ListObservationItemFactory(objectContext).CreateObject() as cyviRix.Prm.BusinessObject.ListObservationItem;
                objListObservationItem.ObservationItemUid = listObservationItemUid;
                objListObservationItem.ExternalID = externalId;
                if (strObservationName != "")
                {
                    objListObservationItem.Name = strObservationName;
                }
                if (measurement != "")
                {
                    objListObservationItem.Measurement = measurement;
                }


            } //3 - Observation Item

            #endregion list_observationItem

            #region list_ObservationValue

            cyviRix.Prm.BusinessObject.ObservationValue objObservationValue;

            // A value row is identified by order, item and laboratory, so a resent result updates
            // the same row instead of adding another.
            objObservationValue = new ObservationValueFactory(objectContext).FindFirst("ObservationOrderUid = {0} And ObservationItemUid = {1} AND LaboratoryUid = {2}",
                                                objOO.ObservationOrderUid, listObservationItemUid, objOO.LaboratoryUid) as cyviRix.Prm.BusinessObject.ObservationValue;


            // New values also carry the visit of the order and the OBX name.
            if (objObservationValue == null)
            {
                objObservationValue = new ObservationValueFactory(objectContext).CreateObject() as cyviRix.Prm.BusinessObject.ObservationValue;
                objObservationValue.ObservationValueUid = Guid.NewGuid();
                objObservationValue.ObservationOrderUid = objOO.ObservationOrderUid;
                objObservationValue.LaboratoryUid = objOO.LaboratoryUid;
                objObservationValue.ObservationItemUid = listObservationItemUid;
                objObservationValue.Name = strObservationName;
                objObservationValue.VisitUid = objOO.VisitUid;
            }

            // Local time stamp set on each update of the value.
            objObservationValue.LastModifiedDate = DateTime.Now;

            // An empty display order becomes 0. int.Parse throws on non-numeric text, and the
            // exception is not caught anywhere in this class.
            string strDisplayOrder = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.DisplayOrder']", xMapping), obxNode);
            if (strDisplayOrder == "")
            {
                strDisplayOrder = "0";
            }
            objObservationValue.DisplayOrder = int.Parse(strDisplayOrder);



            // The value, reference range and result status are written on every pass, so an empty
            // field clears any value stored earlier.
            string strobservationValue = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationValue']", xMapping), obxNode);
            if (strobservationValue != "")
            {
                objObservationValue.ObservationValue = strobservationValue;
            }
            else
            {
                objObservationValue.ObservationValue = "";
            }



            string strReferenceRange = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ReferenceRange']", xMapping), obxNode);
            if (strReferenceRange != "")
            {
                objObservationValue.ReferenceRange = strReferenceRange;
            }
            else
            {
                objObservationValue.ReferenceRange = "";
            }


            // Only the first character of the abnormal flag is kept, so "AB" is stored as "A"; an
            // empty flag stores an empty string.
            string strAbnormalFlagCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.AbnormalFlagCode']", xMapping), obxNode);
            if (strAbnormalFlagCode != "")
            {
                if (strAbnormalFlagCode.Length > 1)
                {
                    objObservationValue.AbnormalFlagCode = strAbnormalFlagCode.Substring(0, 1);
                }
                else
                {
                    objObservationValue.AbnormalFlagCode = strAbnormalFlagCode;
                }
            }
            else
            {
                objObservationValue.AbnormalFlagCode = "";
            }




            string strResultStatusCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ResultStatusCode']", xMapping), obxNode);
            if (strResultStatusCode != "")
            {
                objObservationValue.ResultStatusCode = strResultStatusCode;
            }
            else
            {
                objObservationValue.ResultStatusCode = "";
            }

            // With no date in the OBX, the value is stamped with the local processing time.
            string strDateTimeValue = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.DateTimeValue']", xMapping), obxNode);
            if (strDateTimeValue != "")
            {
                objObservationValue.DateTimeValue = convertToDateTime(strDateTimeValue);
                objObservationValue.DateTimeValue = convertToDateTime(strDateTimeValue);
            }
            else
            {
                objObservationValue.DateTimeValue = DateTime.Now;
            }

            // Notes under this OBX use the same layout as order notes: a newline after each
            // non-empty note, then two spaces after every note.
            XmlNodeList nodeListOBX = obxNode.SelectNodes(".//NTE");

            //for getting the NTE value
            string observationValueNTEvalue = "";
            foreach (XmlNode node in nodeListOBX)
            {
                string strValueNote = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX-NTE']/HL7FieldMapping[@FieldName = 'ObservationValue.Notes']", xMapping), node);
                if (strValueNote != "")
                {
                    strValueNote = strValueNote + System.Environment.NewLine;
                }
                observationValueNTEvalue = observationValueNTEvalue + strValueNote;
                observationValueNTEvalue = observationValueNTEvalue + "  ";
            }

            // Because every NTE adds at least two spaces, Notes ends up empty only when the OBX
            // has no NTE at all.
            if (observationValueNTEvalue != "")
            {
                objObservationValue.Notes = observationValueNTEvalue;
            }
            else
            {
                objObservationValue.Notes = "";
            }

            #endregion list_ObservationValue

            #region list_ObservationItemLab

            // A range row exists at most once per laboratory and item from this code. Later
            // results do not change its StringMin and StringMax, which processOBR compares when
            // matching templates.
            cyviRix.Prm.BusinessObject.RelObservationItemLaboratory objRelObservationItemLab = new RelObservationItemLaboratoryFactory(objectContext).FindFirst("LaboratoryUid = {0} And ObservationItemUid = {1}",
                                                                                                    objOO.LaboratoryUid, listObservationItemUid) as cyviRix.Prm.BusinessObject.RelObservationItemLaboratory;
            if (objRelObservationItemLab == null)
            {
                objRelObservationItemLab = new RelObservationItemLaboratoryFactory(objectContext).CreateObject() as cyviRix.Prm.BusinessObject.RelObservationItemLaboratory;
                objRelObservationItemLab.RelObservationItemLaboratoryUid = Guid.NewGuid();
                objRelObservationItemLab.LaboratoryUid = objOO.LaboratoryUid;
                objRelObservationItemLab.ObservationItemUid = listObservationItemUid;

                //for removing the blank spaces in the beginning and end             
                strReferenceRange = strReferenceRange.Trim();
                if (strReferenceRange != "")
                {
                    // Same split as the template matching in processOBR, so ranges stored here
                    // compare equal there. The parts are not trimmed after splitting, but
                    // processOBR trims both sides before comparing.
                    if (strReferenceRange.IndexOf("-") > -1)
                    {
                        objRelObservationItemLab.StringMin = strReferenceRange.Substring(0, strReferenceRange.IndexOf("-"));
                        objRelObservationItemLab.StringMax = strReferenceRange.Substring(strReferenceRange.IndexOf("-") + 1);
                    }
                    else if (strReferenceRange.IndexOf("<") > -1)
                    {
                        objRelObservationItemLab.StringMin = "";
                        objRelObservationItemLab.StringMax = strReferenceRange;
                    }
                    else if (strReferenceRange.IndexOf(">") > -1)
                    {
                        objRelObservationItemLab.StringMin = strReferenceRange;
                        objRelObservationItemLab.StringMax = "";
                    }
                    else
                    {
                        objRelObservationItemLab.StringMin = strReferenceRange;
                        objRelObservationItemLab.StringMax = strReferenceRange;
                    }
                }
                else
                {
                    // An empty range stores two empty strings, so later template matching compares
                    // against empty text rather than skipping the range check.
                    objRelObservationItemLab.StringMin = "";
                    objRelObservationItemLab.StringMax = "";
                }

            }

            #endregion list_ObservationItemLab

            #region RelObservation

            // The item is linked to the template once; an existing link keeps its original display
            // order.
            cyviRix.Prm.BusinessObject.RelObservationObservationItem objRelObservationObservationItem = new RelObservationObservationItemFactory(objectContext).FindFirst("ObservationItemUid  = {0} And ObservationUid = {1}",
                                                                                                        listObservationItemUid, listObservationUid) as cyviRix.Prm.BusinessObject.RelObservationObservationItem;

            if (objRelObservationObservationItem == null)
            {
                objRelObservationObservationItem = new RelObservationObservationItemFactory(objectContext).CreateObject() as cyviRix.Prm.BusinessObject.RelObservationObservationItem;
                objRelObservationObservationItem.RelObservationObservationItemUid = Guid.NewGuid();
                objRelObservationObservationItem.ObservationItemUid = listObservationItemUid;
                objRelObservationObservationItem.ObservationUid = listObservationUid;
                // Parses the same display-order string as above, which is already "0" when the OBX
                // had none.
                objRelObservationObservationItem.DisplayOrder = int.Parse(strDisplayOrder);
            }

            #endregion RelObservation

        }

        /// <summary>
        /// Used to Insert message into the cyviRix message system
        /// </summary>
        /// <param name="objectContext">For Save Changes</param>
        /// <param name="objObservationOrder"></param>
        private void insertMessage(Neo.Core.ObjectContext objectContext, ObservationOrder objObservationOrder)
        {
            // Without a user record for the ordering provider, no message is created and the
            // method returns at once.
            cyviRix.Prm.BusinessObject.UserPRM objUserPRM = new UserPRMFactory(objectContext).FindFirst("PersonUid = {0}", objObservationOrder.OrderProviderUid) as cyviRix.Prm.BusinessObject.UserPRM;
            if (objUserPRM == null)
            {
                return;
            }

            // Existing links between this order and messages, used to detect a result that was
            // already announced.
            IEntityObjectList<RelMessageHL7ObservationOrder> objRelMessage = new RelMessageHL7ObservationOrderFactory(objectContext).Find("ObservationOrderUid = {0}", objObservationOrder.ObservationOrderUid);
            RelMessageHL7ObservationOrder objRelMsgHL7ObOrder = null;



            string header;
            // The header names the order's laboratory, or uses a fixed default text when the order
            // has no laboratory loaded.
            if (objObservationOrder.Laboratory != null)
            {
                header = "Result received from " + objObservationOrder.Laboratory.Name + ". ";
            }
            else
            {
                header = "Result received from Brironia Lab. ";
            }

            // A link whose message has this same header means the result was already announced, so
            // nothing more is created for this order.
            foreach (RelMessageHL7ObservationOrder relObsOrder in objRelMessage)
            {
                if (relObsOrder.Message != null && relObsOrder.Message.Message.Header == header)
                {
                    objRelMsgHL7ObOrder = relObsOrder;
                    break;
                }
            }


            // No link yet: a patient message is reused or created, then the order link, provider
            // recipient and HL7 detail are added.
            if (objRelMsgHL7ObOrder == null)
            {
                Guid objMessageUid = Guid.Empty;

                // A message for the same patient, type and header is reused, so several orders
                // from one laboratory can share a single message.
                cyviRix.Prm.BusinessObject.Message objMessage = new MessageFactory(objectContext).FindFirst("PersonUid = {0} And MessageTypeUid = {1} And Header = {2}", objObservationOrder.PatientUid, MessageHL7.MessageType, header) as cyviRix.Prm.BusinessObject.Message;
                if (objMessage == null)
                {
                    objMessageUid = Guid.NewGuid();
                    objMessage = new MessageFactory(objectContext).CreateObject() as cyviRix.Prm.BusinessObject.Message;
                    objMessage.MessageUid = objMessageUid;
                    objMessage.PersonUid = objObservationOrder.PatientUid;
                    objMessage.MessageTypeUid = MessageHL7.MessageType;
                    objMessage.Header = header;
                    // A new message gets the Routine urgency. ResultDateTime is always set by
                    // processOBR before this call, so the cast below has a value.
                    objMessage.MessageUrgencyUid = new ListMessageUrgencyFactory(objectContext).FindFirst("Name = 'Routine'").MessageUrgencyUid;
                    objMessage.CreatedDateTime = (DateTime)objObservationOrder.ResultDateTime;
                }
                else
                {
                    objMessageUid = objMessage.MessageUid;
                }

                // A new link row is created each time the method reaches this point, tying this
                // order to the found or new message.
                objRelMsgHL7ObOrder = new RelMessageHL7ObservationOrderFactory(objectContext).CreateObject() as cyviRix.Prm.BusinessObject.RelMessageHL7ObservationOrder;
                objRelMsgHL7ObOrder.RelMessageHL7ObservationOrderUid = Guid.NewGuid();
                objRelMsgHL7ObOrder.MessageUid = objMessageUid;
                objRelMsgHL7ObOrder.ObservationOrderUid = objObservationOrder.ObservationOrderUid;
                objRelMsgHL7ObOrder.LastModifiedDate = DateTime.UtcNow;


                // The ordering provider is added as recipient once per message.
                cyviRix.Prm.BusinessObject.MessageUser objMessageUser = new MessageUserFactory(objectContext).FindFirst("UserUid = {0} And MessageUid = {1}", objObservationOrder.OrderProviderUid, objMessageUid) as cyviRix.Prm.BusinessObject.MessageUser;
                if (objMessageUser == null)
                {
                    objMessageUser = new MessageUserFactory(objectContext).CreateObject() as cyviRix.Prm.BusinessObject.MessageUser;
                    objMessageUser.MessageUserUid = Guid.NewGuid();
                    objMessageUser.UserUid = objObservationOrder.OrderProviderUid;
                    objMessageUser.MessageUid = objMessageUid;
                    objMessageUser.LastModifiedDate = DateTime.UtcNow;
                }

                // The HL7 detail is written only when the message has none yet, so a reused
                // message keeps the first order's review notes.
                cyviRix.Prm.BusinessObject.MessageHL7 objMessageHL7 = new MessageHL7Factory(objectContext).FindFirst("MessageUid = {0}", objMessageUid) as cyviRix.Prm.BusinessObject.MessageHL7;
                if (objMessageHL7 == null)
                {
                    objMessageHL7 = new MessageHL7Factory(objectContext).CreateObject() as cyviRix.Prm.BusinessObject.MessageHL7;
                    objMessageHL7.MessageUid = objMessageUid;
                    objMessageHL7.ObservationOrderUid = objObservationOrder.ObservationOrderUid;
                    // The header variable is reused here for the review-note text. It holds the
                    // CPT code from objCPTCode and is wrapped in a fixed RTF frame.
                    header = "Review Result Data Test: " + objCPTCode + ". ";
                    objMessageHL7.ReviewNotes = @"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl{\f0\fnil\fcharset0 Microsoft Sans Serif;}}" +
                                                 @"  \viewkind4\uc1\pard\lang1033\f0\fs17 " + header + @"\par  }  ";

                    objMessageHL7.LastModifiedDate = DateTime.UtcNow;
                }

            }

        }

        /// <summary>
        /// Driver Function for processing PID. 
        /// </summary>
        /// <param name="objectContext">For save changes</param>
        /// <param name="pidNode">PIDNode from XMLMessage to be processed</param>
        /// <param name="message">Messages To Consume taken from HL7</param>
        /// <returns>PersonUid on Success or Blank on Failure</returns>
        private Guid processPID(ObjectContext objectContext, XmlNode pidNode, MessagesToConsume message)
        {
            // The context is stored in the inherited _objContext field before FindPatient is
            // called on this object.
            _objContext = objectContext;

            try
            {
                if (pidNode != null)
                {
                    // The local external id shadows the field of the same name; the field is
                    // assigned only after a patient is found.
                    string patientExternalID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'patient.ExternalId']", xMapping), pidNode);
                    sLastName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.LastName']", xMapping), pidNode);
                    sFirstName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.FirstName']", xMapping), pidNode);
                    sBirthDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.Birthdate']", xMapping), pidNode);
                    string sSocialSecurityNumber = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.SocialSecurityNumber']", xMapping), pidNode);

                    // Names are trimmed before the blank checks and the match; the birth date is
                    // used as read.
                    sLastName = sLastName.Trim();
                    sFirstName = sFirstName.Trim();

                    // if last name is blank then return from here  ( if last name if blank no point in searching provider info)
                    // is a mandatory requirement now to have lastname and firstname in incoming message
                    if (sLastName == "")
                    {
                        // Last name, first name and birth date are checked in that order, and the
                        // first failure returns Guid.Empty with only its own reason added.
                        errorMessage += "Last Name - Not Found for patient " + patientExternalID;
                        return Guid.Empty;
                    }

                    if (sFirstName == "")
                    {
                        errorMessage += "First Name - Not Found for patient " + patientExternalID;
                        return Guid.Empty;
                    }

                    // Rejecting birth dates shorter than 8 characters also keeps the later
                    // convertToDateTime(sBirthDate) calls in error text from failing on length.
                    if (sBirthDate.Length < 8)
                    {

                        errorMessage += "Length of Birth Date Should be more than or Equal to 8 Characters";
                        return Guid.Empty;
                    }

                    cyviRix.Prm.BusinessObject.Patient objPatient = null;

                    // All five PID values are passed to FindPatient as key-value targets, empty
                    // ones included.
                    PatientMatchTargets targets = new PatientMatchTargets();
                    targets.KeyValuePairs["SocialSecurityNumber"] = sSocialSecurityNumber;
                    targets.KeyValuePairs["ExternalID"] = patientExternalID;
                    targets.KeyValuePairs["BirthDate"] = sBirthDate;
                    targets.KeyValuePairs["LastName"] = sLastName;
                    targets.KeyValuePairs["FirstName"] = sFirstName;

                    // FindPatient assigns errorMessage through its out parameter, which replaces
                    // any text collected before this call.
                    bool patFounded = this.FindPatient(targets, out objPatient, out errorMessage);

                    // A failed match is logged through logErrors as well as reported by the
                    // Guid.Empty return.
                    if (!patFounded)
                    {
                        logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage, "ORU", objectContext, message.HL7MessageUid));
                        return Guid.Empty;
                    }

                    // A successful match can still return a null patient, which is reported with
                    // the external id and names.
                    if (objPatient != null)
                    {
                        this.patientExternalID = patientExternalID;
                        return objPatient.PersonUid;
                    }
                    else
                    {
                        errorMessage += @"Patient Not Found with External Id = " + patientExternalID + " and Last Name = " + sLastName + " and First Name = " + sFirstName;
                        return Guid.Empty;
                    }

                }
                else
                {
                    // A null PID node is reported as a missing segment separator.
                    errorMessage += "HL7 Message is not having the Segment Seperator like Carriage Return OR Line Feed.";
                    return Guid.Empty;
                }

            }
            catch (Exception ex)
            {
                // Rethrows any exception from the PID handling to the caller, and ConsumeMessage
                // does not catch it.
                throw ex;
            }
        }

        /// <summary>
        /// Driver function for getting getObservationOrderUid.
        /// </summary>
        /// <param name="objectContext">For save changes.</param>
        /// <param name="personUid">PatientUid</param>
        /// <param name="obrNode">OBRNode to get Data </param>
        /// <param name="objDisplayOrder">Order of display</param>
        /// <returns>Guid (ObservationOrderUid)</returns>
        private Guid getObservationOrderUid(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {
            //first we need to check whether the message is solicited or unsolicited.
            //this should be present in the mapping itself.

            string unsolicioted = getUnsoliciated();

            //now the trackingnum is the orderid which is sent by the labaccessionid
            string trackingId = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.TrackingNum']", xMapping), obrNode);

            // Without a tracking number no existing order can be looked up, so an order is created
            // when unsolicited mode is on; otherwise error 5 is added.
            if (trackingId == "")
            {
                //if the message comes as unsoliciated but no value is mapped for the labaccessionid, 
                //then we have to create new order based on the observation code attached in the OBX
                cyviRix.Prm.BusinessObject.ListLaboratory objLaboratory1 = new ListLaboratoryFactory(objectContext).FindUnique("LaboratoryUid = {0}", labUid) as cyviRix.Prm.BusinessObject.ListLaboratory;

                // The comparison is case-insensitive on the string that getUnsoliciated returns,
                // which is "true" or empty.
                if (unsolicioted.ToLower() == "true")
                {
                    return insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder);
                }
                else
                {
                    // Error 5 names the laboratory and the patient. The birth date is converted
                    // only to format this text.
                    errorMessage += "5 - Could not find Tracking Number in the message From the Laboratory." + labName + "For the Patient LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + convertToDateTime(sBirthDate).ToString();
                    return Guid.Empty;
                }

            }

            // Existing orders are matched by tracking number, patient and laboratory together.
            IEntityObjectList<cyviRix.Prm.BusinessObject.ObservationOrder> objOOlist = new ObservationOrderFactory(objectContext).Find("TrackingNum = {0} And PatientUid = {1} And LaboratoryUid = {2}", trackingId, personUid, labUid);

            // count = 1, return the result. procedure code does not matter
            // in this case previous code was failing , as it was trying to match CPT - Description

            if (objOOlist.Count == 1)
            {
                // A single match is returned without comparing procedures, so processOBR takes the
                // description from the order's visit procedure.
                return objOOlist[0].ObservationOrderUid;
            }

            // With several matches, the OBR procedure external id picks the order whose procedure
            // Code or ExternalID equals it.
            if (objOOlist.Count > 1)
            {
                // Read from the same mapping entry that insertNewOrder uses as the CPT code.
                string labCPTCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.ExternalID']", xMapping), obrNode);
                foreach (cyviRix.Prm.BusinessObject.ObservationOrder objOO in objOOlist)
                {
                    if (objOO.VisitProcedure != null)
                    {

                        // The first order whose procedure code or external id matches is used, and
                        // its short description is kept for template matching.
                        if (objOO.VisitProcedure.Procedure.Code == labCPTCode || objOO.VisitProcedure.Procedure.ExternalID == labCPTCode)
                        {
                            strCPTDesc = objOO.VisitProcedure.Procedure.ShortDescription;
                            return objOO.ObservationOrderUid;
                        }
                    }
                }
            }


            // No unique or procedure-matched order was found, so the same unsolicited rule as
            // above decides between creating an order and error 5.
            cyviRix.Prm.BusinessObject.ListLaboratory objLaboratory = new ListLaboratoryFactory(objectContext).FindUnique("LaboratoryUid = {0}", labUid) as cyviRix.Prm.BusinessObject.ListLaboratory;
            if (unsolicioted.ToLower() == "true")
            {
                return insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder);
            }
            else
            {
                errorMessage += "5 - Could not find Observation for Laboraotory : " + labName + ", Tracking number " + trackingId + ", For the Patient LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + convertToDateTime(sBirthDate).ToString();

                return Guid.Empty;
            }

        }

        /// <summary>
        /// Returns the word true or blank. True means Unsolicited , blank means Solicited
        /// </summary>
        /// <returns>Boolean as String">True if it is set or "" if unset.</returns>
        public string getUnsoliciated()
        {

            // Selects an ORU element directly under the document, which is the mapping's root
            // element. Any mapping whose root is ORU makes the method return "true".
            XmlElement root1 = (XmlElement)xMapping.SelectSingleNode("ORU");
            if (root1 != null)
                return "true";
            else
                return "";
        }

        /// <summary>
        /// Method to convert string to date and time
        /// </summary>
        /// <param name="dateToConvert">datetime string</param>
        /// <returns>Datetime</returns>
        private DateTime convertToDateTime(string dateToConvert)
        {

            // An offset after "+" is dropped. The first 8 characters must be yyyyMMdd, and a value
            // shorter than 8 makes Substring throw. yyyyMMddHHmm becomes "yyyy-MM-dd HH:mm".
            // Anything past 12 characters is appended after a colon as the seconds. Length 10
            // (hour only) gets minute 00; lengths 9 and 11 throw.
            int charPos = dateToConvert.IndexOf("+");
            // Only the text before the first "+" is kept for parsing.
            if (charPos > -1)
            {
                dateToConvert = dateToConvert.Substring(0, charPos);
            }

            // The date part is always the first 8 characters, and Substring throws when fewer
            // exist.
            string sDate = dateToConvert.Substring(0, 8).ToString();
            string sTime = "";
            // Exactly 8 characters means a date without time, parsed as midnight.
            if (dateToConvert.Length > 8)
            {
                // For 14 digits yyyyMMddHHmmss, the time becomes "HH:mm:ss", with the last two
                // digits joined after the second colon.
                sTime = dateToConvert.Substring(8, 2) + ":" + (dateToConvert.Length == 10 ? "00" : dateToConvert.Substring(10, 2));
                if (dateToConvert.Length > 12)
                {
                    sTime = sTime + ":" + dateToConvert.Substring(12);
                }
                // After the first Insert the string is one character longer, so index 7 falls
                // between month and day: yyyyMMdd becomes yyyy-MM-dd.
                sDate = sDate.Insert(4, "-").Insert(7, "-");
                dateToConvert = sDate + " " + sTime;
            }
            else
            {
                // A date-only value gets the same two hyphens with no time part.
                dateToConvert = dateToConvert.Insert(4, "-").Insert(7, "-");
            }

            // Convert.ToDateTime parses the rebuilt text with the current culture and throws a
            // FormatException on text it cannot read.
            return Convert.ToDateTime(dateToConvert);
        }

        /// <summary>
        /// Gets Laboratory Uid from System's Laboratory Table
        /// </summary>
        /// <param name="objectContext">ObjectContext to access the Database.</param>
        /// <param name="partnerUid">Guid of the HL7 partner whose External ID identifies the Laboratory</param>
        /// <returns>Guid (LabUid)</returns>
        private Guid getLabUid(ObjectContext objectContext, Guid partnerUid)
        {
            // The partner's name is kept for error text, and its ExternalId is the key for the
            // laboratory lookup.
            cyviRix.Prm.BusinessObject.HL7Partner objHL7Partner = new HL7PartnerFactory(objectContext).FindFirst("HL7PartnerUid = {0}", partnerUid) as HL7Partner;
            labName = objHL7Partner.Name;

            // The first laboratory whose ExternalID equals the partner's ExternalId is used.
            cyviRix.Prm.BusinessObject.ListLaboratory objLaboratory1 = new ListLaboratoryFactory(objectContext)
                     .FindFirst("ExternalID = {0}", objHL7Partner.ExternalId) as cyviRix.Prm.BusinessObject.ListLaboratory;

            // No matching laboratory returns Guid.Empty, and ConsumeMessage stops with error 6.
            if (objLaboratory1 != null)
            {
                return objLaboratory1.LaboratoryUid;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Creates new Order from System.
        /// </summary>
        /// <param name="objectContext">For save changes</param>
        /// <param name="personUid">PatientUid</param>
        /// <param name="obrNode">OBRNode</param>
        /// <param name="objDisplayOrder">Order of Observation to be displayed</param>
        /// <returns>ObservationOrderUid</returns>
        private Guid insertNewOrder(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {
            // Set in the visit search when an unperformed procedure of an earlier visit already
            // has a Final or Amended order from another accession number. It forces a new visit
            // and a new procedure.
            bool isNewVisit = false;
            // The OBR procedure external id, trimmed below, selects the laboratory procedure and
            // is kept for the review note.
            objCPTCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.ExternalID']", xMapping), obrNode);

            string strProcedureName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.Name']", xMapping), obrNode);

            // Trimmed before both the blank check and the procedure lookup.
            objCPTCode = objCPTCode.Trim();

            // A blank code stops order creation with error 1.
            if (objCPTCode == "")
            {
                errorMessage += "1 - CPT Code not found in the Result, so could not create new order. ";
                return Guid.Empty; //incase cptcode is not mapped.
            }

            //-----  changed on 27th July 2010 Inactive != 1
            IEntityObjectList<ListProcedure> objListLab = new ListProcedureFactory(objectContext).Find("ExternalID = {0} and LaboratoryUid={1} and Inactive=0", objCPTCode, labUid);
            ListProcedure objProcedure = null;

            // Exactly one active procedure for this code and laboratory must exist. None or
            // several ends with error 1 and no order.
            if (objListLab.Count == 0)
            {
                errorMessage += "1 - CPT external id not found, so could not create new order. - " + objCPTCode;
                return Guid.Empty;
            }

            if (objListLab.Count == 1)
            {
                objProcedure = objListLab[0];
            }
            if (objListLab.Count > 1)
            {
                errorMessage += "1 - Multiple CPT external id found, so could not create new order. - " + objCPTCode;
                return Guid.Empty;
            }

            // The procedure's description is kept for template matching and naming in processOBR.
            strCPTDesc = objProcedure.ShortDescription;

            // An accession number is required to create an order; it is cut to 25 characters like
            // the copy written in processOBR.
            labaccessionnumber = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.LabAccessionNumber']", xMapping), obrNode);

            if (labaccessionnumber == "")
            {
                errorMessage += "1 - lab accession number not found in the Result, so could not process the message. ";
                return Guid.Empty; //if accessionid is blank return error, this is to create the same observation
            }

            if (labaccessionnumber.Length > 25)
            {
                labaccessionnumber = labaccessionnumber.Substring(0, 25);
            }

            // The ordering provider is looked up from the OBR first, and from PV1 only when the
            // OBR gives none.
            Guid providerUid = findProvider(objectContext, obrNode);

            if (providerUid == Guid.Empty && pv1Node != null)
            {
                providerUid = findProvider(objectContext, pv1Node);
            }

            if (providerUid == Guid.Empty)
            {
                errorMessage += "Provider not found";
                return Guid.Empty;
            }

            // The OBR extract date serves as the order start time. It is also the visit date when
            // there is no PV1 segment.
            string strOrderStartTime = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ExtractDate']", xMapping), obrNode);
            string visitDateTime = "";
            // With a PV1 segment the visit date comes only from its mapped VisitDate field.
            if (pv1Node != null)
            {
                visitDateTime = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'VisitDate']", xMapping), pv1Node);
            }
            else
            {
                visitDateTime = strOrderStartTime;
            }

            Guid observationOrderId;
            Guid visitId;
            Guid visitProcedureId;
            cyviRix.Prm.BusinessObject.Visit visit = null;

            // With an empty extract date, OrderStartDate takes the PV1 visit date below.
            if (strOrderStartTime != "")
            {
                // An empty extract date leaves OrderStartDate as it was until the PV1 branch below
                // sets it.
                OrderStartDate = convertToDateTime(strOrderStartTime);
            }

            // Dates resolve in this way: PV1 date and extract date both present give a separate
            // visit and order date; only one present gives that date for both; neither present
            // ends with error 4 below.
            if (visitDateTime != "")
            {
                visitDate = convertToDateTime(visitDateTime); // should be in yyyymmddhhmmss
                if (strOrderStartTime == "")
                {
                    OrderStartDate = visitDate;
                }
            }
            else
            {
                // PV1 exists but its date is empty, so the visit date falls back to the extract
                // date already parsed into OrderStartDate.
                visitDateTime = strOrderStartTime;
                visitDate = OrderStartDate;
            }

            //now this accesssion number can have two new result with 2 cpts, hence we have to verify that only one back result exists in the same
            //if two results are there then it need to create a new visit
            IEntityObjectList<cyviRix.Prm.BusinessObject.ObservationOrder> objOO = new ObservationOrderFactory(objectContext).Find("LabAccessionNumber={0} and PatientUid={1} and OrderProviderUid={2}", labaccessionnumber, personUid, providerUid);
            // Orders with this accession number, patient and provider are reused when their visit
            // procedure is not performed and is for the same procedure.
            if (objOO.Count >= 1)
            {

                foreach (cyviRix.Prm.BusinessObject.ObservationOrder objOO1 in objOO)
                {
                    // no need to check for the result status id = 7 
                    // if the visit procedure is not performed then create data behind that.

                    if (objOO1.VisitProcedureUid != Guid.Empty && !objOO1.VisitProcedure.IsPerformed)
                    {
                        // Confirms that the unperformed visit procedure is for the procedure
                        // chosen from the CPT code.
                        cyviRix.Prm.BusinessObject.VisitProcedure objVisitProc = new VisitProcedureFactory(objectContext).FindFirst("IsPerformed = 0 and VisitProcedureUid={0} and ProcedureUid={1}", objOO1.VisitProcedureUid, objProcedure.ProcedureUid) as cyviRix.Prm.BusinessObject.VisitProcedure;
                        if (objVisitProc != null)
                        {
                            return objOO1.ObservationOrderUid;
                        }
                    }
                }

            }


            //if not found a similar accession id then search again from the backward visit for the CPT Code if we find it we will
            //attach that observation order to the new accession id
            if (visitDateTime != "")
            {
                // The search window runs from six months before the visit date to one day after
                // it. For a visit date D, visits from D minus six months through D plus one day
                // are read. visitDate itself keeps the visit date for a new visit.
                DateTime fromTime = visitDate.AddMonths(-6);

                DateTime toTime = visitDate.AddDays(1);
                // tried adjusting referrecndiate to next day. but it looks like reference work only with the beginning of day.

                IEntityObjectList<cyviRix.Prm.BusinessObject.Visit> objListVisit1 = new VisitFactory(objectContext).Find("PatientUid = {0} AND ProviderUid = {1} and VisitDate >= {2} and VisitDate <= {3}",
                                                                                                                personUid, providerUid, fromTime, toTime);

                // Sorted by visit date ascending, so when a visit is reused below it is the
                // earliest one in the window.
                objListVisit1.Sort("VisitDate", SortDirection.Ascending);

                // if orders are all current and proc is not performed then reuse visit
                foreach (cyviRix.Prm.BusinessObject.Visit obj in objListVisit1)
                {
                    // get all procedures of this visit, and check whether the procedure of laboratory is there or not, if it is there then return visit uid from here
                    IEntityObjectList<cyviRix.Prm.BusinessObject.VisitProcedure> objListVisitProc = new VisitProcedureFactory(objectContext).Find("IsPerformed = 0 and IsDelete=0 and VisitUid={0} and ProcedureUid={1}", obj.VisitUid, objProcedure.ProcedureUid);

                    // Unperformed, undeleted procedures of this visit for the same laboratory
                    // procedure.
                    foreach (cyviRix.Prm.BusinessObject.VisitProcedure objOP1 in objListVisitProc)
                    {
                        if (objOP1 != null)
                        {
                            // Orders already attached to that visit procedure.
                            IEntityObjectList<cyviRix.Prm.BusinessObject.ObservationOrder> objloOO = new ObservationOrderFactory(objectContext).Find("VisitUid={0} and VisitProcedureUid={1}", objOP1.VisitUid, objOP1.VisitProcedureUid);

                            foreach (cyviRix.Prm.BusinessObject.ObservationOrder objOOr in objloOO)
                            {
                                // && binds tighter than ||, so an order is reused when it is
                                // neither Final nor Amended, or when it is Final or Amended and
                                // has this accession number.
                                if (objOOr.ResultStatusID != (int)ObservationOrder.ResultStatusIDs.Final && objOOr.ResultStatusID != (int)ObservationOrder.ResultStatusIDs.Amended
                                    || (objOOr.ResultStatusID == (int)ObservationOrder.ResultStatusIDs.Final || objOOr.ResultStatusID == (int)ObservationOrder.ResultStatusIDs.Amended)
                                        && objOOr.LabAccessionNumber == this.labaccessionnumber)
                                {
                                    return objOOr.ObservationOrderUid;

                                }
                                // An order that fails the test sets the flag, and a later visit or
                                // order in the loop can still be returned before the flag is used.
                                isNewVisit = true;
                            }

                        }

                    }
                }
                // The earliest visit in the window is reused only when no order was rejected, even
                // if that visit has no matching procedure.
                if (objListVisit1.Count > 0 && !isNewVisit)
                {
                    visit = objListVisit1[0];
                }

            }
            else
            {
                // Neither PV1 nor OBR gave a date, so no visit can be placed, and error 4 is
                // returned.
                errorMessage += "4 - Visit Date  not found in PV1 and OBR segment, so could not create visit.";
                return Guid.Empty;
                //if we donot get the visit time, then we cannot create patient order accurately.
            }

            // A new visit is created with this patient and provider, and its visit date comes from
            // the resolved dates.
            if (visit == null)
            {
                visit = new VisitFactory(objectContext).CreateObject() as cyviRix.Prm.BusinessObject.Visit;

                visitId = Guid.NewGuid();
                visit.VisitUid = visitId;
                visit.ProviderUid = providerUid;
                visit.PatientUid = personUid;
                visit.SuperbillRequired = false;
                if (visitDateTime != "")
                {
                    visit.VisitDate = visitDate;
                }
                else if (strOrderStartTime != "")
                {
                    visit.VisitDate = OrderStartDate;
                }

                visit.IsCompleted = true;
                // New visits are marked completed, are of the lab visit type and need no
                // superbill.
                visit.VisitTypeUid = SystemGuid.VisitType_Lab;
            }
            else
            {
                visitId = visit.VisitUid;
            }
            string strVisitLocation = null;
            // Without a PV1 segment the service site is not looked up.
            if (pv1Node != null)
            {
                strVisitLocation = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'VisitServiceSite']", xMapping), pv1Node);
            }
            // The first service site whose ExternalID equals the PV1 value is assigned; no match
            // leaves the visit's site unchanged.
            if (strVisitLocation != null)
            {
                cyviRix.Prm.BusinessObject.ListServiceSite objlistServiceSite = new ListServiceSiteFactory(objectContext).FindFirst("ExternalID={0}", strVisitLocation) as cyviRix.Prm.BusinessObject.ListServiceSite;

                if (objlistServiceSite != null)
                    visit.ServiceSiteUid = objlistServiceSite.ServiceSiteUid;
            }


            cyviRix.Prm.BusinessObject.VisitProcedure objOP = null;

            // alwasy create new visit for different procedures
            if (!isNewVisit)
            {
                // Skipped when isNewVisit is set, so a new procedure row is created even on a
                // reused visit.
                objOP = new VisitProcedureFactory(objectContext).FindFirst("IsPerformed = 0 And VisitUid = {0} And ProcedureUid = {1}",
                                                                        visitId, objProcedure.ProcedureUid) as cyviRix.Prm.BusinessObject.VisitProcedure;


            }

            // A new procedure is created not performed, with one unit and the display order passed
            // down from ConsumeMessage.
            if (objOP == null)
            {
                objOP = new VisitProcedureFactory(objectContext).CreateObject() as cyviRix.Prm.BusinessObject.VisitProcedure;
                visitProcedureId = Guid.NewGuid();
                objOP.IsPerformed = false;
                objOP.VisitProcedureUid = visitProcedureId;
                objOP.VisitUid = visitId;
                objOP.Unit = 1;
                objOP.DisplayOrder = objDisplayOrder;
                objOP.SetProcedure(objProcedure);
                // The procedure name combines its code and short description as "(code)
                // description".
                objOP.Name = "(" + objProcedure.Code + ") " + objProcedure.ShortDescription;

            }
            else
            {
                visitProcedureId = objOP.VisitProcedureUid;
            }


            //the entire laboratory procedure processing is carried out below

            cyviRix.Prm.BusinessObject.ObservationOrder objobsOrder = new ObservationOrderFactory(objectContext).FindFirst("PatientUid = {0} AND VisitUid = {1} AND VisitProcedureUid = {2} And LaboratoryUid = {3}", personUid, visitId, visitProcedureId, labUid)
                                                        as cyviRix.Prm.BusinessObject.ObservationOrder;

            // An existing order for the same patient, visit, procedure and laboratory is reused.
            // Otherwise a Preliminary order is created with OrderDateTime set to OrderStartDate,
            // so processOBR's order-date update applies to it.
            if (objobsOrder == null)
            {
                objobsOrder = new ObservationOrderFactory(objectContext).CreateObject() as cyviRix.Prm.BusinessObject.ObservationOrder;
                observationOrderId = Guid.NewGuid();
                objobsOrder.ObservationOrderUid = observationOrderId;
                objobsOrder.PatientUid = personUid;
                objobsOrder.VisitUid = visitId;
                objobsOrder.VisitProcedureUid = visitProcedureId;
                objobsOrder.LaboratoryUid = labUid;
                objobsOrder.ResultStatusID = ((short)ObservationOrder.ResultStatusIDs.Preliminary);
                objobsOrder.OrderProviderUid = providerUid;
                // The ordering provider of the new order is also the user insertMessage later
                // notifies.
                objobsOrder.OrderDateTime = OrderStartDate;

                return observationOrderId;
            }

            // The existing order's uid is returned unchanged, and processOBR fills it from the
            // OBR.
            return objobsOrder.ObservationOrderUid;

        }

        /// <summary>
        /// Used for mapping the ordering Provider (Physician) for the Lab Result
        /// </summary>
        /// <param name="objectContext">Used for SaveChanges</param>
        /// <param name="obrNode">OBR/PV1 Node which is in the XML</param>
        /// <returns>Guid (Physician Uid)</returns>
        private Guid findProvider(ObjectContext objectContext, XmlNode obrNode)
        {
            string strPersonExternalID = null;
            string lastName = null;
            string firstName = null;
            // The node name selects the OBR or PV1 mapping entries; a node with any other name
            // leaves all three values null.
            if (obrNode.Name == "OBR")
            {
                strPersonExternalID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.ExternalID']", xMapping), obrNode);
                lastName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.LastName']", xMapping), obrNode);
                firstName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.FirstName']", xMapping), obrNode);
            }
            else if (obrNode.Name == "PV1")
            {
                strPersonExternalID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.ExternalID']", xMapping), obrNode);
                lastName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.LastName']", xMapping), obrNode);
                firstName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.FirstName']", xMapping), obrNode);
            }

            // With an external id present, only the external id is used. The names are tried only
            // when the id is empty and both names are non-blank.
            if (strPersonExternalID == "" && lastName.Trim() != "" && firstName.Trim() != "")
            {
                if (lastName.Trim() != "" && firstName.Trim() != "")
                {
                    // Exactly one active provider with this last and first name is accepted;
                    // several give a duplication error and none gives a not-found error.
                    IEntityObjectList<cyviRix.Prm.BusinessObject.ViewProvider> objProviderList = new ViewProviderFactory(objectContext).Find("LastName = {0} And FirstName = {1} And Inactive = 0", lastName, firstName);
                    if (objProviderList.Count == 1)
                    {
                        return objProviderList[0].PersonUid;
                    }
                    else if (objProviderList.Count > 1)
                    {
                        // Duplicate providers are reported rather than guessed, and the error text
                        // points to the provider list to check.
                        errorMessage += "2 - Could not create the order because of Duplication of Provider data Last Name = " + lastName + " and FirstName = " + firstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                        return Guid.Empty;
                    }
                    else
                    {
                        errorMessage += "2 - Could not create the order because of Provider not found - Last Name = " + lastName + " and FirstName = " + firstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                        return Guid.Empty;
                    }
                }
                else
                {
                    errorMessage += "2 - Could not create the order because of Provider not found - Last Name = " + lastName + " and FirstName = " + firstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                    return Guid.Empty;
                }
            }
            else if (strPersonExternalID != "")
            {
                // The first active provider with this external id is used.
                cyviRix.Prm.BusinessObject.Provider objProvider = new ProviderFactory(objectContext).FindFirst("ExternalID = {0} And Inactive = 0", strPersonExternalID) as cyviRix.Prm.BusinessObject.Provider;
                if (objProvider != null)
                {
                    return objProvider.PersonUid;
                }
                else
                {
                    //the physician not found, then return 0 
                    errorMessage += "2 - Could not create the order because of Provider not found  - Externalid = " + strPersonExternalID + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                    return Guid.Empty;
                }
            }
            else if (obrNode.Name == "OBR")
            {
                // An OBR with no id and incomplete names adds an error, while a PV1 node in the
                // same state adds none. The PV1 fallback in insertNewOrder therefore keeps the
                // OBR's message.
                errorMessage += "2 - Could not create the order because of Provider not found - Last Name = " + lastName + " and FirstName = " + firstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
            }

            // A generic message is added only when no text has been collected yet, for example for
            // a PV1 node with neither id nor names.
            if (errorMessage == "")
            {
                errorMessage += "2 - Could not create the order because of Provider not found - Externalid = " + strPersonExternalID + " Last Name = " + lastName + " and FirstName = " + firstName + "'.";
            }
            return Guid.Empty;
        }
        #endregion

    }

}
