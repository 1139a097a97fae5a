/*
 * Turns one HL7 lab result message, already converted to XML, into patient records. It finds the
 * laboratory through the sending partner and the patient through the PID segment. Each OBR is then
 * matched to an existing observation order, or a new visit, procedure and order are built for it.
 * The OBX results are stored as observation values with notes and laboratory locations, and inbox
 * messages are raised for providers. Per-message state lives in instance fields: ConsumeMessage
 * must set labUid, xMapping and pv1Node before the helpers run, and errorFlag lets an OBR stop the
 * loop before the next one. The message ends with status Processed or Error.
 */
using System;
using System.Xml;
using Neo.Framework;
using Neo.Core;
using cyviRix.Framework;
using cyviRix.Framework.Types;
using cyviRix.Framework.InterfaceEngine;
using cyviRix.Prm.BusinessObject;


namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
/// <summary>
/// An ORU protocol message.
/// </summary>
public class ORUR01_DorriLia_Lab : ADTBase, IInterfaceProcessor
{
    #region variables

    /// <summary>
    /// These fields carry state across the OBR segments of a message: objCPTCode, errorFlag and
    /// visitProcedureComment pass values from one OBR into the next; strCPTDesc and
    /// blnDefaultProviderID are reset for each OBR.
    /// </summary>
    private XmlDocument xMapping = new XmlDocument();
    private XmlDocument xMessage  = new XmlDocument();
    /// <summary>
    /// Laboratory key set by getLabUid at the start of ConsumeMessage. Guid.Empty means no
    /// laboratory matched the partner, and processing stops there. Every order, value and location
    /// lookup is filtered by it.
    /// </summary>
    private Guid labUid;
    /// <summary>
    /// Set by processOBR when no order is found, and by insertNewOrder or findProvider when no
    /// provider can be resolved. ConsumeMessage reads it before each OBR and after the loop to
    /// decide on Error.
    /// </summary>
    bool errorFlag;
    /// <summary>
    /// Error text built up by the helpers; some append to it and some replace it. changeStatus
    /// writes it into the error row and then empties it, so text from one message does not carry
    /// into the next.
    /// </summary>
    private string errorMessage;
    /// <summary>
    /// Partner name from getLabUid. It is only used in error text, and it is set even when no
    /// laboratory matches.
    /// </summary>
    string labName;
 
    /// <summary>
    /// Filled by processPID from the PID segment. findProvider later overwrites sLastName and
    /// sFirstName with the ordering provider's name, so error text built after that shows the
    /// provider rather than the patient.
    /// </summary>
    string sBirthDate;
    string sLastName;
    string sFirstName;
    string patientExternalID;
    /// <summary>
    /// Trimmed OBR code set only by insertNewOrder. processOBX compares it with the accession
    /// suffix to choose which notes block to update, and insertMessage puts it into the review
    /// notes text.
    /// </summary>
    string objCPTCode;
    /// <summary>
    /// Procedure short description for the current OBR. It becomes part of the ListObservation name
    /// and is the substring used to find a matching ListObservation.
    /// </summary>
    string strCPTDesc;
    /// <summary>
    /// Laboratory name from getLabUid, used in the header of messages created by insertMessageNew.
    /// </summary>
    string strLabName;
    /// <summary>
    /// Accession number of the current OBR. insertNewOrder cuts it down to the part before the
    /// first underscore, and processOBR then overwrites it with the raw field value.
    /// </summary>
    string labaccessionnumber;
    DateTime visitDate;
    /// <summary>
    /// Order date taken from the OBR extract date in insertNewOrder. It is only assigned when that
    /// field is non-empty, so an OBR without one keeps the value of an earlier OBR in the same
    /// message.
    /// </summary>
    DateTime OrderStartDate;
    /// <summary>
    /// First PV1 segment in the message, or null when there is none. insertNewOrder uses it for the
    /// provider, visit date, service site and referring providers.
    /// </summary>
    XmlNode pv1Node;
    XmlNodeList obrNodes;
    /// <summary>
    /// Comment object made by processORC for every ORC. Each call replaces the reference, so
    /// processOBR only attaches the last one made to the order's visit.
    /// </summary>
    VisitComment visitProcedureComment;
    /// <summary>
    /// Visit key chosen or created by insertNewOrder. The visit procedure and order are then built
    /// under this visit.
    /// </summary>
    Guid newVisitUid;
    /// <summary>
    /// Display name of the result kind, picked from the raw message text. processOBR finds or
    /// creates an attachment type with this name.
    /// </summary>
    string resulttype;
  
    
    /// <summary>
    /// Every ORC in the message. processOBR runs processORC over the whole list for each OBR, not
    /// only the ORC that goes with that OBR.
    /// </summary>
    XmlNodeList orcNodes;
    
    /// <summary>
    /// Set by insertNewOrder when neither PV1 nor OBR yields a provider. processOBR then notifies a
    /// security group instead of the ordering provider.
    /// </summary>
    bool blnDefaultProviderID = false;


    #endregion

    #region Class Properties

    /// <summary>
    /// Indicator that this adt action handles it's own errors.
    /// </summary>
    public bool HandleErrors
    {
        // Always true: ConsumeMessage records its own failures through changeStatus instead of
        // leaving them to the caller.
        get { return true; }
    }
    #endregion

    /// <summary>
    /// Outbound messages are not built for this type; an empty string is returned whatever the
    /// arguments.
    /// </summary>
    public override string GenerateMessage(ObjectContext parentObjectContext, MessageXmlDefinition messageXmlDefinition, System.Guid objectUid, string objectType, string actionType, string messageContextXML, Guid hL7ActionTypeObjectUid)
    {
        return "";
    }

    /// <summary>
    /// Entry point for one inbound message. It picks the result type and laboratory, parses the
    /// mapping table and message XML, and resolves the patient. It then handles the OBRs in
    /// document order, saving after each, and sets the final status. Because every failure path
    /// goes through changeStatus, the message never stays in its prior status unless an exception
    /// escapes.
    /// </summary>
    public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
    {
        // Position of the OBR within the message, starting at 1. It is passed on as the display
        // order of any new visit procedure.
        int objDisplayOrder = 1;
        // Fields keep their values on the instance between calls, so the error state is cleared
        // before a new message starts.
        this.errorFlag = false;

        this.xMapping = new XmlDocument();
        XmlDocument xmlMessage = new XmlDocument();

        // The first marker found decides the kind, in the order BB, MIC, PAT. For example, raw
        // text that holds "|MIC|" but not "|BB|" gives "Microbiology", and text with none of the
        // markers gives "Lab Results". The test is > 0, so a match at position 0 does not count.
        if( message.HL7Message.RawMessage.IndexOf("|BB|") > 0)
        {
            resulttype = "Blood Bank";
        }
        else  if( message.HL7Message.RawMessage.IndexOf("|MIC|") > 0)
        {
            resulttype = "Microbiology";
        }
        else  if( message.HL7Message.RawMessage.IndexOf("|PAT|") > 0)
        {
            resulttype = "Pathology";
        }
        else
        {
            resulttype = "Lab Results";
        }

        // Also sets labName and strLabName as side effects. The check below needs labUid to be set
        // first.
        this.labUid = this.getLabUid(objectContext, message.HL7Message.HL7PartnerMessage.HL7PartnerUid);

        // Without a laboratory the message is marked Error and not processed further.
        if (labUid == System.Guid.Empty)
        {
            // labName is already set here even though no laboratory matched, because getLabUid
            // reads the partner name before the laboratory lookup.
            this.errorMessage = "Cannot Find Laboratory " + labName + " for the Message." + message.HL7MessageUid.ToString();
            this.changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
            return;
        }

        if (message.XmlMessage != "")
        {
            // Carriage returns, line feeds, tabs and backslashes are all stripped from the stored
            // mapping table before parsing. Every later field lookup and option read goes to this
            // document.
            this.xMapping.LoadXml(messageXmlDefintion.FieldMappingTable.Replace("\r","").Replace("\n","").Replace("\t","").Replace("\\",""));
            xmlMessage.LoadXml(message.XmlMessage);

            // Only the first PID and PV1 anywhere in the message are used. A message with several
            // patients is handled as if it had only the first one.
            XmlNode pidNode = xmlMessage.SelectSingleNode("//PID");
             pv1Node = xmlMessage.SelectSingleNode("//PV1");

            // Returns Guid.Empty when no single patient matches; in that case processPID has
            // already logged the reason.
            System.Guid personUid = this.processPID(objectContext, pidNode, message);
          
            if (personUid != System.Guid.Empty)
            {
                // Both lists hold descendants of the whole message. orcNodes is kept in a field
                // because processOBR walks it again for every OBR.
                orcNodes = xmlMessage.SelectNodes(".//ORC");
                obrNodes = xmlMessage.SelectNodes(".//OBR");

                foreach (XmlNode obrNode in obrNodes)
                {
                    // An error set by the previous OBR stops the loop here, before the next OBR is
                    // touched. An error from the last OBR is caught by the check after the loop.
                    if (this.errorFlag)
                    {
                        this.changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
                        return;
                    }
                    this.processOBR(objectContext, personUid, obrNode, objDisplayOrder);
                    // Saving after each OBR commits that OBR's orders and values on their own. If
                    // a later OBR fails, the earlier ones stay stored while the message is marked
                    // Error.
                    objectContext.SaveChanges();
                    objDisplayOrder++;
                }
                if (!this.errorFlag)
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
                // No patient was matched, so no OBR is processed.
                this.changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
            }
        }
        else
        {
            // Appended rather than assigned, so text left from earlier steps stays in front of it.
            errorMessage = errorMessage + "XML Message is Blank. ";
            this.changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
        }
    }

