/*
 * Consumes an HL7 ORU result message that has already been parsed into XML. It resolves the
 * sending laboratory and the patient, turns OBR segments into observation orders and their OBX
 * segments into observation values, and queues a review message for a provider. ConsumeMessage
 * drives the flow in this order: getLabUid, processPID, then processOBR for each OBR. processOBR
 * calls getObservationOrderUid (which may fall back to insertNewOrder), then processOBX and
 * insertMessage. The fields xMapping, xMessage, labUid, labName, errorFlag, errorMessage and
 * objCPTCode are shared state that earlier steps write and later steps read, so these methods
 * depend on being called in that order. Values are read from segment positions named in a
 * field-mapping XML, and failures reach changeStatus, which marks the HL7 message for retry with
 * the collected error text.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Web.Services;
using System.Web;
using System.Linq;
using Neo.Core;
using Neo.Framework;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.InterfaceEngine;
using cyviRix.Framework.Types;
namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{	
	/// <summary>
	/// This class is used for processing ORUR01 Messages.
	/// </summary>
	public class ORUR01_Orchard : ORUBase, IInterfaceProcessor
	{		
		// Mapping Document
		private	XmlDocument xMapping = new XmlDocument();
		// Parsed Session Message Document
		private	XmlDocument xMessage = new XmlDocument();
		// Laboartory Uid
		private	Guid labUid;
		// Flag to check error
		private	bool errorFlag = false;
		// ErrorMessage String.
		private	string errorMessage;
		// LabName
		private	string labName;
		// Patient External ID
		private string	patientExternalID;
        /// <summary>
        /// Holds the OBR observation external ID most recently read. getObservationOrderUid and
        /// insertNewOrder both overwrite it, and insertNewOrder also trims it and cuts it at the
        /// first dot. insertMessage writes it into the review notes, so the notes show whatever the
        /// latest OBR lookup left here.
        /// </summary>
        private string objCPTCode;        
		/// <summary>
		/// Set by insertNewOrder before a visit is looked up. It becomes the date of a newly
		/// created visit and the OrderDateTime of a newly created order, or is replaced by the date
		/// of the visit that was found.
		/// </summary>
		private DateTime visitDate;
		/// <summary>
		/// Always true, so callers are told that this processor handles its own errors through
		/// changeStatus and the error log.
		/// </summary>
		public bool HandleErrors
		{
			get { return true; }
		}
		/// <summary>
		/// This method is for Consume Message
		/// </summary>
		/// <param name="objectContext"></param>
		/// <param name="messageXmlDefintion"></param>
		/// <param name="message"></param>
		public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
		{
			// Never incremented in this method, so every visit procedure that insertNewOrder
			// creates for this message gets display order 1.
			int	objDisplayOrder = 1;
			// A fresh mapping document is built for every message, while xMessage keeps the same
			// instance and has its contents replaced by LoadXml below.
			xMapping	= new XmlDocument();					
			// getLabUid also sets labName, which the error text below and later error texts use
			// even when no laboratory is matched.
			labUid	= getLabUid(objectContext, message.HL7Message.HL7PartnerMessage.HL7PartnerUid);
			if (labUid == Guid.Empty)
			{
				errorMessage	= "Cannot Find Laboratory " + labName + " for the Message."
								+ message.HL7MessageUid.ToString();
				// changeStatus stores the current errorMessage as an error row and then clears the
				// field, so the text must be built before this call.
				changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.ErrorRetrying);
				return;
			}

			if(message.XmlMessage != "")
			{					
					// Carriage returns, line feeds, tabs and every backslash are stripped from the
					// whole mapping text, attribute values included, before it is parsed.
					xMapping.LoadXml(messageXmlDefintion.FieldMappingTable.Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace(@"\", ""));
					xMessage.LoadXml(message.XmlMessage);
					// Takes the first PID anywhere in the message. When there is none, processPID
					// receives null and reports a missing segment separator.
					XmlNode pidNode = xMessage.SelectSingleNode("//PID");
					string errorMsg = "";
					// processPID fills its own out error text, which is appended to the shared
					// errorMessage here. It also sets the patientExternalID field used in later
					// error texts.
					Guid personUid = processPID(xMapping, objectContext, pidNode, message, out errorMsg, out patientExternalID);
                    errorMessage += errorMsg;
					if (personUid != Guid.Empty)
					{
						// Selects OBR nodes at any depth of the message document, in document
						// order.
						XmlNodeList lstOBR	= xMessage.SelectNodes(".//OBR");
						int obrCount = lstOBR.Count;
						// After each call, errorFlag is set exactly when processOBR got no order
						// uid string. The loop then stops, and the OBRs already handled stay
						// committed by processOBR's own SaveChanges.
						for (int intobrCount = 0; intobrCount < lstOBR.Count; intobrCount++)
						{
							
							processOBR(objectContext, personUid, lstOBR[intobrCount], objDisplayOrder, message.HL7Message);
							if (errorFlag)
							{
								break;
							}
						}
						
						if (!errorFlag)
						{
							// Reached only when the last processOBR call left errorFlag clear.
							LogError.SetMessageSuccess(objectContext, message.HL7MessageUid);
						}
						else
						{
							changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.ErrorRetrying);
						}
					}
					else
					{
						// The patient was not resolved, so no OBR is processed and the error text
						// from processPID goes into the retry record.
						changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.ErrorRetrying);
					}
			}
			else
			{
				// An empty XmlMessage is recorded as an error and retried without the mapping
				// document being loaded.
				errorMessage	+= "XML Message is Blank. ";
				changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.ErrorRetrying);
			}
		}

		/// <summary>
		/// This is used to change status of HL7Message depending upon processing.
		/// </summary>
		/// <param name="objectContext"></param>
		/// <param name="hl7MessageUid"></param>
		/// <param name="status"></param>
		private void changeStatus(ObjectContext objectContext, Guid hl7MessageUid, HL7MessageStatus status)
		{
			// The HL7 message row is loaded by uid so that its status can be set to the value
			// passed in.
			HL7Message	hl7Message	= new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid = {0}",
									hl7MessageUid);	
			hl7Message.Status	= status;
			IEntityObjectList<HL7MessageError>	eList	= 
								new HL7MessageErrorFactory(objectContext).Find("HL7MessageUid = {0}", 
								hl7MessageUid);
			// Any error rows already attached to this HL7 message are cleared first, so at most
			// the one row created below describes the latest attempt.
			eList.Clear(true);
			// An error row is added only for ErrorRetrying. It carries the accumulated
			// errorMessage behind a fixed ORU prefix, so the text must be complete before this
			// call.
			if (status == HL7MessageStatus.ErrorRetrying)
			{
				HL7MessageError	hl7MessageError				= new HL7MessageErrorFactory(objectContext).CreateObject();
				hl7MessageError.HL7MessageUid			= hl7MessageUid;
				hl7MessageError.Error					= "Error while processing " 
														+ "MessageType :'ORU' => " + errorMessage;
				hl7MessageError.ErrorCode				= 121;
				hl7MessageError.ErrorStatus				= 500;
				hl7MessageError.LastModifiedDate		= DateTime.Now;				
			}
			objectContext.SaveChanges();
			// Clearing the field after saving keeps text from one attempt out of the next error
			// record.
			errorMessage	= "";
		}
		
		/// <summary>
		/// This method process the OBR Node depending upon information, and inserts Observation Order.
		/// </summary>
		/// <param name="objectContext"></param>
		/// <param name="mirthPersonUid"></param>
		/// <param name="obrNode"></param>
		private void processOBR(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder,
			HL7Message message)
		{
			// Returns null when no order could be found or created. Otherwise it returns a uid
			// string, which is parsed into a Guid for the lookup below.
			String objOOUid	= getObservationOrderUid(objectContext, personUid, obrNode, objDisplayOrder
				, message);
			if (objOOUid != null)
			{
				ObservationOrder    objOO	= new ObservationOrderFactory(objectContext).FindUnique("ObservationOrderUid = {0}",
						new Guid(objOOUid));
			
				//LabAccessionNumber
				string LabAccessionNumber	= CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(
						"//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = " 
						+ "'ObservationOrder.LabAccessionNumber']", xMapping), obrNode);
				// Here and for the other OBR fields below, an empty mapped value leaves the stored
				// field as it was instead of blanking it.
				if (LabAccessionNumber != "")
				{
					objOO.LabAccessionNumber = LabAccessionNumber;
				}
				//ExtractDateTime
				string strExtractDate		= CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(
						"//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = " 
						+ "'ObservationOrder.ExtractDate']", xMapping), obrNode);
				if (strExtractDate != "")
				{
					// convertToDateTime expects the compact yyyyMMdd[HHmm[...]] form and throws on
					// text it cannot reshape.
					objOO.ExtractDateTime		= convertToDateTime(strExtractDate);
				}
				
				//OrderDateTime
				if (objOO.OrderDateTime != null)
				{
					// The OrderDate is taken from the message only when the order already has an
					// OrderDateTime.
					string strOrderDate			= CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(
							"//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = " 
							+ "'ObservationOrder.OrderDate']", xMapping), obrNode);
					if (strOrderDate != "")
					{
						objOO.OrderDateTime		= convertToDateTime(strOrderDate);
					}
				}
				
				//ReceiveDateTime
				string strReceiveDate			= CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(
						"//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = " 
						+ "'ObservationOrder.ReceiveDate']", xMapping), obrNode);
				if (strReceiveDate != "")
				{
					objOO.ReceiveDateTime		= convertToDateTime(strReceiveDate);
				}
				else
				{
					// With no receive date in the OBR, the time of processing is stored, so
					// ReceiveDateTime is always set.
					objOO.ReceiveDateTime		= DateTime.Now;
				}

				//ResultDateTime
				string strResultDate			= GetHL7SecondAttributeValue(
						"//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = " 
						+ "'ObservationOrder.ResultDate']", xMapping);
				// When the mapping has no ResultDate entry, or the mapped OBR field is empty,
				// ResultDateTime copies the ReceiveDateTime set just above. That is why the
				// receive date is handled first.
				if (strResultDate == "")
				{
					objOO.ResultDateTime		= objOO.ReceiveDateTime;
				}
				else
				{
					strResultDate				= CommonBase.GetHL7FieldValue(strResultDate, obrNode);
					if (strResultDate != "")
					{
						objOO.ResultDateTime		= convertToDateTime(strResultDate);
					}
					else
					{
						objOO.ResultDateTime		= objOO.ReceiveDateTime;
					}
				}
				
				//Technician
				string strTechLastName			= CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(
						"//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = " 
						+ "'ObservationOrder.Technician.LastName']", xMapping), obrNode);
				string strTechFirstName			= CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(
						"//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = " 
						+ "'ObservationOrder.Technician.FirstName']", xMapping), obrNode);
				// Always overwritten. For last name X and first name Y the result is "Technician :
				// X Y"; with both empty it becomes "Technician : " followed by one more space.
				string strTechnician			= strTechLastName + " " + strTechFirstName;
				objOO.Technician				= "Technician : " + strTechnician;
				
				//ResultStatusCode
				string strResultStatusCode			= CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(
						"//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = " 
						+ "'ObservationOrder.ResultStatusCode']", xMapping), obrNode);
				if (strResultStatusCode != "")
				{
					// ResultStatusCode stays in strResultStatusCode, because it also picks the
					// ResultStatusID further down.
					objOO.ResultStatusCode		= strResultStatusCode;
				}

                //Notes
                XmlNodeList lstNTE_OBR = obrNode.SelectNodes(".//NTE");
                // NTE nodes at any depth are selected, but only those whose parent is the OBR
                // itself are kept, so notes under OBX do not land here. A non-empty note gets a
                // line break, and two spaces follow every note, including an empty one. For notes
                // "A" and "" the result is "A", a line break and four spaces. The order's Notes
                // are always replaced.
                string sNotes = "";
                foreach (XmlNode nteNode in lstNTE_OBR)
                {
                    if (nteNode.ParentNode.Name == "OBR")
                    {
                        string ObservationOrderNotes	= CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(
                                "//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = " 
                                + "'ObservationOrder.Notes']", xMapping), nteNode);
                        if (ObservationOrderNotes != "") ObservationOrderNotes += Environment.NewLine;
                        sNotes += ObservationOrderNotes;                     
                        sNotes += "  ";                       
                    }
                }
                objOO.Notes = sNotes;
                XmlNodeList lstOBX	= obrNode.SelectNodes(".//OBX");
				// Without OBX nodes there is no template, attachment type, status update or review
				// message. The errorFlag reset and the save below still run.
				if (lstOBX.Count > 0)
				{					
					// Looks for an existing observation template for this order. A null result
					// leads to a new template named after the order's procedure.
					ListObservation objListObservation = FindMatchingTemplate(objectContext, xMapping, obrNode, objOO);
					Guid Uid = Guid.Empty;
					if (objListObservation == null)
					{
						// The procedure's short description is the base name, or the empty text
						// when the order has no visit procedure. GetProcedureName then adds a
						// numeric suffix if that name is taken.
						string ProcedureName = "";
                        if (objOO.VisitProcedure != null) 
                        {
                            ProcedureName = objOO.VisitProcedure.Procedure.ShortDescription.ToString();                       
                        }
                        ProcedureName = GetProcedureName(objectContext, ProcedureName);

                        objListObservation									= new ListObservationFactory(objectContext).CreateObject();
                        // The template uid read from the new object is what the order and every
                        // OBX link below point to.
                        Uid													= objListObservation.ObservationUid;
                        objListObservation.ObservationTypeID				= ListObservation.ObservationTypeIDs.Template;
                        objListObservation.Name								= ProcedureName;
					}
					else
					{
						// An existing template whose name starts with "Tmplt" is renamed to a
						// unique procedure-based name, while it keeps its uid.
						if (objListObservation.Name.StartsWith("Tmplt"))
						{
							string ProcedureName = "";
							if (objOO.VisitProcedure != null)
							{
								ProcedureName = objOO.VisitProcedure.Procedure.ShortDescription.ToString();
							}
							objListObservation.Name = GetProcedureName(objectContext,ProcedureName);
						}
						Uid = objListObservation.ObservationUid;
					}

					foreach (XmlNode obxNode in lstOBX)
					{
						// Every OBX under this OBR is written against the same order and template
						// uid.
						processOBX(objectContext, objOO, obxNode, Uid);
					}
					// The "Lab Results" attachment type is found by name, or created with a
					// check-box display type when missing. Its uid is stamped on the order below.
					ListAttachmentType	objListAttachmentType	= new ListAttachmentTypeFactory(
						objectContext).FindFirst("Name  = 'Lab Results'");
					Guid				attachmentTypeUid;
					if (objListAttachmentType == null)
					{
						objListAttachmentType					= new ListAttachmentTypeFactory(
							objectContext).CreateObject();
						attachmentTypeUid						= objListAttachmentType.AttachmentTypeUid;
						objListAttachmentType.AttachmentTypeUid	= attachmentTypeUid;
						objListAttachmentType.Name				= "Lab Results";
						objListAttachmentType.DisplayTypeID		= 
							ListAttachmentType.DisplayTypeIDs.CheckBox;
					}
					else
					{
						attachmentTypeUid						= objListAttachmentType.AttachmentTypeUid;
					}
                    
                    SetObservationOrderApproval(objOO);
					objOO.ObservationUid						= Uid;
					// "F" raises ResultStatusID to 7 only when the current value is lower, so a
					// higher status is kept. "C" sets 6 and "X" sets 3 whatever the current value,
					// and any other code leaves it unchanged.
					if (strResultStatusCode == "F" && objOO.ResultStatusID < 7)
					{
						objOO.ResultStatusID					= 7;
					}
					else if (strResultStatusCode == "C")
					{
						objOO.ResultStatusID					= 6;
					}
					else if (strResultStatusCode == "X")
					{
						objOO.ResultStatusID					= 3;
					}

					// Some OBRs come with AbnormalFlagCodes, so we need to know if we need to apply for the observation
					// orders (and possibly highlight the entire test in red view results
					ProcessOBRAbnormalFlagCode(objOO);
					
					objOO.AttachmentTypeUid						= attachmentTypeUid;					
					objOO.LastModifiedDate						= DateTime.Now;
                    objOO.ElectronicResult = true; 
					// errorFlag can already be set here by getObservationOrderUid when it returned
					// its not-found uid. In that case no review message is queued for this OBR.
					if (!errorFlag)
					{
						insertMessage(objectContext, objOO);
					}
				}
				// Cleared whenever an order uid string came back, so ConsumeMessage goes on to the
				// next OBR.
				errorFlag = false;

				
			}
			else
			{
				errorFlag = true;
			}
			if (!errorFlag)
			{
				// Each successful OBR is committed on its own, so a later failing OBR does not
				// undo earlier ones.
				objectContext.SaveChanges();
			}
        }

        /// <summary>
        /// Finds a template name not yet used by any ListObservation with ObservationTypeID 2. It
        /// tries the base name first, then the base name with _1, _2 and so on. If "CBC" and
        /// "CBC_1" exist, the result is "CBC_2". The suffix is always added to the original name,
        /// never stacked.
        /// </summary>
        private string GetProcedureName(ObjectContext objectContext, string ProcedureName)
        {
            int TemplateCounter = 0;
            string NewProcedureName = ProcedureName;
            while (true)
            {
				IEntityObjectList<ListObservation> TempLO = new ListObservationFactory(objectContext).Find(
					"ObservationTypeID = 2 And Name = {0}", NewProcedureName);
                if (TempLO.Count == 0)
                {
                    break;
                }
                TemplateCounter++;
                NewProcedureName = ProcedureName + "_" + TemplateCounter.ToString();
            }
            return NewProcedureName;
        }
		
		/// <summary>
		/// This method processes the ORU Nodes depeneding upon the Node Data and inserts the Observation data
		/// </summary>
		/// <param name="objectContext"></param>
		/// <param name="objOO"></param>
		/// <param name="obxNode"></param>
		private void processOBX(ObjectContext objectContext, ObservationOrder objOO, XmlNode obxNode, 
							Guid listObservationUid)
		{
			ListObservationItem	objListObservationItem			= null;
			RelObservationItemLaboratory objRelObservationItemLaboratory	= null;
			//ObservationValueName
			string strObservationValueNamee				= CommonBase.GetHL7FieldValue(
						GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = " 
						+ "'ObservationValue.ObservationOrder.Observation.ExternalID']", xMapping), obxNode);

			//ObservationItemName
			string strObservationItemName				= CommonBase.GetHL7FieldValue(
						GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = " 
						+ "'ObservationValue.ObservationOrder.Observation.Name']", xMapping), obxNode);

			// The isolate number is appended after a space, and the result is trimmed. Name
			// "Culture" with isolate "2" gives "Culture 2"; with no isolate it stays "Culture".
			strObservationItemName	= strObservationItemName + " " + CommonBase.GetHL7FieldValue(
						GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = " 
						+ "'IsolateNo']", xMapping), obxNode);
			strObservationItemName					= strObservationItemName.Trim();
			//ReferenceRange
			string strReferenceRange					= CommonBase.GetHL7FieldValue(
						GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = " 
						+ "'ObservationValue.ReferenceRange']", xMapping), obxNode);
			string stringmin	= "";
			string stringmax	= "";
			if (strReferenceRange != "")
			{
				// The range is split at its first hyphen, and both sides are trimmed: "3.5 - 5.0"
				// gives min "3.5" and max "5.0", and "-5" gives min "" and max "5". Text without a
				// hyphen becomes both min and max.
				if (strReferenceRange.IndexOf("-") > -1)
				{
					stringmin	= strReferenceRange.Substring(0, strReferenceRange.IndexOf("-")).Trim();
					stringmax	= strReferenceRange.Substring(strReferenceRange.IndexOf("-") + 1).Trim();
				}
				else
				{
					stringmin	= strReferenceRange.Trim();
					stringmax	= strReferenceRange.Trim();
				}
			}


			//Measurement
			string strMeasurement						= CommonBase.GetHL7FieldValue(
						GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = " 
						+ "'ObservationValue.ObservationItem.Measurement']", xMapping), obxNode);			           
			// An existing value for this order, item external ID, item name and laboratory is
			// reused. A resent result therefore updates the earlier value instead of adding
			// another.
			ObservationValue    objOV	= new ObservationValueFactory(objectContext).FindFirst(
						"ObservationOrderUid = {0} and ObservationItem.ExternalID = {1} and ObservationItem.Name = {2} "+
						"and LaboratoryUid = {3}", 
						objOO.ObservationOrderUid, 
						strObservationValueNamee,
						strObservationItemName,
						objOO.LaboratoryUid);
			if (objOV != null)
			{
				objListObservationItem							= objOV.ObservationItem;
			}
			else
			{
				// With no existing value, catalog items with the same external ID and name are
				// searched. The first one already linked to labUid is preferred, then the first
				// one found, and a new item is created only when none exist.
				IEntityObjectList<ListObservationItem>	objLOItems	= new ListObservationItemFactory(
						objectContext).Find("ExternalID = {0} And Name = {1}", 
						strObservationValueNamee, strObservationItemName);
				if (objLOItems.Count > 0)
				{					
					for(int i = 0; i < objLOItems.Count; i++)
					{
						objRelObservationItemLaboratory								= new RelObservationItemLaboratoryFactory(
						objectContext).FindFirst("LaboratoryUid = {0} And ObservationItemUid = {1}", labUid, 
						objLOItems[i].ObservationItemUid);						
						if (objRelObservationItemLaboratory != null)
						{
							objListObservationItem									= objLOItems[i];
							break;
						}
					}
					if (objListObservationItem == null)
					{
						objListObservationItem										= objLOItems[0];
					}					
				}
				else
				{ 
					objListObservationItem										= new 
						ListObservationItemFactory(objectContext).CreateObject();
					objListObservationItem.ExternalID							= strObservationValueNamee;
					objListObservationItem.Name									= strObservationItemName;
					objListObservationItem.Measurement							= strMeasurement;
				}
				// A laboratory link is added when the chosen item had none for this lab, which
				// covers both a new item and the fallback to the first item. The range strings are
				// stored on that link.
				if (objRelObservationItemLaboratory == null)
				{
					objRelObservationItemLaboratory								= new RelObservationItemLaboratoryFactory(objectContext)
																				.CreateObject();
					objRelObservationItemLaboratory.Laboratory					= objOO.Laboratory;
					objRelObservationItemLaboratory.ObservationItem				= objListObservationItem;
					objRelObservationItemLaboratory.StringMax					= stringmax;
					objRelObservationItemLaboratory.StringMin					= stringmin;
				}
			}
			
			string strProducerID		= CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(
					"//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = " 
					+ "'ProducerID']", xMapping), obxNode);
			// A new value is tied to the order's laboratory and visit, and to the item chosen
			// above.
			if (objOV == null)
			{
				objOV						= new ObservationValueFactory(objectContext).CreateObject();
				objOV.ObservationOrder		= objOO;
				objOV.Laboratory			= objOO.Laboratory;
				objOV.ObservationItem		= objListObservationItem;
				objOV.Name					= strObservationItemName;
				objOV.Visit					= objOO.Visit;
			}

			// Every SetFieldAndCheckDifference result is ORed into this flag, so one reported
			// change is enough to clear the approval at the end.
			bool differenceFound			= false;
			differenceFound					|= SetFieldAndCheckDifference(objOV, "StringMax", stringmax);
			differenceFound					|= SetFieldAndCheckDifference(objOV, "StringMin", stringmin);
			differenceFound					|= SetFieldAndCheckDifference(objOV, "MeasurementUnits", strMeasurement);


			//DisplayOrder
			string strDisplayOrder						= CommonBase.GetHL7FieldValue(
						GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = " 
						+ "'ObservationValue.DisplayOrder']", xMapping), obxNode);
			// A missing display order counts as 0. Any other text must parse as an integer,
			// otherwise int.Parse throws and the OBX is not finished.
			if (strDisplayOrder == "")
			{
				strDisplayOrder							= "0";
			}
			objOV.DisplayOrder							= int.Parse(strDisplayOrder);

			//ObservationValue
			string strObservationValue					= CommonBase.GetHL7FieldValue(
						GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = " 
						+ "'ObservationValue.ObservationValue']", xMapping), obxNode);			
			differenceFound								|= SetFieldAndCheckDifference(objOV, "ObservationValue", strObservationValue);

			//ReferenceRange
			if (strReferenceRange != "")
			{
				objOV.ReferenceRange					= strReferenceRange;
			}
			//AbnormalFlagCode
			string strAbnormalFlagCode					= CommonBase.GetHL7FieldValue(
						GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = " 
						+ "'ObservationValue.AbnormalFlagCode']", xMapping), obxNode);
			// At most the first two characters of the abnormal flag are kept, so "HHH" becomes
			// "HH" and an empty flag stays empty.
			strAbnormalFlagCode							= strAbnormalFlagCode.Substring(0, Math.Min(2, strAbnormalFlagCode.Length)); ;
			differenceFound								|= SetFieldAndCheckDifference(objOV, "AbnormalFlagCode", strAbnormalFlagCode);

			//ResultstatusCode
			string strResultStatusCode					= CommonBase.GetHL7FieldValue(
						GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = " 
						+ "'ObservationValue.ResultStatusCode']", xMapping), obxNode);
			// The OBX status code is stored as it is, and only "F" also sets ResultStatusID to 7
			// on the value. Other codes leave the ID unchanged.
			if (strResultStatusCode != "")
			{
				objOV.ResultStatusCode						= strResultStatusCode;
				if (strResultStatusCode == "F")
				{
					objOV.ResultStatusID					= 7;
				}
			}
			
			//DateTimeValue
			string strDateTimeValue						= CommonBase.GetHL7FieldValue(
						GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = " 
						+ "'ObservationValue.DateTimeValue']", xMapping), obxNode);
			if (strDateTimeValue != "")
			{
				objOV.DateTimeValue							= convertToDateTime(strDateTimeValue);
				objOV.DateTimeValue							= convertToDateTime(strDateTimeValue);
			}
			else
			{
				// With no date in the OBX, the processing time is stored, so DateTimeValue is
				// always set.
				objOV.DateTimeValue							= DateTime.Now;
			}

			//NotesObservation
			XmlNodeList lstNTE	= obxNode.SelectNodes(".//NTE");
			string ObservationValueNotes	= "";
			foreach (XmlNode nteNode in lstNTE)
			{
				string	strObservationValueNotes	= CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(
						"//ORU/HL7Segment[@type = 'OBX-NTE']/HL7FieldMapping[@FieldName = " 
						+ "'ObservationValue.Notes']", xMapping), nteNode);
				if (strObservationValueNotes != "") strObservationValueNotes += Environment.NewLine;
				ObservationValueNotes += strObservationValueNotes;					
				ObservationValueNotes += "   ";
			}
			differenceFound										|= SetFieldAndCheckDifference(objOV, "Notes", ObservationValueNotes);

            // Links the item into the template once. A link that already exists keeps its display
            // order, and a new one takes the OBX display order parsed above.
            RelObservationObservationItem relObservationObservationItem = new RelObservationObservationItemFactory(objectContext)
                                                                            .FindFirst("ObservationItemUid  = {0} And ObservationUid = {1}",
                                                                            objListObservationItem.ObservationItemUid, listObservationUid);
            if (relObservationObservationItem == null)
            {
                relObservationObservationItem   = new RelObservationObservationItemFactory(objectContext).CreateObject();
                relObservationObservationItem.ObservationItem = objListObservationItem;
                relObservationObservationItem.ObservationUid = listObservationUid;
                relObservationObservationItem.DisplayOrder = int.Parse(strDisplayOrder);
            }
            // When any compared field reported a difference, the stored approval date and
            // approving provider are cleared.
            if (differenceFound)
            {
                objOV.ApproveDateNull		= null;
                objOV.ApproveProvider		= null;
            }			
		}
				
		/// <summary>
		/// This method insert Message.
		/// </summary>
		/// <param name="objectContext"></param>
		/// <param name="objObservationOrder"></param>
		private void insertMessage(ObjectContext objectContext, ObservationOrder objObservationOrder)
		{
			Guid mirthProviderUid;
			string messageHeader = null;
			// The visit's rendering provider is used when set, and the visit's own provider
			// otherwise.
			if(objObservationOrder.Visit.RenderingProviderUid==Guid.Empty)
			{
				mirthProviderUid= objObservationOrder.Visit.ProviderUid;
			}
			else 
			{
				mirthProviderUid=objObservationOrder.Visit.RenderingProviderUid;
			}

			Provider objProviderFN = new ProviderFactory(objectContext).FindFirst(
				"PersonUid = {0}", mirthProviderUid);

			// Review goes to that provider's default reviewer when one is set, or else to the
			// provider's own person uid.
			Guid reviewerProviderUid = (objProviderFN!=null && objProviderFN.DefaultReviewerUid!=System.Guid.Empty) ?
				objProviderFN.DefaultReviewerUid : mirthProviderUid ; 
				
			UserPRM objUserPRM			= new UserPRMFactory(objectContext).FindFirst("PersonUid = {0}", 
				reviewerProviderUid);
            // Without a user record for the reviewer, no message, link or recipient is created.
            if (objUserPRM == null)
            {
                return;
            }
			// If the order is already linked to a message that has neither a completer nor a
			// completion date, that link is reused and nothing new is created.
			IEntityObjectList<RelMessageHL7ObservationOrder> eoList = new RelMessageHL7ObservationOrderFactory(objectContext).
				Find("ObservationOrderUid = {0}", 
				objObservationOrder.ObservationOrderUid);
			RelMessageHL7ObservationOrder RelMHOO = null;
			foreach (RelMessageHL7ObservationOrder eo in eoList)
			{
				//find active message
				if (eo.Message.Message.IsDBNullValue( "CompletedByUid") && eo.Message.Message.IsDBNullValue("DateCompleted"))
				{
					RelMHOO = eo;
					break;
				}
			}


			//CreateNewMessage
			if (RelMHOO == null)
			{
				// Otherwise the patient's open HL7 messages are searched for one that already
				// holds an order from the same visit and laboratory, so that related results are
				// grouped. The break leaves only the inner loop, so when several messages match,
				// the last one in the list is used.
				Guid messageUid								= Guid.Empty;
				//search the messages for this observation order's visit
				IEntityObjectList<Message> messages= new MessageFactory(objectContext).
					//only messages that are not completed
					Find("PersonUid = {0} And MessageTypeUid = {1} AND CompletedByUid = NULL AND DateCompleted = NULL",
					objObservationOrder.PatientUid, MessageHL7.MessageType);
				Message message = null;
				foreach (Message msg in messages)
				{
					//find the used for this obs order
					IEntityObjectList<RelMessageHL7ObservationOrder> MHOOs = 
						new RelMessageHL7ObservationOrderFactory(objectContext).Find(
						"MessageUid = {0}", msg.MessageUid);
					foreach (RelMessageHL7ObservationOrder MHOO in MHOOs)
					{
						//is the obs order's visit atached to a msg?
						if (MHOO.ObservationOrder.VisitUid == objObservationOrder.VisitUid &&
							MHOO.ObservationOrder.LaboratoryUid == objObservationOrder.LaboratoryUid)
						{
							//found one, exit
							message = msg;
							break;
						}
					}
				}

				if (message == null)
				{
					// A new message gets the laboratory-name header, the urgency named Routine and
					// the Lab Results subtype of the HL7 message type, plus a MessageHL7 detail
					// row tied to this order.
					messageHeader			= "Result received from " + objObservationOrder.Laboratory.Name + ". ";
					message					= new MessageFactory(objectContext).CreateObject();
					messageUid				= message.MessageUid;
					message.PersonUid		= objObservationOrder.PatientUid;
					message.MessageTypeUid	= cyviRix.Prm.BusinessObject.MessageHL7.MessageType;
					message.Header			= messageHeader;
					message.MessageUrgencyUid = new ListMessageUrgencyFactory(objectContext).FindFirst("Name = 'Routine'").MessageUrgencyUid;
					message.CreatedDateTime = DateTime.Now;
					ListMessageSubType lmst	= new ListMessageSubTypeFactory(objectContext).FindFirst(
						"Name = 'Lab Results' AND MessageTypeUid = {0}", cyviRix.Prm.BusinessObject.MessageHL7.MessageType);
					message.MessageSubType	= lmst;

					MessageHL7 MessageHL7								= new MessageHL7Factory(objectContext).CreateObject();
					MessageHL7.MessageUid								= message.MessageUid;
					MessageHL7.ObservationOrderUid						= objObservationOrder.ObservationOrderUid;
					// messageHeader is reused here after Header was set, so the review notes carry
					// only the test code. objCPTCode holds whatever the latest OBR lookup stored.
					messageHeader 										= "Review Result Data Test: " + objCPTCode + ". ";
					// The review notes are stored as a small RTF document that wraps the header
					// text in one paragraph.
					MessageHL7.ReviewNotes								= @"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl{\f0\fnil\fcharset0 Microsoft Sans Serif;}}" + 
																			@"  \viewkind4\uc1\pard\lang1033\f0\fs17 " + messageHeader + @"\par  }  ";
					MessageHL7.LastModifiedDate							= DateTime.UtcNow;
				}
				else
				{
					messageUid								= message.MessageUid;
				}

				// A link between the message and this order is created whether the message is new
				// or was found, which makes it the active link for later passes.
				RelMHOO = new RelMessageHL7ObservationOrderFactory(objectContext).CreateObject();
				RelMHOO.MessageUid								= messageUid;
				RelMHOO.ObservationOrderUid						= objObservationOrder.ObservationOrderUid;
				RelMHOO.LastModifiedDate						= DateTime.UtcNow;
				
				// The message user row uses the reviewer chosen above, and it is added
				// only when that user is not already on the message.
				MessageUser	 objMessageUser						= new MessageUserFactory(objectContext).FindFirst(
						"UserUid = {0} And MessageUid = {1}", reviewerProviderUid, messageUid);
				if (objMessageUser == null)
				{
					objMessageUser								= new MessageUserFactory(objectContext).CreateObject();
					// UserUid takes the reviewer's person uid, the same uid used to find the
					// UserPRM above.
					objMessageUser.UserUid						= reviewerProviderUid;
					objMessageUser.MessageUid					= messageUid;
					objMessageUser.LastModifiedDate				= DateTime.UtcNow;
				}

			}
		}
		
		/// <summary>
		/// This method process the PID Segment. 
		/// </summary>
		/// <param name="xMapping"></param>
		/// <param name="objectContext"></param>
		/// <param name="mirthPersonUid"></param>
		/// <param name="pidNode"></param>
		/// <param name="message"></param>
		private	Guid processPID(XmlDocument xMapping, ObjectContext objectContext, XmlNode pidNode, 
			MessagesToConsume message, out string errorMessage, out string patientExternalID)
		{
			// Both out values start empty, so every early return leaves them defined.
			patientExternalID = string.Empty;
			errorMessage = string.Empty;
			// A patient already matched to this HL7 message wins, and the PID is not read.
			// patientExternalID then stays empty.
			Guid matchedPatientUid = ProcessorMessageBase.FindPatient(message.HL7Message);
			if (matchedPatientUid != Guid.Empty)
			{
				return matchedPatientUid;
			}
			// The shared context is stored before the base FindPatient call below, which is given
			// no context as a parameter.
			_objContext	= objectContext;
			// With both debug settings on, every message is imported to the single configured
			// patient.
			if (DevelopersOnlyDebug && importToSinglePatient) 
			{
				return importSinglePatient;
			}
			else if (pidNode != null)
			{
				string tempPatientExternalID	= CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(
					"//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = " 
					+ "'patient.ExternalId']", xMapping), pidNode);
				// Leading zeros are removed, so "000123" becomes "123" and "000" becomes the empty
				// text.
				tempPatientExternalID = tempPatientExternalID.TrimStart(new char[] {'0'});

				// MRN and SSN are read through GetHL7AttributeValue, while the other PID fields
				// use GetHL7SecondAttributeValue.
				string tempPatientMRN	= CommonBase.GetHL7FieldValue(GetHL7AttributeValue(
					"//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = " 
					+ "'MRN']", xMapping), pidNode);
				ProcessorMessageBase.CleanMRN(ref tempPatientMRN);

				string tempPatientSSN	= CommonBase.GetHL7FieldValue(GetHL7AttributeValue(
					"//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = " 
					+ "'SSN']", xMapping), pidNode);

				string patientBirthDate	= CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(
					"//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = " 
					+ "'person.Birthdate']", xMapping), pidNode);

				string patientLastName	= CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(
					"//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = " 
					+ "'person.LastName']", xMapping), pidNode);
				
				string patientFirstName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(
					"//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = " 
					+ "'person.FirstName']", xMapping), pidNode);

				Patient matchedPatient = null;
				// All six identifiers are passed to the matcher, and empty ones are passed as
				// empty text.
				PatientMatchTargets targets = new PatientMatchTargets();
				targets.KeyValuePairs["SocialSecurityNumber"] = tempPatientSSN;
				targets.KeyValuePairs["ExternalID"] = tempPatientExternalID;
				targets.KeyValuePairs["MedicalRecordNumber"] = tempPatientMRN;
				targets.KeyValuePairs["BirthDate"] = patientBirthDate;
				targets.KeyValuePairs["LastName"] = patientLastName;
				targets.KeyValuePairs["FirstName"] = patientFirstName;
				// In this method errorMessage names the out parameter, not the field, and
				// ConsumeMessage appends it to the field afterwards.
				bool matchedResult = FindPatient(targets, out matchedPatient, out errorMessage);

				if (!matchedResult)
				{
					// A failed match is logged under the "ADTA04" label and stops processing with
					// an empty uid.
					logErrors.LogErrorMessage(new  HL7InterfaceException(0, errorMessage,  
						"ADTA04", objectContext, message.HL7MessageUid));
					return Guid.Empty;
				}

				if (matchedPatient != null)
				{
					// matched patient result found this is considered successful
					patientExternalID = tempPatientExternalID;
					// patientExternalID is set only on a successful PID match, and later error
					// texts quote it.
					return matchedPatient.PersonUid;
				}
				else
				{
					errorMessage	+= "Patient Not Found with External Id = " + tempPatientExternalID
						+ " and Last Name = " + patientLastName + " and First Name = " 
						+ patientFirstName;	
					return Guid.Empty;
				}
			}
			else
			{
				// A null PID node is reported as a separator problem, because that is the text
				// this branch produces.
				errorMessage	+= "HL7 Message is not having the Segment Seperator like Carriage Return OR ";
				errorMessage	+= "Line Feed.";
				return Guid.Empty;
			}
		}	
			
		/// <summary>
		/// Method to find Observation Order uid from the message using Mrn Number, Patient Uid,
		/// and tracking number.
		/// </summary>
		/// <param name="objectContext"></param>
		/// <param name="mirthPersonUid"></param>
        /// <param name="obrNode"></param>
        /// <param name="objDisplayOrder"></param>
        /// <param name="message"></param>
        /// <returns></returns>
		protected string getObservationOrderUid(ObjectContext objectContext, Guid personUid, XmlNode obrNode, 
			int objDisplayOrder, HL7Message message)
		{			
			// getUnsoliciated returns "true" whenever the mapping document has a root ORU element.
			string  UnsolMessage		= getUnsoliciated();
			// This text is the not-found marker that the checks below compare against.
			string objOOUid				= "00000000-0000-0000-0000-000000000000";
			bool	bDontFilterQuestCPTCodes = GetMessageOption(xMapping, "DontFilterQuestCPTCodes");

			//TrackingNumber
			string odTrackingNum		= CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(
					"//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = " 
					+ "'ObservationOrder.TrackingNum']", xMapping), obrNode);
			// Without a tracking number, an unsolicited mapping creates a new order. Otherwise the
			// error text is extended and null is returned, which makes processOBR set errorFlag.
			if (odTrackingNum == "") 
			{
				ListLaboratory LabToCheck	= new ListLaboratoryFactory(objectContext).
					FindUnique("LaboratoryUid = {0}", labUid);
				if (UnsolMessage.ToLower()=="true")
				{
					return insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder, 
						message);
				}
				else
				{
					errorMessage			= errorMessage + 
						"Could not find Tracking Number in the message From the Laboratory."
						+ labName + "For Patient ExternalID: " + patientExternalID;
				}
				return null;					
			}

			// Candidate orders share the tracking number, patient and laboratory, and must have a
			// visit procedure.
			IEntityObjectList<ObservationOrder> odList	= new ObservationOrderFactory(objectContext).
				Find("TrackingNum = {0} And PatientUid = {1} And LaboratoryUid = {2} " +
                "AND VisitProcedureUid != {3}", odTrackingNum, personUid, labUid, null);

			Guid	cptCodeID					= System.Guid.Empty;
            // The observation external ID is stored in the shared field, where insertNewOrder and
            // insertMessage read it later.
            objCPTCode							= CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(
                                                              "//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = " 
                                                              + "'ObservationOrder.Observation.ExternalID']", xMapping), obrNode);

            // A lab order code matches regardless of case, while a procedure external ID must
            // match exactly. The first match wins, and a new order is created when nothing
            // matches.
            if (odList.Count > 0)
            {				
                foreach (ObservationOrder obsOrder in odList)
                {
                    if (obsOrder.LaboratoryOrder != null)
                    {
                        if (obsOrder.LaboratoryOrder.LabOrderCode.Equals(objCPTCode, StringComparison.OrdinalIgnoreCase))
                        {
                            objOOUid = obsOrder.ObservationOrderUid.ToString();
                            break;
                        }
                    }
                    else if (obsOrder.VisitProcedure != null && obsOrder.VisitProcedure.Procedure.ExternalID == objCPTCode)
                    {
                        objOOUid = obsOrder.ObservationOrderUid.ToString();
                        break;
                    }
                }
                if (objOOUid == "00000000-0000-0000-0000-000000000000")
                {
                    objOOUid = insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder,
                        message);                    
                }
			}
			

			// A lab will wait until the results are visble before sending, so the tracking # may change, look for
			// orders that are missing from the lab and attach results per 2 days of visit/result date
			if (odList.Count == 0)
			{
				// When the tracking number matched no order, orders with status 2 or lower are
				// searched in the patient's visits from 30 days before today to 2 days after,
				// newest visit first. The first order whose procedure carries this external ID is
				// used.
				IEntityObjectList<ListProcedure> listOfProceduresWithThisExternalID	= null;
				IEntityObjectList<ObservationOrder> obsOrders						= null;
				IEntityObjectList<Visit> visits										= null;

				bool FoundCPTCode													= false;

				listOfProceduresWithThisExternalID						= new ListProcedureFactory(objectContext)
																		.Find("ExternalID = {0}", objCPTCode);
				if (listOfProceduresWithThisExternalID.Count > 0)
				{
					FetchSpecification f			= new FetchSpecification();
					f.SortOrderings					= new PropertyComparer[1] { new PropertyComparer("VisitDate", SortDirection.Descending) };
                     f.Qualifier = Qualifier.Format("PatientUid = {0} And VisitDate >= {1} And VisitDate <= {2}",
                        personUid, System.DateTime.Today.Subtract(TimeSpan.FromDays(30)), System.DateTime.Today.Add(TimeSpan.FromDays(2)));	//this reduces noise
					visits							= new VisitFactory(
						objectContext).Find(f);

					foreach(Visit visit in visits)
					{
						obsOrders						= new ObservationOrderFactory(objectContext).Find(
							"VisitUid = {0} And ResultStatusID <= {1} AND VisitProcedureUid != {2}",
							visit.VisitUid, 2, null);

						foreach(ObservationOrder obsOrder in obsOrders)
						{
							foreach (ListProcedure lpr in listOfProceduresWithThisExternalID)
							{
								Guid proceduredUid				= lpr.ProcedureUid;

								if (obsOrder.VisitProcedure != null && obsOrder.VisitProcedure.ProcedureUid == proceduredUid)
								{
									objOOUid					= obsOrder.ObservationOrderUid.ToString();
									FoundCPTCode				= true;
									break;
								}
							}
							if(FoundCPTCode)
							{
								break;
							}
						}
						if(FoundCPTCode)
						{
							break;
						}
					}
				}

                // If that search also found nothing, a new order is created. insertNewOrder may
                // return null, and that null passes through the checks below.
                if (objOOUid == "00000000-0000-0000-0000-000000000000")
                {
                    objOOUid						= insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder,
                                                        message);
                }
			}

			if (odTrackingNum == "") 
			{
				ListLaboratory LabToCheck	= new ListLaboratoryFactory(objectContext).
					FindUnique("LaboratoryUid = {0}", labUid);
				if (UnsolMessage.ToLower()=="true")
				{
					return insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder, 
						message);
				}
				else
				{
					errorMessage		= errorMessage + 
						"Could not find CyvirixAccessionNumber in the message From the Laboratory."
						+ labName + "For Patient ExternalID: " + patientExternalID;
				}
				return objOOUid;
			}

			// Only the not-found marker gets here with an error. errorFlag is set and the marker
			// text, not null, is returned.
			if (objOOUid == "00000000-0000-0000-0000-000000000000")
			{
				errorMessage			= errorMessage 
								+ "Could not find Observation for Laboratory : " + labName + ", " 
								+ "CyvirixAccessionNumber number " + odTrackingNum + ", "
								+ "Patient ExternalID :" + patientExternalID + ".Cpt Code : " + objCPTCode;

				errorFlag				= true;
				return objOOUid;
			}
			else
			{
				return objOOUid;
			}

		}		
				
		/// <summary>
		/// Returns "true" when the mapping document's root element is ORU and the empty text
		/// otherwise. Callers compare it case-insensitively with "true".
		/// </summary>
		public string getUnsoliciated()
		{
			XmlElement xmlElement	= (XmlElement)xMapping.SelectSingleNode("ORU");
			if (xmlElement != null)
			{
				return "true";
			}
			else
			{
				return "";
			}
		}
		
		/// <summary>
		/// This method checks string of date with the string format and converts into DateTime. 
		/// </summary>
		/// <param name="dateToConvert"></param>
		/// <returns></returns>
		private DateTime convertToDateTime(string dateToConvert)
		{
			// Expects yyyyMMdd with optional HHmm and trailing seconds, reformatted as yyyy-MM-dd
			// HH:mm[:rest] for Convert.ToDateTime in the current culture. Length 10 (hour only)
			// gets minute 00; text shorter than 8 characters, or of 9 or 11, makes Substring throw.
			string	datePart	= dateToConvert.Substring(0,8).ToString();
			string	timePart	= "";

			if (dateToConvert.Length > 8)
			{
				timePart	= dateToConvert.Substring(8, 2) + ":" 
							+ (dateToConvert.Length == 10 ? "00" : dateToConvert.Substring(10, 2));	
				if (dateToConvert.Length > 12)
				{
					// Everything from position 12 onward is appended after a colon as it is.
					timePart	= timePart + ":" + dateToConvert.Substring(12);
				}
				datePart	= datePart.Insert(4, "-").Insert(7, "-");
				dateToConvert= datePart + " " + timePart;
			}
			else
			{
				// An exactly 8-character value becomes yyyy-MM-dd without a time.
				dateToConvert	= dateToConvert.Insert(4, "-").Insert(7, "-");
			}

			return Convert.ToDateTime(dateToConvert);
		}

		/// <summary>
		/// This method is to get Laboratory Uid depending upon the Message.
		/// </summary>
		/// <param name="objectContext"></param>
		/// <param name="partnerUid"></param>
		/// <returns></returns>
		private Guid getLabUid(ObjectContext objectContext, Guid partnerUid)
		{
			HL7Partner objHL7Partner	= new HL7PartnerFactory(objectContext).FindFirst(
						"HL7PartnerUid = {0}", partnerUid);
			// labName is set before the laboratory lookup, so it can be quoted even when no
			// laboratory matches.
			labName						= objHL7Partner.Name;
			// The laboratory is matched by the partner's ExternalId. When none matches, the empty
			// uid makes ConsumeMessage stop.
			ListLaboratory  objListLaboratory = new ListLaboratoryFactory(objectContext).FindFirst(
						"ExternalID = {0}", objHL7Partner.ExternalId);
			if (objListLaboratory != null)
			{
				return objListLaboratory.LaboratoryUid;
			}
			else
			{
				return System.Guid.Empty;
			}
		}		
		
		/// <summary>
		/// This method inserts new order depending upon the message, also creates new visit
		/// and Visit Procedure
		/// </summary>
		/// <param name="objectContext"></param>
		/// <param name="mirthPersonUid"></param>
		/// <param name="obrNode"></param>
		/// <param name="objDisplayOrder"></param>
		/// <returns></returns>
        private string insertNewOrder(ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder, HL7Message message)
		{
			// The code is read again from the OBR, since a caller may reach this method before
			// reading it.
			objCPTCode					= CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(
					"//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = " 
					+ "'ObservationOrder.Observation.ExternalID']", xMapping), obrNode);
			objCPTCode					= objCPTCode.Trim();
			if (objCPTCode == "")
			{
				errorMessage			+= "CPT Code not found in the Result, so could not create new order. ";
				return null;
			}

            // Only the text before the first dot is kept, so "ABC.1" becomes "ABC".
            int idx = objCPTCode.IndexOf(".");
            if (idx > -1)
            {
                objCPTCode = objCPTCode.Substring(0, idx);
            }
			// Only an active procedure mapped to this laboratory can back a new order. Otherwise
			// the error text is extended and null is returned.
			ListProcedure lp			= new ListProcedureFactory(objectContext).FindFirst(
					"ExternalID = {0} and LaboratoryUid={1} and Inactive=0", objCPTCode, labUid);

            if (lp == null)
            {
				errorMessage = errorMessage + " Invalid CPT External ID '" + objCPTCode +
                    "' and Lab '" + labName +
                    "' found in the Result, so could not create new order. Please check in 'Desktop->Tools->List Editor->Clinical->Procedure Code' that the CPT code '" + objCPTCode + "' exists. and map to lab " + labName;
                return null;
            }
			//ProviderName
			XmlNode pv1Node				= xMessage.SelectSingleNode("//PV1");

            // The provider is searched in the OBR first and then in PV1. Lookup errors are
            // appended to errorMessage by reference.
            Guid providerUid = FindProvider(objectContext, obrNode, pv1Node,
                message);            
			
            if (providerUid == Guid.Empty)
			{
				return null;
			}

			//ExtractDateTime
			string strExtractDate		= CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(
					"//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = " 
					+ "'ObservationOrder.ExtractDate']", xMapping), obrNode);
			Guid visitUid;
			Guid vpUid;
			Guid observationOrderUid;
			Visit objVisit				= null;

			//TrackingNumber
			string odTrackingNum		= CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(
					"//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = " 
					+ "'ObservationOrder.TrackingNum']", xMapping), obrNode);
			
			// Find the visit associated with the current tracking #
			if (odTrackingNum != "")
			{
				// An order with the same tracking number and patient, from any laboratory,
				// supplies the visit.
				ObservationOrder odFound	= new ObservationOrderFactory(objectContext).FindFirst(
					"TrackingNum={0} AND PatientUid={1}", odTrackingNum, personUid);

				if(odFound != null)
				{
					objVisit				= odFound.Visit;
				}
			}


            // Without a visit found by tracking number: with an extract date, the visit must match
            // that exact date, patient and provider; without one, any visit of this patient with
            // this provider is taken.
            if (objVisit == null && strExtractDate != "")
            {						
                visitDate					= convertToDateTime(strExtractDate);
                objVisit					= new VisitFactory(objectContext).
                    FindFirst("VisitDate = {0} AND PatientUid = {1} AND ProviderUid = {2}", visitDate, personUid, providerUid);
            }
            else if (objVisit == null)
            {
                //no extract date, just get the first visit of this patient w/ this provider
                visitDate				= DateTime.Today;
                objVisit				= new VisitFactory(objectContext).
                    FindFirst("PatientUid = {0} AND ProviderUid = {1}", personUid, providerUid);
            }
			
			// A new visit is created as a completed lab visit with no superbill required, dated
			// with visitDate.
			if (objVisit == null)
			{
				objVisit						= new VisitFactory(objectContext).
					CreateObject();
				visitUid						= objVisit.VisitUid;					
				objVisit.ProviderUid			= providerUid;
				objVisit.PatientUid				= personUid;
				objVisit.SuperbillRequired		= false;
				objVisit.VisitDate				=(NeoDate)visitDate;
				objVisit.IsCompleted			= true;
				objVisit.VisitTypeUid			= SystemGuid.VisitType_Lab;
			}
			else
			{
				visitUid						= objVisit.VisitUid;
				// A visit that was found keeps its own date, and that date becomes the order date
				// below.
				visitDate						= (DateTime) objVisit.VisitDate;
			}

			//Insert Visit Procedure
			VisitProcedure	objVisitProcedure	= 
							new VisitProcedureFactory(objectContext).FindFirst("IsPerformed = 1 And VisitUid = {0} And ProcedureUid = {1}", visitUid, lp.ProcedureUid);
			
			// A performed visit procedure for the same procedure on this visit is reused. A new
			// one has one unit and is named "(code) short description".
			if (objVisitProcedure == null)
			{
				objVisitProcedure				= new VisitProcedureFactory(objectContext)
												.CreateObject();
				vpUid							= objVisitProcedure.VisitProcedureUid;
				objVisitProcedure.VisitUid			= visitUid;
                objVisitProcedure.Unit				= 1;
				objVisitProcedure.DisplayOrder		= objDisplayOrder;
				objVisitProcedure.IsPerformed		= true;
				objVisitProcedure.SetProcedure(lp);
                objVisitProcedure.Name = "(" + lp.Code + ") " + lp.ShortDescription;
			}
			else
			{
				vpUid							= objVisitProcedure.VisitProcedureUid;
			}
			// An order for the same patient, visit, visit procedure and laboratory is reused. A
			// new one starts at ResultStatusID 2. This method makes no SaveChanges call, so
			// processOBR commits what it creates.
			ObservationOrder	objOO			= new ObservationOrderFactory(
				objectContext).FindFirst("PatientUid = {0} AND VisitUid = {1} "
				+ "AND VisitProcedureUid = {2} And LaboratoryUid = {3}", 
				personUid, visitUid, vpUid, labUid);						
			if (objOO == null)
			{
				objOO						= new ObservationOrderFactory(
					objectContext).CreateObject();
				observationOrderUid			= objOO.ObservationOrderUid;
				objOO.PatientUid			= personUid;
				objOO.VisitUid				= visitUid;
				objOO.VisitProcedureUid		= vpUid;
				objOO.LaboratoryUid			= labUid;
				//IsRecived
				objOO.ResultStatusID		= 2;
				objOO.OrderProviderUid		= providerUid;
				objOO.OrderDateTime			= visitDate;
				return observationOrderUid.ToString();
			}
			else 
			{
				return objOO.ObservationOrderUid.ToString();
			}
		}

        /// <summary>
        /// Tries the OBR segment first and PV1 only when the OBR gives no provider, using the same
        /// mapping names for both. Being virtual, it lets a subclass change where the provider
        /// comes from.
        /// </summary>
        protected virtual Guid FindProvider(ObjectContext objectContext, XmlNode obrNode, XmlNode pv1Node,
            HL7Message message)
        {
            Guid providerUid =
                FindProvider(xMapping, objectContext, obrNode, message, ref errorMessage,
                "ObservationOrder.OrderProvider.ExternalID", "LongName",
                "ObservationOrder.OrderProvider.Person.LastName",
                "ObservationOrder.OrderProvider.Person.FirstName");
            if(providerUid == Guid.Empty)
            {
                providerUid = FindProvider(xMapping, objectContext, pv1Node,
                message, ref errorMessage,
                "ObservationOrder.OrderProvider.ExternalID", "LongName",
                "ObservationOrder.OrderProvider.Person.LastName",
                "ObservationOrder.OrderProvider.Person.FirstName");

            }
            return providerUid;

        }	
	}
}
