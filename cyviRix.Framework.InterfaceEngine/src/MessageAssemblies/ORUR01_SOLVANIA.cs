/*
 * Reads an HL7 ORU lab result that has already been turned into XML and stores it as orders,
 * observation values and an inbox message. The partner's field-mapping table (xMapping) gives the
 * location of every field that is read. ConsumeMessage drives the flow: it resolves the
 * laboratory, parses the mapping and the message, and identifies the patient from PID. It then
 * hands each OBR to processOBR, which finds or creates the order, matches a result list to the OBX
 * set, stores each OBX through processOBX and notifies the ordering provider. Instance fields
 * carry the lab, mapping, PV1 node, error text, provider ID and procedure code between these
 * calls, so they only hold meaning within ConsumeMessage's order of calls.
 */
using System;
using System.Xml;
using Neo.Core;
using Neo.Framework;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.InterfaceEngine;
using cyviRix.Prm.BusinessObject.Interfaces;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
	/// <summary>
	/// Inbound ORU processor for one laboratory partner format; GenerateMessage is a no-op, so all
	/// work happens in ConsumeMessage and its private helpers.
	/// </summary>
	public class ORUR01_SOLVANIA : CommonBase, IInterfaceProcessor
	{	
		#region Instance Variables 
		/// <summary>
		/// Laboratory resolved from the HL7 partner at the start of each message; it scopes order
		/// lookups, item-lab relations and new orders.
		/// </summary>
		private Guid labUid;
		/// <summary>
		/// Set only when an OBR yields no order; ConsumeMessage checks it before each next OBR and
		/// after the loop to pick the final status.
		/// </summary>
		private bool errorFlag = false;
		/// <summary>
		/// Parsed field-mapping table; it is rebuilt for every message, and every field read passes
		/// a mapping entry from it to GetHL7FieldValue.
		/// </summary>
		private XmlDocument xMapping = new XmlDocument();
		/// <summary>
		/// Accumulates error text across helper calls; changeStatus writes it into the error record
		/// and then empties it.
		/// </summary>
		private string errorMessage;
		private string labName;
		private string patientExternalID;
		private string objCPTCode = null;
		private string strCPTDesc = null;
		/// <summary>
		/// Last provider external ID seen by findProvider; OBRs without their own provider ID reuse
		/// it, and it is cleared at the start and end of each message.
		/// </summary>
		private string sProviderID = null;
		/// <summary>
		/// Visit date parsed by insertNewOrder from the OBR extract date; it becomes the visit date
		/// and the new order's order date.
		/// </summary>
		private DateTime visitDate;
		/// <summary>
		/// PV1 segment of the current message, or null when none exists; insertNewOrder falls back
		/// to it when the OBR has no usable provider.
		/// </summary>
		private XmlNode pv1Node = null;

		/// <summary>
		/// Always true for every message, whatever the outcome.
		/// </summary>
		public bool HandleErrors
		{
			get
			{
				return true;
			}
		}

		#endregion

		/// <summary>
		/// Outbound generation is not done by this processor: it returns an empty string for any
		/// input.
		/// </summary>
		public string GenerateMessage(
			Neo.Core.ObjectContext objectContext,
			MessageXmlDefinition messageXmlDefintion,
			Guid uid,
			string objectType,
			string actionType,
			string context,
			Guid HL7ActionTypeObjectUid)
		{
			return "";
		}

		/// <summary>
		/// Every exit path ends in changeStatus, so each message is saved as Processed or
		/// ErrorInProcessing and errorMessage is emptied for the next message.
		/// </summary>
		public void ConsumeMessage(Neo.Core.ObjectContext objectContext, cyviRix.Prm.BusinessObject.MessageXmlDefinition messageXmlDefintion, cyviRix.Prm.BusinessObject.MessagesToConsume message)
		{
			// Counts OBR segments from 1; insertNewOrder uses it only as the display order of a
			// newly created visit procedure.
			int iDisplayOrder = 1;
			this.errorFlag = false;
			this.sProviderID = null;
			xMapping = new XmlDocument();
			XmlDocument xmDoc = new XmlDocument();

			// labName is set as a side effect here, so the error text below can name the partner
			// even when no laboratory matches.
			labUid = this.getLabUid(objectContext, message.HL7Message.HL7PartnerMessage.HL7PartnerUid);
			if (labUid == Guid.Empty)
			{
				errorMessage = "Cannot Find Laboratory "+labName+" for the Message."+message.HL7MessageUid.ToString();
				this.changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.ErrorInProcessing);
				return;
			}

			// An empty XML message is recorded as an error without touching the mapping or looking
			// up a patient.
			if (message.XmlMessage != "")
			{
				// Whitespace control characters and backslashes are stripped from the mapping text
				// before it is parsed as XML.
				xMapping.LoadXml(messageXmlDefintion.FieldMappingTable.Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("\\", ""));
				// Every occurrence of the two characters given by their codes is removed before
				// the message is parsed.
				xmDoc.LoadXml(message.XmlMessage.Replace(Convert.ToString((char)17), "").Replace(Convert.ToString((char)126), ""));
				Guid patientUid;
				XmlNode pidNode = xmDoc.SelectSingleNode("//PID");
				// Stored on the instance because insertNewOrder needs it later as the provider
				// fallback, while processing a single OBR.
				this.pv1Node = xmDoc.SelectSingleNode("//PV1");
				
				// Returns Guid.Empty, with text appended to errorMessage, when the patient cannot
				// be identified uniquely; no OBR is processed then.
				patientUid = this.processPID(objectContext, pidNode);
								
				if (patientUid != Guid.Empty)
				{	
					// The search is relative to the document but finds OBR elements at any depth,
					// in document order.
					XmlNodeList obrNodes = xmDoc.SelectNodes(".//OBR");
					foreach (XmlNode node in obrNodes)
					{
						// The flag is tested before the next OBR runs, so a failing OBR stops the
						// remaining ones; a failure on the last OBR is caught by the check after
						// the loop.
						if (this.errorFlag)
						{
							this.changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.ErrorInProcessing);
							return;
						}

						this.processOBR(objectContext, patientUid, node, iDisplayOrder);
						iDisplayOrder = iDisplayOrder + 1;
					}
					// Clearing the cached provider ID keeps it from carrying into the next message
					// handled by this instance.
					this.sProviderID = null;
					if (!errorFlag)
						this.changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Processed);
					else
						this.changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.ErrorInProcessing);
				}
				else
					this.changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.ErrorInProcessing);
			}
			else
			{
				// Appended rather than assigned, although changeStatus empties errorMessage at the
				// end of every earlier message.
				this.errorMessage = this.errorMessage + "XML Message is Blank. ";
				this.changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.ErrorInProcessing);
			}
		}

		/// <summary>
		/// Persists the outcome: it sets the status, clears the error records found for the message
		/// and, for ErrorInProcessing, adds one record with the accumulated text. It then saves and
		/// empties errorMessage.
		/// </summary>
		private void changeStatus(Neo.Core.ObjectContext objectContext, Guid hl7MessageUid, HL7MessageStatus status)
		{
			// FindUnique assumes exactly one HL7Message row exists for this id.
			HL7Message message = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid = {0}",
				hl7MessageUid);
			message.Status = status;

			IEntityObjectList<HL7MessageError> msErrorList = new HL7MessageErrorFactory(objectContext).Find("HL7MessageUid = {0}",
				hl7MessageUid);
			// Earlier error rows are cleared whatever the new status is, so a message that now
			// succeeds keeps no stale errors.
			msErrorList.Clear(true);

			if (status == HL7MessageStatus.ErrorInProcessing)
			{
				HL7MessageError msError = new HL7MessageErrorFactory(objectContext).CreateObject();
				msError.HL7MessageErrorUid = Guid.NewGuid();
				msError.HL7MessageUid = hl7MessageUid;
				msError.Error = "Error while processing MessageType :'ORU' => " + errorMessage;
				msError.ErrorCode = 121;
				msError.ErrorStatus = (int)HL7MessageStatus.ErrorInProcessing;
				msError.LastModifiedDate = DateTime.Now;
			}

			objectContext.SaveChanges(true);
			errorMessage = "";
		}

		/// <summary>
		/// Handles one OBR. It resolves or creates the order and copies the OBR fields onto it.
		/// When OBX children exist, it also picks or creates the result list, stores the values and
		/// creates the inbox message. It sets errorFlag when no order can be found, and it saves
		/// the context on both paths.
		/// </summary>
		private void processOBR(Neo.Core.ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
		{
			
			// Returns Guid.Empty either when no existing order matches or when creating an
			// unsolicited order fails.
			Guid obervationId = getObservationOrderUid(objectContext, personUid, obrNode, objDisplayOrder);
			if(obervationId !=  Guid.Empty)
  			{
				ObservationOrder objObservationOrder;
				objObservationOrder = new ObservationOrderFactory(objectContext).FindUnique("ObservationOrderUid = {0}",
					obervationId);
				
				string accessionNum = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.LabAccessionNumber']", xMapping), obrNode);
				// A mapped field read as empty keeps the stored value here and for most fields
				// below; receive and result dates are the exceptions.
				if (accessionNum != "")
				{
					objObservationOrder.LabAccessionNumber = accessionNum;
				}

				string extractDateTime = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ExtractDate']", xMapping), obrNode);
				if (extractDateTime != "")
				{
					objObservationOrder.ExtractDateTime = this.convertToDateTime(extractDateTime);
				}

				// The order date is overwritten only when one is already set, which covers orders
				// from insertNewOrder because they always get the visit date as order date.
				if (objObservationOrder.OrderDateTime.HasValue)
				{
					string orderDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderDate']", xMapping), obrNode);
					if (orderDate != "")
					{
						objObservationOrder.OrderDateTime = this.convertToDateTime(orderDate);
					}
				}

				// When absent, the receive date falls back to the local current time, so
				// ReceiveDateTime is set on every path.
				string receiveDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ReceiveDate']", xMapping), obrNode);
				if (receiveDate != "")
				{
					objObservationOrder.ReceiveDateTime = this.convertToDateTime(receiveDate);
				}
				else
				{
					objObservationOrder.ReceiveDateTime = DateTime.Now;
				}

				// Result date falls back to the receive date both when the mapping has no
				// ResultDate entry and when the mapped field is empty, so ResultDateTime is always
				// set before insertMessage casts it.
				string resultDateTime = GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultDate']", xMapping);
				if (resultDateTime == "")
				{
					objObservationOrder.ResultDateTime = objObservationOrder.ReceiveDateTime;
				}
				else
				{
					resultDateTime = CommonBase.GetHL7FieldValue(resultDateTime, obrNode);
					if (resultDateTime != "")
					{
						objObservationOrder.ResultDateTime = this.convertToDateTime(resultDateTime);
					}
					else
					{
						objObservationOrder.ResultDateTime = objObservationOrder.ReceiveDateTime;
					}
				}
				
				string resultStatusCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ResultStatusCode']", xMapping), obrNode);
				if (resultStatusCode != "")
				{
					objObservationOrder.ResultStatusCode = resultStatusCode;
				}

				string urgentType = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.UrgentTypeID']", xMapping), obrNode);
				// Only "R" gives 2; any other non-blank code, for example "S" or "A", gives 1, and
				// a blank code leaves the stored value unchanged.
				if(urgentType.Trim() != "")
				{
					if (urgentType == "R")//Routine
					{
						objObservationOrder.UrgentTypeID = 2;
					}
					else//Stat
					{
						objObservationOrder.UrgentTypeID = 1;
					}
				}

				// Selects NTE elements at any depth under the OBR, so the parent test below keeps
				// only the notes attached directly to the OBR and not those under its OBX
				// children.
				XmlNodeList nodeList = obrNode.SelectNodes(".//NTE");
				string Notes = "";
				foreach (XmlNode curNode in nodeList)
				{
					if (curNode.ParentNode.Name == "OBR")
					{
						string sNotes = CommonBase.GetHL7FieldValue(
							GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Notes']", xMapping), curNode);
						// Each non-empty note ends with a newline, and every note, empty or not,
						// is followed by two spaces; for notes "A" and "B" the result is "A"
						// newline, two spaces, "B" newline, two spaces.
						if (sNotes != "")
							sNotes = sNotes + System.Environment.NewLine;
						
						Notes = Notes + sNotes;
						Notes = Notes + "  ";
					}
				}
				//Replacing the Carriage Return      
				Notes = Notes.Replace(@"\.br\", Environment.NewLine);
				// Notes are replaced, not appended, so the order shows only the notes from the
				// latest result.
				objObservationOrder.Notes = Notes;
				
				XmlNodeList obxNodes = obrNode.SelectNodes(".//OBX");

				// With no OBX children the order keeps its updated fields but gets no result list,
				// no values and no inbox message.
				if (obxNodes.Count > 0)
				{
					ListObservation listObservation = null;

					// Looks for an existing lab-result list whose item set matches this OBR's OBX
					// set. A list qualifies only if it has the same number of items and every OBX
					// finds an item with the same external ID; where the item has lab ranges for
					// this laboratory, the range bounds must match too.
					foreach (ListObservation obList in new ListObservationFactory(objectContext).Find("ObservationTypeID = 2"))
					{
						// Requiring equal counts keeps the jIndex loop below within the list's
						// items, because it runs to obxNodes.Count.
						if (obList.RelObservationObservationItemObservation.Count == obxNodes.Count)
						{
							bool bObservationMatch = true;
							
							for (int iIndex = 0; iIndex < obxNodes.Count; iIndex++) //obx
							{
								bool bItemExists = false;

								//from hl7 message
								string obxExternalID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.ExternalID']", xMapping), obxNodes[iIndex]);
								string refRange = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ReferenceRange']", xMapping), obxNodes[iIndex]);
								string stringMin = "";
								string stringMax = "";
								// Splits the OBX reference range the same way processOBX stores it
								// on new item-lab relations, e.g. "3.5-5.0" gives min "3.5" and
								// max "5.0", "<10" gives max "<10" only, ">60" gives min ">60"
								// only, and "Negative" gives both.
								if (refRange != "")
								{
									if (refRange.IndexOf("-") > -1)
									{
										stringMin = refRange.Substring(0, refRange.IndexOf("-"));
										stringMax = refRange.Substring(refRange.IndexOf("-") + 1);
									}
									else if (refRange.IndexOf("<") > -1)
									{
										stringMin = "";
										stringMax = refRange;
									}
									else if (refRange.IndexOf(">") > -1)
									{
										stringMin = refRange;
										stringMax = "";
									}
									else
									{
										stringMin = refRange;
										stringMax = refRange;
									}
								}
								if (stringMin != null)
								{
									stringMin = stringMin.Trim();
								}
								if (stringMax != null)
								{
									stringMax = stringMax.Trim();
								}
								obxExternalID = obxExternalID.Trim();
									
								for (int jIndex = 0; jIndex < obxNodes.Count; jIndex++)
								{
									string observationItemExternalID = obList.RelObservationObservationItemObservation[jIndex].ObservationItem.ExternalID;//from database
									IEntityObjectList<RelObservationItemLaboratory> itemslist = new RelObservationItemLaboratoryFactory(objectContext).Find("LaboratoryUid={0} and ObservationItemUid={1}",
										this.labUid, obList.RelObservationObservationItemObservation[jIndex].ObservationItem.ObservationItemUid);

									// When this laboratory has range rows for the item, the range
									// must match as well as the ID, so the same code with
									// different ranges can map to different lists; without rows
									// the ID alone decides.
									if (itemslist.Count > 0)
									{
										foreach (RelObservationItemLaboratory item in itemslist)
										{
											string itemStringMin = item.StringMin;
											string itemStringMax = item.StringMax;
											if ((obxExternalID == observationItemExternalID) && (stringMin == itemStringMin) && (stringMax == itemStringMax)) //changes done to fix the problem when mmore than one result for the same loinc code need to be done
											{
												bItemExists = true;
												break;
											}
										}
									}
									else
									{
										if (obxExternalID == observationItemExternalID)
										{
											bItemExists = true;
											break;
										}
									}
								}

								// One OBX without a matching item rules out the whole candidate
								// list.
								if (!bItemExists)
								{
									bObservationMatch = false;
									break;
								}
							}

							if (bObservationMatch)
							{
								listObservation = obList;
								break;
							}
						}
					}
                                                            
					Guid listObservationUid;
					if (listObservation == null)
					{
                        // No list matched, so a new lab-result list is created. Its name joins the
                        // procedure description from the last insertNewOrder call, the OBX count
                        // and a local-time stamp of year, month, day, hour, minute, second and
                        // millisecond digits.
                        listObservation = new ListObservationFactory(objectContext).CreateObject();
                        listObservationUid = Guid.NewGuid();
                        listObservation.ObservationUid = listObservationUid;
                        listObservation.ObservationTypeID = ListObservation.ObservationTypeIDs.LabResults;
                        DateTime dt = DateTime.Now;
                        string uniqueId = dt.Year.ToString().PadLeft(4, '0') + dt.Month.ToString().PadLeft(2, '0') + dt.Day.ToString().PadLeft(2, '0') + dt.Hour.ToString().PadLeft(2, '0') + dt.Minute.ToString().PadLeft(2, '0') + dt.Second.ToString().PadLeft(2, '0') + dt.Millisecond.ToString().PadLeft(3, '0');
                        listObservation.Name = string.Format("{0} - {1} - {2}", this.strCPTDesc, obxNodes.Count, uniqueId);
					}
					else
					{
						listObservationUid = listObservation.ObservationUid;
					}

					// Loaded once per OBR and passed to every processOBX call, which matches items
					// by external ID or name from this list.
					IEntityObjectList<RelObservationObservationItem> objRelObservationObservationItemlist = new RelObservationObservationItemFactory(objectContext).Find("ObservationUid = {0}",
						listObservationUid);
					
					foreach(XmlNode obxNode in obxNodes)
					{
						this.processOBX(objectContext, objObservationOrder, obxNode, listObservationUid, objRelObservationObservationItemlist);
					}
					
					//lap result
					ListAttachmentType listAttachmentType = new ListAttachmentTypeFactory(objectContext).FindFirst("Name  = 'Lab Results'");
					Guid atnTypeUid;
					if(listAttachmentType == null)
					{
						listAttachmentType = new ListAttachmentTypeFactory(objectContext).CreateObject();
						atnTypeUid = Guid.NewGuid();
						listAttachmentType.AttachmentTypeUid = atnTypeUid;
						listAttachmentType.Name = "Lab Results";
						listAttachmentType.DisplayTypeID = ListAttachmentType.DisplayTypeIDs.Document;
					}
					else
					{
						atnTypeUid = listAttachmentType.AttachmentTypeUid;
					}
					
					// Linking the order to the list happens after all values are stored, so the
					// list's uid is assigned whether the list is reused or new.
					objObservationOrder.ObservationUid = listObservationUid;

					// Only the code "F" changes ResultStatusID; any other code leaves the stored
					// status as it is.
					if (resultStatusCode == "F")
					{
						objObservationOrder.ResultStatusID = 7;
					}

					this.ProcessOBRAbnormalFlagCode(objObservationOrder);
					objObservationOrder.AttachmentTypeUid = atnTypeUid; 
					objObservationOrder.LastModifiedDate = DateTime.Now;
					objObservationOrder.ElectronicResult = true;

					if (!this.errorFlag)
						insertMessage(objectContext, objObservationOrder);
				}
				// The flag is cleared after a handled OBR with results; it stays false through
				// this branch, since only the missing-order path sets it.
				errorFlag = false;
  			}
			else
			{
				// Picked up by ConsumeMessage before the next OBR or after the loop, which marks
				// the whole message ErrorInProcessing.
				this.errorFlag = true;
			}
			// Saves on both branches, so changes to an order survive even if a later OBR fails.
			objectContext.SaveChanges(true);
		}

		/// <summary>
		/// Stores one OBX as an ObservationValue of the order. It resolves or creates the
		/// observation item, the value row, the item-lab relation carrying the range bounds and the
		/// list-item relation. An existing value for the same order, item and laboratory is updated
		/// rather than duplicated.
		/// </summary>
		private void processOBX(Neo.Core.ObjectContext objectContext, cyviRix.Prm.BusinessObject.ObservationOrder objOO, XmlNode obxNode, Guid listObservationUid, IEntityObjectList<RelObservationObservationItem> objRelObservationObservationItemlist)
		{
			Guid observationItemUid = Guid.Empty;
			string obxExternalID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.ExternalID']", xMapping), obxNode);
			string obxName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Observation.Name']", xMapping), obxNode);
			string measurement = CommonBase.GetHL7FieldValue(
					GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationItem.Measurement']", xMapping), obxNode);
			string providerCode = CommonBase.GetHL7FieldValue(
					GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationOrder.Laboratory.ExternalID']", xMapping), obxNode);


		// if Laboratory is PIT then do nothing
			if (providerCode != "PIT")
			{
					
					// Matches by external ID or by the trimmed OBX name, and the first hit wins;
					// only items already in the chosen list are searched, so a new list always
					// creates new items.
					foreach (RelObservationObservationItem objRelItem in objRelObservationObservationItemlist)
					{
						if ((objRelItem.ObservationItem.ExternalID == obxExternalID) || (objRelItem.ObservationItem.Name == obxName.Trim()))
						{
							observationItemUid = objRelItem.ObservationItem.ObservationItemUid;
							break;
						}
					}

					// Measurement and name are set only on newly created items; existing items
					// keep their stored text.
					if (observationItemUid == Guid.Empty)
					{
						observationItemUid = Guid.NewGuid();
						ListObservationItem objOI = new ListObservationItemFactory(objectContext).CreateObject();
						objOI.ObservationItemUid = observationItemUid;
						objOI.ExternalID = obxExternalID;

						if (obxName != "")
						{
							objOI.Name = obxName;
						}
						if (measurement != "")
						{
							objOI.Measurement = measurement;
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
						objObservationValue.Name = obxName;
                        objObservationValue.VisitUid = objOO.VisitUid;
					}
					objObservationValue.LastModifiedDate = DateTime.Now;

					string displayOrder = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.DisplayOrder']", xMapping), obxNode);
					// A missing display order becomes 0; a non-numeric value makes int.Parse throw
					// FormatException.
					if (displayOrder == "")
					{
						displayOrder = "0";
					}
					objObservationValue.DisplayOrder = int.Parse(displayOrder);

					string obsValue = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationValue']", xMapping), obxNode);
                    // Removes the HL7 escape sequences \N\ and \H\ and turns \.br\ into a line
                    // break before storing the value.
                    obsValue = obsValue.Replace(Convert.ToString((char)17), "");
                    obsValue = obsValue.Replace(@"\N\", "");
                    obsValue = obsValue.Replace(@"\H\", "");
					obsValue = obsValue.Replace(@"\.br\", Environment.NewLine); //Replacing the Carriage Return      
					if (obsValue != "")
					{
                        objObservationValue.ObservationValue = obsValue;
					}
					else
					{
						objObservationValue.ObservationValue = "";
					}

					string refrange = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ReferenceRange']", xMapping), obxNode);
					if (refrange != "")
					{
						objObservationValue.ReferenceRange = refrange;
					}

					string abnormalFlagCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.AbnormalFlagCode']", xMapping), obxNode);
					// Keeps at most the first two characters, e.g. "HH" stays "HH" and "ABC"
					// becomes "AB"; an empty flag stores "".
					objObservationValue.AbnormalFlagCode = abnormalFlagCode.Substring(0, Math.Min(2, abnormalFlagCode.Length));

					string resultStatusCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ResultStatusCode']", xMapping), obxNode);
					if (resultStatusCode != "")
					{
						objObservationValue.ResultStatusCode = resultStatusCode;
					}

					string obsDateTestTime = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.DateTimeValue']", xMapping), obxNode);
					if (obsDateTestTime != "")
					{
						objObservationValue.DateTimeValue = this.convertToDateTime(obsDateTestTime);
						// Parses the OBX date with convertToDateTime, or uses the local current
						// time when the field is empty.
						objObservationValue.DateTimeValue = this.convertToDateTime(obsDateTestTime);
					}
					else
					{
						objObservationValue.DateTimeValue = DateTime.Now;
					}
					

					XmlNodeList nodeList = obxNode.SelectNodes(".//NTE");
					string Notes = "";
					// Unlike processOBR, every NTE under the OBX is taken regardless of its
					// parent; the separators follow the same newline-plus-two-spaces pattern.
					foreach (XmlNode curNode in nodeList)
					{
						string sNotes = CommonBase.GetHL7FieldValue(
							GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.Notes']", xMapping), curNode);
						if (sNotes != "")
							sNotes = sNotes + System.Environment.NewLine;
						Notes = Notes + sNotes;
						Notes = Notes + "  ";
					}
					if (Notes != "")
					{
						objObservationValue.Notes = Notes;
					}
					else
					{
						objObservationValue.Notes = "";
                    }

                    // Range bounds are written only when the item-lab relation is created, so a
                    // later message with a different range leaves them unchanged and processOBR's
                    // matching keeps using the first range seen.
                    RelObservationItemLaboratory relationObject = new RelObservationItemLaboratoryFactory(objectContext).FindFirst("LaboratoryUid = {0} And ObservationItemUid = {1}",
                        objOO.LaboratoryUid, observationItemUid);
                    if (relationObject == null)
                    {
                        relationObject = new RelObservationItemLaboratoryFactory(objectContext).CreateObject();
                        relationObject.RelObservationItemLaboratoryUid = Guid.NewGuid();
                        relationObject.LaboratoryUid = objOO.LaboratoryUid;
                        relationObject.ObservationItemUid = observationItemUid;
                        if (refrange != "")
                        {
                            if (refrange.IndexOf("-") > -1)
                            {
                                relationObject.StringMin = refrange.Substring(0, refrange.IndexOf("-"));
                                relationObject.StringMax = refrange.Substring(refrange.IndexOf("-") + 1);
                            }
                            else if (refrange.IndexOf("<") > -1)
                            {
                                relationObject.StringMin = "";
                                relationObject.StringMax = refrange;
                            }
                            else if (refrange.IndexOf(">") > -1)
                            {
                                relationObject.StringMin = refrange;
                                relationObject.StringMax = "";
                            }
                            else
                            {
                                relationObject.StringMin = refrange;
                                relationObject.StringMax = refrange;
                            }
                        }
                        else
                        {
                            relationObject.StringMin = "";
                            relationObject.StringMax = "";
                        }
                    }

					// The list-item relation takes the display order of the OBX that first creates
					// it; later OBX rows do not change it.
					RelObservationObservationItem objROOI = new RelObservationObservationItemFactory(objectContext).FindFirst("ObservationItemUid  = {0} And ObservationUid = {1}",
						observationItemUid, listObservationUid);
					if (objROOI == null)
					{
						objROOI = new RelObservationObservationItemFactory(objectContext).CreateObject();
						objROOI.RelObservationObservationItemUid = Guid.NewGuid();
						objROOI.ObservationItemUid = observationItemUid;
						objROOI.ObservationUid = listObservationUid;
						objROOI.DisplayOrder = int.Parse(displayOrder);
					}
				
			}
		}

		/// <summary>
		/// Puts the result in the ordering provider's inbox. It finds or creates a patient message
		/// whose header names the laboratory, links it to the order, adds the provider as a
		/// recipient and attaches an RTF review note. Nothing happens when the order's provider has
		/// no user record.
		/// </summary>
		private void insertMessage(Neo.Core.ObjectContext objectContext, cyviRix.Prm.BusinessObject.ObservationOrder objObservationOrder)
		{
			UserPRM provider;
			provider = new UserPRMFactory(objectContext).FindFirst("PersonUid = {0}", objObservationOrder.OrderProviderUid);
			
			//The provider Cannot be null wherein the check is done while processing the ORU Message
			if(provider == null)
			{
				return;
			}
			string messagePart = "Result received from "+objObservationOrder.Laboratory.Name+". ";				
			// An existing link from this order to a message with the same header means the
			// provider was already notified for this laboratory, and the method then does nothing
			// more.
			IEntityObjectList<RelMessageHL7ObservationOrder> relMsglist = new RelMessageHL7ObservationOrderFactory(objectContext).Find("ObservationOrderUid = {0}", objObservationOrder.ObservationOrderUid);
			RelMessageHL7ObservationOrder objRelMHL7OO = null; 
			
			foreach(RelMessageHL7ObservationOrder o in relMsglist)
			{
				if (o.Message.Message.Header == messagePart)
				{
					objRelMHL7OO = o;
					break;
				}
			}
			
			if(objRelMHL7OO == null)
			{
				Guid messageUid= Guid.Empty;
				cyviRix.Prm.BusinessObject.Message message;
				// Messages are shared per patient, type and header, so results from the same
				// laboratory for one patient gather under one message.
				message = new MessageFactory(objectContext).FindFirst("PersonUid = {0} And MessageTypeUid = {1} And Header = {2}",
					objObservationOrder.PatientUid
					, MessageHL7.MessageType
					, messagePart);
				if(message == null)
				{
					messageUid = Guid.NewGuid();
					message = new MessageFactory(objectContext).CreateObject();
					message.MessageUid = messageUid;
					message.PersonUid = objObservationOrder.PatientUid;
					message.MessageTypeUid = MessageHL7.MessageType;
					message.Header = messagePart;
					message.MessageUrgencyUid = new ListMessageUrgencyFactory(objectContext).FindFirst("Name = 'Routine'").MessageUrgencyUid;
					// The cast succeeds because processOBR assigns ResultDateTime on every path
					// before calling this method.
					message.CreatedDateTime = (DateTime)objObservationOrder.ResultDateTime;
				}
				else
				{
					//Since the Message has already being created the usre should only be inserted
					messageUid = message.MessageUid;
				}
				
				objRelMHL7OO = new RelMessageHL7ObservationOrderFactory(objectContext).CreateObject();
				objRelMHL7OO.RelMessageHL7ObservationOrderUid = Guid.NewGuid();
				objRelMHL7OO.MessageUid = messageUid;
				objRelMHL7OO.ObservationOrderUid = objObservationOrder.ObservationOrderUid;
				objRelMHL7OO.LastModifiedDate = DateTime.UtcNow;

				// The recipient row is keyed on the provider and the message, so a provider shared
				// across orders is added only once.
				MessageUser msgUser = new MessageUserFactory(objectContext).FindFirst("UserUid = {0} And MessageUid = {1}",
					objObservationOrder.OrderProviderUid, messageUid);	
                if(msgUser == null)
				{
					msgUser = new MessageUserFactory(objectContext).CreateObject();
					msgUser.MessageUserUid = Guid.NewGuid();
					msgUser.UserUid = objObservationOrder.OrderProviderUid;
					msgUser.MessageUid = messageUid;
					msgUser.LastModifiedDate = DateTime.UtcNow;
				}
				
				MessageHL7 msgHL7 = new MessageHL7Factory(objectContext).FindFirst("MessageUid = {0}",
					messageUid);
				if(msgHL7 == null)
				{
					msgHL7 = new MessageHL7Factory(objectContext).CreateObject();
					msgHL7.MessageUid = messageUid;
					msgHL7.ObservationOrderUid = objObservationOrder.ObservationOrderUid;
				
					// objCPTCode is the code read by the most recent insertNewOrder call; it is
					// not reset per message, so for matched existing orders the note may carry an
					// earlier OBR's code or be empty.
					messagePart = "Review Result Data Test: "+ this.objCPTCode + ". ";
					msgHL7.ReviewNotes = @"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl{\f0\fnil\fcharset0 Microsoft Sans Serif;}}  \viewkind4\uc1\pard\lang1033\f0\fs17 " + messagePart + @"\par  }  ";
					msgHL7.LastModifiedDate = DateTime.UtcNow;
				}
			}
		}

		//Find Person
		private Guid processPID(ObjectContext objectContext, XmlNode pidNode)
		{
			// Returns the PersonUid of the one active patient matched by first and last name,
			// using the birth date only to narrow several name matches; every failure appends text
			// to errorMessage and returns Guid.Empty.
			if (pidNode != null)
			{
				string lastName  = CommonBase.GetHL7FieldValue(
					GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.LastName']", xMapping)
					, pidNode);

				string firstName = CommonBase.GetHL7FieldValue(
					GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.FirstName']", xMapping)
					, pidNode);

				string dob = CommonBase.GetHL7FieldValue(
					GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'person.Birthdate']", xMapping)
					, pidNode);
				// Dates of 8 or more characters are cut to their first 8 digits and reformatted
				// with dashes, e.g. yyyyMMddHHmm becomes yyyy-MM-dd; shorter dates, including an
				// empty one, end the lookup as an error.
				if(dob.Length > 8)
				{
					dob = dob.Substring(0,8).ToString();
					dob = dob.Insert(4, "-").Insert(7, "-");		
				}
				else if(dob.Length == 8)
				{
					dob = dob.Insert(4, "-").Insert(7, "-");		
				}
				if (dob.Length < 8)
				{
					errorMessage = errorMessage + "Length of Birth Date Should be more than or Equal to 8 Characters";
					return Guid.Empty;
				}
								

				if (lastName.Trim() != "" && firstName.Trim() != "")
				{
					IEntityObjectList<ViewFindPatient> viewFindPatientList = new ViewFindPatientFactory(objectContext).Find("LastName = {0} and FirstName = {1} and Inactive = 0",
						lastName, firstName);
					// Several active patients with the same name fall through to the birth date
					// filter, which works on the already loaded list.
					if(viewFindPatientList.Count == 1)
					{
						return viewFindPatientList[0].PersonUid;
					}
					else if(viewFindPatientList.Count > 1)
					{
						if(dob.Length >= 8)
						{
							IEntityObjectList<ViewFindPatient> viewFindPatientList2 = viewFindPatientList.Find("LastName = {0} and FirstName = {1} and BirthDate = {2} and Inactive = 0",
								lastName, firstName, Convert.ToDateTime(dob));
							if (viewFindPatientList2.Count == 1)
							{
								return viewFindPatientList2[0].PersonUid;
							}
							else
							{
								errorMessage = errorMessage +"Could not create the order because of Duplication of Patient data LastName = "+lastName+" and FirstName = "+firstName+" and dob = "+Convert.ToDateTime(dob).ToString();
								return Guid.Empty;
							}
						}
						else
						{
							errorMessage = errorMessage + "Length of Birth Date Should be more than or Equal to 8 Characters" ;
							return Guid.Empty;
						}
					}
					else
					{
						if(dob.Trim() != "")
						{
							errorMessage = errorMessage +"Could not find person with LastName = "+lastName+" and FirstName = "+firstName+" and dob = "+Convert.ToDateTime(dob).ToString() +". Please check in 'Desktop->Find Patient' that the patient with LastName = "+lastName+" and FirstName = "+firstName+" exists";
						}
						else
						{
							errorMessage = errorMessage +"Could not find person with LastName = "+lastName+" and FirstName = "+firstName+" and dob = "+dob+". Please check in 'Desktop->Find Patient' that the patient with LastName = "+lastName+" and FirstName = "+firstName+" exists";
						}
						
						return Guid.Empty;
					} 
				}
				else
				{
					if(dob.Trim() != "")
					{
						errorMessage = errorMessage + "Could not find person with LastName = "+lastName+" and FirstName = "+firstName+" and dob = "+Convert.ToDateTime(dob).ToString() +". Please check in 'Desktop->Find Patient' that the patient with LastName = "+lastName+" and FirstName = "+firstName+" exists";
					}
					else
					{
						errorMessage = errorMessage + "Could not find person with LastName = "+lastName+" and FirstName = "+firstName+" and dob = "+dob+". Please check in 'Desktop->Find Patient' that the patient with LastName = "+lastName+" and FirstName = "+firstName+" exists";
					}
					return Guid.Empty;
				}
			}
			else
			{
				errorMessage = errorMessage + "HL7 Message is not having the Segment Seperator like Carriage Return OR Line Feed.";
				return Guid.Empty;
			}
		}

		//Get obervation
		private Guid getObservationOrderUid(Neo.Core.ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
		{
			// Returns "true" whenever the mapping has a root element named ORU, which decides
			// whether unmatched results create new orders.
			string unsoliciateFlag = this.getUnsoliciated();
			
			string trackNum = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.TrackingNum']", xMapping), obrNode);
			
			
			
			// Without a tracking number, no existing order is searched; the result either becomes
			// a new unsolicited order or an error.
			if (trackNum == "")
			{
				ListLaboratory lab = new ListLaboratoryFactory(objectContext).FindUnique("LaboratoryUid = {0}",
					labUid);

				if (unsoliciateFlag.ToLower() == "true")
				{
					return this.insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder);
				}
				else
				{
					errorMessage = errorMessage + "Could not find Tracking Number in the message From the Laboratory."+labName+"For Patient ExternalID: "+this.patientExternalID;
					return Guid.Empty;
				}

			}
	  			
			// Orders are matched on tracking number, patient and laboratory together.
			IEntityObjectList<ObservationOrder> observationList = new ObservationOrderFactory(objectContext).Find("TrackingNum = {0} And PatientUid = {1} And LaboratoryUid = {2}",
				trackNum, personUid, this.labUid);
			
			if(observationList.Count == 1)
			{
				return observationList[0].ObservationOrderUid;
			}
			else if(observationList.Count > 1)
			{
				// Several orders share the tracking number, so the one whose visit procedure code
				// or external ID equals the OBR's procedure code is chosen; orders without a visit
				// procedure are skipped.
				string cptCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.ExternalID']", xMapping), obrNode);
				
				foreach (ObservationOrder obOrd in observationList)
				{
					if (obOrd.VisitProcedure != null)
					{
						
						if ((obOrd.VisitProcedure.Procedure.Code == cptCode) ||
							(obOrd.VisitProcedure.Procedure.ExternalID == cptCode))
						{
							return obOrd.ObservationOrderUid;
						}
					}
				}
			}

			ListLaboratory _lab = new ListLaboratoryFactory(objectContext).FindUnique("LaboratoryUid = {0}",
				labUid);

			// Reached when no order matched or several matched without a code match; the
			// unsolicited setting decides between creating an order and failing.
			if(unsoliciateFlag.ToLower() == "true")
			{
				return this.insertNewOrder(objectContext, personUid, obrNode, objDisplayOrder);
			}
			else
			{
				errorMessage =errorMessage + "Could not find Observation for Laboraotory : "+labName+", Tracking number "+ trackNum +", Patient ExternalID :"+patientExternalID+ "."; 
				return Guid.Empty;
			}
		}

		public string getUnsoliciated()
		{
			XmlElement root = (XmlElement)xMapping.SelectSingleNode("ORU");
			if (root != null)
			{
				return "true";
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Turns an HL7 timestamp into a DateTime, e.g. yyyyMMddHHmmss becomes "yyyy-MM-dd
		/// HH:mm:ss" and a plain yyyyMMdd becomes "yyyy-MM-dd". Input must have at least 8
		/// characters, and any input longer than 8 must have at least 12; characters after the
		/// twelfth are appended after a colon as seconds.
		/// </summary>
		private DateTime convertToDateTime(string dateToConvert)
		{
			string newDate = dateToConvert.Substring(0,8).ToString();
			string time = "";
			if(dateToConvert.Length > 8)
			{
				time = dateToConvert.Substring(8,2)+":"+dateToConvert.Substring(10,2);
				if(dateToConvert.Length > 12)
				{
					time = time +":"+dateToConvert.Substring(12);
				}
				newDate = newDate.Insert(4, "-").Insert(7, "-");						
				dateToConvert = newDate +" "+time;
			}
			else
			{
				dateToConvert = dateToConvert.Insert(4, "-").Insert(7, "-");
			}
			// Parsing uses Convert.ToDateTime with the current culture, so the result is local and
			// unspecified in kind.
			return Convert.ToDateTime(dateToConvert);
		}
		
		/// <summary>
		/// Also sets labName from the partner record; the laboratory is the one whose ExternalID
		/// equals the partner's ExternalId, and Guid.Empty means none was found.
		/// </summary>
		private Guid getLabUid(Neo.Core.ObjectContext objectContext, Guid partnerUid)
		{
			HL7Partner hl7Partner= new HL7PartnerFactory(objectContext).FindFirst("HL7PartnerUid = {0}",
				partnerUid);
			this.labName = hl7Partner.Name;

			ListLaboratory listLof= new ListLaboratoryFactory(objectContext).FindFirst("ExternalID = {0}",
				hl7Partner.ExternalId);
			if(listLof != null)
			{
				return listLof.LaboratoryUid;
			}
			else
			{
				return Guid.Empty;
			}			
		}

		/// <summary>
		/// Creates or reuses every record an unsolicited result needs: procedure, visit, visit
		/// procedure and observation order. It requires a procedure code, a provider (from OBR,
		/// else PV1) and an extract date, and returns Guid.Empty with error text when one is
		/// missing.
		/// </summary>
		private Guid insertNewOrder(Neo.Core.ObjectContext objectContext, Guid personUid, XmlNode obrNode, int objDisplayOrder)
		{
			this.objCPTCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.ExternalID']", xMapping), obrNode);
			string CPTDesc = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.Observation.Name']", xMapping), obrNode);

			objCPTCode = objCPTCode.Trim();
			if (objCPTCode == "")
			{
				errorMessage = errorMessage + "CPT Code not found in the Result, so could not create new order. ";
				return Guid.Empty;
			}
			// A procedure code not yet in the procedure list is added as a new, active entry
			// described by the OBR's procedure name.
			ListProcedure listProcedure = new ListProcedureFactory(objectContext).FindFirst("Code = {0}", objCPTCode);
			if (listProcedure == null)
			{
				listProcedure = new ListProcedureFactory(objectContext).CreateObject();
				listProcedure.ProcedureUid = Guid.NewGuid();
				listProcedure.ExternalID = objCPTCode;
				listProcedure.Inactive = false;
				listProcedure.Code = objCPTCode;
				listProcedure.ProcedureCodeTypeUid = new Guid("00000000-0000-0000-0000-000000000001");
				listProcedure.ShortDescription = CPTDesc.ToString();
				listProcedure.LongDescription = CPTDesc.ToString();
				listProcedure.Notes = null;
				listProcedure.IsEM = false;
				listProcedure.GenerateObservationOrder = true;
				listProcedure.LastModifiedDate = DateTime.Now;
				listProcedure.UserDefined = (short)ListProcedure.UserDefinedProcedure.No;
			}

			// Kept on the instance because processOBR names a newly created result list after it.
			this.strCPTDesc = listProcedure.ShortDescription;
			Guid providerUid = this.findProvider(objectContext, obrNode);
			if (providerUid == Guid.Empty)
			{
				// The PV1 fallback still goes through findProvider, which can reuse the provider
				// ID cached from an earlier OBR when PV1 has none.
				providerUid = this.findProvider(objectContext, pv1Node);
			}

			if (providerUid == Guid.Empty)
			{
				return Guid.Empty;
			}
						
			string extractDateTime = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.ExtractDate']", xMapping), obrNode);
						
			Visit visit = null;
			if (extractDateTime != "")
			{
				this.visitDate = this.convertToDateTime(extractDateTime);
				// A visit is reused when one exists on exactly this date and time for the same
				// patient and provider; otherwise a completed lab visit is created.
				visit = new VisitFactory(objectContext).FindFirst("VisitDate = {0} AND PatientUid = {1} AND ProviderUid = {2}",
					this.visitDate, personUid, providerUid);
			}
			else
			{
				errorMessage = errorMessage + "Visit date not found in the Result, so could not create new order. ";
				return Guid.Empty;
			}
			Guid visitUid;
			if (visit == null)
			{
				visit = new VisitFactory(objectContext).CreateObject();
				visitUid = Guid.NewGuid();					
				visit.VisitUid = visitUid;
				visit.ProviderUid = providerUid;
				visit.PatientUid = personUid;
				visit.SuperbillRequired = false;
				visit.VisitDate = this.visitDate;
				visit.IsCompleted = true;
				visit.VisitTypeUid = SystemGuid.VisitType_Lab;
			}
			else
			{
				visitUid = visit.VisitUid;
			}

			// Only a visit procedure not yet marked performed is reused; otherwise a new one for
			// this procedure is added to the visit.
			VisitProcedure visitProcedure = new VisitProcedureFactory(objectContext).FindFirst("IsPerformed = 0 And VisitUid = {0} And ProcedureUid = {1}",
				visitUid, listProcedure.ProcedureUid);
			Guid visitProcedureUid;
			if (visitProcedure == null)
			{
				visitProcedure = new VisitProcedureFactory(objectContext).CreateObject();
				visitProcedureUid = Guid.NewGuid();
				visitProcedure.IsPerformed = false;
				visitProcedure.VisitProcedureUid = visitProcedureUid;
				visitProcedure.VisitUid = visitUid;
				visitProcedure.Unit = 1;
				visitProcedure.DisplayOrder = objDisplayOrder;
				visitProcedure.SetProcedure(listProcedure);
				visitProcedure.Name = "(" + listProcedure.Code + ") " + listProcedure.ShortDescription;
			}
			else
			{
				visitProcedureUid = visitProcedure.VisitProcedureUid;
			}

			// An order for the same patient, visit, visit procedure and laboratory is reused, so
			// repeated unsolicited results for one visit procedure update a single order.
			ObservationOrder observationOrder = new ObservationOrderFactory(objectContext).FindFirst("PatientUid = {0} AND VisitUid = {1} AND VisitProcedureUid = {2} And LaboratoryUid = {3}",
				personUid, visitUid, visitProcedureUid, this.labUid);

		    if (observationOrder == null)
			{
				observationOrder = new ObservationOrderFactory(objectContext).CreateObject();
				Guid observationOrderUid = Guid.NewGuid();
				observationOrder.ObservationOrderUid = observationOrderUid;
				observationOrder.PatientUid = personUid;
				observationOrder.VisitUid = visitUid;
				observationOrder.VisitProcedureUid = visitProcedureUid;
				observationOrder.LaboratoryUid = this.labUid;
				observationOrder.ResultStatusID = (short)ObservationOrder.ResultStatusIDs.Incomplete;
				observationOrder.OrderProviderUid = providerUid;
				observationOrder.OrderDateTime = this.visitDate;
				// New orders start Incomplete with the visit date as order date; processOBR then
				// fills in the result fields.
				return observationOrderUid;
			}
			else
			{
				return observationOrder.ObservationOrderUid;
			}
		}

		/// <summary>
		/// Accepts either an OBR or a PV1 node and reads the provider ID through that segment's
		/// mapping; any other node name leaves providerID null. It returns the provider's
		/// PersonUid, and on every failure it overwrites errorMessage instead of appending.
		/// </summary>
		private Guid findProvider(Neo.Core.ObjectContext objectContext, XmlNode obrNode)
		{
			Provider objProvider;
			string providerID = null;
			if (obrNode.Name == "OBR")
				providerID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.ExternalID']", xMapping), obrNode);
			else if (obrNode.Name == "PV1")
				providerID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ObservationOrder.OrderProvider.ExternalID']", xMapping), obrNode);

			// A null ID from an unrecognised node also passes this test, so the lookup then runs
			// with a null ExternalID.
			if(providerID != "")
			{
				// Caching the ID here lets later OBRs in the same message that lack a provider ID
				// resolve to this provider.
				this.sProviderID = providerID;
				objProvider = new ProviderFactory(objectContext).FindFirst("ExternalID = {0}"
					, this.sProviderID);

				if (objProvider != null)
				{
					return objProvider.PersonUid;
				}
				else
				{
					this.errorMessage = " Could not find Provider with ExternalID '" + providerID + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider wit ExternalID '" + providerID + "' exists. ";
					return Guid.Empty;
				}
			}
			else
			{
				// With no ID in this segment, the provider cached from an earlier OBR or PV1 in
				// the same message is used instead.
				if (sProviderID != null)
				{	
					objProvider = new ProviderFactory(objectContext).FindFirst("ExternalID = {0}"
						, this.sProviderID);

					if(objProvider != null)
					{
						return objProvider.PersonUid;
					}
					else
					{
						this.errorMessage = " Could not find Provider with ExternalID '"+this.sProviderID+"'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider wit ExternalID '"+this.sProviderID+"' exists. ";
                        return Guid.Empty;
					}

				}
				else
				{
					this.errorMessage = "Provider External ID not found in the Result, so could not create new order.";
					return Guid.Empty;
				} 
			}
		}

    }
}
