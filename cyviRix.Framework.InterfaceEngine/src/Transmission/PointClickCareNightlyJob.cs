/*
 * Nightly job that sends visit notes to PointClickCare as PDF documents. StartJob loads the active
 * "Pointclickcare" integration partner and its settings, then gets the list of visits to send from
 * the cus_PCC_GetFailedVisitSends procedure. For each visit it renders a PDF with the partner's
 * formatting template, creates an attachment group, link and attachment, resolves the facility,
 * organization and document category through map sources, and posts the document with patient
 * data. Each outcome is recorded through LogVisitsToDB, and a failure deletes the attachment
 * objects made for that visit. The results are summarised in JobInfo, and the context is saved
 * once after the loop.
 */
using log4net;
using cyviRix.FrameworkBO.WebServices.RestClients.PointClickCare;
using cyviRix.FrameworkBO.WebServices.RestClients.PointClickCare.DTO;
using cyviRix.JobEngine.Jobs;
using cyviRix.Prm.BusinessObject;
using cyviRix.Prm.BusinessObject.Support.GlobalObjectFactory;
using cyviRix.Framework.Interfaces;
using Neo.Core;
using Neo.Database;
using Neo.Framework;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FrameworkBO.FormattingTemplates;
using FrameworkBO.Util;
using ApplicationServer.Interfaces;
using ApplicationServer.Interfaces.Util;
using Framework.Activation;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    public class PointClickCareNightlyJob : JobBase
    {
        /// <summary>
        /// This field is replaced with a new repository on every postDocument call.
        /// </summary>
        PointClickCareRepository pointClickCareRepository;
        /// <summary>
        /// Holds the response of the most recent post and is overwritten for each visit.
        /// </summary>
        PCCResponse<PCCDocumentRespDto> response;

        /// <summary>
        /// Built once per run from the partner XML; FacilityId and OrganizationUid are overwritten
        /// per visit before each post.
        /// </summary>
        private PointClickCareIntegrationPartner PointClickCareIntegrationPartner { get; set; }

        public override void StartJob(JobHistory eo, IDBContext dbContext, string sParams)
        {
            // A single DTO is reused for every visit; its metadata and content are replaced on
            // each pass.
            PCCPostDocumentDto postDocumentDto = new PCCPostDocumentDto();

            using (
                ObjectContext oc =
                    dbContext.GetObjectContext(this.GetType().ToString(), true, null)
            )
            {
                ListIntegrationPartner integrationPartnerPointclickcare =
                    new ListIntegrationPartnerFactory(oc)
                        .FindFirst("Name = {0} and Inactive={1}",
                            "Pointclickcare",
                            "0"
                        );
                // A missing or inactive partner replaces JobInfo and returns without changing the
                // job status.
                if (integrationPartnerPointclickcare == null)
                {
                    eo.JobInfo = string.Format("Integration Partner doesn't exist or inactive");

                    return;
                }
                PointClickCareIntegrationPartner = new PointClickCareIntegrationPartner(integrationPartnerPointclickcare.AdditionalOutboundXML);
                // An empty FormattingModel gives Guid.Empty, while a value that is not a GUID
                // makes Guid.Parse throw outside any try block, so the job fails.
                Guid formattingTemplateUid = !string.IsNullOrEmpty(PointClickCareIntegrationPartner?.FormattingModel) ? Guid.Parse(PointClickCareIntegrationPartner?.FormattingModel) : Guid.Empty;
                ListFormattingTemplate formattingtemplate =
                   new ListFormattingTemplateFactory(oc).FindFirst("FormattingTemplateUid ={0}", formattingTemplateUid);
                var query = GetAllSendableVisits(oc, out List<Guid> failedVisitsGuid);
                // Item1 is false when the procedure call threw, and Item2 then carries its
                // message, which is appended after a pipe.
                if (!query.Item1)
                {
                    eo.JobInfo += string.Concat("|", query.Item2);
                    return;
                }
                var count = 0;
                var errorCount = 0;
                // With no visits to send, nothing is saved and JobInfo keeps its earlier value.
                if (failedVisitsGuid.Any())
                {
                    TemplateInterpreter interpreter = new TemplateInterpreter();
                    VisitFactory vFactory = new VisitFactory(oc);

                    foreach (var visitUid in failedVisitsGuid)
                    {
                        var visit = vFactory.FindFirst("VisitUid = {0}", visitUid);
                        var isStrikeOut = visit != null && visit.VisitTypeUid == SystemGuid.VisitType_StrikeOut;
                        // Uids whose visit no longer exists are skipped and counted neither as
                        // sent nor as failed.
                        if (visit != null)
                        {
                            AttachmentGroup attachmentGroup = null;
                            RelAttachmentGroup relAttachmentGroup = null;
                            Attachment attachment = null;
                            try
                            {
                                byte[] results = interpreter.InterpretToPDF<PrmServerTextControl>(dbContext, visitUid, formattingTemplateUid, null, null);

                                attachmentGroup = new AttachmentGroupFactory(oc).CreateObject();
                                attachmentGroup.Name = formattingtemplate.Name;

                                relAttachmentGroup = new RelAttachmentGroupFactory(oc).CreateObject();
                                relAttachmentGroup.AttachmentGroupUid = attachmentGroup.AttachmentGroupUid;
                                relAttachmentGroup.VisitUid = visit.VisitUid;
                                relAttachmentGroup.PersonUid = visit.PersonUid;

                                attachment = new AttachmentFactory(oc).CreateObject();
                                attachment.RawAttachment.AttachmentContent = results;

                                //Identify Addendum note and attach Addendum- to the file's name
                                attachment.FileName = isStrikeOut ? "strikeoutnotes" + "-" + formattingtemplate.Name : $"{formattingtemplate.Name}";
                                // These are the assessment forms of the visit that contain an
                                // Addendum_CheckBox element.
                                var xmlDocuments = new ViewVisitAssessmentFormFactory(oc).Find("VisitUid={0}", visit.VisitUid)
                                    .Where(o => o.XmlData.GetElementsByTagName("Addendum_CheckBox").Count > 0);

                                //check if Addendum is checked
                                foreach (var x in xmlDocuments)
                                {
                                    // The first such element's Value attribute is compared
                                    // case-insensitively to "true", and break adds the prefix at
                                    // most once; for a strike-out visit with template "Note" the
                                    // name becomes "Addendum-strikeoutnotes-Note".
                                    if (x.XmlData.GetElementsByTagName("Addendum_CheckBox")[0].Attributes.GetNamedItem("Value").Value.ToLower() == "true")
                                    {
                                        attachment.FileName = "Addendum-" + attachment.FileName;
                                        break;
                                    }
                                }

                                attachment.FileExtension = ".pdf";
                                attachment.AttachmentContentType = ".pdf";
                                attachment.AttachmentContentSize = results.Length;

                                attachment.AttachmentGroupUid = relAttachmentGroup.AttachmentGroupUid;

                                // The document name includes the visit date; the category name is
                                // sent separately to the repository.
                                postDocumentDto.documentMetaData = new PCCDocumentMetaData()
                                {
                                    documentCategory = 0,
                                    documentName = $"{attachment.FileName} - {visit.VisitDate}"
                                };

                                NeoDate visitDate = visit.VisitDate;

                                DateTime dtDateTime = Convert.ToDateTime(visitDate.DateTime);
                                // Twelve hours are added and a literal Z is appended with no UTC
                                // conversion, so a visit at 00:00 is sent as 12:00:00.000Z on the
                                // same date.
                                dtDateTime = dtDateTime.AddHours(12);
                                postDocumentDto.documentMetaData.effectiveDate = dtDateTime.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");

                                postDocumentDto.attachmentContent = attachment.RawAttachment.AttachmentContent;
                                var facilityOid = GetFacilityOid(oc, visit.ServiceSiteUid);
                                // Throwing here sends the visit through the catch below, so it is
                                // logged as failed and its attachment objects are deleted.
                                if (facilityOid == null)
                                {
                                    throw new System.Exception("Unable to find facility id");
                                }

                                // These keys are the ones GetFacilityOid fills; they set where
                                // this visit's document is posted.
                                PointClickCareIntegrationPartner.FacilityId = facilityOid["facilityId"];
                                PointClickCareIntegrationPartner.OrganizationUid = facilityOid["orgId"];
                                // Null when no active category map covers the visit's service
                                // site.
                                var documentCategoryName = GetDocumentCategory(oc, visit.ServiceSiteUid);
                                response = postDocument(PointClickCareIntegrationPartner, GetPatientDto(PointClickCareIntegrationPartner, visit.Patient.Person), postDocumentDto, documentCategoryName, dbContext);

                                // Only the first error entry's message and detail become the
                                // failure text.
                                if (response.hasError)
                                {
                                    throw new System.Exception(string.Format(response.errorDetails?.errors[0]?.message + ":" + response.errorDetails?.errors[0]?.detail));
                                }
                                // Success is logged before count is incremented; if this logging
                                // throws, the catch records the same visit as failed instead.
                                LogVisitsToDB(oc, visitUid, true, isStrikeOut);
                                count++;
                            }
                            catch (Exception ex)
                            {
                                string error = ex.Message;
                                // Objects are deleted in reverse order of creation, and the
                                // null-conditional calls cover failures that happen before an
                                // object exists.
                                attachment?.RawAttachment?.Delete();
                                attachment?.Delete();
                                relAttachmentGroup?.Delete();
                                attachmentGroup?.Delete();
                                LogVisitsToDB(oc, visitUid, false, isStrikeOut, error);
                                errorCount++;
                                // Status moves from Success to Error only, so any other status
                                // already set is kept.
                                if (eo.Status == JobStatus.Success)
                                    eo.Status = JobStatus.Error;
                                // Each failure adds a line with the patient's external ID and the
                                // exception message.
                                eo.JobInfo += Environment.NewLine + "Patient External ID :" + visit.Patient.ExternalID + ":" + ex.Message;
                            }
                        }
                    }
                    // The summary goes in front of the collected error lines; with 3 sent and 1
                    // failed it reads "|Successfully processed 3 file(s) and failed to process 1
                    // file(s)" followed by the failure lines.
                    eo.JobInfo = string.Format("|Successfully processed {0} file(s) and failed to process {1} file(s)", count, errorCount) + (!string.IsNullOrEmpty(eo.JobInfo) ? Environment.NewLine + eo.JobInfo : "");
                    // A single save persists the attachment objects created during the loop, and
                    // deletions from the failure path are submitted with it.
                    oc.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Scans the active map sources whose names start with "Pointclickcare". The first source
        /// with an item mapping the service site gives facilityId from the item's SubstitutionText
        /// and orgId from the source's Notes. Returns null when no source maps the site.
        /// </summary>
        public Dictionary<string, string> GetFacilityOid(ObjectContext oc, Guid serviceSiteUid)
        {
            Dictionary<string, string> ds = new Dictionary<string, string>();
            var sources = new MapSourceFactory(oc).Find("Name like {0} and Inactive={1}", "Pointclickcare%","0");
            if (sources != null)
            {
                foreach (var source in sources)
                {
                    MapItem mItem = new MapItemFactory(oc).FindFirst(
                       "MapSourceUid={0} and FindTableFromItemUid={1}",
                       source.MapSourceUid,
                       serviceSiteUid);
                    if (mItem != null)
                    {
                        ds.Add("facilityId", mItem.SubstitutionText);
                        ds.Add("orgId", source.Notes);
                        return ds;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same lookup as GetFacilityOid over active sources named "PCC_DocumentCategory" (LIKE
        /// without a wildcard). It returns the first matching item's SubstitutionText, or null.
        /// </summary>
        private string GetDocumentCategory(ObjectContext oc, Guid serviceSiteUid)
        {
            var sources = new MapSourceFactory(oc).Find("Name like {0} and Inactive={1}", "PCC_DocumentCategory", "0");
            if (sources != null)
            {
                foreach (var source in sources)
                {
                    MapItem mItem = new MapItemFactory(oc).FindFirst(
                       "MapSourceUid={0} and FindTableFromItemUid={1}",
                       source.MapSourceUid,
                       serviceSiteUid);
                    if (mItem != null)
                    {
                        return mItem.SubstitutionText;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Maps the person to the patient DTO that is posted alongside each document.
        /// </summary>
        private PCCPatientDto GetPatientDto(PointClickCareIntegrationPartner PointClickCareIntegrationPartner, Person person)
        {
            PCCPatientDto pCCPatientDto = new PCCPatientDto();

            pCCPatientDto.firstName = person.FirstName;
            pCCPatientDto.lastName = person.LastName;
            if (!string.IsNullOrEmpty(person.Suffix))
            {
                pCCPatientDto.lastName = person.LastName + ' ' + person.Suffix;
            }

            // The all-zero placeholder is treated the same as a missing number and sent as null.
            if (!string.IsNullOrEmpty(person.SocialSecurityNumber) && person.SocialSecurityNumber != "000-00-0000")
            {
                string tempSSN = person.SocialSecurityNumber;

                //if it only contains the numbers; insert dash at the right place
                if (tempSSN.Length == 9)
                {
                    // Inserting at 5 before 3 keeps the first index valid: "123456789" becomes
                    // "12345-6789" and then "123-45-6789". Values of any other length are sent
                    // unchanged.
                    tempSSN = tempSSN.Insert(5, "-");
                    tempSSN = tempSSN.Insert(3, "-");
                }

                pCCPatientDto.socialBeneficiaryIdentifier = tempSSN;
            }
            else
            {
                pCCPatientDto.socialBeneficiaryIdentifier = null;
            }


            pCCPatientDto.birthDate = (person.Birthdate == null) ? null : person.Birthdate.ToString("yyyy-MM-dd");
            if (!string.IsNullOrEmpty(PointClickCareIntegrationPartner?.FacilityId))
            {
                // FacilityId comes from the map item text, and Int32.Parse throws if it is not a
                // whole number.
                pCCPatientDto.facId = Int32.Parse(PointClickCareIntegrationPartner.FacilityId); ;
            }

            if (string.IsNullOrEmpty(person.Gender?.Name))
            {
                pCCPatientDto.gender = null;
            }
            else if (person.Gender.Name.ToLower() == "female" || person.Gender.Name.ToLower() == "male")
            {
                pCCPatientDto.gender = person.Gender.Name;
            }
            else
            {
                pCCPatientDto.gender = "UNKNOWN";
            }

            return pCCPatientDto;
        }

        /// <summary>
        /// Null partner settings fall back to empty strings, and OrganizationUid, which holds the
        /// map source Notes, must parse as a GUID or be empty.
        /// </summary>
        PCCResponse<PCCDocumentRespDto> postDocument(PointClickCareIntegrationPartner PointClickCareIntegrationPartner, PCCPatientDto pCCPatientDto, PCCPostDocumentDto documentDto, string documentCategoryName, IDBContext dbContext)
        {
            string Key = PointClickCareIntegrationPartner?.Key ?? "";
            string Secret = PointClickCareIntegrationPartner?.Secret ?? "";
            string PointClickCareURL = PointClickCareIntegrationPartner?.PointClickCareURL ?? "";
            Guid OrganizationUid = !string.IsNullOrEmpty(PointClickCareIntegrationPartner?.OrganizationUid) ? Guid.Parse(PointClickCareIntegrationPartner.OrganizationUid) : Guid.Empty;
            string FacilityId = !string.IsNullOrEmpty(PointClickCareIntegrationPartner?.FacilityId) ? PointClickCareIntegrationPartner.FacilityId : "";

            // The category name and a certificate helper bound to this database context are passed
            // into the repository used for the post.
            pointClickCareRepository = new PointClickCareRepository(Key, Secret, PointClickCareURL, OrganizationUid, FacilityId, documentCategoryName, new CorepointCertificateUtil(dbContext));
            PCCResponse<PCCDocumentRespDto> response = pointClickCareRepository.postDocument(pCCPatientDto, documentDto);

            return response;
        }

        #region strickouts
        /// <summary>
        /// Each row's first column is parsed as a visit Uid. Any exception, including a failed
        /// parse, returns false with its message, and the list may then be partly filled.
        /// </summary>
        private (bool, string) GetAllSendableVisits(ObjectContext oc, out List<Guid> failedVisitsGuid)
        {
            failedVisitsGuid = new List<Guid>();

            try
            {
                using (var ds = oc.DbDataStore.FetchDataSet("cus_PCC_GetFailedVisitSends"))
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        failedVisitsGuid.Add(Guid.Parse(dr[0].ToString()));
                    }
                }
                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, ex.Message);
            }
        }

        /// <summary>
        /// If visit sends successful, then delete any existing record in database for visits.
        /// If visit sends unsuccessful, AND if the visit doesn't exist in the db, insert visit to database.
        /// If visit sends unsuccessful, BUT the visit already exists in the database, update with error message.
        /// </summary>
        /// <param name="oc"></param>
        /// <param name="visitGuid"></param>
        /// <param name="isSuccessfulSend"></param>
        /// <param name="istrikeout"></param>
        /// <param name="errorMessage"></param>
        private void LogVisitsToDB(ObjectContext oc, Guid visitGuid, bool isSuccessfulSend, bool istrikeout, string errorMessage = "")
        {
            // A successful send calls cus_PCC_UpsertVisitSend and a failed one calls
            // cus_PCC_UpsertFailedVisitSend, both with the same three parameters. The strike-out
            // flag is passed as the text "True" or "False".
            try
            {
                if (isSuccessfulSend)
                {
                    oc.ExecuteNonQuery("cus_PCC_UpsertVisitSend", new List<IDataParameter>() { new DbDataParameter("visitUid", visitGuid.ToString()), new DbDataParameter("IsStrikeOut", istrikeout.ToString()), new DbDataParameter("errorMessage", errorMessage) });
                }
                else
                {
                    oc.ExecuteNonQuery("cus_PCC_UpsertFailedVisitSend", new List<IDataParameter>() { new DbDataParameter("visitUid", visitGuid.ToString()), new DbDataParameter("IsStrikeOut", istrikeout.ToString()), new DbDataParameter("errorMessage", errorMessage) });
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }


        #endregion
    }
}
