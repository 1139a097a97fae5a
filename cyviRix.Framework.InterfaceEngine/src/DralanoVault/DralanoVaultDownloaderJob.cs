/*
 * Runs a scheduled job in two passes under a lock. The first pass asks a factory for a downloader
 * for each transmission configuration flagged for auto download. The second fetches up to 200
 * pending transmission-data rows that have a processor name and passes each to a processor built
 * from that name, then marks the row as succeeded, deletes it, or marks it as errored. A failing
 * item is caught so the rest still run, and its messages build up in _errors, which Start logs and
 * turns into an exception after both passes. Each database update uses its own short-lived object
 * context.
 */
using System;
using ApplicationServer.Interfaces;
using ApplicationServer.Interfaces.Jobs;
using cyviRix.JobEngine.CustomAttributes;
using cyviRix.Framework.Exceptions;
using cyviRix.Framework.Interfaces;
using cyviRix.Framework.Util;
using cyviRix.Framework.Xml;
using cyviRix.FrameworkBO.Util.DependencyResolver;
using cyviRix.Prm.BusinessObject;
using log4net;
using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.DralanoVault
{
  /// <summary>
  /// The attribute names the factory that constructs this job; the only constructor takes its three
  /// dependencies as arguments.
  /// </summary>
  [JobFactory(typeof(DependencyInjectionJobFactory))]
  public class DralanoVaultDownloaderJob : IDependencyInjectionJob
  {
    protected readonly IAppServerDbContext _dbContextProvider;
    protected readonly ICorepointDownloaderFactory _corepointDownloaderFactory;
    protected readonly ICorepointDownloadProcessorFactory _corepointDownloadProcessorFactory;
    protected static readonly ILog MyLogger = Logging.MyLogger;

    /// <summary>
    /// Reset at the start of each Start call and only appended to afterwards; any text left in it
    /// after both passes makes Start fail.
    /// </summary>
    protected string _errors = ""; //40886 19.1, adding string to collect all of the errors during the run - will add to the exception log file

    /// <summary>
    /// Caps how many rows ProcessDownloads fetches in one run; rows beyond the cap are not touched
    /// in that run.
    /// </summary>
    protected int _fetchDownloadProcessingLimit = 200; // set max transactions to process to prevent tranaction size too large errors in this class

    public DralanoVaultDownloaderJob(IAppServerDbContext dbContextProvider, ICorepointDownloaderFactory corepointDownloaderFactory, ICorepointDownloadProcessorFactory corepointDownloadProcessorFactory)
    {
      _dbContextProvider = dbContextProvider;
      _corepointDownloaderFactory = corepointDownloaderFactory;
      _corepointDownloadProcessorFactory = corepointDownloadProcessorFactory;
    }

    /// <summary>
    /// The lock stops two Start calls on the same instance from overlapping, since both passes
    /// write to the shared _errors field.
    /// </summary>
    public virtual void Start(IJobHost jobHost)
    {
      lock (this)
      {
        _errors = "";

        //Add to queue
        DownloadMessages();

        //Process the downloads
        ProcessDownloads();
      }

      // The check comes after both passes, so an error in the download pass never skips
      // processing. The combined text is logged, and the DeveloperException carries no message, so
      // the details appear only in the log.
      if (!string.IsNullOrEmpty(_errors))
      {
        Logging.LogError(MyLogger, _errors);
        throw new DeveloperException();
      }
    }

    protected virtual FetchSpecification GetAutoDownloadFetchSpecification(ViewTransmission_AutoDownloadFactory factory)
    {
      FetchSpecification fetchSpecification = new FetchSpecification(factory.EntityMap);
      // Selects only configurations flagged for auto download, sorted by Description so they are
      // handled in a stable order.
      fetchSpecification.Qualifier = Qualifier.Format("AutoDownload = {0}", true);
      fetchSpecification.SortOrderings = new PropertyComparer[]
        {new PropertyComparer("Description", SortDirection.Ascending)};
      return fetchSpecification;
    }

    protected virtual void DownloadMessages()
    {
      using (ObjectContext oc = _dbContextProvider.GetDefaultObjectContext("DralanoVaultDownloaderJob.DownloadMessages"))
      {
        ViewTransmission_AutoDownloadFactory factory = new ViewTransmission_AutoDownloadFactory(oc);
        FetchSpecification fetchSpecification = GetAutoDownloadFetchSpecification(factory);
        IEntityObjectList<ViewTransmission_AutoDownload> downloadObjectList = factory.Find(fetchSpecification);

        Guid transmissionConfigurationUid = Guid.Empty;

        foreach (ViewTransmission_AutoDownload downloadObject in downloadObjectList)
        {
          //moved so we can put transmissionConfigurationUid into catch exception string
          transmissionConfigurationUid = downloadObject.TransmissionConfigurationUid;
          string transmissionType = downloadObject.TransmissionType;

          // Each configuration is tried on its own. A failure records the transmission type, the
          // uid, every inner message and the stack trace, and the loop then moves on to the next
          // configuration.
          try
          {
            HandleDownload(transmissionConfigurationUid);
          }
          catch (Exception ex)
          {
            //moved transmissionConfigurationUid declaration before try, so we can append the transmissionConfigurationUid in the catch string. 
            //It made for an easier debugging/reading by adding Transmission Configuration UID.
            _errors += string.Format("Exception processing outbound message. TransmissionType = {0}, TransmissionConfigurationUid = {1}.  Exception: {2}\n", transmissionType, transmissionConfigurationUid, AppendExceptionMessages(ex));
            if (!string.IsNullOrEmpty(ex.StackTrace))
            {
              _errors += ex.StackTrace + "\n";
            }
          }
        }
      }
    }

    protected virtual FetchSpecification GetTransmissionDataToProcessFetchSpecification(ViewTransmissionData_ToProcessFactory factory)
    {
      FetchSpecification fetchSpecification = new FetchSpecification(factory.EntityMap);

      // Only use records which has a corepointdownloadprocessorsing
      // If it's NULL just leave it along and it will get picked up by a future job
      fetchSpecification.Qualifier = Qualifier.Format("AutoProcessDownloads = 1 and CorepointDownloadProcessorAQN != {0}", null);
      // With the default of 200, one run touches at most 200 rows, taking the earliest received
      // first under the sort below.
      fetchSpecification.FetchLimit = _fetchDownloadProcessingLimit;

      fetchSpecification.SortOrderings = new PropertyComparer[] { new PropertyComparer("TransmissionReceivedDate", SortDirection.Ascending) };
      return fetchSpecification;
    }

    protected virtual void ProcessDownloads()
    {
      using (ObjectContext oc = _dbContextProvider.GetDefaultObjectContext("DralanoVaultAutoDownloaderJob.ProcessDownloads"))
      {
        ViewTransmissionData_ToProcessFactory factory = new ViewTransmissionData_ToProcessFactory(oc);
        FetchSpecification fetchSpecification = GetTransmissionDataToProcessFetchSpecification(factory);
        IEntityObjectList<ViewTransmissionData_ToProcess> downloadObjectList = factory.Find(fetchSpecification);

        Guid transmissionDataUid = Guid.Empty;

        foreach (ViewTransmissionData_ToProcess downloadObject in downloadObjectList)
        {
          try
          {
            //moved so we can put transmissionDataUid into catch exception string
            transmissionDataUid = downloadObject.TransmissionDataUid;

            string corepointDownloadProcessorAQN = downloadObject.CorepointDownloadProcessorAQN;

            // Such rows are marked errored and processed on the row itself instead of throwing, so
            // nothing is added to _errors for them.
            if (string.IsNullOrEmpty(corepointDownloadProcessorAQN))
            {
              string errorMsg = string.Format("Unable to automatically process downloads for Transmission Configurations with CorepointDownloadProcessorAQN = NULL. TransmissionType = '{0}', TransmissionConfigurationUid = '{1}'", downloadObject.TransmissionType.ToString(), downloadObject.TransmissionConfigurationUid.ToString());
              SetTransmissionDataError(transmissionDataUid, errorMsg);
              continue;
            }

            //create a processor
            ICorepointDownloadProcessor corepointDownloadProcessor = _corepointDownloadProcessorFactory.Create(corepointDownloadProcessorAQN);
            // A processor the factory cannot create is recorded on the row in the same way, and no
            // exception is raised.
            if (corepointDownloadProcessor == null)
            {
              string errorMsg = string.Format("Unable to create processor download object with AssemblyQualifiedName = '{0}'. TransmissionType = '{1}', TransmissionConfigurationUid = '{2}'", corepointDownloadProcessorAQN, downloadObject.TransmissionType.ToString(), downloadObject.TransmissionConfigurationUid.ToString());
              SetTransmissionDataError(transmissionDataUid, errorMsg);
              continue;
            }

            //call processor
            corepointDownloadProcessor.ProcessDownload(_dbContextProvider.DBContext, transmissionDataUid);

            //Set success on TransmissionData
            SetTransmissionDataSuccess(transmissionDataUid);

          }
          catch (Exception ex)
          {
            // A ProcessingException counts as an expected failure: only its Message goes on the
            // row and nothing is added to _errors, so it does not make Start throw. Any other
            // exception is added to _errors with its inner messages and stored on the row as the
            // full error message.
            bool logException = (!(ex is ProcessingException));

            if (logException)
            {
              _errors += AppendExceptionMessages(ex) + "\n";
            }

            //store exception message in the transmision data
            using (ObjectContext errorOc = _dbContextProvider.GetDefaultObjectContext("DralanoVaultDownloaderJob.ProcessDownloads.CatchException"))
            {
              // The row is loaded afresh in a separate context. If it is not found, the failure
              // exists only in _errors, or nowhere at all for a ProcessingException.
              TransmissionData transmissionData = new TransmissionDataFactory(errorOc).FindObject(transmissionDataUid);
              if (transmissionData != null)
              {
                transmissionData.LastError = logException ? ErrorMessage.FullErrorMessage(ex) : ex.Message;
                transmissionData.IsError = true;
                transmissionData.MessageProcessed = true;
                errorOc.SaveChanges();
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// The factory picks the downloader from the configuration uid, and the downloader then does
    /// its work with the shared DB context.
    /// </summary>
    protected virtual void HandleDownload(Guid transmissionConfigurationUid)
    {
      //create a corepoint downloader
      ICorepointDownloader downloader = _corepointDownloaderFactory.Create(transmissionConfigurationUid);

      //download and archive
      downloader.Download(_dbContextProvider.DBContext, transmissionConfigurationUid);
    }

    /// <summary>
    /// Loads the row again in its own context and skips it if it is missing. Depending on the
    /// AutoDeleteTransData option of the matching configuration, the row is either deleted or
    /// cleared of its error and marked processed, and then saved.
    /// </summary>
    protected virtual void SetTransmissionDataSuccess(Guid transmissionDataUid)
    {
      using (ObjectContext oc = _dbContextProvider.GetDefaultObjectContext("DralanoVaultDownloaderJob.SetTransmissionDataSuccess"))
      {
        TransmissionData tranData = new TransmissionDataFactory(oc).FindObject(transmissionDataUid);
        if (tranData != null)
        {
          //after evern successfull processing check the transaction or the junk setting we want to 
          // delets transactions or just removed the error and set to processed
          bool autoDelete = GetAutoDeleteOption(oc, tranData.TransmissionType);

          if (autoDelete)
          {
            tranData.Delete();
          }
          else
          {
            tranData.IsError = false;
            tranData.LastError = null;
            tranData.MessageProcessed = true;
          }

          oc.SaveChanges();
        }
      }
    }

    //check to see if the transmission transcations are auto deleted
    protected virtual bool GetAutoDeleteOption(ObjectContext oc, string transmissionType)
    {
      // Stays false when no configuration matches the transmission type or its additional XML is
      // empty. Otherwise the value comes from GetElementValue, with false as its last argument.
      // The // XPath finds the element at any depth. Malformed XML makes LoadXml throw, and that
      // exception reaches the catch in ProcessDownloads after the processor has already returned.
      bool autoDelete = false;
      TransmissionConfiguration transmissionConfig = new TransmissionConfigurationFactory(oc).FindFirst("TransmissionType = {0}", transmissionType);
      if(transmissionConfig != null && (!string.IsNullOrEmpty(transmissionConfig.AdditionalConfigurationXML)))
      {
        var doc = new System.Xml.XmlDocument();
        doc.LoadXml(transmissionConfig.AdditionalConfigurationXML);
        autoDelete = XmlUtil.GetElementValue<bool>(doc.DocumentElement, "//AutoDeleteTransData", false);
      }

      return autoDelete;
    }

    /// <summary>
    /// Stores the message and marks the row errored and processed, saving in its own context.
    /// </summary>
    protected virtual void SetTransmissionDataError(Guid transmissionDataUid, string errorMsg)
    {
      using (ObjectContext oc = _dbContextProvider.GetDefaultObjectContext("DralanoVaultDownloaderJob.SetTransmissionDataError"))
      {
        TransmissionData tranData = new TransmissionDataFactory(oc).FindObject(transmissionDataUid);
        tranData.IsError = true;
        tranData.MessageProcessed = true;
        tranData.LastError = errorMsg;
        oc.SaveChanges();
      }
    }

    /// <summary>
    /// Walks the InnerException chain and adds one INNER EXCEPTION line per level. Example: an
    /// outer "A" wrapping "B" wrapping "C" gives "A\nINNER EXCEPTION: B\nINNER EXCEPTION: C". Stack
    /// traces are not included; DownloadMessages appends them separately.
    /// </summary>
    protected string AppendExceptionMessages(Exception e)
    {
      string retVal = "";

      retVal = e.Message.ToString();
      Exception innerException = e.InnerException;
      while (innerException != null)
      {
        retVal += "\nINNER EXCEPTION: " + innerException.Message.ToString();
        innerException = innerException.InnerException;
      }

      return retVal;
    }
  }

  /// <summary>
  /// ProcessDownloads treats exceptions of this type as expected: it stores only their message on
  /// the row and leaves them out of _errors.
  /// </summary>
  [Serializable]
  public class ProcessingException : Exception
  {
    public ProcessingException(string errorMsg) : base(errorMsg)
    {
    }

    /// <summary>
    /// The serialization constructor lets this Serializable type be rebuilt from SerializationInfo.
    /// </summary>
    public ProcessingException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }
  }

}
