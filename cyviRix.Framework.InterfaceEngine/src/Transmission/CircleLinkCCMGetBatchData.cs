/*
 * Imports one run's worth of CircleLink data into the shared ObjectContext of the JobHistory.
 * StartJob reads connection options from the partner's XML settings and works out the time window.
 * It then queries care plans, time-spent records and clinical notes in that order, passing each
 * result set to its save method before the next query. The save methods only create objects in the
 * context and never save them. The single SaveChanges or RejectChanges call in StartJob decides
 * the outcome of the whole run. integrationPartnerName is set in StartJob before any save method
 * runs, because every save method uses it to prefix the notes it writes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO.Compression;
using System.Linq;
using System.Web.Services;
using System.Xml;
using cyviRix.Framework.Interfaces;
using cyviRix.JobEngine.Jobs;
using cyviRix.Prm.BusinessObject;
using Neo.Core;
using Newtonsoft.Json;
using RestClients.CircleLink;
using RestClients.CircleLink.JsonObjects;
using RestClients.CircleLink.JsonResponseObjects;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    /// <summary>
    /// Imports care plans, time-spent records and clinical notes from the CircleLink partner for
    /// the interval since the previous run of the same schedule that did not fail.
    /// </summary>
    public class CircleLinkCCMGetBatchData : JobBase
    {
        /// <summary>
        /// These values are filled from the partner XML on each StartJob call and then handed to
        /// the repository.
        /// </summary>
        private string _baseUrl;
        private string _username;
        private string _password;
        private string integrationPartnerName;

        public override void StartJob(JobHistory eo, IDBContext dbContext, string sParams)
        {
            ListIntegrationPartnerFactory liFactory = new ListIntegrationPartnerFactory(eo.Context);
            ListIntegrationPartner li = liFactory.FindUnique("IntegrationPartnerUid={0}",
                SystemGuid.ListIntegrationPartnerCircleLinkUid);
            // An inactive partner ends the job before any XML is parsed or any query is made, so
            // nothing is created or saved.
            if (li.Inactive) return;

            integrationPartnerName = li.Name;
            XmlDocument xm = new XmlDocument();
            // This parse runs outside the try block, so null, empty or malformed XML throws
            // without reaching RejectChanges.
            xm.LoadXml(li.AdditionalOutboundXML);

            // A missing attribute comes back as null, and that null is passed to the repository
            // unchanged.
            _baseUrl = GetMessageOptionValue(xm, "baseUrl");
            _username = GetMessageOptionValue(xm, "userName");
            _password = GetMessageOptionValue(xm, "password");
            
            CircleLinkRepository repo = new CircleLinkRepository(_baseUrl, _username, _password);

            DateTime start;
            DateTime end;
            GetJobInterval(eo, out start, out end);
            // Both ends go out in round-trip "o" format after conversion to UTC, so they carry a
            // trailing Z and seven fractional-second digits.
            string startStr = start.ToUniversalTime().ToString("o");
            string endString = end.ToUniversalTime().ToString("o");

            try
            {
                // Each query is followed at once by its save, so a failure in a later query still
                // discards objects built from the earlier results.
                var careplans = repo.queryCarePlans(startStr, endString, false);

                saveCarePlans(careplans, eo.Context);

                var timeSpent = repo.queryTimeSpent(startStr, endString, false);

                saveTimeSpent(timeSpent, eo.Context);

                var clinicalNotes = repo.queryClinicalNotes(startStr, endString, false);

                saveClinicalNotes(clinicalNotes, eo.Context);
            }
            catch
            {
                // The engine saves the context of a failed run, and the next run asks for this
                // window again, so an exception from any parse or lookup discards every object
                // built in this run.
                eo.Context.RejectChanges();
                // A bare throw rethrows the original exception with its stack trace intact, so the
                // job engine sees the real failure.
                throw;
            }

            // Nothing created above is persisted until this call.
            eo.Context.SaveChanges();
        }

        /// <summary>
        /// The window runs from just after the previous run of this schedule that did not fail
        /// started to the moment this run started. The two newest JobHistory rows for the schedule
        /// that are not failed (Status 0) are read, newest first, and the second is taken as the
        /// previous run, so the current run's own row must already exist. With fewer than two rows
        /// the start falls back to DateTime.MinValue, and the full history is requested.
        /// </summary>
        private void GetJobInterval(JobHistory eo, out DateTime start, out DateTime end)
        {
            JobHistoryFactory jobsFactory = new JobHistoryFactory(eo.Context);
            var fsJobs = new FetchSpecification();
            fsJobs.SortOrderings = new Neo.Core.PropertyComparer[]
            {
                new Neo.Core.PropertyComparer("DateStarted", SortDirection.Descending),
            };
            fsJobs.Qualifier = Neo.Core.Qualifier.Format("JobScheduleUid = {0} AND Status = {1}",
                eo.JobScheduleUid, 0);
            // Only two rows are needed: the current run's row and the one before it.
            fsJobs.FetchLimit = 2;
            var jobs = jobsFactory.Find(fsJobs);

            var currentDate = eo.DateStarted;
            DateTime lastDate = DateTime.MinValue;
            // With only one matching row, which is the current run's own, lastDate stays at
            // MinValue.
            if (jobs.Count == 2)
            {
                // For example, if the newest rows started at 10:00 and 09:00, the window becomes
                // 09:00:00.001 to 10:00.
                lastDate = jobs[1].DateStarted;
            }

            // Adding one millisecond keeps this window from beginning at the exact instant where
            // the previous run's window ended.
            start = lastDate.AddMilliseconds(1);
            end = currentDate;
        }

        /// <summary>
        /// Each CCMTimes entry needs both a patient, found by ExternalID, and a provider, found by
        /// PersonUid. If either is missing, the entry is skipped silently. Otherwise every care
        /// event in the entry produces a Message, a MessageTask and a PatientCareManagementLog, all
        /// linked through the message's uid.
        /// </summary>
        private void saveTimeSpent(List<CCMTimes> timeSpent, ObjectContext oc)
        {
            if (timeSpent == null)
                return;

            PatientCareManagementLogFactory pclFactory =
                new PatientCareManagementLogFactory(oc);
            PatientFactory pFactory = new PatientFactory(oc);
            PersonFactory pFactory2 = new PersonFactory(oc);
            MessageTaskFactory mtFactory = new MessageTaskFactory(oc);
            MessageFactory mFactory = new MessageFactory(oc);

            foreach (var ccmTime in timeSpent)
            {
                var patient = pFactory.FindUnique("ExternalID={0}", ccmTime.patientId);
                Person provider = null;
                Guid providerId;
                // The provider lookup happens only when providerId is a valid Guid string, which
                // avoids a query with an unusable key.
                if (Guid.TryParse(ccmTime.providerId, out providerId))
                    provider = pFactory2.FindUnique("PersonUid={0}", ccmTime.providerId);
                if (provider != null && patient != null)
                {
                    foreach (var time in ccmTime.careEvents)
                    {
                        Message msg = mFactory.CreateObject();
                        msg.PersonUid = patient.PersonUid;
                        msg.MessageTypeUid = SystemGuid.TaskMessageType;
                        msg.Header = "Time Spent from CircleLink";
                        // DateCompleted is stamped at creation time, so the imported message is
                        // recorded as already completed.
                        msg.DateCompleted = DateTime.UtcNow;
                        msg.MessageUrgencyUid = SystemGuid.RoutineMessageUrgency;
                        msg.LastModifiedDate = DateTime.UtcNow;
                        msg.MessageSubTypeUid = SystemGuid.CCMMessageSubType;

                        // The task is keyed by the message's uid, which makes it that message's
                        // task record.
                        var task = mtFactory.CreateObject(msg.MessageUid);
                        task.CPOApproved = false;
                        task.Note = integrationPartnerName + " - " + time.commentstring;
                        task.LastModifiedDate = DateTime.UtcNow;

                        var entity = pclFactory.CreateObject();
                        entity.PatientUid = patient.PersonUid;
                        entity.ProviderUid = provider.PersonUid;
                        // DateTime.Parse uses the current culture. An unparseable value throws,
                        // and StartJob then rejects the whole run.
                        entity.LogDate = DateTime.Parse(time.startingDateTime);
                        // Units are compared case-insensitively. Seconds are floored to whole
                        // minutes, so 150 becomes 2 and 59 becomes 0. Any other unit is treated as
                        // minutes and floored, so 12.7 becomes 12.
                        entity.LogMinutes = (time.lengthUnit.ToLower() == "seconds") ? (int)Math.Floor(time.length / 60) : (int)Math.Floor(time.length);
                        // LoggedFromMessageUid ties the log entry back to the message created for
                        // the same care event.
                        entity.LoggedFromMessageUid = msg.MessageUid;
                        entity.IsCPO = false;
                        entity.IsCCM = true;
                        entity.LastModifiedDate = DateTime.UtcNow;
                    }
                }
            }
        }

        private void saveCarePlans(List<FileResponse> careplans, ObjectContext oc)
        {
            if (careplans == null)
                return;

            PatientFactory pFactory = new PatientFactory(oc);
            PersonFactory pFactory2 = new PersonFactory(oc);
            AttachmentFactory aFactory = new AttachmentFactory(oc);
            AttachmentGroupFactory agFactory = new AttachmentGroupFactory(oc);
            RelAttachmentGroupFactory ragFactory = new RelAttachmentGroupFactory(oc);
            MessageFactory mFactory = new MessageFactory(oc);

            MessageAAFactory maaFactory = new MessageAAFactory(oc);
            MessageUserFactory muFactory = new MessageUserFactory(oc);

            // Grouping by patientId gives one AttachmentGroup per patient per run. For example,
            // three care plans for one patient produce one group with three attachments, three
            // messages and three relations.
            var patients = careplans.GroupBy(p => p.patientId).Select(p => p.ToList()).ToList();
            foreach (var cpList in patients)
            {
                if (cpList.Count <= 0)
                    continue;

                // When the patient is not found, every care plan in that group is skipped.
                var patient = pFactory.FindUnique("ExternalID={0}", cpList[0].patientId);
                if (patient == null)
                    continue;

                // The file name, message and relation are all filed against the patient's own Person.
                var patientPerson = patient.Person;

                AttachmentGroup ag = agFactory.CreateObject();
                ag.AttachmentTypeUid = SystemGuid.AttachmentTypeCareManagement;
                ag.Name = "CircleLink Care Plan Import";
                ag.Notes = "CircleLink Care Plan Import";

                foreach (var careplan in cpList)
                {
                    // A null or non-Base64 file throws here, and StartJob then discards everything
                    // created in the run.
                    byte[] data = Convert.FromBase64String(careplan.file);

                    Attachment a = aFactory.CreateObject();
                    a.AttachmentGroupUid = ag.AttachmentGroupUid;
                    a.FileName = "Care Plan for " + patientPerson.FullName;
                    a.FileExtension = ".PDF";
                    a.AttachmentContentType = "PDF";
                    // The size is recorded on the Attachment, while the bytes themselves go on its
                    // RawAttachment below.
                    a.AttachmentContentSize = data.Length;
                    // The comment is used as is, so a null comment leaves Notes and Header null.
                    a.Notes = careplan.comment;
                    a.AttachmentTypeUid = SystemGuid.AttachmentTypeCareManagement;
                    a.DisplayOrder = 1;

                    RawAttachment raw = a.RawAttachment;
                    raw.AttachmentContent = data;

                    Message msg = mFactory.CreateObject();
                    msg.PersonUid = patientPerson.PersonUid;
                    msg.MessageTypeUid = SystemGuid.AAMessageType;
                    msg.MessageSubTypeUid = SystemGuid.CarePlanMessageSubType;
                    msg.Header = careplan.comment;
                    msg.MessageUrgencyUid = SystemGuid.RoutineMessageUrgency;

                    // This relation joins the group, the patient and the message. The MessageAA
                    // below points at it, which is how the message reaches the file.
                    RelAttachmentGroup rag = ragFactory.CreateObject();
                    rag.AttachmentGroupUid = ag.AttachmentGroupUid;
                    rag.PersonUid = patientPerson.PersonUid;
                    rag.MessageUid = msg.MessageUid;

                    MessageAA maa = maaFactory.CreateObject(msg.MessageUid);
                    maa.RelAttachmentGroupUid = rag.RelAttachmentGroupUid;
                    // A null or empty comment falls back to "Careplan" in the note text.
                    maa.Notes = integrationPartnerName + " - " + (String.IsNullOrEmpty(careplan.comment) ? "Careplan" : careplan.comment);

                    Person providerEntity = null;
                    Guid providerId;
                    // A provider is optional. Without a matching PersonUid the message is still
                    // created, just with no MessageUser recipient.
                    if (Guid.TryParse(careplan.providerId, out providerId))
                        providerEntity = pFactory2.FindUnique("PersonUid={0}", careplan.providerId);
                    if (providerEntity != null)
                    {
                        
                        MessageUser mu = muFactory.CreateObject();
                        mu.UserUid = providerEntity.PersonUid;
                        mu.MessageUid = msg.MessageUid;
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same per-patient grouping and object chain as saveCarePlans. The differences
        /// are the names, the CCM message subtype, and null comments becoming empty strings.
        /// </summary>
        private void saveClinicalNotes(List<FileResponse> clinicalNotes, ObjectContext oc)
        {
            if (clinicalNotes == null)
                return;

            PatientFactory pFactory = new PatientFactory(oc);
            PersonFactory pFactory2 = new PersonFactory(oc);
            AttachmentFactory aFactory = new AttachmentFactory(oc);
            AttachmentGroupFactory agFactory = new AttachmentGroupFactory(oc);
            RelAttachmentGroupFactory ragFactory = new RelAttachmentGroupFactory(oc);
            MessageFactory mFactory = new MessageFactory(oc);

            MessageAAFactory maaFactory = new MessageAAFactory(oc);
            MessageUserFactory muFactory = new MessageUserFactory(oc);

            var patients = clinicalNotes.GroupBy(p => p.patientId).Select(p => p.ToList()).ToList();
            foreach (var cpList in patients)
            {
                if (cpList.Count <= 0)
                    continue;

                var patient = pFactory.FindUnique("ExternalID={0}", cpList[0].patientId);
                if (patient == null)
                    continue;

                var patientPerson = patient.Person;

                AttachmentGroup ag = agFactory.CreateObject();
                ag.AttachmentTypeUid = SystemGuid.AttachmentTypeCareManagement;
                ag.Name = "CircleLink Clincal Notes Import";
                ag.Notes = "CircleLink Clinical Notes Import";

                foreach (var careplan in cpList)
                {
                    byte[] data = Convert.FromBase64String(careplan.file);

                    Attachment a = aFactory.CreateObject();
                    a.AttachmentGroupUid = ag.AttachmentGroupUid;
                    a.FileName = "Clinical note for " + patientPerson.FullName;
                    a.FileExtension = ".PDF";
                    a.AttachmentContentType = "PDF";
                    a.AttachmentContentSize = data.Length;
                    // Coalescing here means Notes and Header are never null for clinical notes,
                    // unlike care plans.
                    a.Notes = careplan.comment ?? "";
                    a.AttachmentTypeUid = SystemGuid.AttachmentTypeCareManagement;
                    a.DisplayOrder = 1;

                    RawAttachment raw = a.RawAttachment;
                    raw.AttachmentContent = data;

                    Message msg = mFactory.CreateObject();
                    msg.PersonUid = patientPerson.PersonUid;
                    msg.MessageTypeUid = SystemGuid.AAMessageType;
                    // This uses the same subtype as the time-spent messages, not the care-plan
                    // subtype.
                    msg.MessageSubTypeUid = SystemGuid.CCMMessageSubType;
                    msg.Header = careplan.comment ?? "";
                    msg.MessageUrgencyUid = SystemGuid.RoutineMessageUrgency;

                    RelAttachmentGroup rag = ragFactory.CreateObject();
                    rag.AttachmentGroupUid = ag.AttachmentGroupUid;
                    rag.PersonUid = patientPerson.PersonUid;
                    rag.MessageUid = msg.MessageUid;

                    MessageAA maa = maaFactory.CreateObject(msg.MessageUid);
                    maa.RelAttachmentGroupUid = rag.RelAttachmentGroupUid;
                    // An empty or null comment shows as "Clinical Notes" after the partner name.
                    maa.Notes = integrationPartnerName + " - " + (String.IsNullOrEmpty(careplan.comment) ? "Clinical Notes" : careplan.comment);

                    Person providerEntity = null;
                    Guid providerId;
                    if (Guid.TryParse(careplan.providerId, out providerId))
                        providerEntity = pFactory2.FindUnique("PersonUid={0}", careplan.providerId);
                    if (providerEntity != null)
                    {

                        MessageUser mu = muFactory.CreateObject();
                        mu.UserUid = providerEntity.PersonUid;
                        mu.MessageUid = msg.MessageUid;
                    }
                }
            }
        }

        /// <summary>
        /// The XPath is evaluated relative to the document, so it matches the root element only
        /// when that element has a PartnerName attribute. Otherwise the document's first child is
        /// used. For example, with a root element Options that has PartnerName and baseUrl
        /// attributes, the "baseUrl" option returns that attribute's value.
        /// </summary>
        private string GetMessageOptionValue(XmlNode xMapping, string optionName)
        {
            var node = xMapping.SelectSingleNode("*[@PartnerName]");
            if (node == null)
                node = xMapping;

            if (node.NodeType == XmlNodeType.Document)
            {
                // If the first child is an XML declaration or a comment, it has no attributes and
                // every option returns null.
                node = node.FirstChild;
            }
            // A missing attribute yields null rather than an exception.
            return node.Attributes != null && node.Attributes[optionName] != null ? node.Attributes[optionName].Value : null;
        }
    }
}
