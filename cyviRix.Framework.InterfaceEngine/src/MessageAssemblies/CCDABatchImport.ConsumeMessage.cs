using System;
using System.Xml;
using System.Xml.Linq;
using Neo.Core;
using cyviRix.Prm.BusinessObject;
using cyviRix.Prm.BusinessObject.NonEntityObjects.Clinical;
using cyviRix.Framework.InterfaceEngine.CCDAUtil;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies.Helpers;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// The lost main piece of CCDABatchImport (written from the other pieces and ProcessQRDA, which
    /// builds on them): a received C-CDA document is imported into its patient's chart, one section
    /// at a time as the partner's mapping includes it (&lt;section name="Problems" include="true"/&gt;):
    /// problems, vital signs, social history and procedures. The clinical writers are shared with
    /// the QRDA import.
    /// </summary>
    public partial class CCDABatchImport : ProcessorMessageBase, IInterfaceProcessor
    {
        /// <summary>The partner's mapping: which sections are imported.</summary>
        protected XElement fieldmapping;

        public bool HandleErrors
        {
            get { return true; }
        }

        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {
            _objContext = objectContext;
            string errorMessage = "";
            // A malformed mapping throws here, before the message is read.
            fieldmapping = XElement.Parse(messageXmlDefintion.FieldMappingTable);
            XmlDocument document = new XmlDocument();
            // External entities and DTDs in the partner's document are not resolved while LoadXml
            // reads it.
            document.XmlResolver = null;
            document.LoadXml(message.XmlMessage);
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(document.NameTable);
            nsmgr.AddNamespace("HL7", "urn:hl7-org:v3");
            nsmgr.AddNamespace("sdtc", "urn:hl7-org:sdtc");

            XmlNode patientRole = document.SelectSingleNode("//HL7:recordTarget/HL7:patientRole", nsmgr);
            PatientMatchTargets targets = new PatientMatchTargets();
            // The first id of the patient role is used, whatever its root.
            targets.KeyValuePairs["MedicalRecordNumber"] = Attribute(patientRole, "HL7:id", "extension", nsmgr);
            targets.KeyValuePairs["LastName"] = Text(patientRole, "HL7:patient/HL7:name/HL7:family", nsmgr);
            // Only the first given element counts; InnerText joins any text below it.
            targets.KeyValuePairs["FirstName"] = Text(patientRole, "HL7:patient/HL7:name/HL7:given", nsmgr);
            targets.KeyValuePairs["BirthDate"] = Attribute(patientRole, "HL7:patient/HL7:birthTime", "value", nsmgr);
            Patient patient;
            // A true result with a null patient is treated as not found too. The document is then
            // left unread and marked NoPatientFound.
            if (!FindPatient(targets, out patient, out errorMessage, message.HL7Message) || patient == null)
            {
                errorMessage = "Patient not found: " + targets.GetValue("LastName") + ", " + targets.GetValue("FirstName") + ". " + errorMessage;
                logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage, message.MessageType + message.MessageEvent, objectContext, message.HL7MessageUid));
                HL7StatusAndError.ChangeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.NoPatientFound, string.Empty, 0, 0, ref errorMessage);
                return;
            }
            Guid providerUid = FindProvider(document, nsmgr, objectContext, patient);

            // Sections at any depth are visited in document order, nested ones included.
            foreach (XmlNode section in document.SelectNodes("//HL7:component/HL7:section", nsmgr))
            {
                // A section without a code, or with a code not listed below, is skipped.
                string sectionName = SectionName(Attribute(section, "HL7:code", "code", nsmgr));
                if (sectionName == null || !CheckIfSectionIncluded(sectionName))
                    continue;
                foreach (XmlNode entry in section.SelectNodes("HL7:entry", nsmgr))
                    ImportEntry(objectContext, sectionName, entry, nsmgr, patient.PersonUid, providerUid);
                // Saved once per section, after all its entries. If a later section throws, the
                // sections before it stay saved and the status never reaches Consumed.
                objectContext.SaveChanges(true);
            }
            HL7StatusAndError.ChangeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Consumed, string.Empty, 0, 0, ref errorMessage);
        }

        /// <summary>The mapping's name of a C-CDA section, by its LOINC section code.</summary>
        private static string SectionName(string loincCode)
        {
            switch (loincCode)
            {
                // The names returned must match the section names in the partner's mapping.
                case "11450-4": return "Problems";
                case "8716-3": return "VitalSigns";
                case "29762-2": return "SocialHistory";
                case "47519-4": return "Procedures";
                default: return null;
            }
        }

        private void ImportEntry(ObjectContext objectContext, string sectionName, XmlNode entry, XmlNamespaceManager nsmgr, Guid personUid, Guid providerUid)
        {
            // The first observation value anywhere in the entry. Its absence makes every attribute
            // read below return "".
            XmlNode value = entry.SelectSingleNode(".//HL7:observation/HL7:value", nsmgr);
            string valueCode = Attribute(value, ".", "code", nsmgr);
            switch (sectionName)
            {
                case "Problems":
                    string valueSystem = Attribute(value, ".", "codeSystem", nsmgr);
                    // SNOMED CT codes are named by the master SNOMED term, falling back to the
                    // document's displayName. ICD-10-CM codes are used as sent. Problems in any
                    // other code system are dropped.
                    if (valueSystem == "2.16.840.1.113883.6.96")
                    {
                        MasterSnomedDescription description = new MasterSnomedDescriptionFactory(objectContext).FindFirst(MasterSnomedDescription.Fields.conceptId + " = {0}", valueCode);
                        CreateDiagnosisFromSnomed(objectContext, entry, nsmgr, personUid, providerUid, description != null ? description.term : Attribute(value, ".", "displayName", nsmgr), valueCode, null);
                    }
                    else if (valueSystem == "2.16.840.1.113883.6.90")
                        CreateDiagnosis(objectContext, entry, nsmgr, personUid, providerUid, Attribute(value, ".", "displayName", nsmgr), "", valueCode, null);
                    break;
                case "VitalSigns":
                    // Only components of an organizer directly under the entry are read.
                    foreach (XmlNode component in entry.SelectNodes("HL7:organizer/HL7:component", nsmgr))
                        CreateVitals(objectContext, component, nsmgr, personUid, providerUid);
                    break;
                case "SocialHistory":
                    string observationCode = Attribute(entry, "HL7:observation/HL7:code", "code", nsmgr);
                    // LOINC 72166-2 is tobacco smoking status. An entry whose observation has no
                    // code is ignored.
                    if (observationCode == "72166-2")
                        CreateTobaccoHistory(objectContext, entry, nsmgr, personUid, providerUid, Attribute(value, ".", "displayName", nsmgr), valueCode);
                    else if (observationCode != "")
                        CreateAssessmentSocialHistory(objectContext, entry, nsmgr, personUid, providerUid, observationCode, valueCode);
                    break;
                case "Procedures":
                    XmlNode code = entry.SelectSingleNode("HL7:procedure/HL7:code", nsmgr);
                    string codeSystem = Attribute(code, ".", "codeSystem", nsmgr);
                    string procedureCode = Attribute(code, ".", "code", nsmgr);
                    // CPT, SNOMED CT and LOINC codes are looked up; any other system gives no
                    // procedure.
                    ListProcedure procedure = codeSystem == "2.16.840.1.113883.6.12" ? GetProcedureFromCPT(objectContext, procedureCode)
                        : codeSystem == "2.16.840.1.113883.6.96" ? GetProcedureFromSNOMED(objectContext, procedureCode)
                        : codeSystem == "2.16.840.1.113883.6.1" ? GetProcedureFromLOINC(objectContext, procedureCode) : null;
                    // A procedure is recorded only when a history term matches its short
                    // description; otherwise the entry is dropped without notice.
                    ListProcedureHistoryTerm term = procedure == null ? null : GetProcedureHistoryTerm(objectContext, procedure.ShortDescription);
                    if (term != null)
                        AddPatientProcedure(objectContext, procedure, term.ProcedureHistoryTermUid, personUid, EntryDate(entry, nsmgr));
                    break;
            }
        }

        #region Clinical writers shared with the QRDA import

        /// <summary>
        /// The document's responsible provider: the performer of the documented service event, by its
        /// NPI, else the author's; Guid.Empty when neither is a known provider.
        /// </summary>
        protected Guid FindProvider(XmlDocument document, XmlNamespaceManager nsmgr, ObjectContext objectContext, Patient patient)
        {
            foreach (string path in new[] { "//HL7:documentationOf/HL7:serviceEvent/HL7:performer/HL7:assignedEntity", "//HL7:author/HL7:assignedAuthor" })
            {
                // Only the NPI-rooted id of the first node on each path counts, performer before
                // author.
                string npi = Attribute(document.SelectSingleNode(path, nsmgr), "HL7:id[@root='2.16.840.1.113883.4.6']", "extension", nsmgr);
                // An empty NPI skips the lookup instead of searching for a blank value.
                ViewProvider provider = npi == "" ? null : ProcessorMessageBase.FindProvider(objectContext, "Provider NPI", npi);
                if (provider != null)
                    return provider.PersonUid;
            }
            return Guid.Empty;
        }

        /// <summary>An ICD-10 (else ICD-9) diagnosis of the entry, see RecordDiagnosis.</summary>
        protected void CreateDiagnosis(ObjectContext objectContext, XmlNode entryNode, XmlNamespaceManager nsmgr, Guid personUid, Guid providerUid,
            string description, string icd9Code, string icd10Code, string visitDate)
        {
            // With no ICD-10 code the match is on DiagnosisCode9, and a created record then
            // carries the ICD-9 code as its Code too.
            ListDiagnosis diagnosis = string.IsNullOrEmpty(icd10Code)
                ? FindOrCreateDiagnosis(objectContext, ListDiagnosis.Fields.DiagnosisCode9, icd9Code, icd9Code, null, description)
                : FindOrCreateDiagnosis(objectContext, "Code", icd10Code, icd9Code, null, description);
            RecordDiagnosis(objectContext, entryNode, nsmgr, personUid, diagnosis, visitDate);
        }

        /// <summary>A SNOMED-coded diagnosis of the entry (named by its SNOMED term), see RecordDiagnosis.</summary>
        protected void CreateDiagnosisFromSnomed(ObjectContext objectContext, XmlNode entryNode, XmlNamespaceManager nsmgr, Guid personUid, Guid providerUid,
            string term, string snomedCode, string visitDate)
        {
            // Matched on ExternalID. A new record gets the SNOMED code as both Code and
            // ExternalID, with no ICD-9 code.
            RecordDiagnosis(objectContext, entryNode, nsmgr, personUid, FindOrCreateDiagnosis(objectContext, "ExternalID", snomedCode, null, snomedCode, term), visitDate);
        }

        /// <summary>The diagnosis whose field holds value, created with that code and name when missing.</summary>
        private static ListDiagnosis FindOrCreateDiagnosis(ObjectContext objectContext, string field, string value, string icd9Code, string externalId, string name)
        {
            // The first match wins when several records share the value. A created record is only
            // saved by the caller's SaveChanges.
            ListDiagnosis diagnosis = new ListDiagnosisFactory(objectContext).FindFirst(field + " = {0}", value);
            if (diagnosis == null)
            {
                diagnosis = new ListDiagnosisFactory(objectContext).CreateObject();
                diagnosis.Code = value;
                diagnosis.DiagnosisCode9 = icd9Code;
                diagnosis.ExternalID = externalId;
                diagnosis.Name = name;
                diagnosis.ShortDescription = name;
            }
            return diagnosis;
        }

        /// <summary>
        /// A diagnosis of the visit on visitDate (yyyy/MM/dd) when the patient has one, else of the
        /// patient's problem list from the entry's date.
        /// </summary>
        private void RecordDiagnosis(ObjectContext objectContext, XmlNode entryNode, XmlNamespaceManager nsmgr, Guid personUid, ListDiagnosis diagnosis, string visitDate)
        {
            // ImportEntry passes a null visitDate, so its diagnoses always go to the problem list.
            // Convert.ToDateTime parses with the current culture.
            Visit visit = string.IsNullOrEmpty(visitDate) ? null : new VisitFactory(objectContext).FindFirst("PatientUid = {0} AND VisitDate = {1}", personUid, Convert.ToDateTime(visitDate));
            if (visit != null)
            {
                // A visit keeps each diagnosis code once; a repeat is skipped.
                if (new VisitDiagnosisFactory(objectContext).FindFirst("VisitUid = {0} AND Code = {1}", visit.VisitUid, diagnosis.Code) == null)
                {
                    VisitDiagnosis visitDiagnosis = new VisitDiagnosisFactory(objectContext).CreateObject();
                    visitDiagnosis.VisitUid = visit.VisitUid;
                    visitDiagnosis.Diagnosis = diagnosis;
                    visitDiagnosis.Code = diagnosis.Code;
                    visitDiagnosis.Name = diagnosis.Name;
                    // Numbered after the visit's stored diagnoses: with two already stored, this
                    // one gets 3.
                    visitDiagnosis.DisplayOrder = new VisitDiagnosisFactory(objectContext).Find("VisitUid = {0}", visit.VisitUid).Count + 1;
                }
                return;
            }
            AddProblem(objectContext, personUid, diagnosis.DiagnosisUid, Guid.Empty, EntryDate(entryNode, nsmgr));
        }

        /// <summary>The visit's diagnoses are confirmed onto the patient's problem list.</summary>
        protected void ConfirmDiagnosis(ObjectContext objectContext, Visit visit)
        {
            foreach (VisitDiagnosis visitDiagnosis in new VisitDiagnosisFactory(objectContext).Find("VisitUid = {0}", visit.VisitUid))
            {
                // Visit diagnoses with no linked diagnosis are skipped.
                if (visitDiagnosis.Diagnosis != null)
                    AddProblem(objectContext, visit.PatientUid, visitDiagnosis.Diagnosis.DiagnosisUid, visit.VisitUid, visit.VisitDate.DateTime);
            }
            objectContext.SaveChanges(true);
        }

        private static void AddProblem(ObjectContext objectContext, Guid patientUid, Guid diagnosisUid, Guid visitUid, DateTime recordDate)
        {
            // A disease already in the patient's history is not added again, whatever visit it
            // came from.
            if (new PatientProblemDiagnosisHistoryFactory(objectContext).FindFirst("PatientUid = {0} AND DiseaseUid = {1}", patientUid, diagnosisUid) == null)
                new ProblemDiagnosisUtility(patientUid, visitUid, recordDate, objectContext, null).AddProblemDiagnosis(diagnosisUid);
        }

        /// <summary>
        /// A vital sign (the observation under the entry, by its LOINC code) as a value of the built-in
        /// vital item, in an observation order of the patient and of the patient's visit of that day
        /// when there is one.
        /// </summary>
        protected void CreateVitals(ObjectContext objectContext, XmlNode entryNode, XmlNamespaceManager nsmgr, Guid personUid, Guid providerUid)
        {
            // Takes either a component holding an observation or the observation itself.
            XmlNode observation = entryNode.SelectSingleNode("HL7:observation", nsmgr) ?? entryNode;
            ListObservationItem item = GetObservationItem(objectContext, Attribute(observation, "HL7:code", "code", nsmgr));
            XmlNode value = observation.SelectSingleNode("HL7:value", nsmgr);
            // A code with no vital item, or an observation without a value, is skipped.
            if (item == null || value == null)
                return;
            DateTime date = EntryDate(entryNode, nsmgr);
            // Matched on the day alone: a vital taken at 10:30 finds the visit stored at midnight
            // of that day. RecordDiagnosis instead compares VisitDate exactly.
            Visit visit = new VisitFactory(objectContext).FindFirst("PatientUid = {0} AND VisitDate = {1}", personUid, date.Date);
            ObservationValue observationValue = new ObservationValueFactory(objectContext).CreateObject();
            observationValue.ObservationItem = item;
            observationValue.Name = item.Name;
            // Each vital gets its own new order, so an organizer with three components makes three
            // orders.
            observationValue.ObservationOrder = new ObservationOrderFactory(objectContext).CreateObject();
            observationValue.ObservationOrder.PatientUid = personUid;
            if (visit != null)
                observationValue.VisitUid = observationValue.ObservationOrder.VisitUid = visit.VisitUid;
            // Read from the value's value and unit attributes; each is empty when absent.
            observationValue.ObservationValue = Attribute(value, ".", "value", nsmgr);
            observationValue.MeasurementUnits = Attribute(value, ".", "unit", nsmgr);
            observationValue.DateTimeValue = date;
            observationValue.ApproveProviderUid = providerUid;
        }

        /// <summary>The patient's smoking status (a SNOMED answer) in the social history.</summary>
        protected void CreateTobaccoHistory(ObjectContext objectContext, XmlNode entryNode, XmlNamespaceManager nsmgr, Guid personUid, Guid providerUid, string term, string snomedCode)
        {
            XmlNode observation = entryNode.SelectSingleNode("HL7:observation", nsmgr);
            CD question = CD.FromXml(observation.SelectSingleNode("HL7:code", nsmgr), nsmgr);
            if (string.IsNullOrEmpty(question.displayName))
                question.displayName = "Tobacco Smoking Status";
            CD answer = new CD { code = snomedCode, displayName = term };
            RecordHistory(objectContext, personUid, GetSocialHistoryQuestion(objectContext, question), answer, EntryDate(entryNode, nsmgr));
        }

        /// <summary>A social history assessment (LOINC question, SNOMED answer) of the patient.</summary>
        protected void CreateAssessmentSocialHistory(ObjectContext objectContext, XmlNode entryNode, XmlNamespaceManager nsmgr, Guid personUid, Guid providerUid, string loincCode, string snomedCode)
        {
            XmlNode codeNode = entryNode.SelectSingleNode(".//HL7:observation/HL7:code", nsmgr);
            CD question = CD.FromXml(codeNode, nsmgr) ?? new CD();
            // The question is passed on without its code; a missing display name falls back to the
            // LOINC code.
            question.code = "";
            if (string.IsNullOrEmpty(question.displayName))
                question.displayName = loincCode;
            XmlNode valueNode = entryNode.SelectSingleNode(".//HL7:observation/HL7:value", nsmgr);
            CD answer = CD.FromXml(valueNode, nsmgr) ?? new CD();
            answer.code = snomedCode;
            RecordHistory(objectContext, personUid, GetSocialHistoryQuestion(objectContext, question), answer, EntryDate(entryNode, nsmgr));
        }

        /// <summary>One answered history question of the patient (in the question's history group).</summary>
        protected void RecordHistory(ObjectContext objectContext, Guid personUid, ListQuestion question, CD answerCode, DateTime date)
        {
            if (question == null)
                return;
            ListAnswer answer = answerCode == null ? null : GetSocialHistoryAnswer(objectContext, question, answerCode);
            // One history per patient and history group is reused. ActiveDate is set only when it
            // is first created.
            PatientHistory history = new PatientHistoryFactory(objectContext).FindFirst("PatientUid = {0} AND HistoryGroupUid = {1}", personUid, question.HistoryGroupUid);
            if (history == null)
            {
                history = new PatientHistoryFactory(objectContext).CreateObject();
                history.PatientUid = personUid;
                history.HistoryGroupUid = question.HistoryGroupUid;
                history.ActiveDate = date;
            }
            // Nothing checks for an earlier identical detail, so importing the same document twice
            // records the answer twice.
            PatientHistoryDetail detail = new PatientHistoryDetailFactory(objectContext).CreateObject();
            detail.PatientHistory = history;
            detail.QuestionUid = question.QuestionUid;
            detail.QuestionName = question.Name;
            // An answer with no match is still recorded, with an empty uid and name.
            detail.AnswerUid = answer != null ? answer.AnswerUid : Guid.Empty;
            detail.AnswerName = answer != null ? answer.Name : "";
            detail.RecordDateTime = date;
        }

        /// <summary>The entry's effective (else author) time; now when it has none.</summary>
        protected static DateTime EntryDate(XmlNode entryNode, XmlNamespaceManager nsmgr)
        {
            // Path order sets precedence. An effectiveTime that holds only low/high children has
            // no value of its own, so the low child is tried first.
            foreach (string path in new[] { ".//HL7:effectiveTime/HL7:low", ".//HL7:effectiveTime", ".//HL7:author/HL7:time" })
            {
                string value = Attribute(entryNode, path, "value", nsmgr);
                // HL7 timestamps run yyyyMMddHHmmss followed by an optional fraction and zone.
                // Anything past 14 characters is cut, so "yyyyMMddHHmmss.ffff-zzzz" parses as its
                // first 14. A value shorter than 8, such as a bare yyyyMM, falls through to the
                // next path.
                if (value.Length >= 8)
                    return FormatToDateTime(value.Length > 14 ? value.Substring(0, 14) : value);
            }
            // Local time is used when the entry carries no usable timestamp.
            return DateTime.Now;
        }

        protected static string Attribute(XmlNode node, string path, string attribute, XmlNamespaceManager nsmgr)
        {
            // A null node, or a path that selects no element, gives "" rather than null. The path
            // "." reads the node itself.
            XmlElement element = node == null ? null : node.SelectSingleNode(path, nsmgr) as XmlElement;
            return element == null ? "" : element.GetAttribute(attribute);
        }

        private static string Text(XmlNode node, string path, XmlNamespaceManager nsmgr)
        {
            XmlNode found = node == null ? null : node.SelectSingleNode(path, nsmgr);
            return found == null ? "" : found.InnerText;
        }

        #endregion
    }
}
