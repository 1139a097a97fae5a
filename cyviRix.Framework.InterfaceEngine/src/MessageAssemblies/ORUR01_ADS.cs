/*
 * Takes an ORU lab result message already in XML form and records it as observation orders,
 * observation values and inbox messages for a laboratory's patient. ConsumeMessage resolves the
 * laboratory from the HL7 partner and the patient from the first PID segment. For each OBR it
 * finds or creates an order, then for each OBX it finds or creates an item, a value, a laboratory
 * range row and a template link. Every field location is read from the partner's mapping table in
 * xMapping through GetHL7SecondAttributeValue and GetHL7FieldValue. The helpers pass data through
 * instance fields such as labUid, personUid, strCPTDesc, errorMessage and errorFlag, so getLabUid
 * and processPID must run before any OBR is handled. changeStatus ends every path by marking the
 * stored message Processed or Error.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Neo.ApplicationFramework.Common;
using Neo.Xml.Query;
using Neo.Core;
using cyviRix.Prm.BusinessObject;
using cyviRix.Prm.BusinessObject.Interfaces;
using Neo.ApplicationFramework.Interfaces;
using Neo.Framework;
using cyviRix.Prm.BusinessObject.ExceptionManagement;
using cyviRix.Framework.Types;
using Neo.ApplicationFramework.Interfaces.Logging;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// Consumes ORU lab result messages and stores them as observation orders and values.
    /// </summary>
    public class ORUR01_ADS : CommonBase, IInterfaceProcessor
    {
        /// <summary>
        /// These fields carry per-message state between the helpers, for example OrderStartDate
        /// and personUid, and ConsumeMessage does not reset them; strCPTDesc is cleared per OBR.
        /// </summary>
        XmlDocument xMapping = new XmlDocument();
        /// <summary>
        /// Parsed copy of the incoming message. findProvider queries it again for the PID and OBR
        /// segments, so it must be loaded before any OBR is processed.
        /// </summary>
        XmlDocument xMessage = new XmlDocument();
        /// <summary>
        /// Set by getLabUid. Guid.Empty means no ListLaboratory row matched the partner's external
        /// ID. The value filters order, procedure and range lookups and is written onto every new
        /// order.
        /// </summary>
        Guid labUid = new Guid();
        /// <summary>
        /// Set to true by processOBR when no order can be found or created for an OBR, and cleared
        /// when an order is handled. ConsumeMessage reads it at the start of each OBR and again
        /// after the loop.
        /// </summary>
        bool errorFlag = false;
        /// <summary>
        /// Error text built up by the helpers. changeStatus copies it into the error row and then
        /// empties it. findProvider assigns rather than appends in most branches, which replaces
        /// any text already collected.
        /// </summary>
        string errorMessage = "";
        /// <summary>
        /// The HL7 partner's name, set by getLabUid and used only in error text. strLabName holds
        /// the matching laboratory's own name.
        /// </summary>
        string labName;

        public bool HandleErrors
        {
            get
            {
                // Always true, so callers are told this processor records its own errors through
                // changeStatus.
                return true;
            }
        }

        /// <summary>
        /// Set by processPID from the PID birth date. When it has at least 8 characters it is
        /// rewritten to a dashed yyyy-MM-dd form, which is the form the Convert.ToDateTime calls in
        /// error text expect.
        /// </summary>
        string sBirthDate;
        string sLastName;
        string sFirstName;
        /// <summary>
        /// Procedure code from the OBR, written only by insertNewOrder and read by insertMessage
        /// for the review note. Between those calls it keeps whatever the last insertNewOrder
        /// stored.
        /// </summary>
        string objCPTCode;
        /// <summary>
        /// Procedure short description for the current OBR. getObservationOrderUid or
        /// insertNewOrder can fill it in; otherwise processOBR falls back to the order's procedure.
        /// It drives template matching and template names.
        /// </summary>
        string strCPTDesc;
        /// <summary>
        /// Result-copy external IDs, filled in only when findProvider reads an OBR node. Neither
        /// value is cleared between OBRs.
        /// </summary>
        string sResultCopiesTo1;
        string sResultCopiesTo2;
        /// <summary>
        /// Parsed OBR extract date, assigned only when the OBR carries one. When a later OBR has
        /// none, the value from the earlier OBR remains, and insertNewOrder compares it with the
        /// extract dates of final orders.
        /// </summary>
        DateTime OrderStartDate;
        DateTime visitDate;
        /// <summary>
        /// Pieces of the second result-copy field after splitting on the HL7 repetition separator
        /// '~'. Used only inside findProvider.
        /// </summary>
        string[] SplitResult;
        /// <summary>
        /// Patient found by processPID. It is also used by insertMessageNew, and it can be
        /// overwritten when findProvider re-runs processPID to resolve duplicate provider names.
        /// </summary>
        Guid personUid;
        string strLabName;
        /// <summary>
        /// Ordering provider's external ID, last written by findProvider. A node that is neither
        /// OBR nor PV1 leaves the previous value in place.
        /// </summary>
        string providerID;
        /// <summary>
        /// First PV1 segment, or null when the message has none. insertNewOrder then takes the
        /// provider and visit date from the OBR alone and sets no service site.
        /// </summary>
        XmlNode pv1Node;
        /// <summary>
        /// Returns an empty string; this processor only consumes messages.
        /// </summary>
        public virtual string GenerateMessage(ObjectContext incomingObjectContext, MessageXmlDefinition messageXmlDefinition, Guid objectUid, string objectType, string actionType, string messageContextXML, Guid hL7ActionTypeObjectUid)
        {
            return "";
        }


        /// <summary>
        /// Entry point. It resolves the laboratory, parses the mapping and the message, and finds
        /// the patient. It then handles each OBR in turn, notifies the security group's members,
        /// and saves after every OBR. The message status is set on every path that returns without
        /// an exception.
        /// </summary>
        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {
            // OBR position starting at 1. It is passed down to insertNewOrder as the display order
            // of any new visit procedure, so the third OBR produces DisplayOrder 3.
            int objDisplayOrder = 1;
            errorFlag = false;
            // A fresh mapping document is created for each message, so a table loaded for an
            // earlier message is never reused.
            xMapping = new XmlDocument();
            // Besides returning the laboratory, getLabUid sets labName and strLabName, which the
            // error text and insertMessageNew depend on.
            labUid = getLabUid(objectContext, message.HL7Message.HL7PartnerMessage.HL7PartnerUid);
            // Without a laboratory the message is marked Error and not processed further.
            if (labUid == Guid.Empty)
            {
                errorMessage = "Cannot Find Laboratory " + this.labName + " for the Message." + message.HL7MessageUid.ToString();
                changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
                return;
            }
            if (message.XmlMessage != "")
            {

                // Carriage returns, line feeds, tabs and backslashes are all stripped before
                // parsing. The stored table can be formatted over many lines, but a backslash
                // inside any mapping value is lost too.
                this.xMapping.LoadXml(messageXmlDefintion.FieldMappingTable.Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("\\", ""));
                this.xMessage.LoadXml(message.XmlMessage);
                // Only the first PID is used, so every OBR in the message is filed under one
                // patient.
                XmlNode PIDNode = this.xMessage.SelectSingleNode("//PID");
                pv1Node = this.xMessage.SelectSingleNode("//PV1");
                // Returns Guid.Empty when no single active patient matches; the reason has already
                // been appended to errorMessage.
                personUid = processPID(objectContext, PIDNode);
                if (personUid != Guid.Empty)
                {

                    // Selects every OBR element anywhere in the message, in document order.
                    XmlNodeList obrNodeList = this.xMessage.SelectNodes(".//OBR");
                    foreach (XmlNode node in obrNodeList)
                    {
                        // The check comes before the OBR is handled, so a failure stops processing
                        // at the next OBR. The check after the loop catches a failure on the last
                        // one. OBRs saved earlier stay saved even when the message ends in Error.
                        if (errorFlag)
                        {
                            changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
                            return;
                        }
                        // Cleared so that a description from the previous OBR is not reused.
                        // processOBR then takes it from this OBR's order unless
                        // getObservationOrderUid or insertNewOrder sets it.
                        strCPTDesc = null;
                        processOBR(objectContext, personUid, node, objDisplayOrder);
                        XmlNodeList OBRResultCopies = this.xMessage.SelectNodes(".//OBR.28");
                        Provider prov = new ProviderFactory(objectContext).FindFirst("ExternalID = {0} And Inactive = 0", sResultCopiesTo1);
                        Guid ObservationOrderUid1 = getObservationOrderUid(objectContext, personUid, node, objDisplayOrder);
                        // Reads the Securitygroup attribute of the mapping root, which must also
                        // carry a PartnerName attribute. When the attribute is missing the name is
                        // empty, and normally no group matches.
                        string sSecurityGroup = GetMessageOptionText(xMapping, "Securitygroup");
                        // FindUnique by name; when it returns null no group members are notified
                        // for this OBR.
                        ListUserGroup objIsUserGroup = new ListUserGroupFactory(objectContext).FindUnique("Name={0}", sSecurityGroup);
                        if (objIsUserGroup != null)
                        {
                            IEntityObjectList<UserGroupMember> objListUserGroup = new UserGroupMemberFactory(objectContext).Find("UserGroupUid = {0}", objIsUserGroup.UserGroupUid);                            
                            foreach (UserGroupMember objUserGroupMember in objListUserGroup)
                            {                                
                                // insertMessageNew only adds a member to a patient message that
                                // insertMessage has already created with the same header. If there
                                // is no such message, the member gets nothing.
                                insertMessageNew(objectContext, objUserGroupMember.MemberUserUid);
                            }
                        }
                        // Saving after every OBR makes objects created for one OBR visible to the
                        // lookups for the next, such as orders found by visit and procedure.
                        objectContext.SaveChanges();
                        objDisplayOrder = objDisplayOrder + 1;
                    }
                    if (!errorFlag)
                    {
                        //// Message is consumed
                        changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Processed);
                    }
                    else
                    {
                        //// Message has errors
                        changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
                    }
                }
                else
                {
                    //// Message has errors
                    changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
                }
            }
            else
            {
                errorMessage = errorMessage + "XML Message is Blank. ";
                changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
            }

        }
        /// <summary>
        /// Loads the stored HL7 message and sets its status. It then removes the message's existing
        /// error rows and, for Error only, adds one row carrying errorMessage. Finally it saves and
        /// empties errorMessage. Because the old rows are cleared first, reprocessing a message
        /// leaves at most one error row.
        /// </summary>
        private void changeStatus(ObjectContext objectContext, Guid hl7MessageUid, HL7MessageStatus status)
        {
            // FindUnique by key; the message row is expected to exist for the uid taken from the
            // message being consumed.
            HL7Message message = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid = {0}", hl7MessageUid);
            message.Status = status;
            IEntityObjectList<HL7MessageError> errors = new HL7MessageErrorFactory(objectContext).Find("HL7MessageUid = {0}", hl7MessageUid);
            errors.Clear(true);
            if (status == HL7MessageStatus.Error)
            {
                HL7MessageError error = new HL7MessageErrorFactory(objectContext).CreateObject();
                error.HL7MessageErrorUid = Guid.NewGuid();
                error.HL7MessageUid = hl7MessageUid;
                error.Error = "Error while processing MessageType :'ORU' => " + errorMessage;
                error.ErrorCode = 121;
                error.ErrorStatus = (short)HL7MessageStatus.Error;
                error.LastModifiedDate = DateTime.Now;
            }
            objectContext.SaveChanges();
            // This is the only place errorMessage is reset, so every status change starts the next
            // message's error text afresh.
            errorMessage = "";
        }


        /// <summary>
        /// Fills one observation order from an OBR and its OBX children. It finds the matching
        /// observation template or creates one, then writes the values through processOBX, sets the
        /// result status and attachment type, and notifies the ordering provider. When no order can
        /// be resolved it sets errorFlag and saves nothing.
        /// </summary>
        private void processOBR(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {

            // May create a visit, a visit procedure and an order through insertNewOrder when the
            // result is unsolicited.
            Guid observationOrderUid = this.getObservationOrderUid(objectContext, personUid, obrNode, objDisplayOrder);
            if (observationOrderUid != Guid.Empty)
            {
                ObservationOrder objOO = new ObservationOrderFactory(objectContext).FindUnique("ObservationOrderUid = {0}", observationOrderUid);
                string strCyvirixAccessionNumber = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.CyvirixAccessionNumber']", xMapping), obrNode);
                if (strCyvirixAccessionNumber != "")
                {
                    // Accession numbers are cut to 25 characters, so a 30-character value keeps
                    // its first 25.
                    if (strCyvirixAccessionNumber.Length > 25)
                    {
                        strCyvirixAccessionNumber = strCyvirixAccessionNumber.Substring(0, 25);
                    }
                    objOO.CyvirixAccessionNumber = strCyvirixAccessionNumber;
                }

                string objLabAccessionNumber = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.LabAccessionNumber']", xMapping), obrNode);
                if (objLabAccessionNumber != "")
                {
                    if (objLabAccessionNumber.Length > 25)
                    {
                        objLabAccessionNumber = objLabAccessionNumber.Substring(0, 25);
                    }
                    objOO.LabAccessionNumber = objLabAccessionNumber;
                }

                string objExtractDate = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ExtractDate']", xMapping), obrNode);
                if (objExtractDate != "")
                {
                    // convertToDateTime expects at least eight leading yyyyMMdd characters and
                    // throws on shorter text.
                    objOO.ExtractDateTime = (PrmDateTime)convertToDateTime(objExtractDate);
                }

                // The order date is replaced from the OBR only when the order already has one.
                if (objOO.OrderDateTime != null)
                {
                    string objOrderDate = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderDate']", xMapping), obrNode);
                    if (objOrderDate != "")
                    {
                        objOO.OrderDateTime = (PrmDateTime)convertToDateTime(objOrderDate);
                    }
                }
                string objReceiveDate = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ReceiveDate']", xMapping), obrNode);
                
                // When the message has no receive date, the time of processing is used instead.
                if (objReceiveDate != "")
                {
                    objOO.ReceiveDateTime = (PrmDateTime)convertToDateTime(objReceiveDate);
                }
                else
                {
                    objOO.ReceiveDateTime = (PrmDateTime)DateTime.Now;
                }
                // Only the mapping path is read first. With no ResultDate mapping, or an empty
                // mapped value, the result date copies the receive date.
                string objResultDate = GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultDate']", xMapping);
                if (objResultDate == "")
                {
                    objOO.ResultDateTime = objOO.ReceiveDateTime;
                }
                else
                {
                    objResultDate = GetHL7FieldValue(objResultDate, obrNode);
                    if (objResultDate != "")
                    {
                        objOO.ResultDateTime = (PrmDateTime)convertToDateTime(objResultDate);
                    }
                    else
                    {
                        objOO.ResultDateTime = objOO.ReceiveDateTime;
                    }
                }
                string objTechnician = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Technician']", xMapping), obrNode);
                // The prefix is always written, so a missing technician still produces "Technician
                // : ".
                objOO.Technician = "Technician : " + objTechnician;

                string objResultStatusCode = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultStatusCode']", xMapping), obrNode);
                if (objResultStatusCode != "")
                {
                    objOO.ResultStatusCode = objResultStatusCode;
                }

                string objUrgentTypeID = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.UrgentTypeID']", xMapping), obrNode);
                // The check ignores surrounding blanks, but the comparison does not: only an exact
                // "R" gives 2, while any other non-blank code, including " R", gives 1.
                if (objUrgentTypeID.Trim() != "")
                {
                    if (objUrgentTypeID== "R")                    
                    {
                        objOO.UrgentTypeID = 2;
                    }
                    else
                    {
                        objOO.UrgentTypeID = 1;
                    }
                }

                // The query also returns NTE segments nested under OBX. The parent check below
                // keeps only notes that belong directly to the OBR.
                XmlNodeList nteNodeList = obrNode.SelectNodes(".//NTE");
                string objValue = "";
                foreach (XmlNode nteNodeListNode in nteNodeList)
                {
                    if (nteNodeListNode.ParentNode.Name == "OBR")
                    {
                        // Each non-empty note gets a line break, and two spaces follow every NTE,
                        // empty or not. Notes "A" and "" therefore give "A", a newline, and four
                        // spaces.
                        string objTemp = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Notes']", xMapping), nteNodeListNode);
                        if (objTemp != "")
                        {
                            objTemp = objTemp + Environment.NewLine;
                        }
                        objValue = objValue + objTemp;
                        objValue = objValue + "  ";
                    }
                }
                // Notes are replaced, not appended, so a resent OBR overwrites the earlier notes.
                objOO.Notes = objValue;
                // Because strCPTDesc is a field, a value already set for this OBR is kept and
                // the order's procedure is not consulted. Without a VisitProcedure the fallback
                // is an empty description.
                if (strCPTDesc == null)
                {
                    // An order without a VisitProcedure gives an empty description. An empty
                    // description is contained in every name, so it matches the first candidate
                    // template that passes the OBX check.
                    strCPTDesc = objOO.VisitProcedure != null ? objOO.VisitProcedure.Procedure.ShortDescription : "";
                }
                // Selects every OBX below this OBR. When there are none, only the order header
                // fields are updated: no template, status, attachment type or notification is set.
                XmlNodeList objOBX = obrNode.SelectNodes(".//OBX");
                if (objOBX.Count > 0)
                {
                    ListObservation objListObservation=null;
                    // An order with ResultStatusID 1 is matched against the ObservationTypeID 2
                    // templates. Any other status reuses the template already linked to the order.
                    if (objOO.ResultStatusID == 1)
                    {
                        IEntityObjectList<ListObservation> objListObservationList = new ListObservationFactory(objectContext).Find("ObservationTypeID = 2");
                        foreach (ListObservation objLO in objListObservationList)
                        {                            
                            // Name<> Lab CPT Description
                            if (objLO.Name.IndexOf(strCPTDesc) >= 0 )
                            {
                                // A template is accepted only when every OBX matches one of its
                                // items, both by external ID and, where the laboratory has range
                                // rows for that item, by the reference range.
                                bool isFound = true;
                                for (int count = 0; count < objOBX.Count; count++)
                                {
                                    bool ifIFound = false;
                                    string objExternalId = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.ExternalID']", xMapping), objOBX[count]);
                                    string subExternalId = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'SubExternalID']", xMapping), objOBX[count]);
                                    string objRefereneScope = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ReferenceRange']", xMapping), objOBX[count]);
                                    string strMin = "";
                                    string strMax = "";
                                    // Extrating Reference Range Min/Max values
                                    if (objRefereneScope != "")
                                    {
                                        // The range is split the same way processOBX stores it.
                                        // "3.5-5.0" gives min "3.5" and max "5.0". "<200" becomes
                                        // the max and ">60" becomes the min. Any other text, such
                                        // as "Negative", becomes both. A dash is checked first, so
                                        // "<-1" splits at the dash.
                                        if (objRefereneScope.IndexOf("-") > -1)
                                        {
                                            strMin = objRefereneScope.Substring(0, objRefereneScope.IndexOf("-"));
                                            strMax = objRefereneScope.Substring(objRefereneScope.IndexOf("-") + 1);
                                        }
                                        else if (objRefereneScope.IndexOf("<") > -1)
                                        {
                                            strMin = "";
                                            strMax = objRefereneScope;
                                        }
                                        else if (objRefereneScope.IndexOf(">") > -1)
                                        {
                                            strMin = objRefereneScope;
                                            strMax = "";
                                        }
                                        else
                                        {
                                            strMin = objRefereneScope;
                                            strMax = objRefereneScope;
                                        }
                                    }
                                    // Both values are always strings at this point, so they are
                                    // always trimmed.
                                    if (strMin != null)
                                    {
                                        strMin = strMin.Trim();
                                    }
                                    if (strMax != null)
                                    {
                                        strMax = strMax.Trim();
                                    }
                                    // The template's items are read by position up to the OBX
                                    // count or the template's item count, whichever is smaller.
                                    for (int count1 = 0; count1 < objOBX.Count && count1 < objLO.RelObservationObservationItemObservation.Count; count1++)
                                    {
                                        string objObservationItemExternalID = objLO.RelObservationObservationItemObservation[count1].ObservationItem.ExternalID;
                                        // Range rows for this laboratory and template item. Their
                                        // presence decides whether the range also has to match.
                                        IEntityObjectList<RelObservationItemLaboratory> objRelObservationItemLaboratoryList = new RelObservationItemLaboratoryFactory(objectContext).Find("LaboratoryUid={0} and ObservationItemUid={1}", labUid,
                                            objLO.RelObservationObservationItemObservation[count1].ObservationItem.ObservationItemUid);
                                        // condition Updated for All results with same Name
                                        if (objRelObservationItemLaboratoryList.Count > 0)
                                        {
                                            foreach (RelObservationItemLaboratory objROIL in objRelObservationItemLaboratoryList)
                                            {
                                                string strMinRange = objROIL.StringMin;
                                                string strMaxRange = objROIL.StringMax;
                                                // The stored minimum and maximum are trimmed too.
                                                // The single-space values that processOBX writes for
                                                // a blank range therefore equal the empty strings
                                                // parsed from a blank OBX range.
                                                if (objExternalId == objObservationItemExternalID && strMin.Trim() == strMinRange.Trim() && strMax.Trim() == strMaxRange.Trim())
                                                {
                                                    ifIFound = true;
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Without range rows for this laboratory, the external
                                            // ID alone decides the match.
                                            if (objExternalId == objObservationItemExternalID)
                                            {
                                                ifIFound = true;
                                                break;
                                            }

                                        }
                                    }
                                    // One unmatched OBX rejects the whole template, and the search
                                    // moves on to the next candidate name.
                                    if (!ifIFound)
                                    {
                                        isFound = false;
                                        break;
                                    }
                                }
                                if (isFound)
                                {
                                    objListObservation = objLO;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // FindUnique on the order's current template uid; null when the order has
                        // no template yet, which leads to a new one below.
                        objListObservation = new ListObservationFactory(objectContext).FindUnique("ObservationUid={0}", objOO.ObservationUid);
                    }
                    Guid listObservationUid;
                    if (objListObservation == null)
                    {
                        // A new template is typed Results and named "description - OBX count -
                        // timestamp", with a yyyyMMddHHmmssfff timestamp padded from the current
                        // time. For example, three OBX rows give "desc - 3 - " followed by 17
                        // digits.
                        objListObservation = new ListObservationFactory(objectContext).CreateObject();
                        listObservationUid = Guid.NewGuid();
                        objListObservation.ObservationUid = listObservationUid;

                        objListObservation.ObservationTypeID = ListObservation.ObservationTypeIDs.Results;
                        DateTime obsDate = DateTime.Now;
                        string lstnumber = obsDate.Year.ToString().PadLeft(4, '0') + obsDate.Month.ToString().PadLeft(2, '0') + obsDate.Day.ToString().PadLeft(2, '0')
                                            + obsDate.Hour.ToString().PadLeft(2, '0') + obsDate.Minute.ToString().PadLeft(2, '0') + obsDate.Second.ToString().PadLeft(2, '0')
                                            + obsDate.Millisecond.ToString().PadLeft(3, '0');
                        objListObservation.Name = string.Format("{0} - {1} - {2}", this.strCPTDesc, objOBX.Count, lstnumber);
                    }
                    else
                    {
                        listObservationUid = objListObservation.ObservationUid;
                    }
                    // RelObservationObservationItem table : ObservationUid and ObservationItemUid
                    IEntityObjectList<RelObservationObservationItem> objRelObservationObservationItemlist = new RelObservationObservationItemFactory(objectContext).Find("ObservationUid = {0}", listObservationUid);
                    // Each OBX is handled in document order with the same order, template and link
                    // list.
                    for (int count = 0; count < objOBX.Count; count++)
                    {
                        this.processOBX(objectContext, objOO, objOBX[count], listObservationUid, objRelObservationObservationItemlist);
                    }
                    // The links are read again after the OBX loop. When any are returned, the
                    // template is renamed to "description - count " with a trailing space, which
                    // drops the timestamp added above.
                    IEntityObjectList<RelObservationObservationItem> objElementCount = new RelObservationObservationItemFactory(objectContext).Find("ObservationUid = {0}", listObservationUid);
                    if (objElementCount.Count > 0)
                    {
                        string resultString = string.Format("{0} - {1} ", strCPTDesc, objElementCount.Count);
                        if (objListObservation.Name != resultString)
                        {
                            objListObservation.Name = resultString;
                        }
                    }
                    // Every lab order points at one 'Lab Results' attachment type with text
                    // display, created on first use.
                    ListAttachmentType objAttachmentTypeResult = new ListAttachmentTypeFactory(objectContext).FindFirst("Name  = 'Lab Results'");
                    Guid attachmentTypeUid;
                    if (objAttachmentTypeResult == null)
                    {
                        objAttachmentTypeResult = new ListAttachmentTypeFactory(objectContext).CreateObject();
                        attachmentTypeUid = Guid.NewGuid();
                        objAttachmentTypeResult.AttachmentTypeUid = attachmentTypeUid;
                        objAttachmentTypeResult.Name = "Lab Results";
                        objAttachmentTypeResult.DisplayTypeID = ListAttachmentType.DisplayTypeIDs.Text;
                    }
                    else
                    {
                        attachmentTypeUid = objAttachmentTypeResult.AttachmentTypeUid;
                    }
                    objOO.ObservationUid = listObservationUid;
                    // "F" marks a final result (7), and any other code or an empty code marks it
                    // partial (2). insertNewOrder relies on 7 to decide whether an existing order
                    // may be reused.
                    if (objResultStatusCode == "F")
                    {
                        // final result
                        objOO.ResultStatusID = 7;
                    }
                    else
                    {
                        // partial results
                        objOO.ResultStatusID = 2;
                    }

                    ProcessOBRAbnormalFlagCode(objOO);
                    objOO.AttachmentTypeUid = attachmentTypeUid;
                    objOO.LastModifiedDate = DateTime.Now;
                    objOO.ElectronicResult = true;
                    if (!errorFlag)
                    {
                        // insertMessage creates or reuses the patient's inbox message for this
                        // laboratory and links the order and the ordering provider's user to it.
                        insertMessage(objectContext, objOO);
                    }
                }
                // A resolved order clears the flag, so this OBR is saved below and ConsumeMessage
                // carries on with the next one.
                errorFlag = false;
            }
            else
            {
                // No order: getObservationOrderUid or insertNewOrder has already put the reason in
                // errorMessage, and ConsumeMessage stops when it next checks the flag.
                errorFlag = true;
            }
            if (!errorFlag)
            {

                objectContext.SaveChanges();
            }
        }
        /// <summary>
        /// Stores one OBX. It finds the template item by external ID, or by name when the ID is
        /// blank, creating the item when neither matches. It then finds or creates the value for
        /// this order, item and laboratory and overwrites its fields. Finally it adds the
        /// laboratory range row and the template link if they are missing.
        /// </summary>
        private void processOBX(ObjectContext objectContext, ObservationOrder objOO, XmlNode obxNode, Guid listObservationUid, IEntityObjectList<RelObservationObservationItem> objRelObservationObservationItemlist)
        {
            ListObservationItem objListObservationItem;
            Guid objectObservationItemUid = Guid.Empty;
            
            string objExternalID = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.ExternalID']", xMapping), obxNode);
            // IDs longer than 25 characters are cut to their first 24, so a 30-character ID keeps
            // 24 while a 25-character ID is kept whole.
            if (objExternalID.Length > 25)
            {
                objExternalID = objExternalID.Substring(0, 24);
            }
            string objName = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.Name']", xMapping), obxNode);
            string objMeasurement = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationItem.Measurement']", xMapping), obxNode);

            // Only items already linked to this template are searched. The same external ID used
            // by another template's item leads to a new item here.
            foreach (RelObservationObservationItem objRO in objRelObservationObservationItemlist)
            {
                if (objExternalID != "")
                {
                    if (objRO.ObservationItem.ExternalID == objExternalID)
                    {
                        objectObservationItemUid = objRO.ObservationItem.ObservationItemUid;
                        break;
                    }
                }
                else
                {
                    // The name is compared after trimming the OBX side only.
                    if (objRO.ObservationItem.Name == objName.Trim())
                    {
                        objectObservationItemUid = objRO.ObservationItem.ObservationItemUid;
                        break;
                    }
                }
            }
            // No linked item matched, so a new item is created with this OBX's ID, name and unit.
            if (objectObservationItemUid == Guid.Empty)
            {
                objectObservationItemUid = Guid.NewGuid();
                objListObservationItem = new ListObservationItemFactory(objectContext).CreateObject();
                objListObservationItem.ObservationItemUid = objectObservationItemUid;
                objListObservationItem.ExternalID = objExternalID;
                if (objName != "")
                {
                    objListObservationItem.Name = objName;
                }
                if (objMeasurement != "")
                {
                    objListObservationItem.Measurement = objMeasurement;
                }
            }
            // The value is keyed by order, item and laboratory, so resending the same result
            // updates the existing value instead of adding another.
            ObservationValue objObservationValue = new ObservationValueFactory(objectContext).FindFirst("ObservationOrderUid = {0} And ObservationItemUid = {1} AND LaboratoryUid = {2}", objOO.ObservationOrderUid, objectObservationItemUid, objOO.LaboratoryUid);
            if (objObservationValue == null)
            {
                objObservationValue = new ObservationValueFactory(objectContext).CreateObject();
                objObservationValue.ObservationValueUid = Guid.NewGuid();
                objObservationValue.ObservationOrderUid = objOO.ObservationOrderUid;
                objObservationValue.LaboratoryUid = objOO.LaboratoryUid;
                objObservationValue.ObservationItemUid = objectObservationItemUid;
                objObservationValue.Name = objName;
                objObservationValue.VisitUid = objOO.VisitUid;
            }
            objObservationValue.LastModifiedDate = DateTime.Now;
            string objDisplayOrder = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.DisplayOrder']", xMapping), obxNode);
            if (objDisplayOrder == "")
            {
                objDisplayOrder = "0";
            }
            // A blank display order becomes 0. Int32.Parse throws a FormatException on any other
            // non-numeric text, and that exception leaves this method.
            objObservationValue.DisplayOrder = Int32.Parse(objDisplayOrder);
            string objObservationValues = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationValue']", xMapping), obxNode);
            if (objObservationValues != "")
            {
                objObservationValue.ObservationValue = objObservationValues;
            }
            else
            {
                objObservationValue.ObservationValue = "";
            }
            string objReferenceRange = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ReferenceRange']", xMapping), obxNode);
            if (objReferenceRange != "")
            {
                objObservationValue.ReferenceRange = objReferenceRange;
            }
            else
            {
                objObservationValue.ReferenceRange = "";
            }
            string objObservationAbnormalFlag = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.AbnormalFlagCode']", xMapping), obxNode);
            // Only the first two characters of the abnormal flag are kept, so "HH" stays "HH" and
            // "" stays "".
            objObservationValue.AbnormalFlagCode = objObservationAbnormalFlag.Substring(0, Math.Min(2, objObservationAbnormalFlag.Length));
            string objObservationResultStatus = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ResultStatusCode']", xMapping), obxNode);
            if (objObservationResultStatus != "")
            {
                objObservationValue.ResultStatusCode = objObservationResultStatus;
            }
            // "F" sets status 7 and "P" sets 2. Any other code empties ResultStatusCode and leaves
            // ResultStatusID as it was, which on a new value is its default.
            if (objObservationResultStatus == "F")
            {
                // F - final results; 
                objObservationValue.ResultStatusID = (short)7;
            }
            else if (objObservationResultStatus == "P")
            {
                // F - final results; P- preliminary results
                objObservationValue.ResultStatusID = (short)2;
            }
            else
            {
                objObservationValue.ResultStatusCode = "";
            }

            string objObservationDateTimeofObservation = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.DateTimeValue']", xMapping), obxNode);
            if (objObservationDateTimeofObservation != "")
            {
                // With no observation time in the OBX, the processing time is stored.
                objObservationValue.DateTimeValue = convertToDateTime(objObservationDateTimeofObservation);
            }
            else
            {
                objObservationValue.DateTimeValue = DateTime.Now;
            }

            // Notes
            XmlNodeList nteNodeList = obxNode.SelectNodes(".//NTE");
            // Every NTE under this OBX is joined like the OBR notes: a line break after each
            // non-empty note and two spaces after every note.
            string objValue = "";
            foreach (XmlNode nteNodeListNode in nteNodeList)
            {
                string objTemp = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX-NTE']/HL7FieldMapping[@FieldName = 'ObservationValue.Notes']", xMapping), nteNodeListNode);
                if (objTemp != "")
                {
                    objTemp = objTemp + Environment.NewLine;
                }
                objValue = objValue + objTemp;
                objValue = objValue + "  ";
            }
            if (objValue != "")
            {
                objObservationValue.Notes = objValue;
            }
            else
            {
                objObservationValue.Notes = "";
            }

            // If it does not exist in the related Lab, then only create it.
            RelObservationItemLaboratory objRelObservationItemLaboratory = new RelObservationItemLaboratoryFactory(objectContext).FindFirst("LaboratoryUid = {0} And ObservationItemUid = {1}", objOO.LaboratoryUid, objectObservationItemUid);
            // The laboratory range row is created only once per laboratory and item. Later
            // messages with a different range leave the stored minimum and maximum unchanged.
            if (objRelObservationItemLaboratory == null)
            {
                objRelObservationItemLaboratory = new RelObservationItemLaboratoryFactory(objectContext).CreateObject();
                objRelObservationItemLaboratory.RelObservationItemLaboratoryUid = Guid.NewGuid();
                objRelObservationItemLaboratory.LaboratoryUid = objOO.LaboratoryUid;
                objRelObservationItemLaboratory.ObservationItemUid = objectObservationItemUid;

                objReferenceRange = objReferenceRange.Trim();
                if (objReferenceRange != "")
                {
                    if (objReferenceRange.IndexOf("-") > -1)
                    {
                        objRelObservationItemLaboratory.StringMin = objReferenceRange.Substring(0, objReferenceRange.IndexOf("-"));
                        objRelObservationItemLaboratory.StringMax = objReferenceRange.Substring(objReferenceRange.IndexOf("-") + 1);
                    }
                    else if (objReferenceRange.IndexOf("<") > -1)
                    {
                        objRelObservationItemLaboratory.StringMin = "";
                        objRelObservationItemLaboratory.StringMax = objReferenceRange;
                    }
                    else if (objReferenceRange.IndexOf(">") > -1)
                    {
                        objRelObservationItemLaboratory.StringMin = objReferenceRange;
                        objRelObservationItemLaboratory.StringMax = "";
                    }
                    else
                    {
                        objRelObservationItemLaboratory.StringMin = objReferenceRange;
                        objRelObservationItemLaboratory.StringMax = objReferenceRange;
                    }
                }
                else
                {
                    // A blank range is stored as single spaces, which processOBR trims back to
                    // empty when it compares ranges.
                    objRelObservationItemLaboratory.StringMin = " ";
                    objRelObservationItemLaboratory.StringMax = " ";
                }
            }

            // The item is linked to the template once. The display order is taken from the OBX
            // that first creates the link.
            RelObservationObservationItem objRelObservationObservationItem = new RelObservationObservationItemFactory(objectContext).FindFirst("ObservationItemUid  = {0} And ObservationUid = {1}", objectObservationItemUid, listObservationUid);
            if (objRelObservationObservationItem == null)
            {
                objRelObservationObservationItem = new RelObservationObservationItemFactory(objectContext).CreateObject();
                objRelObservationObservationItem.RelObservationObservationItemUid = Guid.NewGuid();
                objRelObservationObservationItem.ObservationItemUid = objectObservationItemUid;
                objRelObservationObservationItem.ObservationUid = listObservationUid;
                objRelObservationObservationItem.DisplayOrder = Int32.Parse(objDisplayOrder);
            }
        }
        /// <summary>
        /// Notifies the ordering provider of a result. It returns when no user has the order's
        /// OrderProviderUid as its PersonUid. Otherwise it reuses the message this order is already
        /// linked to with the same header, or the patient's HL7 message with that header, or
        /// creates one. It then links the order, the user and an HL7 detail row to that message.
        /// </summary>
        private void insertMessage(ObjectContext objectContext, ObservationOrder objObservationOrder)
        {
            // OrderProviderUid is matched as a PersonUid here and is later stored as the UserUid
            // of the message user, so both must be the same Guid for the provider to see the
            // message.
            UserPRM objUser = new UserPRMFactory(objectContext).FindFirst("PersonUid = {0}", objObservationOrder.OrderProviderUid);
            if (objUser == null)
            {
                return;
            }
            IEntityObjectList<RelMessageHL7ObservationOrder> relMessageList = new RelMessageHL7ObservationOrderFactory(objectContext).Find("ObservationOrderUid = {0}", objObservationOrder.ObservationOrderUid);
            
            RelMessageHL7ObservationOrder relMessageHL7ObservationOrder = null;
            // The header text identifies the message. One header per patient and laboratory lets
            // every order from that laboratory share a single message.
            string CC = "Result received from " + objObservationOrder.Laboratory.Name + ". ";
            foreach (RelMessageHL7ObservationOrder relMessage in relMessageList)
            {
                // If a similar message is already created, then do not create another one
                if (relMessage.Message.Message.Header == CC)
                {
                    relMessageHL7ObservationOrder = relMessage;
                    break;
                }
            }
            if (relMessageHL7ObservationOrder == null)
            {
                Guid messageUid = Guid.Empty;
                // Looks for an existing HL7 message for the patient with the same header, so a
                // second order from the same laboratory joins that message.
                Message objMessage = new MessageFactory(objectContext).FindFirst("PersonUid = {0} And MessageTypeUid = {1} And Header = {2}", objObservationOrder.PatientUid, MessageHL7.MessageType,CC);
                if (objMessage == null)
                {
                    messageUid = Guid.NewGuid();

                    objMessage = new MessageFactory(objectContext).CreateObject();
                    objMessage.MessageUid = messageUid;
                    objMessage.PersonUid = objObservationOrder.PatientUid;
                    objMessage.MessageTypeUid = MessageHL7.MessageType;
                    objMessage.Header = CC;
                    objMessage.MessageUrgencyUid = new ListMessageUrgencyFactory(objectContext).FindFirst("Name = 'Routine'").MessageUrgencyUid;
                    // The message's creation time is the order's result date, which processOBR
                    // always sets before calling here.
                    objMessage.CreatedDateTime = (DateTime)objObservationOrder.ResultDateTime;
                }
                else
                {
                    messageUid = objMessage.MessageUid;
                }
                // A new link row is created only when this order was not yet linked to a message
                // with the same header.
                relMessageHL7ObservationOrder = new RelMessageHL7ObservationOrderFactory(objectContext).CreateObject();
                relMessageHL7ObservationOrder.RelMessageHL7ObservationOrderUid = Guid.NewGuid();
                relMessageHL7ObservationOrder.MessageUid = messageUid;
                relMessageHL7ObservationOrder.ObservationOrderUid = objObservationOrder.ObservationOrderUid;
                relMessageHL7ObservationOrder.LastModifiedDate = DateTime.UtcNow;
                MessageUser objMessageUser = new MessageUserFactory(objectContext).FindFirst("UserUid = {0} And MessageUid = {1}", objObservationOrder.OrderProviderUid, messageUid);
                if (objMessageUser == null)
                {
                    objMessageUser = new MessageUserFactory(objectContext).CreateObject();
                    objMessageUser.MessageUserUid = Guid.NewGuid();
                    objMessageUser.UserUid = objObservationOrder.OrderProviderUid;
                    objMessageUser.MessageUid = messageUid;
                    objMessageUser.LastModifiedDate = DateTime.UtcNow;
                }
                // The HL7 detail row is created only for the first order on a message, so its
                // order uid and review note describe that order alone.
                MessageHL7 objMessageHL7 = new MessageHL7Factory(objectContext).FindFirst("MessageUid = {0}", messageUid);
                if (objMessageHL7 == null)
                {
                    objMessageHL7 = new MessageHL7Factory(objectContext).CreateObject();
                    objMessageHL7.MessageUid = messageUid;
                    objMessageHL7.ObservationOrderUid = objObservationOrder.ObservationOrderUid;
                    // The review note uses the procedure code held by the field, which only
                    // insertNewOrder sets.
                    CC = "Review Result Data Test: " + this.objCPTCode + ". ";
                    // The note is stored as an RTF fragment wrapping the text in one paragraph.
                    objMessageHL7.ReviewNotes = "{\\rtf1\\ansi\\ansicpg1252\\deff0{\\fonttbl{\\f0\\fnil\\fcharset0 Microsoft Sans Serif;}}  \\viewkind4\\uc1\\pard\\lang1033\\f0\\fs17 " + CC + "\\par  }  ";
                    objMessageHL7.LastModifiedDate = DateTime.UtcNow;
                }
            }
        }
        /// <summary>
        /// Adds the given user to the patient's existing result message from this laboratory. The
        /// header is built from strLabName, the name of the laboratory getLabUid found, in the same
        /// form insertMessage uses. When no such message exists, nothing is created. ConsumeMessage
        /// calls it after processOBR has saved, so a message created for the current OBR can
        /// already be found.
        /// </summary>
        private void insertMessageNew(ObjectContext objectContext, Guid UserProviderUid)
        {
            string CC = "Result received from " + this.strLabName + ". ";
            Message objMessageCheck = new MessageFactory(objectContext).FindFirst("PersonUid = {0} And MessageTypeUid = {1} And Header = {2}",
                                                                                        this.personUid, MessageHL7.MessageType, CC);
            Guid messageUid = Guid.Empty;
            MessageUser messageUser = null;
            if (objMessageCheck != null)
            {                            
                messageUid = objMessageCheck.MessageUid;
                messageUser = new MessageUserFactory(objectContext).FindFirst("UserUid = {0} And MessageUid = {1}", UserProviderUid, messageUid);
                if (messageUser == null)
                {
                    messageUser = new MessageUserFactory(objectContext).CreateObject();
                    messageUser.MessageUserUid = Guid.NewGuid();
                    messageUser.UserUid = UserProviderUid;
                    messageUser.MessageUid = messageUid;
                    messageUser.LastModifiedDate = DateTime.UtcNow;
                }
            }
        }
        /// <summary>
        /// Finds the active patient by PID first and last name, using the birth date only to choose
        /// among several matches. It returns Guid.Empty and appends a reason to errorMessage when
        /// the names are blank, nothing matches, or no single match remains.
        /// </summary>
        private Guid processPID(ObjectContext objectContext, XmlNode pidNode)
        {

            try
            {
                this.sLastName = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.LastName']", xMapping), pidNode);
                this.sFirstName = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.FirstName']", xMapping), pidNode);
                this.sBirthDate = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.Birthdate']", xMapping), pidNode);
                // The birth date keeps its first eight characters and gets dashes, so yyyyMMddHHmm
                // becomes yyyy-MM-dd. Exactly eight characters give the same form, and shorter
                // values are left unchanged.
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
                    IEntityObjectList<ViewFindPatient> patientList = new ViewFindPatientFactory(objectContext).Find("LastName = {0} and FirstName = {1} and Inactive = 0", sLastName, sFirstName);
                    // A single name match is accepted without checking the birth date.
                    if (patientList.Count == 1)
                    {
                        return patientList[0].PersonUid;
                    }
                    else if (patientList.Count > 1)
                    {
                        // Any birth date that had eight or more characters is now ten characters
                        // long, so this branch runs whenever the PID carried at least a full date.
                        if (sBirthDate.Length > 8)
                        {
                            // The name matches already loaded are narrowed by the converted birth
                            // date; anything other than exactly one match is reported as a
                            // duplicate.
                            IEntityObjectList<ViewFindPatient> patientSubList = patientList.Find("LastName = {0} and FirstName = {1} and BirthDate = {2} and Inactive = 0", sLastName, sFirstName, Convert.ToDateTime(sBirthDate));
                            if (patientSubList.Count == 1)
                            {
                                return patientSubList[0].PersonUid;
                            }
                            else
                            {
                                errorMessage = errorMessage + "Could not create the order because of Duplication of Patient data LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + Convert.ToDateTime(sBirthDate).ToString();
                                return Guid.Empty;
                            }
                        }
                        else
                        {
                            errorMessage = errorMessage + "Could not create the order because of Duplication of Patient data LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + sBirthDate;
                            return Guid.Empty;
                        }
                    }
                    else
                    {
                        if (sBirthDate.Trim() != "")
                        {
                            errorMessage = errorMessage + "Could not find person with LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + Convert.ToDateTime(sBirthDate).ToString()
                                                + ". Please check in 'Desktop->Find Patient' that the patient with LastName = " + sLastName + " and FirstName = " + sFirstName + " exists";
                        }
                        else
                        {
                            errorMessage = errorMessage + "Could not find person with LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + sBirthDate
                                                + ". Please check in 'Desktop->Find Patient' that the patient with LastName = " + sLastName + " and FirstName = " + sFirstName + " exists";
                        }
                        return Guid.Empty;
                    }
                }
                else
                {
                    if (sBirthDate.Trim() != "")
                    {
                        errorMessage = errorMessage + "Could not find person with LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + Convert.ToDateTime(sBirthDate).ToString()
                                                + ". Please check in 'Desktop->Find Patient' that the patient with LastName = " + sLastName + " and FirstName = " + sFirstName + " exists";
                    }
                    else
                    {
                        errorMessage = errorMessage + "Could not find person with LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + sBirthDate
                                                + ". Please check in 'Desktop->Find Patient' that the patient with LastName = " + sLastName + " and FirstName = " + sFirstName + " exists";
                    }                    
                    return Guid.Empty;
                }                
            }
            catch (Exception)
            {

                // Exceptions are rethrown unchanged, so a conversion error on the birth date
                // leaves processPID and ConsumeMessage without a status change.
                throw;
            }
        }
        /// <summary>
        /// Finds a Observation Order for the First Time.. If not found, Returns Empty
        /// </summary>
        /// <param name="objectContext"></param>
        /// <param name="personUid"></param>
        /// <param name="obrNode"></param>
        /// <param name="objDisplayOrder"></param>
        /// <returns></returns>
        private Guid getObservationOrderUid(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {
            // Read once per call; the mapping does not change while the message is consumed.
            string unsoliciated = getUnsoliciated();

            string objTrackingNumber = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.TrackingNum']", xMapping), obrNode);
            if (objTrackingNumber == "")
            {
                ListLaboratory objListLaboratory = new ListLaboratoryFactory(objectContext).FindUnique("LaboratoryUid = {0}", labUid);
                if (unsoliciated.ToLower() == "true")
                {
                    return insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder);
                }
                else
                {
                    this.errorMessage = errorMessage + "Could not find Tracking Number in the message From the Laboratory." + labName + "For the Patient LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + Convert.ToDateTime(sBirthDate).ToString();
                    return Guid.Empty;
                }
            }
            else
            {
                // Orders are matched on all three keys, so a tracking number reused for another
                // patient or laboratory is ignored.
                IEntityObjectList<ObservationOrder> objList = new ObservationOrderFactory(objectContext).Find("TrackingNum = {0} And PatientUid = {1} And LaboratoryUid = {2}", objTrackingNumber, personUid, labUid);
                int count = 0;
                count = objList.Count;
                if (count == 1)
                {
                    return objList[0].ObservationOrderUid;
                }
                else
                {
                    if (count > 1)
                    {
                        //  Multiple Observaton Order with same Tracking Number: So we use HL7 CPT code to fetch the observation
                        string objCPTCode = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.ExternalID']", xMapping), obrNode);
                        foreach (ObservationOrder objOO in objList)
                        {
                            // Orders without a visit procedure cannot be matched by code and are
                            // skipped.
                            if (objOO.VisitProcedure != null) 
                            {
                                // Either the procedure's code or its external ID may equal the OBR
                                // value. The first order that matches wins and supplies the
                                // description used for template matching.
                                if ((objOO.VisitProcedure.Procedure.Code == objCPTCode) || (objOO.VisitProcedure.Procedure.ExternalID == objCPTCode))
                                {
                                    strCPTDesc = objOO.VisitProcedure.Procedure.ShortDescription;
                                    return objOO.ObservationOrderUid;
                                }
                            }
                        }
                        ListLaboratory objListLaboratory = new ListLaboratoryFactory(objectContext).FindUnique("LaboratoryUid = {0}", labUid);
                        if (unsoliciated.ToLower() == "true")
                        {
                            return insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder);
                        }
                        else
                        {
                            this.errorMessage = errorMessage + "Could not find Observation for Laboraotory : " + labName + ", Tracking number " + objTrackingNumber + ", For the Patient LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + Convert.ToDateTime(sBirthDate).ToString();
                            return Guid.Empty;
                        }
                    }
                    else
                    {
                        ListLaboratory objListLaboratory = new ListLaboratoryFactory(objectContext).FindUnique("LaboratoryUid = {0}", labUid);
                        if (unsoliciated.ToLower() == "true")
                        {
                            return insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder);
                        }
                        else
                        {
                            this.errorMessage = errorMessage + "Could not find Observation for Laboraotory : " + labName + ", Tracking number " + objTrackingNumber + ", For the Patient LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + Convert.ToDateTime(sBirthDate).ToString();
                            return Guid.Empty;
                        }

                    }

                }
            }
        }
        /// <summary>
        /// Determines whether unsolicited results may be inserted as new orders.
        /// </summary>
        /// <returns></returns>
        public string getUnsoliciated()
        {
            XmlElement unSol = (XmlElement)xMapping.SelectSingleNode("ORU");
            if (unSol != null)
            {
                return "true";
            }
            return "";
        }
        /// <summary>
        /// Converts the date to the .Net Date Format
        /// </summary>
        /// <param name="dateToConvert"></param>
        /// <returns></returns>
        private DateTime convertToDateTime(string dateToConvert)
        {
            // A '+' offset, or a '-' offset after the date, is removed. Anything after position 12
            // is appended to the time as it stands.
            int timeOffset = dateToConvert.IndexOf("+");
            // The '-' search starts at position 8 so that dashes inside an already dashed date are
            // not taken as an offset. At exactly eight characters the search simply finds nothing.
            if (timeOffset < 0 && dateToConvert.Length >= 8)
            {
                timeOffset = dateToConvert.IndexOf("-", 8);
            }
            if (timeOffset >-1)
            {
                dateToConvert = dateToConvert.Substring(0, timeOffset);
            }
            string date = dateToConvert.Substring(0, 8).ToString();
            string time = "";
            if (dateToConvert.Length > 8)
            {
                string test = dateToConvert;
                double dbl;
                // The whole remaining text must parse as a number for the hour and minute to be
                // used. Text such as a trailing letter falls back to midnight, yet any characters
                // after position 12 are still appended.
                bool isValid = double.TryParse(test, out dbl);
                if (isValid)
                {
                    time = dateToConvert.Substring(8, 2) + ":" + dateToConvert.Substring(10, 2);
                }
                else
                {
                    time = "00:00";
                }
                if (dateToConvert.Length > 12)
                {
                    // Seconds and any fraction are appended as they stand, so yyyyMMddHHmmss.ffff
                    // gives the time HH:mm:ss.ffff.
                    time = time + ":" + dateToConvert.Substring(12);
                }
                date = date.Insert(4, "-").Insert(7, "-");
                dateToConvert = date + " " + time;
            }
            else
            {
                dateToConvert = dateToConvert.Insert(4, "-").Insert(7, "-");
            }
            // The dashed form is parsed with Convert.ToDateTime, which throws a FormatException
            // when the result is not a valid date.
            return Convert.ToDateTime(dateToConvert);
        }

        /// <summary>
        /// Gets the Laboratory UID
        /// </summary>
        /// <param name="objectContext"></param>
        /// <param name="partnerUid"></param>
        /// <returns></returns>
        private Guid getLabUid(ObjectContext objectContext, Guid partnerUid)
        {
            HL7Partner hl7Partner = new HL7PartnerFactory(objectContext).FindFirst("HL7PartnerUid = {0}", partnerUid);
            labName = hl7Partner.Name;
            ListLaboratory objListLaboratory = new ListLaboratoryFactory(objectContext).FindFirst("ExternalID = {0}", hl7Partner.ExternalId);
            if (objListLaboratory != null)
            {
                strLabName = objListLaboratory.Name;
                return objListLaboratory.LaboratoryUid;
            }
            return Guid.Empty;
        }
        /// <summary>
        /// Insert the New Order
        /// </summary>
        /// <param name="objectContext"></param>
        /// <param name="personUid"></param>
        /// <param name="obrNode"></param>
        /// <param name="objDisplayOrder"></param>
        /// <returns>Returns Guid.Empty if no order is created.</returns>
        private Guid insertNewOrder(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {
            bool flagNoInserts = false;

            // The OBR procedure code is stored in the field so that insertMessage can put it in
            // the review note.
            objCPTCode = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.ExternalID']", xMapping), obrNode); 
            string objCPTName = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.Name']", xMapping), obrNode);

            // For Search Only: Removing Spaces on RHS
            objCPTCode = objCPTCode.Trim();

            if (objCPTCode == "")
            {
                errorMessage = errorMessage + "1 - CPT Code not found in the Result, so could not create new order. ";
                return Guid.Empty;
            }
            // Only active procedures of this laboratory are searched, and exactly one must match;
            // none or several both end with an error.
            IEntityObjectList<ListProcedure> objList = new ListProcedureFactory(objectContext).Find("ExternalID = {0} and LaboratoryUid={1} and Inactive=0", objCPTCode, labUid);
            ListProcedure objECGCPTCode = null;
            if (objList.Count == 0)
            {
                errorMessage = errorMessage + "1 - CPT external id not found, so could not create new order. - " + objCPTCode;
                return Guid.Empty;
            }
            else if (objList.Count == 1)
            {
                // Assign First Procedure is only One
                objECGCPTCode = objList[0];
            }
            else if (objList.Count > 1)
            {
                //Multiple CPT Code with same External Id
                errorMessage = errorMessage + "1 - Multiple CPT external id found, so could not create new order. - " + objCPTCode;
                return Guid.Empty;
            }

            // Assigning Default ShortDescription 
            strCPTDesc = objECGCPTCode.ShortDescription;

            // Find Provider
            Guid providerOfVisit;
            // findProvider on the OBR also records the result-copy IDs in the fields
            // ConsumeMessage reads. The PV1 segment is tried only when the OBR yields no provider.
            providerOfVisit = findProvider(objectContext, obrNode);
            if (providerOfVisit == Guid.Empty)
            {
                if (pv1Node != null) 
                {
                    providerOfVisit = findProvider(objectContext, this.pv1Node);
                }
            }
            // Without a provider no order is created; the reason is whatever findProvider left in
            // errorMessage.
            if (providerOfVisit == Guid.Empty)
            {
                return Guid.Empty;
            }
            string start_date;
            // The OBR extract date serves as the order start date and as the visit date when there
            // is no PV1 segment.
            start_date = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ExtractDate']", xMapping), obrNode);
            string visitDate2 = "";
            if (pv1Node != null)
            {
                visitDate2 = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'VisitDate']", xMapping), pv1Node);
            }
            else
            {
                visitDate2 = start_date;
            }
            Guid newVisitUid;
            Guid newVisitProcedureUid;
            Visit objVisit = null;
            if (start_date != "")
            {
                OrderStartDate = convertToDateTime(start_date);
            }
            // When PV1 has no visit date, the extract date is used for both the text and the
            // parsed visit date. If that is blank too, the check below ends with an error.
            if (visitDate2 != "")
            {
                this.visitDate = convertToDateTime(visitDate2);
            }
            else
            {
                visitDate2 = start_date;
                visitDate = OrderStartDate;
            }
            if (visitDate2 != "")
            {
                // Last Six months visit can be inserted to false visit
                DateTime dtLastSixMonth = visitDate.AddMonths(-6);

                // Searches this patient's visits with this provider dated from six months before
                // the visit date up to the visit date, inclusive.
                IEntityObjectList<Visit> objListVisit = new VisitFactory(objectContext).Find("PatientUid = {0} AND ProviderUid = {1} and VisitDate >= {2} and VisitDate <= {3}", personUid, providerOfVisit, dtLastSixMonth, visitDate);
                // Sorting by date ascending makes the earliest visit in the window the one reused
                // below.
                objListVisit.Sort("VisitDate", Neo.Core.SortDirection.Ascending);
                foreach (Visit objVisitOne in objListVisit)
                {
                    // Only a visit procedure not yet performed for this procedure counts, and
                    // FindUnique expects at most one per visit.
                    VisitProcedure objVisitProcedure = (VisitProcedure)new VisitProcedureFactory(objectContext).FindUnique("IsPerformed = 0 and VisitUid={0} and ProcedureUid={1}", objVisitOne.VisitUid, objECGCPTCode.ProcedureUid);
                    if (objVisitProcedure != null)
                    {
                        ObservationOrder objOs = new ObservationOrderFactory(objectContext).FindFirst("VisitUid={0} and VisitProcedureUid={1}", objVisitProcedure.VisitUid, objVisitProcedure.VisitProcedureUid);
                        if (objOs != null)
                        {
                            // An existing order is reused when it is not final (status 7), or when
                            // it is final with the same extract date as this OBR, so a resent
                            // final result lands on the same order. A final order from another
                            // date sets flagNoInserts instead.
                            if (objOs.ResultStatusID != 7 || (objOs.ResultStatusID == 7 && objOs.ExtractDateTime.Date == OrderStartDate.Date))
                            {
                                return objOs.ObservationOrderUid;
                            }
                            else
                            {
                                flagNoInserts = true;
                            }
                        }
                    }
                }
                // When any final order from another date was met, no visit is reused, so the
                // result gets a new visit, a new procedure and a new order.
                if (objListVisit.Count > 0 && !flagNoInserts)
                {
                    objVisit = (Visit)objListVisit[0];
                }
            }
            else
            {
                // Neither PV1 nor OBR supplied a date, so no visit is created.
                errorMessage += "4 - Visit Date  not found in PV1 and OBR segment, so could not create visit.";
                return Guid.Empty;
            }
            // Create Visit
            if (objVisit == null)
            {
                // A new visit is a completed lab visit for this patient and provider, dated with
                // the visit date chosen above.
                objVisit = new VisitFactory(objectContext).CreateObject();
                newVisitUid = Guid.NewGuid();
                objVisit.VisitUid = newVisitUid;
                objVisit.ProviderUid = providerOfVisit;
                objVisit.PatientUid = personUid;
                objVisit.SuperbillRequired = false;
                if (visitDate2 != "")
                {
                    objVisit.VisitDate = (NeoDate)visitDate;
                }
                else if (start_date != "")
                {
                    objVisit.VisitDate = (NeoDate)OrderStartDate;
                }
                objVisit.IsCompleted = true;
                objVisit.VisitTypeUid = SystemGuid.VisitType_Lab;
            }
            else
            {
                newVisitUid = objVisit.VisitUid;
            }
            string objServiceSite = null;
            if (pv1Node != null)
            {
                // The service site is read only from PV1, so the value is null only when the
                // message has no PV1 segment.
                objServiceSite = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'VisitServiceSite']", xMapping), pv1Node);
            }
            if (objServiceSite != null)
            {
                // The site is set only when a ListServiceSite with that external ID exists.
                ListServiceSite objListServiceSite = new ListServiceSiteFactory(objectContext).FindFirst("ExternalID={0}", objServiceSite);
                if (objListServiceSite != null)
                {
                    objVisit.ServiceSiteUid = objListServiceSite.ServiceSiteUid;
                }
            }
            VisitProcedure objVisitProc = null;
            // After a final order from another date, the lookup is skipped so that a new visit
            // procedure is always created.
            if (!flagNoInserts)
            {
                objVisitProc = new VisitProcedureFactory(objectContext).FindFirst("IsPerformed = 0 And VisitUid = {0} And ProcedureUid = {1}", newVisitUid, objECGCPTCode.ProcedureUid);
            }
            if (objVisitProc == null)
            {
                objVisitProc = new VisitProcedureFactory(objectContext).CreateObject();
                newVisitProcedureUid = Guid.NewGuid();
                objVisitProc.IsPerformed = false;
                objVisitProc.VisitProcedureUid = newVisitProcedureUid;
                objVisitProc.VisitUid = newVisitUid;
                objVisitProc.Unit = 1;
                // The procedure's display order is the OBR's position in the message.
                objVisitProc.DisplayOrder = objDisplayOrder;
                objVisitProc.SetProcedure(objECGCPTCode);

                // The name has the form "(code) description".
                objVisitProc.Name = "(" + objECGCPTCode.Code + ") " + objECGCPTCode.ShortDescription;
            }
            else
            {
                newVisitProcedureUid = objVisitProc.VisitProcedureUid;
            }
            // Create Observation Order
            ObservationOrder objObservationOrder = new ObservationOrderFactory(objectContext).FindFirst("PatientUid = {0} AND VisitUid = {1} AND VisitProcedureUid = {2} And LaboratoryUid = {3}", personUid, newVisitUid, newVisitProcedureUid, labUid);
            if (objObservationOrder == null)
            {
                objObservationOrder = new ObservationOrderFactory(objectContext).CreateObject();
                Guid newObservationOrderUid = Guid.NewGuid();
                objObservationOrder.ObservationOrderUid = newObservationOrderUid;
                objObservationOrder.PatientUid = personUid;
                objObservationOrder.VisitUid = newVisitUid;
                objObservationOrder.VisitProcedureUid = newVisitProcedureUid;
                objObservationOrder.LaboratoryUid = labUid;
                // A new order starts as partial (2) and takes OrderStartDate as its order date, or
                // the PV1 visit date when the OBR has no extract date.
                objObservationOrder.ResultStatusID = 2;
                objObservationOrder.OrderProviderUid = providerOfVisit;
                // The order date is OrderStartDate when the OBR has an extract date, and the visit
                // date otherwise.
                objObservationOrder.OrderDateTime = (PrmDateTime)(start_date != "" ? OrderStartDate : visitDate);
                return newObservationOrderUid;
            }
            else
            {
                return objObservationOrder.ObservationOrderUid;
            }
        }
        /// <summary>
        /// Creates a completed-less lab visit for the patient and provider on the given date and
        /// returns its new uid. Only objVisit is reassigned through the ref parameters.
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
        /// Returns the order for this patient, visit, visit procedure and laboratory whose
        /// procedure is not yet performed, creating a partial (status 2) order dated with visitDate
        /// when none exists.
        /// </summary>
        private Guid CreateSOOrder(ObjectContext objectContext, ref Guid personUid, ref Guid providerUid, ref Guid newVisitUid, ref Guid newVisitProcedureUid, ref DateTime visitDate)
        {
            ObservationOrder objSO = new ObservationOrderFactory(objectContext).FindFirst("VisitProcedure.IsPerformed = 0 And PatientUid = {0} And VisitUid = {1} And VisitProcedureUid = {2} And LaboratoryUid = {3}", personUid, newVisitUid, newVisitProcedureUid, labUid);
            Guid newObservationOrderUid = Guid.Empty;
            if (objSO == null)
            {
                objSO = new ObservationOrderFactory(objectContext).CreateObject();
                newObservationOrderUid = Guid.NewGuid();
                objSO.ObservationOrderUid = newObservationOrderUid;
                objSO.PatientUid = personUid;
                objSO.VisitUid = newVisitUid;
                objSO.VisitProcedureUid = newVisitProcedureUid;
                objSO.LaboratoryUid = labUid;
                objSO.ResultStatusID = 2;
                objSO.OrderProviderUid = providerUid;
                objSO.OrderDateTime = (PrmDateTime)visitDate;
                return newObservationOrderUid;
            }
            else
            {
                return objSO.ObservationOrderUid;
            }
        }
        /// <summary>
        /// Returns the unperformed visit procedure for the given procedure on the visit, creating
        /// one named "(code) description" with one unit and the given display order when none
        /// exists.
        /// </summary>
        private static Guid CreateVisitProcedure(ObjectContext objectContext, int objDisplayOrder, ListProcedure objListProcedure, ref Guid newVisitUid)
        {
            Guid newVisitProcedureUid;
            VisitProcedure objVisitProc = new VisitProcedureFactory(objectContext).FindFirst("IsPerformed = 0 And VisitUid = {0} And ProcedureUid = {1}", newVisitUid, objListProcedure.ProcedureUid);
            if (objVisitProc == null)
            {
                objVisitProc = new VisitProcedureFactory(objectContext).CreateObject();
                newVisitProcedureUid = Guid.NewGuid();
                objVisitProc.IsPerformed = false;
                objVisitProc.VisitProcedureUid = newVisitProcedureUid;
                objVisitProc.VisitUid = newVisitUid;
                objVisitProc.Unit = 1;
                objVisitProc.DisplayOrder = objDisplayOrder;
                objVisitProc.SetProcedure(objListProcedure);
                objVisitProc.Name = "(" + objListProcedure.Code + ") " + objListProcedure.ShortDescription;
            }
            else
            {
                newVisitProcedureUid = objVisitProc.VisitProcedureUid;
            }
            return newVisitProcedureUid;
        }


        /// <summary>
        /// Reads an option attribute from the mapping's root element, which must carry a
        /// PartnerName attribute. The value is trimmed, and "" is returned when the element or the
        /// option is absent.
        /// </summary>
        public static string GetMessageOptionText(XmlDocument xFieldMappingTable, string optionName)
        {
            XmlElement ele = (XmlElement)xFieldMappingTable.SelectSingleNode("*[@PartnerName]");
            if (ele != null && ele.Attributes[optionName] != null)
            {
                string returnValue = ele.Attributes[optionName].Value.ToString();
                returnValue = returnValue.Trim();
                return returnValue;
            }
            return "";
        }

        /// <summary>
        /// Resolves the ordering provider from an OBR or PV1 node and returns the provider's
        /// PersonUid, or Guid.Empty with errorMessage set. It tries the external ID first and then
        /// the person's first and last name; duplicate names are resolved through the patient's
        /// assigned provider. When no names are given, it tries the OBR result-copy IDs.
        /// </summary>
        private Guid findProvider(ObjectContext objectContext, XmlNode obrNode)
        {
            Provider objectProvider;
            Person objPerson = null;
            string sProviderLastName = null;
            string sProviderFirstName = null;
            // Only OBR and PV1 nodes are read. Result-copy IDs exist only in the OBR mapping, so
            // they are set only in this branch.
            if (obrNode.Name == "OBR")
            {
                providerID = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.ExternalID']", xMapping), obrNode);
                sProviderLastName = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.LastName']", xMapping), obrNode);
                sProviderFirstName = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.FirstName']", xMapping), obrNode);

                sResultCopiesTo1 = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultCopiestoFirst.ExternalID']", xMapping), obrNode);
                sResultCopiesTo2 = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultCopiestoSecond.ExternalID']", xMapping), obrNode);
            }
            else if (obrNode.Name == "PV1")
            {
                providerID = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.ExternalID']", xMapping), obrNode);
                sProviderLastName = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.LastName']", xMapping), obrNode);
                sProviderFirstName = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.FirstName']", xMapping), obrNode);
            }
            // An empty external ID means the provider can only be found by name.
            if (providerID == "")
            {
                if (sProviderLastName.Trim() != "" && sProviderFirstName.Trim() != "")
                {
                    // Active people with the same first and last name; a single match must also
                    // have an active provider record.
                    IEntityObjectList<Person> objListPerson = new PersonFactory(objectContext).Find("LastName = {0} And FirstName = {1} And Inactive = 0", sProviderLastName, sProviderFirstName);
                    if (objListPerson.Count == 1)
                    {
                        objPerson = objListPerson.FindFirst("LastName = {0} And FirstName = {1} And Inactive = 0", sProviderLastName, sProviderFirstName);
                        objectProvider = new ProviderFactory(objectContext).FindFirst("PersonUid = {0} And Inactive = 0", objPerson.PersonUid);
                        if (objectProvider != null)
                        {
                            return objPerson.PersonUid;
                        }
                        else
                        {
                            errorMessage = " Could not find Provider with Last Name = " + sProviderLastName + " and FirstName = " + sProviderFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                            return Guid.Empty;
                        }
                    }
                    else if (objListPerson.Count > 1)
                    {
                        // Several people share the provider's name, so the choice falls to the one
                        // recorded as the patient's provider.
                        XmlNode pidNode = this.xMessage.SelectSingleNode("//PID");
                        XmlNode obrNodeChild = this.xMessage.SelectSingleNode("//OBR");
                        // Running processPID again overwrites the personUid field. When the
                        // patient cannot be resolved, the reason is also appended to errorMessage
                        // again.
                        personUid = processPID(objectContext, pidNode);
                        Patient objPatient = new PatientFactory(objectContext).FindFirst("PersonUid = {0}", personUid);
                        objPerson = objListPerson.FindFirst("PersonUid = {0} And Inactive = 0", objPatient.ProviderUid);
                        if (objPerson == null)
                        {
                            errorMessage = " Could not create the order because of Duplication of Provider data Last Name = " + sProviderLastName + " and FirstName = " + sProviderFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                            return Guid.Empty;
                        }
                        else
                        {
                            objectProvider = new ProviderFactory(objectContext).FindFirst("PersonUid = {0} And Inactive = 0", objPerson.PersonUid);
                            if (objectProvider != null)
                            {
                                return objPerson.PersonUid;
                            }
                            else
                            {
                                errorMessage = " Could not create the order because of Duplication of Provider data Last Name = " + sProviderLastName + " and FirstName = " + sProviderFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                                return Guid.Empty;
                            }
                        }
                    }
                    else
                    {
                        errorMessage = " Could not find Provider with Last Name = " + sProviderLastName + " and FirstName = " + sProviderFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                        return Guid.Empty;
                    }
                }
                else
                {
                    // The sentence is not appended when errorMessage already consists of exactly
                    // that sentence, so repeated lookups in one message do not pile up copies.
                    if (errorMessage != " Could not Map Provider as no Provider data found in Result. ")
                    {
                        errorMessage += " Could not Map Provider as no Provider data found in Result. ";
                    }
                    return Guid.Empty;
                }
            }
            else
            {
                // An active provider with a matching external ID is returned at once, without
                // checking the names.
                objectProvider = new ProviderFactory(objectContext).FindFirst("ExternalID = {0} And Inactive = 0", providerID);
                if (objectProvider != null)
                {
                    return objectProvider.PersonUid;
                }
                else
                {
                    if (sProviderLastName.Trim() != "" && sProviderFirstName.Trim() != "")
                    {
                        IEntityObjectList<Person> objListPerson = new PersonFactory(objectContext).Find("LastName = {0} And FirstName = {1} And Inactive = 0", sProviderLastName, sProviderFirstName);
                        if (objListPerson.Count == 1)
                        {
                            objPerson = objListPerson.FindFirst("LastName = {0} And FirstName = {1} And Inactive = 0", sProviderLastName, sProviderFirstName);
                            objectProvider = new ProviderFactory(objectContext).FindFirst("PersonUid = {0} And Inactive = 0", objPerson.PersonUid);
                            if (objectProvider != null)
                            {
                                return objPerson.PersonUid;
                            }
                            else
                            {
                                errorMessage = " Could not find Provider with ExternalID '" + providerID + " and  Last Name = " + sProviderLastName + " and FirstName = " + sProviderFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                                return Guid.Empty;
                            }
                        }
                        else if (objListPerson.Count > 1)
                        {
                            XmlNode pidNode = this.xMessage.SelectSingleNode("//PID");
                            XmlNode obrNodeChild = this.xMessage.SelectSingleNode("//OBR");
                            // A local is used here, so the personUid field keeps its value, unlike
                            // the duplicate-name branch above.
                            Guid patientPersonUid = processPID(objectContext, pidNode);
                            Patient objPatient = new PatientFactory(objectContext).FindFirst("PersonUid = {0}", patientPersonUid);
                            objPerson = objListPerson.FindFirst("PersonUid = {0} And Inactive = 0", objPatient.ProviderUid);
                            if (objPerson == null)
                            {
                                errorMessage = " Could not find Provider with ExternalID '" + providerID + " and  Last Name = " + sProviderLastName + " and FirstName = " + sProviderFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                                return Guid.Empty;
                            }
                            else
                            {
                                objectProvider = new ProviderFactory(objectContext).FindFirst("PersonUid = {0} And Inactive = 0", objPerson.PersonUid);
                                if (objectProvider != null)
                                {
                                    return objPerson.PersonUid;
                                }
                                else
                                {
                                    errorMessage = " Could not find Provider with ExternalID '" + providerID + " and Last Name = " + sProviderLastName + " and FirstName = " + sProviderFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                                    return Guid.Empty;
                                }
                            }
                        }
                        else
                        {
                            errorMessage = " Could not find Provider with ExternalID '" + providerID + " and  Last Name = " + sProviderLastName + " and FirstName = " + sProviderFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                            return Guid.Empty;
                        }
                    }
                    else
                    {
                        // With an unknown external ID and no names, the first result-copy ID is
                        // tried as the provider's external ID.
                        string objectExtID = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultCopiestoFirst.ExternalID']", xMapping), obrNode);
                        if (objectExtID != null)
                        {
                            providerID = objectExtID.ToString();
                            objectProvider = new ProviderFactory(objectContext).FindFirst("ExternalID = {0} And Inactive = 0", providerID);
                            if (objectProvider == null)
                            {
                                string objectExtID2 = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultCopiestoSecond.ExternalID']", xMapping), obrNode);
                                // The second copy field is split on '~'. When there are at least
                                // two repetitions the second one is tried, so "A~B" looks up "B";
                                // otherwise the first copy ID is looked up again.
                                SplitResult = objectExtID2.Split('~');
                                if (SplitResult.GetUpperBound(0) > 0 && SplitResult[1].ToString() != null)
                                {
                                    providerID = SplitResult[1].ToString();

                                }
                                objectProvider = new ProviderFactory(objectContext).FindFirst("ExternalID = {0} And Inactive = 0", providerID);


                            }
                        }
                        if (objectProvider != null)
                        {
                            return objectProvider.PersonUid;
                        }
                        // Appended rather than assigned, so it follows any text already collected
                        // for this message.
                        errorMessage += " Could not Map Provider as no Provider data found in Result. ";
                        return Guid.Empty;
                    }
                }
            }
        }
    }

}
