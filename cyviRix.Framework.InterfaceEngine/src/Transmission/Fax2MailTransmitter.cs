/*
 * Submits queued faxes to a remote fax web service through the generated XOA SOAP proxy, and later
 * polls that service for delivery results. SendDocumentFax and SendRxFax each read the first
 * active ListFaxServer row for credentials and the endpoint URL. Each builds a single-message
 * JobSubmitRequest whose DocumentSet holds base64 documents that the message's content parts point
 * to by "DOCn" refs. On success the returned MRN and XDN are stored on the FaxQueue row as
 * TransactionID and XDN. CheckFaxStatus later selects rows with a positive TransactionID and looks
 * up their delivery state by that same pair, then writes StatusID and StatusDetail back. Failures
 * produce task messages, or for prescriptions an eRxOutbound error, and successful sends are
 * audited through an asynchronous server task.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Neo.Core;
using cyviRix.Prm.BusinessObject;
using Framework.Net;
using cyviRix.Framework.InterfaceEngine.com.premiereglobal.pt.xoa;
using cyviRix.Framework.Service;
using cyviRix.Framework.Audit;
using cyviRix.Framework.Context;
using cyviRix.Framework.Interfaces;
using System.Drawing;
using FrameworkBO.Util.AttachmentHelper;
using cyviRix.Framework.Reporting;
using cyviRix.Framework.Util;
namespace cyviRix.Framework.InterfaceEngine.Transmission
{
	/// <summary>
	/// Sends a fax to Fax2Mail service
	/// </summary>
	public class Fax2MailTransmitter : IInterfaceFax
	{
		/// <summary>
		/// Used only to log per-attachment failures, and only at debug level.
		/// </summary>
		protected static readonly log4net.ILog logger = Logging.MyLogger;

		/// <summary>
		/// Faxes the attachments whose Uids are listed in fq.Parameters, with the optional cover
		/// sheet placed first. On success the row is stamped and saved here. On the failure paths
		/// the FaxQueue fields are changed but objectContext is not saved, so persisting them is
		/// left to whoever holds the context.
		/// </summary>
		public void SendDocumentFax(FaxQueue fq, IDBContext dbContext, ObjectContext objectContext)
		{
			// Stays 0 until the submit result is read. When the row is finalised, any value at or
			// below zero is treated as a failed submission.
			long transactionID = 0;

			string parameters;
			string[] attachments;
			string userName = "";
			string password = "";
			string documentNames = "";
			int documentCount = 0;
			string receipientNames = "";
			string notificationMessage = "";
			string sendUser = string.Empty;

			//Get Authentication
			ListFaxServerFactory factoryFax2Mail = new ListFaxServerFactory(objectContext);
			// Takes the first server row whose Inactive flag is false. Its UserName, Password and
			// ServiceURL feed both the authentication header and the endpoint.
			ListFaxServer fax2MailServer = factoryFax2Mail.FindFirst("Inactive = {0}", false);


			// documentCount is the number of semicolon-separated entries in Parameters, or 0 if
			// parsing them threw. So 'a;b' selects the plural wording below even when one of the
			// lookups finds nothing.
			documentNames = GetDocumentNames(fq, objectContext, out documentCount);
			receipientNames = GetReceipientTypeNames(fq);
			//documentCount will be the same as count of the "attachments"
			if (documentCount > 1)
			{
				// The failure text is built before anything is submitted, so both the
				// per-attachment catch and the final failure branch can reuse it.
				notificationMessage = "Failed to Fax documents " + documentNames + " to " + receipientNames;
			}
			else
			{
				notificationMessage = "Failed to Fax document " + documentNames + " to " + receipientNames;
			}



			userName = fax2MailServer.UserName;
			password = fax2MailServer.Password;


			//Assign UserName & Password to  Authentication
			Authentication auth = new Authentication();
			// The configured user name travels as RequesterID next to the password in the
			// request's XDDS authentication block.
			XDDSAuthType xddsAuthType = new XDDSAuthType();
			xddsAuthType.Password = password;
			xddsAuthType.RequesterID = userName;
			auth.XDDSAuth = xddsAuthType;

			//Set the Message object 
			MessageType[] messageObject = new MessageType[1];
			messageObject[0] = new MessageType();
			JobOptionsType jobOptions = new JobOptionsType();
			EncodableStringType customerReference = new EncodableStringType();
			EncodableStringType billingCode = new EncodableStringType();
			FaxOptionsType faxOptions = new FaxOptionsType();
			// An empty UserUid means no sender is known. The customer reference then carries a
			// fixed placeholder and sendUser stays empty, and that empty value is also what the
			// ink and TIFF renderers receive as the sender.
			if (fq.UserUid != Guid.Empty)
			{
				PersonFactory factoryPerson = new PersonFactory(objectContext);
				Person person = factoryPerson.FindObject(fq.UserUid);
				sendUser = person.FirstName + " " + person.LastName;
				customerReference.Value = sendUser;

			}
			else
			{
				customerReference.Value = "Unidentified";
			}

			billingCode.Value = "PC Billing Code";
			// Fine mode is requested explicitly. The Specified flag is needed because
			// XmlSerializer omits a value-type field whose Specified companion is false.
			faxOptions.FaxMode = FaxModeType.fine;
			faxOptions.FaxModeSpecified = true;
			jobOptions.CustomerReference = customerReference;
			jobOptions.BillingCode = billingCode;
			jobOptions.Item = faxOptions;
			messageObject[0].JobOptions = jobOptions;

			//Release
			jobOptions = null;
			faxOptions = null;
			customerReference = null;
			billingCode = null;


			//Getting Attachment Content from Database
			parameters = fq.Parameters;
			// Parameters holds attachment Uids separated by ';', and each entry is later turned
			// into a Guid.
			attachments = parameters.Split(';');

			List<DocumentType> JS_Documents = new List<DocumentType>();

			//get cover sheets
			if (fq.FaxCoverSheetUid != Guid.Empty)
			{
				ListFaxCoverSheetFactory coverSheetFactory = new ListFaxCoverSheetFactory(objectContext);
				ListFaxCoverSheet coverSheet = coverSheetFactory.FindObject(fq.FaxCoverSheetUid);
				if (coverSheet != null)
				{

					DocDataType JS_DocData = new DocDataType();
					JS_DocData.format = DocEncodingFormat.base64;
					JS_DocData.Value = Convert.ToBase64String(coverSheet.DocData);

					DocumentType JS_Doc = new DocumentType();
					JS_Doc.Item = JS_DocData;
					JS_Doc.Filename = coverSheet.DocName;
					// The stored extension loses its dots and is upper-cased before mapping, e.g.
					// '.pdf' becomes 'PDF'.
					JS_Doc.DocType = GetDocTypeName(coverSheet.DocType.Replace(".", "").ToUpper());
					JS_Doc.ItemElementName = ItemChoiceType1.DocData;
					JS_Doc.@ref = "DOC0";

					JS_Documents.Add(JS_Doc);
				}
			}

			DocDataType JS_docData = new DocDataType();
			JS_docData.format = DocEncodingFormat.base64;
			AttachmentFactory attachmentFactory = new AttachmentFactory(objectContext);
			string parsedDocType = "";
			string ext = "";

			// Each attachment adds one document to JS_Documents, or one per page for
			// device-dependent TIFF images. Refs and file names follow the list's running count so
			// they stay unique; with a cover sheet present, the first attachment becomes DOC1.
			for (int i = 0; i < attachments.Length; i++)
			{
				// The Guid constructor runs before the try block. An entry that is not a valid
				// Guid therefore throws out of this method instead of producing an error message
				// and a failed row.
				Guid attachmentUid = new Guid(attachments[i]);
				try
				{
					Attachment attachment = attachmentFactory.FindObject(attachmentUid);

					byte[] documentData = null;
					// isTiffDoc can only become true for attachments that need rendering, so
					// attachments sent from their stored bytes never take the ProcessTIFF path.
					bool isTiffDoc = false;
					// Ink attachments are rendered to an image, except when the handler's viewer
					// is the image control and its file wildcard lists a tif pattern. Those TIFFs
					// are split page by page through ProcessTIFF instead. All other attachments
					// are sent as their stored bytes.
					if (AttachmentRequiresTransformation(attachment))
					{
						//device depends Tiff doc does not transform
						if (attachment.AttachmentHandler.ViewerAQN.Contains("ControlAttachment_Image"))
						{
							string[] supportMedias = attachment.AttachmentHandler.FileNameWildcard.Split(';');
							foreach (string supportMedia in supportMedias)
							{
								// Matching is a case-insensitive substring test, so both '*.tif'
								// and '*.TIFF' patterns qualify.
								if (supportMedia.ToLower().Contains("tif"))
								{
									isTiffDoc = true;
									break;
								}
							}
						}

						if (!isTiffDoc)
						{
							// TransformAttachment yields bytes only when the attachment's own
							// extension maps to JPEG. A null result reaches
							// Convert.ToBase64String, which throws ArgumentNullException, and the
							// catch below then abandons the whole fax.
							documentData = TransformAttachment(attachment, dbContext, fq.PatientUid, sendUser);
							ext = "JPG";
						}
					}
					else
					{
						// Prefers the full raw content and falls back to the thumbnail bytes when
						// the raw record or its content is absent.
						if (attachment.RawAttachment != null && attachment.RawAttachment.AttachmentContent != null)
						{
							documentData = attachment.RawAttachment.AttachmentContent;
						}
						else
						{
							documentData = attachment.ThumbnailAttachmentContent;
						}

						// The stored extension drives the document type, e.g. '.Docx' becomes
						// 'DOCX', which maps to MSW.
						ext = (attachment.FileExtension.Replace(".", "")).ToUpper();
					}
					//device depends Tiff doc does not transform
					if (isTiffDoc)
					{
						//process tiff, 
						this.ProcessTIFF(dbContext, fq.PatientUid, sendUser, attachment, JS_Documents);
					}
					else
					{
						// A new DocDataType is made for every document because each DocumentType
						// keeps its own reference to it.
						JS_docData = new DocDataType();
						JS_docData.format = DocEncodingFormat.base64;
						JS_docData.Value = Convert.ToBase64String(documentData);
						parsedDocType = GetDocTypeName(ext);
						//Only check doc content not file name extension
						if (parsedDocType == "MSW" && documentData.Length > 1)
						{
							byte b1 = documentData[0];
							byte b2 = documentData[1];
							char c1 = (char)b1;
							char c2 = (char)b2;
							if (c1 == 'P' && c2 == 'K')
								ext = "DOCX";
						}



						DocumentType JS_Doc = new DocumentType();
						JS_Doc.Item = JS_docData;
						// Filename and ref use the count before Add. With a cover sheet already in
						// the list, a rendered ink attachment becomes DOC1.JPG with ref DOC1.
						JS_Doc.Filename = ("DOC" + JS_Documents.Count.ToString()) + "." + ext;
						JS_Doc.DocType = parsedDocType;
						JS_Doc.ItemElementName = ItemChoiceType1.DocData;
						JS_Doc.@ref = "DOC" + JS_Documents.Count.ToString();

						JS_Documents.Add(JS_Doc);
						JS_docData = null;
					}



				}
				catch (System.Exception ex)
				{
					//Implementing AOP would be ideal
					if (logger.IsDebugEnabled) logger.Debug(ex.Message);
					// Any failure loading or encoding one attachment abandons the whole fax. An
					// error message is raised and the queue row is marked as a failed submission.
					SendDocumentFaxErrorMessage(fq, objectContext, notificationMessage + ". " + ex.Message + Environment.NewLine + Environment.NewLine + GetVisitDetails(fq, objectContext));
					// TransactionID -1 marks the row as handled. CheckFaxStatus only polls
					// positive TransactionIDs, so it never picks this row up. The row is not saved
					// here.
					fq.TransactionID = -1;
					fq.XDN = "";
					fq.Submitted = true;
					fq.ServicedBy = "Fax2Mail";
					fq.FaxServerUid = SystemGuid.FaxServer_Fax2Mail;
					return;
				}
			}   //end of for loop

			//store the document content, use the cover sheet first
			ContentPartType[] messageBody = new ContentPartType[JS_Documents.Count];
			// The first document, which is the cover sheet when one was found, is sent as the fax
			// body. Each content part names its document by the ref string, so Item must equal
			// that DocumentType's @ref exactly.
			messageBody[0] = new ContentPartType();
			messageBody[0].Item = JS_Documents[0].@ref;
			messageBody[0].Treatment = TreatmentType.body;
			messageBody[0].TreatmentSpecified = true;
			//store the other document content to the attachment zone of the fax
			for (int i = 1; i < JS_Documents.Count; i++)
			{
				messageBody[i] = new ContentPartType();
				messageBody[i].Item = JS_Documents[i].@ref;
				messageBody[i].Treatment = TreatmentType.attachment;
				messageBody[i].TreatmentSpecified = true;

			}

			//the other param for submitting
			FaxType[] JS_Deliveries = new FaxType[1];
			JS_Deliveries[0] = new FaxType();
			//Priority1:fax retry number(resend)
			if (fq.RetryFaxNumber != null)
			{
				//resend fax
				//should be only executed once.
				if (fq.StatusID == -1 && (!fq.Submitted))
				{
					JS_Deliveries[0].Phone = fq.RetryFaxNumber;
				}
				else
				{
					JS_Deliveries[0].Phone = fq.FaxNumber;
				}
			}
			else
			{
				JS_Deliveries[0].Phone = fq.FaxNumber;
			}


			messageObject[0].Destinations = JS_Deliveries;
			messageObject[0].Contents = messageBody;


			// MessageId combines the machine name with DateTime.Now.ToString() in the current
			// culture's format.
			messageObject[0].MessageId = System.Environment.MachineName + System.DateTime.Now.ToString();


			//release
			messageBody = null;

			XOA xoa = new XOA();
			Request request = new Request();
			Response response = new Response();
			JobSubmitRequest jobSubmitRequest = new JobSubmitRequest();
			JobSubmitResult jobSubmitResult = new JobSubmitResult();
			
			// The endpoint URL and web proxy are resolved on every call. ReceiverKey carries the
			// same URL as the endpoint.
			xoa.Url = fax2MailServer.ServiceURL;
			xoa.Proxy = PRMWebProxy.GetConfigWebProxy();
			request.ReceiverKey = xoa.Url;
			request.Authentication = auth;
			request.ResultRequired = RequiredType.yes;
			request.ResponseRequiredSpecified = true;
			xoa.RequestValue = request;
			xoa.ResponseValue = response;
			jobSubmitRequest.Message = messageObject;
			jobSubmitRequest.DocumentSet = JS_Documents.ToArray();

			string errorMessage = "";
			string XDN = "";
			// A transport or SOAP failure leaves jobSubmitResult as the instance created above.
			// The error text then starts with the exception message, and transactionID ends up at
			// -1 either way.
			try
			{
				jobSubmitResult = xoa.JobSubmit(jobSubmitRequest);
			}
			catch (Exception ex)
			{
				transactionID = -1;
				errorMessage = ex.Message;
			}

			// Success needs status code "0" plus a MessageResult with a JobId. The MRN must parse
			// as a long and becomes TransactionID, while the XDN is kept as text. CheckFaxStatus
			// later looks rows up by exactly this pair. Any other outcome gives -1, e.g. an MRN of
			// 'abc' fails TryParse.
			if (jobSubmitResult != null && jobSubmitResult.Status != null
				&& jobSubmitResult.Status.StatusCode == "0")
			{
				if (jobSubmitResult.MessageResult != null
					&& jobSubmitResult.MessageResult[0] != null
					&& jobSubmitResult.MessageResult[0].JobId != null)
				{
					XDN = jobSubmitResult.MessageResult[0].JobId.XDN;
					long outID = -1;
					if (long.TryParse(jobSubmitResult.MessageResult[0].JobId.MRN, out outID))
					{
						transactionID = outID;
					}
					else
					{
						transactionID = -1;
					}
				}
				else
				{
					transactionID = -1;
				}
			}
			else
			{
				transactionID = -1;
				if (jobSubmitResult != null && jobSubmitResult.Status != null)
				{
					// The service's code and message are appended after any exception text in the
					// form ' code: message'.
					errorMessage = errorMessage + " " + jobSubmitResult.Status.StatusCode + ": " + jobSubmitResult.Status.StatusMessage;
				}

			}

			//Audit
			try
			{
				// A transactionID of 0 also counts as failure, so an MRN of '0' is reported like
				// any other failed submission.
				if (transactionID <= 0)
				{

					System.Text.StringBuilder sbailureMessage = new StringBuilder();

					sbailureMessage.Append(notificationMessage);
					sbailureMessage.AppendLine(". " + errorMessage);

					//Give additional details
					sbailureMessage.AppendLine();
					// Visit details follow a blank line. The finished text goes to the configured
					// user group and to the queue's MsgReceipient.
					sbailureMessage.Append(GetVisitDetails(fq, objectContext));

					SendDocumentFaxErrorMessage(fq, objectContext, sbailureMessage.ToString());
				}
				else
				{
					//Create regular message
					
					fq.TransactionID = transactionID;
					fq.XDN = XDN;
					fq.Submitted = true;
					fq.ServicedBy = "Fax2Mail";
					fq.FaxServerUid = SystemGuid.FaxServer_Fax2Mail;
					// The row is saved before the audit task is started, so an exception in the
					// audit step, swallowed below, does not undo the submitted state.
					objectContext.SaveChanges(true);

					String faxSendMessage = "Fax document(s): " + documentNames + " to " + receipientNames;
					string notUsedDefaultGeoPoint = string.Empty;
					// The audit runs as an asynchronous server task on a new DBContext for the
					// same server and database. It receives the machine name, the message, the
					// 'faxdoc' action, the patient, an empty string and the sending user.
					DBContext auditContext = new DBContext(dbContext.Server, dbContext.Database);
					ServiceTaskManager taskMgr = new ServiceTaskManager();
					taskMgr.StartServerAsyncTask(typeof(Auditing).AssemblyQualifiedName , new Object[] {System.Environment.MachineName, faxSendMessage, "faxdoc", fq.PatientUid, notUsedDefaultGeoPoint, fq.UserUid }, true, auditContext);
				}
			}
			catch
			{
			}

			// These assignments repeat after the audit block, so the row carries the outcome even
			// when that block threw. On failure, TransactionID -1 is only persisted by the
			// caller's save.
			fq.TransactionID = transactionID;
			fq.XDN = XDN;
			fq.Submitted = true;
			fq.ServicedBy = "Fax2Mail";
			fq.FaxServerUid = SystemGuid.FaxServer_Fax2Mail;
			

		}

		/// <summary>
		/// Renders each page of a device-dependent TIFF through FaxAttachment_TIFPage and appends
		/// every page to JS_Documents as its own JPEG document. Names follow the list count at each
		/// step, e.g. a three-page TIFF after a cover sheet yields DOC1.JPEG, DOC2.JPEG and
		/// DOC3.JPEG. Nothing is added when FaxImage is null.
		/// </summary>
		private void ProcessTIFF(IDBContext dbContext, Guid patientUid, string sender, Attachment attachment, List<DocumentType> JS_Documents)
		{
			FaxAttachment_TIFPage faxAttachTif = new FaxAttachment_TIFPage(dbContext, patientUid, sender, attachment);
			if (faxAttachTif.FaxImage != null)
			{
				for (int pageNumber = 0; pageNumber < faxAttachTif.FaxImage.Length; pageNumber++)
				{
					// A fresh stream for each page keeps that page's encoded bytes separate from
					// the others.
					using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
					{
						Image img = faxAttachTif.FaxImage[pageNumber];
						//convert it to jpeg
						img.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
						
						DocDataType JS_docData = new DocDataType();
						JS_docData.format = DocEncodingFormat.base64;
						JS_docData.Value = Convert.ToBase64String(stream.ToArray());

						DocumentType JS_Doc = new DocumentType();
						JS_Doc.Item = JS_docData;
						JS_Doc.Filename = ("DOC" + JS_Documents.Count.ToString()) + "." + "JPEG";
						JS_Doc.DocType = GetDocTypeName("JPEG");
						JS_Doc.ItemElementName = ItemChoiceType1.DocData;
						JS_Doc.@ref = "DOC" + JS_Documents.Count.ToString();
						JS_Documents.Add(JS_Doc);
					}
				}
			}
		}


		#region Fax and Document Utilities routines

		/// <summary>
		/// Only an exact, case-sensitive match on the ink printer type name counts as needing
		/// rendering. A null or different PrinterAQN returns false.
		/// </summary>
		private bool AttachmentRequiresTransformation(Attachment att)
		{
			if (att.AttachmentHandler.PrinterAQN != null && (att.AttachmentHandler.PrinterAQN == "cyviRix.Prm.Client.UI.Attachments.PrintAttachment_Ink"))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Transforms the attachment document to another supported document
		/// </summary>
		private byte[] TransformAttachment(Attachment att, IDBContext dbContext, Guid patientUid, string sender)
		{
			// Draws the ink attachment into an Image through FaxAttachment_Ink. The image is
			// encoded as JPEG bytes only when the attachment's own extension maps to JPEG, i.e.
			// JPG, JPEG or BMP; any other extension returns null.
			byte[] transformedData = null;

			using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
			{
				FaxAttachment_Ink faxAttachInk = new FaxAttachment_Ink(dbContext, att.AttachmentUid,
				    patientUid, sender);
				Image faxImage = faxAttachInk.FaxImage;
				var extension = string.Empty;
				extension = (att.FileExtension.Replace(".", "")).ToUpper();
				if (GetDocTypeName(extension) == "JPEG")
				{
					faxImage.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
					transformedData = stream.ToArray();
				}
			}

			return transformedData;
		}

		/// <summary>
		/// Maps an upper-case extension without its dot to the document type name sent to the
		/// service. The switch is case-sensitive, so callers upper-case first, and anything
		/// unlisted becomes 'text'. For example, 'TIF' gives 'TIFF', 'DOT' gives 'MSW', 'BMP' gives
		/// 'JPEG' and 'ZIP' gives 'text'.
		/// </summary>
		private string GetDocTypeName(string docType)
		{
			string result = "text";
			switch (docType)
			{
				case "XMF":
					result = "XMF";
					break;
				case "TIF":
				case "TIFF":
					result = "TIFF";
					break;
				case "PS":
					result = "PS";
					break;
				case "PCL":
					result = "PCL";
					break;
				case "PDF":
					result = "PDF";
					break;
				case "DOC":
				case "DOT":
				case "DOCX":
					result = "MSW";
					break;
				case "RTF":
					result = "RTF";
					break;
				case "XLS":
				case "XLSX":
					result = "XLS";
					break;
				case "HTM":
				case "HTML":
					result = "HTML";
					break;
				case "GIF":
					result = "GIF";
					break;

				//This SRD has formats for: BMP, JPEG, GIF and TIFF
				//However, all images tranferred within the system will be in a JPEG format 
				case "JPG":
				case "BMP":
				case "JPEG":
					result = "JPEG";
					break;
				case "PPT":
				case "PPTX":
					result = "PPT";
					break;

			}
			return result;
		}


		#endregion

		#region Helper Routines

		/// <summary>
		/// Creates a task message with the document-fax-error subtype. It is addressed to the
		/// practice's routing group, or to Everyone when none is set, plus the queue's
		/// MsgReceipient user when that column is not null. Only the first PracticeSettings row is
		/// consulted. The objects are only created in objectContext, so saving them is left to the
		/// caller, and any exception is swallowed so reporting cannot interrupt the send.
		/// </summary>
		private void SendDocumentFaxErrorMessage(FaxQueue fq, ObjectContext objectContext, string messageText)
		{
			try
			{
				//Send message if any problems. Need an alert telling the user that there was a problem with the transmission.
				Guid userGroupUid = SystemGuid.Everyone;
				PracticeSettingsFactory pf = new PracticeSettingsFactory(objectContext);
				IEntityObjectList<PracticeSettings> _practiceSettings = pf.FindAllObjects();
				if (_practiceSettings.Count > 0 && _practiceSettings[0].RouteDocumentFaxSendErrorToUserGroupUid != Guid.Empty)
				{   //in the faxquemain, in the Practice setting, fax Procssing, Notify UserGroup [Undirected Documents/Fax Send Error] to route messages to User Group.
					userGroupUid = _practiceSettings[0].RouteDocumentFaxSendErrorToUserGroupUid;
				}

				//Send mail to userGroup
				MessageFactory mFactory = new MessageFactory(objectContext);
				Message m = mFactory.CreateObject();
				m.MessageTypeUid = SystemGuid.TaskMessageType;
				m.MessageSubTypeUid = SystemGuid.DocumentFaxErrorSubMessageType;
				m.Header = "Failed to send document fax";
				MessageTaskFactory mtFactory = new MessageTaskFactory(objectContext);
				MessageTask mt = mtFactory.CreateObject(m.MessageUid);
				mt.Note = messageText.ToString();
				// The user factory is built on the message's own Context, so the recipient entries
				// live alongside the message they are added to.
				MessageUserFactory muFactory = new MessageUserFactory(m.Context);
				MessageUser mu = muFactory.CreateObject();
				mu.MessageUid = m.MessageUid;
				mu.UserGroupUid = userGroupUid;
				m.MessageUserMessage.Add(mu);

				//send mail to user
				if (!fq.IsDBNullValue("MsgReceipient"))
				{
					MessageUser muUser = muFactory.CreateObject();
					muUser.MessageUid = m.MessageUid;
					muUser.UserUid = fq.MsgReceipient;
					m.MessageUserMessage.Add(muUser);
				}
			}
			catch { }
		}


		/// <summary>
		/// Prefixes the recipient name with a phrase for four exact, case-sensitive FaxSubType
		/// values. For example, 'Patient' with the name 'Clinic A' gives 'the patient Clinic A'.
		/// Any other subtype returns the bare name.
		/// </summary>
		public static String GetReceipientTypeNames(FaxQueue fq)
		{
			//Special cases
			String docForwardText =   "";
			if (fq.FaxSubType == "ReferringProvider")
			{
				docForwardText = "the referring provider ";
			}
			else if (fq.FaxSubType == "Patient")
			{
				docForwardText = "the patient ";
			}
			else if (fq.FaxSubType == "ReferralProvider")
			{
				docForwardText = "the referral provider ";
			}
			else if (fq.FaxSubType == "PrimaryCareProvider")
			{
				docForwardText = "the primary care provider ";
			}

			return docForwardText + fq.FaxReceipientName;
		}


		/// <summary>
		/// Since Fax doesn't have KeyFields (as in Messages), we need to supply a brief summary about the source of the fax
		/// </summary>
		/// <param name="fq"></param>
		/// <returns></returns>
		public static String GetVisitDetails(FaxQueue fq, ObjectContext objectContext)
		{
			// Builds up to three lines: patient, provider and short visit date. With no Visit it
			// returns an empty string. An exception from a missing related object is swallowed,
			// and any lines appended before it are kept.
			StringBuilder detailMessageBuilder = new StringBuilder();
			try
			{
				if (fq.Visit != null)
				{
					detailMessageBuilder.AppendLine("Patient: " + fq.Visit.Patient.Person.FirstName + " " + fq.Visit.Patient.Person.LastName);
					detailMessageBuilder.AppendLine("Provider: " + fq.Visit.Provider.Person.FirstName + " " + fq.Visit.Provider.Person.LastName);
					detailMessageBuilder.AppendLine("Visit Date: " + fq.Visit.VisitDate.ToShortDateString());
				}
			}
			catch
			{
			}

			return detailMessageBuilder.ToString();
		}

		/// <summary>
		/// Return a document names separate by ',' and update the number of documents fax to server
		/// </summary>
		/// <param name="fq">Fax object</param>
		/// <param name="objectContext">Database object context</param>
		/// <param name="documentCount">number of documents</param>
		/// <returns></returns>
		public static string GetDocumentNames(FaxQueue fq, ObjectContext objectContext, out int documentCount)
		{
			// Joins the AttachmentGroup names of the listed attachments with ', '. For example,
			// groups 'Labs' and 'Notes' give 'Labs, Notes'. Attachments without a group add no
			// name but still count.
			string documentNames = "";
			string parameters = String.Empty;
			string[] attachments;
			documentCount = 0;

			// Any exception, such as an entry that is not a Guid, is swallowed. documentCount then
			// stays 0 and the names gathered so far come back with their trailing separator.
			try
			{
				//Get Attachment Content from Database
				parameters = fq.Parameters;
				attachments = parameters.Split(';');
				AttachmentFactory attachmentFactory = new AttachmentFactory(objectContext);
				for (int i = 0; i < attachments.Length; i++)
				{
					Attachment attachment = attachmentFactory.FindObject(new Guid(attachments[i]));
					if (attachment != null && attachment.AttachmentGroup != null)
					{
						documentNames = documentNames + attachment.AttachmentGroup.Name + ", ";
					}
				}

				// The count is the number of entries and is set only after every entry was parsed
				// and looked up.
				documentCount = attachments.Length;
				if (documentNames != String.Empty)
				{
					// Drops the final two-character ', ' separator.
					documentNames = documentNames.Substring(0, documentNames.Length - 2);
				}
			}
			catch
			{
			}

			return documentNames;

		}

		#endregion

		#region Check Fax Job Status
		public void CheckFaxStatus(IDBContext dbContext, ObjectContext objectContext)
		{
			//Check fax status has been sent to the fax server. Update the object status accordingly.
			FaxQueueFactory qFactory = new FaxQueueFactory(objectContext);
			// Selects submitted rows with a positive TransactionID whose StatusID is negative, or
			// is 1 with a change in the last two days. A row whose StatusID becomes 0, or any
			// positive value other than 1, drops out of later polls. The cutoff is DateTime.UtcNow
			// minus two days, inserted as text in the current culture's format.
			IEntityObjectList<FaxQueue> queueList = qFactory.Find("Submitted = 1 AND TransactionID > 0 AND ServicedBy = 'Fax2Mail' AND (StatusID < 0 OR (StatusID = 1 AND LastModifiedDate > '" + DateTime.UtcNow.AddDays(-2) + "'))");

			// With nothing to poll, no server lookup or SOAP call is made.
			if (queueList.Count == 0)
				return;

			FaxQueue item;
			string userName = "";
			string password = "";

			//Get Authentication
			ListFaxServerFactory factoryFax2Mail = new ListFaxServerFactory(objectContext);
			ListFaxServer fax2MailServer = factoryFax2Mail.FindFirst("Inactive = {0}", false);

			// Unlike the send methods, a missing active server simply ends the poll.
			if (fax2MailServer != null)
			{
				userName = fax2MailServer.UserName;
				password = fax2MailServer.Password;
			}
			else
			{
				return;
			}

			//Assign UserName & Password to  Authentication
			XOA xoa = new XOA();
			Authentication auth = new Authentication();
			XDDSAuthType xddsAuthType = new XDDSAuthType();
			xddsAuthType.Password = password;
			xddsAuthType.RequesterID = userName;
			auth.XDDSAuth = xddsAuthType;

			//Prepare SOAP
			Request request = new Request();
			Response response = new Response();
			xoa.Url = fax2MailServer.ServiceURL;
			xoa.Proxy = PRMWebProxy.GetConfigWebProxy();
			request.ReceiverKey = xoa.Url;
			request.Authentication = auth;
			request.ResultRequired = RequiredType.yes;
			request.ResponseRequiredSpecified = true;
			xoa.RequestValue = request;
			xoa.ResponseValue = response;

			JobDeliveryStatusRequest jobDelStatusRequest = new JobDeliveryStatusRequest();
			JobDeliveryStatusResult jobDelStatusResult = new JobDeliveryStatusResult();
			// At most 100 rows are queried per call. With 150 rows selected, only the first 100 in
			// query order are filled in, and the rest wait for a later call.
			JobIdType[] jobId = new JobIdType[queueList.Count];
			//Only Check 100 jobs
			int loopTime = queueList.Count;
			if (loopTime > 100)
				loopTime = 100;
			for (int i = 0; i < loopTime; i++)
			{
				jobId[i] = new JobIdType();
				// Each job is identified by its XDN and by the MRN stored as TransactionID, the
				// same pair the send methods saved.
				jobId[i].XDN = queueList[i].XDN;
				jobId[i].MRN = queueList[i].TransactionID.ToString();
			}

			jobDelStatusRequest.JobId = jobId;

			jobId = null;

			//Call job deliver status to FAX2MAIL
			try
			{
				// A failed call is ignored. The check below then ends the poll when no delivery
				// statuses came back.
				jobDelStatusResult = xoa.JobDeliveryStatus(jobDelStatusRequest);
			}
			catch { }

			if (jobDelStatusResult == null || jobDelStatusResult.JobDeliveryStatus == null || jobDelStatusResult.JobDeliveryStatus.Length == 0)
				return;

			int intStatus = -1;
			string detailedMessage = "";
			for (int i = 0; i < jobDelStatusResult.JobDeliveryStatus.Length; i++)
			{
				string jobId1 = jobDelStatusResult.JobDeliveryStatus[i].JobId.XDN;
				string mrn = jobDelStatusResult.JobDeliveryStatus[i].JobId.MRN;
				// Each returned status is matched to a queue row by the MRN parsed as a long plus
				// the XDN. Statuses with no matching row are skipped.
				item = qFactory.FindFirst("TransactionID={0} and XDN={1}", long.Parse(mrn), jobId1);

				if (item != null)
				{
					// intStatus resets to -1 for each job. A job whose state is not Sent, Error,
					// Cancelled or Expired therefore keeps its StatusID and triggers neither the
					// failure nor the success handling below.
					detailedMessage = "";
					intStatus = -1;
					//Update jobs status
					try{

					
						//Submmitted failed, there is no JobData objects
						if (jobDelStatusResult.JobDeliveryStatus[i].JobData == null)
						{
							// Without JobData the job never reached delivery. The record status
							// code and text become StatusID and StatusDetail, and a positive code
							// is handled as a failure below.
							item.StatusID = intStatus = jobDelStatusResult.JobDeliveryStatus[i].RecStatus.code;
							item.StatusDetail = jobDelStatusResult.JobDeliveryStatus[i].RecStatus.Value;
						}
						else if (jobDelStatusResult.JobDeliveryStatus[i].JobData[0].DeliveryGroup[0].DeliveryDetail[0].State.Value.ToString() == "Sent")
						{
							// Only the first delivery detail of the first delivery group is
							// examined. Sent gives StatusID 0, clears StatusDetail and copies
							// CompletionTime through a string round trip when the service reports
							// one.
							item.StatusID = intStatus = 0;
							item.StatusDetail = null;
							if (jobDelStatusResult.JobDeliveryStatus[i].JobData[0].CompletionTimeSpecified)
							{
								DateTime dt;
								if (DateTime.TryParse(jobDelStatusResult.JobDeliveryStatus[i].JobData[0].CompletionTime.ToString(), out dt))
								{
									item.CompletionTime = dt;
								}
							}
						}
						else if (jobDelStatusResult.JobDeliveryStatus[i].JobData[0].DeliveryGroup[0].DeliveryDetail[0].State.Value.ToString() == "Error" ||
							jobDelStatusResult.JobDeliveryStatus[i].JobData[0].DeliveryGroup[0].DeliveryDetail[0].State.Value.ToString() == "Cancelled" ||
							jobDelStatusResult.JobDeliveryStatus[i].JobData[0].DeliveryGroup[0].DeliveryDetail[0].State.Value.ToString() == "Expired")
						{
							// For Error, Cancelled or Expired, the detail's code becomes StatusID
							// and GetDetailedCheckingError turns it into text. For example, 3931
							// gives the busy or temporary failure description.
							item.StatusID = intStatus = jobDelStatusResult.JobDeliveryStatus[i].JobData[0].DeliveryGroup[0].DeliveryDetail[0].State.gammacode;
							item.StatusDetail = detailedMessage = GetDetailedCheckingError(intStatus);
						}

						//Handle Rx fax status audit/message
						if (item.FaxType == "Rx")
						{
							// For Rx faxes, Parameters holds one eRxOutbound Uid rather than
							// attachment Uids, and the outcome is mirrored onto that record. A
							// failure there raises its own alert through CreateSendFaxErrorMessage
							// instead of the task message built for documents.
							Guid erxOutboundUid = new Guid(item.Parameters);
							eRxOutboundFactory erxOutboundFactory = new eRxOutboundFactory(objectContext);
							eRxOutbound erxOutbound = erxOutboundFactory.FindObject(erxOutboundUid);
							if (intStatus > 0) //failed
							{
								erxOutbound.Processed = true;
								erxOutbound.Successful = false;
								erxOutbound.SendResponse = "Failed to fax prescription. " + detailedMessage;
								//When fax successed, eRxStatusUid already set to SystemGuid.eRxSentSuccessfulStatusUid.
								//If fax failed, should use previous status instead of null.
								if (erxOutbound.RelVisitMedication != null)
								{
									erxOutbound.RelVisitMedication.eRxStatus = null;
								}
								erxOutbound.CreateSendFaxErrorMessage();
							}
							else if (intStatus == 0) //Success
							{
								erxOutbound.SendResponse = null;
								erxOutbound.Processed = true;
								erxOutbound.Successful = true;
								if (erxOutbound.RelVisitMedication != null)
								{
									erxOutbound.RelVisitMedication.eRxStatusUid = SystemGuid.eRxSentSuccessfulStatusUid;
								}
							}
						}
						else
						{
							StringBuilder sb = new StringBuilder();
							string documentNames = string.Empty;
							string notificationMessage = string.Empty;
							int documentCount = 0;

							if (intStatus > 0) //failed
							{
								// The failure text follows SendDocumentFax but adds the patient's
								// name and ExternalId when the row has a patient. It replaces the
								// service detail text that was stored in StatusDetail above.
								documentNames = GetDocumentNames(item, objectContext, out documentCount);
								//Use same structure as Fax SendDocumentFax
								//Send message if any problems. Need an alert telling the user that there was a problem with the transmission.
								String docForwardText = String.Empty;

								docForwardText = GetReceipientTypeNames(item);

								string patientDetail = item.Patient != null ? string.Format(" for the patient '{0}' with ExternalId = '{1}'", item.Patient.Person.FullName, item.Patient.ExternalID) : string.Empty;
								notificationMessage = string.Format("Failed to Fax document(s) '{0}' to '{1}'{2}. ", documentNames, docForwardText, patientDetail);

								sb.AppendLine(notificationMessage + detailedMessage);

								//Give additional details
								sb.AppendLine();
								sb.Append(GetVisitDetails(item, objectContext));
								item.StatusDetail = sb.ToString();

								//Operations to Send message to pre-configure UserGroup for document fax error 
								Guid userGroupUid = SystemGuid.Everyone;
								PracticeSettingsFactory pf = new PracticeSettingsFactory(objectContext);
								IEntityObjectList<PracticeSettings> _practiceSettings = pf.FindAllObjects();
								if (_practiceSettings.Count > 0 && _practiceSettings[0].RouteDocumentFaxSendErrorToUserGroupUid != Guid.Empty)
									userGroupUid = _practiceSettings[0].RouteDocumentFaxSendErrorToUserGroupUid;

								//Send mail to userGroup
								MessageFactory mFactory = new MessageFactory(objectContext);
								Message m = mFactory.CreateObject();
								m.MessageTypeUid = SystemGuid.TaskMessageType;
								m.MessageSubTypeUid = SystemGuid.DocumentFaxErrorSubMessageType;
								m.Header = "Failed to send document fax";
								MessageTaskFactory mtFactory = new MessageTaskFactory(objectContext);
								MessageTask mt = mtFactory.CreateObject(m.MessageUid);
								mt.Note = sb.ToString();
								MessageUserFactory muFactory = new MessageUserFactory(m.Context);
								MessageUser mu = muFactory.CreateObject();
								mu.MessageUid = m.MessageUid;
								mu.UserGroupUid = userGroupUid;
								m.MessageUserMessage.Add(mu);

								//send mail to user
								if (!item.IsDBNullValue("MsgReceipient"))
								{
									MessageUser muUser = muFactory.CreateObject();
									muUser.MessageUid = m.MessageUid;
									muUser.UserUid = item.MsgReceipient;
									m.MessageUserMessage.Add(muUser);
								}
							}
							else if (intStatus == 0) //Success
							{
								// The status change is saved before the audit starts, and the
								// finally block saves again after every job whether or not it
								// threw.
								objectContext.SaveChanges(true);

								documentNames = GetDocumentNames(item, objectContext, out documentCount);
								// Unlike the submit-time audit, this text reports delivery as
								// successful, using the same 'faxdoc' action.
								string faxSendMessage = "Successfully Faxed document(s): " + documentNames + " to " + GetReceipientTypeNames(item);
								string notUsedDefaultGeoPoint = string.Empty;
								DBContext auditContext = new DBContext(dbContext.Server, dbContext.Database);
								ServiceTaskManager taskMgr = new ServiceTaskManager();
								taskMgr.StartServerAsyncTask(typeof(Auditing).AssemblyQualifiedName , new Object[] {System.Environment.MachineName, faxSendMessage, "faxdoc", item.PatientUid, notUsedDefaultGeoPoint, item.UserUid }, true, auditContext);
							}
						}
					}
					catch 
					{ 
						//Continue to process
					}
					finally
					{
						//Save object change, this need to be here, avoid other situation
						objectContext.SaveChanges(true);
					}

				}
			}
		}

		#endregion

		#region Dynamic Fax data
		/// <summary>
		/// Faxes one prescription: the eRxOutbound whose Uid is in fq.Parameters, rendered as a PDF
		/// report and preceded by a required cover sheet. A missing cover sheet or a failed report
		/// ends the call early. The eRxOutbound is then marked processed but unsuccessful and an
		/// error is raised, without saving objectContext or setting ServicedBy. Otherwise the
		/// submit follows SendDocumentFax and, on success, saves and audits with the sequential
		/// number that GetRxReportData assigned.
		/// </summary>
		public void SendRxFax(FaxQueue fq, IDBContext dbContext, ObjectContext objectContext)
		{
			
			long transactionID = 0;
			Guid erxOutboundUid = new Guid(fq.Parameters);
			eRxOutboundFactory erxOutboundFactory = new eRxOutboundFactory(objectContext);
			eRxOutbound erxOutbound = erxOutboundFactory.FindObject(erxOutboundUid);
			ListFaxServerFactory factoryFax2Mail = new ListFaxServerFactory(objectContext);
			ListFaxServer fax2MailServer = factoryFax2Mail.FindFirst("Inactive = {0}", false);
			string userName = "";
			string password = "";

			ListFaxCoverSheet coverSheet = null;
			bool faxCoverNotSet = false;
			int docCount = 1;

			// Credentials are read only inside this branch, which is also the only way past the
			// cover sheet check below. A cover sheet Uid with no matching row still fails the
			// send.
			if (fq.FaxCoverSheetUid != Guid.Empty)
			{
				userName = fax2MailServer.UserName;
				password = fax2MailServer.Password;
				ListFaxCoverSheetFactory coverSheetFactory = new ListFaxCoverSheetFactory(objectContext);
				coverSheet = coverSheetFactory.FindObject(fq.FaxCoverSheetUid);
				if (coverSheet != null)
				{
					// docCount 2 sizes the content parts for the cover sheet plus the report.
					docCount = 2;
				}
				if (coverSheet == null)
				{
					faxCoverNotSet = true;
				}
			}
			else
			{
				faxCoverNotSet = true;
			}
			//Cover sheet not set, give message to user
			if (faxCoverNotSet)
			{
				fq.Submitted = true;
				fq.TransactionID = -1;
				erxOutbound.Processed = true;
				erxOutbound.Successful = false;
				erxOutbound.SendResponse = "Failed to fax prescription. Fax cover letter not set.";
				//When fax successed, eRxStatusUid already set to SystemGuid.eRxSentSuccessfulStatusUid.
                //If fax failed, should use previous status instead of null.
				if (erxOutbound.RelVisitMedication != null)
				{
					erxOutbound.RelVisitMedication.eRxStatus = null;
				}
				erxOutbound.CreateSendFaxErrorMessage();
				return;
			}

			//Assign UserName & Password to  Authentication
			Authentication auth = new Authentication();
			XDDSAuthType xddsAuthType = new XDDSAuthType();
			xddsAuthType.Password = password;
			xddsAuthType.RequesterID = userName;
			auth.XDDSAuth = xddsAuthType;

			//Set the Message object 
			MessageType[] messageObject = new MessageType[1];
			messageObject[0] = new MessageType();


			JobOptionsType jobOptions = new JobOptionsType();
			EncodableStringType customerReference = new EncodableStringType();
			EncodableStringType billingCode = new EncodableStringType();
			FaxOptionsType faxOptions = new FaxOptionsType();

			// Rx faxes send a fixed customer reference, so no Person lookup is made for the
			// sender.
			customerReference.Value = "Customer Reference";
			billingCode.Value = "PC Billing Code";
			jobOptions.CustomerReference = customerReference;
			jobOptions.BillingCode = billingCode;
			faxOptions.FaxMode = FaxModeType.fine;
			faxOptions.FaxModeSpecified = true;
			jobOptions.Item = faxOptions;
			messageObject[0].JobOptions = jobOptions;

			//Release
			jobOptions = null;
			faxOptions = null;
			customerReference = null;
			billingCode = null;

			// Both slots are always filled. Past the early return a cover sheet is always present,
			// so slot 0 holds the cover sheet (DOC0) and slot 1 the report (DOC1).
			DocumentType[] JS_Documents = new DocumentType[2];
			JS_Documents[0] = new DocumentType();

			DocDataType JS_DocData = new DocDataType();
			int nextDocIndex = 0;
			//cover sheet
			if (coverSheet != null)
			{
				JS_DocData.format = DocEncodingFormat.base64;
				JS_DocData.Value = Convert.ToBase64String(coverSheet.DocData);
				JS_Documents[nextDocIndex].Item = JS_DocData;

				JS_Documents[nextDocIndex].Filename = coverSheet.DocName;
				JS_Documents[nextDocIndex].DocType = GetDocTypeName(coverSheet.DocType.Replace(".", "").ToUpper());
				JS_Documents[nextDocIndex].ItemElementName = ItemChoiceType1.DocData;
				JS_Documents[nextDocIndex].@ref = "DOC0";

				nextDocIndex = 1;
			}

			JS_DocData = null;

			RelVisitMedicationFactory relVisitMedFactory = new RelVisitMedicationFactory(objectContext);
			RelVisitMedication rvm = relVisitMedFactory.FindObject(erxOutbound.RelVisitMedicationUid);

			//Prepare Rx Report data
			byte[] reportData = GetRxReportData(rvm, dbContext, objectContext, fq);
			if (reportData == null)
			{
				fq.Submitted = true;
				fq.TransactionID = -1;
				erxOutbound.Processed = true;
				erxOutbound.Successful = false;
				//When fax successed, eRxStatusUid already set to SystemGuid.eRxSentSuccessfulStatusUid.
                //If fax failed, should use previous status instead of null.
				if (erxOutbound.RelVisitMedication != null)
				{
					erxOutbound.RelVisitMedication.eRxStatus = null;
				}
				erxOutbound.SendResponse = "Failed to fax prescription. Prescription report not generated.";
				erxOutbound.CreateSendFaxErrorMessage();
				return;
			}

			JS_DocData = new DocDataType();

			JS_DocData.format = DocEncodingFormat.base64;
			JS_DocData.Value = Convert.ToBase64String(reportData);

			JS_Documents[nextDocIndex] = new DocumentType();
			JS_Documents[nextDocIndex].Item = JS_DocData;
			// The report is always labelled as a PDF with ref DOC1, which the content part for
			// index 1 points to.
			JS_Documents[nextDocIndex].Filename = "PrescriptionReport.PDF";
			JS_Documents[nextDocIndex].DocType = "PDF";
			JS_Documents[nextDocIndex].ItemElementName = ItemChoiceType1.DocData;
			JS_Documents[nextDocIndex].@ref = "DOC1";

			JS_DocData = null;

			//store the content
			ContentPartType[] messageBody = new ContentPartType[docCount];
			messageBody[0] = new ContentPartType();
			messageBody[0].Item = JS_Documents[0].@ref;
			messageBody[0].Treatment = TreatmentType.body;
			messageBody[0].TreatmentSpecified = true;
			// nextDocIndex is 1 whenever the cover sheet was added, giving a body part plus one
			// attachment part.
			if (nextDocIndex == 1)
			{
				messageBody[1] = new ContentPartType();
				messageBody[1].Item = JS_Documents[1].@ref;
				messageBody[1].Treatment = TreatmentType.attachment;
				messageBody[1].TreatmentSpecified = true;
			}

			//the other param for submitting
			FaxType[] JS_Deliveries = new FaxType[1];
			JS_Deliveries[0] = new FaxType();
			//Priority1:fax retry number(resend)
			if (fq.RetryFaxNumber != null)
			{
				//resend fax
				//should be only executed once.
				if (fq.StatusID == -1 && (!fq.Submitted))
				{
					JS_Deliveries[0].Phone = fq.RetryFaxNumber;
				}
				else
				{
					JS_Deliveries[0].Phone = fq.FaxNumber;
				}
			}
			else
			{
				JS_Deliveries[0].Phone = fq.FaxNumber;
			}


			messageObject[0].Destinations = JS_Deliveries;
			messageObject[0].Contents = messageBody;


			messageObject[0].MessageId = System.Environment.MachineName + System.DateTime.Now.ToString();


			//release
			messageBody = null;

			XOA xoa = new XOA();
			Request request = new Request();
			Response response = new Response();
			JobSubmitRequest jobSubmitRequest = new JobSubmitRequest();
			JobSubmitResult jobSubmitResult = new JobSubmitResult();

			//Prepare SOAP
			xoa.Url = fax2MailServer.ServiceURL;
			xoa.Proxy = PRMWebProxy.GetConfigWebProxy();
			request.ReceiverKey = xoa.Url;
			request.Authentication = auth;
			request.ResultRequired = RequiredType.yes;
			request.ResponseRequiredSpecified = true;
			xoa.RequestValue = request;
			xoa.ResponseValue = response;
			jobSubmitRequest.Message = messageObject;
			jobSubmitRequest.DocumentSet = JS_Documents;

			string errorMessage = "";
			string XDN = "";
			try
			{
				jobSubmitResult = xoa.JobSubmit(jobSubmitRequest);
			}
			catch (Exception ex)
			{
				transactionID = -1;
				errorMessage = ex.Message;
			}

			// Same result handling as SendDocumentFax. The XDN and MRN kept on success are what
			// CheckFaxStatus later polls with.
			if (jobSubmitResult != null && jobSubmitResult.Status != null
				&& jobSubmitResult.Status.StatusCode == "0")
			{
				if (jobSubmitResult.MessageResult != null
					&& jobSubmitResult.MessageResult[0] != null
					&& jobSubmitResult.MessageResult[0].JobId != null)
				{
					XDN = jobSubmitResult.MessageResult[0].JobId.XDN;
					long outID = -1;
					if (long.TryParse(jobSubmitResult.MessageResult[0].JobId.MRN, out outID))
					{
						transactionID = outID;
					}
					else
					{
						transactionID = -1;
					}
				}
				else
				{
					transactionID = -1;
				}
			}
			else
			{
				transactionID = -1;
				if (jobSubmitResult != null && jobSubmitResult.Status != null)
				{
					errorMessage = errorMessage + " " + jobSubmitResult.Status.StatusCode + ": " + jobSubmitResult.Status.StatusMessage;
				}

			}

			//Audit
			try
			{
				// A failure clears the medication's eRxStatus and records the error text on the
				// eRxOutbound. Nothing is saved here.
				if (transactionID <= 0)
				{
					erxOutbound.Processed = true;
					erxOutbound.Successful = false;
					if (erxOutbound.RelVisitMedication != null)
					{
						erxOutbound.RelVisitMedication.eRxStatus = null;
					}
					erxOutbound.SendResponse = "Failed to fax prescription. " + errorMessage;
					erxOutbound.CreateSendFaxErrorMessage();
				}
				else
				{
					//Create regular message
					erxOutbound.Processed = true;
					// Successful must be true before HandleRxFaxAudit runs, because the audit is
					// skipped otherwise.
					erxOutbound.Successful = true;


					fq.TransactionID = transactionID;
					fq.XDN = XDN;
					fq.Submitted = true;
					fq.ServicedBy = "Fax2Mail";
					fq.FaxServerUid = SystemGuid.FaxServer_Fax2Mail;
					// Saving before the audit means an audit failure, swallowed below, still
					// leaves the submission recorded.
					objectContext.SaveChanges(true);
					HandleRxFaxAudit(dbContext, erxOutbound, fq.SequentialNumber);
				}
			}
			catch
			{
			}

			// Repeated after the try block so the row carries the outcome even if that block
			// threw.
			fq.TransactionID = transactionID;
			fq.XDN = XDN;
			fq.Submitted = true;
			fq.ServicedBy = "Fax2Mail";
			fq.FaxServerUid = SystemGuid.FaxServer_Fax2Mail;
		}

		/// <summary>
		/// Audits a successful prescription fax. The details string holds the UTC time, the
		/// sequential number and one sent element per SIG detail Uid, e.g. "&lt;audit date =
		/// '...'&gt;&lt;Sequential Number = '7' /&gt;&lt;SIGDetailUid&gt;&lt;sent
		/// primaryKey='...'/&gt;&lt;/SIGDetailUid&gt;&lt;/audit&gt;". The message names the full
		/// SIG text and the pharmacy. Nothing is audited without a linked medication or when
		/// Successful is false.
		/// </summary>
		private void HandleRxFaxAudit(IDBContext dbContext, eRxOutbound erxOutbound, int sequentialNumber)
		{
			if (erxOutbound.RelVisitMedication != null
				&& erxOutbound.Successful)
			{
				string faxSendMessage;
				string details;
				string formatHeader =
					"<audit date = '{0}'>";
				System.DateTime adt = DateTime.Now;
				// Local time is converted to UTC and then formatted in the current culture.
				adt = adt.ToUniversalTime();
				details = string.Format(formatHeader, adt.ToString());

				details += string.Format("<Sequential Number = '{0}' />", sequentialNumber.ToString());

				//Prepare audit message
				faxSendMessage = "Fax prescription(s): " + erxOutbound.RelVisitMedication.MedicationSIG.FullTextSIG + " to " + erxOutbound.Pharmacy.Name + ". Sequential Number: " + sequentialNumber.ToString();
				details += "<SIGDetailUid>";
				foreach (SIGDetail sigDetail in erxOutbound.RelVisitMedication.MedicationSIG.SIGDetailMedicationSIG)
				{
					details += string.Format("<sent primaryKey='{0}'/>", sigDetail.SIGDetailUid);
				}
				details += "</SIGDetailUid>";
				details += "</audit>";

				DBContext auditContext = new DBContext(dbContext.Server, dbContext.Database);
				ServiceTaskManager taskMgr = new ServiceTaskManager();
				taskMgr.StartServerAsyncTask(typeof(Auditing).AssemblyQualifiedName , new Object[] {System.Environment.MachineName, faxSendMessage, "sendrx", erxOutbound.Visit.PatientUid, details, erxOutbound.Visit.ProviderUid}, true, auditContext);
				
			}
		}

		private string GetDetailedCheckingError(int errorCode)
		{
			// Translates a delivery state code from a status poll into readable text. Unlisted
			// codes give the fallback with the number appended, e.g. 3000 gives 'No detailed
			// message for reason code: 3000'.
			string responseValue = "No detailed message for reason code: " + errorCode.ToString();
			switch (errorCode)
			{
				#region  ISDN errors

				case 1901:
					responseValue = "ISDN Q850 Cause code 28: Invalid number format (address incomplete)";
					break;
				case 1902:
					responseValue = "ISDN Q850 Cause code 1: Unallocated (unassigned) number. Cause code 4: called party could not be reached due to reasons that are of a long term nature. Send special information tone.";
					break;
				case 1903:
					responseValue = "ISDN Q850 Cause code 22 and 23: Number changed or Redirection to a new destination.";
					break;
				case 1904:
					responseValue = "ISDN Q850 Cause code 21: Call Rejected";
					break;

				#endregion

				#region Network & IP Errors

				case 2002:
					responseValue = "The call did not go through. A special information tone (SIT) was detected on the line.";
					break;
				case 2003:
					responseValue = "Job Type Not Supported File suplied for the job is not compatible. I.e. TIFF document was used for voice or WAV for fax.";
					break;
				case 2004:
					responseValue = "Invalid data in the file ‐ corrupt file, bad or unsupported file format of the payload WAV or TIFF file.";
					break;
				case 2006:
					responseValue = "Bad phone number.";
					break;
				case 2008:
					responseValue = "Disconnect During First Stage ACP, i.e. the call got disconnected while the answerer type (Human, Machine, Fax) was being detected.";
					break;
				case 2010:
					responseValue = "Disconnect during prompt playback.";
					break;
				case 2011:
					responseValue = "Disconnect During Second Stage ACP.";
					break;

				#endregion

				#region Callflow(or Script) Errors

				case 3201:
					responseValue = "Fax transmission error occurred after the fax connection was established.";
					break;
				case 3202:
					responseValue = "The entire payload message/document was not played to the recipient due to remote disconnect or interrupt.";
					break;
				case 3220:
					responseValue = "Fax connection could not be established.";
					break;
				case 3224:
					responseValue = "Fax connection negotiation or fax communication protocol timed out.";
					break;
				case 3233:
					responseValue = "Required fax capabilities are not supported by the remote fax machine";
					break;
				case 3242:
					responseValue = "Fax protocol error ‐ no page receipt confirmation received.";
					break;
				case 3280:
					responseValue = "The callflow script used for this job failed at runtime.";
					break;
				case 3290:
					responseValue = "The recipient opted out during the call.";
					break;

				#endregion

				#region  Other Errors

				case 3910:
					responseValue = "Phone circuit/service outage.";
					break;
				case 3931:
					responseValue = "Remote number busy or temporary connection failure that must be retried.";
					break;
				case 3932:
					responseValue = "Network busy.";
					break;
				case 3933:
					responseValue = "No ringback tones detected after dialing the number.";
					break;
				case 3934:
					responseValue = "Voice response detected.";
					break;
				case 3935:
					responseValue = "Timed out waiting for remote answer.";
					break;
				case 3936:
					responseValue = "Ringback tones followed by possibly voice answer.";
					break;

					#endregion
			}

			return responseValue;
		}

		//Not able to honor org unit report and default format for rx report.
		/// <summary>
		/// Encapsulated both MICM & AMB report
		/// </summary>
		private byte[] GetRxReportData(RelVisitMedication rvm, IDBContext dbContext, ObjectContext objectContext, FaxQueue fq)
		{
			// Returns the rendered report bytes, or null on any exception. Before rendering, the
			// medication gets its unique id and fulfillment time in a separate context that is
			// saved. The resulting FulfillmentSequentialNumber is copied into fq.SequentialNumber,
			// so the queue row keeps the new number even when rendering later fails.
			try
			{
				System.Collections.Specialized.NameValueCollection parameters = new System.Collections.Specialized.NameValueCollection();
				parameters.Add("VisitUid", rvm.VisitUid.ToString());
				parameters.Add("VisitMedicationUid", rvm.RelVisitMedicationUid.ToString());
				using (PrmLocalReportPrinter printer = new PrmLocalReportPrinter(false))
				{

					PracticeSettingsFactory psFactory = new PracticeSettingsFactory(objectContext);
					PracticeSettings practicesetting = null;
					System.Collections.IList settingsList = psFactory.FindAllObjects();
					if (settingsList.Count > 0) practicesetting = settingsList[0] as PracticeSettings;

					// trunSeq starts from the queue's current number and is replaced after the
					// save.
					int trunSeq = fq.SequentialNumber;
					using (ObjectContext seqContext = dbContext.GetObjectContext("SendFax:PrescriptionSequentialNumber", true))
					{
						rvm.CallingFromServer = true;
						rvm.SetUniqueID();
						rvm.FulfillmentDateTime = System.DateTime.Now;
						seqContext.SaveChanges(true);
						trunSeq = rvm.FulfillmentSequentialNumber;
					}

					fq.SequentialNumber = trunSeq;

					//whether to use the default report
					Provider provider = rvm.Visit.Provider;
					// Report choice, in order: the provider's RxReportRdlUid, otherwise the
					// practice default. A non-empty ScheduleII report overrides both when the
					// SIG's ScheduleEPCS is '1' through '6', but only when PracticeSettings
					// exists. If the choice is still empty, the prescription report's own default
					// definition is used.
					Guid rxReportDefinitionUid = provider.RxReportRdlUid;

					//Report of PrmSettings
					//Set the default report definition
					if (practicesetting != null)
					{
						if(rxReportDefinitionUid == Guid.Empty)
						    rxReportDefinitionUid = practicesetting.RxReportRdlUid;
						if (rvm.MedicationSIG != null && practicesetting.ScheduleIIRxReportRdlUid != Guid.Empty)
						{
							string tmpScheduleEPCS = rvm.MedicationSIG.ScheduleEPCS;
							if ((tmpScheduleEPCS == "1")
								|| (tmpScheduleEPCS == "2")
								|| (tmpScheduleEPCS == "3")
								|| (tmpScheduleEPCS == "4")
								|| (tmpScheduleEPCS == "5")
								|| (tmpScheduleEPCS == "6"))
							{
								rxReportDefinitionUid = practicesetting.ScheduleIIRxReportRdlUid;
							}
						}
					}

					//Build data and write reports out
					using (ObjectContext reportContext = dbContext.GetObjectContext("SendFax:RxReport", true))
					{
						
						ListReportFactory reportFactory = new ListReportFactory(reportContext);
						ListReport rpt = reportFactory.FindObject(SystemGuid.ReportPrescription);

						if (rxReportDefinitionUid == Guid.Empty)
							rxReportDefinitionUid = rpt.DefaultReportDefinition;

						{
							// The chosen definition is applied to the prescription ListReport
							// loaded in the 'SendFax:RxReport' context. It is then exported with
							// VisitUid and VisitMedicationUid as report parameters.
							rpt.SetReportDefinition(rxReportDefinitionUid);
							using (PrmLocalReportPrinter reporter = new PrmLocalReportPrinter())
							{
								reporter.Initialize(rpt);
								return reporter.ExportReportBytes(dbContext, parameters);
							}
						}
					}
				}

			}
			catch
			{
				return null;
			}
		}
		#endregion
	}
}
