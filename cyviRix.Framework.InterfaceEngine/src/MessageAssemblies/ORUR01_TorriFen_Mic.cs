/*
 * Consumes inbound HL7 ORU lab results that arrive already converted to XML, for the laboratory
 * tied to the sending HL7 partner. ConsumeMessage loads the field mapping, expands formatting
 * escapes and matches the patient from the first PID. It then hands each OBR to processOBR, which
 * finds the observation order by tracking number or, through insertNewOrder, finds or creates a
 * visit, visit procedure and order. processOBR copies dates and accession numbers onto the order,
 * turns the OBX values into a text attachment by way of a temporary file, links a message for the
 * ordering provider and saves. All steps share instance fields for the lab, mapping, error text
 * and flag, CPT code and dates, so they rely on ConsumeMessage's order of calls; each return of
 * ConsumeMessage goes through changeStatus, which records Consumed or Error, saves and clears the
 * error text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cyviRix.Framework.InterfaceEngine;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies;
using cyviRix.Prm.BusinessObject;
using cyviRix.Prm.BusinessObject.Interfaces;
using System.Xml;
using Neo.Core;
using Neo.Framework;
using System.IO;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// Handles inbound results only: GenerateMessage returns an empty string, and ConsumeMessage
    /// does all the work. Every helper reads and writes the instance fields below, so one instance
    /// carries the state of the message being processed. Values such as the CPT code, dates or
    /// result type can carry over to the next OBR or the next message when a step does not set them
    /// again.
    /// </summary>
    public class ORUR01_TorriFen_Mic : ADTBase, IInterfaceProcessor
    {
        /// <summary>
        /// Set by getLabUid at the start of each message. It scopes order and procedure lookups to
        /// the sending laboratory and becomes the LaboratoryUid of new orders.
        /// </summary>
        Guid labUid = Guid.Empty;
        /// <summary>
        /// Set true by processOBR when no order could be found or created, or when the attachment
        /// file cannot be read back. ConsumeMessage checks it before each OBR and after the loop to
        /// end the message in Error.
        /// </summary>
        bool errorFlag = false;
        /// <summary>
        /// Accumulates error text across steps. Most steps append to it, but FindPatient's out
        /// argument, findProvider and the file-read failure replace it. changeStatus writes it into
        /// the error row and then resets it to empty.
        /// </summary>
        string errorMessage = "";
        string labName = "";
        /// <summary>
        /// Patient name and birth date as read from PID. They are kept for the error texts written
        /// later while OBRs are processed.
        /// </summary>
        string sBirthDate = "";
        string sLastName = "";
        string sFirstName = "";
        /// <summary>
        /// Set only after a patient match succeeds; processPID's local variable of the same name
        /// shadows it while the fields are read.
        /// </summary>
        string patientExternalID = "";

        /// <summary>
        /// Field mapping table of the message definition, reloaded for each message; every field
        /// lookup runs its XPath against it.
        /// </summary>
        XmlDocument xMapping = new XmlDocument();
        XmlDocument xMessage = new XmlDocument();

        /// <summary>
        /// CPT code and short description of the procedure, set only in insertNewOrder. processOBR
        /// uses them to name attachment groups and files, and insertAttachement uses the
        /// description in the message header. For an order found by tracking number they therefore
        /// hold whatever an earlier insertNewOrder call on this instance left.
        /// </summary>
        string strCPTCode = "";
        string strCPTDesc = "";

        /// <summary>
        /// Visit date and order date computed in insertNewOrder. OrderStartDate is assigned only
        /// when the OBR has an extract date; otherwise it keeps its earlier value or the DateTime
        /// default.
        /// </summary>
        DateTime visitDate;
        DateTime OrderStartDate;

        #region IInterfaceProcessor Members
        /// <summary>
        /// Constant true; ConsumeMessage records its own failures as message status and error rows
        /// through changeStatus.
        /// </summary>
        public bool HandleErrors
        {
            get { return true; }
        }

        /// <summary>
        /// Outbound generation does not happen here: every call returns an empty string, whatever
        /// the arguments.
        /// </summary>
        public override string GenerateMessage(ObjectContext parentObjectContext,
                                              MessageXmlDefinition messageXmlDefinition, Guid objectUid,
                                              string objectType, string actionType, string messageContextXML,
                                              Guid hL7ActionTypeObjectUid)
        {
            return "";
        }

        /// <summary>
        /// First PV1 segment of the current message, set in ConsumeMessage and null when the
        /// message has none. insertNewOrder falls back to it for the provider and the visit date,
        /// and reads the service site from it.
        /// </summary>
        XmlNode pv1Node = null;

        /// <summary>
        /// labaccessionnumber is set per OBR in processOBR and names the attachment group and file.
        /// order holds getUnsoliciated's answer. resulttype is picked from the raw message and
        /// names the attachment type.
        /// </summary>
        string labaccessionnumber = "";
        string order = "";
        string resulttype = "";
        /// <summary>
        /// Status changes and error rows are made only through changeStatus. An exception thrown
        /// while loading the XML, in processPID or in processOBR leaves this method without
        /// changing the status.
        /// </summary>
        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {
            // 1-based position of the OBR in the message. It is passed on as DisplayOrder for any
            // visit procedure that insertNewOrder creates.
            int objDisplayOrder = 1;

            // The three checks run in order, and a later match overwrites an earlier one, so a
            // message containing both |MIC| and |CYT| is treated as Cytology. IndexOf > 0 ignores
            // a match at position 0. When none matches, resulttype keeps the value it already had.
            if (message.HL7Message.RawMessage.IndexOf("|MIC|") > 0)
            {
                resulttype = "Microbiology";
            }
            if (message.HL7Message.RawMessage.IndexOf("|ATP|") > 0)
            {
                resulttype = "Pathology";
            }
            if (message.HL7Message.RawMessage.IndexOf("|CYT|") > 0)
            {
                resulttype = "Cytology";
            }

            xMapping = new XmlDocument();
            XmlDocument xmlMessageToProcess = new XmlDocument();

            // Find the Laboratory that this message should be consumed for.
            labUid = getLabUid(objectContext, message.HL7Message.HL7PartnerMessage.HL7PartnerUid);
            // Without a laboratory the message is marked Error and not processed further.
            if (labUid == Guid.Empty)
            {
                this.errorMessage = "Cannot Find Laboratory " + this.labName + " for the Message." + message.HL7MessageUid.ToString();
                changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
                return;
            }


            //Check the XML first
            if (message.XmlMessage != "")
            {
                Guid personUid;

                string pad = " ";

                // Carriage returns, line feeds, tabs and backslashes are stripped from the mapping
                // table before it is parsed as XML.
                this.xMapping.LoadXml(messageXmlDefintion.FieldMappingTable.Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("\\", ""));

                // Expands the HL7 formatting escapes: \.br\ becomes a line break, and \.inN\
                // becomes N spaces for N from 0 to 50.
                string xmlMessage = message.XmlMessage.Replace(@"\.br\", Environment.NewLine);

                // Worked example: for i = 3, \.in3\ turns into pad.PadRight(3), which is three
                // spaces. PadRight never shortens, so \.in0\ and \.in1\ both become one space. The
                // closing backslash in each pattern keeps \.in1\ from matching inside \.in12\.
                for (int i = 0; i <= 50; i++)
                {
                    string p = @"\.in" + i.ToString() + @"\";
                    xmlMessage = xmlMessage.Replace(p, pad.PadRight(i));
                }

                // Loading throws if the expanded text is not well-formed XML; this method does not
                // catch it, so the message status stays unchanged.
                xmlMessageToProcess.LoadXml(xmlMessage);

                // Only the first PID and the first PV1 anywhere in the document are used. A
                // missing PID gives a null node, which processPID reports as an error.
                XmlNode pidNode = xmlMessageToProcess.SelectSingleNode("//PID");
                pv1Node = xmlMessageToProcess.SelectSingleNode("//PV1");


                //Process the PID Segment First
                personUid = processPID(objectContext, pidNode, message);

                // An empty Guid means processPID has already put the reason in errorMessage or
                // logged it, and the message ends in Error.
                if (personUid != Guid.Empty)
                {
                    //Now do the OBR loop.
                    XmlNodeList lstOBR = xmlMessageToProcess.SelectNodes(".//OBR");
                    // The flag is cleared here and checked before each OBR, so a failure in one
                    // OBR stops the loop at the next one. OBRs processed before the failure have
                    // already been saved by processOBR.
                    this.errorFlag = false;

                    foreach (XmlNode obrNode in lstOBR) //LoopThrough for each OBR
                    {
                        if (this.errorFlag)
                        {
                            changeStatus(objectContext, message.HL7MessageUid,HL7MessageStatus.Error);
                            return;
                        }
                        processOBR(objectContext, personUid, obrNode, objDisplayOrder);
                        objDisplayOrder++;
                    }
                    // Catches a failure in the last OBR, which the check at the top of the loop
                    // never sees.
                    if (!this.errorFlag)
                    {
                        changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Consumed);
                    }
                    else
                    {
                        changeStatus(objectContext, message.HL7MessageUid,HL7MessageStatus.Error);
                    }
                }
                else
                {
                    changeStatus(objectContext, message.HL7MessageUid,HL7MessageStatus.Error);
                }
            }
            else
            {
                errorMessage = errorMessage + "XML Message is Blank. ";
                changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
            }
        }

        #endregion

        /// <summary>
        /// Maps the sending HL7 partner to a laboratory by matching the partner's ExternalId
        /// against ListLaboratory.ExternalID. On a match it also records the lab name for later
        /// error texts; otherwise it returns Guid.Empty.
        /// </summary>
        private Guid getLabUid(ObjectContext objectContext, Guid partnerUid)
        {
            HL7Partner hl7Partner = objectContext.FindFirst<HL7Partner>("HL7PartnerUid = {0}", partnerUid);
            ListLaboratory lstLabPRM = objectContext.FindFirst<ListLaboratory>("ExternalID = {0}", hl7Partner.ExternalId);
            if (lstLabPRM != null)
            {
                this.labName = lstLabPRM.Name;
                return lstLabPRM.LaboratoryUid;
            }
            else
                return Guid.Empty;
        }

        /// <summary>
        /// Reads the patient identifiers from PID through the mapping. It requires non-blank first
        /// and last names after trimming and a birth date of at least 8 characters, then asks
        /// FindPatient to match on SSN, external ID, MRN, birth date and names. It returns the
        /// matched PersonUid, or Guid.Empty with the reason in errorMessage or in the error log.
        /// </summary>
        private Guid processPID(ObjectContext objectContext, XmlNode pidNode, MessagesToConsume message)
        {
            // Stores the context in the inherited field before FindPatient runs further down.
            this._objContext = objectContext;

            try
            {
                if (pidNode != null)
                {
                    // This local variable shadows the field of the same name; the field gets the
                    // value only after a successful match.
                    string patientExternalID = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'patient.ExternalId']", this.xMapping), pidNode);
                    this.sLastName = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.LastName']", this.xMapping), pidNode);
                    this.sFirstName = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.FirstName']", this.xMapping), pidNode);
                    this.sBirthDate = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.Birthdate']", this.xMapping), pidNode);
                    string MedicalRecordNumber = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'patient.MedicalRecordNumber']", this.xMapping), pidNode);
                    string SSN = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.SocialSecurityNumber']", this.xMapping), pidNode);

                    this.sLastName = this.sLastName.Trim();
                    this.sFirstName = this.sFirstName.Trim();
                    if (this.sLastName == "")
                    {
                        this.errorMessage = this.errorMessage + "Last Name - Not Found for patient " + patientExternalID;
                        return Guid.Empty;
                    }
                    if (this.sFirstName == "")
                    {
                        this.errorMessage = this.errorMessage + "First Name - Not Found for patient " + patientExternalID;
                        return Guid.Empty;
                    }
                    // Only the length is checked here: a birth date of 8 or more characters is
                    // passed on to FindPatient without being parsed.
                    if (this.sBirthDate.Length < 8)
                    {
                        this.errorMessage += "Length of Birth Date Should be more than or Equal to 8 Characters";
                        return Guid.Empty;
                    }

                    Patient objPatient = null;

                    PatientMatchTargets patientMatchTargets = new PatientMatchTargets();
                    patientMatchTargets.KeyValuePairs["SocialSecurityNumber"] = SSN;
                    patientMatchTargets.KeyValuePairs["ExternalID"] = patientExternalID;
                    patientMatchTargets.KeyValuePairs["MedicalRecordNumber"] = MedicalRecordNumber;
                    patientMatchTargets.KeyValuePairs["BirthDate"] = sBirthDate;
                    patientMatchTargets.KeyValuePairs["LastName"] = sLastName;
                    patientMatchTargets.KeyValuePairs["FirstName"] = sFirstName;

                    // The out argument is the errorMessage field itself, so FindPatient's text
                    // replaces anything gathered so far. A false result is logged with that text
                    // and the message uid.
                    bool errorCheck = this.FindPatient(patientMatchTargets, out objPatient, out errorMessage);
                    if (!errorCheck)
                    {
                        logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage, "ORU", objectContext, message.HL7MessageUid));
                        return Guid.Empty;
                    }
                    // A true result with no patient means no match: the search keys are appended
                    // to errorMessage, and Guid.Empty is returned.
                    if (objPatient != null)
                    {
                        this.patientExternalID = patientExternalID;
                        return objPatient.PersonUid;
                    }
                    else
                        this.errorMessage = this.errorMessage + "Patient Not Found with External Id = " + patientExternalID + " and Last Name = " + this.sLastName + " and First Name = " + this.sFirstName;
                    return Guid.Empty;
                }
                else
                {
                    // A null PID node lands here; the text names missing segment separators as the
                    // cause.
                    this.errorMessage += "HL7 Message is not having the Segment Seperator like Carriage Return OR Line Feed.";
                    return Guid.Empty;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fills one observation order from an OBR. It finds or creates the order, copies accession
        /// numbers and dates, gathers the OBX text into a file and loads that file back as an
        /// attachment. It then sets the result status and attachment type, links a provider
        /// message, saves and deletes the file. errorFlag is still true on return only when no
        /// order was found or the file read failed; otherwise it is reset to false.
        /// </summary>
        private void processOBR(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {
            string Filename = null;
            string fileName = "";
            // Fixed folder for the temporary result text; the variable is later reassigned to the
            // full file path.
            Filename = @"C:\Attachment";

            FileInfo fi = null;

            // Timestamp used as the temporary file name. The parts are joined without padding, so
            // month 1 with day 12 and month 11 with day 2 both give the leading digits 112.
            string insertRelAttachGroup = System.DateTime.Now.Month.ToString() + System.DateTime.Now.Day.ToString() +
            System.DateTime.Now.Year.ToString() + System.DateTime.Now.Hour.ToString() +
            System.DateTime.Now.Minute.ToString() + System.DateTime.Now.Second.ToString() +
            System.DateTime.Now.Millisecond.ToString();

            AttachmentGroup attachmentGroup = null;
            Guid relAttachmentGroupUid = Guid.Empty;


            // Guid.Empty here means there is neither a matching order nor a new unsolicited one;
            // the else branch sets errorFlag, and nothing is saved for this OBR.
            Guid observationOrderUid = getObservationOrderUid(objectContext, personUid, obrNode, objDisplayOrder);
            if (observationOrderUid != Guid.Empty)
            {
                ObservationOrder objObservationOrder = objectContext.FindUnique<ObservationOrder>("ObservationOrderUid = {0}", observationOrderUid);

                //CyvirixAccessionNumber//

                string CyvirixAccessionNumber = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.CyvirixAccessionNumber']", xMapping), obrNode);
                // A non-empty accession number is cut to its first 25 characters; an empty value
                // leaves the order's existing number in place.
                if (CyvirixAccessionNumber != "")
                {

                    if (CyvirixAccessionNumber.Length > 25)
                    {
                        CyvirixAccessionNumber = CyvirixAccessionNumber.Substring(0, 25);
                    }
                    objObservationOrder.CyvirixAccessionNumber = CyvirixAccessionNumber;
                }

                //LabAccessionNumber//

                labaccessionnumber = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.LabAccessionNumber']", xMapping), obrNode);
                // The field is assigned even when the value is empty, and the truncated value is
                // what names the attachment group and file further down.
                if (labaccessionnumber != "")
                {

                    if (labaccessionnumber.Length > 25)
                    {
                        labaccessionnumber = labaccessionnumber.Substring(0, 25);
                    }
                    objObservationOrder.LabAccessionNumber = labaccessionnumber;
                }

                //ExtractDate//

                string extractDate = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ExtractDate']", xMapping), obrNode);
                // An empty extract date leaves ExtractDateTime as it was. insertNewOrder compares
                // the date part of this value when deciding whether to reuse an order.
                if (extractDate != "")
                {
                    objObservationOrder.ExtractDateTime = convertToDateTime(extractDate);
                }

                //OrderDate//

                if (objObservationOrder.OrderDateTime.HasValue)
                {
                    // The OBR order date replaces OrderDateTime only when the order already has
                    // one; an order without an order date keeps none.
                    string orderDate = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderDate']", xMapping), obrNode);
                    if (orderDate != "")
                    {
                        objObservationOrder.OrderDateTime = convertToDateTime(orderDate);
                    }
                }

                //ReceiveDate//

                string reciveDate = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ReceiveDate']", xMapping), obrNode);
                // A missing receive date is filled with the current local time, so ReceiveDateTime
                // is always set.
                if (reciveDate != "")
                {
                    objObservationOrder.ReceiveDateTime = convertToDateTime(reciveDate);
                }
                else
                {
                    objObservationOrder.ReceiveDateTime = System.DateTime.Now;
                }

                //ResultDate//

                string resultDate = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultDate']", xMapping), obrNode);
                // With no result date the receive time is copied, so ResultDateTime is always set
                // as well; insertAttachement and insertMessage use it as a new message's creation
                // time.
                if (resultDate == "")
                {
                    objObservationOrder.ResultDateTime = objObservationOrder.ReceiveDateTime;
                }
                else if (resultDate != "")
                {
                    objObservationOrder.ResultDateTime = convertToDateTime(resultDate);
                }
                else
                {
                    objObservationOrder.ResultDateTime = objObservationOrder.ReceiveDateTime;
                }

                //Technician//

                string technician = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Technician']", xMapping), obrNode);
                // The prefix is added even when the OBR carries no technician, which leaves just
                // the label.
                objObservationOrder.Technician = "Technician : " + technician;

                //ResultStatusCode//

                string resultStatusCode = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultStatusCode']", xMapping), obrNode);
                if (resultStatusCode != "")
                {
                    objObservationOrder.ResultStatusCode = resultStatusCode;
                }

                //UrgentTypeID//

                string urgent = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.UrgentTypeID']", xMapping), obrNode);
                // A blank value leaves the field unchanged. Exactly R gives UrgentTypeID 2. Any
                // other non-blank value gives 1, including " R", because the comparison is made on
                // the untrimmed text.
                if (urgent.Trim() != "")
                {
                    if (urgent == "R")
                        objObservationOrder.UrgentTypeID = 2;
                    else
                        objObservationOrder.UrgentTypeID = 1;
                }


                //Get all the OBX nodes to create attachment 
                XmlNodeList lstOBX = obrNode.SelectNodes(".//OBX");
                // Only OBX nodes whose direct parent is this OBR contribute. Each one adds its
                // value plus a line break when the value is non-empty, then two spaces. For values
                // A, empty and B, the text is A, newline, four spaces, B, newline, two spaces.
                string obxAttachmentString = "";
                foreach (XmlNode obxNode in lstOBX)
                {
                    if (obxNode.ParentNode.Name == "OBR")
                    {
                        string observationValue = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationValue']", xMapping), obxNode);
                        if (observationValue != "")
                        {
                            observationValue += Environment.NewLine;
                        }
                        obxAttachmentString += observationValue;

                        obxAttachmentString += "  ";
                    }
                }
                // The count includes OBX nodes at any depth under the OBR, so this block runs
                // whenever any exist, even when none is a direct child and the text is blank.
                if (lstOBX.Count > 0)
                {
                    Guid attachmentTypeUid;
                    // The attachment folder is created under the drive root the first time it is
                    // missing.
                    DirectoryInfo dirinfo = new DirectoryInfo(@"C:\");
                    if (!Directory.Exists(Filename))
                    {
                        DirectoryInfo di = dirinfo.CreateSubdirectory("Attachment");
                    }
                    // The file is written only for non-blank text, and WriteLine adds a trailing
                    // line break. When writing is skipped, fileName stays empty, so the path below
                    // ends in \.txt and no attachment is inserted. Deleting that path at the end
                    // does nothing, because FileInfo.Delete ignores a missing file.
                    if (obxAttachmentString.Trim() != "")
                    {
                        fileName = insertRelAttachGroup;
                        FileStream fs = new FileStream(Filename + @"\" + fileName.ToString() + ".txt", FileMode.Create, FileAccess.Write);
                        StreamWriter sw = new StreamWriter(fs);
                        sw.WriteLine(obxAttachmentString);
                        sw.Close();
                        fs.Close();
                    }
                    Filename = Filename + @"\" + fileName.ToString() + ".txt";
                    fi = new FileInfo(Filename);

                    // The attachment type is looked up by the result type name and is created with
                    // DoNotDisplay when missing.
                    ListAttachmentType objAttachmentTypeNew = objectContext.FindFirst<ListAttachmentType>("Name  = {0}", this.resulttype);
                    if (objAttachmentTypeNew == null)
                    {
                        objAttachmentTypeNew = objectContext.CreateObject<ListAttachmentType>();
                        Guid Uid = Guid.NewGuid();
                        objAttachmentTypeNew.AttachmentTypeUid = Uid;
                        attachmentTypeUid = Uid;
                        objAttachmentTypeNew.Name = this.resulttype;
                        objAttachmentTypeNew.DisplayTypeID = ListAttachmentType.DisplayTypeIDs.DoNotDisplay;
                    }
                    else
                        attachmentTypeUid = objAttachmentTypeNew.AttachmentTypeUid;

                    //Insert Attachment
                    if (fileName != "")
                    {
                        // The group name is the CPT code and the accession number; for example,
                        // code ABC and accession 123 give "ABC - 123". Results that share both
                        // values share one group.
                        string name = string.Format("{0} - {1}", strCPTCode, labaccessionnumber);
                        attachmentGroup = objectContext.FindFirst<AttachmentGroup>("Name={0}", name);

                        if (attachmentGroup == null)
                        {
                            attachmentGroup = objectContext.CreateObject<AttachmentGroup>();
                            attachmentGroup.AttachmentTypeUid = attachmentTypeUid;
                            attachmentGroup.Name = name;
                        }

                        // When the read fails, the flag and the error text are set and the OBR
                        // ends here, so no attachment is created or emptied and
                        // ConsumeMessage ends the message in error.
                        byte[] documentContent = new byte[0];
                        try
                        {
                            // The file is opened with FileShare.ReadWrite and read with a single
                            // Read call into a buffer sized to its length.
                            FileStream documentFileStream = new FileStream(Filename, System.IO.FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite);
                            documentContent = new byte[documentFileStream.Length];
                            documentFileStream.Read(documentContent, 0, (int)documentFileStream.Length);
                            documentFileStream.Close();
                        }
                        catch (Exception ex)
                        {
                            this.errorFlag = true;
                            errorMessage = "File Attachment failure - " + ex.Message;
                            return;
                        }

                        RelAttachmentGroup objRelAttachmentGroup;

                        //CHECK WHETHER AN ATTACHMENT ALREADY EXISTS
                        objRelAttachmentGroup = objectContext.FindUnique<RelAttachmentGroup>("AttachmentGroupUid = {0} AND ObservationOrderUid = {1}",
                            attachmentGroup.AttachmentGroupUid, objObservationOrder.ObservationOrderUid);

                        // There is one RelAttachmentGroup per group and order. A first result
                        // creates the link and a new Attachment holding the bytes. A repeated
                        // result reuses the link and overwrites the content of the attachment with
                        // the same group, type and file name; if no such attachment is found,
                        // nothing is created.
                        if (objRelAttachmentGroup == null) //CREATE A NEW ATTACHMENT
                        {
                            objRelAttachmentGroup = objectContext.CreateObject<RelAttachmentGroup>();
                            relAttachmentGroupUid = Guid.NewGuid();
                            objRelAttachmentGroup.RelAttachmentGroupUid = relAttachmentGroupUid;
                            objRelAttachmentGroup.AttachmentGroupUid = attachmentGroup.AttachmentGroupUid;
                            objRelAttachmentGroup.ObservationOrderUid = objObservationOrder.ObservationOrderUid;

                            Attachment objInsertAttachment = objectContext.CreateObject<Attachment>();
                            objInsertAttachment.AttachmentGroupUid = attachmentGroup.AttachmentGroupUid;
                            objInsertAttachment.AttachmentTypeUid = attachmentTypeUid;
                            objInsertAttachment.AttachmentContentSize = documentContent.Length;
                            objInsertAttachment.RawAttachment.AttachmentContent = documentContent;
                            objInsertAttachment.AttachmentContentType = @".txt";
                            objInsertAttachment.FileExtension = ".txt";
                            // The file name is code, description and accession, for example "ABC -
                            // Panel - 123". The update branch finds the existing attachment by
                            // this same string.
                            objInsertAttachment.FileName = strCPTCode + " - " + strCPTDesc + " - " + labaccessionnumber;
                        }
                        else
                        {
                            string CFAttachmentFileName = strCPTCode + " - " + strCPTDesc + " - " + labaccessionnumber;
                            relAttachmentGroupUid = objRelAttachmentGroup.RelAttachmentGroupUid;
                            Attachment objAttachment = objectContext.FindUnique<Attachment>("AttachmentGroupUid={0} and AttachmentTypeUid={1} and FileName={2}", attachmentGroup.AttachmentGroupUid, attachmentTypeUid, CFAttachmentFileName);
                            if (objAttachment != null)
                            {
                                objAttachment.AttachmentContentSize = documentContent.Length;
                                objAttachment.RawAttachment.AttachmentContent = documentContent;
                            }
                        }
                    }
                    // Insert Attachment //

                    //Update Observation order Result Status , AttachmentType to DIC//
                    objObservationOrder.ResultStatusID = 7;
                    // The status, attachment type, modified time and electronic flag are set
                    // whenever OBX nodes exist, even when no attachment was inserted.
                    objObservationOrder.AttachmentTypeUid = attachmentTypeUid;
                    objObservationOrder.LastModifiedDate = DateTime.Now;
                    objObservationOrder.ElectronicResult = true;

                    if (!this.errorFlag)
                    {
                        // relAttachmentGroupUid is Guid.Empty when no file was written, and
                        // insertAttachement stores that value on the MessageAA.
                        insertAttachement(objectContext, objObservationOrder, relAttachmentGroupUid);
                    }
                }
                // A failed file read has returned above with the flag set; like a missing order,
                // handled in the else branch, it skips the save below and stops later OBRs.
                this.errorFlag = false;
            }
            else
                this.errorFlag = true;

            // Each successful OBR is saved on its own, before the next one runs, and the file is
            // deleted only after the save.
            if (!this.errorFlag)
            {
                objectContext.SaveChanges();
                if (fi != null)
                    fi.Delete();
            }

        }

        // Checks whether the Procedure ExternalID matches one of multiple observation orders.
        private Guid getObservationOrderUid(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {
            // getUnsoliciated decides the fallback. When it returns "true", an OBR with no usable
            // tracking match gets a new order through insertNewOrder instead of an error.
            order = getUnsoliciated();
            // An empty tracking number means no existing order can be matched, so only the
            // unsolicited path remains.
            string TrackingNumber = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.TrackingNum']", this.xMapping), obrNode);
            if (TrackingNumber == "")
            {
                ListLaboratory lstLabPRM = objectContext.FindUnique<ListLaboratory>("LaboratoryUid = {0}", this.labUid);
                if (order.ToLower() == "true") //for unsolicited order
                {
                    return insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder);
                }

                this.errorMessage = this.errorMessage + "Could not find Tracking Number in the message From the Laboratory." + this.labName + "For the Patient LastName = "
                                    + this.sLastName + " and FirstName = " + this.sFirstName + " and dob = " +
                                            this.sBirthDate;
                return Guid.Empty;
            }
            else
            {
                // Orders are matched on tracking number, patient and this laboratory together.
                Neo.Core.IEntityObjectList<ObservationOrder> lstObsOrder = objectContext.Find<ObservationOrder>
                    ("TrackingNum = {0} And PatientUid = {1} And LaboratoryUid = {2}", TrackingNumber,
                      personUid, this.labUid);
                // A single hit is returned directly. With several hits, the first order whose
                // visit procedure has a procedure Code or ExternalID equal to the OBR observation
                // ExternalID wins, and orders without a visit procedure are skipped. No hit falls
                // through to the unsolicited path below.
                if (lstObsOrder.Count == 1)
                {
                    return lstObsOrder[0].ObservationOrderUid;
                }
                else if (lstObsOrder.Count > 1)
                {
                    string strObservationExternalID = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.ExternalID']", xMapping), obrNode);
                    foreach (ObservationOrder observationOrder in lstObsOrder)
                    {
                        if (observationOrder.VisitProcedure != null)
                        {
                            if (observationOrder.VisitProcedure.Procedure.Code == strObservationExternalID || observationOrder.VisitProcedure.Procedure.ExternalID == strObservationExternalID)
                            {
                                return observationOrder.ObservationOrderUid;
                            }
                        }
                    }
                }
                ListLaboratory lstLabPRM = objectContext.FindUnique<ListLaboratory>("LaboratoryUid = {0}", this.labUid);

                if (order.ToLower() == "true") //for unsolicited order
                {
                    return insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder);
                }
                this.errorMessage = this.errorMessage + "Could not find Observation for Laboraotory : " + this.labName + ", Tracking number " + TrackingNumber +
                    ", For the Patient LastName = " + this.sLastName + " and FirstName = " + this.sFirstName + " and dob = " +
                                           this.sBirthDate;
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Returns "true" when the mapping document's root element is named ORU, and an empty
        /// string otherwise; it does not look at the message itself.
        /// </summary>
        public string getUnsoliciated()
        {
            XmlElement xmlCContainerElementLine = (XmlElement)this.xMapping.SelectSingleNode("ORU");
            if (xmlCContainerElementLine != null)
            {
                return "true";
            }

            return "";
        }

        //order creation if unsolicited order not mapped in prm 
        private Guid insertNewOrder(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
        {
            // The method finds or builds the visit, visit procedure and observation order for an
            // OBR that matched no order, in a fixed order: CPT code and procedure for this lab,
            // ordering provider, visit date, recent-visit search, service site, visit procedure,
            // then order. New objects are only created in the context, and processOBR saves them.
            // This flag is set when a recent visit holds a matching order with status 7 and a
            // different extract date; it forces a new visit and a new visit procedure.
            bool pendingOrderExists = false;

            //CPT Code
            strCPTCode = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.ExternalID']", xMapping), obrNode);
            string CPTName = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.Name']", xMapping), obrNode);

            // The code is trimmed before every lookup; as a field, it also names the attachment
            // group and file in processOBR.
            strCPTCode = strCPTCode.Trim();

            if (strCPTCode == "")
            {
                errorMessage += "CPT Code not found in the Result, so could not create new order. ";
                return Guid.Empty;
            }
            // Find the Procedure and get the procedure uid
            Neo.Core.IEntityObjectList<ListProcedure> lstProcedure = objectContext.Find<ListProcedure>("ExternalID = {0} And Inactive = 0", strCPTCode);
            ListProcedure objProcedure = null;

            // This lookup only checks that an active procedure with this ExternalID exists
            // anywhere, so the error text can tell a missing code apart from one tied to another
            // lab.
            if (lstProcedure.Count == 0)
            {
                errorMessage = errorMessage + "CPT Code '" + strCPTCode + "' not found in the PRM, so could not create new order. Please check in 'Desktop->Tools->List Editor->Clinical->Procedure Code' that the CPT code '" + strCPTCode + "' exists. ";
                return Guid.Empty;
            }

            // Exactly one active procedure with this code and this laboratory is required; none or
            // several end with an error.
            Neo.Core.IEntityObjectList<ListProcedure> lstProceduretemp = objectContext.Find<ListProcedure>("ExternalID = {0} And LaboratoryUid = {1} And Inactive = 0", strCPTCode, this.labUid);
            if (lstProceduretemp.Count == 0)
            {
                errorMessage = errorMessage + "CPT Code '" + strCPTCode + "' not belongs to the Lab " + this.labName + " , so could not create new order. Please check in 'Desktop->Tools->List Editor->Clinical->Procedure Code' that the CPT code '" + strCPTCode + "' exists. ";
                return Guid.Empty;
            }
            else if (lstProceduretemp.Count == 1)
            {
                objProcedure = lstProceduretemp[0];
            }
            else if (lstProceduretemp.Count > 1)
            {
                errorMessage = errorMessage + "Multiple CPT Codes are mapped to the same Lab '" + this.labName;
                return Guid.Empty;
            }
            if (objProcedure == null)
            {
                errorMessage = errorMessage + "CPT Code '" + strCPTCode + "' not belongs to the Lab " + this.labName + " , so could not create new order. Please check in 'Desktop->Tools->List Editor->Clinical->Procedure Code' that the CPT code '" + strCPTCode + "' exists. ";
                return Guid.Empty;
            }
            else
            {
                // The short description feeds the attachment file name and the message header.
                strCPTDesc = objProcedure.ShortDescription;
            }
            //Find Provider

            Guid providerUid = findProvider(objectContext, obrNode);
            // The OBR provider is tried first, then PV1. findProvider replaces errorMessage on
            // each failure, so when both fail the text holds the PV1 reason.
            if (providerUid == Guid.Empty && pv1Node != null)
            {
                providerUid = findProvider(objectContext, pv1Node);
            }

            if (providerUid == Guid.Empty)
            {
                return Guid.Empty;
            }

            //Visit Date
            string tmpVisitDate = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ExtractDate']", xMapping), obrNode);
            // The OBR extract date becomes the order date. The PV1 visit date is used for the
            // visit, falling back to the extract date when PV1 is missing or its date is empty. If
            // both are empty, the method ends with an error below.
            string tmpPV1VisitDate = "";
            if (pv1Node != null)
            {
                tmpPV1VisitDate = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'VisitDate']", xMapping), pv1Node);
            }
            else
            {
                tmpPV1VisitDate = tmpVisitDate;
            }
            Visit objVisit = null;
            VisitProcedure objVisitProcedure = null;
            Guid objVisitUid;
            Guid objVisitProcedureUid;
            if (tmpVisitDate != "")
            {
                OrderStartDate = convertToDateTime(tmpVisitDate);
            }
            if (tmpPV1VisitDate != "")
            {
                visitDate = convertToDateTime(tmpPV1VisitDate);
            }
            else
            {
                tmpPV1VisitDate = tmpVisitDate;
                visitDate = OrderStartDate;
            }
            if (tmpPV1VisitDate != "")
            {
                // The search window covers the six months up to and including visitDate; for
                // example, a visitDate in September searches from the same day in March. Newest
                // visits are checked first.
                DateTime sixMonthVisitDate = visitDate.AddMonths(-6);
                IEntityObjectList<Visit> lstVisit = objectContext.Find<Visit>("PatientUid = {0} AND ProviderUid = {1} and VisitDate >= {2} and VisitDate <= {3}", personUid, providerUid, sixMonthVisitDate, visitDate);

                lstVisit.Sort("VisitDate", SortDirection.Descending);
                foreach (Visit objVisitTemp in lstVisit)
                {
                    VisitProcedure objVisitProcedureTemp = objectContext.FindUnique<VisitProcedure>("IsPerformed = 0 and VisitUid={0} and ProcedureUid={1}",
                        objVisitTemp.VisitUid, objProcedure.ProcedureUid);

                    // Get the observation order by Visit and Visit Procedure.
                    if (objVisitProcedureTemp != null)
                    {
                        ObservationOrder objObservationOrderTemp = objectContext.FindFirst<ObservationOrder>("VisitUid={0} and VisitProcedureUid={1}",
                            objVisitProcedureTemp.VisitUid, objVisitProcedureTemp.VisitProcedureUid);

                        if (objObservationOrderTemp != null)
                        {
                            // A found order is reused unless it already has status 7 and an
                            // extract date on a different day from OrderStartDate. In that case
                            // pendingOrderExists is set, and the search goes on to older visits.
                            if (objObservationOrderTemp.ResultStatusID != 7 || (objObservationOrderTemp.ResultStatusID == 7 && objObservationOrderTemp.ExtractDateTime.Date == OrderStartDate.Date))
                            {
                                return objObservationOrderTemp.ObservationOrderUid;
                            }
                            else
                            {
                                pendingOrderExists = true;
                            }
                        }
                    }
                }
                // The newest visit in the window is reused only when no visit held such an order;
                // otherwise a new lab visit is created below.
                if (lstVisit.Count > 0 && !pendingOrderExists)
                    objVisit = lstVisit[0];
            }
            else
            {
                // Reached only when both the OBR extract date and the visit date are empty.
                errorMessage += "Visit Date  not found in PV1 segment, so could not create visit.";
                return Guid.Empty;
            }

            // Creating New visit
            if (objVisit == null)
            {
                // A new visit is marked completed, needs no superbill, uses the lab visit type and
                // is dated visitDate.
                objVisit = objectContext.CreateObject<Visit>();
                objVisitUid = Guid.NewGuid();
                objVisit.VisitUid = objVisitUid;
                objVisit.ProviderUid = providerUid;
                objVisit.PatientUid = personUid;
                objVisit.SuperbillRequired = false;
                if (tmpPV1VisitDate != "")
                {
                    objVisit.VisitDate = this.visitDate;
                }
                else
                    if (tmpVisitDate != "")
                    {
                        objVisit.VisitDate = this.OrderStartDate;
                    }
                objVisit.IsCompleted = true;
                objVisit.VisitTypeUid = SystemGuid.VisitType_Lab;
            }

            else
            {
                objVisitUid = objVisit.VisitUid;
            }

            // A service site is looked up only when PV1 exists. A matching ListServiceSite
            // ExternalID sets it on the visit, whether the visit is new or reused.
            string pv1ServiceSite = null;
            if (pv1Node != null)
            {
                pv1ServiceSite = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'VisitServiceSite']", xMapping), pv1Node);
            }

            if (pv1ServiceSite != null)
            {
                ListServiceSite objServiceSitePRM = objectContext.FindFirst<ListServiceSite>("ExternalID={0}", pv1ServiceSite);

                if (objServiceSitePRM != null)
                {
                    objVisit.ServiceSiteUid = objServiceSitePRM.ServiceSiteUid;
                }
            }

            // Finding out the observation order is already exist or not .. if not create a new one.

            if (!pendingOrderExists)
            {
                // An open visit procedure for the procedure is reused only when there is no
                // pending order. With a pending order, objVisitProcedure stays null, and a new one
                // is created.
                objVisitProcedure = objectContext.FindFirst<VisitProcedure>
                ("IsPerformed = 0 And VisitUid = {0} And ProcedureUid = {1}", objVisitUid, objProcedure.ProcedureUid);
            }
            if (objVisitProcedure == null)
            {
                objVisitProcedure = objectContext.CreateObject<VisitProcedure>();
                objVisitProcedure.IsPerformed = false;
                objVisitProcedureUid = Guid.NewGuid();
                objVisitProcedure.VisitProcedureUid = objVisitProcedureUid;
                objVisitProcedure.VisitUid = objVisitUid;
                objVisitProcedure.Unit = 1;
                // DisplayOrder is the OBR's 1-based position. The name reads "(code) description",
                // for example "(ABC) Panel".
                objVisitProcedure.DisplayOrder = objDisplayOrder;
                objVisitProcedure.SetProcedure(objProcedure);
                objVisitProcedure.Name = "(" + objProcedure.Code + ") " + objProcedure.ShortDescription;
            }
            else
            {
                objVisitProcedureUid = objVisitProcedure.VisitProcedureUid;
            }

            // Check ObservationOrder is already existed or not
            ObservationOrder objObservationOrder = objectContext.FindFirst<ObservationOrder>("VisitProcedure.IsPerformed = 0 AND PatientUid = {0} AND VisitUid = {1} AND VisitProcedureUid = {2} And LaboratoryUid = {3}",
                personUid, objVisitUid, objVisitProcedureUid, this.labUid);

            if (objObservationOrder == null)
            {
                objObservationOrder = objectContext.CreateObject<ObservationOrder>();
                Guid objObservationOrderUid = Guid.NewGuid();
                objObservationOrder.ObservationOrderUid = objObservationOrderUid;
                objObservationOrder.PatientUid = personUid;
                objObservationOrder.VisitUid = objVisitUid;
                objObservationOrder.VisitProcedureUid = objVisitProcedureUid;
                objObservationOrder.LaboratoryUid = this.labUid;
                objObservationOrder.ResultStatusID = 2;
                objObservationOrder.OrderProviderUid = providerUid;
                // A new order gets ResultStatusID 2 and the provider found above. Its order date
                // is OrderStartDate when the OBR had an extract date, and visitDate otherwise.
                objObservationOrder.OrderDateTime = tmpVisitDate != "" ? OrderStartDate : visitDate;
                return objObservationOrderUid;
            }
            else
                return objObservationOrder.ObservationOrderUid;

        }

        //find provider by externalId & Name
        private Guid findProvider(ObjectContext objectContext, XmlNode obrNode)
        {
            // Resolves the ordering provider from an OBR or PV1 node, choosing the mapping by the
            // node's name. An ExternalID match among active providers is tried first. When the ID
            // is empty or matches none, both names must be non-blank and must match exactly one
            // active provider. Every failure replaces errorMessage and returns Guid.Empty.
            string OrderProviderExternalID = null;
            string orderProviderLastName = null;
            string orderProviderFirstName = null;

            if (obrNode.Name == "OBR")
            {
                OrderProviderExternalID = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.ExternalID']", xMapping), obrNode);
                orderProviderLastName = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.LastName']", xMapping), obrNode);
                orderProviderFirstName = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.FirstName']", xMapping), obrNode);
            }
            else if (obrNode.Name == "PV1")
            {
                OrderProviderExternalID = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.ExternalID']", xMapping), obrNode);
                orderProviderLastName = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.LastName']", xMapping), obrNode);
                orderProviderFirstName = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.FirstName']", xMapping), obrNode);
            }

            if (OrderProviderExternalID == "")
            {
                // The blank check trims the names, but the query uses them as read, so surrounding
                // spaces take part in the match.
                if (orderProviderLastName.Trim() != "" && orderProviderFirstName.Trim() != "")
                {
                    Neo.Core.IEntityObjectList<ViewProvider> lstProvider =
                        objectContext.Find<ViewProvider>("LastName = {0} And FirstName = {1} And Inactive = 0", orderProviderLastName,
                                               orderProviderFirstName);
                    if (lstProvider.Count == 1)
                    {
                        return lstProvider[0].PersonUid;
                    }
                    else if (lstProvider.Count > 1)
                    {
                        errorMessage = " Could not create the order because of Duplication of Provider data Last Name = " + orderProviderLastName + " and FirstName = " + orderProviderFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                        return Guid.Empty;
                    }
                    else
                    {
                        errorMessage = " Could not create the order because of Provider not found - Last Name = " + orderProviderLastName + " and FirstName = " + orderProviderFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                        return Guid.Empty;
                    }
                }
                else
                {
                    errorMessage = " Could not create the order because of Provider not found - Last Name = " + orderProviderLastName + " and FirstName = " + orderProviderFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                    return Guid.Empty;
                }
            }


            Neo.Core.IEntityObjectList<ViewProvider> objViewProvider = objectContext.Find<ViewProvider>("ExternalID = {0} And Inactive = 0", OrderProviderExternalID);
            // Several providers sharing one ExternalID is an error with no name fallback; zero
            // matches fall back to the name lookup.
            if (objViewProvider.Count == 1)
            {
                return objViewProvider[0].PersonUid;
            }
            else if (objViewProvider.Count > 1)
            {
                errorMessage = " Could not create the order because of Duplication of Provider data Provider ID = " + OrderProviderExternalID + " Last Name = " + orderProviderLastName + " and FirstName = " + orderProviderFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                return Guid.Empty;
            }
            else
            {
                if (orderProviderLastName.Trim() != "" && orderProviderFirstName.Trim() != "")
                {
                    Neo.Core.IEntityObjectList<ViewProvider> lstProvider =
                        objectContext.Find<ViewProvider>("LastName = {0} And FirstName = {1} And Inactive = 0", orderProviderLastName,
                                               orderProviderFirstName);
                    if (lstProvider.Count == 1)
                    {
                        return lstProvider[0].PersonUid;
                    }
                    else if (lstProvider.Count > 1)
                    {
                        errorMessage = " Could not create the order because of Duplication of Provider data Last Name = " + orderProviderLastName + " and FirstName = " + orderProviderFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                        return Guid.Empty;
                    }
                    else
                    {
                        errorMessage = " Could not create the order because of Provider not found - Last Name = " + orderProviderLastName + " and FirstName = " + orderProviderFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                        return Guid.Empty;
                    }
                }
                else
                {
                    errorMessage = " Could not create the order because of Provider not found - Last Name = " + orderProviderLastName + " and FirstName = " + orderProviderFirstName + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";
                    return Guid.Empty;
                }
            }
        }

        /// <summary>
        /// Returns the ResultType attribute of the mapping's root ORU element, or an empty string
        /// when the root has another name; GetAttribute also gives an empty string for a missing
        /// attribute.
        /// </summary>
        public string getResultType()
        {
            XmlElement xmlCContainerElementLine = (XmlElement)this.xMapping.SelectSingleNode("ORU");
            if (xmlCContainerElementLine != null)
            {
                return xmlCContainerElementLine.GetAttribute("ResultType");
            }

            return "";
        }

        /// <summary>
        /// Creates or refreshes the message for the ordering provider, and only when a user exists
        /// whose PersonUid is the order's provider. It builds a header from the lab name, test
        /// description and order date, then finds or creates the Message, its MessageUser and its
        /// MessageAA. Reuse is keyed on patient, type, header and visit, so a repeated result for
        /// the same lab, test and order date updates the same message.
        /// </summary>
        private void insertAttachement(ObjectContext objectContext,
                                                  ObservationOrder objObservationOrder,
                                                  Guid objRelAttachmentGroupUid)
        {
            string strMessageHeader = null;

            UserPRM user = objectContext.FindFirst<UserPRM>("PersonUid = {0}", objObservationOrder.OrderProviderUid);
            if (user == null)
            {
                return;
            }

            // The lab name comes from the order's Laboratory when that is set, and otherwise from
            // the current labUid.
            if (objObservationOrder.Laboratory == null)
            {
                var objlaboratatoryNode = objectContext.FindUnique<ListLaboratory>("LaboratoryUid = {0}", labUid);
                strMessageHeader = "Result received from " + objlaboratatoryNode.Name + " for the test " + strCPTDesc + " Ordered on " + objObservationOrder.OrderDateTime.ToLongDateString();
            }
            else
            {
                strMessageHeader = "Result received from " + objObservationOrder.Laboratory.Name + " for the test " + strCPTDesc + " Ordered on " + objObservationOrder.OrderDateTime.ToLongDateString();
            }
            //For Message
            Guid objMessageUid = Guid.Empty;

            Message message = objectContext.FindFirst<Message>("PersonUid = {0} And MessageTypeUid = {1} And Header = {2} and VisitUid={3}",
                objObservationOrder.PatientUid, MessageAA.MessageType, strMessageHeader, objObservationOrder.VisitUid);

            if (message == null)
            {
                objMessageUid = Guid.NewGuid();
                message = objectContext.CreateObject<Message>();
                message.MessageUid = objMessageUid;
                message.PersonUid = objObservationOrder.PatientUid;
                message.MessageTypeUid = MessageAA.MessageType;
                message.Header = strMessageHeader;
                // A new message takes the Routine urgency and uses the result time as its creation
                // time.
                message.MessageUrgencyUid = objectContext.FindFirst<ListMessageUrgency>("Name = 'Routine'").MessageUrgencyUid;
                message.VisitUid = objObservationOrder.VisitUid;
                message.CreatedDateTime = objObservationOrder.ResultDateTime;
            }
            else
            {
                objMessageUid = message.MessageUid;
            }

            //For Message User

            MessageUser messageUser = objectContext.FindFirst<MessageUser>("UserUid = {0} And MessageUid = {1}", objObservationOrder.OrderProviderUid, objMessageUid);

            // The MessageUser row is keyed on OrderProviderUid and the message, so the provider
            // gets one row per message however often the result arrives.
            if (messageUser == null)
            {
                messageUser = objectContext.CreateObject<MessageUser>();
                messageUser.MessageUserUid = Guid.NewGuid();
                messageUser.UserUid = objObservationOrder.OrderProviderUid;
                messageUser.MessageUid = objMessageUid;
                messageUser.LastModifiedDate = DateTime.UtcNow;
            }


            //For MessageAA
            MessageAA messageAA = objectContext.FindFirst<MessageAA>("MessageUid = {0}", objMessageUid);
            // An existing MessageAA row is pointed at the new attachment link, with Approved and
            // Rejected both cleared, exactly as a newly created row is set.
            if (messageAA != null)
            {
                messageAA.RelAttachmentGroupUid = objRelAttachmentGroupUid;
                messageAA.Approved = false;
                messageAA.Rejected = false;
                messageAA.LastModifiedDate = System.DateTime.UtcNow;
            }
            else
            {
                messageAA = objectContext.CreateObject<MessageAA>();
                messageAA.MessageUid = objMessageUid;
                messageAA.RelAttachmentGroupUid = objRelAttachmentGroupUid;
                messageAA.Approved = false;
                messageAA.Rejected = false;
                messageAA.LastModifiedDate = System.DateTime.UtcNow;
            }

        }

        /// <summary>
        /// Links an order to an HL7 result message for the ordering provider, and does nothing when
        /// the provider has no user. It first looks for an existing link whose message header is
        /// "Result received from &lt;lab&gt;. ". Only when none exists does it find or create the
        /// Message, matched on patient, type and header but not visit. It then adds the link, a
        /// MessageUser and, when missing, a MessageHL7 with review notes.
        /// </summary>
        private void insertMessage(ObjectContext objectContext,
                                       ObservationOrder objObservationOrder)
        {
            //For Message

            UserPRM user = objectContext.FindFirst<UserPRM>("PersonUid = {0}", objObservationOrder.OrderProviderUid);
            if (user == null)
            {
                return;
            }

            Neo.Core.IEntityObjectList<RelMessageHL7ObservationOrder> lstRelMessageHL7ObservationOrder = objectContext.Find<RelMessageHL7ObservationOrder>("ObservationOrderUid = {0}", objObservationOrder.ObservationOrderUid);

            RelMessageHL7ObservationOrder objRelMessageHL7ObservationOrder = null;

            string strMessageHeader = "Result received from " + objObservationOrder.Laboratory.Name + ". ";

            foreach (RelMessageHL7ObservationOrder objRelMsg in lstRelMessageHL7ObservationOrder)
            {
                if (objRelMsg.Message.Message.Header == strMessageHeader)
                {
                    objRelMessageHL7ObservationOrder = objRelMsg;
                    break;
                }
            }

            if (objRelMessageHL7ObservationOrder == null)
            {
                //For Message
                Guid objMessageUid = Guid.Empty;

                Message message = objectContext.FindFirst<Message>("PersonUid = {0} And MessageTypeUid = {1} And Header = {2}",
                    objObservationOrder.PatientUid, MessageHL7.MessageType, strMessageHeader);

                if (message == null)
                {
                    objMessageUid = Guid.NewGuid();
                    message = objectContext.CreateObject<Message>();
                    message.MessageUid = objMessageUid;
                    message.PersonUid = objObservationOrder.PatientUid;
                    message.MessageTypeUid = MessageHL7.MessageType;
                    message.Header = strMessageHeader;
                    message.MessageUrgencyUid = objectContext.FindFirst<ListMessageUrgency>("Name = 'Routine'").MessageUrgencyUid;
                    message.CreatedDateTime = objObservationOrder.ResultDateTime;
                }
                else
                {
                    objMessageUid = message.MessageUid;
                }

                //For Relation
                objRelMessageHL7ObservationOrder = objectContext.CreateObject<RelMessageHL7ObservationOrder>();
                objRelMessageHL7ObservationOrder.RelMessageHL7ObservationOrderUid = Guid.NewGuid();
                objRelMessageHL7ObservationOrder.MessageUid = objMessageUid;
                objRelMessageHL7ObservationOrder.ObservationOrderUid = objObservationOrder.ObservationOrderUid;
                objRelMessageHL7ObservationOrder.LastModifiedDate = System.DateTime.UtcNow;

                //For Message User

                MessageUser messageUser = objectContext.FindFirst<MessageUser>("UserUid = {0} And MessageUid = {1}", objObservationOrder.OrderProviderUid, objMessageUid);

                if (messageUser == null)
                {
                    messageUser = objectContext.CreateObject<MessageUser>();
                    messageUser.MessageUserUid = Guid.NewGuid();
                    messageUser.UserUid = objObservationOrder.OrderProviderUid;
                    messageUser.MessageUid = objMessageUid;
                    messageUser.LastModifiedDate = System.DateTime.UtcNow;
                }

                //For MessageHL7
                MessageHL7 messageHL7 = objectContext.FindFirst<MessageHL7>("MessageUid = {0}", objMessageUid);
                if (messageHL7 == null)
                {
                    messageHL7 = objectContext.CreateObject<MessageHL7>();
                    messageHL7.MessageUid = objMessageUid;
                    messageHL7.ObservationOrderUid = objObservationOrder.ObservationOrderUid;

                    // The header variable is reused for the review text; for example, code ABC
                    // gives "Review Result Data Test: ABC. ", which is wrapped in a minimal RTF
                    // document.
                    strMessageHeader = "Review Result Data Test: " + strCPTCode + ". ";

                    messageHL7.ReviewNotes = @"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl{\f0\fnil\fcharset0 Microsoft Sans Serif;}}  \viewkind4\uc1\pard\lang1033\f0\fs17 " + strMessageHeader + @"\par  }  ";
                    messageHL7.LastModifiedDate = System.DateTime.UtcNow;
                }
            }

        }

        /// <summary>
        /// Sets the stored message status, clears the list of earlier error rows, adds one error
        /// row carrying errorMessage when the status is Error, and saves. SaveChanges commits
        /// everything pending in the context, not only these rows. errorMessage is then reset, so
        /// the next message starts with empty text.
        /// </summary>
        private void changeStatus(ObjectContext objectContext, Guid hl7MessageUid,HL7MessageStatus status)
        {
            HL7Message hL7MessageUid = objectContext.FindUnique<HL7Message>("HL7MessageUid = {0}", hl7MessageUid);
            hL7MessageUid.Status = status;

            IEntityObjectList<HL7MessageError> lsthl7MessageUid = objectContext.Find<HL7MessageError>("HL7MessageUid = {0}", hl7MessageUid);
            if (lsthl7MessageUid != null)
                lsthl7MessageUid.Clear(true);
            if (status == HL7MessageStatus.Error)
            {

                var hl7MessageError = objectContext.CreateObject<HL7MessageError>();
                hl7MessageError.HL7MessageErrorUid = Guid.NewGuid();
                hl7MessageError.HL7MessageUid = hl7MessageUid;
                hl7MessageError.Error = "Error while processing MessageType :'ORU' => " + this.errorMessage;
                hl7MessageError.ErrorCode = 121;
                hl7MessageError.ErrorStatus = (short)HL7MessageStatus.Error;
                hl7MessageError.LastModifiedDate = DateTime.Now;
            }
            objectContext.SaveChanges();
            errorMessage = "";
        }

        // Converts an HL7 date/time string to a DateTime.
        private DateTime convertToDateTime(string dateToConvert)
        {
            // Everything from the first '+' onward is dropped, and the first 8 characters are
            // taken as YYYYMMDD. Longer inputs need at least 12 characters for hours and minutes,
            // and anything after position 12 is appended as seconds. So YYYYMMDDHHMMSS becomes
            // "YYYY-MM-DD HH:MM:SS", and YYYYMMDD becomes "YYYY-MM-DD". Inputs shorter than 8
            // characters, or 9 to 11 characters long, make Substring throw.
            int startChar = dateToConvert.IndexOf("+");
            if (startChar > -1)
            {
                dateToConvert = dateToConvert.Substring(0, startChar);
            }
            string sDate = dateToConvert.Substring(0, 8).ToString();
            string sTime = "";
            if (dateToConvert.Length > 8)
            {
                sTime = dateToConvert.Substring(8, 2) + ":" + dateToConvert.Substring(10, 2);
                if (dateToConvert.Length > 12)
                {
                    sTime = sTime + ":" + dateToConvert.Substring(12);
                }
                // After the first Insert the string is one character longer, so index 7 falls just
                // after the month, giving YYYY-MM-DD.
                sDate = sDate.Insert(4, "-").Insert(7, "-");
                dateToConvert = sDate + " " + sTime;
            }
            else
            {
                dateToConvert = dateToConvert.Insert(4, "-").Insert(7, "-");
            }
            return Convert.ToDateTime(dateToConvert);
        }
    }
}
