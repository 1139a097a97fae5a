/*
 * Turns a visit's clinical note into a PDF attachment when an outbound transmission points at a
 * visit whose note type carries one of a fixed set of LOINC codes. Send resolves the transmission,
 * loads the visit from its ForeignObjectUid and checks the code with ClinicalNoteHasValidLOINC.
 * GenerateAttachmentForFHIR then picks a formatting template from the provider's user settings,
 * renders the note to PDF bytes through a server text control, and stores them as an attachment in
 * a new attachment group tied to the visit and patient. CreateRelAttachmentGroup builds that
 * group, and a single save runs once both objects exist.
 */
using System;
using System.Collections.Generic;
using Neo.Core;
using cyviRix.Framework.Interfaces;
using ApplicationServer.Interfaces;
using cyviRix.Framework.Util;
using cyviRix.Prm.BusinessObject;
using System.Linq;
using System.Xml.Linq;
using TXTextControl;
using System.Data;
using Framework;
using System.IO;
using System.Reflection;
using FrameworkBO.FormattingTemplates;

namespace cyviRix.Framework.InterfaceEngine.Processor
{
    class  FHIRClinicalNotePDFProcessor : ICorepointSender
    {
        /// <summary>
        /// Exact, case-sensitive matches against the note type's LOINC Name decide whether a PDF is
        /// generated; the list is public and can be changed per instance.
        /// </summary>
        public List<string> ValidLOINCCodes { get; } = new List<string>{ "11488-4", "18842-5", "34117-2", "18748-4", "28570-0", "11506-3" };
        private Guid FHIRIntegrationPartnerUid { get; } = new Guid("550d5b08-4ccb-41ff-bdbc-3f14e470b37a");
        /// <summary>
        /// Formatting template uid used when the note type's settings have no electronicexchange
        /// element.
        /// </summary>
        private string DefaultFormattingModel { get; } = "2630a330-3699-4df5-b309-c86c7c1a9171";

