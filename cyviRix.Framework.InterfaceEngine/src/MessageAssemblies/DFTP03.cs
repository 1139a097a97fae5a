/*
 * Builds the outbound charge message for one queued HL7 action. GenerateMessage loads the action
 * record, its visit and its superbill, stamps the patient on the matching original message, then
 * picks a segment generator by the partner's external id. After a generator runs, most branches
 * delete the action's error records, the messages those errors point to, and the action record
 * itself. One partner first checks a stored procedure; if it returns no rows, only the errors are
 * cleared through deleteHL7MessageErrors and DO_NOT_PROCESS is returned. Partners outside the
 * listed eight use the generic generator, or hand the whole call to the base class when the
 * useDFTBaseGenerator option read from the mapping table is true.
 */
namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
  /// <summary>
  /// Processor for an outbound-only message type: it generates text, reports HandleErrors as true
  /// and consumes nothing.
  /// </summary>
  public class DFTP03 : ProcessorMessageBase, IInterfaceProcessor 
  {
    
    /// <summary>
    /// Returns the generated segment text, null when a branch produces none, or DO_NOT_PROCESS. The
    /// visit and superbill are found from the action's ObjectUid, whereas the visitUid argument is
    /// what goes to the stored procedure and to every generator.
    /// </summary>
    public override string GenerateMessage(Neo.Core.ObjectContext objectContext,  cyviRix.Prm.BusinessObject.MessageXmlDefinition messageXmlDefintion, System.Guid visitUid, string objectType, string actionType,string context, System.Guid HL7ActionTypeObjectUid)
    {
          // The action record drives everything that follows: its ObjectUid points at the visit or
          // superbill, and its partner message decides the branch.
          cyviRix.Prm.BusinessObject.HL7ActionTypeObjectFactory oHL7ActionTypeObjectFactory = new cyviRix.Prm.BusinessObject.HL7ActionTypeObjectFactory(objectContext );
			cyviRix.Prm.BusinessObject.HL7ActionTypeObject oHL7ActionTypeObject =	oHL7ActionTypeObjectFactory.FindObject(HL7ActionTypeObjectUid ) ;

			cyviRix.Prm.BusinessObject.VisitFactory oVisitFactory=new cyviRix.Prm.BusinessObject.VisitFactory(objectContext);
			// If no visit has a uid equal to the action's ObjectUid, oVisit stays null and every
			// later patient lookup falls back to the superbill.
			cyviRix.Prm.BusinessObject.Visit oVisit = oVisitFactory.FindUnique("VisitUid={0}",oHL7ActionTypeObject.ObjectUid);
                                
			cyviRix.Prm.BusinessObject.Superbill oSuperBill = null;

			// For objectType "Superbill" the ObjectUid is the superbill's own uid; for any other
			// type it is treated as a visit uid and the first superbill on that visit is taken.
			if(objectType=="Superbill")
			{
				oSuperBill = new cyviRix.Prm.BusinessObject.SuperbillFactory(objectContext).FindObject(oHL7ActionTypeObject.ObjectUid);
			}
			else
			{
				oSuperBill = new cyviRix.Prm.BusinessObject.SuperbillFactory(objectContext).FindFirst("VisitUid = {0}", oHL7ActionTypeObject.ObjectUid);
			}

			if(oHL7ActionTypeObject != null)
			{
				// The first message whose OriginalObjectUid equals the action's ObjectUid gets the
				// patient uid, taken from the visit when one was found and from the superbill
				// otherwise.
				cyviRix.Prm.BusinessObject.HL7Message oHL7MessageOriginal = new cyviRix.Prm.BusinessObject.HL7MessageFactory(objectContext).FindFirst("OriginalObjectUid={0}",oHL7ActionTypeObject.ObjectUid);

				if (oVisit!=null)
				{
					SetPatientUidInHL7Message(objectContext,oHL7MessageOriginal.HL7MessageUid,oVisit.PatientUid);
				}
				else
				{
					SetPatientUidInHL7Message(objectContext,oHL7MessageOriginal.HL7MessageUid,oSuperBill.PatientUid);
				}

			} 	

          string res =null;
			
			// Only these eight partner ids get partner-specific handling; any other id goes to the
			// generic path in the outer else block.
			if (
                oHL7ActionTypeObject.HL7PartnerMessage.HL7Partner.ExternalId == "IDXCharge"
                || oHL7ActionTypeObject.HL7PartnerMessage.HL7Partner.ExternalId == "KMSDFT"
                || oHL7ActionTypeObject.HL7PartnerMessage.HL7Partner.ExternalId == "DSTDFT"
                || oHL7ActionTypeObject.HL7PartnerMessage.HL7Partner.ExternalId == "ADSDFT"
                || oHL7ActionTypeObject.HL7PartnerMessage.HL7Partner.ExternalId == "TCO"
                || oHL7ActionTypeObject.HL7PartnerMessage.HL7Partner.ExternalId == "WeldelioPatient"
                || oHL7ActionTypeObject.HL7PartnerMessage.HL7Partner.ExternalId == "VALNENIX"
                || oHL7ActionTypeObject.HL7PartnerMessage.HL7Partner.ExternalId == "Tiger-AIX")
			{
				if(oHL7ActionTypeObject.HL7PartnerMessage.HL7Partner.ExternalId=="IDXCharge")
				{
					// Name and value pair passed to the stored procedure; the visitUid argument,
					// not the looked-up visit, supplies the value.
					object[] args = { "VisitUid", visitUid };
					
					using (System.Data.DataSet dtIDX = objectContext.DbDataStore.FetchDataSet("CUS_HL7FetchFT1", args))
					{
					
						// Rows in the first result table mean there are charge lines to send for
						// this visit; an empty table leads to the DO_NOT_PROCESS path.
						if(dtIDX.Tables[0].Rows.Count>0)
						{
							cyviRix.Framework.InterfaceEngine.Creator.SegmentGenerator_IDX oSegmentGenerator_IDX = new  cyviRix.Framework.InterfaceEngine.Creator.SegmentGenerator_IDX(objectContext);
							// The patient argument is the visit's patient PersonUid when a visit
							// exists, otherwise the superbill's PatientUid; every generator call
							// below makes the same choice.
							res =oSegmentGenerator_IDX.GenerateXMLSegments(oHL7ActionTypeObject.HL7PartnerMessage.HL7PartnerMessageUid.ToString(),(oVisit != null ? oVisit.Patient.PersonUid : oSuperBill.PatientUid).ToString() ,visitUid.ToString() );
                     
							// delete  
							Neo.Core.IEntityObjectList<cyviRix.Prm.BusinessObject.HL7MessageError> colHL7MessageErrors = new cyviRix.Prm.BusinessObject.HL7MessageErrorFactory(objectContext).Find("ActionTypeObjectUid={0}",oHL7ActionTypeObject.HL7ActionTypeObjectUid);
							if (colHL7MessageErrors.Count>0)
							{
								// Each error's message is read through the error before the error
								// is deleted, then both are deleted; the action record is deleted
								// only after the loop.
								for(int i=0;i<colHL7MessageErrors.Count;i++)
								{
									cyviRix.Prm.BusinessObject.HL7Message oHL7Message = colHL7MessageErrors[i].HL7Message;

									colHL7MessageErrors[i].Delete();
									oHL7Message.Delete();
								}
							}

							// The action record is removed only on this rows-found path; the
							// empty-result path below keeps it.
							oHL7ActionTypeObject.Delete();
						}
                        else
                        {
                            var unprocessedMessageUId = new cyviRix.Prm.BusinessObject.MessagesToSendFactory(objectContext).FindFirst("Status = 0 AND HL7PartnerMessageUid = {0}", oHL7ActionTypeObject.HL7PartnerMessage.HL7PartnerMessageUid)?.HL7MessageUid;

                            // With no charge lines, the helper removes only the errors and their
                            // messages, and res becomes DO_NOT_PROCESS instead of segment text.
                            deleteHL7MessageErrors(objectContext, HL7ActionTypeObjectUid);

                            res = DO_NOT_PROCESS;
                        }
											

					}

				}
				else
				{
					// TCO, VALNENIX and WeldelioPatient return at once. IDXCharge, KMSDFT, ADSDFT,
					// DSTDFT and Tiger-AIX reach the final return res instead.
					if(oHL7ActionTypeObject.HL7PartnerMessage.HL7Partner.ExternalId=="TCO")
					{	
						cyviRix.Framework.InterfaceEngine.Creator.SegmentGenerator_TCO oSegmentGenerator_TCO = new  cyviRix.Framework.InterfaceEngine.Creator.SegmentGenerator_TCO(objectContext);
						res =oSegmentGenerator_TCO.GenerateXMLSegments(oHL7ActionTypeObject.HL7PartnerMessage.HL7PartnerMessageUid.ToString(),(oVisit != null ? oVisit.Patient.PersonUid : oSuperBill.PatientUid).ToString() ,visitUid.ToString() );
              
						// delete  
						Neo.Core.IEntityObjectList<cyviRix.Prm.BusinessObject.HL7MessageError> colHL7MessageErrors = new cyviRix.Prm.BusinessObject.HL7MessageErrorFactory(objectContext).Find("ActionTypeObjectUid={0}",oHL7ActionTypeObject.HL7ActionTypeObjectUid);
						if (colHL7MessageErrors.Count>0)
						{
							for(int i=0;i<colHL7MessageErrors.Count;i++)
							{
								cyviRix.Prm.BusinessObject.HL7Message oHL7Message = colHL7MessageErrors[i].HL7Message;

								colHL7MessageErrors[i].Delete();
								oHL7Message.Delete();
							}
						}

						oHL7ActionTypeObject.Delete();

						return res;
					}
					else if(oHL7ActionTypeObject.HL7PartnerMessage.HL7Partner.ExternalId=="VALNENIX")
					{
						cyviRix.Framework.InterfaceEngine.Creator.SegmentGenerator_VALNENIX oSegmentGenerator_VALNENIX = new  cyviRix.Framework.InterfaceEngine.Creator.SegmentGenerator_VALNENIX(objectContext);
						res =oSegmentGenerator_VALNENIX.GenerateXMLSegments(oHL7ActionTypeObject.HL7PartnerMessage.HL7PartnerMessageUid.ToString(),(oVisit != null ? oVisit.Patient.PersonUid : oSuperBill.PatientUid).ToString() ,visitUid.ToString() );
              
						// delete  
						Neo.Core.IEntityObjectList<cyviRix.Prm.BusinessObject.HL7MessageError> colHL7MessageErrors = new cyviRix.Prm.BusinessObject.HL7MessageErrorFactory(objectContext).Find("ActionTypeObjectUid={0}",oHL7ActionTypeObject.HL7ActionTypeObjectUid);
						if (colHL7MessageErrors.Count>0)
						{
							for(int i=0;i<colHL7MessageErrors.Count;i++)
							{
								cyviRix.Prm.BusinessObject.HL7Message oHL7Message = colHL7MessageErrors[i].HL7Message;

								colHL7MessageErrors[i].Delete();
								oHL7Message.Delete();
							}
						}

						oHL7ActionTypeObject.Delete();

						return res;
					}
					else if(oHL7ActionTypeObject.HL7PartnerMessage.HL7Partner.ExternalId=="WeldelioPatient")
					{
						cyviRix.Framework.InterfaceEngine.Creator.SegmentGenerator_WeldeLio oSegmentGenerator_WeldeLio = new  cyviRix.Framework.InterfaceEngine.Creator.SegmentGenerator_WeldeLio(objectContext);
						res =oSegmentGenerator_WeldeLio.GenerateXMLSegments(oHL7ActionTypeObject.HL7PartnerMessage.HL7PartnerMessageUid.ToString(),(oVisit != null ? oVisit.Patient.PersonUid : oSuperBill.PatientUid).ToString() ,visitUid.ToString() );
              
						// delete  
						Neo.Core.IEntityObjectList<cyviRix.Prm.BusinessObject.HL7MessageError> colHL7MessageErrors = new cyviRix.Prm.BusinessObject.HL7MessageErrorFactory(objectContext).Find("ActionTypeObjectUid={0}",oHL7ActionTypeObject.HL7ActionTypeObjectUid);
						if (colHL7MessageErrors.Count>0)
						{
							for(int i=0;i<colHL7MessageErrors.Count;i++)
							{
								cyviRix.Prm.BusinessObject.HL7Message oHL7Message = colHL7MessageErrors[i].HL7Message;

								colHL7MessageErrors[i].Delete();
								oHL7Message.Delete();
							}
						}

						oHL7ActionTypeObject.Delete();

						return res;
					}
					else if(oHL7ActionTypeObject.HL7PartnerMessage.HL7Partner.ExternalId=="KMSDFT")
					{
						// This partner only writes a console line: res stays null and nothing is
						// deleted, so the final return gives null for it.
						System.Console.WriteLine("$$$$$$$$$$$$ ActionType deleted $$$$$$$$$");
					}
					else if (oHL7ActionTypeObject.HL7PartnerMessage.HL7Partner.ExternalId == "ADSDFT")
					{
						System.Console.WriteLine("$$$$$$$$$$$$ ADS $$$$$$$$$");
						cyviRix.Framework.InterfaceEngine.Creator.SegmentGenerator_DFT_ADS oSegmentGenerator_DFT_ADS = new cyviRix.Framework.InterfaceEngine.Creator.SegmentGenerator_DFT_ADS(objectContext);
						// This generator and the one in the last partner branch also receive the
						// action uid as a fourth argument; the branch in between passes three.
						res = oSegmentGenerator_DFT_ADS.GenerateXMLSegments(oHL7ActionTypeObject.HL7PartnerMessage.HL7PartnerMessageUid.ToString(), (oVisit != null ? oVisit.Patient.PersonUid : oSuperBill.PatientUid).ToString(), visitUid.ToString(), oHL7ActionTypeObject.HL7ActionTypeObjectUid.ToString());

						// delete  
						Neo.Core.IEntityObjectList<cyviRix.Prm.BusinessObject.HL7MessageError> colHL7MessageErrors = new cyviRix.Prm.BusinessObject.HL7MessageErrorFactory(objectContext).Find("ActionTypeObjectUid={0}", oHL7ActionTypeObject.HL7ActionTypeObjectUid);
						if (colHL7MessageErrors.Count > 0)
						{
							for (int i = 0; i < colHL7MessageErrors.Count; i++)
							{
								cyviRix.Prm.BusinessObject.HL7Message oHL7Message = colHL7MessageErrors[i].HL7Message;

								colHL7MessageErrors[i].Delete();
								oHL7Message.Delete();
							}
						}

						oHL7ActionTypeObject.Delete();

						System.Console.WriteLine("$$$$$$$$$$$$ ActionType deleted $$$$$$$$$");
					}
					else if (oHL7ActionTypeObject.HL7PartnerMessage.HL7Partner.ExternalId == "DSTDFT")
					{
						System.Console.WriteLine("$$$$$$$$$$$$ DST $$$$$$$$$");
						cyviRix.Framework.InterfaceEngine.Creator.SegmentGenerator_DFT_DST oSegmentGenerator_DFT_DST = new cyviRix.Framework.InterfaceEngine.Creator.SegmentGenerator_DFT_DST(objectContext);
						res = oSegmentGenerator_DFT_DST.GenerateXMLSegments(oHL7ActionTypeObject.HL7PartnerMessage.HL7PartnerMessageUid.ToString(), (oVisit != null ? oVisit.Patient.PersonUid : oSuperBill.PatientUid).ToString(), visitUid.ToString());

						// delete  
						Neo.Core.IEntityObjectList<cyviRix.Prm.BusinessObject.HL7MessageError> colHL7MessageErrors = new cyviRix.Prm.BusinessObject.HL7MessageErrorFactory(objectContext).Find("ActionTypeObjectUid={0}", oHL7ActionTypeObject.HL7ActionTypeObjectUid);
						if (colHL7MessageErrors.Count > 0)
						{
							for (int i = 0; i < colHL7MessageErrors.Count; i++)
							{
								cyviRix.Prm.BusinessObject.HL7Message oHL7Message = colHL7MessageErrors[i].HL7Message;

								colHL7MessageErrors[i].Delete();
								oHL7Message.Delete();
							}
						}

						oHL7ActionTypeObject.Delete();

						System.Console.WriteLine("$$$$$$$$$$$$ ActionType deleted $$$$$$$$$");
					}
					else if (oHL7ActionTypeObject.HL7PartnerMessage.HL7Partner.ExternalId == "Tiger-AIX")
					{
						System.Console.WriteLine("$$$$$$$$$$$$ Tiger-AIX $$$$$$$$$");
						cyviRix.Framework.InterfaceEngine.Creator.SegmentGenerator_Tiger_AIX oSegmentGenerator_Tiger_AIX = new cyviRix.Framework.InterfaceEngine.Creator.SegmentGenerator_Tiger_AIX(objectContext);
						res = oSegmentGenerator_Tiger_AIX.GenerateXMLSegments(oHL7ActionTypeObject.HL7PartnerMessage.HL7PartnerMessageUid.ToString(), (oVisit != null ? oVisit.Patient.PersonUid : oSuperBill.PatientUid).ToString(), visitUid.ToString(), oHL7ActionTypeObject.HL7ActionTypeObjectUid.ToString());

						// delete  
						Neo.Core.IEntityObjectList<cyviRix.Prm.BusinessObject.HL7MessageError> colHL7MessageErrors = new cyviRix.Prm.BusinessObject.HL7MessageErrorFactory(objectContext).Find("ActionTypeObjectUid={0}", oHL7ActionTypeObject.HL7ActionTypeObjectUid);
						if (colHL7MessageErrors.Count > 0)
						{
							for (int i = 0; i < colHL7MessageErrors.Count; i++)
							{
								cyviRix.Prm.BusinessObject.HL7Message oHL7Message = colHL7MessageErrors[i].HL7Message;

								colHL7MessageErrors[i].Delete();
								oHL7Message.Delete();
							}
						}

						oHL7ActionTypeObject.Delete();

						System.Console.WriteLine("$$$$$$$$$$$$ ActionType deleted $$$$$$$$$");
					}
				}
			}
			else
			{
					cyviRix.Prm.BusinessObject.Patient oPatient = null;
					cyviRix.Prm.BusinessObject.Person oPerson = null;

					if (oVisit!=null)
					{
						// Patient and person are both looked up by the same PersonUid, taken from
						// the visit when one exists and from the superbill otherwise.
						oPatient = new cyviRix.Prm.BusinessObject.PatientFactory(objectContext).FindFirst("PersonUid = {0}", oVisit.PatientUid);
						oPerson = new cyviRix.Prm.BusinessObject.PersonFactory(objectContext).FindFirst("PersonUid = {0}", oVisit.PatientUid); 
					}
					else
					{
						oPatient = new cyviRix.Prm.BusinessObject.PatientFactory(objectContext).FindFirst("PersonUid = {0}", oSuperBill.PatientUid);
						oPerson = new cyviRix.Prm.BusinessObject.PersonFactory(objectContext).FindFirst("PersonUid = {0}", oSuperBill.PatientUid);
					}

                    cyviRix.Prm.BusinessObject.HL7IdMap oHL7IdMap=null;

					if (oVisit!=null)
					{
						// get hl7idmap using appointmentuid if available instead of PatientUid
						System.Guid apptUid = oVisit.AppointmentUid;

                        //Assigned HL7ID for appointment, for other purpose hl7id map uses PatientUid
                        oHL7IdMap = new cyviRix.Prm.BusinessObject.HL7IdMapFactory(objectContext).FindFirst("InternalUid = {0}", apptUid);
                    }

					if ( oHL7IdMap == null && oPatient != null)
						oHL7IdMap = new cyviRix.Prm.BusinessObject.HL7IdMapFactory(objectContext).FindFirst("InternalUid = {0}", oPatient.PersonUid);


					System.Xml.XmlDocument oDoc = new System.Xml.XmlDocument();
					// The definition's FieldMappingTable is parsed as XML on each call so the
					// useDFTBaseGenerator option can be read from it.
					oDoc.LoadXml(messageXmlDefintion.FieldMappingTable.ToString());
					bool bUseDFTBaseGenerator = GetMessageOption(oDoc, "useDFTBaseGenerator");
					if (bUseDFTBaseGenerator)
					{
						// Delegation happens before any deletion, so the errors and the action
						// record are left to the base implementation.
						return base.GenerateMessage(objectContext, messageXmlDefintion,	visitUid,  objectType, 	actionType ,context,HL7ActionTypeObjectUid);
					}

					cyviRix.Framework.InterfaceEngine.Creator.SegmentGenerator oSegmentGenerator = new cyviRix.Framework.InterfaceEngine.Creator.SegmentGenerator(objectContext);
				
					// The generic generator also receives the action uid as a fourth argument,
					// like the two partner generators that take it.
					res =oSegmentGenerator.GenerateXMLSegments(oHL7ActionTypeObject.HL7PartnerMessage.HL7PartnerMessageUid.ToString(), (oVisit != null ? oVisit.Patient.PersonUid : oSuperBill.PatientUid).ToString(),visitUid.ToString() , oHL7ActionTypeObject.HL7ActionTypeObjectUid.ToString());



					// delete  
					Neo.Core.IEntityObjectList<cyviRix.Prm.BusinessObject.HL7MessageError> colHL7MessageErrors = new cyviRix.Prm.BusinessObject.HL7MessageErrorFactory(objectContext).Find("ActionTypeObjectUid={0}",oHL7ActionTypeObject.HL7ActionTypeObjectUid);
					if (colHL7MessageErrors.Count>0)
					{
						for(int i=0;i<colHL7MessageErrors.Count;i++)
						{
							cyviRix.Prm.BusinessObject.HL7Message oHL7Message = colHL7MessageErrors[i].HL7Message;

							colHL7MessageErrors[i].Delete();
							oHL7Message.Delete();
						}
					}

					oHL7ActionTypeObject.Delete();

					return res;
			}
      // Reached only from the listed-partner branches that do not return early, carrying segment
      // text, DO_NOT_PROCESS or null.
      return res;
    }

	/// <summary>
	/// Reloads the action by uid and, when it exists, deletes each error recorded against it along
	/// with the message named by the error's HL7MessageUid. Unlike the inline loops, it copies that
	/// uid before deleting the error, looks the message up again and skips it when none is found. A
	/// missing action or a null error list leaves everything unchanged.
	/// </summary>
	private void deleteHL7MessageErrors(Neo.Core.ObjectContext objectContext, System.Guid HL7ActionTypeObjectUid)
	{
		cyviRix.Prm.BusinessObject.HL7ActionTypeObject oHL7ActionTypeObject = new cyviRix.Prm.BusinessObject.HL7ActionTypeObjectFactory(objectContext).FindObject(HL7ActionTypeObjectUid);
		if (oHL7ActionTypeObject != null)
		{
			System.Guid sActionTypeObjectUid = oHL7ActionTypeObject.HL7ActionTypeObjectUid;
			Neo.Core.IEntityObjectList<cyviRix.Prm.BusinessObject.HL7MessageError> colHL7MessageErrors = new cyviRix.Prm.BusinessObject.HL7MessageErrorFactory(objectContext).Find("ActionTypeObjectUid = {0}", sActionTypeObjectUid);
			if (colHL7MessageErrors != null)
			{
				foreach(cyviRix.Prm.BusinessObject.HL7MessageError oHL7MessageError in colHL7MessageErrors)
				{
					System.Guid HL7MessageUid = oHL7MessageError.HL7MessageUid;
					oHL7MessageError.Delete();
					cyviRix.Prm.BusinessObject.HL7Message oHL7Message = new cyviRix.Prm.BusinessObject.HL7MessageFactory(objectContext).FindUnique("HL7MessageUid = {0}", HL7MessageUid);
					if (oHL7Message != null)
						oHL7Message.Delete();
				}

			}

		}
	}

	  public bool HandleErrors
	  {
			get
			{
				return true;
			}
		}

	  public void ConsumeMessage(Neo.Core.ObjectContext objectContext, cyviRix.Prm.BusinessObject.MessageXmlDefinition messageXmlDefintion, cyviRix.Prm.BusinessObject.MessagesToConsume message)
	  {
			// DFT P03 is an outbound interface only, so nothing is consumed
	  }

      private int mDiagnosisDisplayorder = 1;

   /// <summary>
   /// Holds the four search keys of a procedure lookup and turns them into an error text.
   /// </summary>
   public class ProcedureDto
   {
       public string CodeTypeName { get; set; }
       public string ProcedureId { get; set; }
       public string ProcedureCode { get; set; }
       public string LaboratoryId { get; set; }

       public string ExceptionMessage {
           get
           {
               // Each non-empty key is written as name = 'value' plus a space, between a fixed
               // prefix and suffix. Example: CodeTypeName "A" and ProcedureCode "7" give
               // ListProcedure with CodeTypeName = 'A' ProcedureCode = '7' returned no results;
               // with all four keys empty the text is ListProcedure with returned no results.
               var message = new System.Text.StringBuilder("ListProcedure with ");
               if (!string.IsNullOrEmpty(CodeTypeName))
               {
                   message.Append($"CodeTypeName = '{CodeTypeName}' ");
               }
               if (!string.IsNullOrEmpty(ProcedureId))
               {
                   message.Append($"ProcedureId = '{ProcedureId}' ");
               }
               if (!string.IsNullOrEmpty(ProcedureCode))
               {
                   message.Append($"ProcedureCode = '{ProcedureCode}' ");
               }
               if (!string.IsNullOrEmpty(LaboratoryId))
               {
                   message.Append($"LaboratoryId = '{LaboratoryId}' ");
               }
               // Adding a string to the StringBuilder calls its ToString, so the suffix follows
               // the last key's trailing space.
               return message + "returned no results";
           }
           }
   }
  }
}
