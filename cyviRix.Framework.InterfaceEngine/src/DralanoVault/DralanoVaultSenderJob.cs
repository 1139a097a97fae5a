/*
 * Sends queued outbound transmissions in the background, one task per transmission type. Start
 * reads MaxRows and TimeOutForLoopException from the job's XML parameters and fetches the ready
 * rows. SendMessage groups the rows by TransmissionType and starts a task for each type that has
 * no entry in the static TaskLock dictionary. Each task runs SendMessageAsync, which for every
 * message records the attempt and its backoff, then generates the payload, checks the mailbox and
 * sends it, and finally marks the row and its foreign objects as succeeded or failed. Errors
 * collect in _errors, which Start throws as one exception once sending returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using ApplicationServer.Interfaces;
using ApplicationServer.Interfaces.Jobs;
using Framework.Activation;
using cyviRix.Framework.Interfaces;
using cyviRix.Framework.Util;
using cyviRix.Framework.Xml;
using cyviRix.FrameworkBO.Util;
using cyviRix.FrameworkBO.Util.DirectMail;
using cyviRix.FrameworkBO.Util.DependencyResolver;
using cyviRix.JobEngine.CustomAttributes;
using cyviRix.Prm.BusinessObject;
using log4net;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Framework.InterfaceEngine.DralanoVault
{
    /// <summary>
    /// Instances come from the factory named in the attribute, because the only constructor needs
    /// the database context provider and the sender factory.
    /// </summary>
    [JobFactory(typeof(DependencyInjectionJobFactory))]
    public class DralanoVaultSenderJob : IDependencyInjectionJob
    {
        /// <summary>
        /// Assembly-qualified type name used when the view row's CorepointDataExportGeneratorAQN
        /// column is empty.
        /// </summary>
        protected const string GENERIC_DATA_EXPORT_GENERATOR_AQN = "cyviRix.Framework.InterfaceEngine.DralanoVault.GenericCorepointDataExporter, InterfaceEngine";
        /// <summary>
        /// Assembly-qualified type name GetCorepointSender falls back to when the view row's
        /// CorepointSenderAQN column is empty.
        /// </summary>
        protected const string GENERIC_SENDER_AQN = "cyviRix.Framework.InterfaceEngine.DralanoVault.GenericCorepointSender, InterfaceEngine";

        /// <summary>
        /// Start passes this provider's DBContext to SendMessages; the background tasks reuse that
        /// same context object.
        /// </summary>
        protected readonly IAppServerDbContext _dbContextProvider;

        /// <summary>
        /// Turns an AQN into an ICorepointSender; a null result is handled by each caller.
        /// </summary>
        protected readonly ICorepointSenderFactory _corepointSenderFactory;

        /// <summary>
        /// Milliseconds, cached for the life of the instance; null only until
        /// WaitTimeoutForSendToComplete first runs.
        /// </summary>
        private int? _waitTimeoutForSendToComplete = null;

        /// <summary>
        /// Null means not loaded yet; once loaded, even as an empty list, it is never read again
        /// from the product parameter.
        /// </summary>
        private List<string> _waitRequiredForTransmissionTypes = null;

        protected static readonly ILog logger = Logging.MyLogger;

        /// <summary>
        /// Only the fallback query in FetchOutboundMessage applies this limit; the stored query
        /// ignores it.
        /// </summary>
        protected int _fetchSendLimit = 100;

        /// <summary>
        /// Minutes from the start of a task's loop; SendMessageAsync checks it only after a message
        /// fails.
        /// </summary>
        protected int _timeOutForLoopException = 10;

        /// <summary>
        /// Shared by Start, both UpdateForeignObjects methods and every background task, and
        /// cleared at the start of each Start.
        /// </summary>
        protected string _errors = "";

        public DralanoVaultSenderJob(IAppServerDbContext dbContextProvider, ICorepointSenderFactory corepointSenderFactory)
        {
            _dbContextProvider = dbContextProvider;

            _corepointSenderFactory = corepointSenderFactory;
        }

        /// <summary>
        /// lock(this) stops two Start calls on the same instance from overlapping. When JobParams
        /// is empty the limit and timeout keep the values from the previous run, because they are
        /// only reset inside the branch.
        /// </summary>
        public virtual void Start(IJobHost jobHost)
        {
            lock (this)
            {
                _errors = "";

                if (string.IsNullOrEmpty(jobHost.JobParams) == false)
                {
                    try
                    {
                        XDocument methodParameters = XDocument.Parse(jobHost.JobParams);

                        // For example,
                        // <MethodParametersData><MaxRows>50</MaxRows></MethodParametersData> gives
                        // a limit of 50 and keeps the 10-minute loop timeout as its default.
                        _fetchSendLimit = XUtil.GetElementValue<int>(methodParameters, "/MethodParametersData/MaxRows", 100);

                        _timeOutForLoopException = XUtil.GetElementValue<int>(methodParameters, "/MethodParametersData/TimeOutForLoopException", 10);
                    }
                    catch
                    {
                        // Invalid XML drops both settings back to their defaults instead of
                        // stopping the run.
                        _fetchSendLimit = 100;

                        _timeOutForLoopException = 10;
                    }
                }

                SendMessages(_dbContextProvider.DBContext);
            }

            // This check runs outside the lock, and it reports every per-message failure to the
            // job host, even though each failed row already holds its own LastError.
            if (string.IsNullOrEmpty(_errors) == false)
            {
                throw new Exception(_errors);
            }
        }

        /// <summary>
        /// Tries the named stored query first. Any exception from it falls back to an inline fetch
        /// that picks rows by the same kind of rules.
        /// </summary>
        protected virtual IEntityObjectList<ViewTransmissionOutbound_ReadyToSend> FetchOutboundMessage(ViewTransmissionOutbound_ReadyToSendFactory factory)
        {
            try
            {
                return factory.FetchEntityList("LoadViewTransmissionOutbound_ReadyToSend");
            }
            catch
            {
                // NOTE: This fallback logic is only being provided for DB installations that have
                //       not yet upgraded to the release in which this new SQL Object was created.

                FetchSpecification fs = new FetchSpecification(factory.EntityMap);
                // Picks Enqueued rows, plus TransmissionError rows whose retry time has passed,
                // and only where AutoSend is 1. For example, an errored row with NextSendAttempt
                // 10:04 is picked at 10:05 but not at 10:03.
                fs.Qualifier = Qualifier.Format("(Status = {0} OR (Status = {1} AND NextSendAttempt <= {2})) AND AutoSend = 1",
                    (int)TransmissionOutbound.Statuss.Enqueued, (int)TransmissionOutbound.Statuss.TransmissionError, DateTime.Now);
                fs.FetchLimit = _fetchSendLimit;
                // Orders rows by numeric Status and then by oldest EnqueuedTimestamp, so within
                // each status the oldest message is sent first.
                fs.SortOrderings = new PropertyComparer[] {
                    new PropertyComparer(TransmissionOutbound.PropertyNames.Status, SortDirection.Ascending),
                    new PropertyComparer(TransmissionOutbound.PropertyNames.EnqueuedTimestamp, SortDirection.Ascending)
                };

                // The as cast gives null if Find returns another list type, and SendMessage treats
                // null as having nothing to send.
                return factory.Find(fs) as IEntityObjectList<ViewTransmissionOutbound_ReadyToSend>;
            }
        }

        /// <summary>
        /// The object context serves only the fetch and the grouping in SendMessage. The tasks
        /// receive GUIDs and open their own contexts, so they do not rely on this one after it is
        /// disposed.
        /// </summary>
        protected virtual void SendMessages(IDBContext dbContext)
        {
            using (ObjectContext oc = dbContext.GetObjectContext("DralanoVaultSenderJob.DralanoVaultSenderJob", true))
            {
                IEntityObjectList<ViewTransmissionOutbound_ReadyToSend> outbounds = FetchOutboundMessage(new ViewTransmissionOutbound_ReadyToSendFactory(oc));

                SendMessage(dbContext, outbounds);
            }
        }

        /// <summary>
        /// Looks up the view row, resolves its sender and lets the sender update related records
        /// for the failure. Exceptions thrown by the sender are added to _errors and logged here,
        /// while an exception from the lookup itself propagates to SendMessageAsync.
        /// </summary>
        protected virtual void UpdateForeignObjectsForFailure(IDBContext dbContext, Guid transmissionOutboundUid, Exception exception)
        {
            using (ObjectContext oc = dbContext.GetObjectContext("DralanoVaultSenderjob.UpdateForeignObjectsForFailure", true))
            {
                // Primarily used to handle Dralano SUrescriptsDirectMessage and CorepointDirectMessage as of now,  Will allow for live sends, outbound messages, and test messages
                ViewTransmissionOutbound vTransmissionOutbound = new ViewTransmissionOutboundFactory(oc).FindFirst(ViewTransmissionOutbound.PropertyNames.TransmissionOutboundUid + " = {0}", transmissionOutboundUid);

                ICorepointSender sender = GetCorepointSender(vTransmissionOutbound);

                // With no sender there are no foreign objects to update, so the method returns
                // without recording an error.
                if (sender == null)
                {
                    return;
                }

                try
                {
                    sender.UpdateForeignObjectsForFailure(dbContext, vTransmissionOutbound.TransmissionOutboundUid, exception);
                }
                catch (Exception ex)
                {
                    _errors += AppendExceptionMessages(ex);

                    string msg = string.Format("Exception processing outbound message. {0} = {1}.  Exception: {2}", TransmissionOutbound.PropertyNames.TransmissionOutboundUid, transmissionOutboundUid, ex.Message.ToString());

                    Logging.LogException(logger, msg, ex);
                }
            }
        }

        /// <summary>
        /// Does the same as the failure variant on success: the view row is looked up, the sender
        /// resolved, and sender exceptions are added to _errors and logged instead of thrown.
        /// </summary>
        protected virtual void UpdateForeignObjectsForSuccess(IDBContext dbContext, Guid transmissionOutboundUid)
        {
            using (ObjectContext oc = dbContext.GetObjectContext("DralanoVaultSenderjob.UpdateForeignObjectsForSuccess", true))
            {
                // Primarily used to handle Dralano SUrescriptsDirectMessage and CorepointDirectMessage as of now,  Will allow for live sends, outbound messages, and test messages
                ViewTransmissionOutbound vTransmissionOutbound = new ViewTransmissionOutboundFactory(oc).FindFirst(ViewTransmissionOutbound.PropertyNames.TransmissionOutboundUid + " = {0}", transmissionOutboundUid);

                ICorepointSender sender = GetCorepointSender(vTransmissionOutbound);

                if (sender == null)
                {
                    return;
                }

                try
                {
                   sender.UpdateForeignObjectsForSuccess(dbContext, vTransmissionOutbound.TransmissionOutboundUid);
                }
                catch (Exception ex)
                {
                    _errors += AppendExceptionMessages(ex);

                    string msg = string.Format("Exception processing outbound message. {0} = {1}.  Exception: {2}", TransmissionOutbound.PropertyNames.TransmissionOutboundUid, transmissionOutboundUid, ex.Message.ToString());

                    Logging.LogException(logger, msg, ex);
                }
            }
        }

        /// <summary>
        /// Runs generation, mailbox check and send, in that order, on the same object context.
        /// Failures come out as exceptions, so when it returns the result is true, and
        /// SendMessageAsync ignores it.
        /// </summary>
        protected virtual bool HandleOutboundMessage(IDBContext dbContext, ObjectContext oc, TransmissionOutbound outboundMsg)
        {
            bool handled = true;

            HandleOutboundMessage_Generate(dbContext, oc, outboundMsg);

            // Runs before the send so that a configuration with an empty CorepointClientID or
            // CorepointMachineID gets a mailbox creation attempt first.
            HandleOutboundMessage_CheckForMailbox(dbContext, oc, outboundMsg);

            HandleOutboundMessage_Send(dbContext, oc, outboundMsg);

            return handled;
        }

        /// <summary>
        /// Acts only when a configuration exists for the message's TransmissionType, its
        /// IntegrationPartner is present and active, and one of the two IDs is empty.
        /// </summary>
        protected virtual void HandleOutboundMessage_CheckForMailbox(IDBContext dbContext, ObjectContext oc, TransmissionOutbound outboundMsg)
        {
            TransmissionConfiguration xmitCfg = new TransmissionConfigurationFactory(oc).FindFirst(TransmissionConfiguration.PropertyNames.TransmissionType + " = {0}", outboundMsg.TransmissionType);

            if (xmitCfg != null && xmitCfg.IntegrationPartner != null && xmitCfg.IntegrationPartner.Inactive == false)
            {
                if (string.IsNullOrEmpty(xmitCfg.CorepointClientID) || string.IsNullOrEmpty(xmitCfg.CorepointMachineID))
                {
                    if (CreateMailbox(dbContext, xmitCfg.TransmissionConfigurationUid))
                    {
                        // Reloads the configuration after CreateMailbox has saved to it through
                        // its own object context.
                        xmitCfg.Reload();
                    }
                }
            }
        }

        /// <summary>
        /// Returns false if the configuration is gone, has no usable registration URL, or has used
        /// up its attempts, and true once a creation request has been made. Attempts are counted in
        /// a ListProductParameter keyed by name and configuration GUID. With the default maximum of
        /// 5, a stored count of 4 becomes 5 and the request goes out; the next call sees 5 &gt;= 5
        /// and returns false.
        /// </summary>
        protected virtual bool CreateMailbox(IDBContext dbContext, Guid transConfigUid)
        {
            using (ObjectContext oc = dbContext.GetObjectContext("CorepointXmitter.CheckAndCreateMailbox", true))
            {
                // NOTE:  Tracking attempts at creating the mailbox via a product parameter guards against multiple 
                //        DralanoVaultSenderJob instances from running concurrently, which would likely create 
                //        duplicate mailboxes.

                int maxAttempts = GeneralUtil.GetConstantValue<int>(dbContext, "XmissionCorepoint.MAX_MAILBOX_CREATE_ATTEMPTS", 5, false);

                TransmissionConfiguration transConfig = null;

                transConfig = new TransmissionConfigurationFactory(oc).FindObject(transConfigUid);

                if (transConfig == null)
                {
                    return false;
                }

                // Outside test mode only RegistrationURL counts; in test mode either
                // RegistrationURL or TestRegistrationURL is enough.
                if (transConfig.TestMode == false &&
                    string.IsNullOrEmpty(transConfig.RegistrationURL))
                {
                    return false;
                }

                if (transConfig.TestMode &&
                    string.IsNullOrEmpty(transConfig.RegistrationURL) &&
                    string.IsNullOrEmpty(transConfig.TestRegistrationURL))
                {
                    return false;
                }

                ListProductParameter productParam = new ListProductParameterFactory(oc).FindFirst(
                    ListProductParameter.PropertyNames.ParameterName + " = {0} and " + ListProductParameter.PropertyNames.GuidValue + " = {1}",
                    "CreateCorepointMailboxAttempt", transConfig.TransmissionConfigurationUid);

                if (productParam == null)
                {
                    // The first attempt creates the counter at 1.
                    productParam = new ListProductParameterFactory(oc).CreateObject();

                    productParam.ParameterName = "CreateCorepointMailboxAttempt";

                    productParam.GuidValue = transConfig.TransmissionConfigurationUid;

                    productParam.IntegerValue = 1;
                }
                else
                {
                    // A counter with no stored value counts as zero attempts.
                    if (productParam.IntegerValueNull.HasValue == false)
                    {
                        productParam.IntegerValue = 0;
                    }

                    if (productParam.IntegerValue >= maxAttempts)
                    {
                        return false;
                    }

                    productParam.IntegerValue = productParam.IntegerValue + 1;
                }

                // NOTE: Save the attempt product parameter BEFORE sending the request to prevent multiple DralanoVaultSenderJob
                //       instances from running concurrently and recording a 2nd attempt.

                oc.SaveChanges();

                // The attempt was saved before this call, so an exception thrown here still uses
                // up one of the allowed attempts and aborts the current message.
                CorepointUtil.SyncCreateMailbox(dbContext, oc, transConfig);

                transConfig.Reload();
            }

            return true;
        }

        /// <summary>
        /// A missing sender is fatal here, unlike in the foreign-object updates, so the message
        /// ends in TransmissionError.
        /// </summary>
        protected virtual void HandleOutboundMessage_Send(IDBContext dbContext, ObjectContext oc, TransmissionOutbound outboundMsg)
        {
            ViewTransmissionOutbound vTransmissionOutbound = new ViewTransmissionOutboundFactory(oc).FindFirst(ViewTransmissionOutbound.PropertyNames.TransmissionOutboundUid + " = {0}", outboundMsg.TransmissionOutboundUid);

            ICorepointSender sender = GetCorepointSender(vTransmissionOutbound);

            if (sender == null)
            {
                throw new Exception("Unable to create Sender object with AQN = " + vTransmissionOutbound.CorepointSenderAQN);
            }

            // For FHIRCCDADocumentGeneration no sender call is made; the row is marked Transmitted
            // once generation and the mailbox check have passed.
            if (!string.Equals(vTransmissionOutbound.TransmissionType, "FHIRCCDADocumentGeneration"))
            {
                sender.Send(dbContext, outboundMsg.TransmissionOutboundUid);

                // reload in case the Sender class saved something in the foreign object (such as TransmissionMessageUid, etc.)

                outboundMsg.Reload();
            }

            // SendMessageAsync later overwrites this status with the configured one from
            // GetSuccessfulTransmissionStatus.
            outboundMsg.Status = TransmissionOutbound.Statuss.Transmitted;
            outboundMsg.LastError = null;
            outboundMsg.SuccessfulTransmissionTimestamp = DateTime.Now;

            // For transmission types this substring check selects, the disclosure audit record is
            // marked Transmitted along with the row.
            if (outboundMsg.TransmissionType.Contains("SurescriptsDirectMessage"))
            {
                // Last minute catch for DirectAudit and other foreign objects that need to be updated.
                // this catches instances where the OB messsage stalled out before we got the FM id back.
                new RecordDisclosureAuditUpdater().UpdateStatusFromTransmissionOutboundRecord(outboundMsg, RecordDisclosureAudit.Statuss.Transmitted);
            }

            oc.SaveChanges();
        }

        /// <summary>
        /// Fills RawMessage with the payload from the generator named on the view row, or from the
        /// generic one. Because a non-empty RawMessage causes an early return, a retry after a
        /// failed send does not generate the payload again.
        /// </summary>
        protected virtual void HandleOutboundMessage_Generate(IDBContext dbContext, ObjectContext oc, TransmissionOutbound outboundMsg)
        {
            // NOTE: Support for legacy HL7 message generation where HL7 text is built within the Jobs.XML file

            if (outboundMsg.IsDBNullValue("RawMessage") == false && string.IsNullOrEmpty(outboundMsg.RawMessage) == false)
            {
                return;
            }

            ViewTransmissionOutbound vTransmissionOutbound = new ViewTransmissionOutboundFactory(oc).FindFirst(ViewTransmissionOutbound.PropertyNames.TransmissionOutboundUid + " = {0}", outboundMsg.TransmissionOutboundUid);

            string aqn = vTransmissionOutbound.CorepointDataExportGeneratorAQN;

            if (string.IsNullOrEmpty(aqn))
            {
                aqn = GENERIC_DATA_EXPORT_GENERATOR_AQN;
            }

            // A null instance or empty output both throw, which aborts the message before any
            // send.
            ICorepointDataExporter generator = (ICorepointDataExporter)TypeResolver.CreateInstance(aqn);

            if (generator == null)
            {
                throw new Exception("Unable to create Data Export Generator with AQN = " + aqn);
            }

            bool populateMessageDataOutboundMessageTable;

            string data = generator.GenerateExport(dbContext, outboundMsg.TransmissionOutboundUid, out populateMessageDataOutboundMessageTable);

            if (string.IsNullOrEmpty(data))
            {
                throw new Exception("Failed to generate export data for using Data Export Generator with AQN = " + aqn);
            }

            // When the exporter stores the payload in its own table, RawMessage stays empty.
            // Generation then runs again on every retry of that message.
            if (populateMessageDataOutboundMessageTable)
            {
                // The Exporter already saved the message data to the corresponding table (e.g. CCD to TransmissionCcdOutbound, HL7 to TransmissionHl7Outbound).
                // So no need to save it again in the HL7OutboundMessage table.
                return;
            }

            outboundMsg.RawMessage = data;

            oc.SaveChanges();
        }

        /// <summary>
        /// Flattens the exception chain. For example, an outer "A" with inner "B" gives "A\nINNER
        /// EXCEPTION: B\n\n". The result goes both into _errors and into the row's LastError.
        /// </summary>
        protected string AppendExceptionMessages(Exception e)
        {
            string msg = "";

            msg = e.Message.ToString();

            Exception iex = e.InnerException;

            while (iex != null)
            {
                msg = msg + "\nINNER EXCEPTION: " + iex.Message.ToString();

                iex = iex.InnerException;
            }

            msg += "\n\n";

            return msg;
        }

        /// <summary>
        /// Defaults to Transmitted. The first TransmissionSuccessfulStatus element anywhere in the
        /// configuration's AdditionalConfigurationXML overrides it, and an exception from LoadXml
        /// propagates to the caller.
        /// </summary>
        protected virtual TransmissionOutbound.Statuss GetSuccessfulTransmissionStatus(IDBContext dbContext, string transmissionType)
        {
            TransmissionOutbound.Statuss tranStatus = TransmissionOutbound.Statuss.Transmitted;

            using (ObjectContext oc = dbContext.GetObjectContext("DralanoVaultSenderJob.GetSuccessfulTransmissionStatus", true))
            {
                TransmissionConfiguration transConfig = new TransmissionConfigurationFactory(oc).FindFirst(TransmissionConfiguration.PropertyNames.TransmissionType + " = {0}", transmissionType);

                if (transConfig != null && string.IsNullOrEmpty(transConfig.AdditionalConfigurationXML) == false)
                {
                    XmlDocument adXml = new XmlDocument();

                    adXml.LoadXml(transConfig.AdditionalConfigurationXML);

                    tranStatus = XmlUtil.GetElementValue<TransmissionOutbound.Statuss>(adXml.DocumentElement, "//" + "TransmissionSuccessfulStatus", tranStatus);
                }
            }

            return tranStatus;
        }

        /// <summary>
        /// Computed once per instance. The default is 180000 ms (three minutes), and the product
        /// parameter replaces it only when its integer is set, positive and the parameter is
        /// active.
        /// </summary>
        private int WaitTimeoutForSendToComplete(IDBContext dbContext)
        {
            if (!_waitTimeoutForSendToComplete.HasValue)
            {
                _waitTimeoutForSendToComplete = 180000;

                using (ObjectContext oc = dbContext.GetObjectContext("DralanoVaultSenderJob.GetSuccessfulTransmissionStatus", true))
                {
                    ListProductParameter productParam = new ListProductParameterFactory(oc).FindObject(SystemGuid.ProductParameter_DralanoVaultSender_WaitTimeoutForSendToComplete);
                    if (productParam != null)
                    {
                        if (productParam.IntegerValueNull.HasValue && productParam.IntegerValue > 0 && productParam.Inactive == false)
                        {
                            _waitTimeoutForSendToComplete = productParam.IntegerValue;
                        }
                    }
                }
            }

            return _waitTimeoutForSendToComplete.Value;
        }

        /// <summary>
        /// Reads types from XML such as
        /// &lt;Cfg&gt;&lt;WaitRequired&gt;&lt;TransmissionType&gt;A&lt;/TransmissionType&gt;&lt;/WaitRequired&gt;&lt;/Cfg&gt;.
        /// Empty values and duplicates are skipped. Any exception keeps the list as far as it was
        /// built, usually empty, and that list is still cached.
        /// </summary>
        public List<string> WaitRequiredForTransmissionTypes(IDBContext dbContext)
        {
            if (_waitRequiredForTransmissionTypes != null)
            {
                return _waitRequiredForTransmissionTypes;
            }

            _waitRequiredForTransmissionTypes = new List<string>();

            using (ObjectContext oc = dbContext.GetObjectContext("DralanoVaultSenderJob.GetSuccessfulTransmissionStatus", true))
            {
                ListProductParameter productParam = new ListProductParameterFactory(oc).FindObject(SystemGuid.ProductParameter_DralanoVaultSender_WaitRequiredForTransmissionTypes);
                if ((productParam != null) && (productParam.XMLValue != null) && (productParam.Inactive == false))
                {
                    try
                    {
                        XDocument xConfig = XDocument.Parse(productParam.XMLValue);

                        var waitElements = xConfig.XPathSelectElements("//WaitRequired/TransmissionType");

                        foreach (var element in waitElements)
                        {
                            var strValue = element?.Value;

                            if (!string.IsNullOrEmpty(strValue) && !_waitRequiredForTransmissionTypes.Contains(strValue))
                            {
                                _waitRequiredForTransmissionTypes.Add(strValue);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }

            return _waitRequiredForTransmissionTypes;
        }

        /// <summary>
        /// Coordinates the background tasks through the static TaskLock. Finished entries are
        /// pruned, this run's rows are grouped by type, and tasks are started only for types with
        /// no live entry. It then waits for them outside the lock, because each task needs the lock
        /// in its finally block.
        /// </summary>
        protected virtual void SendMessage(IDBContext dbContext, IEntityObjectList<ViewTransmissionOutbound_ReadyToSend> outbounds)
        {
            List<string> executedTransmissionTypes = new List<string>();

            List<Task> executedTasks = new List<Task>();

            // TaskLock is static, so this lock and the entries it guards are shared by every job
            // instance in the process.
            lock (TaskLock)
            {
                // An empty fetch returns before pruning, so finished entries stay until a run that
                // has rows.
                if (outbounds == null || outbounds.Count == 0)
                {
                    return;
                }

                List<string> runningTasks = new List<string>();

                List<string> finishTasks = new List<string>();

                foreach (var intTypeStatus in TaskLock)
                {
                    // Busy starts true and is cleared only in SendMessageAsync's finally, so a
                    // task that has not begun running still counts as running. A task whose Busy
                    // is already false counts as finished, even if its Status is still Running.
                    if (intTypeStatus.Value.MessageTask.Status == TaskStatus.Running || intTypeStatus.Value.Busy)
                    {
                        runningTasks.Add(intTypeStatus.Key);
                    }
                    else
                    {
                        finishTasks.Add(intTypeStatus.Key);
                    }
                }

                if (finishTasks.Count > 0)
                {
                    var allTasks = finishTasks.Select(key => TaskLock[key].MessageTask).ToArray();

                    foreach (var key in finishTasks)
                    {
                        TaskLock.Remove(key);
                    }

                    // The tasks being awaited have passed their finally block, so this wait is
                    // short. A faulted task would make WaitAll throw an AggregateException out
                    // through Start.
                    Task.WaitAll(allTasks);
                }

                // Keeps the fetch order within each type. For example, rows A1, B1, A2 give A:
                // [A1, A2] and B: [B1].
                Dictionary<string, List<Guid>> transmissionTypeOutbounds = new Dictionary<string, List<Guid>>();

                foreach (var ob in outbounds)
                {
                    if (!transmissionTypeOutbounds.ContainsKey(ob.TransmissionType))
                    {
                        transmissionTypeOutbounds.Add(ob.TransmissionType, new List<Guid>());
                    }

                    transmissionTypeOutbounds[ob.TransmissionType].Add(ob.TransmissionOutboundUid);
                }

                foreach (var key in transmissionTypeOutbounds.Keys)
                {
                    // A type whose task from an earlier run is still live is skipped, and its rows
                    // are left untouched in this run.
                    if (!TaskLock.ContainsKey(key))
                    {
                        // The entry is added while the lock is held, and the task's finally needs
                        // that lock, so Busy can only be cleared after the entry exists.
                        TaskLock.Add(key, new TaskLockStatus(Task.Run(() => SendMessageAsync(dbContext, key, transmissionTypeOutbounds[key]))));

                        executedTasks.Add(TaskLock[key].MessageTask);

                        executedTransmissionTypes.Add(key);
                    }
                }
            }

            if (executedTransmissionTypes.Count > 0)
            {
                // Waits at most the configured milliseconds for every task this run started.
                bool waitAllTasksComplete = Task.WaitAll(executedTasks.ToArray(), WaitTimeoutForSendToComplete(dbContext));

                if (waitAllTasksComplete)
                {
                    lock (TaskLock)
                    {
                        // Only the types started by this run are removed; entries owned by other
                        // runs stay.
                        var removeAll = executedTransmissionTypes;

                        foreach (var key in removeAll)
                        {
                            TaskLock.Remove(key);
                        }
                    }
                    return;
                }

                // we are overflowing from one time interval to the next -- handle any changeover tasks.

                // if tasks of a transmission type that requires waiting are still running, we want to 
                // wait the remaining time for those messages to finish 

                if (WaitRequiredForTransmissionTypes(dbContext).Count > 0)
                {
                    Task[] waitAllTasks;
                    lock (TaskLock)
                    {
                        // Collects any live entry of a wait-required type, including one started
                        // by another run, and then waits for it with no timeout.
                        waitAllTasks = WaitRequiredForTransmissionTypes(dbContext)
                            .Where(key => TaskLock.ContainsKey(key))
                            .Select(key => TaskLock[key].MessageTask)
                            .ToArray();
                    }

                    if (waitAllTasks.Length > 0)
                    {
                        Task.WaitAll(waitAllTasks.ToArray());

                        lock (TaskLock)
                        {
                            foreach (var key in WaitRequiredForTransmissionTypes(dbContext))
                            {
                                // Removes an entry only if it still holds one of the awaited
                                // tasks, so an entry replaced meanwhile by another run is kept.
                                if (TaskLock.ContainsKey(key) && waitAllTasks.Contains(TaskLock[key].MessageTask))
                                {
                                    TaskLock.Remove(key);
                                }
                            }
                        }
                    }
                }

                // Types from this run that still have entries are reported as timed out. Their
                // entries stay until a later run prunes them after Busy turns false.
                List<string> timeOutTasks = executedTransmissionTypes.Where(key => TaskLock.ContainsKey(key)).ToList();

                if (timeOutTasks.Count > 0)
                {
                    Logging.LogWarning(logger, string.Format("DralanoVaultSenderJob SendMessage timed out on the WaitAll for the running tasks ({0})", string.Join(",", timeOutTasks)));
                }
            }
        }

        /// <summary>
        /// Maps a transmission type to its live task. The dictionary also serves as the lock object
        /// for every access to it in SendMessage and SendMessageAsync.
        /// </summary>
        static Dictionary<string, TaskLockStatus> TaskLock = new Dictionary<string, TaskLockStatus>();


        // helper class to track how busy each message type is
        class TaskLockStatus
        {
            public Task MessageTask { get; set; }

            /// <summary>
            /// Cleared when the task's loop ends, so pruning can treat the entry as done even if
            /// Task.Status has not yet left Running.
            /// </summary>
            public bool Busy { get; set; }

            public TaskLockStatus(Task messageTask)
            {
                MessageTask = messageTask;
                Busy = true;
            }

        }


        /// <summary>
        /// Runs on a thread-pool thread and handles each GUID in its own object context. Each
        /// message first records the attempt and its next retry time. It is then handled and marked
        /// either with the configured success status or with TransmissionError. The loop stops
        /// early only when a message fails after the cutoff has passed; successes never stop it.
        /// </summary>
        void SendMessageAsync(IDBContext dbContext, string transmissionType, List<Guid> outbounds)
        {
            try
            {
                // The cutoff is measured from when this task starts, not from when Start was
                // called.
                DateTime contextCutoffTime = DateTime.Now.AddMinutes(_timeOutForLoopException);

                foreach (Guid transmissionOutboundUid in outbounds)
                {
                    try
                    {
                        using (ObjectContext oc = dbContext.GetObjectContext("DralanoVaultSenderJob.DralanoVaultSenderJob", true))
                        {
                            TransmissionOutbound outboundMsg = new TransmissionOutboundFactory(oc).FindFirst(TransmissionOutbound.PropertyNames.TransmissionOutboundUid + " = {0}", transmissionOutboundUid);

                            outboundMsg.LastTransmissionAttempt = DateTime.Now;

                            // Backoff doubles with each earlier attempt. For example, 0 earlier
                            // attempts gives 1 minute and 3 gives 8 minutes. The exponent is
                            // capped at 20, which gives 1048576 minutes and keeps the cast within
                            // int.
                            int delayMin = ((int)Math.Pow(2, Math.Min(outboundMsg.NumberOfTransmissionAttempts, 20)));

                            outboundMsg.NumberOfTransmissionAttempts += 1;

                            outboundMsg.NextSendAttempt = DateTime.Now.AddMinutes(delayMin);

                            // The attempt count and retry time are saved before any work is done,
                            // so they stay recorded even if handling throws.
                            oc.SaveChanges();

                            HandleOutboundMessage(dbContext, oc, outboundMsg);

                            // Reload picks up what the sender and the foreign-object updates saved
                            // through other contexts before the status is written.
                            outboundMsg.Reload();

                            outboundMsg.SuccessfulTransmissionTimestamp = DateTime.Now;

                            outboundMsg.Status = GetSuccessfulTransmissionStatus(dbContext, outboundMsg.TransmissionType);

                            outboundMsg.LastError = null;

                            oc.SaveChanges();

                            // A failure here is only logged; the message stays marked as
                            // successful.
                            try
                            {
                                UpdateForeignObjectsForSuccess(dbContext, transmissionOutboundUid);
                            }
                            catch (Exception ex)
                            {
                                string msg1 = string.Format("Exception calling {0}() for {1} = {2}.\n", "UpdateForeignObjectsForSuccess", TransmissionOutbound.PropertyNames.TransmissionOutboundUid, transmissionOutboundUid);
                                Logging.LogException(logger, msg1, ex);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Opens a fresh context and reads the row again by GUID, so the failed
                        // context's unsaved changes are not carried over.
                        using (ObjectContext oc = dbContext.GetObjectContext("DataExchangeJob.SendLiveMessagesErrorContext", true))
                        {
                            string lastError = AppendExceptionMessages(ex);

                            _errors += lastError;

                            string msg = string.Format("Exception processing outbound message. {0} = {1}. Exception: {2}\n", TransmissionOutbound.PropertyNames.TransmissionOutboundUid, transmissionOutboundUid, lastError);

                            Logging.LogException(logger, msg, ex);

                            // LastError stores the flattened exception messages plus the stack
                            // trace, when there is one.
                            string msgError = string.Format("Exception processing outbound message. Exception: {0}\n", lastError);

                            if (string.IsNullOrEmpty(ex.StackTrace) == false)
                            {
                                msgError += "\n\nStack Trace:\n" + ex.StackTrace;
                            }

                            TransmissionOutbound outboundMsg = new TransmissionOutboundFactory(oc).FindObject(transmissionOutboundUid);

                            // If the row cannot be found, the status update is skipped, but the
                            // foreign-object failure update still runs.
                            if (outboundMsg != null)
                            {
                                outboundMsg.Status = TransmissionOutbound.Statuss.TransmissionError;

                                outboundMsg.LastError = msgError;

                                // Marks the disclosure audit record TransmissionError for the same
                                // substring-matched types the send step marks Transmitted.
                                if (outboundMsg.TransmissionType.Contains("SurescriptsDirectMessage"))
                                {
                                    new RecordDisclosureAuditUpdater().UpdateStatusFromTransmissionOutboundRecord(outboundMsg, RecordDisclosureAudit.Statuss.TransmissionError);
                                }

                                oc.SaveChanges();
                            }

                            try
                            {
                                UpdateForeignObjectsForFailure(dbContext, transmissionOutboundUid, ex);
                            }
                            catch (Exception ex1)
                            {
                                string msg1 = string.Format("Exception calling {0}() for {1} = {2}.\n", "UpdateForeignObjectsForFailure", TransmissionOutbound.PropertyNames.TransmissionOutboundUid, transmissionOutboundUid);
                                Logging.LogException(logger, msg1, ex1);
                            }
                        }

                        // Only a failure can end the loop early. Once the cutoff has passed, the
                        // remaining GUIDs are left for a later run.
                        if (DateTime.Now > contextCutoffTime)
                        {
                            break;
                        }
                    }
                }
            }
            finally
            {
                // Runs even if the loop throws. Busy is cleared but the entry stays, and
                // SendMessage's pruning or its wait handling removes it.
                lock (TaskLock)
                {
                    if (TaskLock.ContainsKey(transmissionType))
                    {
                        // For now, we mark the TaskLock as available for reuse by setting Busy to false;  
                        TaskLock[transmissionType].Busy = false;
                    }
                }
            }
        }

        // method to get the ICorepointSender implementation instance
        private ICorepointSender GetCorepointSender(ViewTransmissionOutbound vto)
        {
            // An empty CorepointSenderAQN falls back to the generic sender. The factory may return
            // null, which each caller checks for, and a null view row fails at this line.
            string aqn = vto.CorepointSenderAQN;

            if (string.IsNullOrEmpty(aqn))
            {
                aqn = GENERIC_SENDER_AQN;
            }

            ICorepointSender sender = _corepointSenderFactory.Create(aqn);

            return sender;
        }
    }
}
