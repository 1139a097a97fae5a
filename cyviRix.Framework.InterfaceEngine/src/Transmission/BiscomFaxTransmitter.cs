/*
 * Submits queued fax entries to a FAXCOM web service and later polls it for their delivery
 * results. SendDocumentFax logs on with the first active fax server and opens a fax message with a
 * cover sheet. It adds each attachment listed by GUID in the entry's semicolon-separated
 * Parameters, sends the fax, stores the returned id in XDN and marks the entry submitted for
 * BiscomFax. CheckFaxStatus later selects those submitted entries, logs on to each entry's server
 * and looks up the status by XDN. It then either records an audit event and the transmission
 * details, or routes a task message to a user group. Both paths set a fresh cookie container
 * before LogOn and call ReleaseSession when done with a session.
 */
#region using 

using System;
using System.IO;
using System.Web;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Xml.Schema;
using System.Xml.Serialization;

using log4net;
using log4net.Repository;
using log4net.Repository.Hierarchy;
using log4net.Appender;
using log4net.Layout;
using log4net.Filter;
using log4net.Config;


using Neo.Core;
using Neo.Framework;
using Neo.ApplicationFramework.Common;
using Neo.ApplicationFramework.Interfaces;


using cyviRix.Framework.Audit;
using cyviRix.Framework.Context;
using cyviRix.Framework.Exceptions;
using cyviRix.Framework.Service;
using cyviRix.Framework.Util;
using cyviRix.Framework.Interfaces;

using cyviRix.Prm.BusinessObject;


using FrameworkBO.Util.AttachmentHelper;

using cyviRix.Framework.InterfaceEngine.FAXCOM_WS;

