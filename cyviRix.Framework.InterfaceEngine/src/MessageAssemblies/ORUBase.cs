using System;
using System.Xml;
using Neo.Core;
using Neo.Framework;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// Shared steps of the ORU^R01 result processors (lost 007 base class, written from its subclasses):
    /// the PID patient match, the choice of an existing result template for an OBR, and the change
    /// tracking that sends a changed result back for approval.
    /// </summary>
    public abstract class ORUBase : ProcessorMessageBase
    {
        /// <summary>Developer switches: with both set every result is filed to importSinglePatient.</summary>
        protected bool DevelopersOnlyDebug = false;
        protected bool importToSinglePatient = false;
        protected Guid importSinglePatient = Guid.Empty;

        /// <summary>
        /// The patient the message is about: the one already set on the HL7 message, else the one
        /// matched by the PID's external id, MRN, SSN, birth date and names.
        /// </summary>
        protected Guid processPID(XmlDocument xMapping, ObjectContext objectContext, XmlNode pidNode, MessagesToConsume message, out string errorMessage, out string patientExternalID)
        {
            errorMessage = string.Empty;
            patientExternalID = string.Empty;
            _objContext = objectContext;
            Guid patientUid = ProcessorMessageBase.FindPatient(message.HL7Message);
            if (patientUid != Guid.Empty)
                return patientUid;
            if (DevelopersOnlyDebug && importToSinglePatient)
                return importSinglePatient;
            if (pidNode == null)
            {
                errorMessage = "HL7 Message is not having the Segment Seperator like Carriage Return OR Line Feed.";
                return Guid.Empty;
            }

            PatientMatchTargets targets = new PatientMatchTargets();
            string[,] fields = { { "ExternalID", "patient.ExternalId" }, { "MedicalRecordNumber", "patient.MedicalRecordNumber" },
                { "SocialSecurityNumber", "Person.SocialSecurityNumber" }, { "BirthDate", "person.Birthdate" },
                { "LastName", "person.LastName" }, { "FirstName", "person.FirstName" } };
            for (int i = 0; i < fields.GetLength(0); i++)
            {
                targets.KeyValuePairs[fields[i, 0]] = ReadMapped(xMapping, "PID", fields[i, 1], pidNode);
            }

            Patient patient;
            if (!FindPatient(targets, out patient, out errorMessage))
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage, "ORU", objectContext, message.HL7MessageUid));
                return Guid.Empty;
            }
            if (patient == null)
            {
                errorMessage += "Patient Not Found with External Id = " + targets.GetValue("ExternalID") + " and Last Name = "
                    + targets.GetValue("LastName") + " and First Name = " + targets.GetValue("FirstName");
                return Guid.Empty;
            }
            patientExternalID = targets.GetValue("ExternalID");
            return patient.PersonUid;
        }

        /// <summary>
        /// A lab-results template whose items are exactly the OBR's OBX codes (the items' external ids,
        /// in any order), or null when no template has that set.
        /// </summary>
        protected ListObservation FindMatchingTemplate(ObjectContext objectContext, XmlDocument xMapping, XmlNode obrNode, ObservationOrder objOO)
        {
            XmlNodeList obxNodes = obrNode.SelectNodes(".//OBX");
            string codeXPath = GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.ExternalID']", xMapping);
            foreach (ListObservation template in new ListObservationFactory(objectContext).Find("ObservationTypeID = {0}", ListObservation.ObservationTypeIDs.LabResults))
            {
                IEntityObjectList<RelObservationObservationItem> items = template.RelObservationObservationItemObservation;
                if (items.Count != obxNodes.Count)
                    continue;
                bool allFound = true;
                foreach (XmlNode obxNode in obxNodes)
                {
                    string code = CommonBase.GetHL7FieldValue(codeXPath, obxNode);
                    bool found = false;
                    foreach (RelObservationObservationItem item in items)
                        found |= item.ObservationItem.ExternalID == code;
                    allFound &= found;
                }
                if (allFound)
                    return template;
            }
            return null;
        }

        /// <summary>
        /// A provider by the message's provider, the partner's id map of the segment's provider id, or
        /// the provider's names (the long name as "last,first" when the names are not mapped).
        /// </summary>
        protected virtual Guid FindProvider(XmlDocument xMapping, ObjectContext objectContext, XmlNode obrNode, HL7Message hl7Message, ref string errorMessage,
            string xmlFieldNameproviderID, string xmlFieldNameLongname, string xmlFieldNameLastname, string xmlFieldNameFirstname)
        {
            Guid providerUid = ProcessorMessageBase.FindProvider(hl7Message);
            if (providerUid != Guid.Empty)
                return providerUid;
            string externalId = ReadProviderIdFromXML(xMapping, obrNode, xmlFieldNameproviderID);
            if (externalId != "")
            {
                ViewProvider provider = ProcessorMessageBase.FindProvider(objectContext, hl7Message.HL7PartnerMessage.HL7PartnerUid, externalId, hl7Message);
                if (provider != null)
                    return provider.PersonUid;
            }
            string lastName = ReadProviderLastNameFromXML(xMapping, obrNode, xmlFieldNameLastname, "");
            string firstName = ReadProviderFirstNameFromXML(xMapping, obrNode, xmlFieldNameFirstname);
            string[] longName = ReadMapped(xMapping, obrNode.Name, xmlFieldNameLongname, obrNode).Split(',');
            if (lastName == "" && firstName == "" && longName.Length == 2)
            {
                lastName = longName[0].Trim();
                firstName = longName[1].Trim();
            }
            if (lastName != "" && firstName != "")
            {
                ViewProvider provider = new ViewProviderFactory(objectContext).FindFirst("LastName = {0} AND FirstName = {1}", lastName, firstName);
                if (provider != null)
                    return provider.PersonUid;
            }
            if (DevelopersOnlyDebug)
                return ChooseRandomId(objectContext, "Provider", "PersonUid", externalId);
            errorMessage += " Could not find Provider with ExternalID '" + externalId + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider with Name '" + lastName + "', '" + firstName + "' exists. ";
            return Guid.Empty;
        }

        protected virtual string ReadProviderIdFromXML(XmlDocument xMapping, XmlNode obrNode, string xmlFieldNameproviderID)
        {
            return ReadMapped(xMapping, obrNode.Name, xmlFieldNameproviderID, obrNode);
        }

        protected virtual string ReadProviderLastNameFromXML(XmlDocument xMapping, XmlNode obrNode, string xmlFieldNameLastname, string LastName)
        {
            return ReadMapped(xMapping, obrNode.Name, xmlFieldNameLastname, obrNode);
        }

        protected virtual string ReadProviderFirstNameFromXML(XmlDocument xMapping, XmlNode obrNode, string xmlFieldNameFirstname)
        {
            return ReadMapped(xMapping, obrNode.Name, xmlFieldNameFirstname, obrNode);
        }

        /// <summary>A field of a segment through the partner's mapping ("" when unmapped or absent).</summary>
        protected string ReadMapped(XmlDocument xMapping, string segment, string fieldName, XmlNode node)
        {
            return CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(string.Format(@"//ORU/HL7Segment[@type = '{0}']/HL7FieldMapping[@FieldName = '{1}']", segment, fieldName), xMapping), node);
        }

        /// <summary>
        /// Sets a field and tells whether its stored text changed (a database null and an empty value
        /// count as equal).
        /// </summary>
        protected bool SetFieldAndCheckDifference(IEntityObject table, string dbFieldName, string value)
        {
            string stored = table.IsDBNullValue(dbFieldName) ? "" : table.GetProperty(dbFieldName).ToString();
            table.SetProperty(dbFieldName, value);
            return stored != (value ?? "");
        }

        /// <summary>
        /// A new or changed result needs approval again: the approval of the order's values is cleared.
        /// </summary>
        protected void SetObservationOrderApproval(ObservationOrder objOO)
        {
            foreach (ObservationValue value in objOO.ObservationValueObservationOrder)
            {
                value.ApproveDateNull = null;
                value.ApproveProvider = null;
            }
        }
    }
}
