/*
 * Consumes one inbound HL7 ORU result message, already held as XML, by matching its PID to a
 * patient, tying each OBR segment to an observation order and storing each OBX beneath it as an
 * observation value. ConsumeMessage drives the whole flow: it loads the field mapping table into
 * xMapping, resolves the laboratory from the sending partner, then calls processPID, processOBR
 * for each OBR, and finally changeStatus. Raw messages containing "|MIC|", "|ATP|" or "|CYT|"
 * anywhere past the first character are handed whole to ORUR01_TorriFen_Mic instead. processOBR
 * depends on getObservationOrderUid, which may call insertNewOrder and findProvider to build a
 * visit, visit procedure and order, and then on processOBX and insertMessage. The helpers share
 * instance fields set earlier in the same call (labUid, the patient's names, strCPTDesc,
 * labaccessionnumber, errorFlag, errorMessage), and failure reasons pile up in errorMessage until
 * changeStatus writes them out and empties it.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using PQRSUtil;

using Neo.Core;
using Neo.Framework;
using cyviRix.Framework.Types;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// ADTBase supplies the inherited members used here without a declaration in this class:
    /// GetHL7SecondAttributeValue, FindPatient, logErrors and _objContext. All working state lives
    /// in instance fields, so one instance handles one message at a time, and values left from a
    /// previous message stay until they are overwritten.
    /// </summary>
    public class ORUR01_TorriFen : ADTBase, IInterfaceProcessor
    {
        /// <summary>
        /// Laboratory resolved from the sending HL7 partner in ConsumeMessage. Order lookups, new
        /// orders, procedure checks and lab-specific reference ranges all filter on it.
        /// </summary>
        Guid labUid;
        /// <summary>
        /// Set by processOBR: true when no observation order could be found or created for an OBR,
        /// false once an order was handled. ConsumeMessage stops looping over OBR segments as soon
        /// as it is true.
        /// </summary>
        bool errorFlag;
        string errorMessage;
        /// <summary>
        /// Filled by getLabUid and used only to build error and diagnostic text.
        /// </summary>
        string labName;
        /// <summary>
        /// The birth date, last name and first name from the PID, kept so that
        /// getObservationOrderUid can name the patient in its error text. The birth date is cut to
        /// 8 characters by processPID.
        /// </summary>
        string sBirthDate;
        string sLastName;
        string sFirstName;
        string patientExternalID;
        /// <summary>
        /// CPT code read from the OBR by insertNewOrder; insertMessage puts it into the review note
        /// text of a new MessageHL7.
        /// </summary>
        string objCPTCode;
        /// <summary>
        /// Short description of the procedure behind the current order. getObservationOrderUid
        /// clears it to null for each OBR, and it is set again only when a procedure is known.
        /// processOBR uses it to find an existing observation by name and to name a new one.
        /// </summary>
        string strCPTDesc;
        /// <summary>
        /// Visit date parsed from the OBR extract date by insertNewOrder, then used for the visit
        /// search window, a new visit's date and a new order's OrderDateTime.
        /// </summary>
        DateTime visitDate;
        XmlNode pv1Node;
        /// <summary>
        /// Lab accession number from the OBR, cut to 25 characters. Written by insertNewOrder and
        /// again by processOBR.
        /// </summary>
        string labaccessionnumber;

        /// <summary>
        /// Field mapping table for this message type. Each field read passes an XPath into this
        /// document to GetHL7SecondAttributeValue, and the result tells GetHL7FieldValue where to
        /// read in a segment node.
        /// </summary>
        private XmlDocument xMapping = new XmlDocument();

        #region IInterfaceProcessor Members

        /// <summary>
        /// Always reports true to the interface engine.
        /// </summary>
        public bool HandleErrors
        {
            get { return true; }
        }

        /// <summary>
        /// Outbound generation is not supported by this processor; it returns an empty string
        /// whatever the inputs.
        /// </summary>
        public override string GenerateMessage(Neo.Core.ObjectContext parentObjectContext, MessageXmlDefinition messageXmlDefinition, Guid objectUid, string objectType, string actionType, string messageContextXML, Guid hL7ActionTypeObjectUid)
        {

			return "";
        }

        /// <summary>
        /// Entry point for one inbound message. It ends by setting the HL7 message to Processed or
        /// Error through changeStatus, except for the delegated MIC/ATP/CYT path, the early exit on
        /// a missing lab, and exceptions, which leave status handling to the delegate or the
        /// caller.
        /// </summary>
        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {
            // Never incremented, so every OBR passes 1 as the display order of any visit procedure
            // insertNewOrder creates.
            int obrCount = 1;

            // IndexOf(...) > 0 requires the code to appear after the first character. With the
            // delimiters on both sides, only a whole field equal to MIC, ATP or CYT matches. Such
            // a message is processed entirely by ORUR01_TorriFen_Mic, and nothing below runs.
            if (message.HL7Message.RawMessage.IndexOf("|MIC|") > 0 || message.HL7Message.RawMessage.IndexOf("|ATP|") > 0 || message.HL7Message.RawMessage.IndexOf("|CYT|") > 0)
            {
                ORUR01_TorriFen_Mic obj_ORUR01_TorriFen_Mic = new ORUR01_TorriFen_Mic();
                obj_ORUR01_TorriFen_Mic.ConsumeMessage(objectContext, messageXmlDefintion, message);
                return;
            }

            // A fresh mapping document per message, so no nodes from an earlier message's table
            // remain.
            xMapping = new XmlDocument();

            XmlDocument doc = new XmlDocument();

            // The lab is found through the partner that sent the message; Guid.Empty means no
            // laboratory carries the partner's ExternalId.
            labUid = this.getLabUid(objectContext, message.HL7Message.HL7PartnerMessage.HL7PartnerUid);

			// Without a lab no order can be matched, so the message is marked Error at once,
			// before the mapping table or the XML is loaded.
			if (labUid == Guid.Empty)
			{
				errorMessage = "Cannot Find Laboratory " + labName + " for the Message." + message.HL7MessageUid.ToString();
				this.changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
				return;
			}

            // An empty XmlMessage is recorded as an error instead of being parsed; LoadXml would
            // throw on it.
            if (message.XmlMessage != "")
            {

                // Carriage returns, line feeds, tabs and every backslash are stripped from the
                // mapping table before parsing, so a mapping value that needs a backslash loses
                // it.
                xMapping.LoadXml(messageXmlDefintion.FieldMappingTable.Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("\\", ""));
                doc.LoadXml(message.XmlMessage);

                // Only the first PID anywhere in the document is used, even if the message carries
                // several.
                XmlNode pidNode = doc.SelectSingleNode("//PID");

                // Returns Guid.Empty on any failure, with the reason already added to
                // errorMessage.
                Guid patientUid = processPID(objectContext, pidNode, message);

                if (patientUid != Guid.Empty)
                {
                    // The search starts at the document node, so every OBR in the document is
                    // found, in document order.
                    XmlNodeList obrNodeList = doc.SelectNodes(".//OBR");

                    int cntrObr = obrNodeList.Count;

                    for (int i = 0; i < obrNodeList.Count; i++)
                    {
                        // processOBR saves its own changes per OBR. When a later OBR fails, the
                        // earlier ones are already saved even though the message ends up marked
                        // Error.
                        processOBR(objectContext, patientUid, obrNodeList[i], obrCount);

                        // The first OBR without an order stops the loop; the remaining OBR
                        // segments are not processed.
                        if (errorFlag == true)
                            break;
                    }

                    // errorFlag holds the outcome of the last OBR processed. With no OBR segments
                    // the loop never runs and the field keeps its earlier value.
                    if (!errorFlag)
                    {
                        this.changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Processed);
                    }
                    else
                    {
                        this.changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
                    }
                }
                else
                {
                    this.changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
                }

            }
            else
            {
                // Appended rather than assigned, so any text already waiting in errorMessage is
                // kept.
                errorMessage += "XML Message is Blank. ";
                this.changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
            }
        }

        /// <summary>
        /// Two lookups: the partner by its uid, then the first laboratory whose ExternalID equals
        /// the partner's ExternalId. It returns that laboratory's uid and stores its name in
        /// labName, or returns Guid.Empty if no laboratory matches.
        /// </summary>
        private Guid getLabUid(ObjectContext objectContext, Guid partnerUid)
        {
            HL7Partner objHL7Partner = new HL7PartnerFactory(objectContext).FindFirst("HL7PartnerUid = {0}", partnerUid);

            ListLaboratory objListLaboratory = new ListLaboratoryFactory(objectContext).FindFirst("ExternalID = {0}", objHL7Partner.ExternalId);

            if (objListLaboratory != null)
            {
                this.labName = objListLaboratory.Name;

                return objListLaboratory.LaboratoryUid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Reads the patient's identifiers from the PID through the mapping, validates the name and
        /// birth date, and asks FindPatient for a match. It returns the matched PersonUid, or
        /// Guid.Empty with a reason in errorMessage.
        /// </summary>
        private Guid processPID(ObjectContext objectContext, XmlNode pidNode, MessagesToConsume message)
        {
            // The context is placed on the inherited _objContext field before any patient lookup
            // runs.
            _objContext = objectContext;
            try
            {
                if (pidNode != null)
                {
                    // Each of these six reads looks up the mapping entry with this FieldName under
                    // the PID segment and reads that field from pidNode. The names are stored on
                    // the instance; the IDs and SSN are local.
                    string ExternalID = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'patient.ExternalId']", this.xMapping), pidNode);
                    sLastName = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.LastName']", this.xMapping), pidNode);
                    sFirstName = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.FirstName']", this.xMapping), pidNode);
                    sBirthDate = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.Birthdate']", this.xMapping), pidNode);
                    string MedicalRecordNumber = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'patient.MedicalRecordNumber']", this.xMapping), pidNode);
                    string sSocialSecurityNumber = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.SocialSecurityNumber']", this.xMapping), pidNode);
                    // Only the names are trimmed; the birth date and identifiers go to the matcher
                    // as read.
                    sLastName = sLastName.Trim();
                    sFirstName = sFirstName.Trim();

                    // Both names are required. An all-blank name becomes "" after Trim and is
                    // rejected here.
                    if (sLastName == "")
                    {
                        errorMessage = errorMessage + "Last Name - Not Found for patient " + ExternalID;
                        return Guid.Empty;
                    }

                    if (sFirstName == "")
                    {
                        errorMessage = errorMessage + "First Name - Not Found for patient " + ExternalID;
                        return Guid.Empty;
                    }

                    // The birth date must have at least 8 characters and is cut to exactly 8, the
                    // date part. A 14-character timestamp keeps its first 8 characters, while a
                    // 6-character value is rejected.
                    if (sBirthDate.Length < 8)
                    {
                        errorMessage += "Length of Birth Date Should be more than or Equal to 8 Characters";
                        return Guid.Empty;
                    }
                    else if (sBirthDate.Length > 8)
                    {
                        sBirthDate = sBirthDate.Substring(0, 8);
                    }

                    Patient patient = null;

                    // Match keys for FindPatient, all taken from the PID: SSN, external ID, MRN,
                    // the 8-character birth date and the trimmed names.
                    PatientMatchTargets matchTargets = new PatientMatchTargets();

                    matchTargets.KeyValuePairs["SocialSecurityNumber"] = sSocialSecurityNumber;
                    matchTargets.KeyValuePairs["ExternalID"] = ExternalID;
                    matchTargets.KeyValuePairs["MedicalRecordNumber"] = MedicalRecordNumber;
                    matchTargets.KeyValuePairs["BirthDate"] = sBirthDate;
                    matchTargets.KeyValuePairs["LastName"] = sLastName;
                    matchTargets.KeyValuePairs["FirstName"] = sFirstName;

                    // errorMessage is an out argument here, so FindPatient replaces whatever text
                    // the field held before this call.
                    bool found = this.FindPatient(matchTargets, out patient, out errorMessage);

                    if (found == false)
                    {
                        // A failed match is also logged through logErrors, apart from the
                        // HL7MessageError that changeStatus writes later.
                        logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage, "ORU", objectContext, message.HL7MessageUid));
                        return Guid.Empty;
                    }

                    // A successful search can still return no patient; that case gets its own
                    // message naming the external ID and names.
                    if (patient != null)
                    {
                        patientExternalID = ExternalID;
                        return patient.PersonUid;
                    }
                    else
                    {
                        errorMessage = errorMessage + "Patient Not Found with External Id = " + ExternalID + " and Last Name = " + sLastName + " and First Name = " + sFirstName;
                        return Guid.Empty;
                    }
                }
                else
                {
                    // Reached when the XML has no PID element.
                    errorMessage += "HL7 Message is not having the Segment Seperator like Carriage Return OR Line Feed.";
                    return Guid.Empty;
                }
            }

            catch (Exception ex)
            {
                // Exceptions propagate out of ConsumeMessage, which has no handler, so
                // changeStatus does not run for them.
                throw ex;
            }
        }

        /// <summary>
        /// Handles one OBR. It finds or creates its observation order, copies OBR fields onto it,
        /// and, when OBX segments exist, picks or creates a ListObservation, stores every OBX
        /// through processOBX, sets result status and attachment type, and queues a provider
        /// message. Changes are saved only when an order was found; otherwise errorFlag is set and
        /// nothing is saved here.
        /// </summary>
        private void processOBR(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {
            // Also sets strCPTDesc, and may create a visit, visit procedure and order in the
            // context when unsolicited results are allowed.
            Guid objectOrderuid = this.getObservationOrderUid(objectContext, personUid, obrNode, objDisplayOrder);

            if (objectOrderuid != Guid.Empty)
            {
                // The order is loaded by uid even if insertNewOrder just created it in this
                // context and has not saved it yet.
                ObservationOrder objObservationOrder = new ObservationOrderFactory(objectContext).FindUnique("ObservationOrderUid = {0}", objectOrderuid);

                // A non-empty accession number is cut to its first 25 characters before storing;
                // for example, a 30-character value keeps characters 0 through 24. An empty value
                // leaves the order's current number untouched.
                string cyviRixAccesionNumber = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.CyvirixAccessionNumber']", this.xMapping), obrNode);
                if (cyviRixAccesionNumber != "")
                {
                    if (cyviRixAccesionNumber.Length > 25)
                        cyviRixAccesionNumber = cyviRixAccesionNumber.Substring(0, 25);

                    objObservationOrder.CyvirixAccessionNumber = cyviRixAccesionNumber;
                }
                // Overwrites the shared labaccessionnumber field with this OBR's value; the same
                // 25-character limit applies.
                labaccessionnumber = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.LabAccessionNumber']", this.xMapping), obrNode);
                if (labaccessionnumber != "")
                {
                    if (labaccessionnumber.Length > 25)
                        labaccessionnumber = labaccessionnumber.Substring(0, 25);

                    objObservationOrder.LabAccessionNumber = labaccessionnumber;
                }

                // Dates go through convertToDateTime, which expects yyyyMMdd optionally followed
                // by HHmm and seconds.
                string extractDateTime = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ExtractDate']", this.xMapping), obrNode);
                if (extractDateTime != "")
                    objObservationOrder.ExtractDateTime = this.convertToDateTime(extractDateTime);

                // The order date from the message replaces the stored one only when the order
                // already has an OrderDateTime; an order without one keeps none.
                if (objObservationOrder.OrderDateTime.HasValue)
                {
                    string OrderDateTime = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderDate']", this.xMapping), obrNode);
                    if (OrderDateTime != "")
                        objObservationOrder.OrderDateTime = this.convertToDateTime(OrderDateTime);
                }

                // A missing receive date falls back to the current local time.
                string receiveDateTime = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ReceiveDate']", this.xMapping), obrNode);
                if (receiveDateTime != "")
                    objObservationOrder.ReceiveDateTime = this.convertToDateTime(receiveDateTime);
                else
                    objObservationOrder.ReceiveDateTime = DateTime.Now;

                // A missing result date takes the receive date set just above, so ResultDateTime
                // always ends up with a value. insertMessage depends on that when it casts it to
                // DateTime.
                string resultDateTime = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultDate']", this.xMapping), obrNode);
                if (resultDateTime == "")
                    objObservationOrder.ResultDateTime = objObservationOrder.ReceiveDateTime;
                else if (resultDateTime != "")
                    objObservationOrder.ResultDateTime = this.convertToDateTime(resultDateTime);
                else
                    objObservationOrder.ResultDateTime = objObservationOrder.ReceiveDateTime;

                string technician = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Technician']", this.xMapping), obrNode);

                // The prefix is written even when the technician field is empty, leaving just
                // "Technician : ".
                objObservationOrder.Technician = "Technician : " + technician;
                string sResultStatusCode = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultStatusCode']", this.xMapping), obrNode);
                if (sResultStatusCode != "")
                    objObservationOrder.ResultStatusCode = sResultStatusCode;

                // Urgency changes only when the field holds something besides whitespace.
                string urgentID = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.UrgentTypeID']", this.xMapping), obrNode);
                
                if (urgentID.Trim() != "")
                {
                    // The comparison uses the untrimmed value, so only exactly "R" counts as
                    // Routine. Any other non-blank value, " R" with a space included, sets STAT.
                    if (urgentID == "R")
                    {
                        objObservationOrder.UrgentTypeID = (short)ListObservationOrder.UrgentType.Routine;
                    }
                    else
                    {
                        objObservationOrder.UrgentTypeID = (short)ListObservationOrder.UrgentType.STAT;
                    }
                }
                
                // ".//NTE" finds notes at any depth under the OBR. The parent check keeps only NTE
                // nodes directly under the OBR, leaving notes nested under OBX nodes to
                // processOBX.
                XmlNodeList nteNodes = obrNode.SelectNodes(".//NTE");
                string notes = "";
                foreach (XmlNode node in nteNodes)
                {
                    if (node.ParentNode.Name == "OBR")
                    {
                        string note = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Notes']", this.xMapping), node);

                        // Each non-empty note gets a line break, and two spaces follow every note.
                        // Notes "A" and "B" give "A" + NewLine + "  " + "B" + NewLine + "  ", and
                        // an empty note still adds two spaces.
                        if (note != "")
                            note = note + Environment.NewLine;

                        notes += note;
                        notes += "  ";

                    }
                }

                // Assigned on every pass, so an OBR without NTE segments clears any notes the
                // order had.
                objObservationOrder.Notes = notes;

                // All OBX nodes under this OBR, in document order. Their count drives the
                // observation matching below.
                XmlNodeList obxNodes = obrNode.SelectNodes(".//OBX");

                // An OBR without OBX nodes updates only the order header fields, then falls
                // through to clear errorFlag and save.
                if (obxNodes.Count > 0)
                {
                    ListObservation listObservation = null;
                    Guid listObservationUid;

                    // A candidate must be named so that it contains strCPTDesc, which
                    // getObservationOrderUid or insertNewOrder sets, and must have as many items
                    // as this OBR has OBX segments. Each OBX must then match one of its items. The
                    // first candidate that passes is used.
                    if (objObservationOrder.ObservationUid == Guid.Empty)
                    {//Search for Matching Observation

                        // Every observation with this type id is loaded and scanned for each OBR
                        // that has no observation yet.
                        IEntityObjectList<ListObservation> lstObservations = new ListObservationFactory(objectContext).Find("ObservationTypeID = 2", new object[] { });
                        foreach (ListObservation objListObservation in lstObservations)
                        {
                            // String.IndexOf with a string argument compares using the current
                            // culture. Candidates are skipped entirely while strCPTDesc is null,
                            // which happens when the matched order has no VisitProcedure.
                            if (this.strCPTDesc != null && objListObservation.Name.IndexOf(this.strCPTDesc) >= 0 && objListObservation.RelObservationObservationItemObservation.Count == obxNodes.Count)
                            {
                                bool allItemsMatch = true;
                                for (int i = 0; i < obxNodes.Count; i++)//match every item
                                {
                                    bool itemmatch = false;
                                    string itemExternalID = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.ExternalID']", this.xMapping), obxNodes[i]);
                                    string subItemExtId = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'SubExternalID']", this.xMapping), obxNodes[i]);

                                    // The OBX reference range is split the same way processOBX
                                    // stores lab-specific ranges, so the two can be compared.
                                    // "3.5-5.0" gives min "3.5" and max "5.0", "<10" gives max
                                    // "<10", ">60" gives min ">60", and "NEG" gives "NEG" for
                                    // both.
                                    string sReferenceRange = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ReferenceRange']", this.xMapping), obxNodes[i]);
                                    string sReferenceRangeMin = "";
                                    string sReferenceRangeMax = "";
                                    if (sReferenceRange != "")
                                    {
                                        // The dash is tested first and the split is made at the
                                        // first dash, so "-1-2" gives min "" and max "1-2".
                                        if (sReferenceRange.IndexOf("-") > -1)
                                        {
                                            sReferenceRangeMin = sReferenceRange.Substring(0, sReferenceRange.IndexOf("-"));
                                            sReferenceRangeMax = sReferenceRange.Substring(sReferenceRange.IndexOf("-") + 1);
                                        }
                                        else if (sReferenceRange.IndexOf("<") > -1)
                                        {
                                            sReferenceRangeMin = "";
                                            sReferenceRangeMax = sReferenceRange;
                                        }
                                        else if (sReferenceRange.IndexOf(">") > -1)
                                        {
                                            sReferenceRangeMin = sReferenceRange;
                                            sReferenceRangeMax = "";
                                        }
                                        else
                                        {
                                            sReferenceRangeMin = sReferenceRange;
                                            sReferenceRangeMax = sReferenceRange;
                                        }
                                    }
                                    // Both strings start as "" and are only assigned substrings,
                                    // so they are never null here; they are trimmed for the
                                    // comparison below.
                                    if (sReferenceRangeMin != null)
                                        sReferenceRangeMin = sReferenceRangeMin.Trim();
                                    if (sReferenceRangeMax != null)
                                        sReferenceRangeMax = sReferenceRangeMax.Trim();

                                    // j is bounded by the OBX count, which the check above made
                                    // equal to the candidate's item count, so every item index is
                                    // valid.
                                    for (int j = 0; j < obxNodes.Count; j++)
                                    {//Try to match each obx from all obxs for this listobservation
                                        string itemExternalID2 = objListObservation.RelObservationObservationItemObservation[j].ObservationItem.ExternalID;

                                        // Ranges this laboratory has recorded for the candidate
                                        // item. When any exist, a match needs the reference range
                                        // as well as the external ID.
                                        IEntityObjectList<RelObservationItemLaboratory> lstLabSpecificRanges = new RelObservationItemLaboratoryFactory(objectContext).Find("LaboratoryUid={0} and ObservationItemUid={1}", labUid, objListObservation.RelObservationObservationItemObservation[j].ObservationItem.ObservationItemUid);
                                        if (lstLabSpecificRanges.Count > 0)// If Lab Specific ranges is there then check in this table.  (if laboratoryid, ObservationTestID and Referencerange match then match externalid with individualtest instead matching contains string)
                                        {
                                            foreach (RelObservationItemLaboratory labSpecificRange in lstLabSpecificRanges)
                                            {
                                                string sMin = labSpecificRange.StringMin;
                                                string sMax = labSpecificRange.StringMax;

                                                // A lab-specific entry matches when the external IDs
                                                // are equal and either both ranges agree after
                                                // trimming or one of the four range strings is null,
                                                // in which case the ID alone is enough.
                                                if (itemExternalID != null && itemExternalID2 != null && itemExternalID == itemExternalID2)
                                                {
                                                    if (sMin != null && sMax != null && sReferenceRangeMin != null && sReferenceRangeMax != null)
                                                    {
                                                        if (sReferenceRangeMin.Trim() == sMin.Trim() && sReferenceRangeMax.Trim() == sMax.Trim())
                                                        {
                                                            itemmatch = true;
                                                            break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        itemmatch = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Without lab-specific ranges, equal external IDs are
                                            // enough; two nulls also count as equal.
                                            if (itemExternalID == itemExternalID2)
                                            {
                                                itemmatch = true;
                                                break;
                                            }
                                        }

                                    }
                                    // One OBX with no matching item rejects the whole candidate.
                                    if (!itemmatch)
                                    {
                                        allItemsMatch = false;
                                        break;
                                    }
                                }
                                // The first candidate in list order whose items all match is
                                // chosen.
                                if (allItemsMatch)
                                {
                                    listObservation = objListObservation;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // An order already tied to an observation keeps it, with no name or item
                        // matching.
                        listObservation = new ListObservationFactory(objectContext).FindUnique("ObservationUid={0}", objObservationOrder.ObservationUid);
                    }

                    // With no match, a new CPT-type observation is made in the context. Its name
                    // is the procedure description and the OBX count, so "CBC" with 3 OBX gives
                    // "CBC - 3 " with a trailing space, and a null strCPTDesc gives " - 3 ".
                    if (listObservation == null)
                    {
                        listObservation = new ListObservationFactory(objectContext).CreateObject();
                        listObservationUid = Guid.NewGuid();
                        listObservation.ObservationUid = listObservationUid;
                        listObservation.ObservationTypeID = ListObservation.ObservationTypeIDs.CPT;


                        DateTime cur = DateTime.Now;
                        string strTime = cur.Year.ToString().PadLeft(4, '0') +
                        cur.Month.ToString().PadLeft(2, '0') +
                        cur.Day.ToString().PadLeft(2, '0') +
                        cur.Hour.ToString().PadLeft(2, '0') +
                        cur.Minute.ToString().PadLeft(2, '0') +
                        cur.Second.ToString().PadLeft(2, '0') +
                        cur.Millisecond.ToString().PadLeft(3, '0');


                        listObservation.Name = string.Format("{0} - {1} ", this.strCPTDesc, obxNodes.Count);
                    }
                    else
                    {
                        listObservationUid = listObservation.ObservationUid;
                    }

                    // Item links already stored for the observation, read once and passed to every
                    // processOBX call. For a new observation the list is empty, so every OBX
                    // creates a new item.
                    IEntityObjectList<RelObservationObservationItem> relObservationObservationItemlist = new RelObservationObservationItemFactory(objectContext).Find("ObservationUid = {0}", listObservationUid);

                    foreach (XmlNode obxNode in obxNodes)
                    {
                        // Each OBX creates or updates one ObservationValue on this order and links
                        // its item to the observation.
                        processOBX(objectContext, objObservationOrder, obxNode, listObservationUid, relObservationObservationItemlist);
                    }
                    //Insert AttachmentType if it is not there
                    ListAttachmentType listAttachmentType = new ListAttachmentTypeFactory(objectContext).FindFirst("Name  = 'Lab Results'");

                    Guid listattachmentuid;

                    // The "Lab Results" attachment type is created once if absent and reused after
                    // that.
                    if (listAttachmentType == null)
                    {
                        listAttachmentType = new ListAttachmentTypeFactory(objectContext).CreateObject();
                        listattachmentuid = Guid.NewGuid();
                        listAttachmentType.AttachmentTypeUid = listattachmentuid;
                        listAttachmentType.Name = "Lab Results";
                        listAttachmentType.DisplayTypeID = ListAttachmentType.DisplayTypeIDs.Normal;
                    }
                    else
                    {
                        listattachmentuid = listAttachmentType.AttachmentTypeUid;
                    }
                    // The order is tied to the chosen observation, which also makes the next
                    // result for this order skip the matching search.
                    objObservationOrder.ObservationUid = listObservationUid;

                    // sResultStatusCode is the OBR value. Only "F" moves the order to NeedReview;
                    // any other value, including an empty one, resets it to Ordered, even after a
                    // review.
                    if (sResultStatusCode == "F")
                    {
                        // If Result status code has already 'Reviewed'(9), No need to 'Need Review'(7)
                        if (objObservationOrder.ResultStatusID != (int)ListObservationOrder.ResultStatusIDs.Reviewed)
                        {
                            objObservationOrder.ResultStatusID = (short)ListObservationOrder.ResultStatusIDs.NeedReview;
                        }
                    }
                    else
                    {
                        objObservationOrder.ResultStatusID = (short)ListObservationOrder.ResultStatusIDs.Ordered;
                    }
                    objObservationOrder.AttachmentTypeUid = listattachmentuid;
                    objObservationOrder.LastModifiedDate = DateTime.Now;

                    objObservationOrder.ElectronicResult = true;

                    // insertMessage runs only while errorFlag is clear; it notifies the ordering
                    // provider.
                    if (!this.errorFlag)
                    {
                        this.insertMessage(objectContext, objObservationOrder);
                    }
                }
                // Reaching this point means an order was found, so the flag is cleared even when
                // the OBR had no OBX nodes.
                errorFlag = false;
            }
            else
            {
                // Makes ConsumeMessage stop after this OBR and mark the message Error.
                errorFlag = true;
            }
            // Saving here commits each OBR on its own; the final status is saved separately by
            // changeStatus.
            if (!errorFlag)
            {
                objectContext.SaveChanges(true);
            }
        }

        /// <summary>
        /// Finds the existing order for an OBR by tracking number, patient and lab, or, when
        /// unsolicited processing is enabled, builds one through insertNewOrder. It returns the
        /// order uid, or Guid.Empty with a reason added to errorMessage.
        /// </summary>
        private Guid getObservationOrderUid(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {
            // Cleared first, so a description from the previous OBR cannot carry over; it is set
            // again below only when a procedure is known.
            this.strCPTDesc = null;
            //Check whether Unsolicited is there or not
            string processingUnsoliciatedMessages = this.getUnsoliciated();

            //Check wheter Tracking number is there
            //Get the values in the variables and check for the existance of value

            string trackingNumber = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.TrackingNum']", this.xMapping), obrNode);

            // With no tracking number, the only way forward is an unsolicited order; otherwise the
            // OBR fails.
            if (trackingNumber == "")
            {
                ListLaboratory objListLaboratoryName = new ListLaboratoryFactory(objectContext).FindUnique("LaboratoryUid = {0}", labUid);

                //If unsolicited process is true then insert a new order
                if (processingUnsoliciatedMessages.ToLower() == "true")
                {
                    //Insert new order
                    return this.insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder);
                }
                else
                {
                    // The birth date is parsed by convertToDateTime only to format it into the
                    // text.
                    this.errorMessage = this.errorMessage + "Could not find Tracking Number in the message From the Laboratory." + this.labName + "For the Patient LastName = " + this.sLastName + " and FirstName = " + this.sFirstName + " and dob = " + this.convertToDateTime(this.sBirthDate);
                    return Guid.Empty;
                }

            }
            // Orders are narrowed by tracking number, patient and lab together.
            IEntityObjectList<ObservationOrder> temptablelist = new ObservationOrderFactory(objectContext).Find("TrackingNum = {0} And PatientUid = {1} And LaboratoryUid = {2}", trackingNumber, personUid, labUid);
            // Exactly one match is used directly, with no check of its procedure.
            if (temptablelist.Count == 1)
            {
                // The description is set only when the order has a visit procedure; without one,
                // processOBR cannot match an existing observation by name.
                if (temptablelist[0].VisitProcedure != null)
                    this.strCPTDesc = temptablelist[0].VisitProcedure.Procedure.ShortDescription;
                return temptablelist[0].ObservationOrderUid;
            }
            else if (temptablelist.Count > 1)//Heavy Load operation execute only when duplicate tracking numbers found
            {
                // With several orders on one tracking number, the OBR's observation ID picks the
                // order whose procedure Code or ExternalID equals it; the first such order wins.
                string obsExternalID = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.ExternalID']", this.xMapping), obrNode);
                foreach (ObservationOrder tempTable in temptablelist)
                {
                    // Orders without a visit procedure can never be picked on this path.
                    if (tempTable.VisitProcedure != null && (tempTable.VisitProcedure.Procedure.Code == obsExternalID || tempTable.VisitProcedure.Procedure.ExternalID == obsExternalID))
                    {
                        this.strCPTDesc = tempTable.VisitProcedure.Procedure.ShortDescription;
                        return tempTable.ObservationOrderUid;
                    }
                }
            }

            ListLaboratory objListLaboratoryName1 = new ListLaboratoryFactory(objectContext).FindUnique("LaboratoryUid = {0}", labUid);

            //If unsolicited process is true then insert a new order
            if (processingUnsoliciatedMessages.ToLower() == "true")
            {
                //Insert new order
                return this.insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder);
            }
            else
            {
                // Reached when no order matched and unsolicited processing is off.
                this.errorMessage = this.errorMessage + "Could not find Observation for Laboraotory : " + this.labName + ", Tracking number " + trackingNumber + ", For the Patient LastName = " + this.sLastName + " and FirstName = " + this.sFirstName + " and dob = " + this.convertToDateTime(this.sBirthDate);
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Reads the ProcessUnsolicated attribute from the mapping's root element; callers compare
        /// it with "true" in any letter case.
        /// </summary>
        public string getUnsoliciated()
        {
            // SelectSingleNode("ORU") on the document matches only a root element named ORU.
            XmlElement treeElement = (XmlElement)this.xMapping.SelectSingleNode("ORU");
            if (treeElement != null)
            {
                // GetAttribute returns an empty string when the attribute is absent, so a missing
                // setting disables unsolicited orders.
                return treeElement.GetAttribute("ProcessUnsolicated");
            }
            return "";
        }

        //Insert New Order
        private Guid insertNewOrder(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {
            // insertNewOrder finds or builds an order for an unsolicited result. It requires a CPT
            // code with one active procedure for this lab, a lab accession number, a resolvable
            // provider and an extract date. It reuses a matching open order or a recent visit when
            // it can; otherwise it creates a visit, a visit procedure and an order in the context,
            // to be saved by processOBR. objIsCompleted records that a recent visit already has a
            // finished order for this procedure, which forces a new visit.
            bool objIsCompleted = false;

            // The OBR observation ID is read as the CPT code and kept on the instance for
            // insertMessage's review note.
            objCPTCode = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.ExternalID']", this.xMapping), obrNode);
            //trim
            objCPTCode = objCPTCode.Trim();

            if (objCPTCode == "")
            {
                errorMessage += "CPT Code not found in the Result, so could not create new order. ";
                return Guid.Empty;
            }

            // This first query only confirms the code exists as an active procedure at all, so the
            // error text can tell "not in the list" apart from "not for this lab".
            IEntityObjectList<ListProcedure> lstProcs = new ListProcedureFactory(objectContext).Find("ExternalID = {0} And Inactive = 0", objCPTCode);

            ListProcedure objListProcedure = null;

            if (lstProcs.Count == 0)
            {
                errorMessage = errorMessage + "CPT Code '" + objCPTCode + "' not found in the PRM, so could not create new order. Please check in 'Desktop->Tools->List Editor->Clinical->Procedure Code' that the CPT code '" + objCPTCode + "' exists. ";
                return Guid.Empty;
            }

            IEntityObjectList<ListProcedure> lstLabProcedures = new ListProcedureFactory(objectContext).Find("ExternalID = {0} And LaboratoryUid = {1} And Inactive = 0", objCPTCode, labUid);

            // Exactly one active procedure for this code and lab is required; zero or several are
            // errors.
            if (lstLabProcedures.Count == 0)
            {
                errorMessage = errorMessage + "CPT Code '" + objCPTCode + "' not belongs to the Lab " + labName + " , so could not create new order. Please check in 'Desktop->Tools->List Editor->Clinical->Procedure Code' that the CPT code '" + objCPTCode + "' exists. ";
                return Guid.Empty;
            }
            else if (lstLabProcedures.Count == 1)
            {
                objListProcedure = lstLabProcedures[0];
            }
            else if (lstLabProcedures.Count > 1)
            {
                errorMessage = errorMessage + "Multiple CPT Codes are mapped to the same Lab '" + this.labName;
                return Guid.Empty;
            }

            // By now one of the three branches has returned or set the procedure.
            if (objListProcedure == null)
            {
                errorMessage = errorMessage + "CPT Code '" + objCPTCode + "' not belongs to the Lab " + labName + " , so could not create new order. Please check in 'Desktop->Tools->List Editor->Clinical->Procedure Code' that the CPT code '" + objCPTCode + "' exists. ";
                return Guid.Empty;
            }

            // Set here so processOBR can match or name the observation for this new order.
            strCPTDesc = objListProcedure.ShortDescription;

            //Laboratory AccessionNumber is Mandatory

            this.labaccessionnumber = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.LabAccessionNumber']", this.xMapping), obrNode);

            // A new order cannot be made without the accession number, which the existing-order
            // search below depends on.
            if (labaccessionnumber == "")
            {
                errorMessage += "1 - lab accession number not found in the Result, so could not process the message. ";
                return Guid.Empty;
            }
            else if (labaccessionnumber.Length > 25)
            {
                // The same 25-character limit as in processOBR.
                labaccessionnumber = labaccessionnumber.Substring(0, 25);
            }

            // findProvider writes its own reason to errorMessage, replacing the text there, before
            // returning Guid.Empty.
            Guid providerUid = findProvider(objectContext, obrNode);

            if (providerUid == Guid.Empty)
            {
                return Guid.Empty;
            }

            // The extract date serves as the visit date. It is only required after the accession
            // search below, so an existing order can still be returned when the date is missing.
            string visitDateTime = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ExtractDate']", this.xMapping), obrNode);

            Visit objVisit = null;
            VisitProcedure objPOVisitProcedure = null;

            //Get ObservationOrder by LabAccessionNumber|PatientUid|VisitProvider Next Impnotes based on Performed or not
            IEntityObjectList<ObservationOrder> lstExistingObsOrder = new ObservationOrderFactory(objectContext).Find("LabAccessionNumber={0} and PatientUid={1} and OrderProviderUid={2}", labaccessionnumber, personUid, providerUid);

            // An earlier order with this accession number, patient and ordering provider is reused
            // when its visit procedure is still unperformed and uses the same procedure.
            if (lstExistingObsOrder.Count >= 1)
            {
                foreach (ObservationOrder obsOrder in lstExistingObsOrder)
                {
                    if (obsOrder.VisitProcedure != null)
                    {
                        VisitProcedure visitProcedure = new VisitProcedureFactory(objectContext).FindFirst("IsPerformed = 0 and VisitProcedureUid={0} and ProcedureUid={1}", obsOrder.VisitProcedure.VisitProcedureUid, objListProcedure.ProcedureUid);
                        if (visitProcedure != null)
                        {
                            return obsOrder.ObservationOrderUid;
                        }
                    }
                }
            }

            //Check for a visit within the last six months, and create order with exisiting visit and visit procedure.
            if (visitDateTime != "")
            {
                // The window covers six calendar months back from the visit date, both ends
                // included.
                visitDate = this.convertToDateTime(visitDateTime);

                DateTime dtVisitMinus6Months = visitDate.AddMonths(-6);

                IEntityObjectList<Visit> lstVisits = new VisitFactory(objectContext).Find("PatientUid = {0} AND ProviderUid = {1} and VisitDate >= {2} and VisitDate <= {3}", personUid, providerUid, dtVisitMinus6Months, visitDate);

                // Newest visit first, so the first usable visit procedure found is the most
                // recent, and lstVisits[0] is the latest visit.
                lstVisits.Sort("VisitDate", SortDirection.Descending);

                foreach (Visit temp in lstVisits)
                {
                    //Look for visit procedure not performed with the same procedure uid and unprocessed
                    VisitProcedure visitProcedure = new VisitProcedureFactory(objectContext).FindFirst("IsPerformed = 0 and VisitUid={0} and ProcedureUid={1} and IsDelete = 0", temp.VisitUid, objListProcedure.ProcedureUid);

                    // A visit with an unperformed, undeleted procedure of this kind may already
                    // carry the order for this result.
                    if (visitProcedure != null)
                    {
                        ObservationOrder obsOrder = new ObservationOrderFactory(objectContext).FindFirst("VisitProcedure.IsPerformed = 0 and VisitUid={0} and VisitProcedureUid={1}", visitProcedure.VisitUid, visitProcedure.VisitProcedureUid);
                        if (obsOrder != null)
                        {
                            // The order is reused if it has not reached NeedReview, or if it has
                            // and carries the same accession number. Otherwise it is finished, and
                            // a new visit will be used.
                            if (obsOrder.ResultStatusID < (int)ListObservationOrder.ResultStatusIDs.NeedReview || (obsOrder.ResultStatusID >= (int)ListObservationOrder.ResultStatusIDs.NeedReview && obsOrder.LabAccessionNumber == labaccessionnumber))
                                return obsOrder.ObservationOrderUid;
                            else
                                objIsCompleted = true;// If visitprocedure is already processed, So donot get visit object from the below.
                        }
                    }
                }

                // Use the latest visit unless an already processed order was found
                if (lstVisits.Count > 0 && !objIsCompleted)
                {
                    // The latest visit in the window takes the new procedure and order.
                    objVisit = lstVisits[0];
                }
            }
            else
            {
                errorMessage = errorMessage + "Visit Date  not found in OBR.7 segment, so could not create visit.";
                return Guid.Empty;
            }

            Guid functionalvisituid;

            // A new visit is created when none was found or a finished order was seen. It is
            // marked completed, uses the lab visit type, and needs no superbill.
            if (objVisit == null)
            {
                objVisit = new VisitFactory(objectContext).CreateObject();

                functionalvisituid = Guid.NewGuid();

                objVisit.VisitUid = functionalvisituid;
                objVisit.ProviderUid = providerUid;
                objVisit.PatientUid = personUid;
                objVisit.SuperbillRequired = false;
                objVisit.VisitDate = visitDate;
                objVisit.IsCompleted = true;
                objVisit.VisitTypeUid = SystemGuid.VisitType_Lab;
            }
            else
            {
                functionalvisituid = objVisit.VisitUid;
            }

            string serviceSiteID = null; ;

            // The service site is read only when pv1Node holds a node, and applied only when a
            // site with that ExternalID exists.
            if (pv1Node != null)
            {
                serviceSiteID = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'VisitServiceSite']", this.xMapping), pv1Node);
            }
            if (serviceSiteID != null)
            {
                ListServiceSite objListServicesite = new ListServiceSiteFactory(objectContext).FindFirst("ExternalID={0}", serviceSiteID);

                if (objListServicesite != null)
                {
                    objVisit.ServiceSiteUid = objListServicesite.ServiceSiteUid;
                }
            }

            // Skipped after a finished order was seen, since the visit is then new and cannot hold
            // a procedure yet.
            if (!objIsCompleted)
            {
                objPOVisitProcedure = new VisitProcedureFactory(objectContext).FindFirst("IsPerformed = 0 And VisitUid = {0} And ProcedureUid = {1} and IsDelete = 0 ", functionalvisituid, objListProcedure.ProcedureUid);
            }

            Guid objvisitprocudreuid;

            // A new unperformed procedure uses the caller's display order and is named from the
            // procedure, so code X1 with description "Panel" gives "(X1) Panel".
            if (objPOVisitProcedure == null)
            {
                objPOVisitProcedure = new VisitProcedureFactory(objectContext).CreateObject();
                objvisitprocudreuid = Guid.NewGuid();
                objPOVisitProcedure.IsPerformed = false;
                objPOVisitProcedure.VisitProcedureUid = objvisitprocudreuid;
                objPOVisitProcedure.VisitUid = functionalvisituid;
                objPOVisitProcedure.Unit = (int)UnitTypes.Units;
                objPOVisitProcedure.DisplayOrder = objDisplayOrder;
                objPOVisitProcedure.SetProcedure(objListProcedure);
                objPOVisitProcedure.Name = "(" + objListProcedure.Code + ") " + objListProcedure.ShortDescription;
            }
            else
            {
                objvisitprocudreuid = objPOVisitProcedure.VisitProcedureUid;
            }

            // An unperformed order for this patient, visit, procedure and lab is reused before a
            // new one is made.
            ObservationOrder newObservationOrder = new ObservationOrderFactory(objectContext).FindFirst("VisitProcedure.IsPerformed = 0 AND PatientUid = {0} AND VisitUid = {1} AND VisitProcedureUid = {2} And LaboratoryUid = {3}", personUid, functionalvisituid, objvisitprocudreuid, labUid);
            if (newObservationOrder == null)
            {
                // A new order starts as Ordered with the visit date as its order date; processOBR
                // fills the rest and saves.
                newObservationOrder = new ObservationOrderFactory(objectContext).CreateObject();
                Guid objobservationorderuid = Guid.NewGuid();
                newObservationOrder.ObservationOrderUid = objobservationorderuid;
                newObservationOrder.PatientUid = personUid;
                newObservationOrder.VisitUid = functionalvisituid;
                newObservationOrder.VisitProcedureUid = objvisitprocudreuid;
                newObservationOrder.LaboratoryUid = labUid;
                newObservationOrder.ResultStatusID = (short)ListObservationOrder.ResultStatusIDs.Ordered;
                newObservationOrder.OrderProviderUid = providerUid;
                newObservationOrder.OrderDateTime = visitDate;
                return objobservationorderuid;
            }
            else
            {
                return newObservationOrder.ObservationOrderUid;
            }
        }

        /// <summary>
        /// Resolves the ordering provider from an OBR or PV1 node. It tries the provider external
        /// ID first and falls back to the first and last name, needing exactly one active provider
        /// either way. errorMessage is assigned, not appended, so earlier text is lost on failure.
        /// </summary>
        private Guid findProvider(ObjectContext objectContext, XmlNode obrNode)
        {
            string orderingProviderID = null;
            string lastName = null;
            string firstName = null;
            // The node name selects which segment's mappings are read; processOBR always passes an
            // OBR node here.
            if (obrNode.Name == "OBR")
            {
                orderingProviderID = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.ExternalID']", this.xMapping), obrNode);

                lastName = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.LastName']", this.xMapping), obrNode);
                firstName = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.FirstName']", this.xMapping), obrNode);
            }
            else if (obrNode.Name == "PV1")
            {
                orderingProviderID = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.ExternalID']", this.xMapping), obrNode);

                lastName = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.LastName']", this.xMapping), obrNode);
                firstName = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.FirstName']", this.xMapping), obrNode);
            }

            // An empty provider ID goes straight to the name lookup, which needs both names
            // present after trimming.
            if (orderingProviderID == "")
            {
                if ((lastName.Trim() != "") && (firstName.Trim() != ""))
                {
                    IEntityObjectList<ViewProvider> objProvider = new ViewProviderFactory(objectContext).Find("LastName = {0} And FirstName = {1} And Inactive = 0", lastName, firstName);

                    if (objProvider.Count == 1)
                    {
                        return objProvider[0].PersonUid;
                    }
                    else if (objProvider.Count > 1)
                    {
                        errorMessage = " Could not create the order because of Duplication of Provider data Last Name = " + lastName + " and FirstName = " + firstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                        return Guid.Empty;
                    }
                    else
                    {
                        errorMessage = " Could not create the order because of Provider not found - Last Name = " + lastName + " and FirstName = " + firstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                        return Guid.Empty;
                    }
                }
                else
                {
                    errorMessage = " Could not create the order because of Provider not found - Last Name = " + lastName + " and FirstName = " + firstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                    return Guid.Empty;
                }
            }
            else
            {
                // Exactly one active provider with this external ID is accepted; several are an
                // error.
                IEntityObjectList<ViewProvider> objProvider = new ViewProviderFactory(objectContext).Find("ExternalID = {0} And Inactive = 0", orderingProviderID);

                if (objProvider.Count == 1)
                {
                    return objProvider[0].PersonUid;
                }
                else if (objProvider.Count > 1)
                {
                    errorMessage = " Could not create the order because of Duplication of Provider data Provider ID = " + orderingProviderID + " Last Name = " + lastName + " and FirstName = " + firstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                    return Guid.Empty;
                }
                else
                {
                    // When the ID matches no one, the name lookup is tried instead of failing at
                    // once.
                    if ((lastName.Trim() != "") && (firstName.Trim() != ""))
                    {
                        IEntityObjectList<ViewProvider> objProvider1 = new ViewProviderFactory(objectContext).Find("LastName = {0} And FirstName = {1} And Inactive = 0", lastName, firstName);

                        if (objProvider1.Count == 1)
                        {
                            return objProvider1[0].PersonUid;
                        }
                        else if (objProvider1.Count > 1)
                        {
                            errorMessage = " Could not create the order because of Duplication of Provider data Last Name = " + lastName + " and FirstName = " + firstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                            return Guid.Empty;
                        }
                        else
                        {
                            errorMessage = " Could not create the order because of Provider not found - Last Name = " + lastName + " and FirstName = " + firstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                            return Guid.Empty;
                        }
                    }
                    else
                    {
                        errorMessage = " Could not create the order because of Provider not found - Last Name = " + lastName + " and FirstName = " + firstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                        return Guid.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Notifies the ordering provider about the result. It reuses or creates a patient message
        /// with a per-lab header, links it to the order, adds the provider as a recipient and
        /// attaches a review note. Nothing is sent when the provider has no UserPRM record.
        /// </summary>
        private void insertMessage(ObjectContext objectContext, ObservationOrder objObservationOrder)
        {
            ListMessageUrgency objListmessageurgency;

            UserPRM userprm = new UserPRMFactory(objectContext).FindFirst("PersonUid = {0}", objObservationOrder.OrderProviderUid);

            if (userprm == null)
            {
                return;
            }

            // Existing links for this order. A link whose message header matches means the
            // notification already exists and nothing more is added.
            IEntityObjectList<RelMessageHL7ObservationOrder> relMessageHL7ObservationOrders = new RelMessageHL7ObservationOrderFactory(objectContext).Find("ObservationOrderUid = {0}", objObservationOrder.ObservationOrderUid);
            RelMessageHL7ObservationOrder relmessageHL7ObservationOrder = null;

            // With a laboratory named "Lab A", the header is "Result received from Lab A. ",
            // trailing space included; matching depends on this exact text.
            string messageheader = "Result received from " + objObservationOrder.Laboratory.Name + ". ";

            foreach (RelMessageHL7ObservationOrder relTemp in relMessageHL7ObservationOrders)
            {
                if (relTemp.Message.Message.Header == messageheader)
                {
                    relmessageHL7ObservationOrder = relTemp;
                    break;
                }
            }

            if (relmessageHL7ObservationOrder == null)
            {
                Guid messageuid = Guid.Empty;

                // A patient message of the HL7 type with the same header is shared across orders
                // from the same lab; only when none exists is a new one created.
                Message message = new MessageFactory(objectContext).FindFirst("PersonUid = {0} And MessageTypeUid = {1} And Header = {2}", objObservationOrder.PatientUid, MessageHL7.MessageType, messageheader);

                if (message == null)
                {
                    messageuid = Guid.NewGuid();
                    //Create new Message

                    message = new MessageFactory(objectContext).CreateObject();
                    message.MessageUid = messageuid;
                    message.PersonUid = objObservationOrder.PatientUid;
                    message.MessageTypeUid = MessageHL7.MessageType;
                    message.Header = messageheader;
                    objListmessageurgency = new ListMessageUrgencyFactory(objectContext).FindFirst("Name = 'Routine'");
                    message.MessageUrgencyUid = objListmessageurgency.MessageUrgencyUid;
                    // processOBR always sets ResultDateTime before calling here, so the cast to
                    // DateTime has a value to read.
                    message.CreatedDateTime = (DateTime)objObservationOrder.ResultDateTime;
                }
                else
                {
                    messageuid = message.MessageUid;
                }

                // A new link is made for this order whether the message was found or created.
                relmessageHL7ObservationOrder = new RelMessageHL7ObservationOrderFactory(objectContext).CreateObject();
                relmessageHL7ObservationOrder.RelMessageHL7ObservationOrderUid = Guid.NewGuid();
                relmessageHL7ObservationOrder.MessageUid = messageuid;
                relmessageHL7ObservationOrder.ObservationOrderUid = objObservationOrder.ObservationOrderUid;
                relmessageHL7ObservationOrder.LastModifiedDate = DateTime.UtcNow;

                // The ordering provider becomes a recipient unless already listed on the message.
                MessageUser messageuser = new MessageUserFactory(objectContext).FindFirst("UserUid = {0} And MessageUid = {1}", objObservationOrder.OrderProviderUid, messageuid);

                if (messageuser == null)
                {
                    messageuser = new MessageUserFactory(objectContext).CreateObject();
                    messageuser.MessageUserUid = Guid.NewGuid();

                    messageuser.UserUid = objObservationOrder.OrderProviderUid;
                    messageuser.MessageUid = messageuid;
                    messageuser.LastModifiedDate = DateTime.UtcNow;
                }

                // Only the first order linked to a message gets a MessageHL7 record; later orders
                // sharing the message reuse that record.
                MessageHL7 messageHL7 = new MessageHL7Factory(objectContext).FindFirst("MessageUid = {0}", messageuid);

                if (messageHL7 == null)
                {
                    messageHL7 = new MessageHL7Factory(objectContext).CreateObject();
                    messageHL7.MessageUid = messageuid;
                    messageHL7.ObservationOrderUid = objObservationOrder.ObservationOrderUid;
                    // messageheader is reused here for the review text; the message header was
                    // already stored above.
                    messageheader = "Review Result Data Test: " + this.objCPTCode + ". ";
                    // The review note is stored as an RTF string that wraps the "Review Result
                    // Data Test" line holding the CPT code.
                    messageHL7.ReviewNotes = "{\\rtf1\\ansi\\ansicpg1252\\deff0{\\fonttbl{\\f0\\fnil\\fcharset0 Microsoft Sans Serif;}}  \\viewkind4\\uc1\\pard\\lang1033\\f0\\fs17 " + messageheader + "\\par  }  ";
                    messageHL7.LastModifiedDate = DateTime.UtcNow;
                }
            }
        }

        /// Process OBX
        private void processOBX(ObjectContext objectContext, ObservationOrder objOO, XmlNode obxNode, Guid listObservationUid, IEntityObjectList<RelObservationObservationItem> objRelObservationObservationItemlist)
        {
            // processOBX stores one OBX as an ObservationValue on the order. It finds the
            // observation item by external ID or name among the observation's linked items,
            // creating a new item if none matches, then creates or updates the value and adds a
            // lab-specific range and an observation-item link when they are missing. Each new
            // record is added to the context and saved by processOBR.
            ListObservationItem objListObservationItem;

			System.Guid listObservationItemUid = Guid.Empty;

            // The external ID, name and measurement come from the OBX mapping; name and
            // measurement are used only for a new item.
            string obsExternalID = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.ExternalID']", this.xMapping), obxNode);

            string obsName = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.Name']", this.xMapping), obxNode);

            string observationItemMeasurement = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationItem.Measurement']", this.xMapping), obxNode);

            // The first linked item whose external ID equals the OBX ID, or whose name equals the
            // trimmed OBX name, is used.
            foreach (RelObservationObservationItem objRelObservationObservationItem in objRelObservationObservationItemlist)
            {

                if (objRelObservationObservationItem.ObservationItem.ExternalID == obsExternalID || objRelObservationObservationItem.ObservationItem.Name == obsName.Trim())
                {
                    listObservationItemUid = objRelObservationObservationItem.ObservationItem.ObservationItemUid;
                    break;
                }
            }

            // With no match, a new item is created even if another observation already has an item
            // with this external ID.
            if (listObservationItemUid == Guid.Empty)
            {
                listObservationItemUid = Guid.NewGuid();

                objListObservationItem = new ListObservationItemFactory(objectContext).CreateObject();
                objListObservationItem.ObservationItemUid = listObservationItemUid;
                objListObservationItem.ExternalID = obsExternalID;

                if (obsName != "")
                {
                    objListObservationItem.Name = obsName;
                }
                if (observationItemMeasurement != "")
                {
                    objListObservationItem.Measurement = observationItemMeasurement;
                }
            }

            // One value per order, item and lab: a repeated result for the same item updates the
            // existing value instead of adding one.
            ObservationValue objObservationValue = new ObservationValueFactory(objectContext).FindFirst("ObservationOrderUid = {0} And ObservationItemUid = {1} AND LaboratoryUid = {2}", objOO.ObservationOrderUid, listObservationItemUid, objOO.LaboratoryUid);

            if (objObservationValue == null)
            {
                objObservationValue = new ObservationValueFactory(objectContext).CreateObject();
                objObservationValue.ObservationValueUid = System.Guid.NewGuid();
                objObservationValue.ObservationOrderUid = objOO.ObservationOrderUid;
                objObservationValue.LaboratoryUid = objOO.LaboratoryUid;
                objObservationValue.ObservationItemUid = listObservationItemUid;
                objObservationValue.Name = obsName;
                objObservationValue.VisitUid = objOO.VisitUid;
            }

            objObservationValue.LastModifiedDate = DateTime.Now;

            // A missing display order becomes 0. int.Parse throws on non-numeric text, ending the
            // whole message with an exception.
            string displayOrder = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.DisplayOrder']", this.xMapping), obxNode);

            if (displayOrder == "")
            {
                displayOrder = "0";
            }
            objObservationValue.DisplayOrder = int.Parse(displayOrder);

            string observationvalue = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationValue']", this.xMapping), obxNode);

            if (observationvalue != "")
            {
                objObservationValue.ObservationValue = observationvalue;
            }
            else
            {
                objObservationValue.ObservationValue = "";
            }

            // The range is stored as received; it is split only when a new lab-specific range is
            // created below.
            string referenceRange = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ReferenceRange']", this.xMapping), obxNode);
            if (referenceRange != "")
            {
                objObservationValue.ReferenceRange = referenceRange;
            }

            string abnormalFlagCode = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.AbnormalFlagCode']", this.xMapping), obxNode);
            if (abnormalFlagCode != "")
            {
                // Only the first character of the abnormal flag is kept, so "HH" is stored as "H".
                if (abnormalFlagCode.Length > 1)
                {
                    objObservationValue.AbnormalFlagCode = abnormalFlagCode.Substring(0, 1);
                }
                else
                {
                    objObservationValue.AbnormalFlagCode = abnormalFlagCode;
                }
            }

            string resultStatusCode = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ResultStatusCode']", this.xMapping), obxNode);
            if (resultStatusCode != "")
            {
                objObservationValue.ResultStatusCode = resultStatusCode;
            }

            // A missing OBX date-time falls back to the current local time.
            string dateTimeValue = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.DateTimeValue']", this.xMapping), obxNode);
            if (dateTimeValue != "")
            {
                objObservationValue.DateTimeValue = this.convertToDateTime(dateTimeValue);
                objObservationValue.DateTimeValue = this.convertToDateTime(dateTimeValue);
            }
            else
            {
                objObservationValue.DateTimeValue = DateTime.Now;
            }

            // Notes come from NTE nodes under this OBX, using the OBX-NTE mapping, and are joined
            // as in processOBR: a line break after each non-empty note and two spaces after every
            // note.
            XmlNodeList nteNodes = obxNode.SelectNodes(".//NTE");
            string notes = "";
            foreach (XmlNode node in nteNodes)
            {
                string note = CommonBase.GetHL7FieldValue(base.GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX-NTE']/HL7FieldMapping[@FieldName = 'ObservationValue.Notes']", this.xMapping), node);

                if (note != "")
                    note = note + Environment.NewLine;

                notes += note;
                notes += "  ";

            }
            if (notes != "")
            {
                objObservationValue.Notes = notes;
            }
            else
            {
                objObservationValue.Notes = "";
            }

            //Now Save Laboratory Specific Reference Range against the SYSTEM and  TEST

            RelObservationItemLaboratory objLabSpecificTestRange = new RelObservationItemLaboratoryFactory(objectContext).FindFirst("LaboratoryUid = {0} And ObservationItemUid = {1}", objOO.LaboratoryUid, listObservationItemUid);

            // A lab-specific range is written only the first time this lab reports this item.
            // Later results with a different range leave it unchanged, and processOBR's
            // observation matching compares against this first range.
            if (objLabSpecificTestRange == null)
            {
                objLabSpecificTestRange = new RelObservationItemLaboratoryFactory(objectContext).CreateObject();
                objLabSpecificTestRange.RelObservationItemLaboratoryUid = Guid.NewGuid();
                objLabSpecificTestRange.LaboratoryUid = objOO.LaboratoryUid;
                objLabSpecificTestRange.ObservationItemUid = listObservationItemUid;

                // Split as in processOBR: at the first dash into min and max; a "<" value goes to
                // max only, a ">" value to min only; anything else goes to both.
                if (referenceRange != "")
                {
                    if (referenceRange.IndexOf("-") > -1)
                    {
                        objLabSpecificTestRange.StringMin = referenceRange.Substring(0, referenceRange.IndexOf("-"));
                        objLabSpecificTestRange.StringMax = referenceRange.Substring(referenceRange.IndexOf("-") + 1);
                    }
                    else if (referenceRange.IndexOf("<") > -1)
                    {
                        objLabSpecificTestRange.StringMin = "";
                        objLabSpecificTestRange.StringMax = referenceRange;
                    }
                    else if (referenceRange.IndexOf(">") > -1)
                    {
                        objLabSpecificTestRange.StringMin = referenceRange;
                        objLabSpecificTestRange.StringMax = "";
                    }
                    else
                    {
                        objLabSpecificTestRange.StringMin = referenceRange;
                        objLabSpecificTestRange.StringMax = referenceRange;
                    }
                }
                else
                {
                    objLabSpecificTestRange.StringMin = "";
                    objLabSpecificTestRange.StringMax = "";
                }

            }

            // The item is linked to the observation once, with this OBX's display order; an
            // existing link keeps its order.
            RelObservationObservationItem objRelObsListItem = new RelObservationObservationItemFactory(objectContext).FindFirst("ObservationItemUid  = {0} And ObservationUid = {1}", listObservationItemUid, listObservationUid);

            if (objRelObsListItem == null)
            {
                objRelObsListItem = new RelObservationObservationItemFactory(objectContext).CreateObject();
                objRelObsListItem.RelObservationObservationItemUid = Guid.NewGuid();
                objRelObsListItem.ObservationItemUid = listObservationItemUid;
                objRelObsListItem.ObservationUid = listObservationUid;
                objRelObsListItem.DisplayOrder = int.Parse(displayOrder);
            }
        }
        /// <summary>
        /// Sets the HL7 message's status and replaces all of its earlier error rows. For Error it
        /// writes one new row carrying errorMessage; then it saves and empties errorMessage so the
        /// next message starts with no text.
        /// </summary>
        private void changeStatus(ObjectContext objectContext, Guid hl7MessageUid, HL7MessageStatus status)
        {
            HL7Message message = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid = {0}", hl7MessageUid);
            message.Status = status;

            IEntityObjectList<HL7MessageError> errors = new HL7MessageErrorFactory(objectContext).Find("HL7MessageUid = {0}", hl7MessageUid);
            if (errors != null)
            {
                // Clear(true) is applied to every earlier error row, so after any status change
                // only the error row added below can remain.
                errors.Clear(true);
            }

            if (status == HL7MessageStatus.Error)
            {
                HL7MessageError newError = new HL7MessageErrorFactory(objectContext).CreateObject();
                newError.HL7MessageErrorUid = Guid.NewGuid();
                newError.HL7MessageUid = hl7MessageUid;
                // Pending text from processPID, getObservationOrderUid, insertNewOrder,
                // findProvider or ConsumeMessage is written into the error row here.
                newError.Error = "Error while processing MessageType :'ORU' => " + this.errorMessage;
                newError.ErrorCode = (short)HL7MessageErrorCode.ErrorWhileProcessing;
                newError.ErrorStatus = 500;
                newError.LastModifiedDate = DateTime.Now;

            }
            // This save also commits any changes still pending in the context, including those
            // from an OBR that failed after creating objects.
            objectContext.SaveChanges(true);
            errorMessage = "";

        }

        /// <summary>
        /// Turns an HL7 timestamp into a DateTime. yyyyMMdd becomes yyyy-MM-dd, yyyyMMddHHmm
        /// becomes yyyy-MM-dd HH:mm, and anything after the minutes is appended as seconds, so
        /// yyyyMMddHHmmss becomes yyyy-MM-dd HH:mm:ss. Inputs shorter than 8 characters, or of 9 to
        /// 11 characters, make Substring throw.
        /// </summary>
        private DateTime convertToDateTime(string dateToConvert)
        {
            string datemain = dateToConvert.Substring(0, 8).ToString();
            string timesmain = "";
            if (dateToConvert.Length > 8)
            {
                timesmain = (dateToConvert.Substring(8, 2) + ":" + dateToConvert.Substring(10, 2));
                if (dateToConvert.Length > 12)
                {
                    // Everything past position 12 is taken as the seconds part as it stands, so
                    // any further characters must also be something Convert.ToDateTime accepts.
                    timesmain = timesmain + ":" + (dateToConvert.Substring(12));
                }

                // Dashes go in after the year and after the month; the second Insert counts the
                // first dash, which is why it is at 7.
                datemain = datemain.Insert(4, "-").Insert(7, "-");
                dateToConvert = datemain + " " + timesmain;
            }
            else
            {
                dateToConvert = dateToConvert.Insert(4, "-").Insert(7, "-");
            }

            // Convert.ToDateTime parses with the current culture's rules and throws
            // FormatException on text it cannot read.
            return System.Convert.ToDateTime(dateToConvert);
        }

        #endregion
    }
}
