/*
 * Selects outbound transmission rows for a sender job, limited to the transmission types named in
 * the job's XML parameters. StartJob parses those parameters into the type list, a fetch limit and
 * a loop timeout, then hands off to the base job. FetchOutboundMessage reads that list and limit
 * to build its query, so StartJob must run first.
 */
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.Interfaces;
using Neo.Core;
using Neo.Core.Qualifiers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using cyviRix.Framework.Xml;
using cyviRix.Framework;

namespace cyviRix.Framework.InterfaceEngine.DralanoVault
{
    public class eRxCorepointSenderJob : DralanoVaultSenderJob
    {
        private List<string> TransmissionTypes { get; set; }

        #region Job Logic

        public override void StartJob(JobHistory eo, IDBContext dbContext, string sParams)
        {
            using (var context = dbContext.GetObjectContext("eRxCorepointSenderJob.StartJob", true))
            {
                cyviRix.FrameworkBO.Util.Notifications.NotificationLogging.Log4NetNotificationLogger.CreateWithLoggingLevel(context, "NotificationLogging");

                // Root TransmissionType children are read directly, but MaxRows and
                // TimeOutForLoopException are looked up by absolute path, so the root is expected
                // to be MethodParametersData; missing values fall back to 100 and 10.
                var pData = XDocument.Parse(sParams);
                TransmissionTypes = new List<string>();
                foreach (var pElement in pData.Root.Elements("TransmissionType"))
                {
                    TransmissionTypes.Add(pElement.Value);
                }
                _fetchSendLimit = pData.GetElementValue<int>("/MethodParametersData/MaxRows", 100);
                _timeOutForLoopException = pData.GetElementValue<int>("/MethodParametersData/TimeOutForLoopException", 10);
            }

            // Runs after the settings are assigned and the local context is disposed.
            base.StartJob(eo, dbContext, sParams);
        }

        protected override IEntityObjectList<ViewTransmissionOutbound_ReadyToSend> FetchOutboundMessage(ViewTransmissionOutbound_ReadyToSendFactory factory)
        {
            var pQualifier = new DynamicQualifier();
            // The groups nest to AutoSend = false AND TransmissionType in the configured list AND
            // (Status = 0 OR (Status = 500 AND NextSendAttempt <= now)).
            pQualifier.BeginGroupCondition(DynamicQualifier.ConjunctorType.AND);
            pQualifier.AppendCondition("AutoSend", false);
            pQualifier.AppendMultipleOrCondition("TransmissionType", DynamicQualifier.ComparisonType.Equal, TransmissionTypes.ToArray());
            pQualifier.BeginGroupCondition(DynamicQualifier.ConjunctorType.OR);
            pQualifier.AppendCondition("Status", 0);
            pQualifier.BeginGroupCondition(DynamicQualifier.ConjunctorType.AND);
            pQualifier.AppendCondition("Status", 500);
            pQualifier.AppendCondition("NextSendAttempt", DynamicQualifier.ComparisonType.LTE, DateTime.Now);
            pQualifier.EndGroupCondition();
            pQualifier.EndGroupCondition();
            pQualifier.EndGroupCondition();
            var pSpec = new FetchSpecification<ViewTransmissionOutbound_ReadyToSend>(factory.Context);
            pSpec.Qualifier = pQualifier.Qualifer;
            pSpec.FetchLimit = _fetchSendLimit;
            // Ascending Status puts Status 0 rows ahead of Status 500 rows; within each status the
            // oldest enqueued row comes first.
            pSpec.SortOrderings = new PropertyComparer[] { new PropertyComparer("Status", Neo.Core.SortDirection.ASCENDING), new PropertyComparer("EnqueuedTimestamp", Neo.Core.SortDirection.ASCENDING) };

            return factory.Find(pSpec);
        }

        #endregion Job Logic
    }
}
