/*
 * Sends queued document faxes to a FaXit service over SFTP, then reads back status files to finish
 * each queue row. SendDocumentFax uploads three kinds of file in order: a plain-text notes file,
 * each attachment listed in the row's semicolon-separated Parameters (through GetAttachmentNodes),
 * and an XML submit file. The submit file names the notes file, the attachments, the sender and
 * the recipient. CheckFaxStatus downloads and removes every file in the configured status folder,
 * then parses each non-empty *.status.xml file. For each fax node it marks the FaxQueue row
 * completed with an audit entry, or failed with a task message to a user group. Connection
 * settings come from the first active ListFaxServer row, and remote folders come from product
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using cyviRix.Prm.BusinessObject;
using Neo.Core;
using System.IO;
using System.Drawing;
using System.Threading;
using System.Data.SqlClient;
using cyviRix.Framework.Context;
using cyviRix.Framework.Util;
using cyviRix.Framework.Audit;
using cyviRix.Framework.Service;
using cyviRix.Framework.Interfaces;
using System.Security.Principal;
using System.Xml;
using System.Text.RegularExpressions;
using ApplicationServer.Interfaces;
using RestClients;
using FrameworkBO.Util.AttachmentHelper;
using System.Xml.Linq;
using cyviRix.Prm.BusinessObject.FileAccess;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    public class FaXitTransmitter: IInterfaceFax
    {
        /// <summary>
        /// Shared logger. The sender lookup writes all of its progress lines at Warn level,
        /// including the ones that trace normal steps.
        /// </summary>
        log4net.ILog log = cyviRix.Framework.Util.Logging.MyLogger;
        

        #region Fax Methods

        /// <summary>
        /// Builds and uploads the files for one FaxQueue row, then marks the row submitted. The
        /// changes to fq are made in memory only; nothing in this method saves them. It throws if
        /// no active ListFaxServer exists, if the sender Person cannot be found, or if an existing
        /// attachment fails to upload.
        /// </summary>
        public void SendDocumentFax(FaxQueue fq, IDBContext dbContext, ObjectContext objectContext)
        {
            string parameters;
            string[] parametersArray;
            string reportActionDateTime = "";
            int documentCount = 0;
            string filePrefixDocs = "";
            string filePrefixRefferer = "";
            string userName = "";
            string password = "";
            string serviceURL = "";
            System.Text.StringBuilder description = new System.Text.StringBuilder();

            ListFaxServerFactory listFaxServerFactory = new ListFaxServerFactory(objectContext);
            ListFaxServer listFaxServer = listFaxServerFactory.FindFirst("Inactive = {0}", new object[] { false });

            // GetDocumentNames returns the attachment group names joined by ", " and the number of
            // Parameters entries. The count picks singular or plural wording, e.g. 2 entries give
            // "Failed to Fax documents A, B to the patient ...".
            reportActionDateTime = GetDocumentNames(fq, objectContext, out documentCount);
            filePrefixRefferer = GetReceipientTypeNames(fq);
            if (documentCount > 1)
            {
                filePrefixDocs = "Failed to Fax documents " + reportActionDateTime + " to " + filePrefixRefferer;
            }
            else
            {
                filePrefixDocs = "Failed to Fax document " + reportActionDateTime + " to " + filePrefixRefferer;
            }
           
            // Every SFTP session in this method and in GetAttachmentNodes uses these settings from
            // the first active ListFaxServer. A missing row throws NullReferenceException here.
            userName = listFaxServer.UserName;
            password = listFaxServer.Password;
            serviceURL = listFaxServer.ServiceURL;

            string outputFolder = string.Empty;
            // The FaXit_OutputFolder value is both the remote upload folder and the prefix of
            // every file path written into the submit XML. Without the parameter it stays empty,
            // so the paths in the XML are bare file names.
            ListProductParameter productParameter = new ListProductParameterFactory(objectContext).FindFirst("ParameterName = {0}", new object[] { "FaXit_OutputFolder" });
            if (productParameter != null)
            {
                outputFolder = productParameter.StringValue;
            }

            // Create export ID
            string exportID = System.DateTime.Now.ToString("yyyyMMddHHmmssFFFF");

            // Get Fax cover sheet from List FaxCoverSheet by using Cover Sheet Uid from FaxQueue row.
            ListFaxCoverSheetFactory listFaxCoverSheetFactory = new ListFaxCoverSheetFactory(objectContext);
            // A null cover sheet is allowed: it only drops the coverpage element from the submit
            // XML below.
            ListFaxCoverSheet coverSheet = listFaxCoverSheetFactory.FindObject(fq.FaxCoverSheetUid);

            log.Warn("FaXit FAX: About to determine sender.");
            // The sender is the Person linked to the PRM user whose SID matches the process's
            // Windows account. If there is no SID or no match, the code falls back to the Person
            // with fq.UserUid. Either lookup can still return null, and later steps then throw.
            Person person = null;
            string currentUserSID = "";
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            if (identity != null && identity.User != null && !String.IsNullOrEmpty(identity.User.Value))
            {
                currentUserSID = identity.User.Value.ToString();
            }
            else
            {
                log.Warn("FaXit FAX: Could not determine current WindowsIdentity.");
            }

            if (!String.IsNullOrEmpty(currentUserSID))
            {
                log.Warn("FaXit FAX: Searching for SID = " + currentUserSID.ToString());
                UserPRM prmUser = new UserPRMFactory(objectContext).FindFirst("SID={0}", new object[] { currentUserSID });
                if (prmUser != null)
                {
                    person = new PersonFactory(objectContext).FindObject(prmUser.PersonUid);
                    log.Warn("FaXit FAX: Found prmuser with PersonUid = " + prmUser.PersonUid.ToString());
                }
            }
            if (person == null)
            {
                person = new PersonFactory(objectContext).FindObject(fq.UserUid);
                log.Warn("FaXit FAX: Failed to find matching PRMUser. Defaulting to UserUid on FaxQueue row.");
            }

            #region Create FTP file (faxit-notes-<export id>.txt)

            // The notes file and the submit file share exportID, a timestamp down to
            // ten-thousandths of a second, so the pair from one call can be matched on the server.
            // The FFFF specifier drops trailing zeros, so the length of the name varies.
            string NotesFileName = null;
            NotesFileName = "faxit-notes-" + exportID + ".txt";

            // Each upload opens its own SFTP client, writes a local temp copy and uploads it. In
            // finally it disconnects and deletes the local copy even when the upload fails; the
            // exception still propagates and stops the send.
            using (prmIFTP vFTPClient = prmFTPFactory.Create(TransferProtocol.SFTP))
            {
                vFTPClient.Timeout = 120 * 1000;
                string passive = "";
                string privateKey = "";
                string passphrase = "";
                string localPath = "";
                try
                {
                    // GetTempPath ends with a backslash, and removing from the last backslash
                    // trims it, e.g. C:\Temp\ becomes C:\Temp. The subfolder is then appended with
                    // its own separator.
                    localPath = System.IO.Path.GetTempPath();
                    int i = localPath.LastIndexOf("\\");
                    localPath = localPath.Remove(i, localPath.Length - i);
                    DirectoryInfo di = new DirectoryInfo(localPath);

                    if (!Directory.Exists(localPath + "\\FaXitOutgoingFiles"))
                    {
                        DirectoryInfo directory = di.CreateSubdirectory("FaXitOutgoingFiles");
                    }

                    localPath = localPath + "\\FaXitOutgoingFiles\\";

                    #region Ftp upload

                    // The message is written and the writer closed before connecting, so the file
                    // is complete on disk when PutFile reads it.
                    using (TextWriter writer = new StreamWriter(localPath + NotesFileName))
                    {
                        writer.Write(fq.Message);
                        writer.Close();

                        vFTPClient.hostName = serviceURL;
                        vFTPClient.login = userName;
                        vFTPClient.password = password;
                        // With passive, privateKey and passphrase all empty, the session is set
                        // non-passive with no private key and an empty passphrase. Only the login
                        // and password are supplied.
                        vFTPClient.Passive = !string.IsNullOrEmpty(passive) && Convert.ToBoolean(passive);
                        vFTPClient.PrivateKey = string.IsNullOrEmpty(privateKey) ? null : privateKey;
                        vFTPClient.Passphrase = string.IsNullOrEmpty(passphrase) ? string.Empty : passphrase;

                        vFTPClient.Connect();

                        if (outputFolder != null)
                        {
                            vFTPClient.RemotePath = outputFolder;
                        }
                        vFTPClient.LocalPath = localPath;
                        vFTPClient.ListDir(outputFolder);


                        Console.WriteLine("Uploading file ......");
                        vFTPClient.PutFile("\\" + NotesFileName);
                    }
                    #endregion
                }
                finally
                {
                    // Disconnect and the temp-file delete also run after a failed Connect or
                    // PutFile.
                    vFTPClient.Disconnect(true);
                    FileInfo tempFile = new FileInfo(localPath + NotesFileName);
                    if (tempFile.Exists)
                    {
                        tempFile.Delete();
                    }
                }
            }
            #endregion

            // The Faxit client will not accept a fax number with no country code.
            // We are just going to prepend a 1 to assume the US country code
            if (fq.FaxNumber.Length == 10)
            {
                // Example: the 10-digit "5551234567" becomes "15551234567". Numbers of any other
                // length are left unchanged.
                fq.FaxNumber = "1" + fq.FaxNumber;
            }

            // The recipient number in the XML drops the first character and formats the next ten
            // digits as (ddd)ddd-dddd, e.g. "15551234567" gives "(555)123-4567". A stored
            // RetryFaxNumber replaces FaxNumber only when the row has status -1 and has not been
            // submitted.
            string faxNumber = string.Empty;
            if (fq.RetryFaxNumber != null)
            {
                if (fq.StatusID == -1 && !fq.Submitted)
                {
                    // Non-digits are stripped and the result is left-padded with '1' to 11
                    // characters, e.g. "555-123-4567" becomes "15551234567". The normalized value
                    // is also written back to the row. A value that already has 11 or more digits
                    // is not padded.
                    fq.RetryFaxNumber = Regex.Replace(fq.RetryFaxNumber, @"[^\d]", "").PadLeft(11, '1');
                    // Regex.Replace formats only the first run of ten digits. If fewer than ten
                    // digits remain, nothing matches and the digits pass through unformatted.
                    faxNumber = Regex.Replace(fq.RetryFaxNumber.Substring(1, fq.RetryFaxNumber.Length - 1).ToString(), @"(\d{3})(\d{3})(\d{4})", "($1)$2-$3");
                }
                else
                {
                    faxNumber = Regex.Replace(fq.FaxNumber.Substring(1, fq.FaxNumber.Length -1 ).ToString(), @"(\d{3})(\d{3})(\d{4})", "($1)$2-$3");
                }
            }
            else
            {
                faxNumber = Regex.Replace(fq.FaxNumber.Substring(1, fq.FaxNumber.Length - 1).ToString(), @"(\d{3})(\d{3})(\d{4})", "($1)$2-$3");
            }

            // Text values other than the uid go through XmlText, so characters such as & and < are
            // escaped. GetAttachmentNodes runs inside this expression, so all attachments are
            // uploaded before the submit file. The coverpage value is the cover sheet DocName up
            // to its first dot, e.g. "Standard.doc" gives "Standard". The uid element carries
            // FaxQueueUid, which CheckFaxStatus uses to find the row again.
            string content = "<?xml version='1.0' encoding='utf-8'?>" +
                             "<faxitsubmitdata>" +
                             "<faxinfo>" +

                             (coverSheet != null ? "<coverpage>" + XmlText(coverSheet.DocName.Substring(0, coverSheet.DocName.IndexOf("."))) + "</coverpage>" : "") +
                             "<resolution>high</resolution>" +
                             "<uid>" + fq.FaxQueueUid.ToString() + "</uid>" +
                             "<faxheader>" + XmlText(fq.Subject) + "</faxheader>" +
                             "<subject>" + XmlText(fq.Subject) + "</subject>" +
                             GetAttachmentNodes(fq, dbContext, objectContext, person, outputFolder, out parameters, out parametersArray) +
                             (NotesFileName != null ? "<bodyfile type=\"text/plain\">" + XmlText(outputFolder + NotesFileName) + "</bodyfile>" : "") +
                             "</faxinfo>" +
                             "<sender>" +
                             "<firstname>" + XmlText(person.FirstName) + "</firstname>" +
                             "<lastname>" + XmlText(person.LastName) + "</lastname>" +
                             "<voicenumber>" + XmlText(person.Phone1.PhoneNumber) + "</voicenumber>" +
                             "<emailaddress>" + XmlText(person.Email1) + "</emailaddress>" +
                             "</sender>" +
                             "<recipients>" +
                             "<fax>" +
                             "<recipient>" +
                             "<firstname>" + XmlText(filePrefixRefferer) + "</firstname>" +
                             "<faxnumber>" + XmlText(faxNumber) + "</faxnumber>" +
                             "</recipient>" +
                             "</fax>" +
                             "</recipients>" +
                             "</faxitsubmitdata>";

            #region Create FTP file (faxit-submit-<export id.xml>)
            // The submit file is uploaded last, after the notes file and every attachment it
            // references.
            string faxFileName = null;
            faxFileName = "faxit-submit-" + exportID + ".xml";

            using (prmIFTP vFTPClient = prmFTPFactory.Create(TransferProtocol.SFTP))
            {
                vFTPClient.Timeout = 120 * 1000;
                string passive = "";
                string privateKey = "";
                string passphrase = "";
                string localPath = "";
                try
                {
                    localPath = System.IO.Path.GetTempPath();
                    int i = localPath.LastIndexOf("\\");
                    localPath = localPath.Remove(i, localPath.Length - i);
                    DirectoryInfo di = new DirectoryInfo(localPath);

                    if (!Directory.Exists(localPath + "\\FaXitOutgoingFiles"))
                    {
                        DirectoryInfo directory = di.CreateSubdirectory("FaXitOutgoingFiles");
                    }

                    localPath = localPath + "\\FaXitOutgoingFiles\\";

                    #region Ftp upload

                    using (TextWriter writer = new StreamWriter(localPath + faxFileName))
                    {
                        writer.Write(content);
                        writer.Close();

                        vFTPClient.hostName = serviceURL;
                        vFTPClient.login = userName;
                        vFTPClient.password = password;
                        vFTPClient.Passive = !string.IsNullOrEmpty(passive) && Convert.ToBoolean(passive);
                        vFTPClient.PrivateKey = string.IsNullOrEmpty(privateKey) ? null : privateKey;
                        vFTPClient.Passphrase = string.IsNullOrEmpty(passphrase) ? string.Empty : passphrase;

                        vFTPClient.Connect();

                        if (outputFolder != null)
                        {
                            vFTPClient.RemotePath = outputFolder;
                        }
                        vFTPClient.LocalPath = localPath;
                        vFTPClient.ListDir(outputFolder);


                        Console.WriteLine("Uploading file ......");
                        vFTPClient.PutFile("\\" + faxFileName);
                    }
                    #endregion
                }
                finally
                {
                    vFTPClient.Disconnect(true);
                    FileInfo tempFile = new FileInfo(localPath + faxFileName);
                    if (tempFile.Exists)
                    {
                        tempFile.Delete();
                    }
                }
            }
            #endregion

            // The row is marked submitted and tagged with the FaXit server only after both uploads
            // succeed. An exception earlier leaves these fields unchanged.
            fq.Submitted = true;
            fq.ServicedBy = "FaXit";
            fq.FaxServerUid = SystemGuid.FaxServer_FaXit;
        }

        /// <summary>
        /// Escapes the XML-special characters with SecurityElement.Escape, e.g. "A &amp; B" becomes
        /// "A &amp;amp; B". Null maps to an empty string, so optional fields produce empty elements
        /// instead of throwing.
        /// </summary>
        private static string XmlText(string value)
        {
            return value == null ? string.Empty : System.Security.SecurityElement.Escape(value);
        }

        /// <summary>
        /// Renders a TIFF attachment page by page. Each page image is re-encoded as JPEG under a
        /// new GUID file name in outputPath, and one attachment element per page is appended to
        /// attachmentNodes by reference. Nothing is added when FaxImage is null. Here outputPath is
        /// a local folder written with File.WriteAllBytes.
        /// </summary>
        private void ProcessTIFF(IDBContext dbContext, Guid patientUid, string sender, Prm.BusinessObject.Attachment attachment, string outputPath, ref string attachmentNodes)
        {
            FaxAttachment_TIFPage faxAttachmentTIF = new FaxAttachment_TIFPage(dbContext, patientUid, sender, attachment);
            if (faxAttachmentTIF.FaxImage != null)
            {
                for (int i = 0; i < faxAttachmentTIF.FaxImage.Length; i++)
                {
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                    {
                        System.Drawing.Image tifImage = faxAttachmentTIF.FaxImage[i];
                        tifImage.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                        string fileName = Guid.NewGuid().ToString() + ".JPEG";
                        System.IO.File.WriteAllBytes(outputPath + fileName, ms.ToArray());
                        attachmentNodes = attachmentNodes + "<attachment>" + XmlText(outputPath + fileName) + "</attachment>";
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the attachment handler's PrinterAQN names the ink print class. A
        /// null AttachmentHandler throws NullReferenceException.
        /// </summary>
        private bool AttachmentRequiresTransformation(Prm.BusinessObject.Attachment att)
        {
            if (att.AttachmentHandler.PrinterAQN != null && att.AttachmentHandler.PrinterAQN == "cyviRix.Prm.Client.UI.Attachments.PrintAttachment_Ink")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Draws an ink attachment through FaxAttachment_Ink and returns the image as JPEG bytes.
        /// </summary>
        private byte[] TransformAttachment(Prm.BusinessObject.Attachment att, IDBContext dbContext, Guid patientUid, string sender)
        {
            byte[] attData = null;
            {
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    FaxAttachment_Ink faxAttachmentInk = new FaxAttachment_Ink(dbContext, att.AttachmentUid, patientUid, sender);
                    Image image = faxAttachmentInk.FaxImage;
                    string fileName = string.Empty;
                    image.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                    attData = ms.ToArray();
                }
            }
            return attData;
        }

        /// <summary>
        /// Uploads each attachment named in fq.Parameters and returns the concatenated attachment
        /// elements, each holding outputPath plus the uploaded name. Parameters and sender must be
        /// non-null. An entry that fails to parse as a GUID, or that finds no attachment, is
        /// skipped by the catch because att is still null. Any failure after an attachment is
        /// loaded is rethrown. A trailing ';' yields an empty entry, which fails to parse and is
        /// skipped.
        /// </summary>
        private string GetAttachmentNodes(FaxQueue fq, IDBContext dbContext, ObjectContext objectContext, Person sender, string outputPath, out string parameters, out string[] parametersArray)
        {
            // Reads the same active fax server as SendDocumentFax, so both use one set of
            // credentials.
            ListFaxServerFactory listFaxServerFactory = new ListFaxServerFactory(objectContext);
            ListFaxServer listFaxServer = listFaxServerFactory.FindFirst("Inactive = {0}", new object[] { false });

            string userName = listFaxServer.UserName;
            string password = listFaxServer.Password;
            string serviceURL = listFaxServer.ServiceURL;

            parameters = fq.Parameters;
            parametersArray = parameters.Split(new char[] { ';' });
            AttachmentFactory attachmentFactory = new AttachmentFactory(objectContext);

            string sendAttachmentNodes = "";
            string senderName = "";

            if (!sender.IsDBNullValue("FirstName"))
            {
                senderName = sender.FirstName + " ";
            }
            if (!sender.IsDBNullValue("LastName"))
            {
                senderName += sender.LastName;
            }

            for (int i = 0; i < parametersArray.Length; i++)
            {
                Guid attachmentUid = new Guid(parametersArray[i]);
                Prm.BusinessObject.Attachment att = null;
                try
                {
                    att = attachmentFactory.FindObject(attachmentUid);

                    byte[] fileContents = null;
                    // The full stored content is uploaded when present; otherwise the thumbnail
                    // content is uploaded.
                    if (att.RawAttachment != null && att.RawAttachment.AttachmentContent != null)
                    {
                        fileContents = att.RawAttachment.AttachmentContent;
                    }
                    else
                    {
                        fileContents = att.ThumbnailAttachmentContent;
                    }

                    // The uploaded name is a new GUID when the attachment has no FileName, and a
                    // current timestamp otherwise. In both cases the stored extension is appended,
                    // e.g. ".pdf".
                    string fileName = string.IsNullOrEmpty(att.FileName) ? (Guid.NewGuid().ToString() + att.FileExtension) : (DateTime.Now.ToString("yyyyMMddHHmmssFFFF") + att.FileExtension);                   

                    using (prmIFTP vFTPClient = prmFTPFactory.Create(TransferProtocol.SFTP))
                    {
                        vFTPClient.Timeout = 120 * 1000;
                        string passive = "";
                        string privateKey = "";
                        string passphrase = "";
                        string localPath = "";
                        try
                        {
                            localPath = System.IO.Path.GetTempPath();
                            int j = localPath.LastIndexOf("\\");
                            localPath = localPath.Remove(j, localPath.Length - j);
                            DirectoryInfo di = new DirectoryInfo(localPath);

                            if (!Directory.Exists(localPath + "\\FaXitOutgoingFiles"))
                            {
                                DirectoryInfo directory = di.CreateSubdirectory("FaXitOutgoingFiles");
                            }

                            localPath = localPath + "\\FaXitOutgoingFiles\\";
                            // The bytes are written locally before connecting. Null content makes
                            // WriteAllBytes throw, and the exception is rethrown because att is
                            // already set.
                            System.IO.File.WriteAllBytes(localPath + fileName, fileContents);


                            vFTPClient.hostName = serviceURL;
                            vFTPClient.login = userName;
                            vFTPClient.password = password;
                            vFTPClient.Passive = !string.IsNullOrEmpty(passive) && Convert.ToBoolean(passive);
                            vFTPClient.PrivateKey = string.IsNullOrEmpty(privateKey) ? null : privateKey;
                            vFTPClient.Passphrase = string.IsNullOrEmpty(passphrase) ? string.Empty : passphrase;

                            vFTPClient.Connect();

                            if (outputPath != null)
                            {
                                vFTPClient.RemotePath = outputPath;
                            }
                            vFTPClient.LocalPath = localPath;
                            vFTPClient.ListDir(outputPath);


                            Console.WriteLine("Uploading file ......");
                            vFTPClient.PutFile("\\" + fileName);
                        }
                        finally
                        {
                            vFTPClient.Disconnect(true);
                            FileInfo tempFile = new FileInfo(localPath + fileName);
                            if (tempFile.Exists)
                            {
                                tempFile.Delete();
                            }
                        }
                    }
                    // The remote folder and file name are joined directly, so any separator must
                    // already be part of the FaXit_OutputFolder value.
                    sendAttachmentNodes = sendAttachmentNodes + "<attachment>" + XmlText(outputPath + fileName) + "</attachment>";
                }
                catch
                {
                    //ignore bad attachment id's to support non-select fax codes
                    // An attachment that exists but can't be read or uploaded fails the fax, which
                    // is not sent without it.
                    if (att != null)
                    {
                        throw;
                    }
                }
            }

            return sendAttachmentNodes;

        }

        /// <summary>
        /// Prefixes the recipient name with a role phrase chosen by FaxSubType, e.g. "Patient"
        /// gives "the patient " followed by FaxReceipientName. An unmatched subtype returns the
        /// name alone.
        /// </summary>
        public static string GetReceipientTypeNames(FaxQueue fq)
        {
            string referrerFaxType = "";
            string receipientName = fq.FaxReceipientName;

            if (fq.FaxSubType == "ReferringProvider")
            {
                referrerFaxType = "the referring provider ";
            }
            else if (fq.FaxSubType == "Patient")
            {
                referrerFaxType = "the patient ";
            }
            else if (fq.FaxSubType == "ReferralProvider")
            {
                referrerFaxType = "the referral provider ";
            }
            else if (fq.FaxSubType == "PrimaryCareProvider")
            {
                referrerFaxType = "the primary care provider ";
            }
            return referrerFaxType + receipientName;
        }

        /// <summary>
        /// Joins the AttachmentGroup names of the attachments in fq.Parameters with ", ", e.g.
        /// groups A and B give "A, B". documentCount is set to the number of entries, including
        /// entries with no attachment or no group. Any exception, such as null Parameters or a
        /// non-GUID entry, is swallowed: the names gathered so far come back untrimmed and
        /// documentCount stays 0. CheckFaxStatus treats an empty result as a missing document.
        /// </summary>
        public static string GetDocumentNames(FaxQueue fq, ObjectContext objectContext, out int documentCount)
        {
            string parameters;
            string[] parametersArray;
            string sendDocNames = "";
            documentCount = 0;
            try
            {
                parameters = fq.Parameters;
                parametersArray = parameters.Split(new char[] { ';' });
                int noOfAttachments = parametersArray.Length;
                AttachmentFactory attachmentFactory = new AttachmentFactory(objectContext);

                for (int i = 0; i < parametersArray.Length; i++)
                {
                    Guid attachmentUid = new Guid(parametersArray[i]);
                    Prm.BusinessObject.Attachment att = attachmentFactory.FindObject(attachmentUid);
                    if (att != null && att.AttachmentGroup != null)
                    {
                        sendDocNames = sendDocNames + att.AttachmentGroup.Name + ", ";
                    }
                }
                documentCount = noOfAttachments;
                if (sendDocNames != string.Empty)
                {
                    // Removes the final ", " separator left by the loop.
                    sendDocNames = sendDocNames.Substring(0, sendDocNames.Length - 2);
                }

            }
            catch { }
            return sendDocNames;
        }
        #endregion

        /// <summary>
        /// Prescription faxes are not handled by this transmitter; every call throws
        /// NotImplementedException.
        /// </summary>
        public void SendRxFax(FaxQueue fq, IDBContext dbContext, ObjectContext objectContext)
        {
            throw new NotImplementedException();
        }

       
        #region CheckFaxStatus

        /// <summary>
        /// Polls FaXit for results. Every file in the remote FaXit_StatusFolder is downloaded and
        /// then deleted on the server. Each local non-empty *.status.xml file is then applied to
        /// its FaxQueue rows and removed; files with other names stay in the local folder. A
        /// missing active fax server throws before any transfer.
        /// </summary>
        public void CheckFaxStatus(IDBContext dbContext, ObjectContext objectContext)
        {
            ListFaxServerFactory listFaxServerFactory = new ListFaxServerFactory(objectContext);
            ListFaxServer listFaxServer = listFaxServerFactory.FindFirst("Inactive = {0}",new object[]{false});

            string userName = listFaxServer.UserName;
            string password = listFaxServer.Password;
            string serviceURL = listFaxServer.ServiceURL;

            string inputFolder = string.Empty;
            ListProductParameter productParameter = new ListProductParameterFactory(objectContext).FindFirst(
                   "ParameterName = {0}",
                   new object[] { "FaXit_StatusFolder" });
            if (productParameter != null)
            {
                inputFolder = productParameter.StringValue;
            }

            // Get the temp file name for local path
            string localPath = "";

            // Fill folder and down load status files                
            using (prmIFTP vFTPClient = prmFTPFactory.Create(TransferProtocol.SFTP))
            {
                vFTPClient.Timeout = 120 * 1000;

                string passive = "";
                string privateKey = "";
                string passphrase = "";

                try
                {
                    localPath = System.IO.Path.GetTempPath();
                    int i = localPath.LastIndexOf("\\");
                    localPath = localPath.Remove(i, localPath.Length - i);
                    DirectoryInfo di = new DirectoryInfo(localPath);

                    if (!Directory.Exists(localPath + "\\FaXitStatusFiles"))
                    {
                        DirectoryInfo directory = di.CreateSubdirectory("FaXitStatusFiles");
                    }

                    localPath = localPath + "\\FaXitStatusFiles\\";


                    vFTPClient.hostName = serviceURL;
                    vFTPClient.login = userName;
                    vFTPClient.password = password;
                    vFTPClient.Passive = !string.IsNullOrEmpty(passive) && Convert.ToBoolean(passive);
                    vFTPClient.PrivateKey = string.IsNullOrEmpty(privateKey) ? null : privateKey;
                    vFTPClient.Passphrase = string.IsNullOrEmpty(passphrase) ? string.Empty : passphrase;


                    vFTPClient.Connect();

                    if (inputFolder != null)
                    {
                        vFTPClient.RemotePath = inputFolder;
                    }
                    vFTPClient.LocalPath = localPath;
                    vFTPClient.ListDir(inputFolder);

                    // Each file is deleted on the server right after it is fetched. If a transfer
                    // fails, the loop stops, finally still disconnects, and the remaining files
                    // stay on the server for the next poll.
                    foreach (prmFTPDirItem item in vFTPClient.DirItems)
                    {
                        if (item.Type == prmFTPDirItem.EnumTypes.FILE)
                        {
                            vFTPClient.GetFile(item.Name);
                            vFTPClient.DeleteFile(item.Name);
                        }
                    }
                }
                finally
                {
                    vFTPClient.Disconnect(true);
                }
            }

            // Read the status xml file.
            System.Text.StringBuilder description = new System.Text.StringBuilder();
            string fileName = "";
            int documentCount = 0;

            // localPath is the FaXitStatusFiles folder set during the download. This point is
            // reached only if the download step did not throw.
            DirectoryInfo dir = new DirectoryInfo(localPath);
            FileInfo[] files = dir.GetFiles("*.status.xml", SearchOption.TopDirectoryOnly);

            foreach (FileInfo errorFile in files)
            {
                XmlDocument inboundDoc = new XmlDocument();
                // Empty status files are deleted unread, because XmlDocument.Load would throw on
                // them.
                if (errorFile.Length == 0)
                {
                    errorFile.Delete();
                    continue; //next file
                }

                inboundDoc.Load(errorFile.FullName);
                // Each fax element needs errorcode, uid and description children. A missing child
                // throws and stops the run before the delete below, so the file is kept locally.
                // errorcode is parsed as a 16-bit integer, and 0 means success.
                XmlNodeList faxNodes = inboundDoc.SelectNodes("//FaXitstatus/fax");

                foreach (XmlNode faxNode in faxNodes)
                {
                    int errorCode = Convert.ToInt16(faxNode.SelectSingleNode("errorcode").InnerText);
                    Guid faxQueueUid = new Guid(faxNode.SelectSingleNode("uid").InnerText);
                    string statusDescription = faxNode.SelectSingleNode("description").InnerText;

                    // uid matches the FaxQueueUid written into the submit XML. Rows found here are
                    // changed in memory and saved once per status file below.
                    FaxQueue fq = new FaxQueueFactory(objectContext).FindObject(faxQueueUid);
                    // Successful Transmission
                    if (errorCode == 0)
                    {
                        fileName = GetDocumentNames(fq, objectContext, out documentCount);

                        // An empty name list means no attachment group could be found for the row.
                        // The status file is deleted and the loop moves to the next fax node
                        // without changing this row.
                        if (fileName == "")
                        {
                            errorFile.Delete();
                            continue; //next fax node - if document doesn't exist, ignore
                        }

                        string auditDescription =
                        "Successfully Faxed document(s): " + fileName +
                        " to " + GetReceipientTypeNames(fq);

                        string status = string.Empty;
                        // The audit entry is queued as an asynchronous server task on a new
                        // DBContext for the same server and database. It carries the machine name,
                        // the description, the "faxdoc" type, the patient and the user.
                        IDBContext dbContextAuditing = new DBContext(dbContext.Server, dbContext.Database);
                        ServiceTaskManager serviceTaskManagerAuditing = new ServiceTaskManager();
                        serviceTaskManagerAuditing.StartServerAsyncTask(typeof(Auditing).AssemblyQualifiedName, new object[] { System.Environment.MachineName, auditDescription, "faxdoc", fq.PatientUid, status, fq.UserUid }, true, new IContext[] { dbContextAuditing });

                        fq.StatusID = 0;       //0 - completed
                    }

                    // Failed Transmission - Mark FaxQueue as Error, Notify Failed Transmission
                    else
                    {
                        fileName = GetDocumentNames(fq, objectContext, out documentCount);

                        if (fileName == "")
                        {
                            errorFile.Delete();
                            continue; //next fax node - if document doesn't exist, ignore
                        }

                        // Create documentName in error message if available
                        string patient = fq.Patient != null
                                              ? string.Format(" for the patient '{0}' with ExternalId = '{1}'",
                                                              fq.Patient.Person.FullName, fq.Patient.ExternalID)
                                              : string.Empty;

                        string faxStatus = string.Format("Failed to Fax document(s) '{0}' to '{1}'{2}. ", fileName,
                           GetReceipientTypeNames(fq), patient);

                        // description is reused across fax nodes, so it is cleared before each
                        // failure's text is built.
                        description.Clear();
                        description.AppendLine(faxStatus);
                        description.AppendLine();
                        description.AppendLine(statusDescription);
                        description.Append(GetVisitDetails(fq, objectContext));

                        fq.StatusDetail = description.ToString();

                        // Select Message Group Configured With Fax Send Error Reception
                        Guid userGroup = SystemGuid.Everyone;

                        PracticeSettingsFactory psf = new PracticeSettingsFactory(objectContext);
                        Neo.Core.IEntityObjectList<cyviRix.Prm.BusinessObject.PracticeSettings> psList = psf.FindAllObjects();
                        // The first PracticeSettings row may route fax-send errors to a specific
                        // user group; otherwise the Everyone group receives them.
                        if (psList.Count > 0 && psList[0].RouteDocumentFaxSendErrorToUserGroupUid != System.Guid.Empty)
                        {
                            userGroup = psList[0].RouteDocumentFaxSendErrorToUserGroupUid;
                        }
                        // Create and Send Fax Error message
                        MessageFactory msgFactory = new MessageFactory(objectContext);
                        // The task message goes to the chosen group and, when the row has a
                        // MsgReceipient, to that user as well.
                        Message msg = msgFactory.CreateObject();
                        msg.MessageTypeUid = SystemGuid.TaskMessageType;
                        msg.MessageSubTypeUid = SystemGuid.DocumentFaxErrorSubMessageType;
                        msg.Header = "Failed to send document fax";

                        MessageTaskFactory taskFactory = new MessageTaskFactory(objectContext);
                        MessageTask msgTask = taskFactory.CreateObject(msg.MessageUid);
                        msgTask.Note = description.ToString();

                        MessageUserFactory userFactory = new MessageUserFactory(msg.Context);
                        MessageUser msgUser = userFactory.CreateObject();
                        msgUser.MessageUid = msg.MessageUid;
                        msgUser.UserGroupUid = userGroup;
                        msg.MessageUserMessage.Add(msgUser);

                        if (!fq.IsDBNullValue("MsgReceipient"))
                        {
                            MessageUser estUser = userFactory.CreateObject();
                            estUser.MessageUid = msg.MessageUid;
                            estUser.UserUid = fq.MsgReceipient;
                            msg.MessageUserMessage.Add(estUser);
                        }

                        fq.StatusID = 1;       //1 - error
                    }
                }

                // Changes are saved once per status file, after all of its fax nodes. The file is
                // deleted only after that save succeeds, so a failed save leaves it for the next
                // poll.
                objectContext.SaveChanges(); // Persist Changes at the end

                errorFile.Delete();
            }
        }

        /// <summary>
        /// Adds lines for the patient name, provider name and visit date when the row has a visit.
        /// Any error while reading them is swallowed and the lines built so far are returned, so
        /// the failure message is still created.
        /// </summary>
        public static string GetVisitDetails(FaxQueue fq, ObjectContext objectContext)
        {
            System.Text.StringBuilder visitDetails = new System.Text.StringBuilder();

            try
            {
                if (fq.Visit != null)
                {
                    visitDetails.AppendLine("Patient: " + fq.Visit.Patient.Person.FirstName + " " + fq.Visit.Patient.Person.LastName);
                    visitDetails.AppendLine("Provider: " + fq.Visit.Provider.Person.FirstName + " " + fq.Visit.Provider.Person.LastName);
                    visitDetails.AppendLine("Visit Date: " + fq.Visit.VisitDate.ToShortDateString());
                }
            }
            catch { }
            return visitDetails.ToString();
        }
        #endregion
    }
}
