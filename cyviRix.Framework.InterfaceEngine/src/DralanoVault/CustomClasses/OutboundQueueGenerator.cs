using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using cyviRix.JobEngine.Jobs;
using Neo.Core;
using Neo.Framework;
using cyviRix.Framework.Interfaces;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.DralanoVault.CustomClasses
{
    /// <summary>
    /// Queues CCD documents for completed visits and approved orders, and document requests for
    /// upcoming appointments, for the one transmission configuration named in the schedule's method
    /// params, or, as the outbound queuing job's generator, for the configuration it is handed.
    /// </summary>
    public class OutboundQueueGenerator : JobBase, IOutboundQueueGenerator
    {
        public static string DOCUMENT_REQUEST_DESCRIPTION = "Document request";

        protected int DEFAULT_DAYS_BACK_FIRST_RUN = 2;
        public string TRANSMISSION_TYPE = "";
        protected Guid TRANSMISSION_CONFIG_UID;
        protected string INSURANCE_PLAN_NAME = "";

        protected string LAST_RUN_NODE_NAME = "LastQueueDateTime";

        protected string DO_NOT_SEND_CCDA = "DoNotSendCCDA";

        protected int DEFAULT_DAYS_OUT_APPOINTMENTS_DOWNLOAD_DOCUMENTS = 2;
        protected string DAYS_OUT_APPOINTMENTS_XPATH = @"descendant::Control[@Name='prmAppointmentDaysOut']";
        protected int DAYS_OF_APPOINTMENTS_TO_SEARCH = 1;
        /// <summary>
        /// Set when the instance is built, not when StartJob runs. It closes this run's visit and
        /// order window and is stored as the next run's start, so consecutive windows meet without
        /// overlap.
        /// </summary>
        protected DateTime timeStarted = DateTime.Now;

        /// <summary>
        /// Gets the CDA-CCD documents and put then in the outbound queue
        /// </summary>
        public override void StartJob(JobHistory eo, IDBContext dbContext, string sParams)
        {
            // The register step sets the configuration uid, transmission type and plan name in
            // instance fields that the two later steps read, so these three calls must stay in
            // this order.
            lock (this)
            {
                XmlDocument strMethodParams = new XmlDocument();
                // Wrapped in a root element so several sibling Control elements load as one
                // document.
                strMethodParams.LoadXml("<root>" + eo.JobSchedule.MethodParams + "</root>");

                GenerateOutboundQueuesForRegisterDocument(dbContext, strMethodParams);
                GenerateOutboundQueuesForDownloadDocuments(dbContext, strMethodParams);
                UpdateLastRunDateTime(dbContext);
            }
        }

        /// <summary>
        /// The same steps for a configuration that names this class as its OutboundQueueGeneratorAQN.
        /// </summary>
        public void GenerateOutboundQueues(IDBContext dbContext, Guid transmissionConfigurationUid)
        {
            XmlDocument methodParams = new XmlDocument();
            methodParams.LoadXml("<root><Control Name=\"findPartnerMessage\" Guid=\"" + transmissionConfigurationUid + "\"/></root>");
            GenerateOutboundQueuesForRegisterDocument(dbContext, methodParams);
            GenerateOutboundQueuesForDownloadDocuments(dbContext, methodParams);
            UpdateLastRunDateTime(dbContext);
        }

        /// <summary>
        /// Returns the days out to search for appointments you have linked to the integration partner. 
        /// </summary>
        /// <param name="oc"></param>
        protected int GetDaysOutToSearchForAppointmentDownloadDocuments(ObjectContext oc)
        {
            // Defaults to 2 days. The value is read from the partner's AdditionalOutboundXML,
            // while the last run time and DoNotSendCCDA live in the transmission configuration's
            // XML.
            int originalDaysToSearchOut = DEFAULT_DAYS_OUT_APPOINTMENTS_DOWNLOAD_DOCUMENTS;

            TransmissionConfiguration transmissionConfigurationForDownload = new TransmissionConfigurationFactory(oc).FindObject(TRANSMISSION_CONFIG_UID);

            // partner is NULL, manual, or Inactive
            if (transmissionConfigurationForDownload == null
                || transmissionConfigurationForDownload.IntegrationPartner == null
                || transmissionConfigurationForDownload.IntegrationPartner.Inactive)
            {
                return originalDaysToSearchOut;
            }

            if (!transmissionConfigurationForDownload.IntegrationPartner.IsDBNullValue("AdditionalOutboundXML") &&
                    !(string.IsNullOrEmpty(transmissionConfigurationForDownload.IntegrationPartner.AdditionalOutboundXML)))
            {
                XmlDocument params1 = new XmlDocument();
                params1.LoadXml(transmissionConfigurationForDownload.IntegrationPartner.AdditionalOutboundXML);
                XmlNode latestNumberOfDaysOut = params1.SelectSingleNode(DAYS_OUT_APPOINTMENTS_XPATH);

                // get the days out value from the additional outbound data
                if (latestNumberOfDaysOut != null &&
                    latestNumberOfDaysOut.Attributes["Value"] != null &&
                    !string.IsNullOrEmpty(latestNumberOfDaysOut.Attributes["Value"].Value))
                {
                    // A non-numeric Value makes Convert.ToInt32 throw, which ends the job before
                    // the last run time is saved.
                    originalDaysToSearchOut = Convert.ToInt32(latestNumberOfDaysOut.Attributes["Value"].Value);
                }
            }

            return originalDaysToSearchOut;
        }

        /// <summary>
        /// Generates a Outbound queue field for any new documents requested.
        /// </summary>
        protected void GenerateOutboundQueuesForDownloadDocuments(IDBContext dbContext, XmlDocument methodParams)
        {
            // Without an active partner the register step set no transmission type: nothing to queue.
            if (string.IsNullOrEmpty(TRANSMISSION_TYPE)) { return; }

            using (ObjectContext oContext =
                        dbContext.GetObjectContext("OutboundQueueGenerator." + "GenerateOutboundQueuesForDownloadDocuments", true, null))
            {
                int daysOut = this.GetDaysOutToSearchForAppointmentDownloadDocuments(oContext);
                IEntityObjectList<Appointment> appointments = this.FindAppointments(oContext, daysOut);

                if (appointments != null)
                {
                    foreach (Appointment appt in appointments)
                    {
                        // Staff without a default reviewer are kept only when ViewProvider lists
                        // them as an active user.
                        if(appt.Provider.DefaultReviewer == null)
                        {
                            //Provider is not a provider (nurse, tech)
                            ViewProvider provider = (new ViewProviderFactory(oContext).FindObject(appt.ProviderUid));
                            if(provider == null || provider.IsActiveUser == 0) { continue; }
                        }

                        //  Must have valid Insurance Plan to download Document; each run of the day finds the same
                        //  appointments, so one already requested for this type is not queued again
                        if (appt.Account != null && PatientHasPlan(appt)
                            && new TransmissionOutboundFactory(oContext).FindFirst("ForeignObjectUid = {0} and TransmissionType = {1}", appt.AppointmentUid, TRANSMISSION_TYPE) == null)
                        {
                            TransmissionOutbound newOutbound = new TransmissionOutboundFactory(oContext).CreateObject();
                            newOutbound.TransmissionType = TRANSMISSION_TYPE;
                            newOutbound.Status = TransmissionOutbound.Statuss.Pending;
                            newOutbound.ForeignObjectUid = appt.AppointmentUid;
                            newOutbound.Description = DOCUMENT_REQUEST_DESCRIPTION + " for " + appt.Patient.Person.FullName + " for AppointmentUid = " +
                                appt.AppointmentUid.ToString() + " to " + TRANSMISSION_TYPE;
                            // Saved per appointment, so entries queued before a failure stay
                            // queued.
                            oContext.SaveChanges();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Validations for patient having a plan, will skip the outbound queue if plan is not a valid plan.
        /// </summary>
        /// <param name="appointment"></param>
        /// <returns></returns>
        protected bool PatientHasPlan(Appointment appointment)
        {
            Account acc = appointment.Account;
            AccountPeriod ap = acc.GetAccountPeriod(appointment.StartDateTime);

            return AccountPeriodHasPlan(ap);
        }

        protected bool PatientHasPlan(Visit visit)
        {
            Account acc = visit.Account;
            // The cast requires VisitDate to be set.
            AccountPeriod ap = acc.GetAccountPeriod((DateTime)visit.VisitDate);

            return AccountPeriodHasPlan(ap);
        }

        /// <summary>
        /// True on the first insurance whose plan name or carrier corporation name contains the
        /// configured plan text, ignoring case. A period with no insurance rows, as for cash pay,
        /// returns false.
        /// </summary>
        protected bool AccountPeriodHasPlan(AccountPeriod ap)
        {
            if(ap == null)
            {
                return false;
            }

            foreach (AccountInsurance ai in ap.AccountInsuranceAccountPeriod)
            {
                // If Account is Cash Pay, null values and will return false

                // If plan is valid then return true and evaluate the plan
                if (ai != null && ai.PersonInsurancePlan != null && ai.PersonInsurancePlan.InsurancePlan != null)
                {

                    // using Insurance name prmOutboundPlanEvaluation.InsuranceName
                    if (ai.PersonInsurancePlan.InsurancePlan.Name.IndexOf(INSURANCE_PLAN_NAME, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        return true;
                    }

                    // using Corporation name prmOutboundPlanEvaluation.InsuranceName
                    if (ai.PersonInsurancePlan.InsurancePlan.InsuranceCarrier != null
                        && ai.PersonInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation != null
                        && ai.PersonInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Name.IndexOf(INSURANCE_PLAN_NAME, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private IEntityObjectList<Appointment> FindAppointments(ObjectContext oc, int daysOutToSearch)
        {
            IEntityObjectList<Appointment> appointments = null;
            DateTime today = DateTime.Today;
            // One whole day, daysOut days ahead. For example, a run on the 10th with daysOut 2
            // covers midnight on the 12th up to, but not including, midnight on the 13th.
            DateTime startDateString = today.AddDays(daysOutToSearch);
            DateTime endDateString = startDateString.AddDays(DAYS_OF_APPOINTMENTS_TO_SEARCH);
            // Only appointments shown on the schedule that have both a patient and a provider.
            appointments = new AppointmentFactory(oc).Find("StartDateTime >= {0} and StartDateTime < {1} and AppointmentStatus.ShowOnSchedule = {2} and PatientUid != {3} and ProviderUid != {3}",
                                                            startDateString,
                                                            endDateString,
                                                            true,
                                                            null);
            return appointments;
        }

        /// <summary>
        /// Returns the partner's mapped name from the map between the two fixed table uids, or an
        /// empty string when no map or item is found. AccountPeriodHasPlan matches against this
        /// text.
        /// </summary>
        private string FindInsurancePlan(ObjectContext oc, TransmissionConfiguration tc)
        {
            // Go to the mapsource, find in table prm.Integration
            MapSource mapFound = new MapSourceFactory(oc).FindFirst("FindTableFromUid = {0} and FindTableToUid = {1}",
                                                                    "BAD7FD90-D573-48AB-A63D-9DAEB45EBFEC",
                                                                    "BB923AEB-3BA5-428C-9ACB-2F36C5F711BA");

            // Go to the mapItem, find the integration.uid
            if (mapFound != null)
            {
                MapItem itemMapFound = new MapItemFactory(oc).FindFirst("MapSourceUid = {0} and FindTableFromItemUid = {1}", mapFound.MapSourceUid, tc.IntegrationPartnerUid);
                if (itemMapFound != null)
                {
                    return itemMapFound.MapItemToName;
                }
            }
            return "";
        }

        protected void GenerateOutboundQueuesForRegisterDocument(IDBContext dbContext, XmlDocument methodParams)
        {
            //Current Logic: there will be only one integration partner created. 
            using (ObjectContext oContext =
                        dbContext.GetObjectContext("OutboundQueueGenerator." + "GenerateOutboundQueues", true, null))
            {
                //Get Integration partner from fomr Method Params XML
                XmlNode selectedPartner = methodParams.SelectSingleNode("//root/Control[@Name = 'findPartnerMessage']");
                // CheckNull only looks for a Name attribute. The Guid attribute must also be
                // present and in GUID format, or the next line throws.
                if(CheckNull(selectedPartner)) { return; }
                TRANSMISSION_CONFIG_UID = new Guid(selectedPartner.Attributes["Guid"].Value);

                TransmissionConfiguration tc = new TransmissionConfigurationFactory(oContext).FindObject(TRANSMISSION_CONFIG_UID);

                if(tc == null || tc.IntegrationPartner == null || tc.IntegrationPartner.Inactive)
                {
                    // With a missing or inactive partner nothing is queued here, nor by the
                    // download step; StartJob still updates the last run time.
                    return;
                }

                // get the transmission outbound name so you can create the outbound object with the right type
                TRANSMISSION_TYPE = tc.TransmissionType;
                
                //Find insurance plan name
                INSURANCE_PLAN_NAME = (FindInsurancePlan(oContext, tc));

                //Get datetime range
                DateTime dtStart = GetLastRunDateTime(tc);

                var strMethodParams = new XmlDocument();
                XmlNode arguments = null;
                if (!String.IsNullOrEmpty(tc.AdditionalOutboundXML))
                {
                    strMethodParams.LoadXml(tc.AdditionalOutboundXML);
                    // A DoNotSendCCDA element anywhere in the configuration XML turns off CCD
                    // queueing, whatever its content. The last run time is still advanced.
                    arguments = strMethodParams.SelectSingleNode("//" + DO_NOT_SEND_CCDA);
                }

                // Both queries use the window from the last run time up to, but not including,
                // timeStarted.
                if (arguments == null)
                {
                    //Find all Visits where complete Date is within Date Range
                    IEntityObjectList<Visit> closedVisits = new VisitFactory(oContext).Find("CompletedDate >= {0} and CompletedDate < {1} and VisitTypeUid = {2}",
                                                                                                dtStart,
                                                                                                timeStarted,
                                                                                                null);
                    // A visit that was completed and also had an order approved in the window gets
                    // one queue entry. Guid.Empty is skipped, which drops orders with no visit.
                    List<Guid> visitUids = new List<Guid>();
                    foreach (Visit visit in closedVisits)
                    {
                        if (visit.VisitUid != Guid.Empty && visitUids.FindIndex(x => x == visit.VisitUid) < 0)
                            visitUids.Add(visit.VisitUid);
                    }

                    /** Send All, but option to not send**/
                    IEntityObjectList<ObservationOrder> approvedOrders = new ObservationOrderFactory(oContext)
                        .Find("ApproveDate >= {0} and ApproveDate < {1}", 
                                                                            dtStart,
                                                                            timeStarted);
                    //Check Valid Visit and Duplicate Visit and Call CreateQueueEntry
                    foreach (ObservationOrder order in approvedOrders)
                    {
                        if (order.VisitUid != Guid.Empty && visitUids.FindIndex(x => x == order.VisitUid) < 0)
                            visitUids.Add(order.VisitUid);
                    }
                    foreach (Guid visitUid in visitUids)
                    {
                        // Each entry uses its own object context and save, so entries saved before
                        // a failure are kept.
                        CreateQueueEntry(dbContext, visitUid);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the Visit and Checks to see if it is valid and creates OutboundQueue entry
        /// </summary>
        /// <param name="dbContext"></param>
        /// <param name="visitUid"></param>
        protected void CreateQueueEntry(IDBContext dbContext, Guid visitUid)
        {
            using (ObjectContext oContext = dbContext.GetObjectContext("OutboundQueueGenerator.CreateQueueEntry", true, null))
            {
                Visit visit = (new VisitFactory(oContext)).FindObject(visitUid);

                if(visit == null) { return; }

                //Validate Visit as having a Plan
                if (visit.Account != null && PatientHasPlan(visit))
                {
                    TransmissionOutbound newOutbound = new TransmissionOutboundFactory(oContext).CreateObject();
                    newOutbound.TransmissionType = TRANSMISSION_TYPE;
                    newOutbound.Status = TransmissionOutbound.Statuss.Pending;
                    newOutbound.ForeignObjectUid = visitUid;
                    newOutbound.Description = "CDA-CCD for patient " + visit.Patient.Person.FullName +
                        " to " + TRANSMISSION_TYPE;
                    oContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// creates or updates the last run node in the transmission configuration
        /// </summary>
        protected void UpdateLastRunDateTime(IDBContext dbContext)
        {
            using (ObjectContext oContext =
                        dbContext.GetObjectContext("OutbountQueueGenerator." + "UpdateLastRunDateTime", true, null))
            {

                TransmissionConfiguration tc = new TransmissionConfigurationFactory(oContext).FindObject(TRANSMISSION_CONFIG_UID);

                if (tc == null) { return; }
                XmlDocument doc = new XmlDocument();
                if (!String.IsNullOrEmpty(tc.AdditionalOutboundXML))
                {
                    doc.LoadXml(tc.AdditionalOutboundXML);
                }

                // Empty configuration XML gets a settings root so the last run node has a parent.
                if (doc.DocumentElement == null)
                {
                    XmlNode element = doc.CreateElement("settings");
                    doc.AppendChild(element);
                }

                //update node
                var node = doc.SelectSingleNode("//" + LAST_RUN_NODE_NAME);
                if (node == null)
                {
                    node = doc.CreateElement(LAST_RUN_NODE_NAME);
                    doc.DocumentElement.AppendChild(node);
                }
                // Written in the current culture's format and read back by DateTime.TryParse. If
                // that parse fails, the next run falls back to the two-day lookback.
                node.InnerText = timeStarted.ToString();
                tc.AdditionalOutboundXML = doc.OuterXml;
                oContext.SaveChanges();
            }
        }

        protected DateTime GetLastRunDateTime(TransmissionConfiguration tc)
        {
            var dtRet = DateTime.MinValue;

            if (!String.IsNullOrEmpty(tc.AdditionalOutboundXML))
            {
                var doc = new XmlDocument();
                doc.LoadXml(tc.AdditionalOutboundXML);

                var node = doc.SelectSingleNode("//" + LAST_RUN_NODE_NAME);
                if (node != null)
                {
                    // A failed parse leaves dtRet at DateTime.MinValue, which is handled below.
                    DateTime.TryParse(node.InnerText, out dtRet);
                }
            }
            // If not last date, setup minimum date
            if (dtRet == DateTime.MinValue)
            {
                // First run, or no readable time. For example, a run at 10:00 on the 12th starts
                // its window at 10:00 on the 10th.
                dtRet = DateTime.Now.AddDays(-1 * DEFAULT_DAYS_BACK_FIRST_RUN);
            }
            return dtRet;
        }

        private bool CheckNull(XmlNode node)
        {
            // True when the node is missing or has no Name attribute.
            return (node == null || node.Attributes == null || node.Attributes["Name"] == null);
        }

    }
}
