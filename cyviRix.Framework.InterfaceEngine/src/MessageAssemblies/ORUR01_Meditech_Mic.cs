/*
 * Consumes an HL7 ORU result that has already been converted to XML. It finds the sending
 * laboratory and the patient, then handles each OBR in turn: it finds or creates an observation
 * order, writes the OBX values and notes into a formatted text report, stores that report as a
 * text attachment and notifies the ordering provider. A field-mapping XML document, loaded per
 * message, tells each field read which XPath in the message holds the value, through
 * GetHL7SecondAttributeValue and GetHL7FieldValue. Per-message values such as the lab, accession
 * numbers, procedure code and description, source, specimen, error text and error flag live in
 * instance fields. One method sets them and a later one reads them, so the mapping must be loaded
 * before any lookup, and processOBR relies on getObservationOrderUid having run first. The
 * message's final status and any error row are written by changeStatus.
 */
using System;
using System.IO;
using System.Xml;
using System.Data;
using System.Text;


using cyviRix.Framework.Types;
using Neo.Core;
using Neo.Data;
using Neo.Framework;
using cyviRix.Prm.BusinessObject;
using cyviRix.Prm.BusinessObject.Interfaces;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
	/// <summary>
	/// Consumes ORU result messages and stores them as observation orders with text attachments.
	/// </summary>
	public class ORUR01_Meditech_Mic : IInterfaceProcessor
	{
		/// <summary>
		/// Mapping document for the current message. ConsumeMessage replaces it before any lookup,
		/// and every field read passes a mapping XPath through it.
		/// </summary>
		private XmlDocument xMapping = new XmlDocument();
		/// <summary>
		/// Laboratory found from the sending partner. It filters order and procedure lookups and is
		/// stored on new orders and visits' observation orders.
		/// </summary>
		private Guid labUid;
		/// <summary>
		/// Set by processOBR when an OBR could not be handled. While it is true, ConsumeMessage
		/// stops its OBR loop and marks the message as failed.
		/// </summary>
		private bool errorFlag = false;
		/// <summary>
		/// Error text written into the error row by changeStatus, which then empties it. Some
		/// branches append to it and some replace it.
		/// </summary>
		private string errorMessage = "";
		private string labName = "";
		/// <summary>
		/// External ID of the current PID, copied into the "not found" texts of
		/// getObservationOrderUid.
		/// </summary>
		private string patientExternalID = "";
		/// <summary>
		/// Procedure external ID for the current OBR. It names the attachment group and file as
		/// "&lt;code&gt; - &lt;lab accession&gt;".
		/// </summary>
		string objCPTCode;
        /// <summary>
        /// Procedure short description shown in the report and in the provider message header.
        /// processOBR sets it to null before the order lookup to tell whether insertNewOrder filled
        /// it.
        /// </summary>
        string strCPTDesc;
		/// <summary>
		/// OBR result status. Only "F" makes the report say FINAL and triggers
		/// SetResultStatusAsFinal.
		/// </summary>
		string resultStatusCode;
		string resultStatusDesc;
		/// <summary>
		/// Name of the attachment type that is looked up or created for the report. ConsumeMessage
		/// assigns it only for messages it recognises as microbiology.
		/// </summary>
		string resulttype;
		/// <summary>
		/// Visit date that insertNewOrder takes from the ExtractDate mapping; it is also the new
		/// order's order date.
		/// </summary>
		private DateTime visitDate;
		private string labaccessionnumber;
		/// <summary>
		/// Accession number from the OBR, cut to 25 characters. It keys the order reuse in
		/// insertNewOrder and the final-status update in SetResultStatusAsFinal.
		/// </summary>
		private string cyvirixaccessionnumber;
		/// <summary>
		/// Value of the mapping's ProcessUnsolicated attribute. "true" in any casing lets
		/// getObservationOrderUid create orders that were not found.
		/// </summary>
		private string order;
		private string source;
		/// <summary>
		/// Display label for the specimen code, reset before each report is written.
		/// </summary>
		private string specimenLabel="";
		/// <summary>
		/// Source description printed in the report, filled either by insertNewOrder or by
		/// processOBR.
		/// </summary>
		private string sourceDesc;
		string specimenDesc;

		/// <summary>
		/// Reports that this processor handles its own errors; ConsumeMessage records failures on
		/// the message through changeStatus.
		/// </summary>
		public bool HandleErrors
		{
			get
			{
				return true;
			}

		}
		/// <summary>
		/// Nothing is generated here: the arguments are ignored and an empty string is returned.
		/// </summary>
		public string GenerateMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, Guid uid, string objectType, string actionType, string context, Guid HL7ActionTypeObjectUid)
		{
			return "";
		}

		


		/// <summary>
		/// Handles one message: lab lookup, mapping load, partner copy, patient match, then each
		/// OBR in document order. Each branch ends in changeStatus, which saves and clears
		/// errorMessage. Work from earlier OBRs that processOBR already saved stays saved when a
		/// later OBR fails.
		/// </summary>
		public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
		{
			// One-based OBR position, passed to processOBR and used as a new visit procedure's
			// DisplayOrder.
			int itr = 1;
			xMapping = new XmlDocument();
			XmlDocument xMessage = new XmlDocument();

			// IndexOf > 0 holds only for a match after the first character. Without a match,
			// resulttype keeps the value it already had.
			if (message.HL7Message.RawMessage.IndexOf("|M MCG|") > 0)
			{
				resulttype = "Microbiology";
			}
			// labName is filled as a side effect and used in error texts. A missing lab sets
			// OtherError and the message is not processed further.
			labUid = getLabUid(objectContext, message.HL7Message.HL7PartnerMessage.HL7PartnerUid);
			if (labUid == System.Guid.Empty)
			{
				errorMessage = "Cannot Find Laboratory " + labName + " for the Message." + message.HL7MessageUid.ToString();
				changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.OtherError);
				return;
			}

			

			if (message.XmlMessage != "")
			{
				// Carriage returns, line feeds, tabs and backslashes are stripped from the stored
				// mapping before it is parsed, so none of these characters survive in mapping
				// XPaths or attribute values.
				xMapping.LoadXml(messageXmlDefintion.FieldMappingTable.Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("\\", ""));
				xMessage.LoadXml(message.XmlMessage);
				Guid personUid;
				// Only the first PID in the document is used, and every OBR is filed under that
				// one patient.
				XmlNode pidNode = xMessage.SelectSingleNode("//PID");
                // Runs before the patient match and saves its copy at once, so the copy is queued
                // for the other partner even when this message later fails.
                CopiesToPartners(objectContext, message);
                personUid = processPID(objectContext, pidNode);
				if (personUid != Guid.Empty)
				{
					
					
					XmlNodeList obrNodeList;
					// ".//OBR" from the document node returns every OBR at any depth, in document
					// order.
					obrNodeList = xMessage.SelectNodes(".//OBR");
					int nOuter;
					int Count = obrNodeList.Count;
					for (nOuter = 0; nOuter < obrNodeList.Count; nOuter++)
					{
						processOBR(objectContext, personUid, (XmlNode)obrNodeList[nOuter], itr);
						itr++;
						if (errorFlag)
						{
							break;
						}
					}

				
					if (!errorFlag)
					{
						changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.OK);
					}
					else
					{
						changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.OtherError);
					}
				}
				else
				{
					// The patient could not be matched; the text processPID appended is stored
					// with the error.
					changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.OtherError);
				}
			}
			else
			{
				// An empty XML body fails the message without any lookup beyond the laboratory.
				errorMessage += "XML Message is Blank. ";
				changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.OtherError);
			}

		}

		/// <summary>
		/// Sets the final status, clears the error rows found for the message and saves. For
		/// OtherError, one new row carries the accumulated errorMessage with a generic assembly
		/// error code; for OK, no new row is added. Clearing errorMessage at the end keeps one
		/// message's text out of the next.
		/// </summary>
		private void changeStatus(ObjectContext objectContext, Guid hl7MessageUid, HL7MessageStatus status)
		{
			HL7Message hl7Message = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid = {0}", hl7MessageUid);
			hl7Message.Status = status;

			IEntityObjectList<HL7MessageError> errors = new HL7MessageErrorFactory(objectContext).Find("HL7MessageUid = {0}", hl7MessageUid);
			errors.Clear(true);
			if (status == HL7MessageStatus.OtherError)
			{
				HL7MessageError newError = new HL7MessageErrorFactory(objectContext).CreateObject();
				newError.HL7MessageErrorUid = Guid.NewGuid();
				newError.HL7MessageUid = hl7MessageUid;
				newError.Error = "Error while processing MessageType :'ORU' => " + errorMessage;
				newError.ErrorCode = (int)HL7MessagesConsumeErrorCode.SF_GenericAssemblyError;
				newError.ErrorStatus = (int)status;
				newError.LastModifiedDate = DateTime.Now;

			}
			objectContext.SaveChanges();


			errorMessage = "";
		}

		/// <summary>
		/// Updates one order from an OBR and its nested OBX and NTE segments. It builds the text
		/// report, files it as an attachment and notifies the provider. Changes are saved, and the
		/// temporary report file deleted, only when errorFlag is clear at the end.
		/// </summary>
		private void processOBR(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
		{
			string path = null;
			string Filename = null;
			Guid RelAttachmentGroupUid = Guid.Empty;
			// Reports are written to this folder first and then read back as bytes for the
			// attachment; the file is deleted after a successful save.
			path = @"C:\Attachment";
			FileInfo _FileInfo = null;
			AttachmentGroup objAttachmentGroup = null;

			cyvirixaccessionnumber = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.CyvirixAccessionNumber']", xMapping), obrNode);


			// An accession number longer than 25 characters keeps only its first 25.
			if (cyvirixaccessionnumber.Length > 25)
			{
				cyvirixaccessionnumber = cyvirixaccessionnumber.Substring(0, 25);
			}

			strCPTDesc = null;
			// May create the visit, visit procedure and order through insertNewOrder, which also
			// fills strCPTDesc. An empty result means no order could be found or made.
			Guid observationOrderUid = getObservationOrderUid(objectContext, personUid, obrNode, objDisplayOrder);
			if (observationOrderUid != Guid.Empty)
			{
				ObservationOrder objOO = new ObservationOrderFactory(objectContext).FindUnique("ObservationOrderUid = {0}", observationOrderUid);

				// An order found by tracking number did not pass through insertNewOrder: the report
				// names its procedure, and this OBR's source, specimen and code.
				if (strCPTDesc == null)
				{
					strCPTDesc = objOO.VisitProcedure != null ? objOO.VisitProcedure.Procedure.ShortDescription : "";
					sourceDesc = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.Name']", xMapping), obrNode);
					specimenDesc = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'SpecimenDescription']", xMapping), obrNode);
					objCPTCode = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.MICExternalID']", xMapping), obrNode).Trim();
				}

				// A blank mapped value leaves the stored accession number unchanged; the lab
				// accession below follows the same rule.
				if (cyvirixaccessionnumber != "")
				{
					objOO.CyvirixAccessionNumber = cyvirixaccessionnumber;
				}

				labaccessionnumber = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.LabAccessionNumber']", xMapping), obrNode);
				if (labaccessionnumber != "")
				{
					objOO.LabAccessionNumber = labaccessionnumber;
				}

				string extractDate = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ExtractDate']", xMapping), obrNode);
				if (extractDate != "")
				{
					// Timestamps go through convertToDateTime, so a mapped value shorter than 8
					// characters throws here.
					objOO.ExtractDateTime = convertToDateTime(extractDate);
				}

				// The order date is overwritten only when the order already has one. Orders
				// created by insertNewOrder get the visit date, so they qualify.
				if (objOO.OrderDateTime.HasValue)
				{
					string orderDate = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderDate']", xMapping), obrNode);
					if (orderDate != "")
					{
						objOO.OrderDateTime = convertToDateTime(orderDate);
					}
				}

				// A missing receive date defaults to the current time.
				string receiveDate = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ReceiveDate']", xMapping), obrNode);
				if (receiveDate != "")
				{
					objOO.ReceiveDateTime = convertToDateTime(receiveDate);
				}
				else
				{
					objOO.ReceiveDateTime = DateTime.Now;
				}

				// Result Date
				string ResultDateXPath = GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultDate']", xMapping);
				if (ResultDateXPath == "")
				{
					objOO.ResultDateTime = objOO.ReceiveDateTime;
				}
				else
				{
					string resultDate = GetHL7FieldValue(ResultDateXPath, obrNode);
					if (resultDate != "")
					{
						objOO.ResultDateTime = convertToDateTime(resultDate);
					}
					else
					{
						objOO.ResultDateTime = objOO.ReceiveDateTime;
					}
				}
				resultStatusCode = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultStatusCode']", xMapping), obrNode);
				if (resultStatusCode != "")
				{
					objOO.ResultStatusCode = resultStatusCode;
				}
				// Only the exact code "F" counts as final; an empty or any other code prints
				// PRELIMINARY in the report.
				if (resultStatusCode == "F")
				{
					resultStatusDesc = "FINAL";
				}
				else
				{
					resultStatusDesc = "PRELIMINARY";
				}


				XmlNodeList NTENodeList;
				// ".//NTE" also returns notes nested under OBX nodes, so the parent check keeps
				// only NTEs directly under this OBR. A non-empty note gets a line break, and every
				// note gets two spaces; for example, notes "A" and "" give "A", a line break and
				// four spaces.
				NTENodeList = obrNode.SelectNodes(".//NTE");
				string NTE = "";
				foreach (XmlNode entryNTE in NTENodeList)
				{
					if (entryNTE.ParentNode.Name == "OBR")
					{
						string text_NTE = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Notes']", xMapping), entryNTE);
						if (text_NTE != "")
						{
							text_NTE += Environment.NewLine;
						}
						NTE += text_NTE;
						NTE += "  ";
					}
				}
				// Notes are replaced on every result, and become empty when the OBR has no direct
				// NTE.
				objOO.Notes = NTE;

				XmlNodeList obxNodeList;
				// The report, the attachment, the final status and the provider notice below all
				// run only when the OBR has at least one OBX.
				obxNodeList = obrNode.SelectNodes(".//OBX");
				if (obxNodeList.Count > 0)
				{
					// sAttach starts as null, and string concatenation treats null as empty, so
					// the first append works. Each OBX value, and each NTE under that OBX, goes on
					// its own line in document order.
					string sAttach = null;
					foreach (XmlNode entrey in obxNodeList)
					{
						string Val_OBX = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationValue']", xMapping), entrey);

						sAttach += Val_OBX.ToString() + Environment.NewLine;

						NTENodeList = entrey.SelectNodes(".//NTE");
						foreach (XmlNode entryNTE in NTENodeList)
						{
							Val_OBX = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX-NTE']/HL7FieldMapping[@FieldName = 'ObservationValue.Notes']", xMapping), entryNTE);
							sAttach += Val_OBX.ToString() + Environment.NewLine;

						}

					}
					// Creates C:\Attachment through its parent C:\ when the folder is missing.
					DirectoryInfo di = new DirectoryInfo(@"C:\");

					if (!Directory.Exists(path))
					{
						DirectoryInfo directory2Create = di.CreateSubdirectory("Attachment");
					}
					// A report made only of whitespace and line breaks is not written, which
					// leaves Filename null and skips the attachment group below.
					if (sAttach.Trim() != "")
					{
						// OrderProviderUid holds a person UID; the provider's name is shown as
						// "Last,First", each part trimmed.
						ViewProvider provider = new ViewProviderFactory(objectContext).FindUnique("PersonUid = {0}", objOO.OrderProviderUid);
						string SProvider = provider.LastName.Trim() + "," + provider.FirstName.Trim();


						//Filename
						Filename = DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString() + DateTime.Now.Year.ToString() + DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString() + DateTime.Now.Millisecond.ToString();
						// The name is month, day, year, hour, minute, second and millisecond
						// joined with no separators or padding.
						FileStream file = new FileStream(path + "\\" + Filename.ToString() + ".txt", FileMode.Create, FileAccess.Write);

						ViewFindPatient objViewFindPatient = new ViewFindPatientFactory(objectContext).FindUnique("PersonUid = {0}", personUid);
						// The first column is padded to the longest of patient name, provider,
						// procedure, source and a non-blank specimen label, plus 2, so the second
						// column lines up. For example, lengths 12, 9, 20 and 6 with a blank label
						// give 20 + 2 = 22.
						int iIndentWidth = 0;

						string sPatientName = objViewFindPatient.FullName;
						// The specimen code is turned into a display label through the
						// MICSpecimenDescription list. If nothing matches, specimenLabel stays
						// empty.
						specimenLabel = "";
						if (specimenDesc!="")
						{
							ListMisc objListMisc = new ListMiscFactory(objectContext).FindFirst("ListType='MICSpecimenDescription' and Name={0}", specimenDesc);
						if(objListMisc!=null)
						{
							 specimenLabel = (objListMisc.Val).ToString();
						}

						}
						if (sPatientName.Length > iIndentWidth)
						{
							iIndentWidth = sPatientName.Length;
						}
						if (SProvider.Length > iIndentWidth)
						{
							iIndentWidth = SProvider.Length;
						}
						if (strCPTDesc.Length > iIndentWidth)
						{
							iIndentWidth = strCPTDesc.Length;
						}

						if (sourceDesc.Length > iIndentWidth)
						{
							iIndentWidth = sourceDesc.Length;
						}
						if(specimenLabel.Trim()!="" && specimenLabel.Length>iIndentWidth)
						{
							iIndentWidth = specimenLabel.Length;
						}

						iIndentWidth = iIndentWidth + 2;

						// Layout: a blank line, five label rows, a blank line, the status word
						// padded to 10, a blank line, then the OBX text.
						StreamWriter wsw = new StreamWriter(file);
						wsw.Write(Environment.NewLine);


						// Patient name and birth date come from the patient view found by person
						// UID, not from the PID segment.
						wsw.Write("Patient Name  \t: " + sPatientName.PadRight(iIndentWidth) + "DOB       : " + objViewFindPatient.Birthdate.ToShortDateString() + Environment.NewLine);
						wsw.Write("Reg Dr.       \t: " + SProvider.PadRight(iIndentWidth) + Environment.NewLine);
						wsw.Write("Procedure     \t: " + strCPTDesc.PadRight(iIndentWidth) + "Collected : " + objOO.OrderDateTime.ToString("MM/dd/yyyy hh:mm tt") + Environment.NewLine);
						wsw.Write("Source        \t: " + sourceDesc.PadRight(iIndentWidth) + "Received  : " + objOO.ReceiveDateTime.ToString("MM/dd/yyyy hh:mm tt") + Environment.NewLine);
						wsw.Write("Specimen Desc \t: " + specimenLabel.PadRight(iIndentWidth) + Environment.NewLine);
						wsw.Write(Environment.NewLine);
						wsw.Write(resultStatusDesc.PadRight(10) + Environment.NewLine);
						wsw.Write(Environment.NewLine);



						wsw.WriteLine(sAttach);

						// Closing the writer flushes its buffer into the file. The file must be
						// closed before it is reopened for reading further down.
						wsw.Close();
						file.Close();



					}
					// A non-null Filename means a report was written in this call. path then
					// becomes that file's full path and _FileInfo keeps it for deletion; otherwise
					// path is emptied, which skips the attachment group and link.
					if (Filename != null)
					{
						path = path + "\\" + Filename.ToString() + ".txt";
						_FileInfo = new FileInfo(path);
					}
					else
					{
						path = "";
					}




					//Extracting AttachmentType Name from ResultType
					ListAttachmentType objAttachmentType;
					// The attachment type is matched by the resulttype name and created when
					// missing, with the external-application display type.
					objAttachmentType = new ListAttachmentTypeFactory(objectContext).FindFirst("Name  = {0}", resulttype);
					Guid AttachmentTypeUid;

					if (objAttachmentType == null)
					{

						objAttachmentType = new ListAttachmentTypeFactory(objectContext).CreateObject();
						AttachmentTypeUid = System.Guid.NewGuid();
						objAttachmentType.AttachmentTypeUid = AttachmentTypeUid;
						objAttachmentType.Name = resulttype;
						objAttachmentType.DisplayTypeID = (ListAttachmentType.DisplayTypeIDs.ExternalApplication);
					}
					else
					{
						AttachmentTypeUid = objAttachmentType.AttachmentTypeUid;
					}

					if (path != "")
					{




						// Groups are matched by name alone, so every order with the same code and
						// lab accession shares one group; for example, code "ABC" and accession
						// "123" give "ABC - 123".
						string fileName = string.Format("{0} - {1}", objCPTCode, labaccessionnumber);
						objAttachmentGroup = new AttachmentGroupFactory(objectContext).FindFirst("Name={0}", fileName);
						if (objAttachmentGroup == null)
						{
							objAttachmentGroup = new AttachmentGroupFactory(objectContext).CreateObject();
							objAttachmentGroup.AttachmentTypeUid = AttachmentTypeUid;

							objAttachmentGroup.Name = fileName;
						}
						//Loading file into T_Attachment
						byte[] binContent = new byte[0];
						RelAttachmentGroup objReleAttachmentGroup;
						// A read failure sets errorFlag and returns before the save, so nothing
						// from this OBR is saved here and the file is not deleted. ConsumeMessage
						// then stops and stores the exception text.
						try
						{
							FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
							binContent = new byte[fs.Length];
							fs.Read(binContent, 0, (int)fs.Length);
							fs.Close();
						}
						catch (Exception Ex)
						{
							errorFlag = true;
							errorMessage = "File Attachment failure - " + Ex.Message;
							return;
						}

						// An existing link between this group and this order means the result was
						// filed before. In that case the attachment with the same group, type and
						// file name gets the new bytes, and if none matches, nothing is updated.
						// Otherwise a new link and a new text attachment are created.
						objReleAttachmentGroup = new RelAttachmentGroupFactory(objectContext).FindUnique("AttachmentGroupUid = {0} AND ObservationOrderUid = {1}", objAttachmentGroup.AttachmentGroupUid, objOO.ObservationOrderUid);
						if (objReleAttachmentGroup == null)
						{
							objReleAttachmentGroup = new RelAttachmentGroupFactory(objectContext).CreateObject();
							RelAttachmentGroupUid = System.Guid.NewGuid();
							objReleAttachmentGroup.RelAttachmentGroupUid = RelAttachmentGroupUid;
							objReleAttachmentGroup.AttachmentGroupUid = objAttachmentGroup.AttachmentGroupUid;
							objReleAttachmentGroup.ObservationOrderUid = objOO.ObservationOrderUid;

							Attachment objAttachment;
							objAttachment = new AttachmentFactory(objectContext).CreateObject();
							objAttachment.AttachmentGroupUid = objAttachmentGroup.AttachmentGroupUid;
							objAttachment.AttachmentTypeUid = AttachmentTypeUid;
							objAttachment.AttachmentContentSize = binContent.Length;
							objAttachment.RawAttachment.AttachmentContent = binContent;
							objAttachment.AttachmentContentType = ".txt";
							objAttachment.FileExtension = ".txt";
							objAttachment.FileName = objCPTCode + " - " + labaccessionnumber;
						}
						else
						{
							string fileName1 = ((objCPTCode + " - " + this.labaccessionnumber));
							RelAttachmentGroupUid = objReleAttachmentGroup.RelAttachmentGroupUid;
							Attachment attachment = new AttachmentFactory(objectContext).FindUnique("AttachmentGroupUid={0} and AttachmentTypeUid={1} and FileName={2}", objAttachmentGroup.AttachmentGroupUid, AttachmentTypeUid, fileName1);

							if (attachment != null)
							{
								attachment.AttachmentContentSize = binContent.Length;
								attachment.RawAttachment.AttachmentContent = binContent;
							}

						}
					}

					// A final result marks this order, and every other non-deleted order with the
					// same accession number, through SetResultStatusAsFinal.
					if (String.Equals(this.resultStatusCode, "F"))
					{
						objOO.ResultStatusID = 7;
						SetResultStatusAsFinal(objectContext, cyvirixaccessionnumber);
					}

					objOO.AttachmentTypeUid = AttachmentTypeUid;
					objOO.LastModifiedDate = DateTime.Now;
					objOO.ElectronicResult = true;
					// insertAttachement receives Guid.Empty as the link when none was set, for
					// example when no report file was written.
					if (!errorFlag)
					{
						insertAttachement(objectContext, objOO, RelAttachmentGroupUid);
					}
				}
				// errorFlag stays set past this method only when no order was found or created, or
				// when the file read failed and returned above; that is what stops the OBR loop in
				// ConsumeMessage.
				errorFlag = false;
			}
			else
			{
				errorFlag = true;
			}

			// On success the order, attachment and message rows are saved together, and then the
			// temporary report file is deleted.
			if (!errorFlag)
			{
				objectContext.SaveChanges();
				if (_FileInfo != null)
				{
					_FileInfo.Delete();
				}
			}
		}


		/// <summary>
		/// Reads the ResultType attribute of the mapping's root ORU element; it returns "" when the
		/// root is not ORU or the attribute is absent.
		/// </summary>
		public string getResultType()
		{
			XmlElement msg = (XmlElement)xMapping.SelectSingleNode("ORU");
			if (msg != null)
			{
				return msg.GetAttribute("ResultType");
			}
			return "";
		}

        /// <summary>
        /// Applies to every non-deleted order sharing the accession number, not only the current
        /// one. The attachment is found by "&lt;procedure external ID&gt; - &lt;lab
        /// accession&gt;" with colons removed, through the first link of each order. The text is
        /// decoded, PRELIMINARY is replaced by FINAL, and the result is encoded back as ASCII, so
        /// any non-ASCII character becomes '?'.
        /// </summary>
        private void SetResultStatusAsFinal(ObjectContext objectContext, string cyvirixaccessionnumber)
        {
            // Each matching order gets status id 7 and code "F", the same values processOBR puts
            // on the current order.
            IEntityObjectList<ObservationOrder> observationOrder = new ObservationOrderFactory(objectContext).Find("IsDelete=0 And CyvirixAccessionNumber = {0}", cyvirixaccessionnumber);

            foreach (ObservationOrder objObservation in observationOrder)
            {
                objObservation.ResultStatusID = 7;
                objObservation.ResultStatusCode = "F";
                RelAttachmentGroup objReleAttachmentGroup = new RelAttachmentGroupFactory(objectContext).FindFirst("ObservationOrderUid = {0}", objObservation.ObservationOrderUid);
                if (objReleAttachmentGroup != null)
                {
                    string fileName = (objObservation.VisitProcedure.Procedure.ExternalID.ToString() + " - " + (objObservation.LabAccessionNumber.ToString()));
                    fileName= fileName.Replace(":","");
                    Attachment attachment = new AttachmentFactory(objectContext).FindFirst("AttachmentGroupUid={0} and AttachmentTypeUid={1} and FileName={2}", objReleAttachmentGroup.AttachmentGroupUid, objObservation.AttachmentTypeUid, fileName);

                    if (attachment != null)
                    {
                        StreamReader streamReader = new StreamReader(new MemoryStream(attachment.RawAttachment.AttachmentContent));
                        String message = streamReader.ReadToEnd();
                        // Every occurrence of PRELIMINARY is replaced, including any inside the
                        // OBX text itself.
                        byte[] attachmentBytes = System.Text.Encoding.ASCII.GetBytes(message.Replace("PRELIMINARY", "FINAL"));
                        MemoryStream attachment_stream = new MemoryStream(attachmentBytes);
                        attachment_stream.Read(attachmentBytes, 0, (int)attachment_stream.Length);
                        attachment_stream.Close();

                        attachment.AttachmentContentSize = attachmentBytes.Length;
                        attachment.RawAttachment.AttachmentContent = attachmentBytes;
                    }
                }
            }
        }

		/// <summary>
		/// Files one OBX as a structured value. It looks for the observation item in the given
		/// relation list, by external ID when the OBX has one and otherwise by trimmed name, and
		/// creates a new item when none matches. It then finds or creates the value row for this
		/// order, item and lab and copies the OBX fields into it. Nothing is saved here.
		/// </summary>
		private void processOBX(ObjectContext objectContext, ObservationOrder objOO, System.Xml.XmlNode obxNode, Guid listObservationUid, IEntityObjectList<RelObservationObservationItem> objRelObservationObservationItemlist)
		{
			ListObservationItem objListObservationItem;
			Guid observationItemUid = Guid.Empty;
			string Observation_Item_ExternalID = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.ExternalID']", xMapping), obxNode);
			string Observation_Item_Name = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.Name']", xMapping), obxNode);
			string Unit_Of_Measure = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationItem.Measurement']", xMapping), obxNode);
			observationItemUid = Guid.Empty;

            //Get the ObservationItem From the given List

            foreach (RelObservationObservationItem objReletionObservationItem in objRelObservationObservationItemlist)
            {
                if (Observation_Item_ExternalID != "")
                {
                    if (objReletionObservationItem.ObservationItem.ExternalID == Observation_Item_ExternalID)
                    {
                        observationItemUid = objReletionObservationItem.ObservationItem.ObservationItemUid;
                        break;
                    }

                }
                else
                {
                    if (objReletionObservationItem.ObservationItem.Name == Observation_Item_Name.Trim())
                    {
                        observationItemUid = objReletionObservationItem.ObservationItem.ObservationItemUid;
                        break;
                    }

                }
            }
			if (observationItemUid == Guid.Empty)
			{
				// A new item keeps the OBX external ID even when it is blank; name and unit are
				// set only when present.
				observationItemUid = Guid.NewGuid();////Insert New ObservationItem
				objListObservationItem = new ListObservationItemFactory(objectContext).CreateObject();
				objListObservationItem.ObservationItemUid = observationItemUid;
				objListObservationItem.ExternalID = Observation_Item_ExternalID;
				if (Observation_Item_Name != "")
				{
					objListObservationItem.Name = Observation_Item_Name;
				}
				if (Unit_Of_Measure != "")
				{
					objListObservationItem.Measurement = Unit_Of_Measure;
				}
			}



			ObservationValue objObservationValue = new ObservationValueFactory(objectContext).FindFirst("ObservationOrderUid = {0} And ObservationItemUid = {1} AND LaboratoryUid = {2}",
				objOO.ObservationOrderUid, observationItemUid, objOO.LaboratoryUid);


			if (objObservationValue == null)
			{
				objObservationValue = new ObservationValueFactory(objectContext).CreateObject();
				objObservationValue.ObservationValueUid = Guid.NewGuid();
				objObservationValue.ObservationOrderUid = objOO.ObservationOrderUid;
				objObservationValue.LaboratoryUid = objOO.LaboratoryUid;
				objObservationValue.ObservationItemUid = observationItemUid;

				objObservationValue.Name = Observation_Item_Name;

				objObservationValue.VisitUid = objOO.VisitUid;
			}

			objObservationValue.LastModifiedDate = System.DateTime.Now;
			string displayOrder = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.DisplayOrder']", xMapping), obxNode);
			// A blank display order becomes 0; any non-numeric text makes Convert.ToInt32 throw a
			// FormatException.
			if (displayOrder == "")
			{
				displayOrder = "0";

			}
			objObservationValue.DisplayOrder = System.Convert.ToInt32(displayOrder);
			
			
			string observationValue = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationValue']", xMapping), obxNode);

			if (observationValue != "")
			{
				objObservationValue.ObservationValue = observationValue;
			}
			else
			{
				objObservationValue.ObservationValue = "";

			}
			string referenceRange = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ReferenceRange']", xMapping), obxNode);

			if (referenceRange != "")
			{
				objObservationValue.ReferenceRange = referenceRange;
			}

			string abnormalFlagCode = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.AbnormalFlagCode']", xMapping), obxNode);
			if (abnormalFlagCode != "")
			{
				// Only the first character of the abnormal flag is kept, so "HH" becomes "H".
				if (abnormalFlagCode.Length > 1)
				{
					objObservationValue.AbnormalFlagCode = abnormalFlagCode.Substring(0, 1);
				}
				else
				{
					objObservationValue.AbnormalFlagCode = abnormalFlagCode;
				}
			}
			string resultStatusCode = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ResultStatusCode']", xMapping), obxNode);

			if (resultStatusCode != "")
			{
				objObservationValue.ResultStatusCode = resultStatusCode;
			}

			string observationDate = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.DateTimeValue']", xMapping), obxNode);

			if (observationDate != "")
			{
				objObservationValue.DateTimeValue = convertToDateTime(observationDate);
				objObservationValue.DateTimeValue = convertToDateTime(observationDate);

			}
			else
			{
				// An OBX without a date is stamped with the current time.
				objObservationValue.DateTimeValue = DateTime.Now;
			}
			string textNotes = "";
			XmlNodeList NTENodeList;
			NTENodeList = obxNode.SelectNodes(".//NTE");
			// Notes use the same format as OBR notes: a line break after each non-empty note and
			// two spaces after each note.
			foreach (XmlNode entryNTE in NTENodeList)
			{
				string text_NTE = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX-NTE']/HL7FieldMapping[@FieldName = 'ObservationValue.Notes']", xMapping), entryNTE);
				if (text_NTE != "")
				{
					text_NTE += Environment.NewLine;
				}
				textNotes += text_NTE;
				textNotes += "  ";

			}
			if (textNotes != "")
			{
				objObservationValue.Notes = textNotes;
			}
			else
			{
				objObservationValue.Notes = "";
			}
			// The lab range for an item is written only when the lab-item relationship is new;
			// later results never change it.
			RelObservationItemLaboratory objRelationship = new RelObservationItemLaboratoryFactory(objectContext).FindFirst("LaboratoryUid = {0} And ObservationItemUid = {1}",
				objOO.LaboratoryUid, observationItemUid);
			if (objRelationship == null)
			{

				objRelationship = new RelObservationItemLaboratoryFactory(objectContext).CreateObject();
				objRelationship.RelObservationItemLaboratoryUid = System.Guid.NewGuid();
				objRelationship.LaboratoryUid = objOO.LaboratoryUid;
				objRelationship.ObservationItemUid = observationItemUid;
				referenceRange = referenceRange.Trim();
				if (referenceRange != "")
				{
					// "3.5-5.0" gives min "3.5" and max "5.0"; "<10" gives an empty min and max
					// "<10"; ">2" gives min ">2" and an empty max; any other text such as "NEG"
					// goes into both.
					if (referenceRange.IndexOf("-") > -1)
					{
						objRelationship.StringMin = referenceRange.Substring(0, referenceRange.IndexOf("-"));
						objRelationship.StringMax = referenceRange.Substring(referenceRange.IndexOf("-") + 1);
					}
					else if (referenceRange.IndexOf("<") > -1)
					{
						objRelationship.StringMin = "";
						objRelationship.StringMax = referenceRange;
					}
					else if (referenceRange.IndexOf(">") > -1)
					{
						objRelationship.StringMin = referenceRange;
						objRelationship.StringMax = "";
					}
					else
					{
						objRelationship.StringMin = referenceRange;
						objRelationship.StringMax = referenceRange;
					}
				}
				else
				{
					objRelationship.StringMin = "";
					objRelationship.StringMax = "";
				}
			}
			// Links the item to the observation list with this OBX's display order when that link
			// does not exist yet.
			RelObservationObservationItem objRelObservationObservationItem = new RelObservationObservationItemFactory(objectContext).FindFirst("ObservationItemUid  = {0} And ObservationUid = {1}",
				observationItemUid, listObservationUid);

			if (objRelObservationObservationItem == null)
			{
				objRelObservationObservationItem = new RelObservationObservationItemFactory(objectContext).CreateObject();
				objRelObservationObservationItem.RelObservationObservationItemUid = Guid.NewGuid();
				objRelObservationObservationItem.ObservationItemUid = observationItemUid;
				objRelObservationObservationItem.ObservationUid = listObservationUid;
				objRelObservationObservationItem.DisplayOrder = System.Convert.ToInt32(displayOrder);
			}




		}




		/// <summary>
		/// Notifies the ordering provider that a result arrived, but only when the provider has a
		/// user record. A message for the same patient, type, header and visit is reused. Its
		/// approval entry is pointed at the new attachment link and reset to neither approved nor
		/// rejected, so a repeated result comes back for review. Nothing is saved here; processOBR
		/// saves afterwards.
		/// </summary>
		private void insertAttachement(ObjectContext objectContext, ObservationOrder objObservationOrder, Guid objRelAttachmentGroupUid)
		{
			UserPRM objUser = new UserPRMFactory(objectContext).FindFirst("PersonUid = {0}", objObservationOrder.OrderProviderUid);


			if (objUser == null)
			{
				return;
			}

			String sMsg = "Result received from " + objObservationOrder.Laboratory.Name + " for the test " + strCPTDesc + " Ordered on " + objObservationOrder.OrderDateTime.ToLongDateString();

			Guid messageUid = Guid.Empty;
			// The header is part of the lookup key, so a different procedure description or order
			// date produces a separate message.
			Message objMessage = new MessageFactory(objectContext).FindFirst("PersonUid = {0} And MessageTypeUid = {1} And Header = {2} and VisitUid={3}", objObservationOrder.PatientUid, MessageAA.MessageType, sMsg,objObservationOrder.VisitUid);
			if (objMessage == null)
			{
				messageUid = Guid.NewGuid();
				objMessage = new MessageFactory(objectContext).CreateObject();
				objMessage.MessageUid = messageUid;
				objMessage.PersonUid = objObservationOrder.PatientUid;
				objMessage.MessageTypeUid = MessageAA.MessageType;
				objMessage.Header = sMsg;
				objMessage.MessageUrgencyUid = new ListMessageUrgencyFactory(objectContext).FindFirst("Name = 'Routine'").MessageUrgencyUid;
				objMessage.VisitUid = objObservationOrder.VisitUid;
				// The cast needs ResultDateTime to hold a value; processOBR always sets it before
				// calling here.
				objMessage.CreatedDateTime = (DateTime)objObservationOrder.ResultDateTime;
			}
			else
			{
				messageUid = objMessage.MessageUid;
			}
			// The provider is added as a recipient at most once per message.
			MessageUser objMsgUser = new MessageUserFactory(objectContext).FindFirst("UserUid = {0} And MessageUid = {1}", objObservationOrder.OrderProviderUid, messageUid);
			if (objMsgUser == null)
			{
				objMsgUser = new MessageUserFactory(objectContext).CreateObject();
				objMsgUser.MessageUserUid = Guid.NewGuid();
				objMsgUser.UserUid = objObservationOrder.OrderProviderUid;
				objMsgUser.MessageUid = messageUid;
				objMsgUser.LastModifiedDate = DateTime.UtcNow;
			}

			MessageAA objMessageaa = new MessageAAFactory(objectContext).FindFirst("MessageUid = {0}", messageUid);
			if (objMessageaa != null)
			{
				objMessageaa.RelAttachmentGroupUid = objRelAttachmentGroupUid;

				objMessageaa.Approved = false;

				objMessageaa.Rejected = false;
				objMessageaa.LastModifiedDate = DateTime.UtcNow;

			}
			else
			{
				objMessageaa = new MessageAAFactory(objectContext).CreateObject();

				objMessageaa.MessageUid = messageUid;

				objMessageaa.RelAttachmentGroupUid = objRelAttachmentGroupUid;

				objMessageaa.Approved = false;

				objMessageaa.Rejected = false;
			}
		}








		/// <summary>
		/// Creates an HL7 result message for the order's provider, again only when the provider has
		/// a user record. An order already linked to a message with the "Result received from
		/// &lt;lab&gt;. " header is left as it is. Otherwise a message with that header for the
		/// patient and type is reused or created, linked to the order, addressed to the provider
		/// and given review notes.
		/// </summary>
		private void insertMessage(ObjectContext objectContext, ObservationOrder objObservationOrder)
		{
			UserPRM objUser = new UserPRMFactory(objectContext).FindFirst("PersonUid = {0}", objObservationOrder.OrderProviderUid);


			if (objUser == null)
			{
				return;
			}

			IEntityObjectList<RelMessageHL7ObservationOrder> messageHL7ObservationOrder = new RelMessageHL7ObservationOrderFactory(objectContext).Find("ObservationOrderUid = {0}", objObservationOrder.ObservationOrderUid);
			RelMessageHL7ObservationOrder objRelMessageHL7ObservationOrder = null;

			string populationMessage = "Result received from " + objObservationOrder.Laboratory.Name + ". ";

			foreach (RelMessageHL7ObservationOrder relMessageHL7ObservationOrder in messageHL7ObservationOrder)
			{
				if (relMessageHL7ObservationOrder.Message.Message.Header == populationMessage)
				{
					objRelMessageHL7ObservationOrder = relMessageHL7ObservationOrder;
					break;
				}
			}

			if (objRelMessageHL7ObservationOrder == null)
			{
				Guid messageUid = Guid.Empty;
				Message objMessage = new MessageFactory(objectContext).FindFirst("PersonUid = {0} And MessageTypeUid = {1} And Header = {2}", objObservationOrder.PatientUid, MessageHL7.MessageType, populationMessage);
				if (objMessage == null)
				{
					messageUid = Guid.NewGuid();
					objMessage = new MessageFactory(objectContext).CreateObject();
					objMessage.MessageUid = messageUid;
					objMessage.PersonUid = objObservationOrder.PatientUid;
					objMessage.MessageTypeUid = MessageHL7.MessageType;
					objMessage.Header = populationMessage;
					objMessage.MessageUrgencyUid = new ListMessageUrgencyFactory(objectContext).FindFirst("Name = 'Routine'").MessageUrgencyUid;
					objMessage.CreatedDateTime = (DateTime)objObservationOrder.ResultDateTime;
				}
				else
				{
					messageUid = objMessage.MessageUid;
				}

				objRelMessageHL7ObservationOrder = new RelMessageHL7ObservationOrderFactory(objectContext).CreateObject();
				objRelMessageHL7ObservationOrder.RelMessageHL7ObservationOrderUid = Guid.NewGuid();
				objRelMessageHL7ObservationOrder.MessageUid = messageUid;
				objRelMessageHL7ObservationOrder.ObservationOrderUid = objObservationOrder.ObservationOrderUid;
				objRelMessageHL7ObservationOrder.LastModifiedDate = DateTime.UtcNow;

				MessageUser objMsgUser = new MessageUserFactory(objectContext).FindFirst("UserUid = {0} And MessageUid = {1}", objObservationOrder.OrderProviderUid, messageUid);
				if (objMsgUser == null)
				{
					objMsgUser = new MessageUserFactory(objectContext).CreateObject();
					objMsgUser.MessageUserUid = Guid.NewGuid();
					objMsgUser.UserUid = objObservationOrder.OrderProviderUid;
					objMsgUser.MessageUid = messageUid;
					objMsgUser.LastModifiedDate = DateTime.UtcNow;
				}

				MessageHL7 objMessageHL7 = new MessageHL7Factory(objectContext).FindFirst("MessageUid = {0}", messageUid);
				if (objMessageHL7 == null)
				{
					objMessageHL7 = new MessageHL7Factory(objectContext).CreateObject();
					objMessageHL7.MessageUid = messageUid;
					objMessageHL7.ObservationOrderUid = objObservationOrder.ObservationOrderUid;

					populationMessage = "Review Result Data Test: " + objCPTCode + ". ";
					// The review notes are stored as RTF, so the plain sentence is wrapped in an
					// RTF header and closing brace.
					objMessageHL7.ReviewNotes = "{\\rtf1\\ansi\\ansicpg1252\\deff0{\\fonttbl{\\f0\\fnil\\fcharset0 Microsoft Sans Serif;}}  \\viewkind4\\uc1\\pard\\lang1033\\f0\\fs17 " + populationMessage + "\\par  }  ";
					objMessageHL7.LastModifiedDate = DateTime.UtcNow;
				}

			}
		}

		/// <summary>
		/// Matches the PID to one active patient, returning Guid.Empty and appending a description
		/// to errorMessage when it cannot. With an external ID, a single active match wins;
		/// otherwise last name, first name and DOB must all be present for the name search. Without
		/// an external ID, both names must be present, and DOB is compared only when several
		/// patients share the name.
		/// </summary>
		private Guid processPID(ObjectContext objectContext, System.Xml.XmlNode pidNode)
		{
			string ExternalID = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'patient.ExternalId']", xMapping), pidNode);
			string Person_LastName = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.LastName']", xMapping), pidNode);
			string Person_FirstName = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.FirstName']", xMapping), pidNode);
			string Person_DOB = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.Birthdate']", xMapping), pidNode);
			// The birth date is cut to its first 8 digits and dashes are added, so "YYYYMMDDhhmm"
			// becomes "YYYY-MM-DD" for Convert.ToDateTime. Shorter values are left as they are.
			if (Person_DOB.Length > 8)
			{
				Person_DOB = Person_DOB.Substring(0, 8).ToString();
				Person_DOB = Person_DOB.Insert(4, "-").Insert(7, "-");
			}
			else if (Person_DOB.Length == 8)
			{
				Person_DOB = Person_DOB.Insert(4, "-").Insert(7, "-");
			}


			string Person_Gender = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.Gender.ANSICode']", xMapping), pidNode);
			patientExternalID = ExternalID;
			if (ExternalID == "")
			{
				if (Person_LastName.Trim() != "" && Person_FirstName.Trim() != "")
				{
					IEntityObjectList<ViewFindPatient> patients = new ViewFindPatientFactory(objectContext).Find("LastName = {0} and FirstName = {1} and Inactive = 0", Person_LastName, Person_FirstName);
					if (patients.Count == 1)
					{
						return patients[0].PersonUid;
					}
					else if (patients.Count > 1)
					{
						for (int itr = 0; itr < patients.Count; itr++)
						{
							// Ties are broken by comparing birth dates as short date strings, and
							// the first patient with the same date wins.
							if (patients[itr].Birthdate.ToShortDateString() == Convert.ToDateTime(Person_DOB).ToShortDateString())
							{
								return patients[itr].PersonUid;
							}
						}
						errorMessage = errorMessage
							+ "Could not found person with External ID = " + ExternalID
							+ " and LastName = " + Person_LastName
							+ " and FirstName = " + Person_FirstName
							+ " and dob = " + Convert.ToDateTime(Person_DOB).ToString()
							+ " . Please check in 'Desktop->Find Patient' that the patient with ExternalID " + ExternalID + " exists";
						return Guid.Empty;
					}
					else
					{
						if (Person_DOB.Trim() != "")
						{
							errorMessage = errorMessage
								+ "Could not found person with External ID = " + ExternalID
								+ " and LastName = " + Person_LastName
								+ " and FirstName = " + Person_FirstName
								+ " and dob = " + Convert.ToDateTime(Person_DOB).ToString()
								+ " . Please check in 'Desktop->Find Patient' that the patient with ExternalID " + ExternalID + " exists";
						}
						else
						{
							errorMessage = errorMessage + "Could not found person with External ID = " + ExternalID + " and LastName = " + Person_LastName + " and FirstName = " + Person_FirstName + " and dob = " + Person_DOB + " . Please check in 'Desktop->Find Patient' that the patient with ExternalID " + ExternalID + " exists";
						}
						return Guid.Empty;
					}
				}
				else
				{
					if (Person_DOB.Trim() != "")
					{
						errorMessage = errorMessage
							+ "Could not found person with External ID = " + ExternalID
							+ " and LastName = " + Person_LastName
							+ " and FirstName = " + Person_FirstName
							+ " and dob = " + Convert.ToDateTime(Person_DOB).ToString()
							+ " . Please check in 'Desktop->Find Patient' that the patient with ExternalID " + ExternalID + " exists";
					}
					else
					{
						errorMessage = errorMessage + "Could not found person with External ID = " + ExternalID + " and LastName = " + Person_LastName + " and FirstName = " + Person_FirstName + " and dob = " + Person_DOB + ". Please check in 'Desktop->Find Patient' that the patient with ExternalID " + ExternalID + " exists";
					}


					return Guid.Empty;
				}
			}
			else
			{

				// An external ID with no match, or with several matches, falls through to the name
				// search below.
				IEntityObjectList<ViewFindPatient> patients = new ViewFindPatientFactory(objectContext).Find("ExternalID = {0} and Inactive = 0", ExternalID);
				if (patients.Count == 1)
				{
					return patients[0].PersonUid;
				}
				else if (Person_LastName.Trim() != "" && Person_FirstName.Trim() != "" && Person_DOB.Trim()!="")
				{

					patients = new ViewFindPatientFactory(objectContext).Find("LastName = {0} and FirstName = {1} and Inactive = 0", Person_LastName, Person_FirstName);
					if (patients.Count == 1)
					{
						return patients[0].PersonUid;
					}
					else if (patients.Count > 1)
					{
						for (int itr = 0; itr < patients.Count; itr++)
						{
							if (patients[itr].Birthdate.ToShortDateString() == Convert.ToDateTime(Person_DOB).ToShortDateString())
							{
								return patients[itr].PersonUid;
							}
						}
						errorMessage = errorMessage
							+ "Could not found person with External ID = " + ExternalID
							+ " and LastName = " + Person_LastName
							+ " and FirstName = " + Person_FirstName
							+ " and dob = " + Convert.ToDateTime(Person_DOB).ToString()
							+ " . Please check in 'Desktop->Find Patient' that the patient with ExternalID " + ExternalID + " exists";
						return Guid.Empty;
					}
					else
					{
						if (Person_DOB.Trim() != "")
						{
							errorMessage = errorMessage
								+ "Could not found person with External ID = " + ExternalID
								+ " and LastName = " + Person_LastName
								+ " and FirstName = " + Person_FirstName
								+ " and dob = " + Convert.ToDateTime(Person_DOB).ToString()
								+ ". Please check in 'Desktop->Find Patient' that the patient with ExternalID " + ExternalID + " exists";
						}
						else
						{
							errorMessage = errorMessage + "Could not found person with External ID = " + ExternalID + " and LastName = " + Person_LastName + " and FirstName = " + Person_FirstName + " and dob = " + Person_DOB + " . Please check in 'Desktop->Find Patient' that the patient with ExternalID " + ExternalID + " exists";
						}
						return Guid.Empty;
					}
				}
				else
				{
					if (Person_DOB.Trim() != "")
					{
						errorMessage = errorMessage
							+ "Could not found person with External ID = " + ExternalID
							+ " and LastName = " + Person_LastName
							+ " and FirstName = " + Person_FirstName
							+ " and dob = " + Convert.ToDateTime(Person_DOB).ToString()
							+ " . Please check in 'Desktop->Find Patient' that the patient with ExternalID " + ExternalID + " exists";
					}
					else
					{
						errorMessage = errorMessage + "Could not found person with External ID = " + ExternalID + " and LastName = " + Person_LastName + " and FirstName = " + Person_FirstName + " and dob = " + Person_DOB + ". Please check in 'Desktop->Find Patient' that the patient with ExternalID " + ExternalID + " exists";
					}
					return Guid.Empty;
				}
			}

		}


		/// <summary>
		/// Finds the order this OBR reports on, or creates one when the mapping allows unsolicited
		/// results. Orders are matched by tracking number, patient and lab, and several matches are
		/// narrowed by the OBR's observation ID against the procedure's code or external ID. No
		/// match, or several matches with no procedure match, lead to insertNewOrder when allowed
		/// and to an error otherwise.
		/// </summary>
		private Guid getObservationOrderUid(ObjectContext objectContext, Guid personUid, System.Xml.XmlNode obrNode, int objDisplayOrder)
		{
			order = getUnsoliciated();
			string Tracking_Number = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.TrackingNum']", xMapping), obrNode);

			if (Tracking_Number == "")
			{
				ListLaboratory labs = new ListLaboratoryFactory(objectContext).FindUnique("LaboratoryUid = {0}", labUid);

				// A missing attribute gives "" and so disables order creation.
				if ((order).ToLower() == "true")
				{
					return insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder);
				}
				else
				{
					errorMessage = errorMessage + "Could not find Tracking Number in the message From the Laboratory." + labName + "For Patient ExternalID: " + patientExternalID;
					return Guid.Empty;
				}
			}
			else
			{
				IEntityObjectList<ObservationOrder> objObservationOrders = new ObservationOrderFactory(objectContext).Find("TrackingNum = {0} And PatientUid = {1} And LaboratoryUid = {2}", Tracking_Number, personUid, labUid);
				if (objObservationOrders.Count == 1)
				{
					return objObservationOrders[0].ObservationOrderUid;
				}
				else if (objObservationOrders.Count > 1)
				{
					string observation_ExternalID = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.ExternalID']", xMapping), obrNode);
					foreach (ObservationOrder obs in objObservationOrders)
					{
						if (obs.VisitProcedure != null)
						{
							if ((obs.VisitProcedure.Procedure.Code == observation_ExternalID) || (obs.VisitProcedure.Procedure.ExternalID == observation_ExternalID))
							{
								return obs.ObservationOrderUid;
							}
						}
					}
				}



				ListLaboratory labs = new ListLaboratoryFactory(objectContext).FindUnique("LaboratoryUid = {0}", labUid);

				if ((order).ToLower() == "true")
				{
					return insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder);
				}
				errorMessage = errorMessage + "Could not find Observation for Laboraotory : " + labName + ", Tracking number " + Tracking_Number + ", Patient ExternalID :" + patientExternalID + ".";
				return Guid.Empty;
			}
		}

		public string getUnsoliciated()
		{
			XmlElement msg = (XmlElement)xMapping.SelectSingleNode("ORU");
			if (msg != null)
			{
				return msg.GetAttribute("ProcessUnsolicated");
			}
			return "";
		}

		/// <summary>
		/// Turns an HL7 timestamp into a parseable string: "YYYYMMDD" becomes "YYYY-MM-DD",
		/// "YYYYMMDDhhmm" becomes "YYYY-MM-DD hh:mm", and "YYYYMMDDhhmmss" becomes "YYYY-MM-DD
		/// hh:mm:ss". Everything after the twelfth character is appended unchanged after a colon.
		/// Input shorter than 8 characters, or 9 to 11 long, makes Substring throw, and parsing
		/// follows the current culture.
		/// </summary>
		private DateTime convertToDateTime(string dateToConvert)
		{
			string newdate = dateToConvert.Substring(0, 8).ToString();
			string newtime = "";
			if (dateToConvert.Length > 8)
			{
				newtime = dateToConvert.Substring(8, 2) + ":" + dateToConvert.Substring(10, 2);
				if (dateToConvert.Length > 12)
				{
					newtime = newtime + ":" + dateToConvert.Substring(12);
				}
				newdate = newdate.Insert(4, "-").Insert(7, "-");
				dateToConvert = newdate + " " + newtime;
			}
			else
			{
				dateToConvert = dateToConvert.Insert(4, "-").Insert(7, "-");
			}
			return Convert.ToDateTime(dateToConvert);

		}

		/// <summary>
		/// Maps the sending partner to a laboratory by the partner's ExternalId. It sets labName to
		/// the partner's name for error texts and returns Guid.Empty when no lab has that external
		/// ID.
		/// </summary>
		private Guid getLabUid(ObjectContext objectContext, Guid partnerUid)
		{
			HL7Partner objHL7Partner = new HL7PartnerFactory(objectContext).FindFirst("HL7PartnerUid = {0}", partnerUid);
			labName = objHL7Partner.Name;
			ListLaboratory objListLab = new ListLaboratoryFactory(objectContext).FindFirst("ExternalID = {0}", objHL7Partner.ExternalId);

			if (objListLab != null)
			{
				return objListLab.LaboratoryUid;
			}
			else
			{
				return System.Guid.Empty;
			}
		}

		/// <summary>
		/// When the mapping's CopiestoPartner attribute is set, it queues a copy of this message,
		/// both XML and raw text, as a new HL7 message for that partner-message UID with status
		/// ReadyForInterfaceEngine and a retry time of now. The Guid constructor throws on text
		/// that is not a GUID.
		/// </summary>
		private void CopiesToPartners(ObjectContext objectContext,cyviRix.Prm.BusinessObject.MessagesToConsume message)
		{
			XmlElement msg = (XmlElement)xMapping.SelectSingleNode("ORU");
			string copiesToPartner = msg.GetAttribute("CopiestoPartner");
			if (!string.IsNullOrEmpty(copiesToPartner))
			{
				HL7Message objHL7Message = new HL7MessageFactory(objectContext).CreateObject();
				objHL7Message.HL7PartnerMessageUid = new Guid(copiesToPartner);
				objHL7Message.XmlMessage = message.XmlMessage;
				objHL7Message.RawMessage = message.HL7Message.RawMessage;
				objHL7Message.Status = HL7MessageStatus.ReadyForInterfaceEngine;
				objHL7Message.RetryTime = DateTime.Now;
				objectContext.SaveChanges();
			}


		}



		/// <summary>
		/// strCPTDesc, sourceDesc, specimenDesc and objCPTCode, which the report uses, are assigned
		/// here for a new order (processOBR assigns them for an order found by tracking number).
		/// The OBX mapping entries read here are evaluated against the OBR node, so
		/// those paths must resolve from OBR. The procedure must be exactly one active entry with
		/// this external ID for this laboratory.
		/// </summary>
		private Guid insertNewOrder(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
		{
			source = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.ExternalID']", xMapping), obrNode);
			sourceDesc = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.Name']", xMapping), obrNode);
			specimenDesc = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'SpecimenDescription']", xMapping), obrNode);
			objCPTCode = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.MICExternalID']", xMapping), obrNode);
			string Lab_ExternalID = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Laboratory.ExternalID']", xMapping), obrNode);

			// Trimmed before the check, so a code of only spaces counts as missing.
			objCPTCode = objCPTCode.Trim();
			if (objCPTCode == "")
			{
				errorMessage += "CPT Code not found in the Result, so could not create new order. ";
				return Guid.Empty;
			}
			// Procedures are matched only among active rows of this lab, by the trimmed code.
			IEntityObjectList<ListProcedure> objProcedures = new ListProcedureFactory(objectContext).Find("ExternalID = {0} and LaboratoryUid={1} and Inactive=0", objCPTCode,labUid);
			
			ListProcedure objProcedure = null;
			if (objProcedures.Count == 0)
			{
				errorMessage += "1 - CPT external id not found, so could not create new order. - " + objCPTCode;
				return Guid.Empty;
			}
			else if (objProcedures.Count == 1)
			{
				objProcedure = objProcedures[0];
			}
			else if (objProcedures.Count > 1)
			{
				errorMessage += "1 - Multiple CPT external id found, so could not create new order. - " + objCPTCode;
				return Guid.Empty;
			}

			strCPTDesc = objProcedure.ShortDescription;
			Guid providerUid = Guid.Empty;
			string Provider_ExternalID = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.ExternalID']", xMapping), obrNode);
			string Provider_LastName = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.LastName']", xMapping), obrNode);
			string Provider_FirstName = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.Person.FirstName']", xMapping), obrNode);
			string Provider_ExternalID2 = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'OrderProvider.ExternalID']", xMapping), obrNode);
			string Provider_LastName2 = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'OrderProvider.Person.LastName']", xMapping), obrNode);
			string Provider_FirstName2 = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'OrderProvider.Person.FirstName']", xMapping), obrNode);

			// The provider is looked up first through the ObservationOrder.OrderProvider mapping
			// fields and then through the OrderProvider fields; if both fail, no order is created.
			providerUid = findProvider(objectContext, obrNode, Provider_ExternalID, Provider_LastName, Provider_FirstName);
			if (providerUid == Guid.Empty)
			{
				providerUid = findProvider(objectContext, obrNode, Provider_ExternalID2, Provider_LastName2, Provider_FirstName2);
			}
			if (providerUid == Guid.Empty)
				{
					return Guid.Empty;
				}
			string Order_DateTime = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ExtractDate']", xMapping), obrNode);

			Guid visitUid = Guid.Empty;
			Visit objVisit = null;

			// ExtractDate serves as both the visit date and the new order's date. An existing
			// visit is reused only for the same date, patient and provider.
			if (Order_DateTime != "")
			{
				visitDate = convertToDateTime(Order_DateTime);
				objVisit = new VisitFactory(objectContext).FindFirst("VisitDate = {0} AND PatientUid = {1} AND ProviderUid = {2}",
				visitDate, personUid, providerUid);
			}
			else
			{
				errorMessage += "Visit Date  not found in OBR segment, so could not create visit.";
				return Guid.Empty;
			}
			if (objVisit == null)
			{

				// A created visit is a completed lab visit that needs no superbill.
				objVisit = new VisitFactory(objectContext).CreateObject();
				visitUid = System.Guid.NewGuid();
				objVisit.VisitUid = visitUid;
				objVisit.ProviderUid = providerUid;
				objVisit.PatientUid = personUid;
				objVisit.SuperbillRequired = false;
				objVisit.VisitDate = visitDate;
				objVisit.IsCompleted = true;
				objVisit.VisitTypeUid = SystemGuid.VisitType_Lab; 
			}
			else
			{
				visitUid = objVisit.VisitUid;
			}

			Guid visitProcedureUid;
			// Only a visit procedure for the same procedure that is not yet performed is reused. A
			// new one takes the OBR's position in the message as its display order.
			VisitProcedure objVisitProcedure = new VisitProcedureFactory(objectContext).FindFirst("IsPerformed = 0 and VisitUid = {0} And ProcedureUid = {1}",
				visitUid, objProcedure.ProcedureUid);
			if (objVisitProcedure == null)
			{
				objVisitProcedure = new VisitProcedureFactory(objectContext).CreateObject();
				visitProcedureUid = System.Guid.NewGuid();

				objVisitProcedure.IsPerformed = false;
				objVisitProcedure.VisitProcedureUid = visitProcedureUid;
				objVisitProcedure.VisitUid = visitUid;
				objVisitProcedure.Unit = 1;
				objVisitProcedure.DisplayOrder = objDisplayOrder;

				objVisitProcedure.SetProcedure(objProcedure);
				objVisitProcedure.Name = "(" + objProcedure.Code + ") " + objProcedure.ShortDescription;
			}
			else
			{
				visitProcedureUid = objVisitProcedure.VisitProcedureUid;
			}

			string trackingNum = GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.TrackingNum']", xMapping), obrNode);
			//save the new observation order
			ObservationOrder objObservationOrder = new ObservationOrderFactory(objectContext).FindFirst("IsDelete=0 And PatientUid = {0} AND VisitUid = {1} AND VisitProcedureUid = {2} And LaboratoryUid = {3} And CyvirixAccessionNumber = {4}",
				personUid, visitUid, visitProcedureUid, labUid, cyvirixaccessionnumber);
			// An order is reused when patient, visit, visit procedure, lab and the cut accession
			// number all match and it is not deleted. A new one starts with status id 2, this
			// provider and the visit date as its order date.
			if (objObservationOrder == null)
			{
				objObservationOrder = new ObservationOrderFactory(objectContext).CreateObject();
				Guid observationOrderUid = System.Guid.NewGuid();
				objObservationOrder.ObservationOrderUid = observationOrderUid;
				objObservationOrder.PatientUid = personUid;
				objObservationOrder.VisitUid = visitUid;
				objObservationOrder.VisitProcedureUid = visitProcedureUid;
				objObservationOrder.LaboratoryUid = labUid;
				objObservationOrder.ResultStatusID = 2;
				objObservationOrder.OrderProviderUid = providerUid;
				objObservationOrder.OrderDateTime = visitDate;
				return observationOrderUid;
			}
			return objObservationOrder.ObservationOrderUid;
		}


		/// <summary>
		/// Returns the PersonUid of an active provider: by external ID when one is given, and
		/// otherwise, or when that finds none, by the single active person with both names who is
		/// also an active provider. Each failure returns Guid.Empty. These error branches assign
		/// errorMessage, except the no-data case, which appends.
		/// </summary>
		private Guid findProvider(ObjectContext objectContext, XmlNode obrNode, string providerID, string sLastName, string sFirstName)
		{
			Provider objProvider;
			if (providerID == "")
			{
				if (sLastName.Trim() != "" && sFirstName.Trim() != "")
				{
					IEntityObjectList<Person> person = new PersonFactory(objectContext).Find("LastName = {0} And FirstName = {1} And Inactive = 0", sLastName, sFirstName);
					Person obj;
					if (person.Count == 1)
					{
						// The list holds exactly one person here, so FindFirst on it returns that
						// person.
						obj = person.FindFirst("LastName = {0} And FirstName = {1} And Inactive = 0", sLastName, sFirstName);
						objProvider = new ProviderFactory(objectContext).FindFirst("PersonUid = {0} And Inactive = 0", obj.PersonUid);
						if (objProvider != null)
						{
							return obj.PersonUid;
						}
						else
						{
							errorMessage = " Could not find Provider with Last Name = " + sLastName + " and FirstName = " + sFirstName +
								"'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";

							return Guid.Empty;
						}
					}
					else if (person.Count > 1)
					{
						errorMessage = " Duplication of Provider with ExternalID '" + providerID + " and Last Name = " + sLastName + " and FirstName = " + sFirstName +
												"'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";

						return Guid.Empty;
					}
					else
					{
						errorMessage = " Could not find Provider with Last Name = " + sLastName + " and FirstName = " + sFirstName +
							"'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";

						return Guid.Empty;
					}
				}
				else
				{
					errorMessage += " Could not Map Provider as no Provider data found in Result. ";
					return Guid.Empty;
				}
			}
			objProvider = new ProviderFactory(objectContext).FindFirst("ExternalID = {0} And Inactive = 0", providerID);

			if (objProvider != null)
			{
				return objProvider.PersonUid;
			}
			else
			{
				if (sLastName.Trim() != "" && sFirstName.Trim() != "")
				{
					IEntityObjectList<Person> person = new PersonFactory(objectContext).Find("LastName = {0} And FirstName = {1} And Inactive = 0", sLastName, sFirstName);
					Person obj;
					if (person.Count == 1)
					{
						obj = person.FindFirst("LastName = {0} And FirstName = {1} And Inactive = 0", sLastName, sFirstName);
						objProvider = new ProviderFactory(objectContext).FindFirst("PersonUid = {0} And Inactive = 0", obj.PersonUid);
						if (objProvider != null)
						{
							return obj.PersonUid;
						}
						else
						{
							errorMessage = " Could not find Provider with ExternalID '" + providerID + " and  Last Name = " + sLastName + " and FirstName = " + sFirstName +
								"'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";

							return Guid.Empty;
						}
					}
					else if (person.Count > 1)
					{
						errorMessage = " Duplication of Provider with ExternalID '" + providerID + " and Last Name = " + sLastName + " and FirstName = " + sFirstName +
																"'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";

						return Guid.Empty;
					}
					else
					{
						errorMessage = " Could not find Provider with ExternalID '" + providerID + " and  Last Name = " + sLastName + " and FirstName = " + sFirstName +
							"'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";

						return Guid.Empty;
					}
				}
				else
				{
					errorMessage = " Could not find Provider with ExternalID '" + providerID +
						"'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider exists. ";

					return Guid.Empty;
				}
			}
		}

		/// <summary>
		/// Returns the value of the first attribute of the element at sXPath, or "" when no element
		/// matches.
		/// </summary>
		private string GetHL7AttributeValue(string sXPath, XmlDocument xDocument)
		{
			XmlElement msg = (XmlElement)xDocument.SelectSingleNode(sXPath);
			string strRet = "";
			if (msg != null)
			{
				strRet = msg.Attributes[0].Value.ToString();
			}
			return strRet;
		}

		/// <summary>
		/// Reads a message field. The mapped path gets a leading "." so it is evaluated below xNode
		/// rather than from the document root, and the element's InnerText is returned. An empty
		/// path or no match gives "". When a path ending in ".1" does not match, for example
		/// "/OBX.5.1", the ".1" is dropped and "/OBX.5" is read instead if its first child is text
		/// or CDATA.
		/// </summary>
		private string GetHL7FieldValue(string sXPath, XmlNode xNode)
		{
			if (sXPath == "")
			{
				return "";
			}
			sXPath = "." + sXPath;
			XmlElement msg = (XmlElement)xNode.SelectSingleNode(sXPath);
			string strRet = "";
			if (msg != null)
			{
				strRet = msg.InnerText;
			}
			else
			{
				int dotIndex = sXPath.LastIndexOf(".");
				if (dotIndex > -1)
				{
					string suffix = sXPath.Substring(dotIndex + 1);
					if (suffix == "1")
					{
						sXPath = sXPath.Substring(0, dotIndex);
						XmlNode msg2 = xNode.SelectSingleNode(sXPath);
						if (msg2 != null)
						{
							if (msg2.FirstChild != null)
							{
								if (msg2.FirstChild.NodeType == XmlNodeType.Text || msg2.FirstChild.NodeType == XmlNodeType.CDATA)
								{
									// Substring(1) removes the "." added above, because the
									// recursive call adds it again.
									strRet = GetHL7FieldValue(sXPath.Substring(1), xNode);
								}
							}
						}
					}
				}
			}


			return strRet;
		}

		/// <summary>
		/// Returns the second attribute, by position, of the mapping element at sXPath; every field
		/// read uses it as the XPath into the message. It gives "" when the mapping has no such
		/// element, so attribute order in the mapping XML matters.
		/// </summary>
		private string GetHL7SecondAttributeValue(string sXPath, XmlDocument xDocument)
		{
			XmlElement msg = (XmlElement)xDocument.SelectSingleNode(sXPath);
			string strRet = "";
			if (msg != null)
			{
				strRet = msg.Attributes[1].Value.ToString();
			}
			return strRet;
		}
	}
}
