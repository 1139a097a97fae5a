/*
 * Sends faxes through the InterFax web service and later polls it for the delivery status of each
 * fax. A document fax is the cover letter of the first active fax server followed by the
 * attachments listed in FaxQueue.Parameters. A prescription fax is that cover letter followed by a
 * PDF prescription report generated here. A successful send stores the returned transaction ID on
 * the FaxQueue row and sets ServicedBy to "InterFax", and CheckFaxStatus later picks up rows in
 * that state. Failures are reported as task messages to a user group or recorded on the
 * eRxOutbound record, and successes are audited through an asynchronous server task.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using Neo.Core;
using Neo.Framework;

using Framework.Net;

using cyviRix.Framework.Context;
using cyviRix.Framework.Audit;
using cyviRix.Framework.Service;
using cyviRix.Framework.Reporting;
using cyviRix.Framework.Interfaces;

using cyviRix.Prm.BusinessObject;
using cyviRix.Prm.BusinessObject.Inventory;
using cyviRix.Prm.BusinessObject.Infrastructure;
using cyviRix.Prm.BusinessObject.PatientAccounting;
using cyviRix.Prm.BusinessObject.PatientMedication;
using cyviRix.Prm.BusinessObject.Reference;
using cyviRix.Prm.BusinessObject.Messaging;
using cyviRix.Prm.BusinessObject.Security;
using cyviRix.Prm.BusinessObject.PatientScheduling;

using cyviRix.Framework.InterfaceEngine.net.interfax.ws;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    /// <summary>
    /// Implements IInterfaceFax and keeps no state of its own. Each call gets the FaxQueue row and
    /// the contexts from the caller and rebuilds the web service client from the active fax server
    /// row every time.
    /// </summary>
    public class InterFaxTransmitter : IInterfaceFax
    {
        #region Methods

        #region Fax Document

        /// <summary>
        /// Sends every attachment named in fq.Parameters, after the cover letter, as one InterFax
        /// job. Every early exit marks fq as submitted with TransactionID -1 and raises a task
        /// message. The early exits and the failed send path do not call SaveChanges themselves, so
        /// their changes stay pending in objectContext.
        /// </summary>
        public void SendDocumentFax(FaxQueue fq, IDBContext dbContext, ObjectContext objectContext)
        {
            long JID = 0;
            string strParams = "";
            string strFileType = "";
            string strDocumentSizes = "";
            // Built before any lookup, so every failure message below can name the recipient, for
            // example "the patient X".
            string strReceipientName   = GetReceipientTypeNames(fq);

            int intDocLength = 0;
            string[] strID;


            //To Generate Fax Failure Message
            string strDocumentNames     = "";
            int intDocumentCount = 0;
            string strMessage= "";
            System.Text.StringBuilder strMessageText = new System.Text.StringBuilder();

            // intDocumentCount is the number of entries in fq.Parameters, not the number of names
            // found. The plural wording is therefore chosen even when only one of two attachments
            // has a group name.
            strDocumentNames     = GetDocumentNames(fq, objectContext, out intDocumentCount);
            if (intDocumentCount > 1)
            {
                strMessage = "Failed to Fax documents " + strDocumentNames + " to " + strReceipientName;
            }
            else
            {
                strMessage = "Failed to Fax document " + strDocumentNames + " to " + strReceipientName;
            }

            ListFaxServerFactory listFaxServerFactory = new ListFaxServerFactory(objectContext);
            // Only the first server with Inactive = false is used. Its DocData is the cover letter
            // that leads every fax.
            ListFaxServer listfaxserver = (ListFaxServer)listFaxServerFactory.FindFirst("Inactive = {0}",false);

            string strNetLogin = "";
            string strNetPassword = "";

            // A server row with a null or empty DocData counts as missing. The fax is refused
            // before any attachment is read or any web call is made.
            if((listfaxserver!=null) && (!listfaxserver.IsDBNullValue("DocData")) &&  (listfaxserver.DocData.Length>0))
            {
                strNetLogin = listfaxserver.UserName;
                strNetPassword = listfaxserver.Password;
            }
            else
            {
                #region Update FaxTransmitError
                // TransactionID -1 keeps the row out of CheckFaxStatus, which only queries
                // TransactionID > 0, so it is never polled.
                fq.Submitted = true;
                fq.TransactionID = -1;
                strMessageText.Append(strMessage);
                strMessageText.AppendLine(". Fax cover letter not set.");
                strMessageText.AppendLine();
                strMessageText.Append(GetVisitDetails(fq, objectContext));

                // Creates the notification objects in objectContext without saving them, then
                // leaves.
                SendDocumentFaxErrorMessage(fq, objectContext, strMessageText.ToString());
                return;
                #endregion
            }

            // All documents are sent as one concatenated byte array. The service splits it back up
            // using the sizes and types lists, which must stay in the same order as the bytes.
            List<byte> listFileData = new List<byte>();

            listFileData.AddRange(listfaxserver.DocData);
            // Each part appends "size;" and "TYPE;" in step, so entry n of both lists describes
            // the n-th block of bytes in listFileData.
            strDocumentSizes = strDocumentSizes + listfaxserver.DocData.Length.ToString() + ";";

            string strDocType = "";
            // The extension is normalized by removing dots and upper-casing, so ".pdf" becomes
            // "PDF".
            strDocType = listfaxserver.DocType.Replace(".", "").ToUpper();
            strFileType = strFileType + strDocType + ";";
            intDocLength += listfaxserver.DocData.Length;

            strParams = fq.Parameters;

            // Parameters holds attachment GUIDs separated by semicolons, for example
            // "guidA;guidB".
            strID = strParams.Split(';');

            AttachmentFactory attachmentFactory = new AttachmentFactory(objectContext);

            for (int i = 0; i < strID.Length; i++)
            {
                // The GUID is parsed before the try block, so a malformed entry throws out of this
                // method instead of reaching the catch below.
                Guid objUid = new Guid(strID[i]);

                try
                {
                    // Prefers the raw attachment content and falls back to the thumbnail content
                    // when the raw record or its bytes are null.
                    Attachment attachment = attachmentFactory.FindObject(objUid);

                    byte[] rawAttachmentContent = null;
                    if (attachment.RawAttachment != null && attachment.RawAttachment.AttachmentContent != null)
                        rawAttachmentContent = attachment.RawAttachment.AttachmentContent;
                    else
                        rawAttachmentContent = attachment.ThumbnailAttachmentContent;

                    // If the attachment can't be found or both content fields are null, this line
                    // throws before anything is appended for it, and the catch below reports the
                    // failure and stops the send.
                    listFileData.AddRange(rawAttachmentContent);

                    intDocLength += rawAttachmentContent.Length;
                    strDocumentSizes = strDocumentSizes + rawAttachmentContent.Length.ToString() + ";";

                    strDocType = attachment.FileExtension.Replace(".", "").ToUpper();
                    // An attachment stored with a .doc extension may actually be a ZIP-based Word
                    // file. Such files begin with the ASCII bytes 'P','K', and for those the type
                    // sent is relabelled DOCX. The length check keeps the two byte reads inside
                    // the array.
                    if (strDocType == "DOC" && rawAttachmentContent.Length > 1)
                    {
                        // Word 2007 documents will be of type ZIP, so check the first two bytes.
                        byte byte0 = rawAttachmentContent[0];
                        byte byte1 = rawAttachmentContent[1];

                        char char0 = (char)byte0;
                        char char1 = (char)byte1;

                        if (char0 == 'P' && char1 == 'K')
                            strDocType = "DOCX";
                    }

                    // The type is appended only after the bytes and the size, so a failure earlier
                    // in this block leaves the three lists still aligned when the catch exits.
                    strFileType = strFileType + strDocType + ";";

                }
                catch
                {
                    #region Update FaxTransmitError
                    fq.Submitted = true;
                    fq.TransactionID = -1;
                    strMessageText.Append(strMessage);
                    strMessageText.AppendLine(". Document not found or has no content.");
                    strMessageText.AppendLine();
                    strMessageText.Append(GetVisitDetails(fq, objectContext));
                    SendDocumentFaxErrorMessage(fq, objectContext, strMessageText.ToString());
                    return;
                    #endregion
                }
            }

            //check for empty
            if (strDocumentSizes != string.Empty)
            {
                // Removes the trailing semicolon from each list, so "1200;5000;" becomes
                // "1200;5000" and "DOC;PDF;" becomes "DOC;PDF". The cover letter always added one
                // entry, so both strings are non-empty here.
                strDocumentSizes = strDocumentSizes.Substring(0, strDocumentSizes.Length - 1);
                strFileType = strFileType.Substring(0, strFileType.Length - 1);
            }

            // intDocLength sums the cover letter and all attachments. For example, 1,000,000 +
            // 2,500,000 bytes exceeds 3097152, so the fax is refused locally before the service is
            // called.
            if (intDocLength > 3097152)
            {
                #region Update FaxTransmitError
                fq.Submitted = true;
                fq.TransactionID = -1;
                strMessageText.Append(strMessage);
                strMessageText.AppendLine(". File size over limit.");
                strMessageText.AppendLine();
                strMessageText.Append(GetVisitDetails(fq, objectContext));
                SendDocumentFaxErrorMessage(fq, objectContext, strMessageText.ToString());
                return;
                #endregion
            }


            InterFax intrSrv = new InterFax();
            // The proxy comes from configuration, and the service URL is replaced only when the
            // server row has one.
            intrSrv.Proxy = PRMWebProxy.GetConfigWebProxy();
            if (!string.IsNullOrEmpty(listfaxserver.ServiceURL)) intrSrv.Url = listfaxserver.ServiceURL;

            try
            {
                // Any exception from the web call is swallowed and leaves JID at 0. That value
                // goes down the failure branch below with an empty detail text, because
                // GetDetailedError has no entry for 0.
                JID = intrSrv.SendfaxEx_2(strNetLogin, strNetPassword, fq.FaxNumber, "", listFileData.ToArray(), strFileType, strDocumentSizes, DateTime.Parse("01/01/2001"), 10, "", "N", "", "", "", "Letter", "Portrait", true, true);
            }
            catch
            {
            }

            try
            {
                // The service returns a positive transaction ID on success and a negative code on
                // failure. For example, -1003 becomes the message suffix "Authentication error.".
                if (JID <= 0)
                {
                    #region Fax Document Sending Error
                    strMessageText.Append(strMessage);
                    strMessageText.AppendLine(". " + GetDetailedError(JID));
                    strMessageText.AppendLine();
                    strMessageText.Append(GetVisitDetails(fq, objectContext));

                    SendDocumentFaxErrorMessage(fq, objectContext, strMessageText.ToString());
                    #endregion
                }
                else
                {
                    #region Fax Document Sending Success
                    // Sets the same values as the lines after this try block. They are set here so
                    // that the SaveChanges below persists them.
                    fq.TransactionID = JID;
                    fq.Submitted = true;
                    fq.ServicedBy = "InterFax";
                    fq.FaxServerUid = SystemGuid.FaxServer_Interfax;

                    // Saves before the audit is queued, so the submitted state is stored even if
                    // starting the audit task fails.
                    objectContext.SaveChanges(true);

                    string strNote           = "Fax document(s): " + strDocumentNames + " to " + strReceipientName;

                    string strCaseUid        = string.Empty;

                    // The audit runs as a server task on a new DBContext that is built from the
                    // same server and database, rather than on the caller's context.
                    DBContext _thisDBContext = new DBContext(dbContext.Server, dbContext.Database);                    
                    ServiceTaskManager _svcTaskMgr = new ServiceTaskManager();

                    _svcTaskMgr.StartServerAsyncTask(
                        typeof(Auditing).AssemblyQualifiedName, new object[] 
                    { 
                        System.Environment.MachineName, strNote, "faxdoc", fq.PatientUid, strCaseUid, fq.UserUid 
                    },
                        true,
                        new IContext[] 
                    { 
                        _thisDBContext 
                    }
                    );
                    #endregion
                }
            }
            catch { }

            // These lines run on both outcomes. After a failed send the row gets TransactionID
            // equal to JID (0 or negative) and Submitted = true. Because of that value,
            // CheckFaxStatus will not poll the row.
            fq.TransactionID = JID;
            fq.Submitted = true;
            fq.ServicedBy = "InterFax";
            fq.FaxServerUid = SystemGuid.FaxServer_Interfax;
        }

        /// <summary>
        /// Used to send a simple fax message to users in the stated user group when a document fax failes to send.
        /// </summary>
        private void SendDocumentFaxErrorMessage(FaxQueue fq, ObjectContext objectContext, string messageText)
        {
            // Every exception is swallowed, so a failure while building the message never reaches
            // SendDocumentFax. The created objects are left in objectContext for a later
            // SaveChanges.
            try
            {
                // Get the user group responsible for received results.  Defaults to Everyone
                Guid userGroupUid = SystemGuid.Everyone;
                // Only the first PracticeSettings row is consulted. An empty list or an empty
                // route GUID keeps the Everyone group.
                PracticeSettingsFactory psFact = new PracticeSettingsFactory(objectContext);
                IEntityObjectList<PracticeSettings> psList = psFact.FindAllObjects();
                if (psList.Count > 0 && psList[0].RouteDocumentFaxSendErrorToUserGroupUid != Guid.Empty)
                    userGroupUid = psList[0].RouteDocumentFaxSendErrorToUserGroupUid;

                // Create message notification
                MessageFactory mf = new MessageFactory(objectContext);
                Message msg = mf.CreateObject();
                msg.MessageTypeUid = SystemGuid.TaskMessageType;
                msg.MessageSubTypeUid = SystemGuid.DocumentFaxErrorSubMessageType;
                msg.Header = "Failed to send document fax";

                // Create msg task with details
                MessageTaskFactory mtf = new MessageTaskFactory(objectContext);
                // The task is created against the message's UID, which ties the note text to this
                // message.
                MessageTask task = mtf.CreateObject(msg.MessageUid);
                task.Note = messageText.ToString();

                // Send to user group that is responsible the document fax send errors.
                MessageUserFactory muf = new MessageUserFactory(msg.Context);
                // One recipient row addresses the whole user group. A second row is added below
                // only when the queue row names a user.
                MessageUser msgUser = muf.CreateObject();
                msgUser.MessageUid = msg.MessageUid;
                msgUser.UserGroupUid = userGroupUid;
                msg.MessageUserMessage.Add(msgUser);

                // If the fax came from a task message, send to the user who sent it
                if (!fq.IsDBNullValue("MsgReceipient"))
                {
                    MessageUser msgUser2 = muf.CreateObject();
                    msgUser2.MessageUid = msg.MessageUid;
                    msgUser2.UserUid = fq.MsgReceipient;
                    msg.MessageUserMessage.Add(msgUser2);
                }
            }
            catch { }
        }

        /// <summary>
        /// Builds a phrase from a subtype prefix and the recipient name, for example subtype
        /// "ReferringProvider" with name "X" gives "the referring provider X". An unknown subtype
        /// yields only the name, and a null name yields only the prefix.
        /// </summary>
        public static string GetReceipientTypeNames(FaxQueue fq)
        {
            string ret = "";

            string faxReceipientName = fq.FaxReceipientName;
            // Each prefix ends with a space so that the name can be appended directly after it.
            if (fq.FaxSubType == "ReferringProvider")
            {
                ret = "the referring provider ";
            }
            else if (fq.FaxSubType == "Patient")
            {
                ret = "the patient ";
            }

            else if (fq.FaxSubType == "ReferralProvider")
            {
                ret = "the referral provider ";
            }
            else if (fq.FaxSubType == "PrimaryCareProvider")
            {
                ret = "the primary care provider ";
            }

            ret += faxReceipientName;

            return ret;
        }

        /// <summary>
        /// Returns up to three lines: patient name, provider name and visit date. objectContext is
        /// not used.
        /// </summary>
        public static string GetVisitDetails(FaxQueue fq, ObjectContext objectContext)
        {
            System.Text.StringBuilder ret = new System.Text.StringBuilder();
            // If any navigation in these lines throws, for example when the visit has no provider,
            // the lines already appended are still returned. If the first line fails, the result
            // is an empty string.
            try
            {
                ret.AppendLine("Patient: " + fq.Visit.Patient.Person.FirstName + " " + fq.Visit.Patient.Person.LastName);
                ret.AppendLine("Provider: " + fq.Visit.Provider.Person.FirstName + " " + fq.Visit.Provider.Person.LastName);
                ret.AppendLine("Visit Date: " + fq.Visit.VisitDate.ToShortDateString());
            }
            catch { }

            return ret.ToString();
        }

        /// <summary>
        /// Joins the attachment group names of the GUIDs in fq.Parameters with ", ". If any step
        /// throws, the names gathered so far are returned with the trailing separator still on, and
        /// documentCount stays 0.
        /// </summary>
        public static string GetDocumentNames(FaxQueue fq, ObjectContext objectContext, out int documentCount)
        {
            string ret = "";
            documentCount = 0;
            try
            {
                string strParams = fq.Parameters;
                // The split yields one entry per separator-delimited piece. documentCount below is
                // this length, including entries whose attachment or group is missing.
                string[] strId = strParams.Split(';');
                AttachmentFactory attachmentFactory = new AttachmentFactory(objectContext);
                for (int i = 0; i < strId.Length; i++)
                {
                    Attachment attch = attachmentFactory.FindObject(new Guid(strId[i]));
                    // Attachments without a group contribute no name, but they are still counted.
                    if (attch != null && attch.AttachmentGroup != null)
                    {
                        ret = ret + attch.AttachmentGroup.Name + ", ";
                    }
                }
                // Set only after the loop finishes, so an exception anywhere in the loop leaves
                // the count at 0.
                documentCount = strId.Length;
                if (ret != string.Empty)
                {
                    // Removes the final ", ", so "Labs, Letter, " becomes "Labs, Letter".
                    ret = ret.Substring(0, ret.Length - 2);
                }
            }
            catch { }
            return ret;
        }

        #endregion


        /// <summary>
        /// Polls InterFax for all submitted jobs that have no final status yet and copies the
        /// results onto their FaxQueue rows. Prescription faxes update their eRxOutbound record.
        /// Document faxes raise a task message on failure or queue an audit on success. All changes
        /// are saved once after the loop.
        /// </summary>
        public void CheckFaxStatus(IDBContext dbContext, ObjectContext objectContext)
        {
            string strIds = "";

            FaxQueueFactory fqFactory = new FaxQueueFactory(objectContext);
            // Selects only rows that were sent through InterFax with a real transaction ID and
            // whose StatusID is still negative. Rows that failed at send time carry TransactionID
            // 0 or -1 and are excluded.
            IEntityObjectList<FaxQueue> fqList = fqFactory.Find("Submitted={0} and TransactionID>0 and StatusID<0 and ServicedBy='InterFax'", true);

            foreach (FaxQueue fq in fqList)
            {
                // Builds a comma list with a trailing comma, for example "101,102,", which is
                // trimmed before the query.
                strIds = strIds + fq.TransactionID.ToString() + ",";
            }

            string strNetLogin = "";
            string strNetPassword = "";

            ListFaxServerFactory listFaxServerFactory = new ListFaxServerFactory(objectContext);
            ListFaxServer listfaxserver = (ListFaxServer)listFaxServerFactory.FindFirst("Inactive = {0}",false);
            // Unlike the send methods, this method does not require a cover letter. It needs only
            // an active server row for the credentials and the URL.
            if (listfaxserver != null)
            {
                strNetLogin = listfaxserver.UserName;
                strNetPassword = listfaxserver.Password;
            }
            else
                return;

            int intReturnID = -1;
            if (strIds != string.Empty)
            {
                // With no pending rows the string stays empty and no web call is made.
                strIds = strIds.Substring(0, strIds.Length - 1);

                FaxItemEx[] items = null;

                InterFax intrSrv = new InterFax();
                intrSrv.Proxy = PRMWebProxy.GetConfigWebProxy();
                if (!string.IsNullOrEmpty(listfaxserver.ServiceURL)) intrSrv.Url = listfaxserver.ServiceURL;

                try
                {
                    // intReturnID starts at -1. If the call throws, it stays -1 and the result
                    // block below is skipped, so the rows remain pending and are queried again on
                    // the next call.
                    items = intrSrv.FaxQuery(strNetLogin, strNetPassword, "IN", strIds, -1, ref intReturnID);
                }
                catch { }

                // Only a return code of 0 means items holds the query results.
                if (intReturnID == 0)
                {
                    foreach (FaxItemEx item in items)
                    {
                        // Each item is matched back to its queue row by transaction ID.
                        FaxQueue fq = fqFactory.FindFirst("TransactionID={0}", item.TransactionID);
                        // StatusID and SubmitTime are set outside the inner try block. They are
                        // therefore kept and saved even if later processing of this item throws.
                        fq.StatusID = item.Status;
                        fq.SubmitTime = item.SubmitTime;

                        try
                        {
                            // Status 0 is treated as delivered, and only then are the job details
                            // copied.
                            if (item.Status == 0)
                            {
                                fq.CompletionTime = item.CompletionTime;
                                fq.Contact = item.Contact;
                                fq.JobID = item.JobID;
                                fq.RemoteCSID = item.RemoteCSID;
                                fq.PagesSent = item.PagesSent;
                                fq.Duration = item.Duration;
                                fq.Subject = item.Subject;
                                fq.PagesSubmitted = item.PagesSubmitted;
                                fq.SenderCSID = item.SenderCSID;
                                fq.Units = item.Units;
                                fq.CostPerUnit = item.CostPerUnit;
                                fq.PageSize = item.PageSize;
                                fq.PageOrientation = item.PageOrientation;
                                fq.PageResolution = item.PageResolution;
                                fq.RenderingQuality = item.RenderingQuality;
                                fq.PageHeader = item.PageHeader;
                                fq.RetriesToPerform = item.RetriesToPerform;
                                fq.TrialsPerformed = item.TrialsPerformed;
                            }

                            // For an Rx fax, Parameters holds a single eRxOutbound GUID instead of
                            // a list of attachments.
                            if (fq.FaxType == "Rx")
                            {
                                Guid referenceUid = new Guid(fq.Parameters);

                                eRxOutboundFactory erxOutboundFactory = new eRxOutboundFactory(objectContext);
                                eRxOutbound erxOutbound = erxOutboundFactory.FindObject(referenceUid);

                                // A positive status is a final failure and 0 is success. A
                                // negative status matches neither branch, so StatusID stays
                                // negative and the row is polled again on the next call.
                                if (item.Status > 0)
                                {
                                    #region Update Rx Status - Error
                                    erxOutbound.Processed = true;
                                    erxOutbound.Successful = false;
                                    erxOutbound.SendResponse = "Failed to fax prescription. " + GetDetailedCheckingError(item.Status);
                                    if (erxOutbound.RelVisitMedication != null)
                                    {
                                        erxOutbound.RelVisitMedication.eRxStatus = null;
                                    }

                                    // This error notification is separate from the task message
                                    // that document faxes build below.
                                    erxOutbound.CreateSendFaxErrorMessage();
                                    #endregion
                                }

                                else if (item.Status == 0)
                                {
                                    #region Update Rx Status - Successfull
                                    erxOutbound.SendResponse = null;
                                    erxOutbound.Processed = true;
                                    erxOutbound.Successful = true;

                                    if (erxOutbound.RelVisitMedication != null)
                                    {
                                        erxOutbound.RelVisitMedication.eRxStatusUid = SystemGuid.eRxSentSuccessfulStatusUid;
                                    }
                                    #endregion
                                }
                            }
                            else
                            {
                                #region For non Rx faxes
                                System.Text.StringBuilder strMessageText = new System.Text.StringBuilder();

                                string strDocumentNames = "";
                                int intDocumentCount = 0;
                                // This branch builds the same kind of task message as
                                // SendDocumentFaxErrorMessage, but adds the patient's name and
                                // external ID and uses the delivery status text instead of the
                                // send error text.
                                if (item.Status > 0)
                                {
                                    #region Fax Document Sending Error
                                    strDocumentNames = GetDocumentNames(fq, objectContext, out intDocumentCount);

                                    // Empty when the queue row has no patient, so the message then
                                    // ends directly after the quoted recipient.
                                    string strInfo = fq.Patient != null ? string.Format(" for the patient '{0}' with ExternalId = '{1}'", fq.Patient.Person.FullName, fq.Patient.ExternalID) : string.Empty;
                                    string strMessage = string.Format("Failed to Fax document(s) '{0}' to '{1}'{2}. ", strDocumentNames, GetReceipientTypeNames(fq), strInfo);

                                    // The status is turned into text here. An unmapped code adds
                                    // nothing after the sentence.
                                    strMessageText.AppendLine(strMessage + GetDetailedCheckingError(item.Status));
                                    strMessageText.AppendLine();
                                    strMessageText.Append(GetVisitDetails(fq, objectContext));

                                    // Get the user group responsible for received results.  Defaults to Everyone
                                    Guid userGroupUid = SystemGuid.Everyone;
                                    PracticeSettingsFactory psFact = new PracticeSettingsFactory(objectContext);
                                    IEntityObjectList<PracticeSettings> psList = psFact.FindAllObjects();
                                    if (psList.Count > 0 && psList[0].RouteDocumentFaxSendErrorToUserGroupUid != Guid.Empty)
                                        userGroupUid = psList[0].RouteDocumentFaxSendErrorToUserGroupUid;

                                    // Create message notification
                                    MessageFactory mf = new MessageFactory(objectContext);
                                    Message msg = mf.CreateObject();
                                    msg.MessageTypeUid = SystemGuid.TaskMessageType;
                                    msg.MessageSubTypeUid = SystemGuid.DocumentFaxErrorSubMessageType;
                                    msg.Header = "Failed to send document fax";

                                    // Create msg task with details
                                    MessageTaskFactory mtf = new MessageTaskFactory(objectContext);
                                    MessageTask task = mtf.CreateObject(msg.MessageUid);
                                    task.Note = strMessageText.ToString();

                                    // Send to user group that is responsible the document fax send errors.
                                    MessageUserFactory muf = new MessageUserFactory(msg.Context);
                                    MessageUser msgUser = muf.CreateObject();
                                    msgUser.MessageUid = msg.MessageUid;
                                    msgUser.UserGroupUid = userGroupUid;
                                    msg.MessageUserMessage.Add(msgUser);

                                    // If the fax came from a task message, send to the user who sent it
                                    if (!fq.IsDBNullValue("MsgReceipient"))
                                    {
                                        MessageUser msgUser2 = muf.CreateObject();
                                        msgUser2.MessageUid = msg.MessageUid;
                                        msgUser2.UserUid = fq.MsgReceipient;
                                        msg.MessageUserMessage.Add(msgUser2);
                                    }
                                    #endregion
                                }
                                else if (item.Status == 0)
                                {
                                    #region Fax Document Sending Success
                                    // Saves here, before the audit task is queued, so the audit is
                                    // created only after the status updates processed so far are
                                    // stored.
                                    objectContext.SaveChanges(true);

                                    strDocumentNames = GetDocumentNames(fq, objectContext, out intDocumentCount);
                                    string strNote = "Successfully Faxed document(s): " + strDocumentNames + " to " + GetReceipientTypeNames(fq);
                                    string strCaseUid = string.Empty;
                                    DBContext _thisDBContext = new DBContext(dbContext.Server, dbContext.Database);
                                    ServiceTaskManager _svcTaskMgr = new ServiceTaskManager();
                                    _svcTaskMgr.StartServerAsyncTask(
                                    typeof(Auditing).AssemblyQualifiedName, new object[]
						                {
							                System.Environment.MachineName, strNote, "faxdoc", fq.PatientUid, strCaseUid, fq.UserUid 
						                },
                                    true,
                                    new IContext[] 
						            {  
							            _thisDBContext
						            }
                                    );
                                    #endregion
                                }
                                #endregion
                            }
                        }
                        catch { }
                    }
                    // One save covers every status, eRxOutbound and message change made in the
                    // loop, including those of items whose inner processing threw partway through.
                    objectContext.SaveChanges(true);
                }
            }
        }

        #region Send Rx Fax

        /// <summary>
        /// Faxes a prescription as the cover letter followed by a generated PDF report. Failures
        /// are recorded on the eRxOutbound record instead of in a task message. On success the send
        /// is audited with the sequential number that GetRxReportData stores on fq.
        /// </summary>
        public void SendRxFax(FaxQueue fq, IDBContext dbContext, ObjectContext objectContext)
        {
            long JID = 0;

            string strFileType = "";
            string strDocumentSizes = "";

            // Parameters must be a single GUID here. A list like the one used by document faxes
            // would make this constructor throw out of the method.
            Guid referenceUid = new Guid(fq.Parameters);

            eRxOutboundFactory erxOutboundFactory = new eRxOutboundFactory(objectContext);
            eRxOutbound erxOutbound = erxOutboundFactory.FindObject(referenceUid);

            ListFaxServerFactory listFaxServerFactory = new ListFaxServerFactory(objectContext);
            ListFaxServer listfaxserver = (ListFaxServer)listFaxServerFactory.FindFirst("Inactive = {0}", false);

            string strNetLogin = "";
            string strNetPassword = "";

            // The same cover letter rule as for documents applies. Without it, the prescription is
            // marked processed and unsuccessful, and nothing is sent.
            if ((listfaxserver != null) && (!listfaxserver.IsDBNullValue("DocData")) && (listfaxserver.DocData.Length > 0))
            {
                strNetLogin = listfaxserver.UserName;
                strNetPassword = listfaxserver.Password;
            }
            else
            {
                #region Update Rx Status - Error
                fq.Submitted = true;
                fq.TransactionID = -1;

                erxOutbound.Processed = true;
                erxOutbound.Successful = false;
                erxOutbound.SendResponse = "Failed to fax prescription. Fax cover letter not set.";
                if (erxOutbound.RelVisitMedication != null)
                {
                    erxOutbound.RelVisitMedication.eRxStatus = null;
                }

                erxOutbound.CreateSendFaxErrorMessage();

                return;
                #endregion
            }

            List<byte> listFileData = new List<byte>();

            // The sizes and types lists follow the same scheme as for document faxes. Here only
            // two parts are sent, so the final result looks like "1200;34000" and "DOC;PDF".
            listFileData.AddRange(listfaxserver.DocData);
            strDocumentSizes = strDocumentSizes + listfaxserver.DocData.Length.ToString() + ";";

            string strDocType = "";
            strDocType = listfaxserver.DocType.Replace(".", "").ToUpper();
            strFileType = strFileType + strDocType + ";";

            RelVisitMedicationFactory rvmFactory = new RelVisitMedicationFactory(objectContext);
            // The medication is loaded through objectContext, and GetRxReportData updates its
            // fulfillment fields.
            RelVisitMedication rvm = rvmFactory.FindObject(erxOutbound.RelVisitMedicationUid);

            // Besides producing the PDF, this call assigns a new sequential number and writes it
            // into fq.SequentialNumber, which the audit below reads. This call must therefore come
            // before the audit.
            byte[] prescriptionReport = GetRxReportData(rvm, dbContext, objectContext, fq);

            if (prescriptionReport == null)
            {
                #region Update Rx Status - Error
                fq.Submitted = true;
                fq.TransactionID = -1;

                erxOutbound.Processed = true;
                erxOutbound.Successful = false;

                if (erxOutbound.RelVisitMedication != null)
                {
                    erxOutbound.RelVisitMedication.eRxStatus = null;
                }

                erxOutbound.SendResponse = "Failed to fax prescription. Prescription report not generated.";
                erxOutbound.CreateSendFaxErrorMessage();

                return;
                #endregion
            }
            else
            {
                listFileData.AddRange(prescriptionReport);

                // No trailing separator is appended here, so these strings need no trimming later,
                // unlike in the document path.
                strDocumentSizes = strDocumentSizes + prescriptionReport.Length.ToString();
                strFileType = strFileType + "PDF";
            }

            InterFax intrSrv = new InterFax();
            intrSrv.Proxy = PRMWebProxy.GetConfigWebProxy();
            if (!string.IsNullOrEmpty(listfaxserver.ServiceURL)) intrSrv.Url = listfaxserver.ServiceURL;

            try
            {
                JID = intrSrv.SendfaxEx_2(strNetLogin, strNetPassword, fq.FaxNumber, "", listFileData.ToArray(), strFileType, strDocumentSizes, DateTime.Parse("01/01/2001"), 10, "", "N", "", "", "", "Letter", "Portrait", true, true);
            }
            catch
            {
            }

            try
            {
                // A zero JID from a swallowed exception gives the response text "Failed to fax
                // prescription. " with nothing after it.
                if (JID <= 0)
                {
                    #region Fax Prescription Sending Error
                    erxOutbound.Processed = true;
                    erxOutbound.Successful = false;
                    if (erxOutbound.RelVisitMedication != null)
                    {
                        erxOutbound.RelVisitMedication.eRxStatus = null;
                    }

                    erxOutbound.SendResponse = "Failed to fax prescription. " + GetDetailedError(JID);
                    erxOutbound.CreateSendFaxErrorMessage();
                    #endregion
                }
                else
                {
                    #region Fax Prescription Sending Success
                    // Success at this point means only that InterFax accepted the job.
                    // CheckFaxStatus later records the delivery result on the same eRxOutbound.
                    erxOutbound.Processed = true;
                    erxOutbound.Successful = true;

                    fq.TransactionID = JID;
                    fq.Submitted = true;
                    fq.ServicedBy = "InterFax";
                    fq.FaxServerUid = SystemGuid.FaxServer_Interfax;

                    objectContext.SaveChanges(true);

                    // HandleRxFaxAudit tests the Successful flag that was just set, so moving this
                    // call ahead of those assignments would skip the audit.
                    HandleRxFaxAudit(dbContext, erxOutbound, fq.SequentialNumber);
                    #endregion
                }
            }
            catch { }

            // As in the document path, these values are set on both outcomes. A failed send
            // therefore leaves the row with a non-positive TransactionID, which status polling
            // never selects.
            fq.TransactionID = JID;
            fq.Submitted = true;
            fq.ServicedBy = "InterFax";
            fq.FaxServerUid = SystemGuid.FaxServer_Interfax;
        }

        #region Auditing Methods

        /// <summary>
        /// Queues an asynchronous "sendrx" audit listing the SIG detail keys that were sent. It
        /// does nothing unless the prescription is marked successful and has a visit medication.
        /// </summary>
        private void HandleRxFaxAudit(IDBContext dbContext, eRxOutbound erxOutbound, int sequentialNumber)
        {
            if (erxOutbound.RelVisitMedication != null && erxOutbound.Successful)
            {
                string strNote = "Fax prescription(s): " + erxOutbound.RelVisitMedication.MedicationSIG.FullTextSIG + " to " + erxOutbound.Pharmacy.Name + ". Sequential Number: " + sequentialNumber.ToString();

                string strAuditNode = "<audit date = '{0}'>";
                string strAuditDetailsXml;

                // Builds the details text by string concatenation, using the current UTC time as
                // the date attribute, for example "<audit date = '...'><Sequential Number = '7'
                // /><SIGDetailUid>...".
                strAuditDetailsXml = string.Format(strAuditNode, DateTime.Now.ToUniversalTime().ToString());
                strAuditDetailsXml += string.Format("<Sequential Number = '{0}' />", sequentialNumber.ToString());
                strAuditDetailsXml += "<SIGDetailUid>";
                // Adds one "sent" entry per SIG detail of the medication, each carrying that
                // detail's primary key.
                foreach (SIGDetail sigDetail in erxOutbound.RelVisitMedication.MedicationSIG.SIGDetailMedicationSIG)
                {
                    strAuditDetailsXml += string.Format("<sent primaryKey='{0}'/>", sigDetail.SIGDetailUid);
                }
                strAuditDetailsXml += "</SIGDetailUid></audit>";

                //start auditing
                DBContext _thisDBContext = new DBContext(dbContext.Server, dbContext.Database);
                ServiceTaskManager _svcTaskMgr = new ServiceTaskManager();

                // This audit passes the details string and the visit's patient and provider, while
                // the document audits pass an empty case UID and the queue row's user.
                _svcTaskMgr.StartServerAsyncTask(
                    typeof(Auditing).AssemblyQualifiedName, new object[] 
                    { 
                        System.Environment.MachineName, strNote, "sendrx", erxOutbound.Visit.PatientUid, strAuditDetailsXml, erxOutbound.Visit.ProviderUid 
                    },
                    true,
                    new IContext[] 
                    { 
                        _thisDBContext 
                    }
                    );
            }
        }

        #endregion
        #endregion

        #region Utility Methods

        /// <summary>
        /// Maps the negative return codes of SendfaxEx_2 to message text. A code not listed,
        /// including 0, yields an empty string.
        /// </summary>
        private string GetDetailedError(long errorCode)
        {
            string errorDetail = "";

            switch (errorCode)
            {
                case -150:
                    errorDetail = "Internal System Error.";
                    break;
                case -123:
                    errorDetail = "No valid documents attached.";
                    break;
                case -112:
                    errorDetail = "No valid recipients added or missing fax number.";
                    break;

                case -1009:
                    errorDetail = "Image not available.";
                    break;
                case -1030:
                    errorDetail = "Invalid Verb or VerbData.";
                    break;
                case -3001:
                    errorDetail = "Invalid MessageID.";
                    break;
                case -3002:
                    errorDetail = "From parameter is larger than image size.";
                    break;
                case -3003:
                    errorDetail = "Image doesn't exist.";
                    break;
                case -3004:
                    errorDetail = "TIFF file is empty.";
                    break;
                case -3005:
                    errorDetail = "Chunk size is smaller than 1.";
                    break;
                case -3006:
                    errorDetail = "Max item is smaller than 1.";
                    break;

                case -1003:
                    errorDetail = "Authentication error.";
                    break;
                case -1004:
                    errorDetail = "Missing file type.";
                    break;
                case -1005:
                    errorDetail = "Transaction does not exist.";
                    break;
                case -1007:
                    errorDetail = "Size value is not numeric or not greater than 0.";
                    break;
                case -1008:
                    errorDetail = "Total sizes does not match files data length.";
                    break;
                case -1002:
                    errorDetail = "Number of types does not match number of document sizes string.";
                    break;
                case -3007:
                    errorDetail = "No permission for this action.";
                    break;
                default:
                    break;
            }

            return errorDetail;
        }

        /// <summary>
        /// Maps the positive delivery status codes from FaxQuery to message text, grouping many
        /// codes under one description. A code not listed yields an empty string, so callers append
        /// nothing.
        /// </summary>
        private string GetDetailedCheckingError(int errorCode)
        {
            string errorDetail = "";

            switch (errorCode)
            {
                //Telephony Error
                case 3072:
                case 3080:
                case 3300:
                case 3510:
                case 3830:

                case 6003:
                case 6004:
                case 6016:
                case 6019:
                case 6031:
                case 6034:
                case 6038:
                case 6041:
                case 6042:
                case 6043:
                case 6044:
                case 6047:
                case 6050:
                case 6054:
                case 6057:
                case 6058:
                case 6063:
                case 6065:
                case 6069:
                case 6079:
                case 6102:
                case 6111:
                case 6127:

                case 7004:
                case 7012:
                case 7013:
                    errorDetail = "Telephony error.";
                    break;

                //Fax machine incompatibility
                case 3211:
                case 3220:
                case 3225:
                case 3231:
                case 3233:
                case 3264:
                case 3267:
                case 3269:
                    errorDetail = "Fax machine incompatibility.";
                    break;

                case 3223:
                    errorDetail = "An unexpected disconnect command was sent.";
                    break;
                case 3224:
                    errorDetail = "The remote fax machine failed to respond.";
                    break;
                case 3230:
                    errorDetail = "A disconnect message was received while attempting to negotiate transmission.";
                    break;
                case 3268:
                    errorDetail = "Transmission error (after page break).";
                    break;

                case 3912:
                case 3932:
                case 3938:
                case 6001:
                case 6027:
                case 6028:
                    errorDetail = "Phone number not operational.";
                    break;

                case 3931:
                case 3933:
                case 6017:
                case 8025:
                    errorDetail = "Busy.";
                    break;

                case 3935:
                case 6018:
                case 8021:
                    errorDetail = "No answer (might be out of paper).";
                    break;

                case 3936:
                    errorDetail = "Human voice answer.";
                    break;

                case 3937:
                    errorDetail = "Ring busy.";
                    break;

                case 6021:
                case 6029:
                    errorDetail = "Call rejected.";
                    break;

                case 6022:
                    errorDetail = "Number changed.";
                    break;

                case 6088:
                case 6095:
                case 6097:
                case 6099:
                case 6100:
                    errorDetail = "Incompatible destination.";
                    break;

                case 204000:
                case 204001:
                    errorDetail = "Rendering error.";
                    break;

                case 205000:
                    errorDetail = "Quota exceeded (Prepaid card depleted).";
                    break;

                case 205001:
                case 206001:
                    errorDetail = "Internal System error.";
                    break;

                default:
                    break;
            }
            return errorDetail;
        }

        /// <summary>
        /// Produces the prescription report as bytes. Any exception, including a null rvm, makes it
        /// return null, which SendRxFax reports as "Prescription report not generated."
        /// </summary>
        private byte[] GetRxReportData(RelVisitMedication rvm, IDBContext dbContext, ObjectContext objectContext, FaxQueue fq)
        {
            try
            {
                // These two named values are the parameters passed to the report export.
                NameValueCollection args = new NameValueCollection();
                args.Add("VisitUid", rvm.VisitUid.ToString());
                args.Add("VisitMedicationUid", rvm.RelVisitMedicationUid.ToString());

                using (PrmLocalReportPrinter rp = new PrmLocalReportPrinter(false))
                {
                    PracticeSettingsFactory psFact = new PracticeSettingsFactory(objectContext);
                    PracticeSettings ps = null;
                    System.Collections.IList psList = psFact.FindAllObjects();
                    // Only the first PracticeSettings row is used. With none, ps stays null and
                    // only the provider's report choice and the default report apply.
                    if (psList.Count > 0)
                    {
                        ps = psList[0] as PracticeSettings;
                    }

                    // The previous sequential number on fq is overwritten by the one read after
                    // the save below.
                    int sequentialNumber = fq.SequentialNumber;

                    // update fulfillment sequential number
                    using (ObjectContext serverObjectContext = dbContext.GetObjectContext("SendFax:PrescriptionSequentialNumber"))
                    {
                        // The fulfillment fields are set before SaveChanges, and the sequential
                        // number is read only after the save.
                        rvm.CallingFromServer = true;
                        rvm.SetUniqueID();
                        rvm.FulfillmentDateTime = DateTime.Now;
                        serverObjectContext.SaveChanges(true);

                        sequentialNumber = rvm.FulfillmentSequentialNumber;
                    }

                    // Storing the number on fq lets SendRxFax pass it to the audit and saves it
                    // with the queue row.
                    fq.SequentialNumber = sequentialNumber;					// update the fax queue with the new sequential number

                    // Report choice order is the provider's report, then the practice's report,
                    // then the prescription report's default definition. A controlled-substance
                    // report configured for the practice overrides both earlier choices.
                    Guid reportUid = rvm.Visit.Provider.RxReportRdlUid;
                    if (ps != null)
                    {
                        if (reportUid == Guid.Empty)
                        {
                            reportUid = ps.RxReportRdlUid;
                        }

                        if (rvm.MedicationSIG != null)
                        {
                            if (ps.ScheduleIIRxReportRdlUid != Guid.Empty)
                            {
                                string scheduleEPCS = rvm.MedicationSIG.ScheduleEPCS;

                                // Any ScheduleEPCS value from "1" to "6" selects the Schedule II
                                // report. For example, provider report empty, practice report A,
                                // ScheduleII report B and ScheduleEPCS "2" gives B.
                                if (scheduleEPCS == "1" || scheduleEPCS == "2" || scheduleEPCS == "3" || scheduleEPCS == "4" || scheduleEPCS == "5" || scheduleEPCS == "6")
                                {
                                    reportUid = ps.ScheduleIIRxReportRdlUid;
                                }
                            }
                        }
                    }

                    using (ObjectContext serverObjectContext = dbContext.GetObjectContext("SendFax:RxReport"))
                    {
                        ListReportFactory reportFactory = new ListReportFactory(serverObjectContext);
                        ListReport report = reportFactory.FindObject(SystemGuid.ReportPrescription);
                        // If no provider or practice report is configured, the report's own
                        // default definition is used.
                        if (reportUid == Guid.Empty)
                            reportUid = report.DefaultReportDefinition;

                        // The chosen definition must be set before Initialize, which reads it from
                        // the report object.
                        report.SetReportDefinition(reportUid);

                        using (PrmLocalReportPrinter localReportPrinter = new PrmLocalReportPrinter())
                        {
                            localReportPrinter.Initialize(report);
                            // Returns from inside the using blocks, so both printers and the
                            // server context are disposed after the bytes are produced.
                            return localReportPrinter.ExportReportBytes(dbContext, args);
                        }
                    }
                }
            }
            catch
            {
                // A null return means that both the report and the sequential number step may have
                // failed, and SendRxFax treats every null the same way.
                return null;
            }
        }
        #endregion

        #endregion
    }
}
