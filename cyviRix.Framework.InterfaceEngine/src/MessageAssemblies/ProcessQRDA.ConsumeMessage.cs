using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Data;
using Neo.Controls;
using Neo.Core;
using Neo.Framework;
using Neo.Framework.DatabaseAccess;
using Neo.Utility;

using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.InterfaceEngine;
using ApplicationServer.Interfaces;

using cyviRix.Framework.InterfaceEngine.MessageAssemblies.Helpers;
using System.Globalization;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public partial class ProcessQRDA : CCDABatchImport, IInterfaceProcessor
    {
        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {
            // The attachment type name, the attachment content type and, with a leading dot, the
            // file extension all come from this value, so the lookup of an existing attachment
            // further down searches for the extension ".QRDA" to match what is written here.
            string attachmenttype = "QRDA";
            string rootElement;
            // Identity fields start as empty strings rather than null; when the document lacks
            // them, FindPatient is still called with empty values and the not-found message near
            // the end prints them as blanks.
            string medicalRecordNumber = "";
            StringBuilder errorMessages = new StringBuilder();
            string firstName = "";
            string lastName = "";
            string dateOfBirth = "";
            XmlNamespaceManager nsmgr = null;
            // The document is created outside the try so that it exists even when parsing fails;
            // DocumentElement is checked below before any patient data is read from it.
            XmlDocument errorValidateXML = new XmlDocument();
            errorValidateXML.XmlResolver = null;

            try
            {
                System.Xml.XmlReaderSettings readerSettings = new System.Xml.XmlReaderSettings();
                // Comments are skipped while reading, so they never appear as sibling nodes; the
                // NextSibling walks over structuredBody components and entries below rely on this.
                readerSettings.IgnoreComments = true;
                // The DTD is parsed, but with the resolver set to null no external DTD or entity
                // is fetched, so only what is inside the message text itself is used.
                readerSettings.DtdProcessing = System.Xml.DtdProcessing.Parse;
                readerSettings.XmlResolver = null;
                using (XmlReader xmlReader = XmlReader.Create(new System.IO.StringReader(message.XmlMessage), readerSettings))
                {
                    errorValidateXML.Load(xmlReader);
                }

                // The manager is created from the document's name table before the xmlns test, so
                // it exists even when the root has no xmlns attribute; in that case reading Value
                // throws, the empty catch swallows it and no prefixes are registered.
                nsmgr = new XmlNamespaceManager(errorValidateXML.NameTable);
                if (string.Compare(errorValidateXML.DocumentElement.Attributes["xmlns"].Value, "urn:hl7-org:v3", true) == 0)
                {
                    // The QRDA content sits in the HL7 v3 default namespace, and XPath 1.0 cannot
                    // match default-namespace elements without a prefix, which is why every query
                    // below uses the HL7: prefix bound here.
                    nsmgr.AddNamespace("HL7", "urn:hl7-org:v3");
                    // The sdtc prefix is bound for XPath only; attribute lookups such as
                    // Attributes["sdtc:valueSet"] below match by the literal qualified name and do
                    // not go through this manager.
                    nsmgr.AddNamespace("sdtc", "urn:hl7-org:sdtc");
                }
            }
            catch (Exception)
            {
            }

            #region Get Patient Information for QRDA
            // DocumentElement is null when no document was loaded; the patient fields then stay
            // empty and the flow still goes on to FindPatient with those empty values.
            if (errorValidateXML.DocumentElement != null)
            {
                rootElement = errorValidateXML.DocumentElement.Name;

                // Only a root named ClinicalDocument, compared without regard to case, gets its
                // patient data and practice settings read; any other root leaves the identity
                // fields empty and practiceName unset.
                if (string.Compare(rootElement, "ClinicalDocument", true) == 0)
                {
                    #region QRDA_Document
                    attachmenttype = "QRDA";

                    // The medical record number is the extension of the first
                    // recordTarget/patientRole/id anywhere in the document; with several id
                    // elements only the first in document order is used.
                    XmlNode nodePatient = errorValidateXML.SelectSingleNode("//HL7:recordTarget/HL7:patientRole/HL7:id", nsmgr);
                    if (nodePatient != null && nodePatient.Attributes["extension"] != null)
                    {
                        medicalRecordNumber = nodePatient.Attributes["extension"].Value;
                    }

                    XmlNode patientNode = errorValidateXML.SelectSingleNode("//HL7:recordTarget/HL7:patientRole/HL7:patient", nsmgr);
                    if (patientNode != null)
                    {
                        // Only the first given element is taken, so a second given element, such
                        // as a middle name, is not read.
                        XmlNode nodeFirstName = patientNode.SelectSingleNode("HL7:name/HL7:given", nsmgr);
                        if (nodeFirstName != null)
                        {
                            firstName = nodeFirstName.InnerText;
                        }

                        XmlNode nodeLastName = patientNode.SelectSingleNode("HL7:name/HL7:family", nsmgr);
                        if (nodeLastName != null)
                        {
                            lastName = nodeLastName.InnerText;
                        }

                        XmlNode nodeDOB = patientNode.SelectSingleNode("HL7:birthTime", nsmgr);
                        // The value attribute must be present and non-empty; a birthTime carrying
                        // only a nullFlavor leaves dateOfBirth empty.
                        if (nodeDOB != null && nodeDOB.Attributes["value"] != null && nodeDOB.Attributes["value"].InnerText != "")
                        {
                            // The CDA timestamp is turned into yyyy/MM/dd by inserting slashes at
                            // positions 4 and 7; for example "19800515" becomes "1980/0515" and
                            // then "1980/05/15". A value shorter than six characters makes the
                            // second Insert throw, and this line is outside the try above.
                            dateOfBirth = nodeDOB.Attributes["value"].Value.Insert(4, "/").Insert(7, "/");
                            // A timestamp with a time part, such as "19800515083000", becomes
                            // "1980/05/15083000" after the inserts and is cut to its first ten
                            // characters, "1980/05/15".
                            if (dateOfBirth.Length > 10)
                            {
                                dateOfBirth = dateOfBirth.Substring(0, 10);
                            }
                        }
                    }

                    //Get the main practice settings in order to make the Address and Phone Type and Phone Number 
                    PracticeSettingsFactory practiceSettingsFactory = new PracticeSettingsFactory(objectContext);
                    // All practice settings are fetched and only the first one in the returned
                    // list is used; with none, practiceName keeps whatever value the field already
                    // held.
                    IEntityObjectList<PracticeSettings> ps = practiceSettingsFactory.FindAllObjects();
                    if (ps != null && ps.Count > 0)
                    {
                        PracticeSettings ps1 = ps[0];
                        // practiceName is a class field; it is passed to CreateFilter when a
                        // measure filter has to be created further down.
                        practiceName = ps1.Name;
                        if (ps1 != null)
                        {
                            // When the first practice's main address line is empty, fixed
                            // placeholder address and office phone values are written onto that
                            // settings object, which was loaded through objectContext, so later
                            // SaveChanges calls on that context can store them.
                            if (string.IsNullOrEmpty(ps1.MainAddress?.Address1))
                            {
                                ps1.MainAddress.Address1 = "100 Example Way";
                                ps1.MainAddress.Address2 = "Ste 100";
                                ps1.MainAddress.City = "Springfield";
                                ps1.MainAddress.State = "TX";
                                ps1.MainAddress.Zip = "00000";
                                ps1.MainPhone.PhoneNumber = "5555550100";
                                // The phone type is set both as a uid and as a display string so
                                // the two fields agree.
                                ps1.MainPhone.PhoneTypeUid = SystemGuid.PhoneType_Office;
                                ps1.MainPhone.PhoneType = "Office";
                            }
                        }
                    }

                    #endregion QRDA_Document
                }
            }
            #endregion

            bool sendAttachmentApproval = false;
            bool createPatient = false;
            XmlDocument fieldTable = new XmlDocument();
            fieldTable.XmlResolver = null;
            // The partner's field mapping table is optional; without it sendAttachmentApproval and
            // createPatient stay false and cqmVersion keeps its current value.
            if (message.HL7PartnerMessage != null && message.HL7PartnerMessage.FieldMappingTable != null && message.HL7PartnerMessage.FieldMappingTable != "")
            {
                // The table is XML text; a malformed table makes LoadXml throw, and this call is
                // not inside any try.
                fieldTable.LoadXml(message.HL7PartnerMessage.FieldMappingTable.ToString());
                // The variable receives the DoNotSendAttachmentApproval option; below, a true
                // value lets the attachment be stored even when no responsible provider uid was
                // resolved.
                sendAttachmentApproval = GetMessageOption(fieldTable, "DoNotSendAttachmentApproval");
                createPatient = GetMessageOption(fieldTable, "AutoCreatePatient");
                // cqmVersion is a class field rather than a local, so the value read here is
                // visible to the other members of the class called later.
                cqmVersion = GetMessageOptionValue(fieldTable, "CQMVersion");
            }
            #region Find Patient
            Patient newPatient = null;
            // Kept false and passed to the match targets as text, so FindPatient receives "False"
            // for the external id requirement.
            bool requirePatientExternalIdMatch = false;

            PatientMatchTargets patientmatch = new PatientMatchTargets();
            // The birth date key receives the yyyy/MM/dd string built above, or an empty string
            // when the document had no usable birthTime.
            patientmatch.KeyValuePairs["MedicalRecordNumber"] = medicalRecordNumber;
            patientmatch.KeyValuePairs["BirthDate"] = dateOfBirth;
            patientmatch.KeyValuePairs["LastName"] = lastName;
            patientmatch.KeyValuePairs["FirstName"] = firstName;
            patientmatch.KeyValuePairs["RequirePatientExternalIdMatch"] = Convert.ToString(requirePatientExternalIdMatch);

            // The object context is copied into the shared _objContext field before FindPatient
            // and the other helpers run, since those helpers are members of this class and can
            // reach it through the field.
            _objContext = objectContext;
            // FindPatient fills newPatient and the class field errorMessage through out
            // parameters; its return value and whether newPatient is null together choose one of
            // the paths described below.
            bool patientFound = FindPatient(patientmatch, out newPatient, out errorMessage, message.HL7Message);

            // When no patient matches (FindPatient gives true with a null patient), one is built
            // from the document and the entries below are imported for it. When matching fails
            // (duplicates or no data), the error is logged and the method returns below.
            if (!patientFound || newPatient == null)
            {
                 // The new patient is built from the same match targets plus the parsed document
                 // and namespace manager; it is built even on the failing path, just before that
                 // path returns.
                 newPatient = CreatePatientFromQRDA(patientmatch, errorValidateXML, nsmgr, objectContext, message.HL7Message);
            }

            // Only a matching failure returns here, logging the message FindPatient left in
            // errorMessage. A null newPatient after a successful match reaches the else branch at
            // the end instead.
            if (!patientFound)
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage, message.MessageType + message.MessageEvent, objectContext, message.HL7MessageUid));
                return;
            }
            #endregion

            #region Find The Provider From The QRDA Information
            if (newPatient != null)
            {
                // FindProvider returns a provider uid worked out from the document for this
                // patient; Guid.Empty or a uid with no provider both lead to a null lookup and the
                // creation attempt below.
                Guid responsibleProviderGuid = FindProvider(errorValidateXML, nsmgr, objectContext, newPatient);

                ProviderFactory providerFactory = new ProviderFactory(objectContext);
                // The uid is resolved to a Provider object through objectContext; only whether
                // that object exists decides if a provider is created.
                Provider responsibleProvider = providerFactory.FindObject(responsibleProviderGuid);

                if (responsibleProvider == null)
                {
                    // A provider is built from the parsed document when no existing one was found.
                    responsibleProvider = CreateProviderFromQRDA(errorValidateXML, nsmgr, objectContext);

                    // The uid is refreshed from the created provider so that the attachment test
                    // below sees it; if creation returned null the uid becomes Guid.Empty.
                    responsibleProviderGuid = responsibleProvider?.PersonUid ?? Guid.Empty;
                }

                // Without a provider the import stops before anything else is stored, because
                // every clinical entry below is recorded against responsibleProvider.PersonUid.
                if (responsibleProvider == null)
                {
                    // The message names the patient by the document's family and given names,
                    // which are empty if the document had none.
                    errorMessage = "Provider, Provider is not found as valid provider for Patient: " + lastName + "," + firstName;
                    logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage, message.MessageType + message.MessageEvent, objectContext, message.HL7MessageUid));
                    // The message status is set to InvalidMessagesStructure so it is not counted
                    // as processed.
                    HL7StatusAndError.ChangeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.InvalidMessagesStructure, string.Empty, 0, 0, ref errorMessage);

                    return;
                }

                #region Patient Attachment
                // The attachment is stored when a provider uid exists or when the
                // DoNotSendAttachmentApproval option is on; otherwise the else branch logs
                // errorMessage and returns before any clinical entry is read.
                if (responsibleProviderGuid != Guid.Empty || sendAttachmentApproval)
                {
                    UTF8Encoding encoding = new UTF8Encoding();
                    // The whole XML message text, not the parsed document, is stored as UTF-8
                    // bytes, so comments and formatting in the original text are kept in the
                    // attachment.
                    byte[] ByteMessageContent = encoding.GetBytes(message.XmlMessage);

                    ListAttachmentTypeFactory attachmentTypeFactory = new ListAttachmentTypeFactory(objectContext);
                    // The attachment type is found by name, or a new one named QRDA is created; a
                    // newly created type is used immediately below without an intermediate save.
                    ListAttachmentType attachmentType = attachmentTypeFactory.FindFirst(ListAttachmentType.Fields.Name + " = {0}", attachmenttype);

                    if (attachmentType == null)
                    {
                        // A type created here is given only its name.
                        attachmentType = attachmentTypeFactory.CreateObject();
                        attachmentType.Name = attachmenttype;
                    }
                    RelAttachmentGroupFactory attchGrpFactory = new RelAttachmentGroupFactory(objectContext);
                    // The patient's "QRDA Document" group of this type is looked up; when it
                    // exists, the import replaces the stored file content instead of adding
                    // another attachment.
                    RelAttachmentGroup attachmentGroupRelationship = attchGrpFactory.FindFirst("AttachmentGroup.Name = {0} And AttachmentGroup.AttachmentType.AttachmentTypeUid = {1} And Person.PersonUid = {2}", "QRDA Document", attachmentType.AttachmentTypeUid, newPatient.PersonUid);
                    if (attachmentGroupRelationship == null)
                    {
                        // First import for this patient: the group, its link to the patient's
                        // Person and the attachment itself are created together.
                        AttachmentGroup attachmentGroup = new AttachmentGroupFactory(objectContext).CreateObject();
                        attachmentGroup.AttachmentType = attachmentType;
                        attachmentGroup.Name = "QRDA Document";

                        attachmentGroupRelationship = new RelAttachmentGroupFactory(objectContext).CreateObject();
                        attachmentGroupRelationship.AttachmentGroup = attachmentGroup;
                        attachmentGroupRelationship.Person = newPatient.Person;

                        Attachment attachment = new AttachmentFactory(objectContext).CreateObject();
                        attachment.AttachmentGroup = attachmentGroup;
                        attachment.AttachmentType = attachmentType;
                        attachment.AttachmentContentSize = ByteMessageContent.Length;
                        attachment.RawAttachment.AttachmentContent = ByteMessageContent;
                        attachment.AttachmentContentType = attachmenttype;
                        attachment.FileExtension = "." + attachmenttype;
                        // The file name embeds the patient's names as they are now; for a patient
                        // Smith, John it is "QRDA Document_Smith_John" with extension ".QRDA".
                        attachment.FileName = "QRDA Document_" + newPatient.Person.LastName + "_" + newPatient.Person.FirstName;
                    }
                    else
                    {
                        // The existing file is found by type, group, the name built from the
                        // patient's current names and the ".QRDA" extension; if the patient's name
                        // has changed since the file was stored, nothing matches and the stored
                        // content is left as it was.
                        Attachment attachment = new AttachmentFactory(objectContext).FindFirst("AttachmentType.AttachmentTypeUid = {0} And AttachmentGroup.AttachmentGroupUid = {1} And FileName = {2} And FileExtension = {3}", attachmentType.AttachmentTypeUid, attachmentGroupRelationship.AttachmentGroup.AttachmentGroupUid, "QRDA Document_" + newPatient.Person.LastName + "_" + newPatient.Person.FirstName, ".QRDA");
                        if(attachment!=null)
                        {
                            // Size and content are replaced together so the stored size matches
                            // the new bytes.
                            attachment.AttachmentContentSize = ByteMessageContent.Length;
                            attachment.RawAttachment.AttachmentContent = ByteMessageContent;
                        }
                    }
                }
                else
                {
                    // errorMessage here still holds whatever FindPatient left in it, since nothing
                    // on this path has assigned it since.
                    logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage, message.MessageType + message.MessageEvent, objectContext, message.HL7MessageUid));
                    HL7StatusAndError.ChangeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.InvalidMessagesStructure, string.Empty, 0, 0, ref errorMessage);

                    return;
                }
                #endregion

                #region Create The Filter For CMS
                // The measure reference is read from the first entry of the first structuredBody
                // component; the document must have that component with a section/entry in it, or
                // the chained SelectSingleNode call throws on null.
                XmlNode nodeMeasureID = errorValidateXML.SelectSingleNode("//HL7:component/HL7:structuredBody/HL7:component", nsmgr).SelectSingleNode("HL7:section/HL7:entry", nsmgr);
                // The setId root of the external document in that first entry identifies the
                // measure; an entry whose first child lacks reference/externalDocument/setId
                // leaves measureUid unchanged.
                XmlNode nodeExteranalDocument = nodeMeasureID.FirstChild.SelectSingleNode("HL7:reference/HL7:externalDocument/HL7:setId", nsmgr);
                if (nodeExteranalDocument != null && nodeExteranalDocument.Attributes["root"] != null && nodeExteranalDocument.Attributes["root"].InnerText != "")
                {
                    // measureUid and measureNumber are class fields, so the values set here are
                    // shared with the other members of the class.
                    measureUid = nodeExteranalDocument.Attributes["root"].InnerText;
                    if (!string.IsNullOrEmpty(measureUid))
                    {
                        // The stored procedure maps the measure uid to a CMS number, with the uid
                        // as its only parameter.
                        DataSet ds = objectContext.DbDataStore.FetchDataSet("ProcessQRDA_GetCMSNumber", "@MeasureUID", measureUid);
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // Every row overwrites measureNumber, so when several rows come back
                            // the last one wins; with no rows the field keeps its previous value.
                            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                            {
                                measureNumber = ds.Tables[0].Rows[i]["CMSNumber"].ToString();
                            }
                        }
                    }
                }

                if (!string.IsNullOrEmpty(measureNumber))
                {
                    // A filter is looked up by ExternalID equal to the CMS number, and
                    // CreateFilter is called only when no filter with that ExternalID exists yet.
                    ListFilter list = new ListFilterFactory(objectContext).FindFirst(ListFilter.Fields.ExternalID + " = {0}", measureNumber);
                    if (list == null)
                    {
                        // The filter is built from the practice name read earlier, the responsible
                        // provider and the CMS number.
                        CreateFilter(objectContext, practiceName, responsibleProvider, measureNumber);
                    }
                }
                #endregion

                #region Encounters
                // The patient data section is reached by skipping two siblings from the first
                // structuredBody component, so it must be the second sibling after the measure
                // section. Comments are dropped when the document is loaded, so they are not
                // counted among those siblings.
                XmlNode node = errorValidateXML.SelectSingleNode("//HL7:component/HL7:structuredBody/HL7:component", nsmgr).NextSibling.NextSibling.SelectSingleNode("HL7:section/HL7:entry", nsmgr);

                #region Encounter
                // First pass: only Encounter Performed entries are imported, each saved straight
                // away, so every encounter of the document exists before any other entry is
                // processed in the second pass.
                while (node != null)
                {
                    if (node.FirstChild != null)
                    {
                        // Only the first templateId of the entry's first child is checked here,
                        // unlike the second pass, which also looks at that child's next sibling.
                        XmlNode templateID = node.FirstChild.SelectSingleNode("HL7:templateId", nsmgr);
                        if (templateID?.Attributes["root"] != null && templateID.Attributes["root"].InnerText != "")
                        {
                            string templateRoot = templateID.Attributes["root"].Value;

                            if (templateRoot == "2.16.840.1.113883.10.20.22.4.49")
                            {
                                XmlNode childNode = node.FirstChild;
                                CreateEncounter(objectContext, nsmgr, childNode, newPatient.PersonUid, responsibleProvider.PersonUid);
                                if (!objectContext.Equals(null))
                                {
                                    objectContext.SaveChanges(true, 30, null, null);
                                }
                            }
                        }
                    }
                    // Entries are walked through NextSibling, so every following sibling of the
                    // first entry in that section is visited, whatever its element name.
                    node = node.NextSibling;
                }
                #endregion Encounter

                // The node is reset to the first entry of the same section for the second pass
                // over all entries.
                node = errorValidateXML.SelectSingleNode("//HL7:component/HL7:structuredBody/HL7:component", nsmgr).NextSibling.NextSibling.SelectSingleNode("HL7:section/HL7:entry", nsmgr);

                // errorMessage is cleared so that FindPatient's earlier text is not counted as an
                // unhandled-template report when the loop ends.
                errorMessage = "";

                #region All the other templates
                while (node != null)
                {
                    if (node.FirstChild != null)
                    {
                        // The template id is taken from the entry's first child, or from that
                        // child's next sibling when the first child has none; that next sibling
                        // must exist when the fallback is needed.
                        XmlNode templateID = node.FirstChild.SelectSingleNode("HL7:templateId", nsmgr)
                                            ?? node.FirstChild.NextSibling.SelectSingleNode("HL7:templateId", nsmgr);
                        if (templateID?.Attributes["root"] != null
                            && templateID.Attributes["root"].InnerText != "")
                        {
                            string templateRoot = templateID.Attributes["root"].Value;

                            string parentRoot;
                            // parentRoot is the root attribute of the node two siblings after the
                            // chosen templateId, or null when that node has no root; only the
                            // Medication History case uses it.
                            if (templateID.NextSibling.NextSibling.Attributes != null && templateID.NextSibling.NextSibling.Attributes["root"] != null)
                            {
                                parentRoot = templateID.NextSibling.NextSibling.Attributes["root"].Value;
                            }
                            else
                            {
                                parentRoot = null;
                            }

                            // Declared once for the whole switch and reused by the cases; each
                            // case assigns them before reading them.
                            ListProcedure listProcedure;
                            ListLaboratoryOrder laborder;

                            #region Code based on Template
                            switch (templateRoot)
                            {
                                // Encounters were already created in the first pass, so they are
                                // skipped here and do not fall to the default case that reports
                                // unknown templates.
                                case "2.16.840.1.113883.10.20.22.4.49":
                                    #region 2.16.840.1.113883.10.20.22.4.49 (Encounter Performed)
                                    break;
                                #endregion

                                case "2.16.840.1.113883.10.20.24.3.55":
                                    #region 2.16.840.1.113883.10.20.24.3.55 (Insurance Policy Activity/Payer)

                                    {
                                        // The low date is required and the high date is optional.
                                        // Low and high are both searched from the entry.
                                        var lowNode = node.SelectSingleNode("HL7:observation/HL7:effectiveTime/HL7:low", nsmgr);
                                        var highNode = node.SelectSingleNode("HL7:observation/HL7:effectiveTime/HL7:high", nsmgr);

                                        // Without a low date the entry is dropped before any
                                        // payer, plan or coverage record is looked up or created.
                                        if (lowNode == null || lowNode.Attributes["value"] == null)
                                        {
                                            break;
                                        }

                                        // Same conversion as the birth date: "20200101" gives
                                        // "2020/01/01", and longer timestamps are cut to the first
                                        // ten characters after the slashes are inserted.
                                        var effectiveDate = lowNode.Attributes["value"].Value.Insert(4, "/")
                                                                                   .Insert(7, "/");
                                        if (effectiveDate.Length > 10)
                                        {
                                            effectiveDate = effectiveDate.Substring(0, 10);
                                        }
                                        // Convert.ToDateTime parses with the current culture; a
                                        // string that is not a valid date throws, and nothing in
                                        // this method catches it.
                                        DateTime elEffectiveDate = Convert.ToDateTime(effectiveDate);
                                        // DateTime.MinValue marks a coverage with no high date and
                                        // is tested below before any expiration date is written.
                                        DateTime DT_expirationDate = DateTime.MinValue;
                                        if (highNode != null && highNode.Attributes["value"] != null && highNode.Attributes["value"].InnerText != "")
                                        {
                                            string expirationDate = highNode.Attributes["value"].Value.Insert(4, "/")
                                                                                 .Insert(7, "/");
                                            if (expirationDate.Length > 10)
                                            {
                                                expirationDate = expirationDate.Substring(0, 10);
                                            }
                                            DT_expirationDate  = Convert.ToDateTime(expirationDate);
                                        }

                                        // The payer code comes from the observation's value
                                        // element; an entry without a code attribute is skipped.
                                        var payerNode = node.SelectSingleNode("HL7:observation/HL7:value", nsmgr);
                                        if (payerNode == null || payerNode.Attributes["code"] == null)
                                        {
                                            break;
                                        }

                                        InsuranceCarrier insuranceCarrier = null;
                                        InsuranceCarrierFactory insuranceCarrierFactory = new InsuranceCarrierFactory(objectContext);
                                        InsurancePlanFactory insurancePlanFactory = new InsurancePlanFactory(objectContext);
                                        PersonInsurancePlanFactory personInsurancePlanFactory = new PersonInsurancePlanFactory(objectContext);
                                        AccountInsuranceFactory accountInsuranceFactory = new AccountInsuranceFactory(objectContext);
                                        AccountPeriodFactory accountPeriodFactory = new AccountPeriodFactory(objectContext);
                                        var code = payerNode.Attributes["code"].InnerText;
                                        // Only the first character of the payer code selects the
                                        // carrier group; for example code "349" has prefix "3" and
                                        // maps to the "Other Government" carrier. An empty code
                                        // makes Substring throw.
                                        var prefix = code.Substring(0, 1);
                                        // Payer source records are keyed by the full code, so
                                        // codes with the same prefix share a carrier but each gets
                                        // its own payer source and, below, its own insurance plan.
                                        var lstPayerSource = new ListPayerTypologySourceFactory(objectContext).FindFirst(
                                            ListPayerTypologySource.Fields.Code + " = {0}", code);
                                        if (lstPayerSource == null)
                                        {
                                            // A new payer source is created only for a code seen
                                            // for the first time; its name is then taken from the
                                            // carrier chosen by the prefix.
                                            lstPayerSource = new ListPayerTypologySourceFactory(objectContext).CreateObject();
                                            lstPayerSource.Code = code;
                                            if (!string.IsNullOrEmpty(prefix))
                                            {
                                                // Each digit from 1 to 9 maps to one carrier whose
                                                // ExternalID is a fixed payer category name; the
                                                // carrier is reused when one with that ExternalID
                                                // exists and created otherwise. Any other first
                                                // character leaves the carrier null.
                                                switch (prefix)
                                                {
                                                    case "1":
                                                        insuranceCarrier = insuranceCarrierFactory.FindFirst(InsuranceCarrier.Fields.ExternalID + "= {0} ", "Medicare");
                                                        if (insuranceCarrier == null)
                                                        {
                                                            insuranceCarrier = insuranceCarrierFactory.CreateObject();
                                                            insuranceCarrier.ExternalID = "Medicare";
                                                        }
                                                        break;
                                                    case "2":
                                                        insuranceCarrier = insuranceCarrierFactory.FindFirst(InsuranceCarrier.Fields.ExternalID + "= {0} ", "Medicaid");
                                                        if (insuranceCarrier == null)
                                                        {
                                                            insuranceCarrier = insuranceCarrierFactory.CreateObject();
                                                            insuranceCarrier.ExternalID = "Medicaid";
                                                        }
                                                        break;
                                                    case "3":
                                                        insuranceCarrier = insuranceCarrierFactory.FindFirst(InsuranceCarrier.Fields.ExternalID + "= {0} ", "Other Government");
                                                        if (insuranceCarrier == null)
                                                        {
                                                            insuranceCarrier = insuranceCarrierFactory.CreateObject();
                                                            insuranceCarrier.ExternalID = "Other Government";
                                                        }
                                                        break;
                                                    case "4":
                                                        insuranceCarrier = insuranceCarrierFactory.FindFirst(InsuranceCarrier.Fields.ExternalID + "= {0} ", "Department of Corrections");
                                                        if (insuranceCarrier == null)
                                                        {
                                                            insuranceCarrier = insuranceCarrierFactory.CreateObject();
                                                            insuranceCarrier.ExternalID = "Department of Corrections";
                                                        }
                                                        break;
                                                    case "5":
                                                        insuranceCarrier = insuranceCarrierFactory.FindFirst(InsuranceCarrier.Fields.ExternalID + "= {0} ", "Private Insurance");
                                                        if (insuranceCarrier == null)
                                                        {
                                                            insuranceCarrier = insuranceCarrierFactory.CreateObject();
                                                            insuranceCarrier.ExternalID = "Private Insurance";
                                                        }
                                                        break;
                                                    case "6":
                                                        insuranceCarrier = insuranceCarrierFactory.FindFirst(InsuranceCarrier.Fields.ExternalID + "= {0} ", "BCBS");
                                                        if (insuranceCarrier == null)
                                                        {
                                                            insuranceCarrier = insuranceCarrierFactory.CreateObject();
                                                            insuranceCarrier.ExternalID = "BCBS";
                                                        }
                                                        break;
                                                    case "7":
                                                        insuranceCarrier = insuranceCarrierFactory.FindFirst(InsuranceCarrier.Fields.ExternalID + "= {0} ", "Unspecified Care");
                                                        if (insuranceCarrier == null)
                                                        {
                                                            insuranceCarrier = insuranceCarrierFactory.CreateObject();
                                                            insuranceCarrier.ExternalID = "Unspecified Care";
                                                        }
                                                        break;
                                                    case "8":
                                                        insuranceCarrier = insuranceCarrierFactory.FindFirst(InsuranceCarrier.Fields.ExternalID + "= {0} ", "No Outside Payment");
                                                        if (insuranceCarrier == null)
                                                        {
                                                            insuranceCarrier = insuranceCarrierFactory.CreateObject();
                                                            insuranceCarrier.ExternalID = "No Outside Payment";
                                                        }
                                                        break;
                                                    case "9":
                                                        insuranceCarrier = insuranceCarrierFactory.FindFirst(InsuranceCarrier.Fields.ExternalID + "= {0} ", "Miscellaneous/Other");
                                                        if (insuranceCarrier == null)
                                                        {
                                                            insuranceCarrier = insuranceCarrierFactory.CreateObject();
                                                            insuranceCarrier.ExternalID = "Miscellaneous/Other";
                                                        }
                                                        break;
                                                }

                                                // The new payer source is named after the carrier's
                                                // ExternalID, which is how the lookup below finds
                                                // the carrier again when this code reappears in a
                                                // later document.
                                                if (insuranceCarrier != null)
                                                {
                                                    lstPayerSource.Name = insuranceCarrier.ExternalID;
                                                }
                                            }

                                        }
                                        // Reached for payer codes already known, or for new codes
                                        // whose prefix matched no carrier: the carrier is first
                                        // searched by the payer source's name.
                                        if (insuranceCarrier == null)
                                        {
                                            insuranceCarrier = insuranceCarrierFactory.FindFirst(InsuranceCarrier.Fields.ExternalID + " = {0}", lstPayerSource.Name);
                                            if(insuranceCarrier == null)
                                            {
                                                // When no carrier has the payer source's name, the
                                                // same prefix table is applied again to find or
                                                // create the carrier.
                                                switch (prefix)
                                                {
                                                    case "1":
                                                        insuranceCarrier = insuranceCarrierFactory.FindFirst(InsuranceCarrier.Fields.ExternalID + "= {0} ", "Medicare");
                                                        if (insuranceCarrier == null)
                                                        {
                                                            insuranceCarrier = insuranceCarrierFactory.CreateObject();
                                                            insuranceCarrier.ExternalID = "Medicare";
                                                        }
                                                        break;
                                                    case "2":
                                                        insuranceCarrier = insuranceCarrierFactory.FindFirst(InsuranceCarrier.Fields.ExternalID + "= {0} ", "Medicaid");
                                                        if (insuranceCarrier == null)
                                                        {
                                                            insuranceCarrier = insuranceCarrierFactory.CreateObject();
                                                            insuranceCarrier.ExternalID = "Medicaid";
                                                        }
                                                        break;
                                                    case "3":
                                                        insuranceCarrier = insuranceCarrierFactory.FindFirst(InsuranceCarrier.Fields.ExternalID + "= {0} ", "Other Government");
                                                        if (insuranceCarrier == null)
                                                        {
                                                            insuranceCarrier = insuranceCarrierFactory.CreateObject();
                                                            insuranceCarrier.ExternalID = "Other Government";
                                                        }
                                                        break;
                                                    case "4":
                                                        insuranceCarrier = insuranceCarrierFactory.FindFirst(InsuranceCarrier.Fields.ExternalID + "= {0} ", "Department of Corrections");
                                                        if (insuranceCarrier == null)
                                                        {
                                                            insuranceCarrier = insuranceCarrierFactory.CreateObject();
                                                            insuranceCarrier.ExternalID = "Department of Corrections";
                                                        }
                                                        break;
                                                    case "5":
                                                        insuranceCarrier = insuranceCarrierFactory.FindFirst(InsuranceCarrier.Fields.ExternalID + "= {0} ", "Private Insurance");
                                                        if (insuranceCarrier == null)
                                                        {
                                                            insuranceCarrier = insuranceCarrierFactory.CreateObject();
                                                            insuranceCarrier.ExternalID = "Private Insurance";
                                                        }
                                                        break;
                                                    case "6":
                                                        insuranceCarrier = insuranceCarrierFactory.FindFirst(InsuranceCarrier.Fields.ExternalID + "= {0} ", "BCBS");
                                                        if (insuranceCarrier == null)
                                                        {
                                                            insuranceCarrier = insuranceCarrierFactory.CreateObject();
                                                            insuranceCarrier.ExternalID = "BCBS";
                                                        }
                                                        break;
                                                    case "7":
                                                        insuranceCarrier = insuranceCarrierFactory.FindFirst(InsuranceCarrier.Fields.ExternalID + "= {0} ", "Unspecified Care");
                                                        if (insuranceCarrier == null)
                                                        {
                                                            insuranceCarrier = insuranceCarrierFactory.CreateObject();
                                                            insuranceCarrier.ExternalID = "Unspecified Care";
                                                        }
                                                        break;
                                                    case "8":
                                                        insuranceCarrier = insuranceCarrierFactory.FindFirst(InsuranceCarrier.Fields.ExternalID + "= {0} ", "No Outside Payment");
                                                        if (insuranceCarrier == null)
                                                        {
                                                            insuranceCarrier = insuranceCarrierFactory.CreateObject();
                                                            insuranceCarrier.ExternalID = "No Outside Payment";
                                                        }
                                                        break;
                                                    case "9":
                                                        insuranceCarrier = insuranceCarrierFactory.FindFirst(InsuranceCarrier.Fields.ExternalID + "= {0} ", "Miscellaneous/Other");
                                                        if (insuranceCarrier == null)
                                                        {
                                                            insuranceCarrier = insuranceCarrierFactory.CreateObject();
                                                            insuranceCarrier.ExternalID = "Miscellaneous/Other";
                                                        }
                                                        break;
                                                }
                                            }
                                        }

                                        // An unmatched prefix leaves the carrier null, so the
                                        // entry stops here; a payer source created for that code
                                        // has already been created by then.
                                        if (lstPayerSource == null || insuranceCarrier == null)
                                        {
                                            break;
                                        }

                                        // The carrier's corporation gets the carrier's ExternalID
                                        // as both its name and external id, for example "Medicare"
                                        // for prefix 1.
                                        insuranceCarrier.Corporation.Name = insuranceCarrier.ExternalID;
                                        insuranceCarrier.Corporation.ExternalID = insuranceCarrier.ExternalID;

                                        // One insurance plan is looked up per payer source uid, so
                                        // the same payer code in another document reuses the plan.
                                        InsurancePlan insurancePlan = insurancePlanFactory.FindFirst(InsurancePlan.Fields.PayerTypologySourceUid + " = {0}", lstPayerSource.PayerTypologySourceUid);
                                        if (insurancePlan == null)
                                        {
                                            // A new plan is tied to the carrier's corporation uid,
                                            // named after the carrier, marked as having no
                                            // network, and set to take fee schedules, account
                                            // type, claim formats, code validation and the
                                            // referral rule from the carrier.
                                            insurancePlan = insurancePlanFactory.CreateObject();
                                            insurancePlan.InsuranceCarrierUid = insuranceCarrier.CorporationUid;
                                            insurancePlan.Name = insuranceCarrier.ExternalID ;
                                            insurancePlan.UseCarrierFeeSchedule = true;
                                            insurancePlan.UseCarrierAmountAllowedFeeSchedule = true;
                                            insurancePlan.UseInsuranceCarrierAccountType = true;
                                            insurancePlan.NoNetwork = true;
                                            insurancePlan.UseCarrierPaperClaimFormat = true;
                                            insurancePlan.UseCarrierElectronicClaimFormat = true;
                                            insurancePlan.UseCarrierCodeValidation = true;
                                            insurancePlan.UserCarrierReferralRequired = true;
                                            insurancePlan.PayerTypologySourceUid = lstPayerSource.PayerTypologySourceUid;
                                        }

                                        if (insurancePlan == null)
                                        {
                                            break;
                                        }

                                        if (insuranceCarrier == null)
                                        {
                                            insuranceCarrier = insurancePlan.InsuranceCarrier;
                                        }

                                        // The patient's coverage is matched on patient, plan and
                                        // effective date, so a second entry with the same low date
                                        // reuses it while a different low date creates another
                                        // coverage record.
                                        PersonInsurancePlan personInsurancePlan = personInsurancePlanFactory.FindFirst("PersonUid = {0} AND InsurancePlanUid = {1} AND EffectiveDate = {2}", newPatient.PersonUid, insurancePlan.InsurancePlanUid, elEffectiveDate);
                                        if (personInsurancePlan == null)
                                        {
                                            personInsurancePlan = personInsurancePlanFactory.CreateObject();
                                            personInsurancePlan.PersonUid = newPatient.PersonUid;
                                            personInsurancePlan.CorporationUid = insuranceCarrier.CorporationUid;
                                            personInsurancePlan.InsurancePlanUid = insurancePlan.InsurancePlanUid;
                                            personInsurancePlan.EffectiveDate = elEffectiveDate;
                                            // The member id is set from the patient's ExternalID
                                            // rather than from anything in the entry.
                                            personInsurancePlan.PlanMemberID = newPatient.ExternalID;
                                            if(DT_expirationDate != DateTime.MinValue)
                                            {
                                                personInsurancePlan.ExpirationDate = DT_expirationDate;
                                            }
                                        }

                                        if (personInsurancePlan == null)
                                        {
                                            break;
                                        }

                                        AccountPeriod accountPeriod = null;
                                        // Coverage is attached to the first account period of the
                                        // patient's main account; a patient without any account
                                        // period keeps the person plan but gets no account
                                        // insurance.
                                        if (newPatient.Person.MainAccount.AccountPeriodAccount != null && newPatient.Person.MainAccount.AccountPeriodAccount.Count > 0)
                                        {
                                            accountPeriod = newPatient.Person.MainAccount.AccountPeriodAccount.First();
                                        }

                                        if (accountPeriod == null)
                                        {
                                            break;
                                        }

                                        // The account period's dates are overwritten with this
                                        // entry's dates, so with several payer entries the last
                                        // one processed sets them.
                                        accountPeriod.EffectiveDate = elEffectiveDate;
                                        if(DT_expirationDate != DateTime.MinValue)
                                        {
                                            accountPeriod.ExpirationDate = DT_expirationDate;
                                        }
                                        // An existing link between this coverage and the account
                                        // period ends the case without creating another.
                                        AccountInsurance accountInsurance = accountInsuranceFactory.FindFirst("PersonInsurancePlanUid = {0} AND AccountPeriodUid = {1}", personInsurancePlan.PersonInsurancePlanUid, accountPeriod.AccountPeriodUid);
                                        if (accountInsurance != null)
                                        {
                                            break;
                                        }

                                        // The new link gets the Self relationship and display
                                        // order 1, whatever other coverage the period already has.
                                        accountInsurance = accountInsuranceFactory.CreateObject();
                                        accountInsurance.PersonInsurancePlanUid = personInsurancePlan.PersonInsurancePlanUid;
                                        accountInsurance.AccountPeriodUid = accountPeriod.AccountPeriodUid;
                                        accountInsurance.RelationshipUid = SystemGuid.Relationship_Self;
                                        accountInsurance.DisplayOrder = 1;
                                    }
                                    break;
                                #endregion

                                case "2.16.840.1.113883.10.20.22.4.79":
                                    #region 2.16.840.1.113883.10.20.22.4.79 (Date Of Death)

                                    {
                                        // The death entry is searched in the whole document rather
                                        // than under the current entry, so every entry with this
                                        // template sets the date from the first such entry in
                                        // document order.
                                        XmlNode nodeEntryDOD = errorValidateXML.SelectSingleNode("//HL7:entry/HL7:observation/HL7:templateId[@root= '2.16.840.1.113883.10.20.22.4.79']", nsmgr);
                                        DateTime Deathdate = DateTime.MinValue;
                                        if (nodeEntryDOD == null)
                                            break;

                                        // effectiveTime/low is read relative to the parent
                                        // observation of the templateId found above.
                                        XmlNode nodeEffectiveTime = nodeEntryDOD.ParentNode.SelectSingleNode("HL7:effectiveTime/HL7:low", nsmgr);
                                        if (nodeEffectiveTime == null || nodeEffectiveTime.Attributes["value"] == null)
                                            break;
                                        // The first twelve characters are parsed as yyyyMMddHHmm
                                        // in the invariant culture. For example, "20200110143000"
                                        // gives 2020-01-10 14:30, dropping seconds and time zone.
                                        // A shorter value, such as a date only, is parsed as given.
                                        string deathValue = nodeEffectiveTime.Attributes["value"].Value;
                                        // The parsed text must be 8, 10 or 12 digits to fit one of
                                        // the three formats; a value of 9 or 11 characters, or one
                                        // whose time zone falls within the first twelve
                                        // characters, throws FormatException.
                                        Deathdate = DateTime.ParseExact(deathValue.Substring(0, Math.Min(12, deathValue.Length)),
                                            new[] { "yyyyMMddHHmm", "yyyyMMddHH", "yyyyMMdd" }, System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None);
                                        // Only the death date on the patient's Person is set; no
                                        // other record is created for this template.
                                        newPatient.Person.Deathdate = Deathdate;
                                        break;
                                    }
                                #endregion

                                case "2.16.840.1.113883.10.20.22.4.3":
                                    #region 2.16.840.1.113883.10.20.22.4.3 (Problem Entry)
                                    {
                                        // node2 is the problem observation's own value, used only
                                        // when no ICD translation supplies a code.
                                        XmlNode node2 = node.FirstChild.SelectSingleNode("HL7:entryRelationship/HL7:observation/HL7:value", nsmgr);
                                        string icd9;
                                        string icd10;
                                        string displayName;
                                        icd9 = "";
                                        icd10 = "";
                                        displayName = "";

                                        ListDiagnosisFactory factory = new ListDiagnosisFactory(objectContext);
                                        ListDiagnosis diagnosisObject = null;

                                        // Translations are picked by code system: SNOMED CT
                                        // (2.16.840.1.113883.6.96), ICD-10-CM
                                        // (2.16.840.1.113883.6.90) and ICD-9-CM
                                        // (2.16.840.1.113883.6.103).
                                        XmlNode nodeSNOMEDValueSet = node.FirstChild.SelectSingleNode("HL7:entryRelationship/HL7:observation/HL7:value/HL7:translation[@codeSystem = '2.16.840.1.113883.6.96']", nsmgr);
                                        XmlNode nodeICD10ValueSet = node.FirstChild.SelectSingleNode("HL7:entryRelationship/HL7:observation/HL7:value/HL7:translation[@codeSystem = '2.16.840.1.113883.6.90']", nsmgr);
                                        XmlNode nodeICD9ValueSet = node.FirstChild.SelectSingleNode("HL7:entryRelationship/HL7:observation/HL7:value/HL7:translation[@codeSystem = '2.16.840.1.113883.6.103']", nsmgr);
                                        // Priority is the ICD-10 translation, then the ICD-9
                                        // translation; when either gives a code, the observation's
                                        // own value is not consulted.
                                        if (nodeICD10ValueSet != null && nodeICD10ValueSet.Attributes["code"] != null
                                             && nodeICD10ValueSet.Attributes["code"].Value != "")
                                        {
                                            string strValue = nodeICD10ValueSet.Attributes["code"].Value;
                                            icd10 = strValue;
                                        }
                                        else if (nodeICD9ValueSet != null && nodeICD9ValueSet.Attributes["code"] != null
                                           && nodeICD9ValueSet.Attributes["code"].Value != "")
                                        {
                                            string strValue = nodeICD9ValueSet.Attributes["code"].Value;
                                            icd9 = strValue;
                                        }
                                        else if (nodeSNOMEDValueSet != null && nodeSNOMEDValueSet.Attributes["code"] != null
                                          && nodeSNOMEDValueSet.Attributes["code"].Value != "")
                                        {
                                            string strValue = nodeSNOMEDValueSet.Attributes["code"].Value;
                                            var msdf = new MasterSnomedDescriptionFactory(objectContext);
                                            var msd = msdf.FindFirst(MasterSnomedDescription.Fields.conceptId + " = {0}", strValue);
                                        }

                                        // Only when no ICD code came from a translation does the
                                        // value's own code decide; for example code "E11.9" with
                                        // codeSystem 2.16.840.1.113883.6.90 sets icd10 to "E11.9".
                                        if (diagnosisObject == null && string.IsNullOrEmpty(icd10) && string.IsNullOrEmpty(icd9) && node2 != null
                                                && node2.Attributes["code"] != null && node2.Attributes["code"].InnerText != "")
                                        {
                                            string strValue = node2.Attributes["code"].Value;
                                            string codeSystem = node2.Attributes["codeSystem"].Value;

                                            switch (codeSystem)
                                            {
                                                case "2.16.840.1.113883.6.90":
                                                    icd10 = strValue;
                                                    break;
                                                case "2.16.840.1.113883.6.103":
                                                    // For ICD-9 the diagnosis list is searched only to
                                                    // get a display name; icd9 is set whether or not the
                                                    // code is in the list.
                                                    diagnosisObject = factory.FindFirst(ListDiagnosis.Fields.DiagnosisCode9 + " = {0}",
                                                                                 strValue);
                                                    if (diagnosisObject != null)
                                                    {
                                                        icd9 = strValue;
                                                        displayName = diagnosisObject.Name;
                                                    }
                                                    icd9 = strValue;
                                                    break;
                                                case "2.16.840.1.113883.6.96":
                                                    // A SNOMED CT value is handled on its own: the
                                                    // concept must be in the SNOMED description table,
                                                    // and its term becomes the diagnosis name given to
                                                    // CreateDiagnosisFromSnomed. icd9 and icd10 stay
                                                    // empty, so the test below ends the case without
                                                    // calling CreateDiagnosis.
                                                    var msdf = new MasterSnomedDescriptionFactory(objectContext);
                                                    var msd = msdf.FindFirst(MasterSnomedDescription.Fields.conceptId + " = {0}", strValue);
                                                    if (msd != null)
                                                    {
                                                        CreateDiagnosisFromSnomed(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, msd.term, strValue, null);
                                                    }
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }

                                        // Without an ICD code no diagnosis is created here; this
                                        // includes value code systems the switch does not list.
                                        if (string.IsNullOrEmpty(icd10) && string.IsNullOrEmpty(icd9))
                                            break;

                                        // The default name is used for every ICD-10 code and for
                                        // ICD-9 codes not found in the diagnosis list.
                                        if (string.IsNullOrEmpty(displayName))
                                        {
                                            displayName = "Description Not Available";
                                        }
                                        // CreateDiagnosis receives the entry's first child, the
                                        // problem act, while the SNOMED path above receives the
                                        // entry node itself.
                                        CreateDiagnosis(objectContext, node.FirstChild, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, displayName, icd9, icd10, null);
                                        break;
                                    }
                                #endregion

                                case "2.16.840.1.113883.10.20.22.4.16":
                                    #region 2.16.840.1.113883.10.20.22.4.16 (Medication History)

                                    // Medication History is the only case that passes parentRoot.
                                    CreateMedicationHistory(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, parentRoot);

                                    break;
                                #endregion

                                case "2.16.840.1.113883.10.20.24.3.105":
                                    #region 2.16.840.1.113883.10.20.24.3.105 (Medication Active)
                                    {
                                        // The active medication is read from the entry's act child
                                        // and passed with true; the discharge case below passes
                                        // the entry itself with false.
                                        var activemedEntry = node.SelectSingleNode("HL7:act", nsmgr);
                                        if (activemedEntry == null) break;

                                        CreateMedicationOrdered(objectContext, activemedEntry, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, true);

                                        break;
                                    }
                                #endregion

                                case "2.16.840.1.113883.10.20.22.4.42":
                                    #region 2.16.840.1.113883.10.20.22.4.42 (Medication Discharge)

                                    CreateMedicationOrdered(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, false);

                                    break;
                                #endregion

                                case "2.16.840.1.113883.10.20.24.3.139":
                                    #region 2.16.840.1.113883.10.20.24.3.139 (Medication Administered)

                                    CreateMedicationAdministered(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid);

                                    break;
                                #endregion

                                case "2.16.840.1.113883.10.20.24.3.64":
                                    #region 2.16.840.1.113883.10.20.24.3.64 (Procedure Performed)
                                    {
                                        string description = null;
                                        // Procedure lookups try SNOMED CT first and CPT second;
                                        // the first non-null result is used.
                                        listProcedure = GetProcedureFromSnomed(objectContext, node, nsmgr);
                                        if (listProcedure == null)
                                        {
                                            listProcedure = GetProceudureFromCPT(objectContext, node, nsmgr);
                                        }

                                        if (listProcedure != null)
                                        {
                                            CreateProcedureWithoutOrder(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, listProcedure, description);
                                            break;
                                        }

                                        // A negated procedure is recognised only by a code element
                                        // carrying both a nullFlavor and an sdtc:valueSet
                                        // attribute; the value set, not a code, then decides which
                                        // procedures are recorded as not done.
                                        var negationNode = node.FirstChild.SelectSingleNode("HL7:code", nsmgr);
                                        if (negationNode == null || negationNode.Attributes["nullFlavor"] == null || negationNode.Attributes["sdtc:valueSet"] == null)
                                        {
                                            break;
                                        }
                                        // GetProcedureFromNullFlavor can return several
                                        // procedures, and one negation record is created for each
                                        // of them.
                                        List<ListProcedure> negatedProcedures = GetProcedureFromNullFlavor(objectContext, negationNode, nsmgr);
                                        foreach (var no in negatedProcedures)
                                        {
                                            CreateNegationProcedure(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, no, null, true);
                                        }
                                        break;
                                    }
                                #endregion

                                case "2.16.840.1.113883.10.20.22.4.41":
                                    #region 2.16.840.1.113883.10.20.22.4.41 (Diagnostic Study Performed)
                                    {
                                        // Diagnostic studies add LOINC as a third lookup after
                                        // SNOMED CT and CPT.
                                        listProcedure = GetProcedureFromSnomed(objectContext, node, nsmgr);
                                        if (listProcedure == null)
                                        {
                                            listProcedure = GetProceudureFromCPT(objectContext, node, nsmgr);
                                        }
                                        if (listProcedure == null)
                                        {
                                            listProcedure = GetProcedureFromLOINC(objectContext, node, nsmgr);
                                        }

                                        if (listProcedure != null)
                                        {
                                            // GenerateObservationOrder is set on the procedure
                                            // list entry found above, not on a per-patient record,
                                            // before its laboratory order is looked up.
                                            listProcedure.GenerateObservationOrder = true;
                                            laborder = GetLaboratoryOrder(objectContext, listProcedure);
                                            // When no laboratory order is found the case ends; the
                                            // negation branch below is only for entries where no
                                            // procedure was found at all.
                                            if (laborder == null)
                                                break;

                                            CreateOrderedProcedure(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, listProcedure, laborder, false);
                                            break;
                                        }

                                        XmlNode negationNode = node.FirstChild.SelectSingleNode("HL7:code", nsmgr);
                                        if (negationNode == null || negationNode.Attributes["nullFlavor"] == null || negationNode.Attributes["sdtc:valueSet"] == null)
                                        {
                                            break;
                                        }
                                        List<ListProcedure> negatedProcedures = GetProcedureFromNullFlavor(objectContext, negationNode, nsmgr);
                                        foreach (var no in negatedProcedures)
                                        {
                                            CreateNegationProcedure(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, no, null, false);
                                        }
                                        break;
                                    }
                                #endregion

                                case "2.16.840.1.113883.10.20.22.4.12":
                                    #region 2.16.840.1.113883.10.20.22.4.12 (Procedure Activity Act)
                                    {
                                        // Same lookup chain as the diagnostic study, but the
                                        // result is recorded without an order and labelled
                                        // "Intervention".
                                        listProcedure = GetProcedureFromSnomed(objectContext, node, nsmgr);
                                        if (listProcedure == null)
                                        {
                                            listProcedure = GetProceudureFromCPT(objectContext, node, nsmgr);
                                        }
                                        if (listProcedure == null)
                                        {
                                            listProcedure = GetProcedureFromLOINC(objectContext, node, nsmgr);
                                        }

                                        if (listProcedure != null)
                                        {
                                            CreateProcedureWithoutOrder(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, listProcedure, "Intervention");
                                            break;
                                        }

                                        XmlNode negationNode = node.FirstChild.SelectSingleNode("HL7:code", nsmgr);
                                        if (negationNode == null || negationNode.Attributes["nullFlavor"] == null || negationNode.Attributes["sdtc:valueSet"] == null)
                                        {
                                            break;
                                        }
                                        List<ListProcedure> negatedProcedures = GetProcedureFromNullFlavor(objectContext, negationNode, nsmgr);
                                        foreach (var no in negatedProcedures)
                                        {
                                            // Negations of this template are passed the label
                                            // "nullFlavor" and true.
                                            CreateNegationProcedure(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, no, "nullFlavor", true);
                                        }
                                        break;
                                    }
                                #endregion

                                case "2.16.840.1.113883.10.20.22.4.39":
                                    #region 2.16.840.1.113883.10.20.22.4.39 (Plan of Care)
                                    {
                                        // Only the first code and the first entryRelationship of
                                        // the act are read.
                                        XmlNode planCodeNode = node.FirstChild.SelectSingleNode("HL7:code", nsmgr);
                                        XmlNode reasonNode = node.FirstChild.SelectSingleNode("HL7:entryRelationship", nsmgr);

                                        // An ICD-10 code on the plan itself becomes a diagnosis;
                                        // any other code system is treated as a planned procedure.
                                        if (planCodeNode != null && planCodeNode.Attributes["codeSystem"] != null && planCodeNode.Attributes["codeSystem"].InnerText.Equals("2.16.840.1.113883.6.90"))
                                        {
                                            string icd10 = planCodeNode.Attributes["code"].InnerText;
                                            CreateDiagnosis(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, "Description Not Available", "", icd10, null);
                                        }
                                        else
                                        {
                                            // Planned procedures here use SNOMED CT then LOINC,
                                            // without CPT; a procedure without a laboratory order
                                            // is skipped with no error report.
                                            listProcedure = GetProcedureFromSnomed(objectContext, node, nsmgr);
                                            if (listProcedure == null)
                                            {
                                                listProcedure = GetProcedureFromLOINC(objectContext, node, nsmgr);
                                            }

                                            if (listProcedure != null)
                                            {
                                                listProcedure.GenerateObservationOrder = true;
                                                laborder = GetLaboratoryOrder(objectContext, listProcedure);
                                                if (laborder != null)
                                                {
                                                    CreateOrderedProcedure(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, listProcedure, laborder, false);
                                                }
                                            }
                                            else
                                            {
                                                XmlNode negationNode = node.FirstChild.SelectSingleNode("HL7:code", nsmgr);
                                                if (negationNode != null && negationNode.Attributes["nullFlavor"] != null && negationNode.Attributes["sdtc:valueSet"] != null)
                                                {
                                                    List<ListProcedure> negatedProcedures = GetProcedureFromNullFlavor(objectContext, negationNode, nsmgr);
                                                    foreach (var no in negatedProcedures)
                                                    {
                                                        CreateNegationProcedure(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, no, "nullFlavor", false);
                                                    }
                                                }
                                            }
                                        }

                                        // The reason is handled after the plan code in every
                                        // branch, so one plan entry can create both a procedure or
                                        // diagnosis and a reason diagnosis.
                                        if (reasonNode == null || reasonNode.Attributes["typeCode"].Value != "RSON")
                                            break;

                                        XmlNode reasonTemplate = reasonNode.FirstChild.SelectSingleNode("HL7:templateId", nsmgr);
                                        XmlNode reasonValue = reasonNode.FirstChild.SelectSingleNode("HL7:value", nsmgr);
                                        // Only a reason whose template root is
                                        // 2.16.840.1.113883.10.20.24.3.88 is imported.
                                        if (reasonTemplate == null || reasonTemplate.Attributes["root"] == null || reasonTemplate.Attributes["root"].InnerText != "2.16.840.1.113883.10.20.24.3.88")
                                            break;

                                        string reasonCode = reasonValue.Attributes["code"].InnerText;
                                        // The reason's value code is passed in the ICD-10 position
                                        // with an empty ICD-9 code, whatever code system the value
                                        // uses.
                                        CreateDiagnosis(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, "Description Not Available", "", reasonCode, null);
                                        break;
                                    }
                                #endregion

                                case "2.16.840.1.113883.10.20.24.3.37":
                                    #region 2.16.840.1.113883.10.20.24.3.37 (Planned Observation)

                                    // Planned observations must resolve to a procedure with a
                                    // laboratory order; there is no negation path for this
                                    // template.
                                    listProcedure = GetProcedureFromSnomed(objectContext, node, nsmgr);
                                    if (listProcedure == null)
                                    {
                                        listProcedure = GetProcedureFromLOINC(objectContext, node, nsmgr);
                                    }
                                    if (listProcedure == null)
                                        break;
                                    listProcedure.GenerateObservationOrder = true;
                                    laborder = GetLaboratoryOrder(objectContext, listProcedure);
                                    if (laborder == null)
                                        break;

                                    CreateOrderedProcedure(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, listProcedure, laborder, false);

                                    break;
                                #endregion

                                case "2.16.840.1.113883.10.20.24.3.38":
                                    #region 2.16.840.1.113883.10.20.24.3.38 (Planned Intervention)

                                    listProcedure = GetProcedureFromSnomed(objectContext, node, nsmgr);
                                    if (listProcedure == null)
                                    {
                                        listProcedure = GetProcedureFromLOINC(objectContext, node, nsmgr);
                                    }
                                    if (listProcedure == null)
                                        break;
                                    listProcedure.GenerateObservationOrder = true;
                                    laborder = GetLaboratoryOrder(objectContext, listProcedure);
                                    if (laborder == null)
                                        break;

                                    // Planned interventions follow the same steps as planned
                                    // observations but pass true as the last argument to
                                    // CreateOrderedProcedure.
                                    CreateOrderedProcedure(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, listProcedure, laborder, true);

                                    break;
                                #endregion

                                case "2.16.840.1.113883.10.20.24.3.146":
                                    #region 2.16.840.1.113883.10.20.24.3.146 (Adverse Event)
                                    {
                                        // The adverse event's cause is the value of the first
                                        // nested observation; its code becomes the key of an
                                        // allergy question.
                                        XmlNode nodeAllergen1 = node.FirstChild.SelectSingleNode("HL7:entryRelationship/HL7:observation/HL7:value", nsmgr);
                                        if (nodeAllergen1 == null)
                                            break;

                                        ListQuestion allergyQuestion1 = null;
                                        string code = nodeAllergen1.Attributes["codeSystem"].Value;
                                        string code1 = nodeAllergen1.Attributes["code"].Value;
                                        if (code1 == null)
                                            break;

                                        // The existing question is searched by ExternalID and the
                                        // code; only when that finds nothing is a new one created.
                                        allergyQuestion1 = new ListQuestionFactory(objectContext).FindFirst(ListQuestion.Fields.ExternalID, code1);
                                        if (allergyQuestion1 == null)
                                        {
                                            FDB_DrugNameFactory fD_DrugNameFactory = new FDB_DrugNameFactory(objectContext);
                                            MedicationSIGFactory medicationSIGFactory = new MedicationSIGFactory(objectContext);

                                            // The name is taken from the drug name table by mnid,
                                            // else from a medication SIG by RXNORMCode, else a
                                            // fixed text.
                                            FDB_DrugName fD_DrugName = fD_DrugNameFactory.FindFirst(FDB_DrugName.Fields.mnid + " = {0}", code1);
                                            MedicationSIG medicationSIG = medicationSIGFactory.FindFirst(MedicationSIG.Fields.RXNORMCode, code1);

                                            allergyQuestion1 = new ListQuestionFactory(objectContext).CreateObject();
                                            allergyQuestion1.ExternalID = code1;
                                            // get the name of the allergy
                                            if (fD_DrugName != null)
                                            {
                                                allergyQuestion1.Name = fD_DrugName.Name;
                                            }
                                            else if (medicationSIG != null)
                                            {
                                                allergyQuestion1.Name = medicationSIG.Name;
                                            }
                                            else
                                            {
                                                allergyQuestion1.Name = "Adverse Event entry";
                                            }
                                            // New questions from this template go into the drug
                                            // allergy history group with a fixed answer group.
                                            allergyQuestion1.HistoryGroupUid = SystemGuid.HistoryGroupDrugAllergy;
                                            allergyQuestion1.AnswerGroupUid = Guid.Parse("00000000-0000-0000-0000-000000000016");
                                        }

                                        CreateAllergyIntolerance(objectContext, allergyQuestion1, nodeAllergen1, node, nsmgr, newPatient.PersonUid);

                                        break;
                                    }
                                #endregion

                                case "2.16.840.1.113883.10.20.24.3.90":
                                    #region 2.16.840.1.113883.10.20.24.3.90 (Allergies and Intolerances Concern)
                                    {
                                        // The concern is imported only when its act's second
                                        // templateId is 2.16.840.1.113883.10.20.24.3.147; a
                                        // concern with another or no second template is skipped
                                        // without an error report.
                                        XmlNode nodeAllergyConcern = node.FirstChild.SelectSingleNode("HL7:templateId[2]", nsmgr);
                                        ListQuestion ClinicalAlertQuestion = null;

                                        if (nodeAllergyConcern == null || nodeAllergyConcern.Attributes["root"] == null || string.IsNullOrEmpty(nodeAllergyConcern.Attributes["root"].Value))
                                            break;

                                        string nodeAllergyConcern1 = nodeAllergyConcern.Attributes["root"].Value;
                                        if (nodeAllergyConcern1 != "2.16.840.1.113883.10.20.24.3.147")
                                            break;

                                        // Allergen code and name are read from the participant's
                                        // playingEntity; both the code and its codeSystem must be
                                        // non-empty.
                                        XmlNode nodeAllergenCode = node.FirstChild.SelectSingleNode("HL7:participant/HL7:participantRole/HL7:playingEntity/HL7:code", nsmgr);
                                        XmlNode nodeAllergenName = node.FirstChild.SelectSingleNode("HL7:participant/HL7:participantRole/HL7:playingEntity/HL7:name", nsmgr);
                                        if (nodeAllergenCode == null || nodeAllergenCode.Attributes["codeSystem"] == null || string.IsNullOrEmpty(nodeAllergenCode.Attributes["codeSystem"].Value)
                                            || nodeAllergenCode.Attributes["code"] == null || string.IsNullOrEmpty(nodeAllergenCode.Attributes["code"].Value))
                                            break;

                                        string allergenCodeSystem = nodeAllergenCode.Attributes["codeSystem"].Value;
                                        string participantCode = nodeAllergenCode.Attributes["code"].Value;

                                        // SNOMED CT allergens are matched through the SNOMED
                                        // description table and grouped as food allergies; their
                                        // question is keyed by the description uid.
                                        if (allergenCodeSystem == "2.16.840.1.113883.6.96")
                                        {
                                            var msd = new MasterSnomedDescriptionFactory(objectContext).FindFirst(MasterSnomedDescription.Fields.conceptId + " = {0}", participantCode);
                                            if (msd == null)
                                            {
                                                break;
                                            }
                                            ClinicalAlertQuestion = new ListQuestionFactory(objectContext).FindFirst("DescriptionUid={0}", msd.DescriptionUid);
                                            if (ClinicalAlertQuestion == null)
                                            {
                                                ClinicalAlertQuestion = new ListQuestionFactory(objectContext).CreateObject();
                                                ClinicalAlertQuestion.Name = msd.term;
                                                ClinicalAlertQuestion.HistoryGroupUid = SystemGuid.HistoryGroupFoodAllergy;
                                                ClinicalAlertQuestion.AnswerGroupUid = Guid.Parse("00000000-0000-0000-0000-000000000016");
                                                ClinicalAlertQuestion.DescriptionUid = msd.DescriptionUid;
                                                ClinicalAlertQuestion.SnomedConceptID = participantCode;
                                            }
                                            CreateAllergyIntolerance(objectContext, ClinicalAlertQuestion, nodeAllergenCode, node, nsmgr, newPatient.PersonUid);
                                        }
                                        else if (allergenCodeSystem == "2.16.840.1.113883.12.292" || allergenCodeSystem == "2.16.840.1.113883.6.88")
                                        {
                                            // RxNorm (2.16.840.1.113883.6.88) and CVX
                                            // (2.16.840.1.113883.12.292) allergens are grouped as
                                            // drug allergies and need a name element, since a new
                                            // question takes its name from it.
                                            if (participantCode == null || nodeAllergenName == null)
                                                break;

                                            // These questions are keyed by ExternalID and the
                                            // code. Allergens with any other code system are not
                                            // imported.
                                            ClinicalAlertQuestion = new ListQuestionFactory(objectContext).FindFirst(ListQuestion.Fields.ExternalID, participantCode);
                                            if (ClinicalAlertQuestion == null)
                                            {
                                                ClinicalAlertQuestion = new ListQuestionFactory(objectContext).CreateObject();
                                                ClinicalAlertQuestion.ExternalID = participantCode;
                                                ClinicalAlertQuestion.Name = nodeAllergenName.InnerText;
                                                ClinicalAlertQuestion.HistoryGroupUid = SystemGuid.HistoryGroupDrugAllergy;
                                                ClinicalAlertQuestion.AnswerGroupUid = Guid.Parse("00000000-0000-0000-0000-000000000016");
                                            }
                                            CreateAllergyIntolerance(objectContext, ClinicalAlertQuestion, nodeAllergenCode, node, nsmgr, newPatient.PersonUid);
                                        }
                                        break;
                                    }
                                #endregion

                                case "2.16.840.1.113883.10.20.22.4.13":
                                    #region 2.16.840.1.113883.10.20.22.4.13 (Procedure Activity Observation: Vital Signs, Physical Exam, Diagnostic Study)
                                    {
                                        // The second templateId of the observation picks the
                                        // sub-type: 2.16.840.1.113883.10.20.24.3.59, .26 or .18;
                                        // any other value is reported in errorMessage.
                                        XmlNode VtalSignsCount = node.FirstChild.SelectSingleNode("HL7:templateId[2]", nsmgr);
                                        if (VtalSignsCount == null || VtalSignsCount.Attributes["root"] == null || string.IsNullOrEmpty(VtalSignsCount.Attributes["root"].Value))
                                            break;

                                        string VtalSignsCount1 = VtalSignsCount.Attributes["root"].Value;
                                        switch (VtalSignsCount1)
                                        {
                                            case "2.16.840.1.113883.10.20.24.3.59":
                                                {
                                                    XmlNode vitalSignNodeCode = node.FirstChild.SelectSingleNode("HL7:code", nsmgr);
                                                    XmlNode vitalSignNode = node.FirstChild.SelectSingleNode("HL7:value", nsmgr);
                                                    // bestQplusVitals chooses between the
                                                    // ordered-procedure path (true) and the vitals path
                                                    // (false).
                                                    bool bestQplusVitals = false;
                                                    if (vitalSignNodeCode != null && vitalSignNodeCode.Attributes["codeSystem"] != null &&
                                                          !string.IsNullOrEmpty(vitalSignNodeCode.Attributes["codeSystem"].Value))
                                                    {
                                                        string code1 = vitalSignNodeCode.Attributes["code"].Value;
                                                        // The flag starts true when the observation has a
                                                        // non-empty value attribute or the code element has
                                                        // a non-empty code.
                                                        if ((vitalSignNode != null && vitalSignNode.Attributes["value"] != null && !string.IsNullOrEmpty(vitalSignNode.Attributes["value"].Value)) || ((vitalSignNodeCode != null && vitalSignNodeCode.Attributes["code"] != null && !string.IsNullOrEmpty(vitalSignNodeCode.Attributes["code"].Value))))
                                                        {
                                                            bestQplusVitals = true;
                                                        }

                                                        if (code1 != null)
                                                        {
                                                            // Listed LOINC codes, such as 8480-6 and 8462-4 for
                                                            // blood pressure and 39156-5 for BMI, force the
                                                            // vitals path; for example code 8480-6 with a value
                                                            // creates vitals plus a LOINC procedure without an
                                                            // order.
                                                            switch (code1)
                                                            {
                                                                case "8480-6": //Systolic blood pressure
                                                                case "8462-4": //Diastolic blood pressure
                                                                case "59574-4":
                                                                case "3137-7":
                                                                case "18833-4":
                                                                case "29463-7":
                                                                case "3141-9":
                                                                case "3142-7":
                                                                case "59575-1":
                                                                case "59576-9":
                                                                case "8302-2":
                                                                case "8306-3":
                                                                case "8307-1":
                                                                case "8308-9":
                                                                case "8341-0":
                                                                case "8349-3":
                                                                case "8350-1":
                                                                case "8351-9":
                                                                case "39156-5": //BMI
                                                                    bestQplusVitals = false;
                                                                    break;
                                                            }
                                                        }
                                                        string codeSystem1 = vitalSignNodeCode.Attributes["codeSystem"].Value;
                                                        // Both branches end the case, so the negation
                                                        // handling after this block runs only when there is
                                                        // no code element or no non-empty codeSystem.
                                                        if (bestQplusVitals)
                                                        {
                                                            ListProcedure Product5 = null;
                                                            // A code outside the vitals list becomes an ordered
                                                            // procedure found by SNOMED CT or LOINC, which also
                                                            // needs a laboratory order.
                                                            Product5 = GetProcedureFromSnomed(objectContext, node, nsmgr);
                                                            if (Product5 == null)
                                                            {
                                                                Product5 = GetProcedureFromLOINC(objectContext, node, nsmgr);
                                                            }
                                                            if (Product5 == null)
                                                                break;

                                                            Product5.GenerateObservationOrder = true;

                                                            ListLaboratoryOrder labOrderM = GetLaboratoryOrder(objectContext, Product5);
                                                            if (labOrderM == null)
                                                                break;

                                                            // With a laboratory order the observation is
                                                            // imported as an ordered procedure with true as the
                                                            // last argument.
                                                            CreateOrderedProcedure(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, Product5, labOrderM, true);

                                                            break;
                                                        }
                                                        else
                                                        {
                                                            // Vitals are created before the procedure lookup, so
                                                            // they are stored even when no LOINC procedure
                                                            // matches the code.
                                                            CreateVitals(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid);

                                                            ListProcedure Product5 = null;
                                                            Product5 = GetProcedureFromLOINC(objectContext, node, nsmgr);

                                                            if (Product5 == null)
                                                                break;

                                                            // The LOINC procedure for a vital sign is stored
                                                            // without an order.
                                                            CreateProcedureWithoutOrder(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, Product5, null);

                                                            break;
                                                        }
                                                    }
                                                    // A nullFlavor code with an sdtc:valueSet records
                                                    // the exams from that value set as not done,
                                                    // labelled "Physical Exam".
                                                    XmlNode productNulFlavor4 = node.FirstChild.SelectSingleNode("HL7:code", nsmgr);
                                                    if (productNulFlavor4 == null || productNulFlavor4.Attributes["nullFlavor"] == null || productNulFlavor4.Attributes["sdtc:valueSet"] == null)
                                                    {
                                                        break;
                                                    }
                                                    List<ListProcedure> negatedProcedures4 = GetProcedureFromNullFlavor(objectContext, productNulFlavor4, nsmgr);
                                                    foreach (var no in negatedProcedures4)
                                                    {
                                                        CreateNegationProcedure(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, no, "Physical Exam", true);
                                                    }
                                                    break;
                                                }

                                            case "2.16.840.1.113883.10.20.24.3.26":
                                                {
                                                    // This sub-type uses LOINC alone and has no negation
                                                    // path.
                                                    listProcedure = GetProcedureFromLOINC(objectContext, node, nsmgr);
                                                    if (listProcedure == null)
                                                        break;

                                                    listProcedure.GenerateObservationOrder = true;
                                                    laborder = GetLaboratoryOrder(objectContext, listProcedure);
                                                    if (laborder == null)
                                                        break;

                                                    CreateOrderedProcedure(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, listProcedure, laborder, true);
                                                    break;
                                                }

                                            case "2.16.840.1.113883.10.20.24.3.18":
                                                {
                                                    // Diagnostic studies under this template try LOINC
                                                    // only, and fall back to negation with the label
                                                    // "Diagnostic Study" when no procedure is found.
                                                    listProcedure = GetProcedureFromLOINC(objectContext, node, nsmgr);
                                                    if (listProcedure == null)
                                                    {
                                                        XmlNode productNodeN = node.FirstChild.SelectSingleNode("HL7:code", nsmgr);
                                                        if (productNodeN == null || productNodeN.Attributes["nullFlavor"] == null || productNodeN.Attributes["sdtc:valueSet"] == null)
                                                        {
                                                            break;
                                                        }
                                                        List<ListProcedure> negatedProcedures5 = GetProcedureFromNullFlavor(objectContext, productNodeN, nsmgr);
                                                        foreach (var no in negatedProcedures5)
                                                        {
                                                            CreateNegationProcedure(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, no, "Diagnostic Study", true);
                                                        }
                                                        break;
                                                    }

                                                    listProcedure.GenerateObservationOrder = true;
                                                    laborder = GetLaboratoryOrder(objectContext, listProcedure);
                                                    if (laborder == null)
                                                        break;

                                                    CreateOrderedProcedure(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, listProcedure, laborder, true);
                                                    break;
                                                }

                                            default:
                                                // A line is appended in the
                                                // Patient|TemplateRoot|ParentRoot layout: for
                                                // patient Smith, John it reads "Smith,John|" plus
                                                // the second template root plus
                                                // "|2.16.840.1.113883.10.20.22.4.13"; any such line
                                                // ends the message as invalid.
                                                errorMessage = errorMessage + Environment.NewLine + newPatient.Person.LastName + "," + newPatient.Person.FirstName + "|" + VtalSignsCount1.ToString() + "|2.16.840.1.113883.10.20.22.4.13";
                                                break;
                                        }
                                        break;
                                    }
                                #endregion

                                case "2.16.840.1.113883.10.20.22.4.44":
                                    #region 2.16.840.1.113883.10.20.22.4.44 (Planned Observation / Laboratory Test)
                                    {
                                        // The second templateId must be
                                        // 2.16.840.1.113883.10.20.24.3.37 or
                                        // 2.16.840.1.113883.10.20.24.3.17 for the entry to be
                                        // imported; any other value is reported as unhandled.
                                        XmlNode labSignNode = node.FirstChild.SelectSingleNode("HL7:templateId[2]", nsmgr);
                                        if (labSignNode == null || labSignNode.Attributes["root"] == null || string.IsNullOrEmpty(labSignNode.Attributes["root"].Value))
                                            break;

                                        string labSignNode1 = labSignNode.Attributes["root"].Value;
                                        if (labSignNode1 == "2.16.840.1.113883.10.20.24.3.37" || labSignNode1 == "2.16.840.1.113883.10.20.24.3.17")
                                        {
                                            // Only LOINC is tried for laboratory tests.
                                            listProcedure = GetProcedureFromLOINC(objectContext, node, nsmgr);
                                            if (listProcedure != null)
                                            {
                                                listProcedure.GenerateObservationOrder = true;
                                                laborder = GetLaboratoryOrder(objectContext, listProcedure);
                                                if (laborder == null)
                                                    break;

                                                CreateOrderedProcedure(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, listProcedure, laborder, false);
                                                break;
                                            }

                                            XmlNode productNodeNulFlavor1 = node.FirstChild.SelectSingleNode("HL7:code", nsmgr);
                                            if (productNodeNulFlavor1 == null || productNodeNulFlavor1.Attributes["nullFlavor"] == null || productNodeNulFlavor1.Attributes["sdtc:valueSet"] == null)
                                            {
                                                break;
                                            }
                                            List<ListProcedure> negatedProcedures8 = GetProcedureFromNullFlavor(objectContext, productNodeNulFlavor1, nsmgr);
                                            foreach (var no in negatedProcedures8)
                                            {
                                                // Negated laboratory tests pass no label and false.
                                                CreateNegationProcedure(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, no, null, false);
                                            }
                                            break;
                                        }

                                        errorMessage = errorMessage + Environment.NewLine + newPatient.Person.LastName + "," + newPatient.Person.FirstName + "|" + labSignNode1.ToString() + "|2.16.840.1.113883.10.20.22.4.44";
                                        break;
                                    }
                                #endregion

                                case "2.16.840.1.113883.10.20.24.3.103":
                                    #region 2.16.840.1.113883.10.20.24.3.103 (Tobacco History)
                                    {
                                        // The tobacco value is read from the entry's observation
                                        // child and must be a SNOMED CT code found in the SNOMED
                                        // description table.
                                        XmlNode tobaccoValueNode = node.SelectSingleNode("HL7:observation/HL7:value", nsmgr);
                                        if (tobaccoValueNode == null || tobaccoValueNode.Attributes["codeSystem"] == null)
                                            break;

                                        string tobaccoCodeSystem = tobaccoValueNode.Attributes["codeSystem"].InnerText;
                                        // Contains is a substring test, so any codeSystem text
                                        // that includes 2.16.840.1.113883.6.96 passes.
                                        if (!tobaccoCodeSystem.Contains("2.16.840.1.113883.6.96") || tobaccoValueNode.Attributes["code"] == null)
                                            break;

                                        string tobaccoCode = tobaccoValueNode.Attributes["code"].InnerText;
                                        if (string.IsNullOrEmpty(tobaccoCode))
                                            break;

                                        MasterSnomedDescriptionFactory msdf = new MasterSnomedDescriptionFactory(objectContext);
                                        MasterSnomedDescription msd4 = msdf.FindFirst(MasterSnomedDescription.Fields.conceptId + " = {0}", tobaccoCode);
                                        if (msd4 == null)
                                            break;

                                        // The SNOMED term and code are passed together so the
                                        // history entry carries both.
                                        CreateTobaccoHistory(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, msd4.term, tobaccoCode);
                                        break;
                                    }
                                #endregion

                                #region Immunization

                                // Both immunization templates are handled identically.
                                case "2.16.840.1.113883.10.20.22.4.52":
                                case "2.16.840.1.113883.10.20.24.3.140":
                                    {
                                        ListProcedure Procedure = null;
                                        // A CVX-coded vaccine that maps to a procedure creates
                                        // both a procedure record and an immunization history
                                        // record.
                                        Procedure = GetProcedureFromCVX(objectContext, node, nsmgr);

                                        if (Procedure != null)
                                        {
                                            CreateProcedureWithoutOrder(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, Procedure, null);
                                            CreateImmunizationHistory(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, Procedure);
                                        }
                                        else
                                        {
                                            // The vaccine code is searched in three places in
                                            // turn: under a COMP entryRelationship of the first
                                            // child, under any entryRelationship of the first
                                            // child, then under the entry's own
                                            // substanceAdministration; the first one found is
                                            // tested for nullFlavor and sdtc:valueSet.
                                            XmlNode productNodeNulFlavor1 = node.FirstChild.SelectSingleNode("HL7:entryRelationship[@typeCode='COMP']/HL7:substanceAdministration/HL7:consumable/HL7:manufacturedProduct/HL7:manufacturedMaterial/HL7:code", nsmgr)
                                                ?? node.FirstChild.SelectSingleNode("HL7:entryRelationship/HL7:substanceAdministration/HL7:consumable/HL7:manufacturedProduct/HL7:manufacturedMaterial/HL7:code", nsmgr)
                                                ?? node.SelectSingleNode("HL7:substanceAdministration/HL7:consumable/HL7:manufacturedProduct/HL7:manufacturedMaterial/HL7:code", nsmgr);
                                            if (productNodeNulFlavor1 == null || productNodeNulFlavor1.Attributes["nullFlavor"] == null || productNodeNulFlavor1.Attributes["sdtc:valueSet"] == null)
                                            {
                                                break;
                                            }
                                            List<ListProcedure> negatedProcedures = GetProcedureFromNullFlavor(objectContext, productNodeNulFlavor1, nsmgr);
                                            foreach (var no in negatedProcedures)
                                            {
                                                CreateNegationProcedure(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, no, null, true);
                                            }
                                        }
                                        break;

                                    }
                                #endregion

                                case "2.16.840.1.113883.10.20.22.4.69":
                                    #region 2.16.840.1.113883.10.20.22.4.69 (Risk Assessment)
                                    {
                                        // Risk assessments try LOINC before SNOMED CT, the reverse
                                        // of most cases here.
                                        listProcedure = GetProcedureFromLOINC(objectContext, node, nsmgr);
                                        if (listProcedure == null)
                                        {
                                            listProcedure = GetProcedureFromSnomed(objectContext, node, nsmgr);
                                        }

                                        if (listProcedure != null)
                                        {
                                            CreateProcedureWithoutOrder(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, listProcedure, null);

                                            // When the assessment also carries a SNOMED CT result
                                            // value, a second procedure is recorded for that
                                            // value; without one the case ends after the first.
                                            XmlNode assessmentValue = node.FirstChild.SelectSingleNode("HL7:value", nsmgr);
                                            if (assessmentValue == null || assessmentValue.Attributes["code"] == null || assessmentValue.Attributes["codeSystem"] == null)
                                                break;

                                            string valueCode = assessmentValue.Attributes["code"].Value;
                                            string valueCodeSystem = assessmentValue.Attributes["codeSystem"].Value;
                                            ListProcedure resultProcedure = null;
                                            if (!valueCodeSystem.Contains("2.16.840.1.113883.6.96") || string.IsNullOrEmpty(valueCode))
                                                break;

                                            ListProcedureFactory procedureFactory = new ListProcedureFactory(objectContext);
                                            // The result procedure is first searched by Code equal
                                            // to the value code.
                                            resultProcedure = procedureFactory.FindFirst("Code = {0}", valueCode);
                                            // A missing result procedure is created only for an
                                            // all-digit code that is a known SNOMED concept; the
                                            // regex alone already excludes codes containing a
                                            // hyphen.
                                            if (resultProcedure == null && !valueCode.Contains("-") && Regex.IsMatch(valueCode, "^\\d+$"))
                                            {
                                                MasterSnomedDescriptionFactory msdf = new MasterSnomedDescriptionFactory(objectContext);
                                                MasterSnomedDescription msd = msdf.FindFirst(MasterSnomedDescription.Fields.conceptId + " = {0}", valueCode);
                                                if (msd != null)
                                                {
                                                    resultProcedure = procedureFactory.CreateObject();
                                                    resultProcedure.ExternalID = valueCode;
                                                    resultProcedure.Code = valueCode;
                                                    // Terms longer than 75 characters are cut to their
                                                    // first 74, while a term of exactly 75 is kept
                                                    // whole; for example an 80-character term keeps
                                                    // characters 0 to 73.
                                                    if (msd.term.Length > 75)
                                                    {
                                                        resultProcedure.ShortDescription = msd.term.Substring(0, 74);
                                                    }
                                                    else
                                                    {
                                                        resultProcedure.ShortDescription = msd.term;
                                                    }
                                                    resultProcedure.LongDescription = msd.term;
                                                    resultProcedure.SnomedConceptID = valueCode;
                                                    resultProcedure.DescriptionUid = msd.DescriptionUid;
                                                }
                                            }

                                            if (resultProcedure == null)
                                                break;

                                            // The result procedure is recorded with the label
                                            // "Risk Assessment", while the assessment procedure
                                            // above has no label.
                                            CreateProcedureWithoutOrder(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, resultProcedure, "Risk Assessment");
                                            break;
                                        }

                                        XmlNode negationNode = node.FirstChild.SelectSingleNode("HL7:code", nsmgr);
                                        if (negationNode == null || negationNode.Attributes["nullFlavor"] == null || negationNode.Attributes["sdtc:valueSet"] == null)
                                        {
                                            break;
                                        }
                                        List<ListProcedure> negatedProcedures = GetProcedureFromNullFlavor(objectContext, negationNode, nsmgr);
                                        foreach (var no in negatedProcedures)
                                        {
                                            CreateNegationProcedure(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, no, "Risk Assessment", true);
                                        }
                                        break;
                                    }
                                #endregion

                                case "2.16.840.1.113883.10.20.24.3.4":
                                case "2.16.840.1.113883.10.20.24.3.2":
                                    #region 2.16.840.1.113883.10.20.24.3.4, 2.16.840.1.113883.10.20.24.3.2 (Assessment)
                                    {
                                        // Both assessment templates use SNOMED CT only.
                                        listProcedure = GetProcedureFromSnomed(objectContext, node, nsmgr);
                                        if (listProcedure != null)
                                        {
                                            CreateProcedureWithoutOrder(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, listProcedure, null);
                                            break;
                                        }

                                        XmlNode negationNode = node.FirstChild.SelectSingleNode("HL7:code", nsmgr);
                                        if (negationNode == null || negationNode.Attributes["nullFlavor"] == null || negationNode.Attributes["sdtc:valueSet"] == null)
                                        {
                                            break;
                                        }
                                        List<ListProcedure> negatedProcedures = GetProcedureFromNullFlavor(objectContext, negationNode, nsmgr);
                                        foreach (var no in negatedProcedures)
                                        {
                                            CreateNegationProcedure(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, no, null, true);
                                        }
                                        break;
                                    }
                                #endregion

                                #region TobaccoUse
                                case "2.16.840.1.113883.10.20.24.3.156":
                                    {
                                        ListProcedure tobaccoProcedure = null;

                                        // The XPath test @typeCode!='RSON' is false when the
                                        // attribute is missing, so only an entryRelationship that
                                        // has a typeCode other than RSON is chosen; the first such
                                        // one is used.
                                        var entryRelSubNode = node.FirstChild.SelectSingleNode("HL7:entryRelationship[@typeCode!='RSON']", nsmgr);
                                        if (entryRelSubNode == null)
                                        {
                                            break;
                                        }

                                        // The procedure is derived from that relationship's value
                                        // node.
                                        tobaccoProcedure = GetProcedureFromValueNode(objectContext, entryRelSubNode, nsmgr);


                                        if (tobaccoProcedure != null)
                                        {
                                            CreateProcedureWithoutOrder(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, tobaccoProcedure, null);
                                        }
                                        else
                                        {
                                            // The negation check here reads the nested
                                            // observation's value rather than the entry's code.
                                            XmlNode negationNode = entryRelSubNode.FirstChild.SelectSingleNode("HL7:value", nsmgr);
                                            if (negationNode == null || negationNode.Attributes["nullFlavor"] == null || negationNode.Attributes["sdtc:valueSet"] == null)
                                            {
                                                break;
                                            }
                                            List<ListProcedure> negatedProcedures = GetProcedureFromNullFlavor(objectContext, negationNode, nsmgr);
                                            foreach (var no in negatedProcedures)
                                            {
                                                CreateNegationProcedure(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, no, null, true);
                                            }
                                        }
                                        break;
                                    }

                                #endregion

                                #region 2.16.840.1.113883.10.20.24.3.62 (Planned Procedure)
                                case "2.16.840.1.113883.10.20.24.3.62":
                                    {
                                        // Only the first entryRelationship is used, and the SNOMED
                                        // CT lookup runs against it instead of the entry.
                                        XmlNode entryRelSubNode3 = node.FirstChild.SelectSingleNode("HL7:entryRelationship", nsmgr);

                                        if (entryRelSubNode3 == null)
                                        {
                                            break;
                                        }

                                        listProcedure = GetProcedureFromSnomed(objectContext, entryRelSubNode3, nsmgr);
                                        // A planned procedure without a SNOMED CT match is dropped
                                        // without an error report.
                                        if (listProcedure == null)
                                        {
                                            break;
                                        }
                                        CreateProcedureIntolerance(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, listProcedure);
                                        break;
                                    }
                                #endregion

                                #region 2.16.840.1.113883.10.20.22.4.7 (Allergy Intolerance (V2))
                                case "2.16.840.1.113883.10.20.22.4.7":
                                    {
                                        // The second templateId must be
                                        // 2.16.840.1.113883.10.20.24.3.44; any other value is
                                        // appended to errorMessage at the end of this case.
                                        XmlNode nodetemplate3 = node.FirstChild.SelectSingleNode("HL7:templateId[2]", nsmgr);
                                        if (nodetemplate3 == null || nodetemplate3.Attributes["root"] == null || string.IsNullOrEmpty(nodetemplate3.Attributes["root"].Value))
                                            break;

                                        string nodetemplate33 = nodetemplate3.Attributes["root"].Value;
                                        if (nodetemplate33 == "2.16.840.1.113883.10.20.24.3.44")
                                        {
                                            XmlNode nodeAllergen = node.FirstChild.SelectSingleNode("HL7:participant/HL7:participantRole/HL7:playingEntity/HL7:code", nsmgr);
                                            string codeSystem3 = "";
                                            if (nodeAllergen != null && nodeAllergen.Attributes["codeSystem"] != null)
                                                codeSystem3 = nodeAllergen.Attributes["codeSystem"].InnerText;

                                            if (string.IsNullOrEmpty(codeSystem3))
                                                break;

                                            // RxNorm allergens go to CreateAllergy, which is given
                                            // the whole entry.
                                            if (codeSystem3 == "2.16.840.1.113883.6.88")
                                            {
                                                CreateAllergy(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid);
                                                break;
                                            }

                                            // Besides RxNorm, only CVX vaccine allergens are
                                            // handled; other code systems end the case without an
                                            // error report.
                                            if (codeSystem3 != "2.16.840.1.113883.12.292")
                                                break;

                                            listProcedure = null;
                                            XmlNode participantNode = node.FirstChild.SelectSingleNode("HL7:participant", nsmgr);
                                            if (participantNode != null)
                                            {
                                                // The vaccine code is read again through the
                                                // participant's first child, which is expected to be
                                                // the participantRole.
                                                XmlNode vaccineCodeNode = participantNode.FirstChild.SelectSingleNode("HL7:playingEntity/HL7:code", nsmgr);
                                                if (vaccineCodeNode != null && vaccineCodeNode.Attributes["code"] != null && vaccineCodeNode.Attributes["codeSystem"].Value == "2.16.840.1.113883.12.292")
                                                {
                                                    string cvxCode = vaccineCodeNode.Attributes["code"].Value;
                                                    // The CVX code is matched against the Name of the
                                                    // CVX list, then through the vaccine type and its
                                                    // procedure link to a procedure; any missing step
                                                    // leaves listProcedure null and nothing is recorded.
                                                    ListCVXCode listCVXCode = new ListCVXCodeFactory(objectContext).FindFirst("Name = {0}", cvxCode);
                                                    if (listCVXCode != null)
                                                    {
                                                        ListTypeofVaccine typeofVaccine = new ListTypeofVaccineFactory(objectContext).FindFirst("CVXCodeUid = {0}", listCVXCode.CVXCodeUid);
                                                        if (typeofVaccine != null)
                                                        {
                                                            RelProcedureTypeofVaccine procedureTypeofVaccine = new RelProcedureTypeofVaccineFactory(objectContext).FindFirst("TypeofVaccineUid = {0}", typeofVaccine.TypeofVaccineUid);
                                                            if (procedureTypeofVaccine != null)
                                                            {
                                                                listProcedure = new ListProcedureFactory(objectContext).FindFirst("ProcedureUid = {0}", procedureTypeofVaccine.ProcedureUid);
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            if (listProcedure == null)
                                                break;

                                            CreateProcedureIntolerance(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, listProcedure);
                                            break;
                                        }

                                        errorMessage = errorMessage + Environment.NewLine + newPatient.Person.LastName + "," + newPatient.Person.FirstName + "|" + nodetemplate33.ToString() + "|2.16.840.1.113883.10.20.22.4.7";
                                        break;
                                    }
                                #endregion

                                case "2.16.840.1.113883.10.20.24.3.144":
                                #region 2.16.840.1.113883.10.20.24.3.144 (Social History Observation)
                                    {

                                        string NDescr2 = "";
                                        string NCode2 = "";

                                        // loinc 64728-9 //regular smoker
                                        XmlNode socialHistoryNode = node.SelectSingleNode("HL7:observation/HL7:code", nsmgr);
                                        // A code without codeSystem goes to the negation branch at
                                        // the end of this case.
                                        if (socialHistoryNode != null && socialHistoryNode.Attributes["codeSystem"] != null)
                                        {
                                            string socialHistoryCodeSystem = socialHistoryNode.Attributes["codeSystem"].InnerText;
                                            // The code is kept only for code systems whose text
                                            // contains 2.16.840.1.113883.6.1; because this is a
                                            // substring test, 2.16.840.1.113883.6.103 also passes.
                                            if (socialHistoryCodeSystem.Contains("2.16.840.1.113883.6.1") && socialHistoryNode.Attributes["code"] != null)
                                            {
                                                NDescr2 = socialHistoryNode.Attributes["code"].InnerText;
                                            }
                                            if (NDescr2 == "64728-9")
                                            {
                                                // The answer is read from the observation's value,
                                                // or from a nested observation's value when that is
                                                // missing.
                                                XmlNode socialHistoryNode2 = node.SelectSingleNode("HL7:observation/HL7:value", nsmgr) ?? node.FirstChild.SelectSingleNode("HL7:entryRelationship/HL7:observation/HL7:value", nsmgr);
                                                if (socialHistoryNode2 == null || socialHistoryNode2.Attributes["codeSystem"] == null)
                                                {
                                                    break;
                                                }

                                                string codeSystem = socialHistoryNode2.Attributes["codeSystem"].InnerText;

                                                if (!codeSystem.Contains("2.16.840.1.113883.6.96") || socialHistoryNode2.Attributes["code"] == null)
                                                {
                                                    break;
                                                }

                                                NCode2 = socialHistoryNode2.Attributes["code"].InnerText;
                                                if (string.IsNullOrEmpty(NCode2) || string.IsNullOrEmpty(NDescr2))
                                                {
                                                    break;
                                                }

                                                // The LOINC question code and the SNOMED CT answer
                                                // code are both passed to
                                                // CreateAssessmentSocialHistory.
                                                CreateAssessmentSocialHistory(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, NDescr2, NCode2);

                                                break;
                                            }
                                            else
                                            {
                                                // Any other social history code is treated as an
                                                // ordered procedure, trying LOINC, SNOMED CT and CPT
                                                // in that order.
                                                ListProcedure productN = null;
                                                productN = GetProcedureFromLOINC(objectContext, node, nsmgr);
                                                if (productN == null)
                                                {
                                                    productN = GetProcedureFromSnomed(objectContext, node, nsmgr);
                                                }
                                                if (productN == null)
                                                {
                                                    productN = GetProceudureFromCPT(objectContext, node, nsmgr);
                                                }

                                                if (productN == null)
                                                    break;

                                                // The flag is set before GetLaboratoryOrder, as in
                                                // the other ordered cases.
                                                productN.GenerateObservationOrder = true;

                                                ListLaboratoryOrder labOrder = GetLaboratoryOrder(objectContext, productN);
                                                if (labOrder == null)
                                                    break;

                                                CreateOrderedProcedure(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, productN, labOrder, true);

                                            }
                                        }
                                        else
                                        {
                                            // Negated social history observations are labelled
                                            // "Assessment".
                                            XmlNode productNulFlavor = node.FirstChild.SelectSingleNode("HL7:code", nsmgr);
                                            if (productNulFlavor == null || productNulFlavor.Attributes["nullFlavor"] == null || productNulFlavor.Attributes["sdtc:valueSet"] == null)
                                            {
                                                break;
                                            }
                                            List<ListProcedure> negatedProcedures = GetProcedureFromNullFlavor(objectContext, productNulFlavor, nsmgr);
                                            foreach (var no in negatedProcedures)
                                            {
                                                CreateNegationProcedure(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, no, "Assessment", true);
                                            }
                                        }
                                    }

                                    break;
                                #endregion

                                #region 2.16.840.1.113883.10.20.22.4.14 (Device, Applied (V2))
                                case "2.16.840.1.113883.10.20.22.4.14":
                                    {
                                        // Only a second templateId of
                                        // 2.16.840.1.113883.10.20.24.3.7 is imported; other values
                                        // are skipped without an error report.
                                        XmlNode deviceTemplate = node.FirstChild.SelectSingleNode("HL7:templateId[2]", nsmgr);
                                        if (deviceTemplate == null || deviceTemplate.Attributes["root"] == null || string.IsNullOrEmpty(deviceTemplate.Attributes["root"].Value))
                                            break;

                                        string deviceTemplateRoot = deviceTemplate.Attributes["root"].Value;
                                        if (deviceTemplateRoot != "2.16.840.1.113883.10.20.24.3.7")
                                            break;

                                        // The device code must have both a code and a codeSystem;
                                        // their values are not read here.
                                        XmlNode nodeDeviceApplied = node.FirstChild.SelectSingleNode("HL7:participant/HL7:participantRole/HL7:playingDevice/HL7:code", nsmgr);
                                        if (nodeDeviceApplied == null || nodeDeviceApplied.Attributes["codeSystem"] == null || string.IsNullOrEmpty(nodeDeviceApplied.Attributes["codeSystem"].Value)
                                            || nodeDeviceApplied.Attributes["code"] == null || string.IsNullOrEmpty(nodeDeviceApplied.Attributes["code"].Value))
                                            break;

                                        // The procedure lookups are given the participantRole node
                                        // instead of the entry.
                                        XmlNode deviceRole = node.FirstChild.SelectSingleNode("HL7:participant/HL7:participantRole", nsmgr);
                                        listProcedure = GetProcedureFromSnomed(objectContext, deviceRole, nsmgr);
                                        if (listProcedure == null)
                                        {
                                            listProcedure = GetProceudureFromCPT(objectContext, deviceRole, nsmgr);
                                        }
                                        if (listProcedure == null)
                                            break;

                                        CreateProcedureWithoutOrder(objectContext, node, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, listProcedure, null);
                                        break;
                                    }
                                #endregion

                                #region 2.16.840.1.113883.10.20.24.3.130 (Device, Order)
                                case "2.16.840.1.113883.10.20.24.3.130":
                                    {
                                        // The order is recognised by a supply with template
                                        // 2.16.840.1.113883.10.20.24.3.9 under the act's
                                        // entryRelationship elements.
                                        XmlNode deviceSupplyTemplate = node.FirstChild.SelectSingleNode("HL7:entryRelationship/HL7:supply/HL7:templateId[@root='2.16.840.1.113883.10.20.24.3.9']", nsmgr);
                                        if (deviceSupplyTemplate == null)
                                            break;

                                        XmlNode nodeDeviceOrdered = node.FirstChild.SelectSingleNode("HL7:entryRelationship/HL7:supply/HL7:participant/HL7:participantRole/HL7:playingDevice/HL7:code", nsmgr);
                                        if (nodeDeviceOrdered == null || nodeDeviceOrdered.Attributes["codeSystem"] == null || string.IsNullOrEmpty(nodeDeviceOrdered.Attributes["codeSystem"].Value)
                                            || nodeDeviceOrdered.Attributes["code"] == null || string.IsNullOrEmpty(nodeDeviceOrdered.Attributes["code"].Value))
                                            break;

                                        XmlNode deviceRole = node.FirstChild.SelectSingleNode("HL7:entryRelationship/HL7:supply/HL7:participant/HL7:participantRole", nsmgr);
                                        listProcedure = GetProcedureFromSnomed(objectContext, deviceRole, nsmgr);
                                        if (listProcedure == null)
                                        {
                                            listProcedure = GetProceudureFromCPT(objectContext, deviceRole, nsmgr);
                                        }
                                        if (listProcedure == null)
                                            break;

                                        listProcedure.GenerateObservationOrder = true;
                                        laborder = GetLaboratoryOrder(objectContext, listProcedure);
                                        if (laborder == null)
                                            break;

                                        // CreateOrderedProcedure receives the first
                                        // entryRelationship rather than the entry.
                                        XmlNode deviceEntryRelationship = node.FirstChild.SelectSingleNode("HL7:entryRelationship", nsmgr);
                                        CreateOrderedProcedure(objectContext, deviceEntryRelationship, nsmgr, newPatient.PersonUid, responsibleProvider.PersonUid, listProcedure, laborder, false);
                                        break;
                                    }
                                #endregion

                                default:
                                    // Any template not listed above adds a line with an empty
                                    // ParentRoot column, such as "Smith,John|" plus the root plus
                                    // "|"; no record is created for that entry.
                                    errorMessage = errorMessage + Environment.NewLine + newPatient.Person.LastName + "," + newPatient.Person.FirstName + "|" + templateRoot.ToString() + "|";
                                    break;
                            }
                            #endregion
                        }
                    }

                    // The second pass saves after every entry, handled or not, so objects from
                    // earlier entries are already saved if a later entry throws.
                    if (!objectContext.Equals(null))
                    {
                        objectContext.SaveChanges(true, 30, null, null);
                    }

                    node = node.NextSibling;
                }
                #endregion
                #endregion Encounters

                // Any line collected for an unhandled template marks the whole message invalid and
                // skips diagnosis confirmation and the completed status; records saved in the loop
                // are not undone here.
                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    // The header names the columns of the pipe-separated lines appended by the
                    // switch.
                    errorMessage = "Patient|TemplateRoot|ParentRoot" + Environment.NewLine + errorMessage;
                    logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage, message.MessageType + message.MessageEvent, objectContext, message.HL7MessageUid));
                    HL7StatusAndError.ChangeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.InvalidMessagesStructure, string.Empty, 0, 0, ref errorMessage);

                    return;
                }

                // Every visit of the patient is confirmed, not only visits created from this
                // document.
                var visits = new VisitFactory(objectContext).Find("PatientUid = {0}", newPatient.PersonUid);
                foreach (var visit in visits)
                {
                    ConfirmDiagnosis(objectContext, visit);
                }

                // ProcessedCompleted is set only when the second pass produced no
                // unhandled-template lines.
                HL7StatusAndError.ChangeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.ProcessedCompleted, string.Empty, 0, 0, ref errorMessage);


                // The success metric is written only after the completed status has been set.
                rwtCQMReportsService.WriteRWTMetrics(objectContext, UsageMetricConstants.RWT_CQM_ImportCalculate_Type, UsageMetricConstants.RWT_Success_SubType);
            }
            else
            {
                // Reached when matching succeeded but no patient object exists even after
                // CreatePatientFromQRDA; FindPatient's message is appended after the identity
                // values read from the document.
                errorMessage = "Patient not found with External ID: " + medicalRecordNumber + ", Last Name: " + lastName + ", First Name: " + firstName + ", DOB: " + dateOfBirth + "; " + errorMessage;
                logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage, message.MessageType + message.MessageEvent, objectContext, message.HL7MessageUid));
                cyviRix.Framework.InterfaceEngine.MessageAssemblies.Helpers.HL7StatusAndError.ChangeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.InvalidMessagesStructure, string.Empty, 0, 0, ref errorMessage);

                return;
            }
            #endregion
        }

    }
}
