/*
 * Turns a queued document fax into an XML submission file for a fax server. It later reads the
 * server's XML status notifications and records each fax's outcome. SendDocumentFax reads folder,
 * schema, stylesheet and reply-to settings from product parameters and formats the destination
 * number. It writes every attachment as a file in the output folder, embeds their paths in the
 * XML, and stamps the FaxQueue row with a job id. CheckFaxStatus matches each notification's
 * unique_id back to that JobID. On success it records an audit event; on failure it sends a task
 * message to a user group. It then moves the notification into a ProcessedFiles or ProcessingError
 * subfolder and saves the context.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;

using Neo.Framework;
using Neo.Core;
using System.Drawing;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.Interfaces;
using cyviRix.Framework.InterfaceEngine.Util;
using cyviRix.Framework.Audit;
using cyviRix.Framework.Context;
using cyviRix.Framework.Service;
using FrameworkBO.Util.AttachmentHelper;


namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    /// <summary>
    /// Exchanges data with the fax server only through files in folders named by product
    /// parameters; no status is pushed back into this class.
    /// </summary>
    public class RightFaxTransmitter : IInterfaceFax
    {
        private log4net.ILog log = cyviRix.Framework.Util.Logging.MyLogger;

        #region IInterfaceFax Members

        /// <summary>
        /// Changes made to fq here are not saved by this method; persisting Submitted, JobID and
        /// the reformatted FaxNumber is left to the caller's object context.
        /// </summary>
        public void SendDocumentFax(FaxQueue fq, IDBContext dbContext, ObjectContext objectContext)
        {
            string parameters;
            string[] parametersArray;
            string documentNames = "";
            int documentCount = 0;
            string receipientNames = "";
            string subject = "";
            StringBuilder coversheetText = new StringBuilder();

            ListFaxServerFactory listFaxServerFactory = new ListFaxServerFactory(objectContext);
            ListFaxServer listFaxServer = listFaxServerFactory.FindFirst("Inactive = {0}", false);

            // GetDocumentNames returns an empty string and a count of 0 if any lookup inside it
            // throws.
            documentNames = GetDocumentNames(fq, objectContext, out documentCount);
            receipientNames = GetReceipientTypeNames(fq);
            if (documentCount > 1)
            
                subject = "Failed to Fax documents " + documentNames + " to " + receipientNames;
            
            else
                
                subject = "Failed to Fax document " + documentNames + " to " + receipientNames;            

            string outputPath = string.Empty;
            string JOBID = NewJobId();
            string strName = JOBID;
            string schemaFile = string.Empty;
            string styleSheet = string.Empty;
            string replyTo = string.Empty;

            // Each setting is optional; a missing parameter row leaves the value as an empty
            // string, so an unset output folder becomes a bare "\\" after the next step.
            ListProductParameter listProductParameterColl = new ListProductParameterFactory(objectContext).FindFirst("ParameterName = {0}", "RightFax_OutputFolder");
            if (listProductParameterColl != null)
            {
                outputPath = listProductParameterColl.StringValue;
            }

            ListProductParameter listProductParameterColl2 = new ListProductParameterFactory(objectContext).FindFirst("ParameterName = {0}", "RightFax_SchemaFile");
            if (listProductParameterColl2 != null)
            {
                schemaFile = listProductParameterColl2.StringValue;
            }

            ListProductParameter listProductParameterColl3 = new ListProductParameterFactory(objectContext).FindFirst("ParameterName = {0}", "RightFax_StyleSheet");
            if (listProductParameterColl3 != null)
            {
                styleSheet = listProductParameterColl3.StringValue;
            }
            ListProductParameter listProductParameterColl4 = new ListProductParameterFactory(objectContext).FindFirst("ParameterName = {0}", "RightFax_Faxnumber");
            if (listProductParameterColl4 != null)
            {
                replyTo = listProductParameterColl4.StringValue;
            }
            // A trailing backslash is required because attachment and submission file names are
            // appended directly to outputPath.
            if (!outputPath.EndsWith("\\"))
            {
                outputPath += "\\";
            }


            log.Warn("RIGHT FAX: About to determine sender.");
            Person sender = null;

            if (sender == null)
            {
                // fq.UserUid must match a Person, because the sender's name, phone and email are
                // read without null checks when the XML is built.
                sender = new PersonFactory(objectContext).FindObject(fq.UserUid);
                log.Warn("RIGHT FAX: Failed to find matching PRMUser. Defaulting to UserUid on FaxQueue row.");
            }
            TextWriter tw;


            string Msg = "";
            string receiverID = "";
            // The queue row's Message becomes the cover text and its Subject is placed in
            // TO_COMPANY.
            if (!string.IsNullOrEmpty(fq.Message))
            {
                Msg = fq.Message.ToString();
            }
            if (!string.IsNullOrEmpty(fq.Subject))
            {
                receiverID = fq.Subject.ToString();

            }

            System.DateTime CurrentDate = System.DateTime.Now;

            System.Globalization.DateTimeFormatInfo dtfo = System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat;

            string FaxNumber = "";
            // check if it's a long distance call            
            if (fq.FaxNumber.Length == 10)
                fq.FaxNumber = "1" + fq.FaxNumber;

            // The first character is dropped and the remaining ten digits are grouped, e.g.
            // "5551234567" becomes "15551234567" above, then "5551234567", then "(555)123-4567". A
            // number that does not fit the 3-3-4 pattern passes through with only its first
            // character removed.
            FaxNumber = System.Text.RegularExpressions.Regex.Replace(fq.FaxNumber.Substring(1, fq.FaxNumber.Length - 1).ToString(), @"(\d{3})(\d{3})(\d{4})", "($1)$2-$3");
            // The retry number is used only for a row whose StatusID is -1 and that has not been
            // submitted. Its "1" prefix is added to a local copy, so fq.RetryFaxNumber itself is
            // not changed; the other branches repeat the primary-number formatting.
            if (fq.RetryFaxNumber != null)
            {
                if ((fq.StatusID == -1) && (fq.Submitted != true))
                {
                    string retryNumber = fq.RetryFaxNumber.Length == 10 ? "1" + fq.RetryFaxNumber : fq.RetryFaxNumber;
                    FaxNumber = System.Text.RegularExpressions.Regex.Replace(retryNumber.Substring(1, retryNumber.Length - 1).ToString(), @"(\d{3})(\d{3})(\d{4})", "($1)$2-$3");
                }
                else
                {
                    FaxNumber = System.Text.RegularExpressions.Regex.Replace(fq.FaxNumber.Substring(1, fq.FaxNumber.Length - 1).ToString(), @"(\d{3})(\d{3})(\d{4})", "($1)$2-$3");
                }
            }
            else
            {
                FaxNumber = System.Text.RegularExpressions.Regex.Replace(fq.FaxNumber.Substring(1, fq.FaxNumber.Length - 1).ToString(), @"(\d{3})(\d{3})(\d{4})", "($1)$2-$3");

            }
            // The XML is built by concatenation, evaluated left to right. GetCoversheet and then
            // GetAttachmentNodes run before the file is opened, so attachment files already exist
            // when the submission appears, and an exception there leaves no submission file.
            // SecurityElement.Escape replaces <, >, &, quotes and apostrophes only in the values
            // it wraps. The FAX unique_id is the job id that CheckFaxStatus later looks up.
            string strXMLData = "<?xml version='1.0' encoding='utf-8'?>\n"
            +"<XML_FAX_SUBMIT xmlns='x-schema:" + schemaFile + "' stylesheet='" + styleSheet + "'>\n"
            +"<SEND_DATE_TIME>" + CurrentDate.ToString(dtfo.SortableDateTimePattern.ToString()) + "</SEND_DATE_TIME> \n"
            +"<INCLUDE_BEG>xml.beg</INCLUDE_BEG>\n"
            +"<SENDER>\n"
            +"<FROM_NAME>" + System.Security.SecurityElement.Escape(sender.FullName) + "</FROM_NAME>\n"
            +"<FROM_COMPANY></FROM_COMPANY>\n"
            +"<FROM_DEPARTMENT>" + CurrentDate.ToString("MM/dd/yyyy") + "</FROM_DEPARTMENT>\n"
            +"<FROM_PHONE>" + sender.Phone1.PhoneNumber + "</FROM_PHONE>\n"
            +"<RETURN_EMAIL>" + sender.Email1 + "</RETURN_EMAIL>\n"
            +"<REPLY_TO>" + replyTo + "</REPLY_TO>\n"
            +"<RF_USER>SHASTASVC</RF_USER>\n"
            +"</SENDER>\n"
            +"<DESTINATIONS>\n"
            +"<FAX unique_id='" + JOBID + "'>\n"
            +"<TO_FAXNUM>" + FaxNumber + "</TO_FAXNUM>\n"
            +"<INCLUDE_INC>xml.inc</INCLUDE_INC>\n"
            +"<TO_NAME>" + System.Security.SecurityElement.Escape(receipientNames) + "</TO_NAME>\n"
            +"<TO_COMPANY>" + System.Security.SecurityElement.Escape(receiverID) + "</TO_COMPANY>\n"
            +"<ALT_FAX_NUM>" + FaxNumber + "</ALT_FAX_NUM>\n"
            +"<TO_CONTACTNUM></TO_CONTACTNUM>\n"
            +"<NOTIFY_HOST SuccessTemplate='XML_FAX_NOTIFICATION.inc' FailureTemplate='XML_FAX_NOTIFICATION.inc' Name='XMLNotify'/>\n"
            +"<COVERSHEET>" + GetCoversheet(fq, dbContext, objectContext, sender, outputPath, JOBID) + "</COVERSHEET>\n"
            +"<INCLUDE_DEF>xml.def</INCLUDE_DEF>\n"
            +"</FAX>\n"
            +"</DESTINATIONS>\n"
            +"<FORM xcoord='0.5' ycoord='1.0'>form.inc</FORM>\n"
            +"<COVER_TEXT>" + System.Security.SecurityElement.Escape(Msg) + "\n</COVER_TEXT>\n"
            + GetAttachmentNodes(fq, dbContext, objectContext, sender, outputPath, JOBID, out parameters, out parametersArray) + "<ADD_LIBDOC></ADD_LIBDOC>\n"
            + "<INCLUDE_END>xml.end</INCLUDE_END>\n"
            + "</XML_FAX_SUBMIT>\n";
            // The submission file is named after the job id and overwrites any file of the same
            // name in the output folder.
            tw = new StreamWriter(outputPath + "RightFax-" + strName + ".xml");
            tw.Write(strXMLData);
            tw.Close();
            // These fields are set only after the file is written, so a failure anywhere above
            // leaves the row unsubmitted.
            fq.Submitted = true;
            fq.ServicedBy = "RightFax";
            fq.FaxServerUid = SystemGuid.FaxServer_RightFax;
            fq.JobID = JOBID;
            JOBID = "";
        }

        /// <summary>
        /// Shared by all instances, so job ids are serialized across every transmitter in the
        /// process.
        /// </summary>
        private static readonly object jobIdLock = new object();
        private static string lastJobId = string.Empty;

        /// <summary>
        /// Builds a timestamp precise to tenths of a second (15 digits). If it equals the last id
        /// issued, the method sleeps 10 ms and tries again, e.g. calls at .31 and .37 s both give
        /// tenth 3, so the second waits until .40 s. Ids are distinct only within this process.
        /// </summary>
        private static string NewJobId()
        {
            lock (jobIdLock)
            {
                string id;
                while ((id = DateTime.Now.ToString("yyyyMMddHHmmssf")) == lastJobId)
                {
                    System.Threading.Thread.Sleep(10);
                }
                lastJobId = id;
                return id;
            }
        }

        // ControlAttachment_Image requires special attention because only the first page
        // would be converted to a jpg image by one of the prior conditional statements
        private void ProcessTIFF(IDBContext dbContext, Guid patientUid, string sender, Attachment attachment, string outputPath, ref string attachmentNodes)
        {
            // get the FaxAttachment_TIFPage object
            FaxAttachment_TIFPage faxAtt = new FaxAttachment_TIFPage(dbContext, patientUid, sender, attachment);

            // Each page image becomes its own JPEG under a random GUID name, added as a lowercase
            // <attachment> element holding the path as text rather than the FILE form used for
            // other attachments. A null FaxImage adds no nodes and raises no error.
            if (faxAtt.FaxImage != null)
            {
                for (int i = 0; i < faxAtt.FaxImage.Length; i++)
                {
                    using (MemoryStream memory = new MemoryStream())
                    {
                        Image img = faxAtt.FaxImage[i];
                        img.Save(memory, System.Drawing.Imaging.ImageFormat.Jpeg);

                        string fileName = Guid.NewGuid().ToString() + ".JPEG";
                        File.WriteAllBytes(outputPath + fileName, memory.ToArray());
                        attachmentNodes = attachmentNodes + "<attachment>" + outputPath + fileName + "</attachment>";
                    }
                }
            }
        }

        /// <summary>
        /// Only handlers whose PrinterAQN equals the ink printer type name need rendering; a null
        /// PrinterAQN and every other value send the stored bytes as they are.
        /// </summary>
        private bool AttachmentRequiresTransformation(Attachment att)
        {
            // interface outbound support TIFF and any standard formats (.doc, .txt, .jpeg, .pdf, etc.)
            if (att.AttachmentHandler.PrinterAQN != null && att.AttachmentHandler.PrinterAQN == "cyviRix.Prm.Client.UI.Attachments.PrintAttachment_Ink")
                return true;

            return false;
        }

        /// <summary>
        /// The ink attachment is rendered to a single Image and returned as JPEG bytes, so the
        /// output is one page whatever the source held.
        /// </summary>
        private byte[] TransformAttachment(Attachment att, IDBContext dbContext, Guid patientUid, string sender)
        {
            byte[] data = null;
            using (MemoryStream memory = new MemoryStream())
            {
                // do the transformation via the InkTransmission DLL
                FaxAttachment_Ink faxAtt = new FaxAttachment_Ink(dbContext, att.AttachmentUid, patientUid, sender);
                Image img = faxAtt.FaxImage;

                string aqn = String.Empty;

                img.Save(memory, System.Drawing.Imaging.ImageFormat.Jpeg);
                data = memory.ToArray();
            }
            return data;
        }

        /// <summary>
        /// fq.Parameters holds attachment GUIDs separated by ';'. Each becomes a file in outputPath
        /// plus an XML node, numbered by its 1-based position. Parsing happens before the try, so a
        /// non-GUID entry, including the one empty entry an empty Parameters string splits into,
        /// ends the method with a FormatException.
        /// </summary>
        private string GetAttachmentNodes(FaxQueue fq, IDBContext dbContext, ObjectContext objectContext, Person sender, string outputPath, string sJobID, out string parameters, out string[] parametersArray)
        {
            parameters = fq.Parameters;
            parametersArray = parameters.Split(';');

            string attachmentNodes = "";
            AttachmentFactory attachmentColl = new AttachmentFactory(objectContext);

            // The sender name skips database-null parts, so a missing last name leaves the first
            // name with a trailing space.
            string senderName = "";
            if (!sender.IsDBNullValue("FirstName"))
            {
                senderName = sender.FirstName + " ";
            }
            if (!sender.IsDBNullValue("LastName"))
            {
                senderName = senderName + sender.LastName;
            }

            for (int i = 0; i < parametersArray.Length; i++)
            {
                Guid attachmentUid = new Guid(parametersArray[i]);
                Attachment attachments = null;

                try
                {
                    // get the AttachmentHandler.ViewerAQN and determine whether it is either
                    // cyviRix.Prm.Client.UI.Attachments.ImageMarkerControl - or -
                    // cyviRix.Prm.Client.UI.Attachments.ControlAttachment_Image
                    attachments = attachmentColl.FindObject(attachmentUid);

                    byte[] byteArray = null;
                    bool isTIFF = false;

                    // does the attachment require transformation
                    if (AttachmentRequiresTransformation(attachments))
                    {
                        // if ViewerAQN is ControlAttachment_Image and the attachment is a .tif
                        // then do not transform via the InkTransmission engine

                        if (attachments.AttachmentHandler.ViewerAQN.Contains("ControlAttachment_Image"))
                        {
                            // Any wildcard entry containing "tif" in any case, such as *.tif or
                            // *.TIFF, marks the attachment as TIFF. The check runs only for
                            // ink-printed attachments whose viewer is ControlAttachment_Image.
                            string[] fileTypes = attachments.AttachmentHandler.FileNameWildcard.Split(';');
                            foreach (string type in fileTypes)
                            {
                                if (type.ToLower().Contains("tif"))
                                {
                                    isTIFF = true;
                                    break;
                                }
                            }
                        }

                        // For a TIFF, byteArray stays null; the TIFF branch below writes page
                        // images instead and never reads it.
                        if (!isTIFF)
                            byteArray = TransformAttachment(attachments, dbContext, fq.PatientUid, senderName);
                    }
                    else
                    {
                        // Raw content is preferred; the thumbnail content is the fallback when no
                        // raw content is loaded.
                        byteArray = (attachments.RawAttachment != null && attachments.RawAttachment.AttachmentContent != null) ? attachments.RawAttachment.AttachmentContent : attachments.ThumbnailAttachmentContent;
                    }

                    if (isTIFF)
                    {
                        ProcessTIFF(dbContext, fq.PatientUid, senderName, attachments, outputPath, ref attachmentNodes);
                    }
                    else
                    {
                        string fileName = string.Empty;
                        string fileExt = string.Empty;

                        // Default name is "F<position>-<jobid>", e.g. the second id gives
                        // "F2-<jobid>".
                        fileName = "F" + (i + 1).ToString() + "-" + sJobID;

                        if (attachments.FileName != "" && attachments.FileName != null && attachments.FileName != string.Empty)
                        {
                            fileName = Path.GetFileName(attachments.FileName);
                            // The last four characters are cut as the extension, e.g. "scan.pdf"
                            // becomes "scan" and then "F2-scan-<jobid>"; the extension is re-added
                            // from FileExtension.
                            fileName = fileName.Substring(0, fileName.Length - 4);
                            fileName = "F" + (i + 1).ToString() + "-" + fileName + "-" + sJobID;
                        }

                        fileExt = attachments.FileExtension;
                        // The file must resolve to a path directly inside outputPath; otherwise
                        // the attachment is skipped with no node and no error.
                        if (!IsFileInFolder(outputPath, outputPath + fileName + fileExt))
                        {
                            continue;
                        }
                        File.WriteAllBytes(outputPath + fileName + fileExt, byteArray);
                        // delete='yes' is passed to the server with each file path; the path is
                        // escaped because it sits inside a single-quoted attribute.
                        attachmentNodes = attachmentNodes + "<ATTACHMENT>\n<FILE path='" + System.Security.SecurityElement.Escape(outputPath + fileName + fileExt) + "' delete='yes'></FILE>\n</ATTACHMENT>";
                    }
                }
                catch
                {
                    // skip an id that matches no attachment; an attachment that exists but can't be
                    // loaded or written fails the fax, which is not submitted without it
                    if (attachments != null)
                    {
                        throw;
                    }
                }
            }
            return attachmentNodes;
        }


        /// <summary>
        /// Compares the fully resolved directory of filePath with the resolved folder, trailing
        /// separators trimmed and case ignored. "C:\out\" and "C:\out\F1.pdf" match, while
        /// "C:\out\..\F1.pdf" resolves to "C:\" and does not. A root path has no directory and
        /// returns false.
        /// </summary>
        private static bool IsFileInFolder(string folder, string filePath)
        {
            string folderFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string fileDir = Path.GetDirectoryName(Path.GetFullPath(filePath));
            if (fileDir == null)
            {
                return false;
            }
            fileDir = fileDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return string.Equals(folderFull, fileDir, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Keeps only ASCII letters and digits, e.g. "a-b_1.pdf" becomes "ab1pdf"; accented and
        /// other non-ASCII letters are dropped too.
        /// </summary>
        public static string RemoveSpecialCharacters(string FileName)
        {
            StringBuilder builder = new StringBuilder();
            string str = FileName;
            for (int i = 0; (i < str.Length); i++)
            {
                char ch = str[i];
                if ((((ch >= '0') && (ch <= '9')) || ((ch >= 'A') && (ch <= 'Z'))) || ((ch >= 'a') && (ch <= 'z')))
                {
                    builder.Append(ch);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Each known subtype gives a phrase ending in a space, e.g. "Patient" gives "the patient "
        /// followed by the name. An unknown or null subtype returns the recipient name alone.
        /// </summary>
        public static string GetReceipientTypeNames(FaxQueue fq)
        {
            string receipientType = "";
            string receipientName = fq.FaxReceipientName;
            if (fq.FaxSubType == "ReferringProvider")
            {
                receipientType = "the referring provider ";
            }
            else if (fq.FaxSubType == "Patient")
            {
                receipientType = "the patient ";
            }
            else if (fq.FaxSubType == "ReferralProvider")
            {
                receipientType = "the referral provider ";
            }
            else if (fq.FaxSubType == "PrimaryCareProvider")
            {
                receipientType = "the primary care provider ";
            }
            return receipientType + receipientName;
        }

        /// <summary>
        /// Joins the AttachmentGroup names with ", " and trims the final separator, e.g. groups Lab
        /// and Imaging give "Lab, Imaging". documentCount is the number of ids in Parameters,
        /// including ids with no attachment or group. If anything throws, the names gathered so far
        /// return untrimmed and the count stays 0.
        /// </summary>
        public static string GetDocumentNames(FaxQueue fq, ObjectContext objectContext, out int documentCount)
        {
            string documentNames = "";
            documentCount = 0;
            try
            {
                string parameters = fq.Parameters;
                string[] parametersArray = parameters.Split(';');
                AttachmentFactory attachmentColl = new AttachmentFactory(objectContext);
                for (int i = 0; i < parametersArray.Length; i++)
                {
                    Attachment attachments = attachmentColl.FindObject(new Guid(parametersArray[i]));
                    if (attachments != null)
                    {
                        if(attachments.AttachmentGroup != null)
                        { 
                            documentNames += attachments.AttachmentGroup.Name + ", ";
                        }

                    }
                }
                documentCount = parametersArray.Length;
                if (documentNames != string.Empty)
                {
                    documentNames = documentNames.Substring(0, documentNames.Length - 2);
                }
            }
            catch
            {
            }
            return documentNames;
        }

        /// <summary>
        /// Prescription faxes are not handled by this transmitter; every call throws.
        /// </summary>
        public void SendRxFax(FaxQueue fq, IDBContext dbContext, ObjectContext objectContext)
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Processes every .xml notification at the top of the status folder, one file per
        /// iteration, with its own save. A file lacking STATUS_CODE or STATUS_MSG throws and stops
        /// the scan, leaving it and later files in place while earlier ones stay moved and saved.
        /// </summary>
        public void CheckFaxStatus(IDBContext dbContext, ObjectContext objectContext)
        {
            string outputPath = string.Empty;

            ListProductParameter listProductParameterColl = new ListProductParameterFactory(objectContext).FindFirst("ParameterName = {0}", "RightFax_Statusfolder");
            if (listProductParameterColl != null)
            {
                outputPath = listProductParameterColl.StringValue;
            }
            if (!outputPath.EndsWith("\\"))
            {
                outputPath += "\\";
            }

            StringBuilder statusDetail = new StringBuilder();
            string documentNames = "";
            int documentCount = 0;


            DirectoryInfo dirInfo = new DirectoryInfo(outputPath);
            // The file list is a snapshot; notifications arriving during the loop wait for the
            // next call.
            FileInfo[] getFileName = dirInfo.GetFiles("*.xml", SearchOption.TopDirectoryOnly);
            for (int n = 0; n < getFileName.Length; n++)
            {
                string file1 = getFileName[n].FullName;
                XmlTextReader rdr = new XmlTextReader(file1);
                // A null resolver stops the reader from fetching external DTDs or entities while
                // loading.
                rdr.XmlResolver = null;
                XmlDocument doc = new XmlDocument();
                doc.Load(rdr);
                rdr.Close();
                XmlElement xmlNode = doc.DocumentElement;
                int statusCode = Convert.ToInt16(xmlNode.SelectSingleNode("//XML_FAX_NOTIFICATION/FAXSTATUS/STATUS_CODE").InnerText);
                string statusMsg = xmlNode.SelectSingleNode("//XML_FAX_NOTIFICATION/FAXSTATUS/STATUS_MSG").InnerText;
                string strJobId = string.Empty;
                // If several FAXSTATUS elements exist, the unique_id of the last one is used.
                XmlNodeList elemJobId = doc.GetElementsByTagName("FAXSTATUS");
                for (int i = 0; i < elemJobId.Count; i++)
                {
                    XmlElement elm = (XmlElement)elemJobId.Item(i);
                    strJobId = elm.GetAttribute("unique_id");
                }
                // A notification whose job id matches no FaxQueue row goes to ProcessingError with
                // no row changed.
                FaxQueue faxObj = new FaxQueueFactory(objectContext).FindFirst("JobID = {0}", strJobId);
                if (faxObj != null)
                {
                    // Only status codes 0 and 6 count as delivered; any other code follows the
                    // failure path.
                    if ((statusCode == 0) || (statusCode == 6))
                    {
                        documentNames = GetDocumentNames(faxObj, objectContext, out documentCount);
                        string statustext = string.Empty;
                        if (faxObj != null)
                        {
                            statustext = "Successfully Faxed document(s): " + documentNames + " to " + GetReceipientTypeNames(faxObj);
                            // log an audit event
                            string additionalDetail = string.Empty;
                            // The audit runs as an asynchronous server task on a fresh DBContext
                            // for the same server and database, passing the machine name, text,
                            // "faxdoc", patient, detail and user.
                            DBContext newDbContext = new DBContext(dbContext.Server, dbContext.Database);
                            ServiceTaskManager svcMgr = new ServiceTaskManager();
                            svcMgr.StartServerAsyncTask(typeof(Auditing).AssemblyQualifiedName, new object[] { Environment.MachineName, statustext, "faxdoc", faxObj.PatientUid, additionalDetail, faxObj.UserUid }, true, new IContext[] { newDbContext });
                            faxObj.StatusDetail = statustext.ToString();
                        }
                        // StatusID 0 marks success and 1 failure here; SendDocumentFax uses -1 to
                        // decide on the retry number.
                        faxObj.StatusID = 0;
                    }
                    else
                    {
                        documentNames = GetDocumentNames(faxObj, objectContext, out documentCount);
                        // The patient phrase is added only when the row has a patient, e.g. " for
                        // the patient '<name>' with ExternalId = '<id>'".
                        string patAndExtID = (faxObj.Patient != null ? String.Format(" for the patient '{0}' with ExternalId = '{1}'", faxObj.Patient.Person.FullName, faxObj.Patient.ExternalID) : String.Empty);
                        string statustext = String.Format("Failed to Fax document(s) '{0}' to '{1}'{2}. ", documentNames, GetReceipientTypeNames(faxObj), patAndExtID);
                        // The builder is reused across files, so it is cleared first. It holds the
                        // summary, a blank line, the server's message and any visit lines, and is
                        // shared by StatusDetail and the task note.
                        statusDetail.Clear();
                        statusDetail.AppendLine(statustext);
                        statusDetail.AppendLine();
                        statusDetail.AppendLine(statusMsg);
                        statusDetail.Append(GetVisitDetails(faxObj, objectContext));
                        faxObj.StatusDetail = statusDetail.ToString();

                        // Failures route to Everyone unless the first PracticeSettings row names a
                        // non-empty routing group.
                        Guid segGroup = SystemGuid.Everyone;

                        PracticeSettingsFactory psFactory = new PracticeSettingsFactory(objectContext);
                        IEntityObjectList<PracticeSettings> psColl = psFactory.FindAllObjects();
                        if (psColl.Count > 0)
                        {
                            if (psColl[0].RouteDocumentFaxSendErrorToUserGroupUid != Guid.Empty)
                                segGroup = psColl[0].RouteDocumentFaxSendErrorToUserGroupUid;
                        }

                        // create a message for the failed Fax
                        MessageFactory messageFactory = new MessageFactory(objectContext);
                        // The message, its task and its recipients are only created in the context
                        // here; they are persisted by SaveChanges at the end of the iteration.
                        Message message = messageFactory.CreateObject();
                        message.MessageTypeUid = SystemGuid.TaskMessageType;
                        message.MessageSubTypeUid = SystemGuid.DocumentFaxErrorSubMessageType;
                        message.Header = "Failed to send document fax";

                        // create an associated MessageTask
                        MessageTaskFactory messageTaskFactory = new MessageTaskFactory(objectContext);
                        MessageTask messageTask = messageTaskFactory.CreateObject(message.MessageUid);
                        messageTask.Note = statusDetail.ToString();

                        // add a MessageUser record designating the routed user group (Everyone by default) as a recipient
                        MessageUserFactory messageUserFactory = new MessageUserFactory(message.Context);
                        MessageUser everyoneMsgUser = messageUserFactory.CreateObject();
                        everyoneMsgUser.MessageUid = message.MessageUid;
                        everyoneMsgUser.UserGroupUid = segGroup;
                        message.MessageUserMessage.Add(everyoneMsgUser);

                        // add a MessageUser record designating the provider as a recipient for the Fax
                        if (!faxObj.IsDBNullValue("MsgReceipient"))
                        {
                            MessageUser faxProviderMsgUser = messageUserFactory.CreateObject();
                            faxProviderMsgUser.MessageUid = message.MessageUid;
                            faxProviderMsgUser.UserUid = faxObj.MsgReceipient;
                            message.MessageUserMessage.Add(faxProviderMsgUser);
                        }

                        faxObj.StatusID = 1;
                    }
                    // The file is moved before SaveChanges, so a failing save leaves the
                    // notification already in ProcessedFiles.
                    movefile(outputPath, getFileName[n]);
                }
                else
                {
                    moveErrorfile(outputPath, getFileName[n]);
                }
                // Saving per file commits each notification's outcome independently of later
                // files.
                objectContext.SaveChanges(true);
            }
        }

        /// <summary>
        /// Returns patient, provider and visit date lines when the row has a visit, and an empty
        /// string otherwise. If a related object is missing, the exception is swallowed and only
        /// the lines already built are returned.
        /// </summary>
        public static string GetVisitDetails(FaxQueue fq, ObjectContext objectContext)
        {
            StringBuilder statusDetail = new StringBuilder();
            try
            {
                if (fq.Visit != null)
                {
                    statusDetail.AppendLine("Patient: " + fq.Visit.Patient.Person.FirstName + " " + fq.Visit.Patient.Person.LastName);
                    statusDetail.AppendLine("Provider: " + fq.Visit.Provider.Person.FirstName + " " + fq.Visit.Provider.Person.LastName);
                    statusDetail.AppendLine("Visit Date: " + fq.Visit.VisitDate.ToShortDateString());

                }
            }
            catch
            {
            }
            return statusDetail.ToString();
        }

        /// <summary>
        /// The cover sheet defaults to the RightFax_CoverSheet parameter and is replaced by the
        /// DocName of the row's cover sheet when one is found. The result is inserted into
        /// COVERSHEET without escaping.
        /// </summary>
        private string GetCoversheet
            (FaxQueue fq, IDBContext dbContext, ObjectContext objectContext, Person sender, string outputPath, string sJobID)
        {
            string coversheet = "";

            AttachmentFactory attachmentColl = new AttachmentFactory(objectContext);

            string senderName = "";
            if (!sender.IsDBNullValue("FirstName"))
            {
                senderName = sender.FirstName + " ";
            }
            if (!sender.IsDBNullValue("LastName"))
            {
                senderName = senderName + sender.LastName;
            }
            ListFaxCoverSheet listFaxCoverSheet = new ListFaxCoverSheetFactory(objectContext).FindObject(fq.FaxCoverSheetUid);
            ListProductParameter listProductParameterColl = new ListProductParameterFactory(objectContext).FindFirst("ParameterName = {0}", "RightFax_CoverSheet");
            if (listProductParameterColl != null)
            {
                coversheet = listProductParameterColl.StringValue;
            }
            try
            {
                if (listFaxCoverSheet != null)
                {
                    string fileName = string.Empty;
                    string fileExt = string.Empty;
                    fileName = listFaxCoverSheet.DocName;
                    coversheet = fileName;
                }
            }
            catch
            {
            }
            return coversheet;
        }

        /// <summary>
        /// The subfolder is created on first use. MoveTo throws if a file of the same name is
        /// already in ProcessedFiles, which aborts CheckFaxStatus before that file's changes are
        /// saved.
        /// </summary>
        public void movefile(string outputPath, FileInfo statusFile)
        {
            if (!System.IO.Directory.Exists(outputPath + "\\ProcessedFiles\\"))
            {
                System.IO.Directory.CreateDirectory(outputPath + "\\ProcessedFiles\\");
            }
            statusFile.MoveTo(outputPath + "\\ProcessedFiles\\" + statusFile.Name);
        }

        /// <summary>
        /// Holds notifications with no matching job; as with movefile, an existing file of the same
        /// name makes MoveTo throw.
        /// </summary>
        public void moveErrorfile(string outputPath, FileInfo statusFile)
        {
            if (!System.IO.Directory.Exists(outputPath + "\\ProcessingError\\"))
            {
                System.IO.Directory.CreateDirectory(outputPath + "\\ProcessingError\\");
            }
            statusFile.MoveTo(outputPath + "\\ProcessingError\\" + statusFile.Name);
        }

        #endregion
    }
}
