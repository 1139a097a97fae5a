using System;
using ApplicationServer.Interfaces;
using cyviRix.Framework.InterfaceEngine.DralanoVault;
using cyviRix.Framework.Interfaces;
using cyviRix.Framework.Util;
using cyviRix.JobEngine.Jobs;
using cyviRix.Prm.BusinessObject;
using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.DralanoVault
{
  /// <summary>
  /// Runs the outbound queue generator for each configuration flagged AutoQueue that has a
  /// generator AQN, and stamps AutoQueueLastRun after each one.
  /// </summary>
  public class DralanoVaultOutboundQueuingJob : JobBase
  {
    protected string _errors = "";

    /// <summary>
    /// Failures from all configurations are gathered and then thrown together as one exception
    /// after the lock is released.
    /// </summary>
    public override void StartJob(JobHistory eo, IDBContext dbContext, string sParams)
    {
      lock (this)
      {
        _errors = "";

        //Methods of queuing will vary greatly for different interface services
        //In general, select some cached data in addition to a data query to determine what 
        //needs to be sent, and determine how to send it.  Then get the full results and save 
        //then to our outbound table for sending later.
        RunQueueGenerators(dbContext);
      }

      if (!string.IsNullOrEmpty(_errors))
      {
        throw new Exception(_errors);
      }
    }

    /// <summary>
    /// Get list of items to queue for sending, filtering based on if they need to be on a autoQueueing schedule
    /// </summary>
    /// <param name="factory"></param>
    /// <returns></returns>
    protected virtual FetchSpecification GetAutoQueueFetchSpecification(ViewTransmission_AutoQueueFactory factory)
    {
      FetchSpecification fetchSpecification = new FetchSpecification(factory.EntityMap);
      // Configurations whose generator AQN is null are left out. Ordering by Description keeps the
      // run order stable.
      fetchSpecification.Qualifier = Qualifier.Format("AutoQueue = {0} and OutboundQueueGeneratorAQN != {1}", true, null);
      fetchSpecification.SortOrderings = new PropertyComparer[] { new PropertyComparer("Description", SortDirection.Ascending) };
      return fetchSpecification;
    }

    protected virtual void RunQueueGenerators(IDBContext dbContext)
    {
      using (ObjectContext oc = dbContext.GetObjectContext("DralanoVaultAutoQueuingJob.RunQueueGenerators", true))
      {
        ViewTransmission_AutoQueueFactory factory = new ViewTransmission_AutoQueueFactory(oc);
        FetchSpecification fetchSpecification = GetAutoQueueFetchSpecification(factory);
        IEntityObjectList<ViewTransmission_AutoQueue> queueObjectList = factory.Find(fetchSpecification);

        Guid transmissionConfigurationUid = Guid.Empty;

        foreach (ViewTransmission_AutoQueue queueObject in queueObjectList)
        {
          //moved so we can put TransmissionConfigurationUid, OutboundQueueGeneratorAQN  into catch exception
          transmissionConfigurationUid = queueObject.TransmissionConfigurationUid;

          try
          {
            //handle queuing
            HandleQueue(dbContext, transmissionConfigurationUid, queueObject.OutboundQueueGeneratorAQN);

            /* If this is a scheduled queue, update timestamp to effectively remove from autoQueueing */
            using (ObjectContext roc = dbContext.GetObjectContext("DralanoVaultOutboundQueuingJob.RunQueueGenerators", true))
            {
              TransmissionConfigurationFactory configFactory = new TransmissionConfigurationFactory(roc);
              TransmissionConfiguration config = configFactory.FindObject(transmissionConfigurationUid);
              if (config != null)
              {
                config.AutoQueueLastRun = DateTime.Now;
              }

              roc.SaveChanges();
            }

          }
          catch (Exception ex)
          {
            //changed to _errors to append. The "tangible" exception being store in cyviRix Log File, was being only
            //                    the last exception in a multi-exception environment. It now captures them all.
            _errors += AppendExceptionMessages(ex);

            //added a stack trace to log file, we couldn't identify the runtime error location with just a message
            string errorMsg = string.Format("Exception processing outbound message. TransmissionConfigurationUid = {0}.  Exception: {1}", transmissionConfigurationUid, ex.Message.ToString());
            Logging.LogException(logger, errorMsg, ex);
            if (!string.IsNullOrEmpty(ex.StackTrace))
            {
              errorMsg = errorMsg + "\n\nStack Trace:\n" + ex.StackTrace;
            }
          }
        }
      }
    }

    protected virtual void HandleQueue(IDBContext dbContext, Guid transmissionConfigurationUid, string outboundQueueGeneratorAQN)
    {
      //Create an instance of an outbound queue object by AQN
      var outboundQueueGeneratorObject = (IOutboundQueueGenerator)global::Framework.Activation.TypeResolver.CreateInstance(outboundQueueGeneratorAQN);
      // A generator that cannot be created is recorded in _errors without throwing, so the caller
      // sees a normal return.
      if (outboundQueueGeneratorObject == null)
      {
        string errorMsg = string.Format("Unable to create an outbound queue generator object with AssemblyQualifiedName = '{0}'. TransmissionConfigurationUid = '{1}'\n", outboundQueueGeneratorAQN, transmissionConfigurationUid.ToString());
        _errors += errorMsg;
        return;
      }

      //Probably better in the outbound queue object
      //but here for "visibility" for now
      outboundQueueGeneratorObject.GenerateOutboundQueues(dbContext, transmissionConfigurationUid);
    }

    /// <summary>
    ///  Adding a function that will append a batch of exceptions since there are often chained exceptions
    /// </summary>
    /// <param name="e"></param>
    /// <returns></returns>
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

      // Ends with a blank line so that consecutive messages appended to _errors stay separated.
      retVal += "\n\n";

      return retVal;
    }
  }
}
