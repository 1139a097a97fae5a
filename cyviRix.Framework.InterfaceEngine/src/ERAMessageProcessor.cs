/*
 * Runs as a job that consumes ERA data from two sources, one after the other. First it pulls up to
 * 200 unprocessed HL7 messages of type ERA, oldest first. Each goes to a processor created from
 * the message's assembly-qualified name, with the definition and processor reused across
 * consecutive messages from the same partner message. Then it takes up to 25 downloaded
 * transmission records, one per call, and feeds those whose content looks like an X12 interchange
 * to a fixed ERA processor along with the ERA field mapping XML. Both passes share counters and
 * error text and record each failure on the failing record.
 */
using cyviRix.Prm.BusinessObject;
using log4net;
using Neo.Core;
using System;
using System.ServiceModel.Configuration;
using System.Text;
using System.Xml;
using cyviRix.Framework.Util;
using cyviRix.JobEngine.Jobs;
using cyviRix.Framework.Interfaces;
using System.Diagnostics;
using cyviRix.Framework.Exceptions;
using Framework.Activation;


namespace cyviRix.Framework.InterfaceEngine
{
  public class ERAMessageProcessor : cyviRix.JobEngine.Jobs.JobBase
  {
    #region Private Fields

    /// <summary>
    /// Caps how many HL7 messages one ConsumeMessages pass fetches; read by GetFetchSpecification.
    /// </summary>
    protected int _fetchMessageLimit;
    protected static ILog logger = Logging.MyLogger;

    #endregion

    #region Constructors