#endregion

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
  public class BiscomFaxTransmitter : IInterfaceFax
  {
    /// <summary>
    /// Passed as the last LogOn argument for every logon made by this class.
    /// </summary>
    private int logonType = 2;
    private string fullPath = string.Empty;

    #region IInterfaceFax Members

    /// <summary>
    /// Expects an active fax server, a cover sheet for FaxCoverSheetUid and a Person for UserUid,
    /// and uses each directly. If LogOn or SendFax reports failure, a task message is queued and
    /// the method returns with the entry left unsubmitted.
    /// </summary>
    public void SendDocumentFax(FaxQueue fq, IDBContext dbContext, ObjectContext objectContext)
    {
      string docNames = "";
      int docCount = 0;
      string toName = "";

      // Get Server Info
      ListFaxServerFactory lfsf = new ListFaxServerFactory(objectContext);
      // Only one server is used, even when several rows are active.
      ListFaxServer lfs = lfsf.FindFirst("Inactive = {0}", false);

      // docCount is the number of ';'-separated entries in Parameters, so "a;b" gives 2 and
      // selects the plural wording below.
      docNames = BiscomFaxTransmitter.GetDocumentNames(fq, objectContext, out docCount);
      toName = BiscomFaxTransmitter.GetReceipientTypeNames(fq);

      string failureMsg = String.Empty;

      if (docCount > 1)
        failureMsg = "Failed to Fax documents " + docNames + " to " + toName;
      else
        failureMsg = "Failed to Fax document " + docNames + " to " + toName;

      // Cover Sheet
      ListFaxCoverSheetFactory lcsFactory = new ListFaxCoverSheetFactory(objectContext);
      ListFaxCoverSheet lcs = lcsFactory.FindObject(fq.FaxCoverSheetUid);

      PersonFactory provFactory = new PersonFactory(objectContext);
      Person prov = provFactory.FindObject(fq.UserUid);

      // Null name parts are skipped, so a person with only LastName gives just that name, and one
      // with only FirstName keeps a trailing space.
      string senderName = "";
      if (!prov.IsDBNullValue("FirstName"))
        senderName = prov.FirstName + " ";
      if (!prov.IsDBNullValue("LastName"))
        senderName += prov.LastName;

      // The session set up by LogOn is carried in this cookie container for the NewFaxMessage,
      // AddAttachment and SendFax calls on the same svc.
      FAXCOMService svc = new FAXCOMService();
      svc.CookieContainer = new CookieContainer();

      ResultMessage result = svc.LogOn(lfs.ServiceURL, lfs.UserName, lfs.Password, this.logonType);

      if (!result.Result)
      {
        SendDocumentFaxErrorMessage(fq, objectContext, result.Detail.ToString());
        return;
      }
      try
      {
        // Opens the message that the AddAttachment calls below add to, so it must come first. The
        // subject is passed twice, along with the cover sheet's DocName, the sender's name and
        // phone, and the recipient's name and fax number.
        result = svc.NewFaxMessage(2, "0.0", 1, fq.Subject, lcs.DocName, fq.Subject, prov.FullName,
                prov.Phone1.PhoneNumber, fq.FaxReceipientName, null, fq.FaxNumber, "", null);

        // Each entry must parse as a GUID. An entry that does not, such as the empty one after a
        // trailing ';', throws here, outside the per-attachment try. Control then goes to the
        // outer catch, SendFax is skipped and the fax fails unsubmitted.
        string[] attachmentids = fq.Parameters.Split(';');

        AttachmentFactory attFactory = new AttachmentFactory(objectContext);

        for (int i = 0; i < attachmentids.Length; i++)
        {
          Guid attUid = new Guid(attachmentids[i]);

          // An id that matches no attachment skips only this attachment. The rest are still added
          // to the fax.
          cyviRix.Prm.BusinessObject.Attachment att = null;
          try
          {
            att = attFactory.FindObject(attUid);
            byte[] content = null;

            bool isImage = false; ;
            // Only ink-printed attachments are transformed. Among them, those whose viewer is
            // ControlAttachment_Image and whose wildcard list has a "tif" entry go page by page,
            // and the rest are rendered to one JPEG. For example, a FileNameWildcard of
            // "*.tif;*.tiff" matches on its first entry.
            if (AttachmentRequiresTransformation(att))
            {
              if (att.AttachmentHandler.ViewerAQN.Contains("ControlAttachment_Image"))
              {
                string[] exts = att.AttachmentHandler.FileNameWildcard.Split(';');

                foreach (string s in exts)
                {
                  if (s.ToLower().Contains("tif"))// one of the image file types.
                  {
                    isImage = true;
                    break;
                  }
                }
              }

              if (isImage == false)
                content = TransformAttachment(att, dbContext, fq.PatientUid, senderName);
            }
            else
            {
              // Untransformed attachments send their raw bytes, falling back to the thumbnail when
              // no raw content is loaded.
              if (att.RawAttachment != null && att.RawAttachment.AttachmentContent != null)
                content = att.RawAttachment.AttachmentContent;
              else
                content = att.ThumbnailAttachmentContent;
            }

            // The TIFF path adds its own attachments, one per page, and content stays null.
            if (isImage == true)
            {
              this.ProcessTIFF(dbContext, fq.PatientUid, senderName, att, svc);
            }
            else
            {
              // An attachment with no FileName is sent under a new GUID followed by its
              // FileExtension.
              string strName = null;
              if (string.IsNullOrEmpty(att.FileName))
              {
                strName = System.Guid.NewGuid().ToString() + att.FileExtension;
              }
              else
                strName = att.FileNameWithExtension;

              // Each call overwrites result; only the result of SendFax is tested.
              result = svc.AddAttachment(strName, content);
            }

          }
          catch
          {
            // An attachment that exists but throws while it is loaded, rendered or added fails
            // the fax, which is not sent without it.
            if (att != null)
              throw;
          }
        }

        // Submits the message with every attachment added above.
        result = svc.SendFax(null);

        if (!result.Result)
        {
          SendDocumentFaxErrorMessage(fq, objectContext, result.Detail.ToString());
          return;
        }
      }
      catch
      {
        // A failure here leaves the entry unsubmitted, and the caller reports it.
        svc.ReleaseSession();
        throw;
      }

      // XDN is the id CheckFaxStatus later passes to GetMessageStatusByUniqueID, and ServicedBy
      // must read 'BiscomFax' for its query to pick this entry up.
      fq.XDN = result.Data.ToString();
      fq.Submitted = true;
      fq.ServicedBy = "BiscomFax";
      fq.FaxServerUid = SystemGuid.FaxServer_Biscomfax;
      svc.ReleaseSession();
    }

    /// <summary>
    /// Renders each page of a TIFF attachment as a separate JPEG attachment named by a new GUID, so
    /// a three-page file adds three attachments. When FaxImage is null, nothing is added.
    /// </summary>
    private void ProcessTIFF(IDBContext dbContext, Guid patientUid, string sender, cyviRix.Prm.BusinessObject.Attachment attachment, FAXCOMService svc)
    {
      FaxAttachment_TIFPage fImg = new FaxAttachment_TIFPage(dbContext, patientUid, sender, attachment);

      if (fImg.FaxImage != null)
      {
        for (int i = 0; i < fImg.FaxImage.Length; i++)
        {
          // each page.
          using (MemoryStream ms = new MemoryStream())
          {
            System.Drawing.Image img = fImg.FaxImage[i];
            img.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);

            string fileName = System.Guid.NewGuid().ToString() + ".JPEG";

            svc.AddAttachment(fileName, ms.ToArray());
          }
        }
      }
    }

    /// <summary>
    /// True only on an exact, case-sensitive match of PrinterAQN with the ink printer type name.
    /// </summary>
    private bool AttachmentRequiresTransformation(cyviRix.Prm.BusinessObject.Attachment att)
    {
      if (att.AttachmentHandler.PrinterAQN != null && att.AttachmentHandler.PrinterAQN == "cyviRix.Prm.Client.UI.Attachments.PrintAttachment_Ink")
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Renders the ink attachment through FaxAttachment_Ink and returns it as JPEG bytes. ToArray
    /// copies them out before the stream is disposed.
    /// </summary>
    private byte[] TransformAttachment(cyviRix.Prm.BusinessObject.Attachment att, IDBContext dbContext, Guid patientUid, string sender)
    {
      byte[] content = null;
      using (MemoryStream ms = new MemoryStream())
      {
        FaxAttachment_Ink faf = new FaxAttachment_Ink(dbContext, att.AttachmentUid, patientUid, sender);

        System.Drawing.Image img = faf.FaxImage;

        string fileName = string.Empty;

        img.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
        content = ms.ToArray();
      }
      return content;
    }

    /// <summary>
    /// Creates a document-fax-error task message addressed to a user group and, when set, to the
    /// entry's MsgReceipient user. Any exception is swallowed so the caller's flow continues, and
    /// nothing is saved here: the new objects stay in objectContext.
    /// </summary>
    private void SendDocumentFaxErrorMessage(FaxQueue fq, ObjectContext objectContext, string messageText)
    {
      try
      {
        // Everyone is the fallback when no practice settings exist or the first one has an empty
        // routing group.
        Guid userGroupUid = SystemGuid.Everyone;

        PracticeSettingsFactory psFactory = new PracticeSettingsFactory(objectContext);
        var pSettings = psFactory.FindAllObjects();
        if (pSettings.Count > 0)
        {
          if (pSettings[0].RouteDocumentFaxSendErrorToUserGroupUid != Guid.Empty)
            userGroupUid = pSettings[0].RouteDocumentFaxSendErrorToUserGroupUid;
        }

        MessageFactory msgFactory = new MessageFactory(objectContext);
        Message msg = msgFactory.CreateObject();
        msg.MessageTypeUid = SystemGuid.TaskMessageType;
        msg.MessageSubTypeUid = SystemGuid.DocumentFaxErrorSubMessageType;
        msg.Header = "Failed to send document fax";

        MessageTaskFactory mtFactory = new MessageTaskFactory(objectContext);
        // Linking by MessageUid attaches the task note to this message.
        MessageTask mt = mtFactory.CreateObject(msg.MessageUid);
        mt.Note = messageText.ToString();

        MessageUserFactory muFactory = new MessageUserFactory(msg.Context);
        MessageUser mu = muFactory.CreateObject();
        mu.MessageUid = msg.MessageUid;
        mu.UserGroupUid = userGroupUid;
        msg.MessageUserMessage.Add(mu);

        if (!fq.IsDBNullValue("MsgReceipient"))
        {
          MessageUser mu1 = muFactory.CreateObject();
          mu1.MessageUid = msg.MessageUid;
          mu1.UserUid = fq.MsgReceipient;
          msg.MessageUserMessage.Add(mu1);
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Prefixes the recipient name with a phrase chosen by FaxSubType, matched case-sensitively. A
    /// subtype of Patient gives "the patient " plus the name, and an unknown subtype gives the bare
    /// name.
    /// </summary>
    public static string GetReceipientTypeNames(FaxQueue fq)
    {
      string toName = "";

      string toNameValue = fq.FaxReceipientName;

      if (fq.FaxSubType == "ReferringProvider")
        toName = "the referring provider ";
      else if (fq.FaxSubType == "Patient")
        toName = "the patient ";
      else if (fq.FaxSubType == "ReferralProvider")
        toName = "the referral provider ";
      else if (fq.FaxSubType == "PrimaryCareProvider")
        toName = "the primary care provider ";

      return toName + toNameValue;
    }

    /// <summary>
    /// Returns patient, provider and visit date lines. Any exception, such as a missing visit, ends
    /// the text at the lines already appended, possibly empty.
    /// </summary>
    public static string GetVisitDetails(FaxQueue fq, ObjectContext objectContext)
    {
      StringBuilder body = new StringBuilder();
      try
      {
        body.AppendLine("Patient: " + fq.Visit.Patient.Person.FirstName + " " + fq.Visit.Patient.Person.LastName);
        body.AppendLine("Provider: " + fq.Visit.Provider.Person.FirstName + " " + fq.Visit.Provider.Person.LastName);
        body.AppendLine("Visit Date: " + fq.Visit.VisitDate.ToShortDateString());
      }
      catch { }

      return body.ToString();
    }

    /// <summary>
    /// Joins the group names of the listed attachments with ", ". For "a;b" whose groups are Lab
    /// and Xray, it returns "Lab, Xray" with a count of 2. Attachments that are missing or have no
    /// group still count. If an entry fails to parse, the names collected so far are returned and
    /// the count stays 0, because it is set after the loop.
    /// </summary>
    public static string GetDocumentNames(FaxQueue fq, ObjectContext objectContext, out int documentCount)
    {
      string docNames = "";
      documentCount = 0;
      try
      {
        string parameters = fq.Parameters;

        string[] strAttachmentUidArray = parameters.Split(';');
        AttachmentFactory attFactory = new AttachmentFactory(objectContext);

        for (int i = 0; i < strAttachmentUidArray.Length; i++)
        {
          cyviRix.Prm.BusinessObject.Attachment att = attFactory.FindObject(new Guid(strAttachmentUidArray[i]));
          if (att != null && att.AttachmentGroup != null)
          {
            docNames = docNames + att.AttachmentGroup.Name + ", ";
          }
        }
        documentCount = strAttachmentUidArray.Length;
        if (docNames != string.Empty)
          docNames = docNames.Substring(0, docNames.Length - 2);
      }
      catch
      {
      }
      return docNames;
    }
    #endregion

    /// <summary>
    /// Each entry's result is saved separately, so entries finished before an exception keep their
    /// updates. A null status leaves an entry unchanged for a later call.
    /// </summary>
    public void CheckFaxStatus(IDBContext dbContext, ObjectContext objectContext)
    {
      try
      {
        FAXCOMService svc = new FAXCOMService();

        MessageStatus msgStat = null;
        string strID = null;

        string strDocNames = "";
        int docCount = 0;

        FaxQueueFactory fqf = new FaxQueueFactory(objectContext);
        // Selects entries that SendDocumentFax marked. Setting StatusID to 0 or 1 below removes an
        // entry from this filter.
        IEntityObjectList<FaxQueue> fqs = fqf.Find("Submitted={0} and TransactionID=0 and StatusID<0 and ServicedBy='BiscomFax'", true);

        foreach (FaxQueue fq in fqs)
        {
          ListFaxServerFactory lfsf = new ListFaxServerFactory(objectContext);
          ListFaxServer lfs = lfsf.FindFirst("FaxServerUid = {0}", fq.FaxServerUid);
          // Logon to Fax Server
          svc.CookieContainer = new CookieContainer();

          ResultMessage result = svc.LogOn(lfs.ServiceURL, lfs.UserName, lfs.Password, this.logonType);

          if (!result.Result)
          {
            // After a failed logon, the entry's fields are untouched, so it still matches the
            // filter next time.
            SendDocumentFaxErrorMessage(fq, objectContext, result.Detail.ToString());
          }
          else
          {
            // Get MessageStatus
            strID = fq.XDN;

            // Only the status name "ok" counts as delivered; every other status goes to the
            // failure branch.
            if ((msgStat = svc.GetMessageStatusByUniqueID(strID)) != null)
            {
              if (msgStat.StatusName == "ok")       // Delivered
              {
                strDocNames = GetDocumentNames(fq, objectContext, out docCount);
                string eventDesc = "Successfully Faxed document(s): " + strDocNames + " to " + BiscomFaxTransmitter.GetReceipientTypeNames(fq);
                string resource = string.Empty;

                // The audit runs as an asynchronous server task on its own DBContext, built from
                // the same server and database.
                DBContext dbContext1 = new DBContext(dbContext.Server, dbContext.Database);

                ServiceTaskManager svcTaskMgr = new ServiceTaskManager();
                svcTaskMgr.StartServerAsyncTask(typeof(cyviRix.Framework.Audit.Auditing).AssemblyQualifiedName, new object[] {                                
                  System.Environment.MachineName, eventDesc, "faxdoc", fq.PatientUid, resource, fq.UserUid }, true, dbContext1);

                fq.JobID = msgStat.ID.ToString();
                fq.TransactionID = (decimal)msgStat.ID;
                fq.Duration = msgStat.ConnectTime;
                fq.CompletionTime = msgStat.TransmitTime;
                fq.StatusID = 0;

                objectContext.SaveChanges(true);
              }
              else
              {
                //Failure

                StringBuilder sbMsg = new StringBuilder();
                strDocNames = GetDocumentNames(fq, objectContext, out docCount);

                // The patient clause is added only when the entry has a patient.
                string patientDescription = fq.Patient != null ? string.Format(" for the patient '{0}' with ExternalId = '{1}'", fq.Patient.Person.FullName, fq.Patient.ExternalID) : string.Empty;

                string messageText = string.Format("Failed to Fax document(s) '{0}' to '{1}'{2}. ", strDocNames, GetReceipientTypeNames(fq), patientDescription);
                sbMsg.AppendLine(messageText);

                sbMsg.AppendLine();
                sbMsg.AppendLine(msgStat.StatusText);
                sbMsg.Append(GetVisitDetails(fq, objectContext));

                fq.Message = sbMsg.ToString();

                // Same routing as SendDocumentFaxErrorMessage, but the note carries the full
                // failure text with the visit details, and no exception is swallowed here.
                Guid userGroupUid = SystemGuid.Everyone;

                PracticeSettingsFactory psFactory = new PracticeSettingsFactory(objectContext);
                var pSettings = psFactory.FindAllObjects();
                if (pSettings.Count > 0)
                {
                  if (pSettings[0].RouteDocumentFaxSendErrorToUserGroupUid != Guid.Empty)
                    userGroupUid = pSettings[0].RouteDocumentFaxSendErrorToUserGroupUid;
                }

                // Create Message
                MessageFactory msgFactory = new MessageFactory(objectContext);
                Message msg = msgFactory.CreateObject();
                msg.MessageTypeUid = SystemGuid.TaskMessageType;
                msg.MessageSubTypeUid = SystemGuid.DocumentFaxErrorSubMessageType;
                msg.Header = "Failed to send document fax";

                MessageTaskFactory mtFactory = new MessageTaskFactory(objectContext);
                MessageTask mt = mtFactory.CreateObject(msg.MessageUid);
                mt.Note = sbMsg.ToString();

                MessageUserFactory muFactory = new MessageUserFactory(msg.Context);
                MessageUser mu = muFactory.CreateObject();
                mu.MessageUid = msg.MessageUid;
                mu.UserGroupUid = userGroupUid;
                msg.MessageUserMessage.Add(mu);

                if (!fq.IsDBNullValue("MsgReceipient"))
                {
                  MessageUser mu1 = muFactory.CreateObject();
                  mu1.MessageUid = msg.MessageUid;
                  mu1.UserUid = fq.MsgReceipient;
                  msg.MessageUserMessage.Add(mu1);
                }

                fq.StatusID = 1;

                objectContext.SaveChanges(true);
              }
            }
          }
          // Runs after a failed logon as well as after a status check.
          svc.ReleaseSession();
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    public void SendRxFax(FaxQueue fq, IDBContext dbContext, ObjectContext objectContext)
    {
    }
  }
}
