/*
 * Takes one HL7 ORU message that has already been converted to XML and records its contents
 * against a patient. The patient is resolved from the PID segment. Each OBR is then either tied to
 * a visit built from a nearby appointment or handled without a visit, and its OBX segments add
 * problem diagnoses, surgical history, food allergies, family history, review-of-systems entries
 * and question/answer history. ConsumeMessage drives the path ConsumeMessage → processPID →
 * processOBR per OBR → processOBX. Failures do not throw; they set the shared errorFlag and append
 * to errorMessage. changeStatus then sets the message's final status, saves the context and resets
 * both fields.
 */
using cyviRix.Framework.Context;
using cyviRix.Prm.BusinessObject;
using cyviRix.Prm.BusinessObject.NonEntityObjects.Clinical;
using cyviRix.Prm.BusinessObject.NonEntityObjects.PatientHistory;
using Neo.Core;
using Neo.Core.Qualifiers;
using System;
using System.Data.SqlTypes;
using System.Linq;
using System.Runtime.Remoting;
using System.Xml;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// One instance carries per-message state in its fields (mapping, message XML, error state,
    /// visit option), so ConsumeMessage must finish with changeStatus before the same instance is
    /// reused.
    /// </summary>
    class PatientLink : ORUBase, IInterfaceProcessor
    {

        /// <summary>
        /// Set by any failed lookup in processOBR or processOBX. ConsumeMessage reads it after each
        /// OBR and at the end, and only changeStatus sets it back to false.
        /// </summary>
        protected bool errorFlag;
        /// <summary>
        /// Cleared by reference through ProcessorMessageBase.ClearMembers at the start of each
        /// ConsumeMessage call.
        /// </summary>
        private string strReportNTE;
        /// <summary>
        /// Collects error texts across processPID, every OBR and every OBX, and becomes the text of
        /// the HL7MessageError row on failure. It starts as null, but the first append after
        /// processPID yields a non-null string, because C# concatenation treats null as empty.
        /// </summary>
        protected string errorMessage;
        /// <summary>
        /// Filled as an out value by processPID.
        /// </summary>
        protected string patientExternalID;
        /// <summary>
        /// Field-mapping definition for the message type. processOBR and processOBX query it with
        /// XPath under //ORU/HL7Segment to learn where each named field sits in the message.
        /// </summary>
        protected XmlDocument xMapping = new XmlDocument();
        /// <summary>
        /// Holds the parsed message. Each LoadXml call replaces the previous message's content.
        /// </summary>
        protected XmlDocument xMessage = new XmlDocument();
        /// <summary>
        /// Read from the mapping at the start of every processOBR. When true, no visit is used:
        /// history rows get Guid.Empty as visit uid and ObservationRecordTime as their date, and
        /// review-of-systems OBX entries are rejected.
        /// </summary>
        protected bool NoAptVisitRequired = false;
        /// <summary>
        /// Assigned only on the visit-free path of processOBR, then used as the record date by
        /// processOBX.
        /// </summary>
        protected DateTime ObservationRecordTime;

        /// <summary>
        /// Always true, whatever the message.
        /// </summary>
        public bool HandleErrors
        {
            get { return true; }
        }

        /// <summary>
        /// Entry point for one queued message; it always ends by calling changeStatus. Each outcome
        /// maps to one status: a blank XML message gives Failed, and an unresolved patient
        /// (Guid.Empty from processPID) gives Failed. Otherwise every OBR is processed and the
        /// final status is Complete, IncompleteMessage or Failed.
        /// </summary>
        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {
            // Keeps the context in the inherited _objContext field for the base class helpers.
            _objContext = objectContext;
            ProcessorMessageBase.ClearMembers(ref strReportNTE);
            // A fresh document for every message, so a mapping from a previous call cannot leak
            // into this one.
            xMapping = new XmlDocument();

            // Only the empty string counts as blank here; any other text is passed straight to
            // LoadXml.
            if (message.XmlMessage != "")
            {
                // Carriage returns, line feeds, tabs and every backslash are stripped from the
                // mapping text before parsing, so no mapping value can keep a backslash.
                xMapping.LoadXml(messageXmlDefintion.FieldMappingTable.Replace("\r", "").Replace("\n","").Replace("\t","").Replace("\\",""));
                xMessage.LoadXml(message.XmlMessage);

                System.Guid personuid;
                // SelectSingleNode returns the first PID in document order, and only that segment
                // identifies the patient.
                XmlNode nodePID = xMessage.SelectSingleNode("//PID");
                XmlNode obrmessageNode = xMessage.SelectSingleNode("//OBR");
                string strLogResult;
                // Returns the patient's person uid, or Guid.Empty when the patient could not be
                // resolved. Its log text is appended to errorMessage either way.
                personuid = processPID(xMapping, objectContext, nodePID, message, out strLogResult, out patientExternalID);
                errorMessage += strLogResult;
                if (personuid != Guid.Empty)
                {
                    //iterate through the OBR content.
                    XmlNodeList objOBRNodes = xMessage.SelectNodes(".//OBR");

                    // OBR segments are handled in document order, and each one searches for its
                    // own appointment and visit independently.
                    foreach (XmlNode obrNode in objOBRNodes)
                    {
                        processOBR(objectContext, personuid, obrNode, xMessage, message.HL7Message);

                        // errorFlag is not reset between OBRs. Once any OBR fails, the context is
                        // cleared after that OBR and after every later one, until changeStatus
                        // runs.
                        if (errorFlag)
                            objectContext.Clear();
                    }

                    if (!errorFlag)
                        changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Complete);
                    else
                    {
                        // Decides between IncompleteMessage and Failed. If removing every
                        // occurrence of "Could not find Tracking Number" leaves an empty string,
                        // the status is IncompleteMessage; any other text, even leftover spaces,
                        // gives Failed. For example, " No OBX segments found " stays non-empty and
                        // gives Failed.
                        if (errorMessage.Replace("Could not find Tracking Number", "") == "")
                            changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.IncompleteMessage);
                        else
                            changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Failed);
                    }
                }
                else
                    changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Failed);

            }
            else
            {
                // The blank case skips parsing entirely, and changeStatus records this text as the
                // failure reason.
                errorMessage += "XML Message is Blank. ";
                changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Failed);
            }
        }

        /// <summary>
        /// Resolves the visit context for one OBR, then hands its OBX segments to processOBX. With
        /// NoAptVisitRequired false, it needs an appointment in a date window and reuses or builds
        /// a Visit for it; without that, it reads only the observation time. Any lookup failure
        /// sets errorFlag, appends a reason and returns before processOBX, so that OBR's OBX
        /// segments are not recorded.
        /// </summary>
        protected virtual void processOBR(ObjectContext objectContext, Guid personUid, XmlNode obrNode, XmlDocument xMessage, HL7Message message)
        {

            // Root ORU element of the mapping, whose attributes ProviderID, ServiceSiteID,
            // NoteTypeUid and SecondaryNoteType steer visit creation. XmlElement.GetAttribute
            // returns an empty string for a missing attribute, which is why those values are
            // compared with "".
            XmlElement lhrElem = (XmlElement)xMapping.SelectSingleNode("ORU");
            // Read again for each OBR, so the option set here also controls how processOBX dates
            // and links records.
            NoAptVisitRequired = this.GetMessageOption(xMapping, "NoAptVisitRequired");

            Visit visit = null;

            if (!NoAptVisitRequired)
            {
                // Find the HL7SecondAttributeValue for AppointmentDate
                string strAppointmentDate = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'AppointmentDate']", xMapping), obrNode);

                // Without an appointment date there is no window to search, so the OBR is
                // abandoned.
                if (string.IsNullOrEmpty(strAppointmentDate))
                {
                    errorFlag = true;
                    errorMessage += " No AppointmentDate found in OBR ";
                    return;
                }

                // An input shorter than 8 characters becomes DateTime.MinValue.
                DateTime appointmentDateTime = convertToDateTime(strAppointmentDate);

                // Both bounds are inclusive in the query below. For an appointment date D given at
                // midnight, appointments starting on D-2, D-1 or D match, as does one starting
                // exactly at midnight of D+1.
                DateTime AppointmentStarttime = appointmentDateTime.Subtract(new TimeSpan(2, 0, 0, 0)); /*dates from 2 days prior */
                DateTime AppointmentEndtime = appointmentDateTime.AddDays(1);/*dates till next day(provided DT is in format of DATE_ONLY)*/

                //retrive appointment from DB with supplied criteria.
                Appointment objApt = null;

                // Candidate appointments for this patient whose start lies within the window; the
                // status filter is applied afterwards in memory.
                IEntityObjectList<Appointment> appointments = new AppointmentFactory(objectContext).Find("PatientUid = {0} AND StartDateTime >= {1} AND StartDateTime <= {2} ",
                    personUid, AppointmentStarttime, AppointmentEndtime);

                // Load parameter AvoidAppointmentStatus-PatientLink in ListProductParameter to products
                IEntityObjectList<ListProductParameter> productParameters = new ListProductParameterFactory(objectContext).Find("ParameterName", "AvoidAppointmentStatus-PatientLink");

                //identify if any appointments are found.

                foreach (Appointment apt in appointments)
                {
                    // An appointment whose status uid appears as a GuidValue in the
                    // AvoidAppointmentStatus-PatientLink parameters is skipped.
                    ListProductParameter productParameter = productParameters.FindFirst("GuidValue", apt.AppointmentStatusUid);
                    if (productParameter == null)
                    {
                        // Keeps the earliest-starting appointment among those not skipped. For
                        // example, with appointments at 09:00 on D-1 and 14:00 on D, the D-1 one
                        // wins.
                        if (objApt == null)
                        {
                            objApt = apt;
                        }
                        else if (apt.StartDateTime < objApt.StartDateTime)
                        {
                            objApt = apt;
                        }
                    }
                }

                // No Appointment was found for matching StartDAteTime
                if (objApt == null)
                {
                    // Loaded only to put the patient's name into the error text.
                    Person per = objectContext.FindFirst<Person>("PersonUid", personUid);
                    errorFlag = true;
                    errorMessage += " Appointment NOT found for Patient Lastname = " + per.LastName + " Firstname = " + per.FirstName + " Between " + AppointmentStarttime.ToString() + " and " + AppointmentEndtime.ToString();
                    return;
                }

                // An appointment that already has a visit reuses it unchanged, and the whole
                // creation block below is skipped.
                visit = objectContext.FindFirst<Visit>("AppointmentUid", objApt.AppointmentUid);
                if (visit == null)
                {
                    // The new visit is created in the context first and filled field by field. An
                    // early return below leaves it partly filled, which is why ConsumeMessage
                    // clears the context when errorFlag is set.
                    visit = objectContext.CreateObject<Visit>();

                    // An empty ProviderID attribute means the provider comes from the appointment;
                    // otherwise the attribute value is matched as an NPI or an external id.
                    string strProviderID = lhrElem.GetAttribute("ProviderID");

                    Provider prov = null;

                    if (strProviderID == "")
                    {
                        // Tries the appointment's provider first, then its referring provider, and
                        // sets visit.ProviderUid to whichever uid produced a Provider.
                        prov = objectContext.FindFirst<Provider>("PersonUid", objApt.ProviderUid);

                        if (prov == null)
                        {
                            prov = objectContext.FindFirst<Provider>("PersonUid", objApt.ReferredbyProviderUid);
                            visit.ProviderUid = objApt.ReferredbyProviderUid;
                        }
                        else
                            visit.ProviderUid = objApt.ProviderUid;
                        // Neither uid on the appointment resolved to a Provider row.
                        if (prov == null)
                        {
                            errorFlag = true;
                            errorMessage += " ProviderUid and ReferredbyProviderUid column in Appointment table is Null, for Appointment found with StartDateTime: " + objApt.StartDateTime.ToString();
                            return;

                        }
                    }
                    else
                    {
                        // Resolves the ProviderID attribute as an NPI, via the claim format value
                        // type named 'Provider NPI'.
                        ListClaimFormatValueType clmFormat = objectContext.FindFirst<ListClaimFormatValueType>("Name = 'Provider NPI'");
                        // When an NPI claim value matches, its ProviderUid must be an active
                        // provider. When none matches, the attribute is tried as an active
                        // provider's ExternalID instead.
                        ClaimFormatValue clmVal = objectContext.FindFirst<ClaimFormatValue>("Value = {0} AND ClaimFormatValueType = {1}", strProviderID, clmFormat.ClaimFormatValueTypeUid);

                        if (clmVal != null)
                        {
                            prov = objectContext.FindFirst<Provider>("PersonUid = {0} And Inactive = 0", clmVal.ProviderUid);
                            if (null != prov) visit.ProviderUid = prov.PersonUid;
                        }
                        else
                        {
                            prov = objectContext.FindFirst<Provider>("ExternalID = {0} And Inactive = 0", strProviderID);
                            if (null != prov) visit.ProviderUid = prov.PersonUid;
                        }

                        // Either path failing leaves prov null, and the OBR is abandoned.
                        if (prov == null)
                        {
                            errorFlag = true;
                            errorMessage += " providerID in field mapping does not match to a provider ";
                            return;
                        }
                    }

                    // An empty ServiceSiteID attribute means the visit takes the appointment's
                    // service site; otherwise the attribute names the site.
                    string strServiceSiteUid = lhrElem.GetAttribute("ServiceSiteID");

                    ListServiceSite serviceSite = null;

                    // Both inner branches assign the appointment's ServiceSiteUid, so the outcome
                    // is the same whether or not it is null.
                    if (strServiceSiteUid == "")
                    {
                        serviceSite = objectContext.FindFirst<ListServiceSite>("Inactive = 0");
                        if (objApt.ServiceSiteUid != null)
                        {
                            visit.ServiceSiteUid = objApt.ServiceSiteUid;
                        }
                        else
                        {
                            visit.ServiceSiteUid = objApt.ServiceSiteUid;
                        }
                    }
                    else
                    {
                        // The attribute value is passed as the single parameter used for both the
                        // Name and the ExternalID comparison.
                        serviceSite = objectContext.FindFirst<ListServiceSite>("Name = {0} OR ExternalID = {0} AND Inactive = 0", strServiceSiteUid);
                        if (serviceSite == null)
                        {
                            errorFlag = true;
                            errorMessage = errorMessage + " No active service sites were found ";
                            return;
                        }
                        visit.ServiceSiteUid = serviceSite.ServiceSiteUid;
                    }

                    // These two attributes pick the clinical note type in the chain below.
                    string strClinicalNoteTypeUid = lhrElem.GetAttribute("NoteTypeUid");
                    string strClinicalNoteSecondaryType = lhrElem.GetAttribute("SecondaryNoteType");

                    visit.RenderingProviderUid = prov.PersonUid;
                    visit.PatientUid = personUid;
                    visit.SuperbillRequired = true;

                    visit.VisitDate = objApt.StartDateTime;
                    visit.IsCompleted = false;
                    visit.AccountUid = objApt.AccountUid;
                    visit.PatientCaseUid = objApt.PatientCaseUid;
                    visit.CosignStatusID = 0;

                    // Gives the new visit its own VisitComplexity object, keyed by the visit's
                    // uid.
                    visit.VisitComplexityVisit = new VisitComplexityFactory(objectContext).CreateObject(visit.VisitUid);
                    
                    visit.FinancialCenterUid = objApt.FinancialCenterUid;

                    // Chooses the note type. With no NoteTypeUid, the fixed FNC type is used. With
                    // a SecondaryNoteType that appears in the appointment type's name, the note
                    // type whose name contains that text is used. Otherwise the type with uid
                    // NoteTypeUid is used. For example, SecondaryNoteType "Physical" with
                    // appointment type "Annual Physical" picks a note type named like
                    // "%Physical%".
                    if(strClinicalNoteTypeUid == "")
                    {
                        visit.ClinicalNoteTypeUid = SystemGuid.ClinicalNoteType_FNC;
                    }
                    else if(strClinicalNoteSecondaryType !="")
                    {
                        if(objApt.AppointmentType == null)
                        {
                            errorFlag = true;
                            errorMessage += " Appointment has no Appointment Type associated ";
                            return;
                        }
                        // string.Contains is ordinal and case-sensitive, so "physical" would not
                        // match "Annual Physical" here, even though the SQL LIKE lookup that
                        // follows may match more loosely.
                        if (objApt.AppointmentType.Name.ToString().Contains(strClinicalNoteSecondaryType))
                        {
                            ListClinicalNoteType clinicalNoteType = objectContext.FindFirst<ListClinicalNoteType>("Name like {0}", "%" + strClinicalNoteSecondaryType + "%");
                            if (clinicalNoteType != null)
                            {
                                visit.ClinicalNoteTypeUid = clinicalNoteType.ClinicalNoteTypeUid;
                            }
                            else
                            {
                                errorFlag = true;
                                errorMessage = errorMessage + " No Clinical Note Type Found with Name like " + strClinicalNoteSecondaryType;
                                return;
                            }
                        }
                        else
                        {
                                // The secondary type is configured but absent from the appointment
                                // type's name, so the code falls back to the configured
                                // NoteTypeUid.
                                ListClinicalNoteType clinicalNoteType = objectContext.FindFirst<ListClinicalNoteType>("ClinicalNoteTypeUid = {0}", strClinicalNoteTypeUid);
                            if (clinicalNoteType != null)
                            {
                                visit.ClinicalNoteTypeUid = clinicalNoteType.ClinicalNoteTypeUid;
                            }
                            else
                            {
                                errorFlag = true;
                                errorMessage += " No Clinical Note Type Found ";
                                return;
                            }
                        }
                    }
                    else
                    {
                        ListClinicalNoteType clinicalNoteType = objectContext.FindFirst<ListClinicalNoteType>("ClinicalNoteTypeUid = {0}", strClinicalNoteTypeUid);
                        if (clinicalNoteType != null)
                        {
                            visit.ClinicalNoteTypeUid = clinicalNoteType.ClinicalNoteTypeUid;
                        }
                        else
                        {
                            errorFlag = true;
                            errorMessage += " No Clinical Note Type Found ";
                            return;
                        }
                    }
                    // Links the new visit to the chosen appointment, so the next OBR for the same
                    // appointment finds it through the AppointmentUid lookup above.
                    visit.ProviderCareTypeUid = SystemGuid.ProviderCareTypePrimaryCare;
                    visit.AppointmentUid = objApt.AppointmentUid;
                }
                // Runs for both a reused and a newly built visit.
                processOBX(objectContext, visit, personUid, obrNode, xMessage, message);
            }
            else
            {
                // Visit-free path: only the observation time is read. An empty or too-short value
                // becomes DateTime.MinValue and is used as the record date.
                string strRecordTime = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationRecordTime']", xMapping), obrNode);
                ObservationRecordTime = convertToDateTime(strRecordTime);
                processOBX(objectContext, null, personUid, obrNode, xMessage, message);
            }
        }

        /// <summary>
        /// Walks the OBX segments under one OBR and routes each by substring tests on its
        /// Identifier field, in this order: "PMH", "Surgery", "alrg", "FH", "ROS", then anything
        /// else as a generic question. The first match wins, and every test is case-sensitive.
        /// Lookup misses usually set errorFlag and continue to the next OBX or answer. An empty
        /// identifier instead returns, dropping the rest of this OBR's segments.
        /// </summary>
        protected virtual void processOBX(ObjectContext objectContext, Visit visit, Guid personUid, XmlNode obrNode, XmlDocument xMessage, HL7Message message)
        {
            // The path is relative to obrNode, so only the OBX entries under this OBR are
            // processed in this pass.
            XmlNodeList objOBXNodes = obrNode.SelectNodes(".//OBX");

            // An OBR with no OBX children counts as an error.
            if (objOBXNodes.Count > 0)
            {
                foreach (XmlNode obxNode in objOBXNodes)
                {
                    // Field positions come from the OBX mapping: Identifier, Answer, Notes and
                    // Question each have their own HL7FieldMapping entry.
                    string strIdentifier = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'Identifier']", xMapping), obxNode);

                    if (string.IsNullOrEmpty(strIdentifier))
                    {
                        errorFlag = true;
                        errorMessage += " No Identifier found in OBX ";
                        return;
                    }

                    // Past medical history: the Answer field holds a disease name that must
                    // exactly match a ListDisease name.
                    if (strIdentifier.Contains("PMH"))
                    {
                        string strAnswer = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'Answer']", xMapping), obxNode);
                        // This answer is a sentinel and records nothing.
                        if (strAnswer == "I have no medical problems") continue;
                        ListDisease disease = objectContext.FindFirst<ListDisease>("Name", strAnswer);

                        if (disease == null)
                        {
                            errorFlag = true;
                            errorMessage = errorMessage + " No Disease found with name " + strAnswer + Environment.NewLine;
                            continue;
                        }

                        PatientProblemDiagnosisHistory phd = null;

                        // A patient who already has this disease in problem/diagnosis history gets
                        // nothing new.
                        phd = objectContext.FindFirst<PatientProblemDiagnosisHistory>("PatientUid = {0} AND DiseaseUid = {1}", personUid, disease.DiseaseUid);

                        if (phd != null) continue;

                        // With a visit, the diagnosis is added through the visit. Without one, it
                        // uses the patient uid, Guid.Empty and ObservationRecordTime.
                        if (!NoAptVisitRequired)
                        {
                            ProblemDiagnosisUtility pdU = new ProblemDiagnosisUtility(visit, new CurrentUserDto());
                            pdU.AddProblemDiagnosis(disease.DiseaseUid);
                        }
                        else
                        {
                            ProblemDiagnosisUtility pdU = new ProblemDiagnosisUtility(personUid, Guid.Empty, ObservationRecordTime, objectContext, new CurrentUserDto());
                            pdU.AddProblemDiagnosis(disease.DiseaseUid);
                        }
                    }
                    else if (strIdentifier.Contains("Surgery"))
                    {
                        // Each child of the first OBX.5 node is one surgical term. Its value is
                        // the first child's text when present, otherwise its own text, a pattern
                        // repeated for OBX.5 and OBX.6 below.
                        XmlNodeList objAnswer = obxNode.SelectNodes("OBX.5")[0].ChildNodes;
                        ListProcedureHistoryTerm surgical = null;

                        string strHistoryTermName = "";                 

                        int displayOrder = 0;
                        
                        foreach(XmlNode x in objAnswer)
                        {
                            if (x.FirstChild == null)
                            {
                                strHistoryTermName = x.InnerText;
                            }
                            else
                            {
                                strHistoryTermName = x.FirstChild.InnerText;
                            }
                            // Sentinel answer; skipped without an error.
                            if (strHistoryTermName == "No pertinent surgical history") continue;

                            // The name must match a term in the surgical history group, not just
                            // any procedure history term.
                            surgical = objectContext.FindFirst<ListProcedureHistoryTerm>("Name = {0} and HistoryGroupUid = {1}",
                                strHistoryTermName, SystemGuid.HistoryGroupSurgicalHistory);

                            if (surgical == null)
                            {
                                errorFlag = true;
                                errorMessage = errorMessage + " No surgery found with name " + strHistoryTermName + Environment.NewLine;

                                continue;
                            }

                            // Only active entries count as duplicates (InactiveDate null), so a
                            // term the patient had inactivated can be added again.
                            IEntityObjectList<PatientProcedureHistory> objSurgical = new PatientProcedureHistoryFactory(objectContext).Find("PatientUid = {0} AND ProcedureHistoryTermUid = {1} AND InactiveDate = null", personUid, surgical.ProcedureHistoryTermUid);
                                                       
                            bool exists = false;
                            if(objSurgical.Count > 0)
                            {
                                exists = true;
                            }

                            if (!exists)
                            {
                                if (!NoAptVisitRequired)
                                {
                                    ProcedureHistoryUtility p = new ProcedureHistoryUtility(visit, null);

                                    p.AddPatientProcedureTerm(surgical.ProcedureHistoryTermUid, SystemGuid.HistoryGroupSurgicalHistory);
                                }
                                else
                                {
                                    ProcedureHistoryUtility procedureHistoryUtility = new ProcedureHistoryUtility(personUid,
                                        Guid.Empty, ObservationRecordTime, objectContext, null,
                                        SystemGuid.HistoryGroupSurgicalHistory);


                                    procedureHistoryUtility.AddPatientProcedureTerm(surgical.ProcedureHistoryTermUid, SystemGuid.HistoryGroupSurgicalHistory);

                                }
                                displayOrder = displayOrder + 10;
                            }
                        }
                    }
                    else if (strIdentifier.Contains("alrg"))
                    {
   
                        // Allergy: the Answer field names a food-allergy question, and Notes go
                        // onto the new history record.
                        string strAnswer = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'Answer']", xMapping), obxNode);
                        string strNotes = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'Notes']", xMapping), obxNode);

                        ListQuestion allergyQuestion = objectContext.FindFirst<ListQuestion>("Name = {0} and HistoryGroupUid = {1}", strAnswer, SystemGuid.HistoryGroupFoodAllergy);
                        

                        if (allergyQuestion == null)
                        {
                            errorFlag = true;
                            errorMessage = errorMessage + " No allergy found with name " + strAnswer + Environment.NewLine;
                            continue;
                        }

                        // Finds every detail for this question across all patients, then checks
                        // one by one whether its PatientHistory belongs to this patient, which
                        // costs one query per detail.
                        IEntityObjectList<PatientHistoryDetail> objAllergyHistorydetail = new PatientHistoryDetailFactory(objectContext).Find("QuestionUid = {0}", allergyQuestion.QuestionUid);
                        PatientHistoryDetail historyDetail;

                        bool exists = false;
                        PatientHistory ph;
                        foreach (PatientHistoryDetail phd in objAllergyHistorydetail)
                        {
                            ph = objectContext.FindFirst<PatientHistory>("PatientHistoryUid = {0} AND PatientUid = {1}", phd.PatientHistoryUid, personUid);

                            if (ph != null)
                            {
                                exists = true;
                                break;
                            }
                        }

                        if (exists) continue;

                        // Each new allergy gets its own detail plus a new parent PatientHistory,
                        // built below.
                        historyDetail = objectContext.CreateObject<PatientHistoryDetail>();

                        historyDetail.QuestionUid = allergyQuestion.QuestionUid;
                        historyDetail.QuestionName = allergyQuestion.Name;
                        historyDetail.QuestionDisplayOrder = allergyQuestion.DisplayOrder;
                        // Dated by the visit date when a visit exists, otherwise by the
                        // observation time.
                        historyDetail.RecordDateTime = !NoAptVisitRequired ? visit.VisitDate : ObservationRecordTime;
                        historyDetail.Denies = false;
                        historyDetail.LastModifiedDate = DateTime.UtcNow;

                        // The parent history copies its group uid, name and display order from the
                        // question's history group.
                        ListHistoryGroup phg = objectContext.FindFirst<ListHistoryGroup>("HistoryGroupUid = {0}", allergyQuestion.HistoryGroupUid);

                        historyDetail.PatientHistory = objectContext.CreateObject<PatientHistory>();
                        historyDetail.PatientHistory.PatientUid = personUid;
                        historyDetail.PatientHistory.HistoryGroupUid = phg.HistoryGroupUid;
                        historyDetail.PatientHistory.HistoryGroupName = phg.Name;
                        historyDetail.PatientHistory.HistoryGroupDisplayOrder = phg.DisplayOrder;

                        historyDetail.PatientHistory.VisitUid = !NoAptVisitRequired ? visit.VisitUid : Guid.Empty;

                        historyDetail.PatientHistory.ActiveDate = !NoAptVisitRequired ? visit.VisitDate : ObservationRecordTime;
                        // Unlike the generic question branch, OriginCreateTime here is the record
                        // date rather than the current UTC time.
                        historyDetail.PatientHistory.OriginCreateTime = !NoAptVisitRequired ? visit.VisitDate : ObservationRecordTime;
                        historyDetail.PatientHistory.ActiveStateUid = SystemGuid.HistoryStateActive;
                        historyDetail.PatientHistory.Notes = strNotes;
                        historyDetail.PatientHistory.LastModifiedDate = DateTime.UtcNow;
                    }
                    else if (strIdentifier.Contains("FH"))
                    {
                        // Family history: Answer names the disease, OBX.6 lists the relatives, and
                        // Notes goes onto each new PatientFamilyHistory.
                        string strNotes = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'Notes']", xMapping), obxNode);
                        string strAnswer = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'Answer']", xMapping), obxNode);


                        // These three answers are sentinels and record nothing.
                        if (strAnswer == "No pertinent family history" || strAnswer == "Adopted" || strAnswer == "Family History Unknown") continue;

                        ListDisease disease = objectContext.FindFirst<ListDisease>("Name", strAnswer);

                        if (disease == null)
                        {
                            errorFlag = true;
                            errorMessage = errorMessage + " No Disease found with name " + strAnswer + Environment.NewLine;
                            continue;
                        }

                        // Each child of OBX.6 is one relationship name. An unknown name flags an
                        // error but the loop continues, so the known relatives are still recorded.
                        XmlNodeList objRelation = obxNode.SelectNodes("OBX.6")[0].ChildNodes;
                        ListHxRelationship hxRelationship = null;
                        string strName="";
                        foreach(XmlNode x in objRelation)
                        {
                            if (x.FirstChild == null)
                            {
                                strName = x.InnerText;
                            }
                            else
                            {
                                strName = x.FirstChild.InnerText;
                            }
                            hxRelationship = objectContext.FindFirst<ListHxRelationship>("Name" ,strName);

                            if (hxRelationship == null)
                            {
                                errorFlag = true;
                                errorMessage = errorMessage + " No Relationship found with name " + strName + Environment.NewLine;
                            }
                            else
                            {
                                // Checks existing rows for this disease to see whether this
                                // patient already has it recorded for the same relationship.
                                IEntityObjectList<PatientFamilyHistoryDisease> objFHX = new PatientFamilyHistoryDiseaseFactory(objectContext).Find("DiseaseUid", disease.DiseaseUid);
                                PatientFamilyHistoryDisease familyHistoryDisease;

                                bool exists = false;
                                PatientFamilyHistory fH;

                                foreach (PatientFamilyHistoryDisease phd in objFHX)
                                {
                                    fH = objectContext.FindFirst<PatientFamilyHistory>("PatientFamilyHistoryUid ={0} AND HxRelationshipUid = {1} AND PatientUid = {2}", phd.PatientFamilyHistoryUid, hxRelationship.HxRelationshipUid, personUid);

                                    if (fH != null)
                                    {
                                        exists = true;
                                        break;
                                    }
                                }

                                if (!exists)
                                {
                                    // Creates the disease row and a new parent
                                    // PatientFamilyHistory. The parent's uid is copied onto the
                                    // disease row explicitly, as well as being set through the
                                    // object reference.
                                    familyHistoryDisease = objectContext.CreateObject<PatientFamilyHistoryDisease>();

                                    familyHistoryDisease.DiseaseUid = disease.DiseaseUid;
                                    familyHistoryDisease.RecordDateTime = !NoAptVisitRequired ? visit.VisitDate : ObservationRecordTime;
                                    familyHistoryDisease.ActiveDate = !NoAptVisitRequired ? visit.VisitDate : ObservationRecordTime;
                                    familyHistoryDisease.LastModifiedDate = DateTime.UtcNow;




                                    familyHistoryDisease.PatientFamilyHistory = objectContext.CreateObject<PatientFamilyHistory>();
                                    familyHistoryDisease.PatientFamilyHistoryUid = familyHistoryDisease.PatientFamilyHistory.PatientFamilyHistoryUid;
                                    familyHistoryDisease.PatientFamilyHistory.HxRelationshipUid = hxRelationship.HxRelationshipUid;
                                    familyHistoryDisease.PatientFamilyHistory.PatientUid = personUid;
                                    familyHistoryDisease.PatientFamilyHistory.VisitUid = !NoAptVisitRequired ? visit.VisitUid : Guid.Empty;
                                    familyHistoryDisease.PatientFamilyHistory.RecordDateTime = !NoAptVisitRequired ? visit.VisitDate : ObservationRecordTime;
                                    familyHistoryDisease.PatientFamilyHistory.ActiveDate = !NoAptVisitRequired ? visit.VisitDate : ObservationRecordTime;
                                    familyHistoryDisease.PatientFamilyHistory.LastModifiedDate = DateTime.UtcNow;
                                    familyHistoryDisease.PatientFamilyHistory.Notes = strNotes;
                                }
                            }
                        }

                    }
                    else if (strIdentifier.Contains("ROS"))
                    {
                        // Review of systems is written as VisitRos rows keyed by visit, so without
                        // a visit it is reported as an error.
                        if(!NoAptVisitRequired)
                        {
                            // For ROS entries the Question field carries the body system name.
                            string strQuestion = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'Question']", xMapping), obxNode);


                            ListSystem system = objectContext.FindFirst<ListSystem>("Name", strQuestion);

                            if (system == null)
                            {
                                errorFlag = true;
                                errorMessage = errorMessage + " No system found with name " + strQuestion + Environment.NewLine;
                                continue;
                            }

                             // Each child of OBX.5 is one symptom answer for that system.
                             XmlNodeList objAnswer = obxNode.SelectNodes("OBX.5")[0].ChildNodes;

                                string strAnswer = "";
                                ListSymptom symptom=null;

                                // Starts at 0 for each ROS OBX and grows by 10 only when a
                                // positive symptom row is created. For example, new answers A then
                                // B get 0 and 10, and deny-all rows take whatever value is
                                // current.
                                int displayOrder = 0;

                                foreach (XmlNode x in objAnswer)
                                {

                                    if(x.FirstChild == null)
                                    {
                                        strAnswer = x.InnerText;
                                    }
                                    else
                                    {
                                        strAnswer = x.FirstChild.InnerText;
                                    }


                                    VisitRos vros;
                                    // A deny-all answer expands into one denied VisitRos per
                                    // symptom listed for this system. The qualifier keeps symptoms
                                    // that are not hidden, not inactive and have no effective deny
                                    // flag, and applies clinic-center and provider overrides
                                    // through SQL functions. The visit provider's clinic center
                                    // uid and provider uid are concatenated into that SQL text.
                                    if (strAnswer == "Denies all" || strAnswer == "NONE")
                                    {
                                        var qualifier = new DynamicQualifier();
                                        qualifier.AppendCondition("BusinessObject.Hide", false);
                                        qualifier.AppendCondition("AnyInactive", false);
                                        qualifier.AppendCondition("BusinessObject.EffectiveDenyFlag", DynamicQualifier.ComparisonType.IsNull, null);
                                        qualifier.AppendCondition("RosSystemUid", system.SystemUid);
                                        qualifier.AppendCondition("dbo.GetRosDenyFlag(ViewFindRosSystemSymptom.DenyFlag, '"
                                            + visit.Provider.ClinicCenterUid.ToString() + "', '"
                                            + visit.ProviderUid.ToString()
                                            + "', ViewFindRosSystemSymptom.SymptomClinicCenterOverride, ViewFindRosSystemSymptom.SymptomProviderOverride)", DynamicQualifier.ComparisonType.IsNull, null);
                                        qualifier.AppendCondition("dbo.GetHideFlag(NULL, '"
                                            + visit.Provider.ClinicCenterUid.ToString() + "', '"
                                            + visit.ProviderUid.ToString()
                                            + "', ViewFindRosSystemSymptom.SystemClinicCenterOverride, ViewFindRosSystemSymptom.SystemProviderOverride)",
                                            false);
                                        qualifier.AppendCondition("dbo.GetHideFlag('ros', '"
                                            + visit.Provider.ClinicCenterUid.ToString() + "', '"
                                            + visit.ProviderUid.ToString()
                                            + "', ViewFindRosSystemSymptom.SymptomClinicCenterOverride, ViewFindRosSystemSymptom.SymptomProviderOverride)",
                                            false);

                                        // Orders the view rows by system display order, system
                                        // name, symptom display order and symptom name. The
                                        // override uids are also passed as extended properties.
                                        var specification = new FetchSpecification<ViewFindRosSystemSymptom>(objectContext);
                                        specification.Qualifier = qualifier.Qualifer;
                                        specification.SortOrderings = new PropertyComparer[]
                                        {
                                            new PropertyComparer("BusinessObject.EffectiveSystemDisplayOrder", SortDirection.Ascending),
                                            new PropertyComparer("BusinessObject.RosSystemName", SortDirection.Ascending),
                                            new PropertyComparer("BusinessObject.EffectiveSymptomDisplayOrder", SortDirection.Ascending),
                                            new PropertyComparer("BusinessObject.RosSymptomName", SortDirection.Ascending)
                                        };
                                        specification.ExtendedProperties.Add("SymptomClinicCenterOverride", visit.Provider.ClinicCenterUid);
                                        specification.ExtendedProperties.Add("SymptomProviderOverride", visit.ProviderUid);
                                        specification.ExtendedProperties.Add("SystemClinicCenterOverride", visit.Provider.ClinicCenterUid);
                                        specification.ExtendedProperties.Add("SystemProviderOverride", visit.ProviderUid);

                                        IEntityObjectList<ViewFindRosSystemSymptom> rosSystemSymptoms = specification.GetObjects();
                                        foreach (ViewFindRosSystemSymptom rosSystemSymptom in rosSystemSymptoms)
                                        {
                                            // Creates a denied row for each listed symptom unless
                                            // the visit already has one for this system and
                                            // symptom.
                                            symptom = objectContext.FindFirst<ListSymptom>("SymptomUid", rosSystemSymptom.RosSymptomUid);

                                            vros = objectContext.FindFirst<VisitRos>("RosSystemUid = {0} AND RosSymptomUid = {1} AND VisitUid = {2}", system.SystemUid, symptom.SymptomUid, visit.VisitUid);

                                            if (vros == null)
                                            {
                                                vros = objectContext.CreateObject<VisitRos>();
                                                vros.VisitUid = visit.VisitUid;
                                                vros.RosSystemUid = system.SystemUid;
                                                vros.RosSystemName = system.Name;
                                                vros.RosSymptomUid = symptom.SymptomUid;
                                                vros.RosSymptomName = symptom.Name;
                                                vros.RosSystemDisplayOrder = 0;
                                                vros.RosSystemSystemDisplayOrder = 0;
                                                vros.DisplayOrder = displayOrder;
                                                vros.DenyFlag = true;
                                                vros.AllNormalFlag = false;
                                                vros.NeedToReview = false;
                                                vros.ProviderReviewed = false;
                                                vros.IsDelete = false;
                                                vros.IsAddendum = false;
                                                vros.IsPatientInput = true;
                                                vros.LastModifiedDate = DateTime.UtcNow;
                                            }
                                        }
                                        // Deny-all answers are fully handled, so the
                                        // single-symptom lookup below is skipped.
                                        continue;
                                    }

                                    // Searches the system's linked symptoms for one whose name
                                    // exactly equals the answer, and stops at the first match.
                                    IEntityObjectList<RelRosSystemSymptom> objRosSystemSymptom = new RelRosSystemSymptomFactory(objectContext).Find("RosSystemUid", system.SystemUid);
                                    foreach (RelRosSystemSymptom rRSS in objRosSystemSymptom)
                                    {
                                        symptom = objectContext.FindFirst<ListSymptom>("SymptomUid = {0} and Name = {1}", rRSS.RosSymptomUid, strAnswer);
                                        if(symptom != null)
                                        {
                                            break;
                                        }
                                        
                                    }

                                    // A null symptom here flags the error, reports the answer and
                                    // system names, and moves on to the next answer.
                                    if (symptom == null)
                                    {
                                        errorFlag = true;
                                        errorMessage = errorMessage + " No symptom found with name " + strAnswer + " for the System: " + system.Name + Environment.NewLine;
                                        continue;
                                    }

                                    // The visit keeps at most one VisitRos per system and symptom,
                                    // so an existing row is left untouched.
                                    vros = objectContext.FindFirst<VisitRos>("RosSystemUid = {0} AND RosSymptomUid = {1} AND VisitUid = {2}", system.SystemUid, symptom.SymptomUid, visit.VisitUid);

                                    if(vros == null)
                                    {
                                        vros = objectContext.CreateObject<VisitRos>();
                                        vros.VisitUid = visit.VisitUid;
                                        vros.RosSystemUid = system.SystemUid;
                                        vros.RosSystemName = system.Name;
                                        vros.RosSymptomUid = symptom.SymptomUid;
                                        vros.RosSymptomName = symptom.Name;
                                        vros.RosSystemDisplayOrder = 0;
                                        vros.RosSystemSystemDisplayOrder = 0;
                                        vros.DisplayOrder = displayOrder;
                                        // A named symptom is recorded with DenyFlag false, in
                                        // contrast to the true set on the deny-all path.
                                        vros.DenyFlag = false;
                                        vros.AllNormalFlag = false;
                                        vros.NeedToReview = false;
                                        vros.ProviderReviewed = false;
                                        vros.IsDelete = false;
                                        vros.IsAddendum = false;
                                        vros.IsPatientInput = true;
                                        vros.LastModifiedDate = DateTime.UtcNow;
                                        displayOrder = displayOrder + 10;
                                    }
                            }
                            
                        }
                        else
                        {
                            // This text is appended to errorMessage, so the message ends as
                            // Failed.
                            errorFlag = true;
                            errorMessage = errorMessage + "Error processing message since review of system requires Visit " + Environment.NewLine;
                            continue;
                        }
                    }
                    else
                    {
                        // Any other identifier is a generic question: Question must match an
                        // active ListQuestion by exact name, and each OBX.5 child is an answer
                        // name.
                        string strNotes = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'Notes']", xMapping), obxNode);
                        string strQuestion = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'Question']", xMapping), obxNode);

                        ListQuestion question = objectContext.FindFirst<ListQuestion>("Name = {0} and Inactive = {1}", strQuestion, 0);

                        if(question == null)
                        {
                            errorFlag = true;
                            errorMessage = errorMessage + " No question found with name " + strQuestion + Environment.NewLine;
                            continue;
                        }

                        XmlNodeList objAnswer = obxNode.SelectNodes("OBX.5")[0].ChildNodes;

                        ListAnswer objAnswerList = null;
                        string strAnswer = "";


                        foreach(XmlNode x in objAnswer)
                        {
                            if(x.FirstChild == null)
                            {
                                strAnswer = x.InnerText;
                            }
                            else
                            {
                                strAnswer = x.FirstChild.InnerText;
                            }

                            // Answers are matched by name across all ListAnswer rows, not only
                            // those belonging to this question.
                            objAnswerList = objectContext.FindFirst<ListAnswer>("Name", strAnswer);
                            if (objAnswerList == null)
                            {
                                errorFlag = true;
                                errorMessage = errorMessage + " No answer found with name " + strAnswer + Environment.NewLine;
                            }
                            else
                            {

                                // A duplicate here means this patient already has a history detail
                                // with the same question and answer, so one question can hold
                                // several different answers.
                                IEntityObjectList<PatientHistoryDetail> objHistorydetail = new PatientHistoryDetailFactory(objectContext).Find("QuestionUid = {0} AND AnswerUid = {1}", question.QuestionUid, objAnswerList.AnswerUid);
                                PatientHistoryDetail historyDetail;

                                bool exists = false;
                                PatientHistory ph;
                                foreach (PatientHistoryDetail phd in objHistorydetail)
                                {
                                    ph = objectContext.FindFirst<PatientHistory>("PatientHistoryUid = {0} AND PatientUid = {1}", phd.PatientHistoryUid, personUid);

                                    if (ph != null)
                                    {
                                        exists = true;
                                        break;
                                    }
                                }

                                if (!exists)
                                {
                                    historyDetail = objectContext.CreateObject<PatientHistoryDetail>();

                                    historyDetail.QuestionUid = question.QuestionUid;
                                    historyDetail.QuestionName = question.Name;
                                    historyDetail.QuestionDisplayOrder = question.DisplayOrder;
                                    historyDetail.AnswerUid = objAnswerList.AnswerUid;
                                    historyDetail.AnswerName = objAnswerList.Name;
                                    historyDetail.RecordDateTime = !NoAptVisitRequired ? visit.VisitDate : ObservationRecordTime;
                                    historyDetail.Denies = false;
                                    historyDetail.LastModifiedDate = DateTime.UtcNow;

                                    ListHistoryGroup phg = objectContext.FindFirst<ListHistoryGroup>("HistoryGroupUid = {0}", question.HistoryGroupUid);

                                    historyDetail.PatientHistory = objectContext.CreateObject<PatientHistory>();
                                    historyDetail.PatientHistory.PatientUid = personUid;
                                    historyDetail.PatientHistory.HistoryGroupUid = phg.HistoryGroupUid;
                                    historyDetail.PatientHistory.HistoryGroupName = phg.Name;
                                    historyDetail.PatientHistory.HistoryGroupDisplayOrder = phg.DisplayOrder;

                                    historyDetail.PatientHistory.ActiveDate = !NoAptVisitRequired ? visit.VisitDate : ObservationRecordTime;
                                    // OriginCreateTime is the current UTC time here, while
                                    // ActiveDate follows the visit or observation date.
                                    historyDetail.PatientHistory.OriginCreateTime = DateTime.UtcNow;
                                    historyDetail.PatientHistory.VisitUid = !NoAptVisitRequired ? visit.VisitUid : Guid.Empty;
                                    historyDetail.PatientHistory.ActiveStateUid = SystemGuid.HistoryStateActive;
                                    historyDetail.PatientHistory.LastModifiedDate = DateTime.UtcNow;
                                    historyDetail.PatientHistory.Notes = strNotes;
                                }
                            }
                        }
                    }


                    // Runs only for OBX segments whose branch reaches the end of the loop body;
                    // any continue skips both calls.
                    objectContext.UnMarkAsLoaded(typeof(ListDisease));
                    objectContext.UnMarkAsLoaded(typeof(ListProcedureHistoryTerm));


                }
            }
            else
            {
                // Sets errorFlag so that ConsumeMessage clears the context and the final status is
                // Failed.
                errorFlag = true;
                errorMessage += " No OBX segments found ";
                return;
            }
        }
        /// <summary>
        /// Turns an HL7 timestamp into a DateTime by inserting separators and parsing with
        /// Convert.ToDateTime, which uses the current culture. For example, "yyyyMMddHHmmss"
        /// becomes "yyyy-MM-dd HH:mm:ss". When anything inside the try throws, it parses the
        /// TruncateSpecialCharacters form of the current string instead, and an exception there
        /// reaches the caller.
        /// </summary>
        protected DateTime convertToDateTime(string dateToConvert)
        {
            try
            {

                if(dateToConvert.Length < 8)
                {
                    // Covers empty input too: anything shorter than a full date yields
                    // DateTime.MinValue rather than an exception.
                    return DateTime.MinValue;
                }

                string Date = dateToConvert.Substring(0, 8).ToString();
                string Time = "";
                if (dateToConvert.Length > 8)
                {
                    // Minutes default to "00" when exactly 10 characters are given, as in
                    // "yyyyMMddHH" → "HH:00". With 9 or 11 characters, Substring throws and
                    // control moves to the catch.
                    Time = dateToConvert.Substring(8, 2) + ":" + (dateToConvert.Length == 10 ? "00" : dateToConvert.Substring(10, 2));
                    if (dateToConvert.Length > 12)
                    {
                        // Everything after the minutes is appended as the seconds part. For
                        // example, a 14-character input adds ":ss".
                        Time += ":" + dateToConvert.Substring(12);
                    }

                    // After the first Insert the string is 9 characters long, so position 7 falls
                    // between the month and day: "yyyyMMdd" → "yyyy-MMdd" → "yyyy-MM-dd".
                    Date = Date.Insert(4, "-").Insert(7, "-");
                    dateToConvert = Date + " " + Time;
                }
                else
                {
                    dateToConvert = dateToConvert.Insert(4, "-").Insert(7, "-");
                }

                
                
                
                return Convert.ToDateTime(dateToConvert);
            }
            catch (Exception Ex)
            {
               // dateToConvert holds the reformatted text if the exception came from
               // Convert.ToDateTime, or the raw input if it came from Substring.
               return Convert.ToDateTime(TruncateSpecialCharacters(dateToConvert));
            }
        }

        /// <summary>
        /// Finishes a message. It sets the HL7Message status when the row is found and clears its
        /// existing error list. On Failed it adds one error row carrying errorMessage. It then
        /// saves the context and resets errorMessage and errorFlag for the next message.
        /// </summary>
        private void changeStatus(ObjectContext objectContext, Guid uid, HL7MessageStatus status)

        {

            HL7Message message = objectContext.FindUnique<HL7Message>("HL7MessageUid = {0}", uid);

            // This if has no braces and guards only the status assignment; everything after it
            // runs whether or not the message was found.
            if (message != null)

            message.Status = status;

            // The old error list is cleared for every status, so a message that ends Complete or
            // IncompleteMessage keeps no error rows.
            IEntityObjectList<HL7MessageError> errors = new HL7MessageErrorFactory(objectContext).Find("HL7MessageUid = {0}", uid);



            if (errors != null)

            {

                errors.Clear(true);

            }

            if (status == HL7MessageStatus.Failed)

            {

                HL7MessageError messageError = objectContext.CreateObject<HL7MessageError>();

                messageError.HL7MessageUid = uid;

                
                // The whole accumulated errorMessage is stored, including texts from processPID
                // and from every OBR and OBX.
                messageError.Error = "Error while processing MessageType :'ORU' => " + errorMessage;

                messageError.ErrorCode = 121;

                messageError.ErrorStatus = 500;

                // Uses local time, whereas the history rows built in processOBX use
                // DateTime.UtcNow.
                messageError.LastModifiedDate = DateTime.Now;
            }
            // This is the only SaveChanges in the class, so the status change, the error rows and
            // whatever records the OBX processing left in the context are saved together here.
            objectContext.SaveChanges();

            // Resetting here keeps errors from one message out of the next message this instance
            // consumes.
            errorMessage = "";
            errorFlag = false;
        }
    }
}
