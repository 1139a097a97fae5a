/*
 * A sender job, created through DependencyInjectionJobFactory, that limits the base DralanoVault
 * sender job to the transmission types listed in its job parameters. Start parses the job params
 * XML and collects each TransmissionType element under the root into TransmissionTypes before
 * handing over to base.Start. FetchOutboundMessage reads that list, so it must run only after
 * Start has filled it.
 */
using System.Xml.Linq;
using System.Collections.Generic;
using Neo.Core;
using Neo.Core.Qualifiers;
using cyviRix.JobEngine;
using cyviRix.JobEngine.CustomAttributes;
using cyviRix.FrameworkBO.Util.DependencyResolver;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.InterfaceEngine;
using cyviRix.Framework.Interfaces;
using cyviRix.FrameworkBO.ServerLogging.NotificationLogging;
using ApplicationServer.Interfaces;

namespace cyviRix.Framework.InterfaceEngine.DralanoVault
{
    [JobFactoryAttribute(typeof(DependencyInjectionJobFactory))]
    public class ERxCorepointSenderJob : DralanoVaultSenderJob
    {
        /// <summary>
        /// Null until Start runs; rebuilt from the job params on each Start.
        /// </summary>
        List<string> TransmissionTypes { get; set; }

        public ERxCorepointSenderJob(IAppServerDbContext dbContextProvider, ICorepointSenderFactory corepointSenderFactory) : base(dbContextProvider, corepointSenderFactory)
        { }

        public override void Start( ApplicationServer.Interfaces.Jobs.IJobHost jobHost )
        {
            cyviRix.Framework.Interfaces.IDBContext dBContext = _dbContextProvider.DBContext;

            using (ObjectContext oc = dBContext.GetObjectContext("NotificationSenderJob.StartJob", true))
            {
                Log4NetNotificationLogger.CreateWithLoggingLevel(oc, "NotificationLogging");
                
                // Retrieve TransmissionType from jobparams
                XDocument xDoc = XDocument.Parse(jobHost.JobParams);
                TransmissionTypes = new List<string>();

                // Only direct children of the root are read, e.g.
                // <Params><TransmissionType>A</TransmissionType><TransmissionType>B</TransmissionType></Params>
                // yields ["A","B"].
                foreach (XElement xE in xDoc.Root.Elements("TransmissionType"))
                {
                    TransmissionTypes.Add(xE.Value);
                }
            }
            // Called last so the list is ready before the base job starts fetching.
            base.Start(jobHost);
        }

        protected override IEntityObjectList<ViewTransmissionOutbound_ReadyToSend> FetchOutboundMessage(ViewTransmissionOutbound_ReadyToSendFactory factory)
        {
            // where AutoSend = false, TransmissionType matches this list, and (status = new or (status = submitted and NextSendAttempt compared to now))
            DynamicQualifier builder = new DynamicQualifier();
            // Each BeginGroupCondition opens a group joined by its conjunctor, and the three
            // EndGroupCondition calls close them innermost first. The result is AutoSend = false
            // AND TransmissionType in list AND (Status = 0 OR (Status = 500 AND NextSendAttempt <
            // now)). Reordering these calls changes the grouping.
            builder.BeginGroupCondition(DynamicQualifier.ConjunctorType.And);
            builder.AppendCondition("AutoSend", (object)false);
            builder.AppendMultipleOrCondition("TransmissionType", DynamicQualifier.ComparisonType.Equal, TransmissionTypes.ToArray());
            builder.BeginGroupCondition(DynamicQualifier.ConjunctorType.Or);
            builder.AppendCondition("Status", (object)0);
            builder.BeginGroupCondition(DynamicQualifier.ConjunctorType.And);
            builder.AppendCondition("Status", (object)500);
            // The comparison uses local time.
            builder.AppendCondition("NextSendAttempt", DynamicQualifier.ComparisonType.Less, System.DateTime.Now);
            builder.EndGroupCondition();
            builder.EndGroupCondition();
            builder.EndGroupCondition();

            FetchSpecification<ViewTransmissionOutbound_ReadyToSend> fetch = new FetchSpecification<ViewTransmissionOutbound_ReadyToSend>(factory.Context) { Qualifier = builder.Qualifer };
            // _fetchSendLimit caps rows per poll.
            fetch.FetchLimit = _fetchSendLimit;
            // Status ascending puts status 0 rows ahead of status 500 retries; within a status,
            // the oldest enqueued row comes first.
            fetch.SortOrderings = new PropertyComparer[] { new PropertyComparer("Status", SortDirection.Ascending),
                new PropertyComparer("EnqueuedTimestamp", SortDirection.Ascending) };
            return factory.Find(fetch);
        }
    }
}