    /// <summary>
    /// Sets the stored message's status and deletes its existing error rows. For Error it adds one
    /// new error row holding errorMessage. It saves the context and empties errorMessage. Each
    /// outcome path of ConsumeMessage calls it exactly once before returning.
    /// </summary>
    private void changeStatus(ObjectContext objectContext, Guid hl7MessageUid, HL7MessageStatus status)
    {
        

        HL7Message objMessage = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid = {0}",hl7MessageUid);
        objMessage.Status = status;

        // remove any existing error...
        IEntityObjectList<HL7MessageError> objHL7MessageErrorOld = new HL7MessageErrorFactory(objectContext).Find("HL7MessageUid = {0}", hl7MessageUid);

        // Old error rows are cleared for every new status, so a message that is processed again
        // after an error does not keep stale errors.
        if (objHL7MessageErrorOld != null)
            objHL7MessageErrorOld.Clear(true);


        // Only the Error status gets an error row; Processed just leaves the table with no rows
        // for this message.
        if (status == HL7MessageStatus.Error)
        {
            HL7MessageError objHL7MessageError = new HL7MessageErrorFactory(objectContext).CreateObject();
            objHL7MessageError.HL7MessageErrorUid = System.Guid.NewGuid();
            objHL7MessageError.HL7MessageUid = hl7MessageUid;
            // The text is "Error while processing MessageType :'ORU' => " followed by whatever
            // errorMessage has built up, which may be empty.
            objHL7MessageError.Error = "Error while processing MessageType :'" + "ORU" + "' => " + this.errorMessage;
            objHL7MessageError.ErrorCode = (short)121;
            objHL7MessageError.ErrorStatus = (short)HL7MessageStatus.Error;
            objHL7MessageError.LastModifiedDate = System.DateTime.Now;
        }

        // This saves the status change together with any unsaved changes of the current OBR,
        // because both are in the same context.
        objectContext.SaveChanges();

        // Cleared so the next message or status change starts with empty error text.
        errorMessage = "";
    }

    


    /// <summary>
    /// Joins the NTE comments below one ORC into a fresh VisitComment and stores it in
    /// visitProcedureComment. Each NTE adds its text, a newline and two spaces; an empty NTE adds
    /// only the two spaces. For NTEs "A" and "B" the result is "A", newline, two spaces, "B",
    /// newline, two spaces.
    /// </summary>
    private void processORC(ObjectContext objectContext, System.Guid personUid, XmlNode orcNode, int objDisplayOrder)
    {
        XmlNodeList nteNodes = orcNode.SelectNodes(".//NTE");
        string sComment = "";
        foreach (XmlNode nteNode in nteNodes)
        {
            // The comment is read with the ORC mapping entry for the visit comment field, not the
            // OBR notes mapping.
            string comment = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'ORC']/HL7FieldMapping[@FieldName = 'ObservationOrder.VisitProcedure.VisitComment.SOComment']", this.xMapping),nteNode);
            if (comment != "")
            {
                comment = comment + System.Environment.NewLine;
            }

            sComment += comment;
            sComment += "  ";

        }

        // A new comment object is made on every call, even when there are no NTEs, so each ORC
        // passed in adds one VisitComment to the context.
        visitProcedureComment = new VisitCommentFactory(objectContext).CreateObject();

