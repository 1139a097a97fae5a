/*
 * Runs as a scheduled job that imports data from the Persivia service into the object context of
 * the job history row. StartJob reads connection settings from product parameters and works out a
 * time window from this schedule's job history. It then asks a PersiviaRepository for care plans,
 * time logs and clinical notes in that window, in that order. Each list goes to its own save
 * method, which matches patients by external ID and providers by person UID and builds messages,
 * tasks, logs or attachments for them. The partner name read in StartJob is kept in a field that
 * the save methods use for headers and notes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using cyviRix.JobEngine.Jobs;
using cyviRix.Prm.BusinessObject;
using RestClients.Persivia;
using log4net;
using RestClients.Persivia.JsonObjects;
using Neo.Core;
using Newtonsoft.Json;
using System.IO.Compression;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    /// <summary>
    /// Pulls care plans, care-management time logs and clinical notes for the window since the
    /// previous run of this schedule that did not fail and records them on matching patients.
    /// Every record is only created in the context here and is committed by the one SaveChanges
    /// at the end of StartJob.
    /// </summary>
    public class PersiviaCCMGetBatchData : JobBase
    {
        /// <summary>
        /// Connection settings are rewritten from product parameters on each StartJob call and are
        /// only read when the repository is built.
        /// </summary>
        private string _baseUrl;
        private string _username;
        private string _password;
        private string _enterpriseId;
        private string _practiceId;
        /// <summary>
        /// Name of the product parameter row, looked up by ParameterName, that holds the customer
        /// number.
        /// </summary>
        private const string registerationCustomerName = "RegistrationCustomerNumber";
        /// <summary>
        /// Prefix that the customer number is appended to, after its trailing dot, to form both the
        /// enterprise and the practice ID.
        /// </summary>
        private const string DralanoOid = "2.16.840.1.113883.3.638.";
        /// <summary>
        /// Set in StartJob before any save method runs, and used by all three save methods in
        /// headers and notes.
        /// </summary>
        private string integrationPartnerName;

        public override void StartJob(cyviRix.Prm.BusinessObject.JobHistory eo, Framework.Interfaces.IDBContext dbContext, string sParams)
        {
            // check to see if Persivia integration is turned off

            ListIntegrationPartnerFactory parteFac = new ListIntegrationPartnerFactory(eo.Context);
            // The Persivia partner row is fetched by its fixed UID. An inactive partner ends the
            // job before any parameter is read or the service is called, so nothing is saved.
            ListIntegrationPartner parte = parteFac.FindUnique("IntegrationPartnerUid={0}", SystemGuid.ListIntegrationPartnerPersiviaUid);
            if (parte.Inactive)
            {
                return;
            }

            integrationPartnerName = parte.Name;

            ListProductParameter param = new ListProductParameterFactory(eo.Context).FindObject(SystemGuid.ProductParameterDiagnosisOneUrl);
            // The stored URL is upper-cased before the service path and WSDL suffix are stripped,
            // so the removal matches whatever case was stored. For example, host/pes/d1_pes?wsdl
            // becomes HOST. A missing parameter gives an empty base URL.
            _baseUrl = param != null ? param.StringValue.ToUpper().Replace("/PES/D1_PES", "").Replace("?WSDL", "") : "";

            param = new ListProductParameterFactory(eo.Context).FindObject(SystemGuid.ProductParameterDiagnosisOnePassword);
            // A missing password or user name parameter falls back to an empty string rather than
            // stopping the job.
            _password = param != null ? param.StringValue : "";

            param = new ListProductParameterFactory(eo.Context).FindObject(SystemGuid.ProductParameterDiagnosisOneUserName);
            _username = param != null ? param.StringValue : "";

            ListProductParameterFactory fac2 = new ListProductParameterFactory(eo.Context);
            ListProductParameter paramCustomerNumber = fac2.FindUnique("ParameterName={0}", registerationCustomerName);
            // The enterprise and practice IDs are built the same way, so both carry the same
            // value.
            _enterpriseId = DralanoOid + paramCustomerNumber.StringValue;
            _practiceId = DralanoOid + paramCustomerNumber.StringValue;

            PersiviaRepository repo = new PersiviaRepository(_enterpriseId, _practiceId, _username, _password, _baseUrl);

            DateTime startStop, endStop;
            // If this schedule has fewer than two history rows that are not failed, startStop comes
            // back as DateTime.MinValue, and the fixed floor date below is used as the start instead.
            GetJobInterval(eo, out startStop, out endStop);

            // Both bounds are sent as UTC ISO 8601 text with milliseconds and a Z suffix. The
            // floor date is already in that form, so the first runs of a schedule ask for
            // everything since that date.
            string startDate = startStop == DateTime.MinValue ? "2000-01-01T00:00:00.000Z" : startStop.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
            string endDate = endStop.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ");

            try
            {
                // A failure in any query or save skips the steps after it and goes to the catch
                // below.
                List<CarePlan> careplans = repo.queryMultipleCarePlans(startDate, endDate, "", "");
                saveCarePlans(careplans, eo.Context);

                List<TimeSpentPerPatient> timespent = repo.queryTimeSpentOnPatients(startDate, endDate, "");
                saveTimeSpent(timespent, eo.Context);


                List<ClinicalNotesReport> clinicalNotes = repo.queryClinicalNotes(startDate, endDate, false, "", "", "");
                saveClinicalNotes(clinicalNotes, eo.Context);
            }
            catch
            {
                // The engine saves the context of a failed run, and the next run asks for this
                // window again, so nothing built in a failed run is kept.
                eo.Context.RejectChanges();
                throw;
            }

            // Only reached when every query and save succeeded, so a run commits all three imports
            // or none of them.
            eo.Context.SaveChanges(true, 30, null, null);
        }

        /// <summary>
        /// History rows that are not failed (Status 0) are read newest first and capped at two
        /// rows. Row 0 is taken to be this run and row 1 the last run before it that did not fail.
        /// For example, if runs started at 08:00 and 09:00 and this is the 09:00 run, the window is
        /// 08:00 to 09:00. A single row leaves the start at MinValue.
        /// </summary>
        private void GetJobInterval(JobHistory eo, out DateTime start, out DateTime end)
        {
            JobHistoryFactory jobFac = new JobHistoryFactory(eo.Context);
            FetchSpecification fs = new FetchSpecification();
            // Newest first, so with the limit of two rows, index 1 is the older of the two latest
            // rows that are not failed.
            fs.SortOrderings = new PropertyComparer[] { new PropertyComparer("DateStarted", SortDirection.Descending) };
            fs.Qualifier = Qualifier.Format("JobScheduleUid = {0} AND Status = {1}", eo.JobScheduleUid, 0);
            fs.FetchLimit = 2; // get only last 2 jobs` runs
            IEntityObjectList<JobHistory> jobHistories = jobFac.Find(fs);
            // The end of the window comes from this run's own start time, not from row 0, so row
            // 0's value is never read.
            DateTime endTime = eo.DateStarted;
            DateTime startTime = DateTime.MinValue;
            // Zero or one rows leave startTime at MinValue, which StartJob turns into its floor
            // date.
            if (jobHistories.Count == 2)
            {
                startTime = jobHistories[1].DateStarted;
            }
            start = startTime;
            end = endTime;
        }

        /// <summary>
        /// Turns each care event into a completed task message, its task details, a care-management
        /// log pointing back at that message, and a message user assigning it to the provider. A
        /// null list is ignored. A patient entry is skipped as a whole when its external ID matches
        /// no patient, or when its provider ID is not a GUID or matches no person.
        /// </summary>
        private void saveTimeSpent(List<TimeSpentPerPatient> timeSpent, ObjectContext oc)
        {
            if (timeSpent == null)
            {
                return;
            }

            PatientCareManagementLogFactory paclog = new PatientCareManagementLogFactory(oc);
            PatientFactory patientFac = new PatientFactory(oc);
            PersonFactory personFac = new PersonFactory(oc);
            MessageUserFactory msgUserFac = new MessageUserFactory(oc);
            MessageTaskFactory msgTaskFac = new MessageTaskFactory(oc);
            MessageFactory msgFac = new MessageFactory(oc);

            foreach (var patient in timeSpent)
            {
                Patient patEo = patientFac.FindUnique("ExternalID={0}", patient.patientId);

                // check if provider exists
                Guid temp;
                Person prov = null;

                // TryParse guards the lookup, so a provider ID that is not a GUID leaves prov null
                // instead of being passed to the query.
                if (Guid.TryParse(patient.providerId, out temp))
                    prov = personFac.FindUnique("PersonUid={0}", patient.providerId);

                if (prov != null && patEo != null)
                {
                    foreach (var careevent in patient.careEvents)
                    {
                        // need to save Message and MessageTask also as part of the CCM log import

                        Message msgTask = msgFac.CreateObject();
                        // The message belongs to the patient; the provider is linked only through
                        // the log and the message user below.
                        msgTask.PersonUid = patEo.PersonUid;
                        msgTask.MessageTypeUid = SystemGuid.TaskMessageType; // Utasks/Billing Info
                        msgTask.Header = careevent.comment;  // Header
                        // DateCompleted is set at import time, so the task arrives already
                        // completed.
                        msgTask.DateCompleted = DateTime.UtcNow;
                        msgTask.MessageUrgencyUid = SystemGuid.RoutineMessageUrgency; // Priority
                        msgTask.LastModifiedDate = DateTime.UtcNow;
                        msgTask.MessageSubTypeUid = SystemGuid.CCMMessageSubType;

                        // The task details are created under the new message's MessageUid, which
                        // is read as soon as the message exists and before anything is saved.
                        MessageTask msgTaskInfo = msgTaskFac.CreateObject(msgTask.MessageUid);
                        msgTaskInfo.CPOApproved = false;
                        // Minutes round up, so a length of 12.3 gives 13. The cast to short limits
                        // what the task can hold, while the log below stores an int.
                        msgTaskInfo.CPOMinutes = (short)Math.Ceiling((double)careevent.length);
                        msgTaskInfo.Note = integrationPartnerName + " - " + careevent.comment;  // Note
                        msgTaskInfo.LastModifiedDate = DateTime.UtcNow;

                        PatientCareManagementLog log = paclog.CreateObject();
                        log.PatientUid = patEo.PersonUid;
                        log.ProviderUid = prov.PersonUid;
                        // DateTime.Parse reads the event start with the current culture. Text it
                        // cannot parse throws, which rolls back the whole run through the catch in
                        // StartJob.
                        log.LogDate = DateTime.Parse(careevent.startingDateTime);

                        log.LogMinutes = (int)Math.Ceiling((double)careevent.length);
                        // Links the log to the message created above, so each care event yields
                        // one message and one log.
                        log.LoggedFromMessageUid = msgTask.MessageUid;
                        log.IsCPO = false;
                        log.IsCCM = true;
                        log.LastModifiedDate = DateTime.UtcNow;
                        log.Received = true;
                        log.IntegrationPartnerUid = SystemGuid.ListIntegrationPartnerPersiviaUid;

                        MessageUser msgUser = msgUserFac.CreateObject();
                        msgUser.UserUid = prov.PersonUid;
                        msgUser.MessageUid = msgTask.MessageUid;
                    }
                }
            }
        }


        /// <summary>
        /// Turns each note into a task message with task details and a provider assignment. It
        /// matches patients and providers the same way as saveTimeSpent, but writes no
        /// care-management log, no minutes and no completion date.
        /// </summary>
        private void saveClinicalNotes(List<ClinicalNotesReport> clinicalNotes, ObjectContext oc)
        {
            if (clinicalNotes == null)
            {
                return;
            }

            PatientFactory patientFac = new PatientFactory(oc);
            PersonFactory personFac = new PersonFactory(oc);
            MessageTaskFactory msgTaskFac = new MessageTaskFactory(oc);
            MessageFactory msgFac = new MessageFactory(oc);
            MessageUserFactory msgUserFac = new MessageUserFactory(oc);

            foreach (var notes in clinicalNotes)
            {
                Patient patEo = patientFac.FindUnique("ExternalID={0}", notes.patientId);

                // check if provider exists
                Guid temp;
                Person prov = null;

                if (Guid.TryParse(notes.providerId, out temp))
                    prov = personFac.FindUnique("PersonUid={0}", notes.providerId);

                if (prov != null && patEo != null)
                {
                    foreach (var note in notes.clinicalNotes)
                    {
                        // need to save Message and MessageTask also as part of the CCM log import

                        Message msgTask = msgFac.CreateObject();
                        msgTask.PersonUid = patEo.PersonUid;
                        msgTask.MessageTypeUid = SystemGuid.TaskMessageType; // Utasks/Billing Info
                        msgTask.Header = note.note;  // Header
                        msgTask.MessageUrgencyUid = SystemGuid.RoutineMessageUrgency; // Priority
                        msgTask.LastModifiedDate = DateTime.UtcNow;
                        msgTask.MessageSubTypeUid = SystemGuid.CCMMessageSubType;

                        MessageTask msgTaskInfo = msgTaskFac.CreateObject(msgTask.MessageUid);
                        // The task note starts as the note's date in short form. The partner name,
                        // the author and the note body are appended below.
                        msgTaskInfo.Note = DateTime.Parse(note.dateTime).ToShortDateString();

                        string toAdd = " - " + integrationPartnerName;
                        string add2 = "";
                        // Author suffix rules: a last and a first name give " (Last, First)", a
                        // last name only gives " (Last)", a first name only gives " (First)", and
                        // neither gives nothing.
                        add2 += string.IsNullOrEmpty(note.author.lastName) ? "" : " (" + note.author.lastName;
                        add2 += string.IsNullOrEmpty(add2) ? string.IsNullOrEmpty(note.author.firstName) ? "" : " (" + note.author.firstName + ")" :
                            string.IsNullOrEmpty(note.author.firstName) ? ")" : (", " + note.author.firstName) + ")";
                        toAdd += add2;

                        msgTaskInfo.Note = msgTaskInfo.Note + toAdd;
                        // The final text is the short date, " - ", the partner name, the author
                        // suffix, " - " and then the note body.
                        msgTaskInfo.Note = msgTaskInfo.Note + " - " + note.note;
                        msgTaskInfo.LastModifiedDate = DateTime.UtcNow;
                        // Unlike the time-log import, the provider is recorded on the task itself
                        // as well as through the message user.
                        msgTaskInfo.CPOProviderUid = prov.PersonUid;

                        MessageUser msgUser = msgUserFac.CreateObject();
                        msgUser.UserUid = prov.PersonUid;
                        msgUser.MessageUid = msgTask.MessageUid;
                    }
                }
            }
        }


        /// <summary>
        /// Groups plans by patient ID, so each matched patient gets one attachment group shared by
        /// all of that patient's plans. Each plan whose provider ID matches a person becomes a JSON
        /// attachment in that group. It also gets an AA-type message, linked to the group through a
        /// RelAttachmentGroup and a MessageAA row and assigned to the provider.
        /// </summary>
        private void saveCarePlans(List<CarePlan> careplans, ObjectContext oc)
        {
            if (careplans == null)
            {
                return;
            }

            PatientFactory patientFac = new PatientFactory(oc);
            PersonFactory personFac = new PersonFactory(oc);
            AttachmentFactory attachFac = new AttachmentFactory(oc);
            AttachmentGroupFactory attachGrpFac = new AttachmentGroupFactory(oc);
            RelAttachmentGroupFactory relAttachFac = new RelAttachmentGroupFactory(oc);
            MessageFactory msgFac = new MessageFactory(oc);
            MessageAAFactory msgAAFac = new MessageAAFactory(oc);
            MessageUserFactory msgUserFac = new MessageUserFactory(oc);

            // Grouping means the patient lookup and the group creation happen once per patient ID
            // rather than once per plan.
            var groupedByName = careplans.GroupBy(p => p.patientId).
                Select(p => p.ToList()).ToList();

            foreach (List<CarePlan> l in groupedByName)
            {
                if (l.Count() > 0)
                {
                    Patient patEo = patientFac.FindUnique("ExternalID={0}", l[0].patientId);

                    if (patEo != null)
                    {
                        Person person = patEo.Person;

                        AttachmentGroup attachGroup = attachGrpFac.CreateObject();
                        attachGroup.AttachmentTypeUid = SystemGuid.AttachmentTypeCareManagement;
                        attachGroup.Name = "Persivia Care Plan Import";
                        attachGroup.Notes = "Persivia Care Plan Import";

                        foreach (var careplanrel in l)
                        {
                            // Unlike the other imports, the provider ID goes straight to the query
                            // without a GUID check.
                            Person careProvider = personFac.FindUnique("PersonUid={0}", careplanrel.providerId);

                            if (careProvider != null)
                            {
                                // The whole plan object, not just its comment, is stored as the
                                // attachment content.
                                string jsonString = JsonConvert.SerializeObject(careplanrel);
                                byte[] binaryFile = Encoding.UTF8.GetBytes(jsonString);

                                Attachment attach = attachFac.CreateObject();
                                attach.AttachmentGroupUid = attachGroup.AttachmentGroupUid;
                                attach.FileName = "Care Plan for " + person.FullName;
                                attach.FileExtension = ".CarePlan";
                                attach.AttachmentContentType = "CarePlan";
                                // The size is the UTF-8 byte count, which is larger than the
                                // character count when the JSON holds non-ASCII text.
                                attach.AttachmentContentSize = binaryFile.Length;

                                attach.Notes = careplanrel.comment;
                                attach.AttachmentTypeUid = SystemGuid.AttachmentTypeCareManagement;
                                // Every attachment gets display order 1, so all plans for one
                                // patient share the same order value.
                                attach.DisplayOrder = 1;

                                // The content is written through the attachment's RawAttachment
                                // property rather than on the attachment row itself.
                                RawAttachment raw = attach.RawAttachment;
                                raw.AttachmentContent = binaryFile;

                                Message msg = msgFac.CreateObject();
                                msg.PersonUid = person.PersonUid;
                                msg.MessageTypeUid = SystemGuid.AAMessageType;
                                msg.MessageSubTypeUid = SystemGuid.CarePlanMessageSubType;
                                // A null comment leaves the header as the partner name followed by
                                // " - ", while the MessageAA notes below fall back to a fixed
                                // text.
                                msg.Header = integrationPartnerName + " - " + careplanrel.comment;  // Header
                                msg.MessageUrgencyUid = SystemGuid.RoutineMessageUrgency; // Priority

                                RelAttachmentGroup relAttach = relAttachFac.CreateObject();
                                relAttach.AttachmentGroupUid = attachGroup.AttachmentGroupUid;
                                relAttach.PersonUid = person.PersonUid;
                                relAttach.MessageUid = msg.MessageUid;

                                // Created under the message's UID and pointed at the link row,
                                // which ties the message, the patient and the attachment group
                                // together.
                                MessageAA aa = msgAAFac.CreateObject(msg.MessageUid);
                                aa.RelAttachmentGroupUid = relAttach.RelAttachmentGroupUid;
                                aa.Notes = careplanrel.comment == null ? "Persivia Care Plan" : careplanrel.comment;

                                MessageUser msgUser = msgUserFac.CreateObject();
                                msgUser.UserUid = careProvider.PersonUid;
                                msgUser.MessageUid = msg.MessageUid;
                            }
                        }
                    }
                }
            }
        }

    }
}
