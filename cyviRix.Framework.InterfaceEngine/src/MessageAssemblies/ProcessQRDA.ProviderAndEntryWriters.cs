using System;
using System.Xml;
using Neo.Core;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.InterfaceEngine.CCDAUtil;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// The lost piece of ProcessQRDA (written from its callers in the other pieces): the document's
    /// provider when it is not yet known, and the QRDA entries' writers for encounter procedures,
    /// allergies and intolerances, ordered and administered medications, immunizations and result
    /// items coded in SNOMED.
    /// </summary>
    public partial class ProcessQRDA : CCDABatchImport, IInterfaceProcessor
    {
        /// <summary>
        /// A provider for the document's service-event performer (else its author): the person by name
        /// with the NPI as external id; null when the document names no one.
        /// </summary>
        private Provider CreateProviderFromQRDA(XmlDocument document, XmlNamespaceManager nsmgr, ObjectContext objectContext)
        {
            XmlNode entity = document.SelectSingleNode("//HL7:documentationOf/HL7:serviceEvent/HL7:performer/HL7:assignedEntity", nsmgr)
                ?? document.SelectSingleNode("//HL7:author/HL7:assignedAuthor", nsmgr);
            XmlNode name = entity == null ? null : entity.SelectSingleNode("HL7:assignedPerson/HL7:name", nsmgr);
            if (name == null)
                return null;
            Person person = new PersonFactory(objectContext).CreateObject();
            person.LastName = name.SelectSingleNode("HL7:family", nsmgr)?.InnerText ?? "";
            person.FirstName = name.SelectSingleNode("HL7:given", nsmgr)?.InnerText ?? "";
            Provider provider = new ProviderFactory(objectContext).CreateObject();
            provider.Person = person;
            provider.PersonUid = person.PersonUid;
            provider.ExternalID = Attribute(entity, "HL7:id[@root='2.16.840.1.113883.4.6']", "extension", nsmgr);
            return provider;
        }

        /// <summary>A result item: by its SNOMED concept and name when SNOMED-coded, else by code and LOINC.</summary>
        private ListObservationItem FindOrCreateObservationItem(ObjectContext objectContext, string externalID, string name, string units, string snomedID, Guid labUid)
        {
            if (!string.IsNullOrEmpty(snomedID))
            {
                ListObservationItem item = new ListObservationItemFactory(objectContext).FindFirst("SnomedConceptID = {0} AND Name = {1}", snomedID, name);
                if (item != null)
                    return item;
            }
            ListLOINC loinc = new ListLOINCFactory(objectContext).FindFirst("Name = {0}", externalID);
            ListObservationItem observationItem = FindOrCreateObservationItem(objectContext, externalID, name, units, labUid, loinc != null ? loinc.LOINCUid : Guid.Empty);
            if (!string.IsNullOrEmpty(snomedID))
                observationItem.SnomedConceptID = snomedID;
            return observationItem;
        }

        /// <summary>
        /// The encounter's procedure on the visit (by CPT, else SNOMED code), with the encounter text
        /// as notes and, for an encounter carrying a modifier observation, that modifier.
        /// </summary>
        private void CreateVisitProcedure(ObjectContext objectContext, XmlNamespaceManager nsmgr, Visit visit, XmlNode codeNode, XmlNode textNode, bool isModifier)
        {
            string code = Attribute(codeNode, ".", "code", nsmgr);
            ListProcedure procedure = GetProcedureFromCPT(objectContext, code) ?? GetProcedureFromSNOMED(objectContext, code);
            if (visit == null || procedure == null)
                return;
            VisitProcedure visitProcedure = new VisitProcedureFactory(objectContext).FindFirst("VisitUid = {0} AND ProcedureUid = {1}", visit.VisitUid, procedure.ProcedureUid);
            if (visitProcedure == null)
            {
                visitProcedure = new VisitProcedureFactory(objectContext).CreateObject();
                visitProcedure.VisitUid = visit.VisitUid;
                visitProcedure.SetProcedure(procedure);
                visitProcedure.Name = "(" + procedure.Code + ") " + procedure.ShortDescription;
                visitProcedure.Unit = 1;
                visitProcedure.IsPerformed = true;
            }
            if (textNode != null)
                visitProcedure.Notes = textNode.InnerText;
            if (isModifier)
            {
                string modifierCode = Attribute(codeNode.ParentNode, "HL7:entryRelationship/HL7:observation[HL7:templateId/@root='2.16.840.1.113883.10.20.24.3.168']/HL7:value", "code", nsmgr);
                ListProcedureModifier modifier = new ListProcedureModifierFactory(objectContext).FindFirst("ANSICode = {0}", modifierCode);
                if (modifier != null)
                    visitProcedure.ProcedureModifier1Uid = modifier.ProcedureModifierUid;
            }
        }

        /// <summary>
        /// An allergy or intolerance (the allergen's question in its allergy history group) of the
        /// patient, answered with the entry's reaction when it names one.
        /// </summary>
        private void CreateAllergyIntolerance(ObjectContext objectContext, ListQuestion allergyQuestion, XmlNode allergenNode, XmlNode entryNode, XmlNamespaceManager nsmgr, Guid personUid)
        {
            CD reaction = CD.FromXml(entryNode.SelectSingleNode(".//HL7:entryRelationship/HL7:observation[HL7:templateId/@root='2.16.840.1.113883.10.20.22.4.9']/HL7:value", nsmgr), nsmgr);
            RecordHistory(objectContext, personUid, allergyQuestion, reaction, EntryDate(entryNode, nsmgr));
        }

        /// <summary>
        /// An ordered medication (active, else ordered at discharge): its substance administration is
        /// recorded like a medication history entry of that template.
        /// </summary>
        private void CreateMedicationOrdered(ObjectContext objectContext, XmlNode entryNode, XmlNamespaceManager nsmgr, Guid personUid, Guid providerUid, bool active)
        {
            XmlNode administration = entryNode.SelectSingleNode(".//HL7:entryRelationship[HL7:substanceAdministration]", nsmgr);
            if (administration != null)
                CreateMedicationHistory(objectContext, administration, nsmgr, personUid, providerUid, active ? "2.16.840.1.113883.10.20.24.3.105" : "2.16.840.1.113883.10.20.22.4.42");
        }

        /// <summary>An administered medication: a medication history entry flagged as administered.</summary>
        private void CreateMedicationAdministered(ObjectContext objectContext, XmlNode entryNode, XmlNamespaceManager nsmgr, Guid personUid, Guid providerUid)
        {
            CreateMedicationHistory(objectContext, entryNode, nsmgr, personUid, providerUid, "2.16.840.1.113883.10.20.24.3.42");
        }

        /// <summary>
        /// The patient's immunization with the CVX code's vaccine type: given (or refused, for a negated
        /// entry) on the entry's date, with its lot number, on that day's visit when there is one.
        /// </summary>
        private void CreateImmunizationHistoryDetail(ListCVXCode cvxCode, ObjectContext objectContext, XmlNode entryNode, XmlNamespaceManager nsmgr, Guid personUid, Guid providerUid, ListProcedure procedure)
        {
            ListTypeofVaccine vaccine = new ListTypeofVaccineFactory(objectContext).FindFirst("CVXCodeUid = {0}", cvxCode.CVXCodeUid);
            if (vaccine == null)
                return;
            DateTime administered = EntryDate(entryNode, nsmgr);
            ImmunizationHistory immunization = new ImmunizationHistoryFactory(objectContext).FindFirst("Patient.PersonUid = {0} AND TypeofVaccineUid = {1} AND AdministeredDateTime = {2}", personUid, vaccine.TypeofVaccineUid, administered);
            if (immunization == null)
            {
                immunization = new ImmunizationHistoryFactory(objectContext).CreateObject();
                immunization.Patient = new PatientFactory(objectContext).FindObject(personUid);
                immunization.TypeofVaccine = vaccine;
                immunization.AdministeredDateTime = administered;
            }
            XmlNode administration = entryNode.SelectSingleNode(".//HL7:substanceAdministration", nsmgr);
            immunization.PatientRefused = administration != null && ((XmlElement)administration).GetAttribute("negationInd") == "true";
            XmlNode lot = entryNode.SelectSingleNode(".//HL7:manufacturedProduct/HL7:manufacturedMaterial/HL7:lotNumberText", nsmgr);
            if (lot != null)
                immunization.VaccineLotNo = lot.InnerText;
            immunization.LastModifiedByUid = providerUid;
            Visit visit = new VisitFactory(objectContext).FindFirst("PatientUid = {0} AND VisitDate = {1}", personUid, administered.Date);
            if (visit != null)
            {
                immunization.VisitUid = visit.VisitUid;
                VisitProcedure visitProcedure = procedure == null ? null : new VisitProcedureFactory(objectContext).FindFirst("VisitUid = {0} AND ProcedureUid = {1}", visit.VisitUid, procedure.ProcedureUid);
                if (visitProcedure != null)
                    immunization.VisitProcedureUid = visitProcedure.VisitProcedureUid;
            }
        }
    }
}