        // sComment is empty only when the ORC has no NTE at all, because each NTE adds at least
        // two spaces.
        if (!string.IsNullOrEmpty(sComment))
        {
            visitProcedureComment.SOComment = sComment;
            
        }
        else
        {
            visitProcedureComment.SOComment = string.Empty;
            
        }
        
    }
    /// <summary>
    /// Handles one OBR. It finds or creates its order, copies accession numbers, dates, technician,
    /// status, urgency and notes, and picks or creates the ListObservation that groups the OBX
    /// items. It then hands each OBX to processOBX, sets the order's final status and attachment
    /// type, and notifies providers. errorFlag tells ConsumeMessage whether to go on.
    /// </summary>
    private void processOBR(ObjectContext objectContext, System.Guid personUid, XmlNode obrNode, int objDisplayOrder)
    {
        // Both are per-OBR state. strCPTDesc is cleared before getObservationOrderUid runs,
        // because that method or insertNewOrder may set it for this OBR.
        strCPTDesc = null;
        blnDefaultProviderID = false;
        // Either finds an order by tracking number or, for unsolicited results, creates a visit,
        // visit procedure and order. Guid.Empty means neither worked, and errorMessage holds the
        // reason.
        System.Guid objOOUid = this.getObservationOrderUid(objectContext, personUid, obrNode, objDisplayOrder);

        if (objOOUid != System.Guid.Empty)
        {
            cyviRix.Prm.BusinessObject.ObservationOrder objOO = new cyviRix.Prm.BusinessObject.ObservationOrderFactory(objectContext).FindFirst("ObservationOrderUid = {0}", objOOUid);

            // Every ORC in the message is processed again for each OBR. visitProcedureComment
            // therefore ends up holding the comment built from the last ORC.
            foreach (XmlNode orcNode in orcNodes)
            {
                this.processORC(objectContext, personUid, orcNode, objDisplayOrder);
            }

            // The comment from processORC is tied to the visit of this OBR's order.
            if (visitProcedureComment != null)
            {
                visitProcedureComment.VisitUid = objOO.VisitUid;
            }

            string exid = null;
            string laboratoryAccessionNumber = null;
            string resultStatus = null;
            // Observation Order

            string observationExternalID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.CyvirixAccessionNumber']", this.xMapping), obrNode);
            if ( observationExternalID != "")
            {
                if (observationExternalID.IndexOf('_') >= 0)
                {         
                    // Only words[0] is used from this split; the loop ignores the later parts.
                    string[] words = observationExternalID.Split('_');
                    for (int i = 0; i < words.Length; i++)
                    {
                        if (i == 0)
                        {
                            if (words[i].Length > 25)
                            {
                                exid = words[i].Substring(0, 25);
                            }
                            else
                            {
                                exid = words[i];
                            }
                            objOO.CyvirixAccessionNumber = exid;
                        }

                    }
                }
                else
                {
                    objOO.CyvirixAccessionNumber = observationExternalID;
                }
            }

            // tracking number

            string trackingNumber = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.LabAccessionNumber']", this.xMapping), obrNode);
            if ( trackingNumber != "")
            {
                if (trackingNumber.IndexOf('_') >= 0)
                {         
                    string[] words = trackingNumber.Split('_');
                    for (int i = 0; i < words.Length; i++)
                    {
                        if (i == 0)
                        {
                            if (words[i].Length > 25)
                            {
                                laboratoryAccessionNumber = words[i].Substring(0, 25);
                            }
                            else
                            {
                                laboratoryAccessionNumber = words[i];
                            }
                            objOO.LabAccessionNumber = laboratoryAccessionNumber;
                        }
                        else
                        {

                            // resultStatus is passed to processOBX as UniqueID and compared with
                            // objCPTCode there to decide between the final and supplemental notes
                            // blocks.
                            resultStatus = words[i];
                        }

                    }
                }
                else
                {
                    objOO.LabAccessionNumber = trackingNumber;
                }
            }
            // The field gets the raw value, suffix included, replacing the shortened value that
            // insertNewOrder may have stored.
            labaccessionnumber = trackingNumber;
            string extractDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ExtractDate']", this.xMapping), obrNode);
            if (extractDate != "")
            {
                // convertToDateTime expects at least eight leading digits; a shorter value makes
                // it throw.
                objOO.ExtractDateTime = this.convertToDateTime(extractDate);
            }
            string orderDate;
            
            // The order date is only overwritten when the order already has one. An order whose
            // OrderDateTime is null keeps it null here.
            if (objOO.OrderDateTime.HasValue)
            {
                orderDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderDate']", this.xMapping), obrNode);
                if (orderDate != "")
                {
                    objOO.OrderDateTime = this.convertToDateTime(orderDate);
                }
            }

            string receiveDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ReceiveDate']", this.xMapping), obrNode);

            // When no receive date is sent, the processing time is used instead.
            if (receiveDate != "")
            {
                objOO.ReceiveDateTime = this.convertToDateTime(receiveDate);
            }
            else
            {
                objOO.ReceiveDateTime = DateTime.Now;
            }

            string resultdate;
            // The mapping entry is read first, without a field lookup. An unmapped result date and
            // an empty mapped one both fall back to the receive date, so ResultDateTime always
            // gets a value on this path.
            resultdate = GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultDate']", this.xMapping);
            if (resultdate == "")
            {

                objOO.ResultDateTime = objOO.ReceiveDateTime;
            }
            else
            {
                resultdate = CommonBase.GetHL7FieldValue(resultdate, obrNode);

                if (resultdate != "")
                {
                    objOO.ResultDateTime = this.convertToDateTime(resultdate);
                }
                else
                {
                    objOO.ResultDateTime = objOO.ReceiveDateTime;
                }
            }

            string technician = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Technician']", this.xMapping), obrNode);
            if ( technician != "")
            {
                // The stored text is "Technician " followed by the field value, for example
                // "Technician JD" for "JD".
                objOO.Technician = "Technician " + technician;
            }
            string resultStatusCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultStatusCode']", this.xMapping), obrNode);
            if ( resultStatusCode != "")
            {
                // The raw code is stored here. The numeric ResultStatusID is set later, after the
                // OBX values are handled.
                objOO.ResultStatusCode = resultStatusCode;
            }
            string urgentTypeCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.UrgentTypeID']", this.xMapping), obrNode);
            // Only a blank code leaves UrgentTypeID alone. "R" gives 2, and any other non-blank
            // code gives 1.
            if ( urgentTypeCode.Trim() != "")
            {
                if (urgentTypeCode == "R")
                {
                    objOO.UrgentTypeID = 2;
                }
                else
                {
                    objOO.UrgentTypeID = 1;
                }
            }
            // ".//NTE" also returns NTEs nested under OBX children, so only those whose direct
            // parent is the OBR are used as order notes.
            XmlNodeList nteNodes = obrNode.SelectNodes(".//NTE");
            string sComment = "";
            foreach (XmlNode nteNode in nteNodes)
            {
                if (nteNode.ParentNode.Name == "OBR")
                {
                    string comment = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Notes']", this.xMapping), nteNode);
                    if (comment != "")
                    {
                        comment = comment + System.Environment.NewLine;
                    }

                    sComment += comment;
                    sComment += "  ";
                }
            }
            // Notes is replaced on every pass, so an OBR with no NTE clears any notes the order
            // had before.
            objOO.Notes = sComment;

            // strCPTDesc is a field. A value set earlier for this OBR, by insertNewOrder or by
            // the multi-order match in getObservationOrderUid, is kept; only a null value is read
            // from the order's procedure.
            if (strCPTDesc == null && objOO.VisitProcedure != null)
            {
                strCPTDesc = objOO.VisitProcedure.Procedure.ShortDescription;
            }

            // All OBX descendants of this OBR. When there are none, the order keeps its fields but
            // gets no observation, status, attachment type or notification.
            XmlNodeList obxNodes = obrNode.SelectNodes(".//OBX");

            if (obxNodes.Count > 0)
            {
                ListObservation objListObservation = null;
                System.Guid uid;
                System.Guid uidnew;

                // When the order does not yet point at an observation, search for a type-2
                // ListObservation whose name contains strCPTDesc and whose items cover every OBX.
                // An OBX is covered when one of the candidate's first N items (N = OBX count) has
                // the same external ID. If this lab has range rows for that item, one row's
                // StringMin and StringMax must also equal the OBX bounds. The first candidate that
                // covers all OBX wins.
                if (objOO.ObservationUid == System.Guid.Empty)
                {
                    // Only ListObservation rows with ObservationTypeID 2 are candidates; the
                    // search stops at the first one that covers every OBX.
                    IEntityObjectList<cyviRix.Prm.BusinessObject.ListObservation> coll = new ListObservationFactory(objectContext).Find("ObservationTypeID = 2");
                        foreach (cyviRix.Prm.BusinessObject.ListObservation tempObservation in coll)
                        {
                            // A null strCPTDesc rules out every candidate, which leads to a new
                            // ListObservation below.
                            if (strCPTDesc != null && tempObservation.Name.IndexOf(strCPTDesc) >= 0)
                            {
                                 bool blnOBXMatch = true;
                                for (int i = 0; i < obxNodes.Count; i++)
                                {
                                    bool blnOBXMatch1 = false;
                                    string Code = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.ExternalID']", this.xMapping), obxNodes[i]);
                                    string measurement = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'SubExternalID']", this.xMapping), obxNodes[i]); 
                                    string range = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ReferenceRange']", this.xMapping), obxNodes[i]);
                                    string min = "";
                                    string max = "";
                                    // The reference range is split the same way processOBX stores
                                    // it. "3.5-5.0" gives min "3.5" and max "5.0". "<10" gives min
                                    // "" and max "<10". ">60" gives min ">60" and max "". "NEG"
                                    // gives "NEG" for both.
                                    if (range != "")
                                    {
                                        if (range.IndexOf("-") > -1)
                                        {
                                            min = range.Substring(0, range.IndexOf("-"));
                                            max = range.Substring(range.IndexOf("-") + 1);
                                        }
                                        else if (range.IndexOf("<") > -1)
                                        {
                                            min = "";
                                            max = range;
                                        }
                                        else if (range.IndexOf(">") > -1)
                                        {
                                            min = range;
                                            max = "";
                                        }
                                        else
                                        {
                                            min = range;
                                            max = range;
                                        }
                                    }
                                    if (min != null)
                                    {
                                        min = min.Trim();
                                    }
                                    if (max != null)
                                    {
                                        max = max.Trim();
                                    }

                                    // Only the candidate's first N items are compared, where N is
                                    // the OBX count. An item past that position can never cover an
                                    // OBX.
                                    for (int j = 0; j < obxNodes.Count && j < tempObservation.RelObservationObservationItemObservation.Count; j++)
                                    {
                                            string OBXItemCode = tempObservation.RelObservationObservationItemObservation[j].ObservationItem.ExternalID;
                                            IEntityObjectList<cyviRix.Prm.BusinessObject.RelObservationItemLaboratory> objList1 = new RelObservationItemLaboratoryFactory(objectContext).Find("LaboratoryUid={0} and ObservationItemUid={1}", labUid, tempObservation.RelObservationObservationItemObservation[j].ObservationItem.ObservationItemUid);
                                            // This query runs once for each OBX and item pair, so
                                            // its cost grows with OBX count times item count for
                                            // every candidate.
                                            if (objList1.Count > 0)
                                            {
                                                foreach (cyviRix.Prm.BusinessObject.RelObservationItemLaboratory objDetail1 in objList1)
                                                {
                                                        string minval = objDetail1.StringMin;
                                                        string maxval = objDetail1.StringMax;

                                                       
                                                        // When range rows exist, the code must match and one
                                                        // row's trimmed StringMin and StringMax must equal
                                                        // the parsed bounds. A row with the right code but a
                                                        // different range does not count.
                                                        if (Code == OBXItemCode && min.Trim() == minval.Trim() && max.Trim() == maxval.Trim())
                                                        {
                                                            blnOBXMatch1 = true;
                                                            break;
                                                        }
                                                }
                                            }
                                            else
                                            {
                                                // Without any laboratory range row for the item, the
                                                // external ID alone decides the match.
                                                if (Code == OBXItemCode)
                                                {
                                                    blnOBXMatch1 = true;
                                                    break;
                                                }
                                            }
                                    }
                                    // A single uncovered OBX rules out the whole candidate, and
                                    // the search moves on to the next one.
                                    if (!blnOBXMatch1)
                                    {
                                        blnOBXMatch = false;
                                        break;
                                    }

                                }
                                if (blnOBXMatch)
                                {
                                    objListObservation = tempObservation;
                                    break;
                                }
                            }
                        }
                }
                else
                {
                    // Next try to select the one already mapped in the OO...
                    objListObservation = new ListObservationFactory(objectContext).FindUnique("ObservationUid={0}", objOO.ObservationUid);
                }

                if (objListObservation == null)
                {
                    // No candidate fit, so a new Interface-type ListObservation is made. Its name
                    // is the procedure description and the OBX count; for "CBC" with 3 OBX that is
                    // "CBC - 3 ", trailing space included.
                    objListObservation = new ListObservationFactory(objectContext).CreateObject();
                    uid = System.Guid.NewGuid();
                    objListObservation.ObservationUid = uid;
                    objListObservation.ObservationTypeID = ListObservation.ObservationTypeIDs.Interface;
                    
                    System.DateTime myDT = System.DateTime.Now;
                    string temp = myDT.Year.ToString().PadLeft(4, '0') +
                                  myDT.Month.ToString().PadLeft(2, '0') +
                                  myDT.Day.ToString().PadLeft(2, '0') +
                                  myDT.Hour.ToString().PadLeft(2, '0') +
                                  myDT.Minute.ToString().PadLeft(2, '0') +
                                  myDT.Second.ToString().PadLeft(2, '0') +
                                  myDT.Millisecond.ToString().PadLeft(3, '0');
                         objListObservation.Name = string.Format("{0} - {1} ", strCPTDesc, obxNodes.Count.ToString());
                  
                }
                else
                {
                    uid = objListObservation.ObservationUid;
                }

                // The item links are read once before the OBX loop. processOBX matches each OBX
                // against this list, so links it creates during the loop are not in the list for
                // the OBX that follow.
                IEntityObjectList<RelObservationObservationItem> objRelObservationObservationItemlist = new RelObservationObservationItemFactory(objectContext).Find("ObservationUid = {0}", uid);

                foreach (XmlNode obxNode in obxNodes)
                {
                    // resultStatus carries the accession suffix from the tracking number, or null
                    // when there was no underscore.
                    this.processOBX(objectContext, objOO, obxNode, uid, objRelObservationObservationItemlist, resultStatus);
                }
                IEntityObjectList<RelObservationObservationItem> objRelObservationObservationItemlistNew = new RelObservationObservationItemFactory(objectContext).Find("ObservationUid = {0}", uid);
                // The name is rebuilt from the number of linked items found after the OBX loop.
                // For "CBC" with 5 items it becomes "CBC - 5 ".
                if (objRelObservationObservationItemlistNew.Count > 0)
                {
                    string name1 = string.Format("{0} - {1} ", strCPTDesc, objRelObservationObservationItemlistNew.Count.ToString());
                    if (objListObservation.Name != name1)
                    {
                        objListObservation.Name = name1;
                    }
                }
                // Result type names are shared between messages. The first message of a given type
                // creates a Text attachment type, and later ones reuse it.
                ListAttachmentType objAT = new ListAttachmentTypeFactory(objectContext).FindFirst("Name  = {0}", resulttype);
                if (objAT == null)
                {
                    objAT = new ListAttachmentTypeFactory(objectContext).CreateObject();
                    uidnew = System.Guid.NewGuid();
                    objAT.AttachmentTypeUid = uidnew;
                    objAT.Name = resulttype;
                    objAT.DisplayTypeID = ListAttachmentType.DisplayTypeIDs.Text;
                }
                else
                {
                    uidnew = objAT.AttachmentTypeUid;
                }

                objOO.ObservationUid = uid;

                // This runs after every processOBX call, so the OBR status replaces whatever the
                // last OBX set on the order: "F" gives 7, "S" gives 10, and anything else,
                // including empty, gives 2.
                if (resultStatusCode == "F")
                {
                    objOO.ResultStatusID = 7;
                }
                else if (resultStatusCode == "S")
                {
                    objOO.ResultStatusID = 10;
                }
                else
                {
                    objOO.ResultStatusID = 2;
                }
                objOO.AttachmentTypeUid = uidnew;
                objOO.LastModifiedDate = DateTime.Now;
                objOO.ElectronicResult = true;

                if (blnDefaultProviderID)  // send results to All members of the User Group with specified NameString
                {
                     // The group name comes from the Securitygroup attribute of the mapping root.
                     // When no group has that name, no one is notified.
                     string userProviderMessageGroupName = GetMessageOptionText(this.xMapping, "Securitygroup");
                    // Get all the users in the Group

                     ListUserGroup lUserGroup = new ListUserGroupFactory(objectContext).FindUnique("Name={0}", userProviderMessageGroupName);
                     if (lUserGroup != null)
                     {
                         IEntityObjectList<UserGroupMember> lstUserGroupMember = new UserGroupMemberFactory(objectContext).Find("UserGroupUid = {0}", lUserGroup.UserGroupUid);

                         foreach (UserGroupMember memid in lstUserGroupMember)
                         {

                             // One notification per group member. Each goes into the patient's
                             // first open HL7 message, or a new one.
                             this.insertMessageNew(objectContext, memid.MemberUserUid, personUid, objOO);
                         }
                     }
                }
                else // send results to resultant lab provider attached to laboratory order
                {
                    // Only reached when a provider was resolved, so the order's OrderProviderUid
                    // is used to notify that provider.
                    if (!errorFlag)
                        this.insertMessage(objectContext, objOO);
                }
                
            }
            // A resolved order clears the flag, even if findProvider set it while trying the PV1
            // provider before the OBR provider succeeded.
            errorFlag = false;
           
        }
        else
        {
            // No order found or created. ConsumeMessage sees the flag before the next OBR, or
            // after the loop, and marks the message Error.
            errorFlag = true;
        }

        if (!errorFlag)
        {
            // Skipped on error. The changes then still sit in the context and are saved by the
            // changeStatus call that marks the message Error.
            objectContext.SaveChanges();
        }
    }
    
    /// <summary>
    /// Links a result value to the laboratory location named in the ZPS segment under its OBX. The
    /// location is looked up by laboratory, external ID and name, and created with its address when
    /// none exists.
    /// </summary>
    private void processZPS(ObjectContext objectContext, XmlNode zpsNode, cyviRix.Prm.BusinessObject.ObservationValue objObservationValue)
    {
        // General Information
        string externalID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX-ZPS']/HL7FieldMapping[@FieldName = 'ObservationValue.LaboratoryLocation.ExternalID']", xMapping), zpsNode);
        string name = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX-ZPS']/HL7FieldMapping[@FieldName = 'ObservationValue.LaboratoryLocation.Name']", xMapping), zpsNode);

        System.Guid uid = System.Guid.Empty;

        // The search needs the laboratory, external ID and name to all match. A location whose
        // name differs in any way is created again as a new row.
        LaboratoryLocation ll = new LaboratoryLocationFactory(objectContext).FindFirst("LaboratoryUid ={0} AND ExternalID = {1} AND Name = {2} ",labUid, externalID, name);
        if (externalID != null || externalID != "")
        {
            if (ll == null)
            {
                // The address fields use the 'ZPS' mapping entries, while external ID and name use
                // 'OBX-ZPS'. Both groups must be set in the mapping table.
                string Address1 = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'ZPS']/HL7FieldMapping[@FieldName = 'ObservationValue.LaboratoryLocation.Address1.Address1']", xMapping), zpsNode);
                string city = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'ZPS']/HL7FieldMapping[@FieldName = 'ObservationValue.LaboratoryLocation.Address1.City']", xMapping), zpsNode);
                string state = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'ZPS']/HL7FieldMapping[@FieldName = 'ObservationValue.LaboratoryLocation.Address1.state']", xMapping), zpsNode);
                string zip = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'ZPS']/HL7FieldMapping[@FieldName = 'ObservationValue.LaboratoryLocation.Address1.zip']", xMapping), zpsNode);

                ll = new LaboratoryLocationFactory(objectContext).CreateObject();
                uid = ll.LaboratoryLocationUid;
                ll.Address1 = new AddressFactory(objectContext).CreateObject();
                ll.Address1.Address1 = Address1;
                ll.Address1.City = city;
                ll.Address1.State = state;
                ll.Address1.Zip = zip;
                ll.LaboratoryUid = labUid;
                ll.Name = name;
                ll.ExternalID= externalID;
                ll.UserDefined = 0;
                ll.Inactive = false;
            }
            else
            {
                uid = ll.LaboratoryLocationUid;
            }

            objObservationValue.LaboratoryLocationUid = uid;
        }
    }

    /// <summary>
    /// Stores one OBX as an ObservationValue of the order. It resolves or creates the
    /// ObservationItem and merges NTE comments into FINAL or SUPPLEMENTAL blocks in the value's
    /// notes. It makes sure the laboratory range row and the ListObservation link exist. UniqueID
    /// is the accession suffix from processOBR.
    /// </summary>
    private void processOBX(ObjectContext objectContext, cyviRix.Prm.BusinessObject.ObservationOrder objOO, XmlNode obxNode, System.Guid listObservationUid, IEntityObjectList<RelObservationObservationItem> objRelObservationObservationItemlist, string UniqueID)
    {
        Guid id = Guid.Empty;
        string code = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.ExternalID']", this.xMapping), obxNode);
        string name = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.Name']", this.xMapping), obxNode);
        string measurement = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationItem.Measurement']", this.xMapping), obxNode);

        // Matching uses the external ID when the OBX has one, and otherwise the trimmed name. Only
        // items already linked to the ListObservation before the OBX loop are searched.
        foreach (RelObservationObservationItem objRelObservationObservationItem in objRelObservationObservationItemlist)
        {
            if (code != "")
            {
                if (objRelObservationObservationItem.ObservationItem.ExternalID == code)
                {
                    id = objRelObservationObservationItem.ObservationItem.ObservationItemUid;
                    break;
                }
            }
            else if (objRelObservationObservationItem.ObservationItem.Name == name.Trim())
            {
                id = objRelObservationObservationItem.ObservationItem.ObservationItemUid;
                break;
            }
        }

        // No linked item matched, so a new ListObservationItem is made. An OBX with neither a code
        // nor a matching name always gets a new item.
        if (id == System.Guid.Empty)
        {
            id = System.Guid.NewGuid();
            ListObservationItem objLOI = new ListObservationItemFactory(objectContext).CreateObject();
            objLOI.ObservationItemUid = id;
            objLOI.ExternalID = code;

            if (name != "")
            {
                objLOI.Name = name;
            }

            if (measurement != "")
            {
                objLOI.Measurement = measurement;
            }
        }

        // One value per order, item and laboratory. Receiving the same result again updates this
        // value in place instead of adding a second one.
        cyviRix.Prm.BusinessObject.ObservationValue objObservationValue = new ObservationValueFactory(objectContext).FindFirst("ObservationOrderUid = {0} And ObservationItemUid = {1} AND LaboratoryUid = {2}", objOO.ObservationOrderUid, id, objOO.LaboratoryUid);

        if (objObservationValue == null)
        {
            objObservationValue = new ObservationValueFactory(objectContext).CreateObject();
            objObservationValue.ObservationValueUid = System.Guid.NewGuid();
            objObservationValue.ObservationOrderUid = objOO.ObservationOrderUid;
            objObservationValue.LaboratoryUid = objOO.LaboratoryUid;
            objObservationValue.ObservationItemUid = id;
            objObservationValue.Name = name;
            objObservationValue.VisitUid = objOO.VisitUid;
        }

        objObservationValue.LastModifiedDate = DateTime.Now;

        string displayOrder = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.DisplayOrder']", this.xMapping), obxNode);

        if (displayOrder == "")
        {
            displayOrder = "0";
        }
        // int.Parse throws on a non-numeric display order; an empty one is stored as 0.
        objObservationValue.DisplayOrder = int.Parse(displayOrder);
      
        string observationValue = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationValue']", this.xMapping), obxNode);
        if ( observationValue != "")
        {
            objObservationValue.ObservationValue = observationValue;
        }
        else
        {
            objObservationValue.ObservationValue = "";
        }

        string referenceRange = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ReferenceRange']", this.xMapping), obxNode);
        if ( referenceRange != "")
        {
            objObservationValue.ReferenceRange = referenceRange;
        }
        else
        {
            objObservationValue.ReferenceRange = "";
        }
        string abnormalFlag = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.AbnormalFlagCode']", this.xMapping), obxNode);
        if ( abnormalFlag != "")
        {
            // Only the first character is kept, so "HH" is stored as "H".
            if (abnormalFlag.Length > 1)
            {
                objObservationValue.AbnormalFlagCode = abnormalFlag.Substring(0, 1);
            }
            else
            {
                objObservationValue.AbnormalFlagCode = abnormalFlag;
            }
        }
        else
        {
            objObservationValue.AbnormalFlagCode = "";
        }

        string resultStatus = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ResultStatusCode']", this.xMapping), obxNode);
        if (resultStatus != "")
        {
            objObservationValue.ResultStatusCode = resultStatus;
        }

        // "F", "P" and "S" set ResultStatusID to 7, 2 and 10. Any other code, empty included,
        // clears ResultStatusCode and leaves the value's ResultStatusID unchanged.
        if (resultStatus == "F")
        {
            objObservationValue.ResultStatusID = 7;
        }
        else if (resultStatus == "P")
        {
            objObservationValue.ResultStatusID = 2;
        }
        else if (resultStatus == "S")
        {
            objObservationValue.ResultStatusID = 10;
        }
        else
        {
            objObservationValue.ResultStatusCode = "";
        }

        // The order status is overwritten by each OBX, so for now the last one decides. processOBR
        // then overwrites it again from the OBR status code.
        if (resultStatus == "F")
        {
            objOO.ResultStatusID = 7;
        }
        else if (resultStatus == "S")
        {
            objOO.ResultStatusID = 10;
        }
        else
        {
            objOO.ResultStatusID = 2;
        }

        string dateTimeValue = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.DateTimeValue']", this.xMapping), obxNode);
        if ( dateTimeValue != "")
        {
            objObservationValue.DateTimeValue = this.convertToDateTime(dateTimeValue);
        }
        else
        { 
            // A missing OBX date stores the processing time.
            objObservationValue.DateTimeValue = DateTime.Now;
        }
       
        XmlNodeList zpsNodes = obxNode.SelectNodes(".//ZPS");

        // A location is attached only when the OBX has exactly one ZPS. With none or with several,
        // LaboratoryLocationUid is left alone.
        if (zpsNodes.Count == 1)
        {
            this.processZPS(objectContext, zpsNodes[0], objObservationValue);
        }

        XmlNodeList nteNodes = obxNode.SelectNodes(".//NTE");
        string sComment = "";
        foreach (XmlNode nteNode in nteNodes)
        {
            // Same joining as processORC: each NTE adds its text, a newline and two spaces, read
            // with the OBX-NTE mapping.
            string comment = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX-NTE']/HL7FieldMapping[@FieldName = 'ObservationValue.Notes']", this.xMapping), nteNode);
            if (comment != "")
            {
                comment = comment + System.Environment.NewLine;
            }
            sComment += comment;
            sComment += "  ";
        }

        // The first comments for a value are wrapped in "FINAL RESULTS - START" and "FINAL RESULTS
        // - END" markers. Later passes find these markers again to replace the text between them.
        if (objObservationValue.Notes == null)
        {
            if (sComment != "")
            {
                // first NTE (FINAL RESULTS)
                objObservationValue.Notes = "FINAL RESULTS - START" + System.Environment.NewLine + sComment + "FINAL RESULTS - END";
            }
        }
        else if ((sComment != "")&& (UniqueID != this.objCPTCode))
        {
              // add new NTE (SUPPLEMENTAL)
            if (objObservationValue.Notes.IndexOf("SUPPLEMENTAL RESULTS - START") < 0)
            {
                // The first supplemental comment is appended to the existing notes inside its own
                // SUPPLEMENTAL start and end markers.
                objObservationValue.Notes = objObservationValue.Notes + System.Environment.NewLine + "SUPPLEMENTAL RESULTS - START" + System.Environment.NewLine + sComment + "SUPPLEMENTAL RESULTS - END";
            }
            else
            {
                string startTaf = "SUPPLEMENTAL RESULTS - START";
                string endTaf = "SUPPLEMENTAL RESULTS - END";
                // The trailing CR, LF and two spaces of the last NTE are dropped. This only
                // happens when Environment.NewLine is "\r\n".
                if (sComment.Substring(sComment.Length - 4, 4) == "\r\n  ")
                {
                    sComment = sComment.Substring(0, sComment.Length - 4);
                }
                int startIndex = objObservationValue.Notes.IndexOf(startTaf);
                int endIndex = objObservationValue.Notes.IndexOf(endTaf);
                // tstr is the text between the SUPPLEMENTAL markers. Its trimmed form is then
                // replaced with the new comment, so a new supplemental comment takes the place of
                // the old one instead of adding to it.
                string tstr = objObservationValue.Notes.Substring(startIndex + startTaf.Length, endIndex - (startIndex + startTaf.Length));
                // string.Replace changes every occurrence of the old text in the notes, not only
                // the one inside the SUPPLEMENTAL markers.
                objObservationValue.Notes = objObservationValue.Notes.Replace(tstr.ToString().Trim(), sComment);
            }
        }
        else if (sComment != "")
        {
            // take first one and append at existing NTE (FINAL RESULTS)
            // or this is the reflexive case
            string startTaf = "FINAL RESULTS - START";
            string endTaf = "FINAL RESULTS - END";
            // Same trimming as in the supplemental case, for the text that will go between the
            // FINAL markers.
            if (sComment.Substring(sComment.Length - 4, 4) == "\r\n  ")
            {
                sComment = sComment.Substring(0, sComment.Length - 4);
            }
            // This branch runs when the notes exist and the suffix equals objCPTCode. The FINAL
            // block text is replaced with the new comment, for example "A" becomes "B" when the
            // new NTE reads "B".
            int startIndex = objObservationValue.Notes.IndexOf(startTaf);
            int endIndex = objObservationValue.Notes.IndexOf(endTaf);
            string tstr = objObservationValue.Notes.Substring(startIndex + startTaf.Length, endIndex - (startIndex + startTaf.Length));
            objObservationValue.Notes = objObservationValue.Notes.Replace(tstr.ToString().Trim(), sComment);

        }

        // The laboratory range row for the item is created only once. A later result with a
        // different reference range does not change the stored StringMin and StringMax.
        RelObservationItemLaboratory objRelObservationItemLaboratory = new RelObservationItemLaboratoryFactory(objectContext).FindFirst("LaboratoryUid = {0} And ObservationItemUid = {1}", objOO.LaboratoryUid, id);

        if (objRelObservationItemLaboratory == null)
        {
            objRelObservationItemLaboratory = new RelObservationItemLaboratoryFactory(objectContext).CreateObject();
            objRelObservationItemLaboratory.RelObservationItemLaboratoryUid = System.Guid.NewGuid();
            objRelObservationItemLaboratory.LaboratoryUid = objOO.LaboratoryUid;
            objRelObservationItemLaboratory.ObservationItemUid = id;
            referenceRange = referenceRange.Trim();
            if (referenceRange != "")
            {
            // The split follows the same rules as the match in processOBR, so the bounds stored
            // here are what later candidates are compared with.
            if (referenceRange.IndexOf("-") > -1)
            {
                objRelObservationItemLaboratory.StringMin = referenceRange.Substring(0, referenceRange.IndexOf("-"));
                objRelObservationItemLaboratory.StringMax = referenceRange.Substring(referenceRange.IndexOf("-") + 1);
            }
            else if (referenceRange.IndexOf("<") > -1)
            {
                objRelObservationItemLaboratory.StringMin = "";
                objRelObservationItemLaboratory.StringMax = referenceRange;
            }
            else if (referenceRange.IndexOf(">") > -1)
            {
                objRelObservationItemLaboratory.StringMin = referenceRange;
                objRelObservationItemLaboratory.StringMax = "";
            }
            else
            {
                objRelObservationItemLaboratory.StringMin = referenceRange;
                objRelObservationItemLaboratory.StringMax = referenceRange;
            }
            }
            else
            {
                objRelObservationItemLaboratory.StringMin = "";
                objRelObservationItemLaboratory.StringMax = "";
            }

        }

        // Links the item to the ListObservation when it is not linked yet, using the OBX display
        // order. A link that already exists keeps its first display order.
        RelObservationObservationItem objRelObservationObservationItem1 = new RelObservationObservationItemFactory(objectContext).FindFirst("ObservationItemUid  = {0} And ObservationUid = {1}", id, listObservationUid);

        if (objRelObservationObservationItem1 == null)
        {
            objRelObservationObservationItem1 = new RelObservationObservationItemFactory(objectContext).CreateObject();
            objRelObservationObservationItem1.RelObservationObservationItemUid = System.Guid.NewGuid();
            objRelObservationObservationItem1.ObservationItemUid = id;
            objRelObservationObservationItem1.ObservationUid = listObservationUid;
            objRelObservationObservationItem1.DisplayOrder = int.Parse(displayOrder);
        }
    }

    /// <summary>
    /// Notifies the ordering provider of a result. Nothing happens when that provider has no user
    /// account. The order is linked to an existing message with the same header, or to an open HL7
    /// message for the patient whose first linked order is in the same visit, or to a new message.
    /// The provider is added as a recipient and an HL7 detail row with review notes is created.
    /// </summary>
    private void insertMessage(ObjectContext objectContext, cyviRix.Prm.BusinessObject.ObservationOrder objObservationOrder)
    {
        cyviRix.Prm.BusinessObject.UserPRM uPRM = new UserPRMFactory(objectContext).FindFirst("PersonUid = {0}", objObservationOrder.OrderProviderUid);

        if (uPRM == null)
            return;

        IEntityObjectList<cyviRix.Prm.BusinessObject.RelMessageHL7ObservationOrder> objRelMessageHL7ObservationOrderlist = new RelMessageHL7ObservationOrderFactory(objectContext).Find("ObservationOrderUid = {0}", objObservationOrder.ObservationOrderUid);

        RelMessageHL7ObservationOrder objRelMessageHL7ObservationOrder = null;
        string header;

        if (objObservationOrder.Laboratory != null)
        {
            // The header text is also the key used below to find an earlier link for this order,
            // so a change to the wording stops old links from being found.
            header = "Result received from " + objObservationOrder.Laboratory.Name + ". ";
        }
        else
        {
            header = "Result received from Dorrilia Health Lab. ";
        }

        // When the order is already linked to a message with this header, the method ends without
        // adding anything. A second result for the order adds no duplicate link or recipient.
        foreach (RelMessageHL7ObservationOrder temp in objRelMessageHL7ObservationOrderlist)
        {
            if (temp.Message != null)
            {
                if (temp.Message.Message.Header == header)
                {
                    objRelMessageHL7ObservationOrder = temp;
                    break;
                }
            }
        }

        if (objRelMessageHL7ObservationOrder == null)
        {
            System.Guid messageUid = System.Guid.Empty;

            // Open means not completed; only HL7-type messages for this patient are searched.
            IEntityObjectList<cyviRix.Prm.BusinessObject.Message> objMessagelist = new MessageFactory(objectContext).Find("PersonUid = {0} And MessageTypeUid = {1} AND CompletedByUid = NULL AND DateCompleted = NULL", objObservationOrder.PatientUid, cyviRix.Prm.BusinessObject.MessageHL7.MessageType);
            cyviRix.Prm.BusinessObject.Message objMessage = null;

            foreach (cyviRix.Prm.BusinessObject.Message temp in objMessagelist)
            {
                // Only the first order linked to each message is compared, so results from the
                // same visit are grouped into one message.
                if (temp.MessageHL7Message.RelMessageHL7ObservationOrderMessage.Count > 0)
                {
                    if (temp.MessageHL7Message.RelMessageHL7ObservationOrderMessage[0].ObservationOrder.VisitUid == objObservationOrder.VisitUid)
                    {
                        objMessage = temp;
                        break;
                    }
                }
            }

            if (objMessage == null)
            {
                messageUid = System.Guid.NewGuid();
                objMessage = new MessageFactory(objectContext).CreateObject();
                objMessage.MessageUid = messageUid;
                objMessage.PersonUid = objObservationOrder.PatientUid;
                objMessage.MessageTypeUid = cyviRix.Prm.BusinessObject.MessageHL7.MessageType;
                objMessage.Header = header;
                objMessage.MessageUrgencyUid = new Prm.BusinessObject.ListMessageUrgencyFactory(objectContext).FindFirst("Name = 'Routine'").MessageUrgencyUid;
                // ResultDateTime is set in processOBR before this call, from the result date or
                // the receive date, so the cast always has a value here.
                objMessage.CreatedDateTime = (System.DateTime)objObservationOrder.ResultDateTime;
            }
            else
            {
                messageUid = objMessage.MessageUid;
            }

            objRelMessageHL7ObservationOrder = new RelMessageHL7ObservationOrderFactory(objectContext).CreateObject();
            objRelMessageHL7ObservationOrder.RelMessageHL7ObservationOrderUid = System.Guid.NewGuid();
            objRelMessageHL7ObservationOrder.MessageUid = messageUid;
            objRelMessageHL7ObservationOrder.ObservationOrderUid = objObservationOrder.ObservationOrderUid;
            objRelMessageHL7ObservationOrder.LastModifiedDate = System.DateTime.UtcNow;

            // A provider who is already a recipient of the reused message is not added a second
            // time.
            MessageUser objMessageUser = new MessageUserFactory(objectContext).FindFirst("UserUid = {0} And MessageUid = {1}", objObservationOrder.OrderProviderUid, messageUid);

            if (objMessageUser == null)
            {
                objMessageUser = new MessageUserFactory(objectContext).CreateObject();
                objMessageUser.MessageUserUid = System.Guid.NewGuid();
                objMessageUser.UserUid = objObservationOrder.OrderProviderUid;
                objMessageUser.MessageUid = messageUid;
                objMessageUser.LastModifiedDate = System.DateTime.UtcNow;
            }

            MessageHL7 objMessageHL7 = new MessageHL7Factory(objectContext).FindFirst("MessageUid = {0}", messageUid);

            if (objMessageHL7 == null)
            {
                objMessageHL7 = new MessageHL7Factory(objectContext).CreateObject();
                objMessageHL7.MessageUid = messageUid;
                objMessageHL7.ObservationOrderUid = objObservationOrder.ObservationOrderUid;
                // header is reused here as the review text. objCPTCode is only set by
                // insertNewOrder, so for an order found by tracking number it holds whatever an
                // earlier call left, or null.
                header = "Review Result Data Test: " + this.objCPTCode + ". ";
                // The review text is wrapped in a minimal RTF document with a single paragraph.
                objMessageHL7.ReviewNotes = "{\\rtf1\\ansi\\ansicpg1252\\deff0{\\fonttbl{\\f0\\fnil\\fcharset0 Microsoft Sans Serif;}} " +
                     " \\viewkind4\\uc1\\pard\\lang1033\\f0\\fs17 " + header + "\\par " +
                     " }  ";
                objMessageHL7.LastModifiedDate = System.DateTime.UtcNow;
            }
        }
    }

    /// <summary>
    /// Adds one user as a recipient of the patient's open HL7 message, creating the message when
    /// the patient has none. Unlike insertMessage it does not group by visit and does not link the
    /// order to the message.
    /// </summary>
    private void insertMessageNew(ObjectContext objectContext, System.Guid UserProviderUid, System.Guid personUid, cyviRix.Prm.BusinessObject.ObservationOrder objObservationOrder)
    {
        
            string header = "Result received from " + strLabName + ". ";

            IEntityObjectList<cyviRix.Prm.BusinessObject.Message> objMessagelist = new MessageFactory(objectContext).Find("PersonUid = {0} And MessageTypeUid = {1} AND CompletedByUid = NULL AND DateCompleted = NULL", personUid, cyviRix.Prm.BusinessObject.MessageHL7.MessageType);
            cyviRix.Prm.BusinessObject.Message objMessage = null;

             // Only the first open message returned is used, whatever visit or order it belongs
             // to.
             foreach (cyviRix.Prm.BusinessObject.Message temp in objMessagelist)
            {

                objMessage = temp;
                break;
            
            }

            System.Guid messageUid = System.Guid.Empty;
            MessageUser objMessageUser = null;

            if (objMessage == null)
            {
                messageUid = System.Guid.NewGuid();
                objMessage = new MessageFactory(objectContext).CreateObject();
                objMessage.MessageUid = messageUid;
                objMessage.PersonUid = objObservationOrder.PatientUid;
                objMessage.MessageTypeUid = cyviRix.Prm.BusinessObject.MessageHL7.MessageType;
                objMessage.Header = header;
                objMessage.MessageUrgencyUid = new Prm.BusinessObject.ListMessageUrgencyFactory(objectContext).FindFirst("Name = 'Routine'").MessageUrgencyUid;
                objMessage.CreatedDateTime = (System.DateTime)objObservationOrder.ResultDateTime;
            }
            else
            {
                messageUid = objMessage.MessageUid;
            }

            objMessageUser = new MessageUserFactory(objectContext).FindFirst("UserUid = {0} And MessageUid = {1}", UserProviderUid, messageUid);

            if (objMessageUser == null)
            {
                objMessageUser = new MessageUserFactory(objectContext).CreateObject();
                objMessageUser.MessageUserUid = System.Guid.NewGuid();
                objMessageUser.UserUid = UserProviderUid;
                objMessageUser.MessageUid = messageUid;
                objMessageUser.LastModifiedDate = System.DateTime.UtcNow;
            }
    }

    /// <summary>
    /// Reads the patient identifiers and demographics from PID and asks FindPatient for one match.
    /// It returns the patient's PersonUid, or Guid.Empty after logging the reason. The name and
    /// birth date are kept in fields for later error text.
    /// </summary>
    private System.Guid processPID(ObjectContext objectContext, XmlNode pidNode, cyviRix.Prm.BusinessObject.MessagesToConsume message)
    {
        // Stores the context on the inherited field before the inherited FindPatient runs.
        this._objContext = objectContext;
        

        try
        {
            string pid1_externalID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'patient.ExternalId']", this.xMapping), pidNode);
            sLastName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.LastName']", this.xMapping), pidNode);
            sFirstName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.FirstName']", this.xMapping), pidNode);
            sBirthDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.Birthdate']", this.xMapping), pidNode);
            string pid1_medicalRecordNumber = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'patient.MedicalRecordNumber']", this.xMapping), pidNode);
            string ssn = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.SocialSecurityNumber']", this.xMapping), pidNode);
            sLastName = sLastName.Trim();
            sFirstName = sFirstName.Trim();

            Patient objPatient = null;
            PatientMatchTargets pmt = new PatientMatchTargets();
            pmt.KeyValuePairs["SocialSecurityNumber"] = ssn;
            pmt.KeyValuePairs["ExternalID"] = pid1_externalID;
            pmt.KeyValuePairs["MedicalRecordNumber"] = pid1_medicalRecordNumber;
            pmt.KeyValuePairs["BirthDate"] = sBirthDate;
            pmt.KeyValuePairs["LastName"] = sLastName;
            pmt.KeyValuePairs["FirstName"] = sFirstName;
            // errorMessage is passed out and replaced by FindPatient, so any text gathered earlier
            // for this message is dropped here.
            bool foundOne = this.FindPatient(pmt, out objPatient, out this.errorMessage);
            if (!foundOne)
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(0, this.errorMessage, "ORU", objectContext, message.HL7MessageUid));
                return System.Guid.Empty;

            }
            // A true result with no patient object is treated as not found and logged with the
            // patient's name.
            if (objPatient != null)
            {
                patientExternalID= pid1_externalID;
                return objPatient.PersonUid;
            }
            else
            {
                errorMessage = errorMessage + "Patient Not Found with Last Name = " + sLastName + " and First Name = " + sFirstName;
                logErrors.LogErrorMessage(new HL7InterfaceException(0, this.errorMessage, "ORU", objectContext, message.HL7MessageUid));
                return System.Guid.Empty;
            }
        }
        catch (System.Exception ex)
        {
            throw ex;
        }

    }

    /// <summary>
    /// Finds the order for an OBR by its tracking number, patient and laboratory. When one order
    /// matches, it is used. When several match, the one whose procedure Code or ExternalID equals
    /// the OBR code is used and strCPTDesc is set from it. Otherwise, and when no tracking number
    /// is sent, insertNewOrder is called for unsolicited results, or the error is appended and
    /// Guid.Empty returned.
    /// </summary>
    private System.Guid getObservationOrderUid(ObjectContext objectContext, System.Guid personUid, XmlNode obrNode, int objDisplayOrder)
    {
        string unsolicitated = this.getUnsoliciated();

        // The TrackingNum mapping entry is separate from LabAccessionNumber, so both can point to
        // the same or different OBR fields.
        string trackingNumber = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.TrackingNum']", this.xMapping), obrNode);

        if (trackingNumber == "")
        {
            var objLab = new ListLaboratoryFactory(objectContext).FindUnique("LaboratoryUid = {0}", labUid);
            // getUnsoliciated gives "true" whenever the mapping root element is ORU. The
            // lower-case comparison then sends the OBR to insertNewOrder.
            if (unsolicitated.ToLower() == "true")
            {
                return this.insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder);
            }
            else
            {
                errorMessage = errorMessage + "Could not find Tracking Number in the message From the Laboratory." + labName + "For the Patient LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + sBirthDate;
                return System.Guid.Empty;
                
            }
        }

        IEntityObjectList<cyviRix.Prm.BusinessObject.ObservationOrder> objObservationOrderlist = new ObservationOrderFactory(objectContext).Find("TrackingNum = {0} And PatientUid = {1} And LaboratoryUid = {2}", trackingNumber, personUid, labUid);

        // A single match is used without checking its procedure against the OBR code.
        if (objObservationOrderlist.Count == 1)
        {
            return objObservationOrderlist[0].ObservationOrderUid;
        }
        else if (objObservationOrderlist.Count > 1)
        {
            string code = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.ExternalID']", this.xMapping), obrNode);
            foreach (cyviRix.Prm.BusinessObject.ObservationOrder temp in objObservationOrderlist)
            {
                if (temp.VisitProcedure != null)
                {
                    // The OBR code can match either the procedure's Code or its ExternalID. The
                    // first order that matches wins.
                    if (temp.VisitProcedure.Procedure.Code == code || temp.VisitProcedure.Procedure.ExternalID == code)
                    {
                        strCPTDesc = temp.VisitProcedure.Procedure.ShortDescription;
                        return temp.ObservationOrderUid;
                    }
                }
            }
        }

        var obLab = new ListLaboratoryFactory(objectContext).FindUnique("LaboratoryUid = {0}", labUid);
        // Reached when no order matched or when several matched but none had the OBR code.
        if (unsolicitated.ToLower() == "true")
        {
            return this.insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder);
        }
        else
        {
            errorMessage = errorMessage + "Could not find Observation for Laboraotory : " + labName + ", Tracking number " + trackingNumber + ", For the Patient LastName = " + sLastName + " and FirstName = " + sFirstName + " and dob = " + sBirthDate;
            return System.Guid.Empty;
        }
    }

    /// <summary>
    /// Returns "true" when the mapping document's root element is named ORU, and "" otherwise. No
    /// attribute is read.
    /// </summary>
    public string getUnsoliciated()
    {
        XmlElement rootEl = (XmlElement)xMapping.SelectSingleNode("ORU");

        if (rootEl != null)
        {
            return "true";
        }
        else
        {
            return "";
        }
    }

    
    /// <summary>
    /// Turns an HL7 timestamp into a DateTime. Text from the first '+' onward is cut off. The first
    /// eight characters become the date and the rest become the time. For example
    /// "YYYYMMDDhhmmss+zzzz" becomes "YYYY-MM-DD hh:mm:ss" before Convert.ToDateTime parses it with
    /// the current culture. Input shorter than 8 characters, or 9 to 11 characters long, makes
    /// Substring throw.
    /// </summary>
    private DateTime convertToDateTime(string dateToConvert)
    {
        int index = dateToConvert.IndexOf("+");
        if (index > -1)
        {
            dateToConvert = dateToConvert.Substring(0, index);
        }

        string dateTemp = dateToConvert.Substring(0, 8).ToString();
        string timeTemp = "";

        if (dateToConvert.Length > 8)
        {
            timeTemp = dateToConvert.Substring(8, 2) + ":" + dateToConvert.Substring(10, 2);

            if (dateToConvert.Length > 12)
            {
                // Everything after the minutes is added as seconds, so fractional parts such as
                // "ss.ff" are passed on for Convert.ToDateTime to parse.
                timeTemp = timeTemp + ":" + dateToConvert.Substring(12);
            }

            dateTemp = dateTemp.Insert(4, "-").Insert(7, "-");
            dateToConvert = dateTemp + " " + timeTemp;
        }
        else
        {
            // A bare date "YYYYMMDD" becomes "YYYY-MM-DD", which parses to midnight.
            dateToConvert = dateToConvert.Insert(4, "-").Insert(7, "-");
        }

        return Convert.ToDateTime(dateToConvert);
    }

 

    /// <summary>
    /// Finds the sending partner, then the laboratory whose ExternalID equals the partner's
    /// ExternalId. It returns Guid.Empty when no laboratory matches. labName is set from the
    /// partner first, and strLabName only when the laboratory is found.
    /// </summary>
    private Guid getLabUid(ObjectContext objectContext, Guid partnerUid)
    {
        HL7Partner objHL7Partner = new HL7PartnerFactory(objectContext).FindFirst("HL7PartnerUid = {0}", partnerUid);
        this.labName = objHL7Partner.Name;
        ListLaboratory objLaboratory = new ListLaboratoryFactory(objectContext).FindFirst("ExternalID = {0}", objHL7Partner.ExternalId);

        if (objLaboratory != null)
        {
            strLabName = objLaboratory.Name;
            return objLaboratory.LaboratoryUid;
        }
        else
        {
            return System.Guid.Empty;
        }
    }

    /// <summary>
    /// Builds or reuses everything an unsolicited result needs: procedure, provider, visit, visit
    /// procedure and order. Each step looks for an existing row before creating one. It returns the
    /// order key, or Guid.Empty with errorMessage or errorFlag set.
    /// </summary>
    private Guid insertNewOrder(ObjectContext objectContext, System.Guid personUid, XmlNode obrNode, int objDisplayOrder)
    {
        bool flagAnotherOrderOpen = false;

        // The OBR code becomes objCPTCode. It identifies the procedure and later decides the notes
        // block in processOBX.
        this.objCPTCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.ExternalID']", this.xMapping), obrNode);
        string strCPT = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.Name']", this.xMapping), obrNode);
        objCPTCode = objCPTCode.Trim();
        
        if (objCPTCode == "")
        {
            errorMessage = errorMessage + "CPT Code not found in the Result, so could not create new order. ";
            return System.Guid.Empty;
        }
        ListProcedure objProcedure = new ListProcedureFactory(objectContext).FindFirst("ExternalID = {0}", objCPTCode);

        // An unknown code creates an active procedure whose Code and ExternalID are both the OBR
        // code, with the OBR name as short and long description.
        if (objProcedure == null)
        {
            objProcedure = new ListProcedureFactory(objectContext).CreateObject();
            objProcedure.ProcedureUid = System.Guid.NewGuid();
            objProcedure.ExternalID = objCPTCode;
            objProcedure.Inactive = false;
            objProcedure.Code = objCPTCode;
            objProcedure.ProcedureCodeTypeUid = new System.Guid("00000000-0000-0000-0000-000000000001");
            objProcedure.ShortDescription = strCPT.ToString();
            objProcedure.LongDescription = strCPT.ToString();
            objProcedure.Notes = null;
            objProcedure.IsEM = false;
            objProcedure.GenerateObservationOrder = true;
            objProcedure.LastModifiedDate = DateTime.Now;
            objProcedure.UserDefined = 0;
        }

        // Set from the found or new procedure, so processOBR uses this description for
        // ListObservation matching and naming.
        strCPTDesc = objProcedure.ShortDescription;

        labaccessionnumber = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.LabAccessionNumber']", this.xMapping), obrNode);
        string exid = null;

        // An unsolicited order cannot be created without an accession number; this message starts
        // with "1 - ".
        if (labaccessionnumber == "")
        {
            errorMessage = errorMessage + "1 - lab accession number not found in the Result, so could not process the message. ";
            return System.Guid.Empty;
        }

        // Same rule as in processOBR: keep the part before the first underscore, cut to 25
        // characters. "ACC9_2" becomes "ACC9".
        if (labaccessionnumber.IndexOf('_') >= 0)
        {
            string[] words = labaccessionnumber.Split('_');
            for (int i = 0; i < words.Length; i++)
            {
                if (i == 0)
                {
                    if (words[i].Length > 25)
                    {
                        exid = words[i].Substring(0, 25);
                    }
                    else
                    {
                        exid = words[i];
                    }
                    labaccessionnumber = exid;
                }

            }
        }

        // The provider comes from PV1 first, then from the OBR. As a last resort it is the
        // provider whose ExternalID is the defaultProviderID attribute of the ORU root.
        System.Guid providerUID = System.Guid.Empty;
        if (pv1Node != null)
        {
            providerUID = this.findProvider(objectContext, pv1Node);
        }
        if ((providerUID == System.Guid.Empty) && (obrNode != null))
        {
            providerUID = this.findProvider(objectContext, obrNode);
        }
        if (providerUID == System.Guid.Empty)
        {
            // insertNewOrder is only reached after getUnsoliciated found the ORU root element, so
            // this node exists.
            XmlElement unsolElement = (XmlElement)this.xMapping.SelectSingleNode("ORU");
            string defaultproviderid = unsolElement.GetAttribute("defaultProviderID");
            ViewProvider objVProvider = new ViewProviderFactory(objectContext).FindUnique("ExternalID = {0}", defaultproviderid);
            if (objVProvider != null)
            {
                providerUID = objVProvider.PersonUid;
            }
            // Set whenever PV1 and OBR fail, even when the default provider is found. processOBR
            // then notifies the security group instead of the provider.
            blnDefaultProviderID = true;
        }

        // Recomputed here, which replaces any flag findProvider set, so only a fully unresolved
        // provider counts as an error.
        errorFlag = (providerUID == System.Guid.Empty);

        if (errorFlag)
        {
           return System.Guid.Empty;
        }

      

        string extractDate= CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ExtractDate']", this.xMapping), obrNode);
        // The PV1 visit date comes first. Without it, the extract date and OrderStartDate stand in
        // as the visit date.
        string visitDateStr = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.Visit.VisitDate']", this.xMapping), pv1Node);
        Visit visit = null;

        if (extractDate != "")
        {
            OrderStartDate = this.convertToDateTime(extractDate);
        }

        if (visitDateStr != "")
        {
            visitDate = this.convertToDateTime(visitDateStr);
                     
        }
        else
        {
            visitDateStr = extractDate;
            visitDate = OrderStartDate;
        }

        // An order with the same accession number, patient and provider is reused when its
        // procedure matches and its visit procedure is not performed. Re-sent results reach the
        // same order this way.
        IEntityObjectList<cyviRix.Prm.BusinessObject.ObservationOrder> objOrderscoll = new ObservationOrderFactory(objectContext).Find("LabAccessionNumber={0} and PatientUid={1} and OrderProviderUid={2}", this.labaccessionnumber, personUid, providerUID);
        if (objOrderscoll.Count >= 1)
        {
            foreach (Prm.BusinessObject.ObservationOrder item in objOrderscoll)
            {
                if (item.VisitProcedure != null)
                {
                    VisitProcedure vp = new VisitProcedureFactory(objectContext).FindFirst("IsPerformed = 0 and VisitProcedureUid={0} and ProcedureUid={1}", item.VisitProcedure.VisitProcedureUid, objProcedure.ProcedureUid);
                    if (vp!=null)
                    {
                        return item.ObservationOrderUid;
                    }
                }
            }
        }
        
        visit = null;

        if (visitDateStr != "")
        {
            // Visits of this patient and provider up to six months before the visit date are
            // candidates, for example a visit two months earlier counts and one seven months
            // earlier does not.
            System.DateTime myDateAdd = visitDate.AddMonths(-6);

            IEntityObjectList<Visit> objVisitlist = new VisitFactory(objectContext).Find("PatientUid = {0} AND ProviderUid = {1} and VisitDate >= {2} and VisitDate <= {3}", personUid, providerUID, myDateAdd, visitDate);
            // Sorted by visit date ascending, so objVisitlist[0] below is the earliest visit in
            // the window.
            objVisitlist.Sort("VisitDate");
            foreach (Visit tempVisit1 in objVisitlist)
            {
                VisitProcedure vp = new VisitProcedureFactory(objectContext).FindUnique("VisitUid={0} and ProcedureUid={1}", tempVisit1.VisitUid, objProcedure.ProcedureUid);
                if (vp != null)
                {
                    Prm.BusinessObject.ObservationOrder objOO =new ObservationOrderFactory(objectContext).FindFirst("VisitProcedure.IsPerformed = 0 and VisitUid={0} and VisitProcedureUid={1}", vp.VisitUid, vp.VisitProcedureUid);
                    if (objOO!=null)
                    {
                        // An open order on the same procedure is reused only when its status is
                        // below 7 and its accession number matches. Otherwise flagAnotherOrderOpen
                        // stops reuse of any visit and of any unperformed visit procedure.
                        if ((objOO.ResultStatusID < 7)&&(objOO.LabAccessionNumber== this.labaccessionnumber))
                        {
                            return objOO.ObservationOrderUid;
                        }
                        else
                        {
                            flagAnotherOrderOpen = true;
                        }
                    }
                }
                
            }

            // The earliest visit is reused only when no conflicting open order turned up in the
            // window.
            if (objVisitlist.Count>0 && !flagAnotherOrderOpen)
            {
                visit = objVisitlist[0];
            }
                    
        }
        else
        {
            // Reached only when both the PV1 visit date and the OBR extract date are empty.
            errorMessage = errorMessage + "Visit Date  not found, so could not create visit.";
            return System.Guid.Empty;
        }

        if (visit == null)
        {
                // A new visit is marked completed and of the lab visit type, under the resolved
                // provider and patient.
                visit = new VisitFactory(objectContext).CreateObject();
                newVisitUid = System.Guid.NewGuid();
                visit.VisitUid = newVisitUid;
                visit.ProviderUid = providerUID;
                visit.PatientUid = personUid;
                visit.SuperbillRequired = false;


                if (visitDateStr != "")
                {
                    visit.VisitDate = visitDate;

                }
                else if (extractDate != "")
                {
                    visit.VisitDate = OrderStartDate;
                }


                visit.IsCompleted = true;
                visit.VisitTypeUid = cyviRix.Prm.BusinessObject.SystemGuid.VisitType_Lab;
        }
        else
            newVisitUid = visit.VisitUid;

        string ServiceSiteExternalID = null;
        string RenderingProviderExternalID = null;
        string RenderingProviderFirstName = null;
        string RenderingProviderLastName = null;
        string ReferredByProviderExternalID = null;
        string ReferredByProviderFirstName = null;
        string ReferredByProviderLastName = null;
        // The service site is read only when there is a PV1; the rendering and referring provider
        // fields below are read in either case.
        if (pv1Node != null)
        {
            ServiceSiteExternalID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.Visit.Servicesite.ExternalID']", this.xMapping), pv1Node);
        }
            RenderingProviderExternalID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.Visit.RenderingProvider.ExternalID']", this.xMapping), pv1Node);
            RenderingProviderLastName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.Visit.RenderingProvider.Person.LastName']", this.xMapping), pv1Node);
            RenderingProviderFirstName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.Visit.RenderingProvider.Person.FirstName']", this.xMapping), pv1Node);

            ReferredByProviderExternalID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.Visit.ReferredbyProvider.ExternalID']", this.xMapping), pv1Node);
            ReferredByProviderLastName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.Visit.ReferredbyProvider.Person.LastName']", this.xMapping), pv1Node);
            ReferredByProviderFirstName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.Visit.ReferredbyProvider.Person.FirstName']", this.xMapping), pv1Node);


            if (ServiceSiteExternalID != null)
            {
                ListServiceSite objLSS = new ListServiceSiteFactory(objectContext).FindFirst("ExternalID={0}", ServiceSiteExternalID);

                if (objLSS != null)
                {
                    visit.ServiceSiteUid = objLSS.ServiceSiteUid;
                }
            }
        

        // Without an external ID, the provider is matched by first and last name. It is set only
        // when exactly one active provider matches; several matches or none leave the field unset.
        if (RenderingProviderExternalID == "")
        {
            IEntityObjectList<cyviRix.Prm.BusinessObject.ViewProvider> objPrmProviderlist = new ViewProviderFactory(objectContext).Find("LastName = {0} And FirstName = {1} And Inactive = 0", RenderingProviderLastName, RenderingProviderFirstName);

            if (objPrmProviderlist.Count == 1)
            {
                visit.RenderingProviderUid = objPrmProviderlist[0].PersonUid;
            }
        }
        else
        {
            Prm.BusinessObject.Provider objPrmProvider = new Prm.BusinessObject.ProviderFactory(objectContext).FindFirst("ExternalID = {0} And Inactive = 0", RenderingProviderExternalID);
            if (objPrmProvider != null)
            {
                visit.RenderingProviderUid = objPrmProvider.PersonUid;
            }
        }

        if (ReferredByProviderExternalID == "")
        {
            IEntityObjectList<cyviRix.Prm.BusinessObject.ViewProvider> objPrmProviderlist = new ViewProviderFactory(objectContext).Find("LastName = {0} And FirstName = {1} And Inactive = 0", ReferredByProviderLastName, ReferredByProviderFirstName);

            if (objPrmProviderlist.Count == 1)
            {
                visit.ReferredByProviderUid = objPrmProviderlist[0].PersonUid;
            }
        }
        else
        {
            Prm.BusinessObject.Provider objPrmProvider = new Prm.BusinessObject.ProviderFactory(objectContext).FindFirst("ExternalID = {0} And Inactive = 0", ReferredByProviderExternalID);
            
            if (objPrmProvider != null)
            {
                visit.ReferredByProviderUid = objPrmProvider.PersonUid;
            }
        }

        VisitProcedure tempVisitProcedure = null;
        System.Guid visitProcedureUid;

        // When another order is open, an unperformed visit procedure is not reused, so a new one
        // is always made for this result.
        if (!flagAnotherOrderOpen)
        {
                tempVisitProcedure = new VisitProcedureFactory(objectContext).FindFirst("IsPerformed = 0 And VisitUid = {0} And ProcedureUid = {1}", newVisitUid, objProcedure.ProcedureUid);
        }
        if (tempVisitProcedure == null)
        {
             tempVisitProcedure = new VisitProcedureFactory(objectContext).CreateObject();
            visitProcedureUid = System.Guid.NewGuid();
            tempVisitProcedure.IsPerformed = false;
            tempVisitProcedure.VisitProcedureUid = visitProcedureUid;
            tempVisitProcedure.VisitUid = newVisitUid;
            tempVisitProcedure.Unit = 1;
            tempVisitProcedure.DisplayOrder = objDisplayOrder;
            tempVisitProcedure.SetProcedure(objProcedure);
            // The name is the procedure code in parentheses followed by its short description, for
            // example "(X1) Panel".
            tempVisitProcedure.Name = "(" + objProcedure.Code + ") " + objProcedure.ShortDescription;
        }
        else
            visitProcedureUid = tempVisitProcedure.VisitProcedureUid;

        // An existing unperformed order for the same patient, visit, visit procedure and
        // laboratory is returned instead of creating a second one.
        ObservationOrder objObservationOrder = new ObservationOrderFactory(objectContext).FindFirst("VisitProcedure.IsPerformed = 0 And PatientUid = {0} AND VisitUid = {1} AND VisitProcedureUid = {2} And LaboratoryUid = {3}", personUid, newVisitUid, visitProcedureUid, labUid);

        if (objObservationOrder == null)
        {
            objObservationOrder = new ObservationOrderFactory(objectContext).CreateObject();
            System.Guid objOOUid = System.Guid.NewGuid();
            objObservationOrder.ObservationOrderUid = objOOUid;
            objObservationOrder.PatientUid = personUid;
            objObservationOrder.VisitUid = newVisitUid;
            objObservationOrder.VisitProcedureUid = visitProcedureUid;
            objObservationOrder.LaboratoryUid = labUid;
            // New orders start at status 2 with OrderStartDate as the order date; processOBR
            // updates the status after the OBX values are stored.
            objObservationOrder.ResultStatusID = 2;
            objObservationOrder.OrderProviderUid = providerUID;
            objObservationOrder.OrderDateTime = OrderStartDate;
            return objOOUid;
        }

        return objObservationOrder.ObservationOrderUid;
    }
    /// <summary>
    /// Reads an option attribute from the mapping document's root element, as long as that element
    /// has a PartnerName attribute. It returns the trimmed value, or "" when the element or the
    /// attribute is missing.
    /// </summary>
    public static string GetMessageOptionText(XmlDocument xFieldMappingTable, string optionName)
    {
        XmlElement _objXMLElementBaseType = (XmlElement)(xFieldMappingTable).SelectSingleNode("*[@PartnerName]");

        if (_objXMLElementBaseType != null && _objXMLElementBaseType.Attributes[optionName] != null)
        {
            string optionValue = _objXMLElementBaseType.Attributes[optionName].Value.ToString();
            optionValue = optionValue.Trim();
            return optionValue;
        }
        else
            return "";
    }

    /// <summary>
    /// Reads the ordering provider's name from an OBR or PV1 node and looks it up among active
    /// providers. It returns the PersonUid when exactly one matches. Duplicates, no match and blank
    /// names return Guid.Empty with errorMessage replaced. Only the no-match case also sets
    /// errorFlag.
    /// </summary>
    private System.Guid findProvider(ObjectContext objectContext, XmlNode obrNode)
    {
        if (obrNode.Name == "OBR")
        {
            sLastName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.LastName']", this.xMapping), obrNode);
            sFirstName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.FirstName']", this.xMapping), obrNode);
        }
        else if (obrNode.Name == "PV1")
        {
            sLastName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.LastName']", this.xMapping), obrNode);
            sFirstName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.FirstName']", this.xMapping), obrNode);
        }

      
        // For a node that is neither OBR nor PV1, the fields keep their earlier values, which may
        // be the patient's names from processPID.
        if (sLastName.Trim() != "" && sFirstName.Trim() != "")
        {
            IEntityObjectList<cyviRix.Prm.BusinessObject.ViewProvider> objViewProviderlist = new ViewProviderFactory(objectContext).Find("LastName = {0} And FirstName = {1} And Inactive = 0", sLastName, sFirstName);

            if (objViewProviderlist.Count == 1)
            {
                return objViewProviderlist[0].PersonUid;
            }
            else if (objViewProviderlist.Count > 1)
            {
                // Several active providers share the name, so none is chosen. Unlike the not-found
                // case, errorFlag is left alone here.
                errorMessage = " Could not create the order because of Duplication of Provider data Last Name = " + sLastName + " and FirstName = " + sFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                return System.Guid.Empty;
            }
            else
            {
                errorMessage = " Could not create the order because of Provider not found - Last Name = " + sLastName + " and FirstName = " + sFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                this.errorFlag = true;
                return System.Guid.Empty;
            }
        }
        else
        {
            errorMessage = " Could not create the order because of Provider not found - Last Name = " + sLastName + " and FirstName = " + sFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
            return System.Guid.Empty;
        }
    }
    }
}