        #region ICorepointSender Members
        /// <summary>
        /// Sends the Message to the Outbound Integration partners
        /// </summary>
        /// <param name="dbContext">Db context to make a DB call</param>
        /// <param name="transmissionOutboundUid">Outbound Message to be sent</param>
        public void Send(IDBContext dbContext, Guid transmissionOutboundUid)
        {
            try
            {
                // The object context is disposed when this block ends, so loading, rendering and
                // saving all happen inside it.
                using (ObjectContext objectContext = dbContext.GetObjectContext("FHIRClinicalNotePDFProcessor.Send"))
                {
                    TransmissionOutboundFactory fTransmissionOutbound = new TransmissionOutboundFactory(objectContext);
                    TransmissionOutbound objTransmissionOutbound = fTransmissionOutbound.FindUnique("TransmissionOutboundUid", transmissionOutboundUid);

                    // An unknown transmission uid ends the send with no error and no output.
                    if (objTransmissionOutbound == null)
                        return;

                    VisitFactory fVisit = new VisitFactory(objectContext);
                    Visit visit = fVisit.FindUnique("VisitUid", objTransmissionOutbound.ForeignObjectUid);

                    // A ForeignObjectUid that finds no visit leaves visit null, and the check then
                    // throws, which the catch below rewraps.
                    bool clinicalNoteHasValidLoinc = ClinicalNoteHasValidLOINC(visit);

                    if (clinicalNoteHasValidLoinc)
                    {
                        // Create Attachment for FHIR
                        GenerateAttachmentForFHIR(visit);
                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure, including one from rendering or saving, is rethrown as a plain
                // Exception whose message holds the full text of the original, stack trace
                // included; the original is not attached as InnerException.
                throw new Exception("Failed : " + ex.ToString());
            }

        }

        private void GenerateAttachmentForFHIR(Visit visit)
        {
            byte[] bytes;

            // The attachment is filed under the CDA section named USCDI, so a section with that
            // name must exist for the attachment step below.
            ListCDASectionFactory listCDASectionFactory = new ListCDASectionFactory(visit.Context);
            ListCDASection ListCDASection = listCDASectionFactory.FindFirst("Name", "USCDI");

            ListFormattingTemplateFactory ltftFactory = new ListFormattingTemplateFactory(visit.Context);
            ListUserSettingFactory factListUserSetting = new ListUserSettingFactory(visit.Context);
            // Settings come from the user record of the visit's provider, reached through
            // Provider.Person.UserPRMPerson.UserSettingUid.
            ListUserSetting lstUserSetting = factListUserSetting.FindFirst("UserSettingUid", visit.Provider.Person.UserPRMPerson.UserSettingUid);

            // Picks the note-type entry whose Uid equals the visit's ClinicalNoteTypeUid. An empty
            // list or no match yields null, and the method then creates nothing, while two
            // matching entries make SingleOrDefault throw.
            UidList.item clinicalNoteElement = lstUserSetting.ClinicalNoteTypes.items.Count() > 0 ? lstUserSetting.ClinicalNoteTypes.items.Where(o => o.Uid == visit.ClinicalNoteTypeUid).SingleOrDefault() : null;
            if (clinicalNoteElement != null)
            {
                ListFormattingTemplate ltft;

                // The entry's XML may carry an electronicexchange child whose Uid attribute names
                // the template; without that child, the default template is used.
                XElement elExchange = XElement.Parse(clinicalNoteElement.Element.OuterXml.ToString()).Element("electronicexchange");
                if (elExchange != null)
                {
                    // Find the electronic exchange formatting template
                    string templateUid = elExchange.Attribute("Uid").Value;
                    ltft = ltftFactory.FindFirst("FormattingTemplateUid", templateUid);
                }
                else
                {
                    // Find the default formatting template
                    ltft = ltftFactory.FindFirst("FormattingTemplateUid", DefaultFormattingModel);
                }

                // The control is created before interpretation, receives the template rendered for
                // this visit, and is saved to PDF bytes before it is disposed.
                using (PrmServerTextControl textControl = new PrmServerTextControl())
                {
                    textControl.Create();

                    TemplateInterpreter interpreter = new TemplateInterpreter();
                    interpreter.Interpret(ltft, visit.VisitUid, textControl, true, true);

                    textControl.Save(out bytes, BinaryStreamType.AdobePDF);
                }

                // Create RelAttachmentGroup
                RelAttachmentGroup relAttachmentGroup = CreateRelAttachmentGroup(visit.Context, "Clinical Notes for FHIR", ltft, SystemGuid.AttachmentTypeFHIRClinicalNote, visit.VisitUid, visit.Patient.PersonUid, null);
                Attachment objAttachment = visit.Context.CreateObject<Attachment>();
                objAttachment.AttachmentGroupUid = relAttachmentGroup.AttachmentGroupUid;
                // DisplayOrder takes the group's attachment count at this point.
                objAttachment.DisplayOrder = relAttachmentGroup.AttachmentGroup.AttachmentAttachmentGroup.Count;
                objAttachment.FileDate = DateTime.Now;
                objAttachment.AttachmentTypeUid = SystemGuid.AttachmentTypeFHIRClinicalNote;
                objAttachment.FileName = FileNameHelper.CreateFileName($"FHIR_{visit.ClinicalNoteType.Name}_{visit.VisitDate}", ".pdf", false);
                objAttachment.AttachmentContentType = ".pdf";
                objAttachment.AttachmentData = bytes;
                objAttachment.CDASectionUid = ListCDASection.CDASectionUid;
                objAttachment.Name = "FHIR Clinical Note";

                // One save writes the new group, its link object and the attachment together.
                visit.Context.SaveChanges(true);
            }
        }

        private static RelAttachmentGroup CreateRelAttachmentGroup(ObjectContext objectContext, string purpose, ListFormattingTemplate formattingTemplate, Guid attachmentTypeUid, Guid visitUid, Guid patientUid, string name)
        {
            // A freshly created link has no group uid, so a new AttachmentGroup is created and
            // attached, and the purpose text becomes the group's Name.
            RelAttachmentGroup objRelAttachmentGroup = objectContext.CreateObject<RelAttachmentGroup>();

            if (objRelAttachmentGroup.AttachmentGroupUid == Guid.Empty)
            {
                objRelAttachmentGroup.AttachmentGroup = objectContext.CreateObject<AttachmentGroup>();
            }

            AttachmentGroup objAttachmentGroup = objRelAttachmentGroup.AttachmentGroup;
            objRelAttachmentGroup.PersonUid = patientUid;
            objRelAttachmentGroup.VisitUid = visitUid;
            objAttachmentGroup.AttachmentTypeUid = attachmentTypeUid;
            objAttachmentGroup.Name = purpose;
            return objRelAttachmentGroup;
        }

        /// <summary>
        /// This operation retrieves the object info from the transmission outbound
        /// </summary>
        /// <param name="objectContext">DB to make a call</param>
        /// <param name="transmissionOutbound">TransmissionOutbound object consisting the ForeignObjectUid</param>
        /// <returns>object uid and type</returns>
        private (Guid, Type) GetObjectInformationFromTransmissionOutbound(ObjectContext objectContext, TransmissionOutbound transmissionOutbound)
        {
            Type objectType = null;
            Guid objectUid = Guid.Empty;

            // Returns an empty uid and a null type when there is no foreign object, and the uid
            // with a null type when RawMessage is empty; otherwise RawMessage is read as a type
            // name to resolve in the assembly that holds Patient.
            if (transmissionOutbound.ForeignObjectUid != Guid.Empty)
            {
                objectUid = transmissionOutbound.ForeignObjectUid;
                _ = transmissionOutbound.ForeignObjectUid;
            }
            else
            {
                return (objectUid, objectType);
            }

            Assembly assembly = typeof(Patient).Assembly;
            if (string.IsNullOrEmpty(transmissionOutbound.RawMessage))
            {
                return (objectUid, objectType);
            }

            // Type.GetType returns null rather than throwing when the name does not resolve.
            objectType = Type.GetType($"{transmissionOutbound.RawMessage}, {assembly}");

            return (objectUid, objectType);
        }

        /// <summary>
        /// Update foreign objects after a failure send.
        /// </summary>
        /// <param name="dbContext">DBContext to make a DB call</param>
        /// <param name="transmissionOutboundUid">TransmissionOutbound object consisting the ForeignObjectUid</param>
        /// <param name="exception">Exception thrown</param>
        public void UpdateForeignObjectsForFailure(IDBContext dbContext, Guid transmissionOutboundUid, Exception exception)
        {
          
        }

        /// <summary>
        /// Update foreign objects after a successful send
        /// </summary>
        /// <param name="dbContext">DBContext to make a DB call</param>
        /// <param name="transmissionOutboundUid">TransmissionOutbound object consisting the ForeignObjectUid</param>
        public void UpdateForeignObjectsForSuccess(IDBContext dbContext, Guid transmissionOutboundUid)
        {
            
        }
        #endregion

        private bool ClinicalNoteHasValidLOINC(Visit visit)
        {
            // A note type with no LOINC is treated as not eligible.
            if (visit.ClinicalNoteType.LOINC == null)
                return false;

            if (ValidLOINCCodes.Contains(visit.ClinicalNoteType.LOINC.Name))
                return true;

            return false;
        }
    }


}