    public ERAMessageProcessor()
    {
      this._fetchMessageLimit = 200;
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// The HL7 message pass runs before the transmission pass, and both append to the same errors
    /// builder.
    /// </summary>
    public override void StartJob(JobHistory eo, IDBContext dbCntx, string sParams)
    {
      StringBuilder errors = new StringBuilder();
      int numfetched = 0;
      int numerrors = 0;

      ConsumeMessages(dbCntx, ref numfetched, ref numerrors, errors);
      ConsumeTDMessages(dbCntx, ref numfetched, ref numerrors, errors);
    }


    /// <summary>
    /// Chooses a transmission's starting ERA state: Finalized when its clearinghouse is set to
    /// auto-post, NotProcessed when the clearinghouse exists with any other ERA status, and
    /// Finalized when no clearinghouse uid is set or none is found for it.
    /// </summary>
    int getERAStartState(TransmissionData td)
    {
      ListClaimClearingHouseFactory listClaimFac = new ListClaimClearingHouseFactory(td.Context);
      ListClaimClearingHouse claimClearingHouse = null;

      Guid uid = td.ClaimClearingHouseUid;
      if (uid != Guid.Empty)
      {
        claimClearingHouse = listClaimFac.FindObject(uid);
        if (claimClearingHouse != null)
        {
          if (claimClearingHouse.ERAStatus == (int)ERAStatusLevel.EraAutoPost)
            return (int)ERAInterfaceState.Finalized;
          else
            return (int)ERAInterfaceState.NotProcessed;
        }
      }

      return (int)ERAInterfaceState.Finalized;
    }


    protected void ConsumeMessages(IDBContext dbCntx, ref int numprocessed, ref int numerrors, StringBuilder errors)
    {
      IInterfaceProcessor processor = null;

      using (ObjectContext objectContext = dbCntx.GetObjectContext(GetType().ToString(), true))
      {
        MessagesToConsumeFactory factory = new MessagesToConsumeFactory(objectContext);

        FetchSpecification fs = GetFetchSpecification(factory);

        IEntityObjectList<MessagesToConsume> Messages = factory.Find(fs);

        MessageXmlDefinition messageXmlDefintion = null;

        foreach (MessagesToConsume item in Messages)
        {
          try
          {
            LogError.LogToInterfaceEngineLog_Debug("Processor.ConsumeMessages - " + item.MessageEvent + " - " + item.HL7MessageUid.ToString());
            HL7Message message = item.HL7Message;

            // Example: for messages from partner messages A, A, B, the definition and processor
            // are built for the first A, reused for the second, and rebuilt for B.
            if (messageXmlDefintion == null || (messageXmlDefintion != null && messageXmlDefintion.HL7PartnerMessageUid != item.HL7PartnerMessageUid))
            {
              messageXmlDefintion = item.MessageXmlDefinition;

              if (messageXmlDefintion == null)
                throw new ProcessorException("Could not load the MessageXmlDefinition " + item.HL7PartnerMessageUid.ToString());

              LogError.LogToInterfaceEngineLog_Debug("Creating processor of type " + item.ProcessorAQN);
              processor = TypeResolver.CreateInstance(item.ProcessorAQN) as IInterfaceProcessor;
              if (processor == null)
              {
                // Clearing the cached definition makes the next message from the same partner
                // message try to create the processor again rather than call the null one.
                messageXmlDefintion = null;
                String message1 = "Could not create processor. MessageEvent=" + item.MessageEvent + "   HL7PartnerMessageUid=" + item.HL7PartnerMessageUid.ToString() + "   Processor AQN=" + item.ProcessorAQN;
                throw new ProcessorException(message1);
              }
            }

            LogError.LogToInterfaceEngineLog_Debug("Processor.ConsumeMessages - Creating object context - " + item.HL7MessageUid.ToString());

            // Each message is consumed in its own object context, separate from the one used to
            // fetch the list and to record errors.
            using (ObjectContext oc = dbCntx.GetObjectContext(GetType().ToString(), true))
            {
              LogError.LogToInterfaceEngineLog_Debug("Processor.ConsumeMessages - object context created - " + item.HL7MessageUid.ToString());

              Stopwatch sw = new Stopwatch();
              sw.Start();

              processor.ConsumeMessage(oc, messageXmlDefintion, item);

              sw.Stop();
            }

            numprocessed++;
          }
          catch (Exception err)
          {
            LogError.LogToInterfaceEngineLog_Error(err.Message);

            numerrors++;
            if (logger.IsErrorEnabled)
            {
              logger.Error("Unexpected error occured during processing message " + item.HL7MessageUid.ToString(), err);
            }

            // The error text carries this assembly's version, and the original exception becomes
            // the inner exception.
            string fullMessage = "Unexpected error (" + GetType().Assembly.GetName().Version.ToString() + "): " + err.Message;
            Exception newErr = new Exception(fullMessage, err);
            errors.Append(ErrorMessage.FullErrorMessage(newErr));

            // The HL7 message is re-read by uid in the outer context, marked ProcessorError and
            // saved there, and the loop goes on with the next message.
            HL7MessageFactory messageFactory = new HL7MessageFactory(objectContext);
            HL7Message message = messageFactory.FindObject(item.HL7MessageUid);
            message.GenerateError(HL7MessageStatus.ProcessorError, newErr);
            message.Status = HL7MessageStatus.ProcessorError;

            objectContext.SaveChanges(true, 30, null, null);
          }
        }
      }
    }

    protected virtual FetchSpecification GetFetchSpecification(MessagesToConsumeFactory factory)
    {
      FetchSpecification fs = new FetchSpecification(factory.EntityMap);
      // Selects messages with NotProcessed status and type ERA, oldest LastModifiedDate first, up
      // to _fetchMessageLimit; being virtual, a subclass can choose other rows.
      fs.Qualifier = Qualifier.Format("Status={0} AND MessageType = {1}", HL7MessageStatus.NotProcessed, "ERA");
      fs.FetchLimit = _fetchMessageLimit;
      fs.SortOrderings = new PropertyComparer[] { new PropertyComparer("LastModifiedDate", SortDirection.Ascending) };

      return fs;
    }


    /// <summary>
    /// Handles one transmission per call and returns false only when no Claims or ERA row with
    /// MessageProcessed and IsDownloadComplete both 0 is left; every other outcome, a failure
    /// included, returns true so the caller keeps going.
    /// </summary>
    public bool LoadERATD(IDBContext dbCntx, XmlDocument xmlERAMapping, IERAInterfaceProessor processor, ref int numprocessed, ref int numerrors, StringBuilder errors)
    {
      using (ObjectContext objectContext = dbCntx.GetObjectContext(GetType().ToString() + " - ERAProcessor LoadERATD", true))
      {
        TransmissionDataFactory transmissionDataFactory = new TransmissionDataFactory(objectContext);
        TransmissionData transmissionData = null;

        try
        {
          transmissionData = transmissionDataFactory.FindFirst("MessageProcessed = {0} AND IsDownloadComplete = {1} AND (TransmissionType = {2} OR TransmissionType = {3})", 0, 0, "Claims", "ERA");

          if (transmissionData == null)
          {
            return false;
          }

          LogError.LogToInterfaceEngineLog_Debug("TransmissionData ERA - " + transmissionData.Filename + " - " + transmissionData.TransmissionDataUid.ToString());

          // The row is marked processed and saved before its content is checked or consumed, so a
          // skipped or failing row is not picked again by the next call.
          transmissionData.MessageProcessed = true;
          objectContext.SaveChanges(true, 30, null, null);


          // Content that is empty, shorter than 100 characters or not starting with ISA (the X12
          // interchange header) is not consumed but still counts as handled.
          if (String.IsNullOrEmpty(transmissionData.DataContent) || (transmissionData.DataContent.Length < 100) || (transmissionData.DataContent.StartsWith("ISA") == false))
          {
            return true;
          }


          Int32 ERAState = getERAStartState(transmissionData);


          using (ObjectContext oc = dbCntx.GetObjectContext(GetType().ToString() + transmissionData.TransmissionDataUid.ToString(), true))
          {
            LogError.LogToInterfaceEngineLog_Debug("Processor.ConsumeMessages - object context created - " + transmissionData.TransmissionDataUid.ToString());

            Stopwatch sw = new Stopwatch();
            sw.Start();

            processor.ConsumeERATDMessage(oc, transmissionData.DataContent, xmlERAMapping, ERAState);
            oc.SaveChanges(true, 30, null, null);

            sw.Stop();
          }
        }
        catch (Exception err)
        {
          LogError.LogToInterfaceEngineLog_Error(err.Message);

          numerrors++;

          if (logger.IsErrorEnabled)
          {
            logger.Error("Unexpected error occured during processing transmission data. " + (transmissionData != null ? transmissionData.TransmissionDataUid.ToString() : ""), err);
          }

          string fullMessage = "Unexpected error : " + err.Message;
          Exception newErr = new Exception(fullMessage, err);
          errors.Append(ErrorMessage.FullErrorMessage(newErr));

          if (transmissionData != null)
          {
            transmissionData.MessageProcessed = true;
            transmissionData.IsError = true;
            // LastError gets the whole shared errors text, which also holds any earlier errors of
            // this job run.
            transmissionData.LastError = errors.ToString();
            objectContext.SaveChanges(true, 30, null, null);
          }
        }
      }

      return true;
    }

    protected void ConsumeTDMessages(IDBContext dbCntx, ref int numprocessed, ref int numerrors, StringBuilder errors)
    {
      using (ObjectContext objectContext = dbCntx.GetObjectContext(GetType().ToString(), true))
      {
        // The processor is created by type name on each run; if that fails, the exception leaves
        // the method before any transmission is touched.
        string processorAQN = "cyviRix.Framework.eRARules.Processor.ERADralanoVaultProcessor, eRARules";
        IERAInterfaceProessor processor = TypeResolver.CreateInstance(processorAQN) as IERAInterfaceProessor;
        if (processor == null)
        {
          throw new ProcessorException("Could not create processor. Processor AQN=" + processorAQN);
        }

        HL7PartnerMessageFactory partnerMessageFactory = new HL7PartnerMessageFactory(objectContext);
        HL7PartnerMessage partnerMessage = partnerMessageFactory.FindFirst("MessageType = {0}", "ERA");
        if (partnerMessage == null)
        {
          LogError.LogToInterfaceEngineLog_Debug("ConsumeTDMessage: Unable to file HL7PartnerMessage with MessageType of ERA.");

          return;
        }

        XmlDocument xmlERAMapping = new XmlDocument();
        xmlERAMapping.LoadXml(partnerMessage.FieldMappingTable);
        if (xmlERAMapping == null)
        {
          LogError.LogToInterfaceEngineLog_Debug("ConsumeTDMessage: Unable to load FieldMappingTable into xml for HL7PartnerMessage with MessageType of ERA.");

          return;
        }

        // At most 25 transmissions are handled per run; the loop stops early once LoadERATD
        // reports nothing left.
        for (int loop = 1; loop <= 25; loop++)
        {
          if (!LoadERATD(dbCntx, xmlERAMapping, processor, ref numprocessed, ref numerrors, errors))
          {
            break;
          }
        }
      }
    }

    #endregion
  }
}
