/*
 * Reads an inbound DFT message given as XML, matches it to a patient, provider, service site and
 * appointment, then records a visit with its procedures and diagnoses through the object context.
 * ConsumeMessage runs the steps in order: PID patient match, guarantor and insurance handling when
 * the mapping asks for it, PV1 lookups, visit creation, then one processDG1 call for each DG1
 * segment. Field values are read from message segments through XPath expressions into the
 * field-mapping XML held in xMapping. The helpers share instance fields. They add to errorMessage
 * and raise errorFlag, and FindAppointment leaves ApptdateTime for CreateVisit. changeStatus
 * writes the message status, replaces its error rows, saves the context and resets the error
 * state.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using cyviRix.Prm.BusinessObject;
using cyviRix.Prm.BusinessObject.Interfaces;
using cyviRix.Prm.BusinessObject.DispatcherManager;
using Neo.Core;
using Neo.Framework;


namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>   This is the Server DFT(OTP - Outpatient-Therapy Post Service ) Interface. It consumes the message xml and creates the Visit, procedures and diagnoses depending on the Xml.
    /// </summary>

    public class DFT01 : ADTBase, IInterfaceProcessor
    {
        /// <summary>
        /// Parsed field-mapping table that every helper's XPath lookup reads field positions from,
        /// so it must be loaded before processPID runs.
        /// </summary>
        private XmlDocument xMapping = new XmlDocument();
        /// <summary>
        /// Parsed inbound message, kept in a field because processDG1 searches it directly for PR1
        /// segments.
        /// </summary>
        private XmlDocument xMessage = new XmlDocument();
        /// <summary>
        /// Error text gathered while one message is processed; changeStatus copies it into the
        /// error row for Error status and then empties it. Some paths append to it, while
        /// processDG1 and FindPatient's out parameter overwrite it.
        /// </summary>
        private string errorMessage;
        private string sLastName;
        private string sFirstName;
        /// <summary>
        /// Raised by lookup helpers when a value is missing; ConsumeMessage reads it after DG1
        /// processing to choose the final status, and changeStatus clears it.
        /// </summary>
        private bool errorFlag;
        /// <summary>
        /// Written only by processPV1.
        /// </summary>
        private DateTime visitDate;
        /// <summary>
        /// Visit found or created by the last CreateVisit call.
        /// </summary>
        private Visit objVisit;
		private Guid importSinglePatient = Guid.Empty;

		/// <summary>
		/// Appointment start parsed from PV1 by FindAppointment and passed on to CreateVisit.
		/// </summary>
		private DateTime ApptdateTime;
		/// <summary>
		/// Set by changeStatus so ConsumeMessage can tell whether a failed patient match already
		/// recorded a status; reset to false before each processPID call.
		/// </summary>
		private bool statusSet;

		public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {
            xMapping = new XmlDocument();
            XmlDocument xMessageType = new XmlDocument();

            // An empty XmlMessage skips all processing and marks the message as Error with a
            // blank-message note.
            if (message.XmlMessage != "")
            {
                Guid hl7MessageUid = Guid.Empty;
                hl7MessageUid = message.HL7MessageUid;
                Guid appointmentUid = Guid.Empty;
                Guid patientUid = Guid.Empty;
                Guid providerUid = Guid.Empty;
                Guid serviceSiteUid = Guid.Empty;
                int pr1DisplayOrder = 0;

                //Loads xmlMessage
                xMapping.LoadXml(messageXmlDefintion.FieldMappingTable.Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("\\", ""));
                xMessage.LoadXml(message.XmlMessage);
                // The mapping in xMapping has carriage returns, line feeds, tabs and backslashes
                // removed, while xMessageType keeps the raw text and is only handed to the
                // guarantor and insurance steps.
                xMessageType.LoadXml(messageXmlDefintion.FieldMappingTable.ToString());

                XmlNode pidNode = xMessage.SelectSingleNode("//PID");
                Patient objPatient = null;
                statusSet = false;
                // processPID returns Guid.Empty on any failure, and it may already have set the
                // status, which statusSet records.
                patientUid = processPID(objectContext, pidNode, message); //processPID method

                objPatient = new PatientFactory(objectContext).FindUnique("PersonUid={0}", patientUid);

                if (patientUid != Guid.Empty)
                {     
                    #region Insurance Section

                    // The guarantor and insurance branch runs only when the mapping's DFT root
                    // element has InsuranceNeeded equal to exactly "true", since string == is an
                    // ordinal, case-sensitive compare.
                    XmlElement root=(XmlElement)xMapping.SelectSingleNode("DFT");
					string insuranceNeeded=root.GetAttribute("InsuranceNeeded");

					if(insuranceNeeded == "true")
					{
						// When the guarantor step fails, processing ends here, and this method
						// sets no status on that path.
						if (!ProcessGT1(objectContext, message, xMessageType, xMessage, objPatient)) // Process Guarentor
						{
							return;
						}

						#region Process Insurance

						GenericFunctions generic = new GenericFunctions(message.MessageType, objectContext);
						string status = "";
						status = generic.GenericInsuranceSegment(xMessage, xMessageType, objPatient);
						RejectCleanTables(objectContext);

						HL7Message hL7Message = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid={0}", message.HL7MessageUid);
						// GenericInsuranceSegment reports failure as a string beginning with
						// "Error"; that text is logged against this message and processing stops
						// without a changeStatus call from here.
						if (status.StartsWith("Error"))
						{
							//Error while processing the insurance 
							logErrors.LogErrorMessage(new HL7InterfaceException(0, status, "DFTP01", objectContext, hl7MessageUid));
							return;
						}
					}

					#endregion
                   
                    
                    #endregion

                    #region PV1

                    XmlNode pv1Node = xMessage.SelectSingleNode("//PV1");

                    //GetProvider
                    providerUid = FindProvider(objectContext, pv1Node); //FindProvider() method
                    // Each failing PV1 lookup has already appended its reason to errorMessage;
                    // changeStatus writes that into the Error row, saves, and clears the error
                    // state before the return.
                    if (providerUid == Guid.Empty)
                    {
                        changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
                        return;
                    }

                  
                    //check service site

                    serviceSiteUid = FindServiceSite(objectContext, pv1Node); //FindServiceSite() method
                    if (serviceSiteUid == Guid.Empty)
                    {
                        changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error); 
                        return;
                    }

                 
                    //GetAppointment
                    appointmentUid = FindAppointment(objectContext, patientUid, providerUid, serviceSiteUid, pv1Node);//FindAppointment() method
                    if (appointmentUid == Guid.Empty)
                    {
                        changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error); 
                        return;
                    }

					// A visit with the same date, patient, provider and appointment is reused
					// rather than duplicated, and the uid returned ties every DG1 result to it.
					Guid visitUid = CreateVisit(objectContext, patientUid, providerUid, appointmentUid, ApptdateTime); // create visit in visit table with appointment uid


                   
                    #endregion

                    #region DG1


                    // Each DG1 gets the next display order starting at 1, and the procedures and
                    // diagnoses that processDG1 creates for that segment share it.
                    XmlNodeList dg1List = xMessage.SelectNodes(".//DG1");

                    foreach (XmlNode dg1Node in dg1List)
                    {
                        pr1DisplayOrder++;
                        processDG1(objectContext, visitUid, dg1Node, pr1DisplayOrder);//processDG1() method
                    }

                   
                    #endregion


                    // Success here means no DG1 step raised errorFlag; the Pending status call
                    // also saves the visit, procedure and diagnosis objects created above.
                    if (!errorFlag)
                    {
                        changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Pending);
                    }
                    else
                    {
                        // Resend is chosen only when removing every occurrence of the phrase
                        // leaves an empty string: a text made of that phrase once or twice gives
                        // "" and Resend, while the phrase plus any other error gives Error.
                        if (errorMessage.Replace("Could not find Tracking Number", "") == "")
                        {
                            changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Resend);
                        }
                        else
                        {
                            changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
                        }
                    }
                }

                else
                {
                    // When FindPatient failed, processPID only logged the error, so statusSet is
                    // still false and the Error status is written here.
                    if (!statusSet)
                    {
                        changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
                    }
                    return;
                }

            }
            else
            {
                errorMessage += "XML Message is Blank. ";
                changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
            }
        }

        //FHR-4853, if we are Handling Errors ourself than we should set this property to true
        // so that it will not handled by the calling Engine.
        public bool HandleErrors
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// Reads external ID, names, birth date and social security number from PID through the
        /// mapping, checks them, and passes them as match keys to FindPatient. Returns the matched
        /// PersonUid, or Guid.Empty after recording why; the trimmed names stay in the sLastName
        /// and sFirstName fields.
        /// </summary>
        private Guid processPID(ObjectContext objectContext, XmlNode pidNode, MessagesToConsume message)
        {
            try
            {
                _objContext = objectContext;

                if (pidNode != null) //pidNode is not null
                {
                    string externalMatchID = GetHL7FieldValue(GetHL7SecondAttributeValue("//DFT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.ExternalID']", xMapping), pidNode);
                    sLastName = GetHL7FieldValue(GetHL7SecondAttributeValue("//DFT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.LastName']", xMapping), pidNode);
                    sFirstName = GetHL7FieldValue(GetHL7SecondAttributeValue("//DFT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.FirstName']", xMapping), pidNode);
                    string birthDate = GetHL7FieldValue(GetHL7SecondAttributeValue("//DFT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Birthdate']", xMapping), pidNode);
                    string socialSecurityNo = GetHL7FieldValue(GetHL7SecondAttributeValue("//DFT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.SocialSecurityNumber']", xMapping), pidNode);
                    // No medical record number is read from the message, so MedicalRecordNumber is
                    // matched with an empty string.
                    string mrn = "";
                    sLastName = sLastName.Trim();
                    sFirstName = sFirstName.Trim();
                    
                    //SCR #23428
                    if (sLastName == "")
                    {
                        errorMessage = errorMessage + "Last Name - Not Found for patient " + externalMatchID;
                        changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error); 
                        return Guid.Empty;
                    }

                    if (sFirstName == "")
                    {
                        errorMessage = errorMessage + "First Name - Not Found for patient " + externalMatchID;
                        changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error); 
                        return Guid.Empty;
                    }

                    // Only the length is checked here: a full date of the form YYYYMMDD needs
                    // eight characters.
                    if (birthDate.Length < 8)
                    {
                        errorMessage = errorMessage + "Length of Birth Date Should be more than or Equal to 8 Characters";
                        changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error); 
                        return Guid.Empty;
                    }
                    Patient pat = null;

                    // SCR #23428
                    PatientMatchTargets patMatchTargets = new PatientMatchTargets();
                    patMatchTargets.KeyValuePairs["SocialSecurityNumber"] = socialSecurityNo;
                    patMatchTargets.KeyValuePairs["ExternalID"] = externalMatchID;
                    patMatchTargets.KeyValuePairs["MedicalRecordNumber"] = mrn;
                    patMatchTargets.KeyValuePairs["BirthDate"] = birthDate;
                    patMatchTargets.KeyValuePairs["LastName"] = sLastName;
                    patMatchTargets.KeyValuePairs["FirstName"] = sFirstName;

                    // FindPatient overwrites errorMessage through its out parameter, dropping any
                    // text gathered earlier.
                    bool bfindPat = this.FindPatient(patMatchTargets, out pat, out errorMessage);
                    // This path logs through logErrors instead of calling changeStatus, leaving
                    // the Error status to ConsumeMessage.
                    if (!bfindPat)
                    {
                        HL7InterfaceException hl7InterfaceException = new HL7InterfaceException(0, errorMessage, "DFT", objectContext, message.HL7MessageUid);
                        logErrors.LogErrorMessage(hl7InterfaceException);
                        return Guid.Empty;
                    }

                    // A successful search can still return no patient; that case is reported as
                    // not found with the external ID and names.
                    if (pat != null)
                    {
                        return pat.PersonUid;
                    }
                    else
                    {
                        errorMessage = errorMessage + "Patient Not Found with External Id = " + externalMatchID + " and Last Name = " + sLastName + " and First Name = " + sFirstName;
                        changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
                        return Guid.Empty;
                    }
                }

                else
                {
                    // A missing PID node is reported as a segment separator problem in the raw HL7
                    // text.
                    errorMessage += "HL7 Message is not having the Segment Seperator like Carriage Return OR Line Feed.";
                    changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
                    return Guid.Empty;
                }
            }
            catch (Exception exp)
            {
                throw exp;

            }
        }

        /// <summary>
        /// Maps the provider external ID in PV1 to a Provider and returns its PersonUid; when
        /// nothing matches, it appends an error naming the ID and raises errorFlag.
        /// </summary>
        private Guid FindProvider(ObjectContext objectContext, XmlNode pv1Node)
        {
            string externalId = GetHL7FieldValue(GetHL7SecondAttributeValue("//DFT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.Provider.Person.ExternalID']", xMapping), pv1Node);
            
            Provider provider = new ProviderFactory(objectContext).FindUnique("ExternalID={0}", externalId);

            if (provider != null)
            {
                return provider.PersonUid;
            }
            else
            {
                errorMessage = errorMessage + "Provider not found with External ID. Please check in the Tools->ListEditor->System->Provider." + externalId ;
                errorFlag = true;
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Maps the service site external ID in PV1 to a ListServiceSite and returns its uid; when
        /// nothing matches, it appends an error naming the ID and raises errorFlag.
        /// </summary>
        private Guid FindServiceSite(ObjectContext objectContext, XmlNode pv1Node)
        {
            string serviceSiteId = GetHL7FieldValue(GetHL7SecondAttributeValue("//DFT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.ServiceSite.ExternalID']", xMapping), pv1Node);
           
            ListServiceSite listServiceSite = new ListServiceSiteFactory(objectContext).FindUnique("ExternalID={0}", serviceSiteId);

            if (listServiceSite != null)
            {
                return listServiceSite.ServiceSiteUid;
            }
            else
            {
                errorMessage = errorMessage + "Service Site not found with External ID" + serviceSiteId;
                errorFlag = true;
                return Guid.Empty;
            }
        }

        private Guid FindAppointment(ObjectContext objectContext, Guid PersonUid, Guid ProviderUid, Guid ServiceSiteUid, XmlNode pv1Node)
        {
          
            string dateTime = GetHL7FieldValue(GetHL7SecondAttributeValue("//DFT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'StartDateTime']", xMapping), pv1Node);
            // Sets the ApptdateTime field as a side effect, and CreateVisit reads that field
            // afterwards, so this method must run first. The conversion happens before the
            // ExternalID check; a StartDateTime shorter than 8 characters records an error.
            if (dateTime.Length < 8)
            {
                errorMessage += "StartDateTime in PV1 should be at least 8 characters.";
                errorFlag = true;
                return Guid.Empty;
            }
            ApptdateTime = ConvertToDateTime(dateTime); 
            string appointmentId = GetHL7FieldValue(GetHL7SecondAttributeValue("//DFT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'ExternalID']", xMapping), pv1Node);

            // A blank or whitespace-only appointment ID is rejected before the database lookup.
            if (appointmentId.Trim() == "")
            {
                errorMessage += "Appointment ExternalID not found in DFT message.";
                errorFlag = true;

                
                return Guid.Empty;
            }

            
            Appointment appointment = new AppointmentFactory(objectContext).FindUnique("ExternalID={0} ", appointmentId);  

            if (appointment != null)
            {
                return appointment.AppointmentUid;
            }
            else
            {
                errorMessage = errorMessage + "Appointment not found for the Appointment ExternalID" + appointmentId;
                errorFlag = true;
                return Guid.Empty;
            }
        }

        

        /// <summary>
        /// Reads provider and site IDs and StartDateTime from PV1 but acts only on the date: it
        /// stores it in visitDate, or raises errorFlag when the date is blank. It returns
        /// Guid.Empty in every case.
        /// </summary>
        private Guid processPV1(ObjectContext objectContext, XmlNode pv1Node, MessagesToConsume message)
        {
            string providerExternalID = GetHL7FieldValue(GetHL7SecondAttributeValue("//DFT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.Provider.Person.ExternalID']", xMapping), pv1Node);
            string serviceSiteExternalID = GetHL7FieldValue(GetHL7SecondAttributeValue("//DFT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.ServiceSite.ExternalID']", xMapping), pv1Node);
            
            string Appttime = GetHL7FieldValue(GetHL7SecondAttributeValue("//DFT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'StartDateTime']", xMapping), pv1Node);
           
            if (Appttime == "")
            {
                errorMessage += "No date present in PV1 could not create visit";
                errorFlag = true;
            }
            else
            {
                visitDate = ConvertToDateTime(Appttime.ToString());
            }

            return Guid.Empty;

        }

        /// <summary>
        /// Returns the uid of the first visit matching date, patient, provider and appointment.
        /// Otherwise it creates a visit in the context, marked completed, with no superbill
        /// required and dated with ApptdateTime, and stores it in objVisit. Nothing is saved here;
        /// the new visit is written when changeStatus calls SaveChanges.
        /// </summary>
        public Guid CreateVisit(ObjectContext objectContext, Guid personUid, Guid providerUid, Guid appointmentUid, DateTime ApptdateTime)
        {
           objVisit = new VisitFactory(objectContext).FindFirst("VisitDate = {0} AND PatientUid = {1} AND ProviderUid = {2} and AppointmentUid={3}",
                                                                    ApptdateTime, personUid, providerUid, appointmentUid);
            
            Guid visitUid;
            if (objVisit == null)
            {
                objVisit = new VisitFactory(objectContext).CreateObject();
                visitUid = Guid.NewGuid();
                objVisit.VisitUid = visitUid;
                objVisit.ProviderUid = providerUid;
                objVisit.PatientUid = personUid;
                objVisit.AppointmentUid = appointmentUid;
                objVisit.SuperbillRequired = false;
                objVisit.VisitDate = (NeoDate)ApptdateTime;
                objVisit.IsCompleted = true;
                
            }
            else
            {
                visitUid = objVisit.VisitUid;
            }
           
            return visitUid;
            
         }

        /// <summary>
        /// Links the diagnosis codes of one DG1 segment to the visit and to each procedure found in
        /// the message, creating procedure, diagnosis and link rows only where no matching row
        /// exists. Any failure replaces errorMessage, raises errorFlag and ends this DG1, while
        /// ConsumeMessage goes on to the next segment.
        /// </summary>
        private void processDG1(ObjectContext objectContext, Guid VisitUid, XmlNode dg1Node, int DisplayOrder)
        {
            string diagnosisId = GetHL7FieldValue(GetHL7SecondAttributeValue("//DFT/HL7Segment[@type = 'DG1']/HL7FieldMapping[@FieldName = 'VisitProcedureDiagnosis.VisitDiagnosis.Diagnosis.Code']", xMapping), dg1Node);
            //Created a array of diagnosis code,
            //To add PR1 to each code
            string[] diagnosisCodeArray = null;
            if (diagnosisId != null && diagnosisId.Trim() != "")
            {
                // Several codes in one field are separated by '~': "A~B" gives two codes, and each
                // is linked to every procedure.
                if (diagnosisId.IndexOf("~") > -1)
                {
                    diagnosisCodeArray = diagnosisId.Split('~');
                }

                else
                {
                    diagnosisCodeArray = new string[1];
                    diagnosisCodeArray[0] = diagnosisId;
                }
            }
            else
            {
                errorMessage = "Diagnosis ID not Found in the message" + diagnosisId;
                errorFlag = true;
                return;
            }

            // PR1 segments are taken from the whole message, not from under this DG1, so every DG1
            // links its codes to all procedures.
            XmlNodeList pr1NodeList = xMessage.SelectNodes(".//PR1");
            foreach (XmlNode pr1Node in pr1NodeList)
            {
                string procedureExternalID = GetHL7FieldValue(GetHL7SecondAttributeValue("//DFT/HL7Segment[@type = 'PR1']/HL7FieldMapping[@FieldName = 'VisitProcedure.Procedure.ExternalID']", xMapping), pr1Node);
              
                ListProcedure ListProcedure = new ListProcedureFactory(objectContext).FindUnique("ExternalID={0}", procedureExternalID);
                 

                // An unknown procedure stops this DG1 at once; procedures handled before it keep
                // their links.
                if (ListProcedure == null)
                {
                    errorMessage = "Procedure ID not Found" + procedureExternalID;
                    errorFlag = true;
                    return;
                }

                // A performed procedure already on the visit is reused, so a later DG1 adds its
                // diagnoses to that row, which keeps the DisplayOrder of the DG1 that created it.
                VisitProcedure visitProcedure = new VisitProcedureFactory(objectContext).FindFirst("IsPerformed = 1 AND VisitUid = {0} And ProcedureUid = {1}",
                        VisitUid, ListProcedure.ProcedureUid);
               

               
                if (visitProcedure == null)
                {
                    visitProcedure = new VisitProcedureFactory(objectContext).CreateObject();
                    visitProcedure.IsPerformed = true;
                    visitProcedure.VisitProcedureUid = Guid.NewGuid();
                    visitProcedure.VisitUid = VisitUid;
                    visitProcedure.SetProcedure(ListProcedure);
                    visitProcedure.Name = procedureExternalID + " - " + ListProcedure.ShortDescription;
                    visitProcedure.DisplayOrder = DisplayOrder;
                    visitProcedure.LastModifiedDate = DateTime.Now;
                    visitProcedure.Unit = 1;
                }
                    
                    //for FHR-36561
                    for (int i = 0; i <= diagnosisCodeArray.GetUpperBound(0); i++)
                    {
                        // Each code must exist as a ListDiagnosis. The visit diagnosis is looked
                        // up by visit and diagnosis, so all procedures of the visit share it, and
                        // a separate link row joins it to this procedure.
                        ListDiagnosis ListDiagnosis = new ListDiagnosisFactory(objectContext).FindUnique("ExternalID={0}", diagnosisCodeArray[i].ToString());

                        if (ListDiagnosis != null)
                        {
                            VisitDiagnosis visitDiagnosis = new VisitDiagnosisFactory(objectContext).FindUnique("VisitUid={0} and DiagnosisUid={1}", VisitUid, ListDiagnosis.DiagnosisUid);
                                
                            if (visitDiagnosis == null)
                            {
                                visitDiagnosis = new VisitDiagnosisFactory(objectContext).CreateObject();
                                visitDiagnosis.VisitDiagnosisUid = Guid.NewGuid();
                                visitDiagnosis.VisitUid = VisitUid;
                                visitDiagnosis.Code = ListDiagnosis.DiagnosisCode9;
                                visitDiagnosis.Name = "(" + diagnosisCodeArray[i] + ") - " + ListDiagnosis.ShortDescription;
                                visitDiagnosis.DisplayOrder = DisplayOrder;
                                visitDiagnosis.LastModifiedDate = DateTime.Now;
                            }
                                VisitProcedureDiagnosis visitProcedureDiagnosis = new VisitProcedureDiagnosisFactory(objectContext).FindFirst("VisitProcedureUid = {0} And VisitDiagnosisUid = {1}", visitProcedure.VisitProcedureUid, visitDiagnosis.VisitDiagnosisUid);
                                
                                if (visitProcedureDiagnosis == null)
                                {
                                    visitProcedureDiagnosis = new VisitProcedureDiagnosisFactory(objectContext).CreateObject();
                                    visitProcedureDiagnosis.VisitProcedureDiagnosisUid = Guid.NewGuid();
                                    visitProcedureDiagnosis.VisitProcedureUid = visitProcedure.VisitProcedureUid;
                                    visitProcedureDiagnosis.VisitDiagnosisUid = visitDiagnosis.VisitDiagnosisUid;
                                    // Link order follows the code's position in the field: for
                                    // "A~B", A gets 1 and B gets 2.
                                    visitProcedureDiagnosis.DisplayOrder = i+1;
                                    visitProcedureDiagnosis.LastModifiedDate = DateTime.Now;
                                }
                        }
                        else
                        {
                            // An unknown code ends processing of this DG1, including any
                            // procedures not yet reached.
                            errorMessage = "Diagnosis ID not Found in the database" + diagnosisCodeArray[i].ToString();
                            errorFlag = true;
                            return;
                        }
                    }
                
            } 
        }

        /// <summary>
        /// Turns an HL7-style timestamp into a DateTime by inserting separators and parsing with
        /// Convert.ToDateTime. YYYYMMDD becomes YYYY-MM-DD, and YYYYMMDDhhmm becomes YYYY-MM-DD
        /// hh:mm. Anything after the twelfth character follows another colon, so YYYYMMDDhhmmss
        /// becomes YYYY-MM-DD hh:mm:ss. Fewer than eight characters, or nine to eleven, make
        /// Substring throw ArgumentOutOfRangeException.
        /// </summary>
        public DateTime ConvertToDateTime(string dateToConvert)
        {
            string date = dateToConvert.Substring(0, 8).ToString();
            string time = "";
            if (dateToConvert.Length > 8)
            {
                time = dateToConvert.Substring(8, 2) + ":" + dateToConvert.Substring(10, 2);
                if (dateToConvert.Length > 12)
                {
                    time = time + ":" + dateToConvert.Substring(12);
                }
                date = date.Insert(4, "-").Insert(7, "-");
                dateToConvert = date + " " + time;
            }
            else
                dateToConvert = dateToConvert.Insert(4, "-").Insert(7, "-");
            DateTime newDate = Convert.ToDateTime(dateToConvert);
            return newDate;

        }

        /// <summary>
        /// Sets the stored message's status, deletes all of its existing error rows, and for Error
        /// adds one row that carries errorMessage. It then saves the context and resets
        /// errorMessage and errorFlag, so each helper failure that calls it leaves a clean state
        /// behind.
        /// </summary>
        private void changeStatus(ObjectContext objectContext, Guid hl7MessageUid, HL7MessageStatus status)
        {
            HL7Message hl7Message = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid = {0}", hl7MessageUid);
            if (hl7Message != null)
            {
                hl7Message.Status = status;
            }
           
            IEntityObjectList<HL7MessageError> hl7ErrorList = new HL7MessageErrorFactory(objectContext).Find("HL7MessageUid = {0}", hl7MessageUid);
            if (hl7ErrorList != null)
            {
                // Old error rows are removed on every status change, so a message later set to
                // Pending or Resend keeps no earlier error text.
                hl7ErrorList.Clear(true);
            }

            if (status == HL7MessageStatus.Error)
            {
                HL7MessageError hl7Error = new HL7MessageErrorFactory(objectContext).CreateObject();
                hl7Error.HL7MessageErrorUid = Guid.NewGuid();
                hl7Error.HL7MessageUid = hl7MessageUid;
                hl7Error.Error = "Error while processing MessageType :'DFT' => " + errorMessage;
                hl7Error.ErrorCode = 121;
                hl7Error.ErrorStatus = (int)HL7MessageStatus.Error;
                hl7Error.LastModifiedDate = DateTime.Now;
            }

            // This is the only save in this class, so objects created by CreateVisit and
            // processDG1 are written here along with the status.
            objectContext.SaveChanges();
            errorMessage = "";
            errorFlag = false;
            statusSet = true;
        }

        /// <summary>
        /// Outbound generation is not done by this processor; it always returns an empty string.
        /// </summary>
        public override string GenerateMessage(ObjectContext parentObjectContext, MessageXmlDefinition messageXmlDefinition, Guid objectUid, string objectType, string actionType, string messageContextXML, Guid hL7ActionTypeObjectUid)
        {
            return "";
        }

    }
}
