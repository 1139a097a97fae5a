/*
 * Builds an ORM order message as one XML string whose elements stand for HL7 segments, fields and
 * components, reading patient, insurance, guarantor, order, diagnosis and visit data through
 * factories that share one ObjectContext. GenerateXMLSegments parses the partner's field-mapping
 * XML, walks its HL7Segment type attributes in document order and appends the output of the
 * matching Generate method; GenerateOBR itself appends DG1 and OBX segments after each order. The
 * generators pass data through instance fields: PID stores the patient and person that IN1 reads,
 * IN1 and GT1 set flags that OBR turns into a bill type, ORC stores the tracking number that OBR
 * filters on, and OBR stores the test code that OBX writes. The mapping therefore has to list
 * those segments in that order. Every segment method builds text with OpenParentNode, CreateNode
 * and CloseParentNode and rethrows failures as plain exceptions with a numbered message prefix and
 * a source string.
 */
using System;
using System.Xml;
using Neo.Framework;
using Neo.Core;
using cyviRix.Prm.BusinessObject;
using System.Data;
using System.Globalization;

namespace cyviRix.Framework.InterfaceEngine.Creator
{
	/// <summary>
	/// Summary description for SegmentGenerator.
	/// </summary>
	public class SegmentGenerator_ORM_ADS
	{
		#region Private Variables
		/// <summary>
		/// Set to true once an IN1 segment is written; GenerateOBR reads it to choose bill type
		/// "T". Nothing in this class sets it back to false, so it keeps its value across later
		/// calls on the same instance.
		/// </summary>
		private Boolean blnIN1 = false; 
        /// <summary>
        /// Set to true when GT1 writes a person guarantor whose relationship is not "self"; when no
        /// IN1 was written it makes GenerateOBR choose bill type "P".
        /// </summary>
        private Boolean blnGT1 = false;
		/// <summary>
		/// Loaded by GeneratePID and kept here because GenerateIN1 reads the same patient's data
		/// later in the message.
		/// </summary>
		private Patient patient = null;
		/// <summary>
		/// Person behind the patient, set by GeneratePID; IN1.43 reads its gender, so it is null
		/// until PID has been generated.
		/// </summary>
		private Person person = null;
        /// <summary>
        /// Tracking number of the first order for the visit, set by GenerateORC; GenerateOBR
        /// selects only orders with this number, so ORC must come before OBR in the mapping.
        /// </summary>
        private string strTrackingNumber;
        /// <summary>
        /// Trimmed Securitygroup attribute of the mapping's root element, or empty; written to
        /// OBR.18.
        /// </summary>
        private string sSecuritygroup;
		/// <summary>
		/// Only GetMergType reads this document; it is separate from the mapping document that
		/// GenerateXMLSegments parses into a local variable.
		/// </summary>
		XmlDocument xmlDoc = new XmlDocument();
        /// <summary>
        /// Data set from the most recent stored-procedure fetch in GenerateORC or GeneratePV1; the
        /// row-index RequiredFieldValidation overload reads its first table. Both fetch methods
        /// dispose it and set it to null in their finally blocks.
        /// </summary>
        private DataSet dsTable = null;
        public string missingFields = "";
        /// <summary>
        /// Index, in the array last checked by RequiredFieldValidation, of the blank value that
        /// failed; error messages use it to pick the field name from a parallel array of names.
        /// </summary>
        private int MissingField;
        /// <summary>
        /// Procedure code of the most recent OBR order that had a procedure; GenerateOBX writes it
        /// into OBX.3.1, so it belongs to the OBR just written.
        /// </summary>
        private string sTestOrderCode;
        /// <summary>
        /// Bill type for OBR.19, chosen at the start of GenerateOBR from the IN1 and GT1 flags.
        /// </summary>
        private string sBilltype;
        public int setID = 1;



		/// <summary>
		/// Context handed to every factory and used for the stored-procedure calls, so all lookups
		/// for one message go through it.
		/// </summary>
		private ObjectContext objectContext = null;
		// Business Objects
		private HL7PartnerMessageFactory				hl7PMFact = null;
		/// <summary>
		/// One factory per entity type, all built in the constructor on the same context; a few
		/// methods also create factories locally on that context.
		/// </summary>
		private PatientFactory							patientFactory = null;
		private ListQuestionFactory						listQfactory = null;
		private ObservationValueFactory					obsValuefactory = null;
		private ObservationOrderFactory              	obsorderfactory = null;
		private VisitFactory   							visitfactory = null;
		private VisitProcedureFactory                   visitprocedurefactory = null;
		private AccountFactory							accountfactory  = null;
		private SuperbillFactory						superbillfactory = null;
		private ListObservationFactory					listobservationfactory = null;
		private PersonInsurancePlanFactory				personinsuranceplanfactory = null;
		private PersonEmployerFactory					personemployerfactory = null;
		private AccountInsuranceFactory                 Accountinsurancefactory = null;
		private RelProcedureDpnFactory					relproceduredpnfact = null;
		#endregion

		#region Constructor
		/// <summary>
		/// ORM SegmentGenerator Constructor
		/// </summary>
		/// <param name="objContext1">ObjectContext</param>
		public SegmentGenerator_ORM_ADS(ObjectContext objContext1)
		{
			// Stored first because every factory below and the later FetchDataSet calls take it.
			objectContext = objContext1;
			hl7PMFact			= new HL7PartnerMessageFactory(objectContext);
			patientFactory		= new PatientFactory(objectContext);
			listQfactory		= new ListQuestionFactory(objectContext);
			obsValuefactory		= new ObservationValueFactory(objectContext);
			obsorderfactory		= new ObservationOrderFactory(objectContext);
			visitfactory		= new VisitFactory(objectContext);
			visitprocedurefactory = new VisitProcedureFactory(objectContext);
			accountfactory		= new AccountFactory(objectContext);
			superbillfactory	= new SuperbillFactory(objectContext);
			listobservationfactory = new ListObservationFactory(objectContext);
			personinsuranceplanfactory = new PersonInsurancePlanFactory(objectContext);
			personemployerfactory =	new PersonEmployerFactory(objectContext);
			Accountinsurancefactory = new AccountInsuranceFactory(objectContext);
			relproceduredpnfact = new RelProcedureDpnFactory(objectContext);
		}
		#endregion

		#region XML method-Generate
		/// <summary>
		/// This Method will fetch XML from Database and convert it to XML, XML contains all the segments of HL7 MSG
		/// </summary>
		/// <param name="sPartnerMessageUid">PartnerMessageUid</param>
		/// <param name="sPersonUid">PersonUid</param>
		/// <param name="sVisitUid">VisitUid</param>
		/// <param name="sMessageType">MessageType</param>
		/// <returns>XML</returns>
		public string GenerateXMLSegments(string sPartnerMessageUid, string sPersonUid, string sVisitUid, string sMessageType)
		{
			try
			{
				// A malformed partner message id makes new Guid throw FormatException, which the
				// catch rethrows with the same message; the record's FieldMappingTable holds the
				// mapping XML.
				HL7PartnerMessage HL7PartnerMessage = hl7PMFact.FindUnique("HL7PartnerMessageUid = {0}", new Guid(sPartnerMessageUid));
				string Tables	 = HL7PartnerMessage.FieldMappingTable;
				XmlDocument xmlDoc1 = new XmlDocument();
				// Malformed mapping text makes LoadXml throw, and the catch passes that message
				// on.
				xmlDoc1.LoadXml(Tables);
				xmlDoc1.PreserveWhitespace = false;
				XmlNode root = xmlDoc1.DocumentElement;
				XmlNodeList nodeList;
				// Selects the type attribute of every HL7Segment element anywhere in the mapping,
				// in document order, so the mapping decides which segments appear and in which
				// order; a type listed twice is generated twice.
				nodeList = root.SelectNodes("//HL7Segment/@type");
                // Read once per message and kept in a field so GenerateOBR can write it into
                // OBR.18.
                sSecuritygroup = GetMessageOptionText(xmlDoc1, "Securitygroup");

				// Segments are concatenated under a single ORM root element; a generator with
				// nothing to write returns null, and += treats null as an empty string, so it adds
				// nothing.
				string xml = "<ORM>";
                for (int i = 0; i < nodeList.Count; i++)
				{
					// ToUpper makes the type match case-insensitive; a type with no case here
					// produces no output.
					switch (nodeList[i].Value.ToUpper())
					{
						// continue moves to the next mapping entry; DG1 is not generated here
						// because GenerateOBR writes DG1 segments after each OBR it emits.
						case "DG1":
                            {
                                continue;
                            }
						case "PID":{
							// Must run before IN1, which reads the person stored by this call.
							xml += GeneratePID(sPersonUid, sVisitUid);
							Console.WriteLine("$$$$$$$$$$$$ PID Generated $$$$$$$$$");
							break;
						}
						case "NTE":
							xml += GenerateNTE(sPersonUid, sVisitUid);
							Console.WriteLine("$$$$$$$$$$$$ NTE Generated $$$$$$$$$");
							break;
						case "IN1":
								// Sets blnIN1 when at least one segment is written, which later
								// decides the OBR bill type.
								xml += GenerateIN1(sPersonUid);
								Console.WriteLine("$$$$$$$$$$$$ IN1 Generated $$$$$$$$$");
								break;
						case "GT1":
								xml += GenerateGT1(sPersonUid);
								Console.WriteLine("$$$$$$$$$$$$ GT1 Generated $$$$$$$$$");
								break;
						case "ORC":
							// Stores the tracking number that GenerateOBR filters on, so ORC has
							// to precede OBR in the mapping.
							xml += GenerateORC(sVisitUid);
							Console.WriteLine("$$$$$$$$$$$$ ORC Generated $$$$$$$$$");
							break;
						case "OBR":
							// Also appends each order's DG1 and OBX segments directly after its
							// OBR.
							xml += GenerateOBR(sVisitUid);
							Console.WriteLine("$$$$$$$$$$$$ OBR Generated $$$$$$$$$");
							break;
						case "PV1":
                            xml += GeneratePV1(sVisitUid);
                            Console.WriteLine("$$$$$$$$$$$$ PV1 Generated $$$$$$$$$");
                            break;
                    }
                    
				}
				xml += "</ORM>";

				return xml;
			}
			catch(Exception err)
			{
				// Rewraps a failure with its message and Source, e.g. a blank last name arrives as
				// "1-Required field -LastName is missing in PID Segment" with source
				// "SegmentGenerator_ORM.GeneratePID()".
				throw this.GenerateException(err.Message, err.Source);
			}
		}
		#endregion

		#region XML methods-PID
		/// <summary>
		/// This method will generate all data for PID Segment
		/// </summary>
		/// <param name="PersonUid">PersonUid</param>
		/// <param name="sVisitUid">VisitUid</param>
		/// <returns>XML</returns>
		private string GeneratePID(string PersonUid,  string sVisitUid)
		{
			try
			{
				// The patient and person are kept in fields because GenerateIN1 reads the person's
				// gender for IN1.43.
				this.patient	= patientFactory.FindObject(new Guid(PersonUid));
				this.person		= patient.Person;
				Visit Visit		= visitfactory.FindObject(new Guid(sVisitUid));

				string xml = "";  				
				// Names of the required fields, parallel by position to the values built below;
				// when validation fails, MissingField indexes this array to name the field.
				string [] Fields = {"LastName", "FirstName", "ExternalID", "Gender"};
				#region if conditions for Required fields
				
				string[] Fields1;
				// A null Gender becomes an empty string, so the check below fails on it with
				// MissingField 3 and the error names Gender instead of the code dereferencing
				// null.
				if(this.person.Gender != null)
				{
					string[] Fields2 = {this.person.LastName, this.person.FirstName, this.patient.ExternalID, this.person.Gender.ANSICode};
					Fields1 = Fields2;
				}
				else
				{
					string[] Fields2 = {this.person.LastName, this.person.FirstName, this.patient.ExternalID, ""};
					Fields1 = Fields2;
				}
					#endregion

				// Checks the values, not the names: any null or blank entry fails. Example:
				// FirstName "  " trims to "", MissingField becomes 1 and the message reads
				// "Required field -FirstName is missing in PID Segment".
				if(this.RequiredFieldValidation(ref Fields1))
				{
					xml += this.OpenParentNode("PID", "Segment");
					// Set ID is fixed at "1" because only one PID is written per message.
					xml += this.CreateNode("PID.1", "Element", "string", "1");
					xml += this.CreateNode("PID.2", "Element", "string", this.patient.ExternalID);
					xml += this.OpenParentNode("PID.3", "Composite Element");
					// The patient's ExternalID is written both as PID.2 and as the first component
					// of PID.3.
					xml += this.CreateNode("PID.3.1", "Sub Component", "string", this.patient.ExternalID);
					xml += this.CloseParentNode("PID.3");
					xml += this.CreateNode("PID.4", "Element");
					xml += this.OpenParentNode("PID.5", "Composite Element");
					xml += this.CreateNode("PID.5.1", "Sub Component", "string", this.person.LastName);
					xml += this.CreateNode("PID.5.2", "Sub Component", "string", this.person.FirstName);
					xml += this.CloseParentNode("PID.5");
					xml += this.CreateNode("PID.6", "Element", "string", "");
					// Birthdate becomes yyyyMMdd without any time-zone shift; an unset date that
					// renders as 1/1/0001 gives an empty PID.7.
					string Birthdate = SplitJoinDateorm(this.person.Birthdate.ToString());
					xml += this.CreateNode("PID.7", "Element", "datetime", Birthdate);
                    xml += this.CreateNode("PID.8", "Element", "string", ((this.person.Gender != null) ? this.person.Gender.ANSICode : ""));
                    xml += this.CreateNode("PID.9", "Element");
					xml += this.CreateNode("PID.10", "Element");//raceid

					xml += this.OpenParentNode("PID.11", "Composite Element");
					// Without an address the five components are still written empty, so PID.11
					// keeps its structure; the inner null tests repeat the outer one.
					if(this.person.Address1 != null)
					{
						xml += this.CreateNode("PID.11.1", "Sub Component", "string", (this.person.Address1 != null) ? (this.person.Address1.Address1) : "");
						xml += this.CreateNode("PID.11.2", "Sub Component", "string", (this.person.Address1 != null) ? (this.person.Address1.Address2): "");
						xml += this.CreateNode("PID.11.3", "Sub Component", "string", (this.person.Address1 != null) ? (this.person.Address1.City) : "");
						xml += this.CreateNode("PID.11.4", "Sub Component", "string", (this.person.Address1 != null) ? (this.person.Address1.State) : "");
						xml += this.CreateNode("PID.11.5", "Sub Component", "string", (this.person.Address1 != null) ? (this.person.Address1.Zip) : "");
					}
					else
					{
						xml += this.CreateNode("PID.11.1", "Sub Component", "string", "");
						xml += this.CreateNode("PID.11.2", "Sub Component", "string", "");
						xml += this.CreateNode("PID.11.3", "Sub Component", "string", "");
						xml += this.CreateNode("PID.11.4", "Sub Component", "string", "");
						xml += this.CreateNode("PID.11.5", "Sub Component", "string", "");
					}
					xml += this.CloseParentNode("PID.11");
					xml += this.CreateNode("PID.12", "Element");
					xml += this.OpenParentNode("PID.13", "Composite Element");
					// Phone1 is split into area code (PID.13.6) and local number (PID.13.7); e.g.
					// "(555) 123-4567" gives "555" and " 1234567".
					xml += this.CreateNode("PID.13.6", "Sub Component", "string", (this.person.Phone1 != null) ? (this.FormatPhoneAreaCode(this.person.Phone1.PhoneNumber)) : "");
					xml += this.CreateNode("PID.13.7", "Sub Component", "string", (this.person.Phone1 != null) ? (this.FormatPhone(this.person.Phone1.PhoneNumber)) : "");
					xml += this.CloseParentNode("PID.13");
					// Phone2 is written as stored, without splitting or removing dashes.
					xml += this.CreateNode("PID.14", "Element", "string", (this.person.Phone2 != null) ? (this.person.Phone2.PhoneNumber) :"");
                    xml += this.CreateNode("PID.15", "Element");
					xml += this.CreateNode("PID.16", "Element");//MaritalStatus
                    xml += this.CreateNode("PID.17", "Element");
                    xml += this.CreateNode("PID.18", "Element", "string", (this.patient.MedicalRecordNumber != null) ? (this.patient.MedicalRecordNumber):"");
                    // Dashes are removed from the SSN, so "123-45-6789" becomes "123456789"; null
                    // or empty gives an empty field.
                    xml += this.CreateNode("PID.19", "Element", "string", ((this.person.SocialSecurityNumber != null) && (this.person.SocialSecurityNumber != "")) ? (this.person.SocialSecurityNumber.Replace("-", "")) : "");
                    
					// PID.20 to PID.30 are written as empty self-closing elements to keep every
					// position present.
					xml += this.CreateNode("PID.20", "Element");
					xml += this.CreateNode("PID.21", "Element");
					xml += this.CreateNode("PID.22", "Element");
					xml += this.CreateNode("PID.23", "Element");
					xml += this.CreateNode("PID.24", "Element");
					xml += this.CreateNode("PID.25", "Element");
					xml += this.CreateNode("PID.26", "Element");
					xml += this.CreateNode("PID.27", "Element");
					xml += this.CreateNode("PID.28", "Element");
					xml += this.CreateNode("PID.29", "Element");
					xml += this.CreateNode("PID.30", "Element");
					xml += CloseParentNode("PID");
				}
				else
				{
					// Reached only when validation fails; the catch below then prefixes the
					// message with "1-".
					throw this.GenerateException("Required field -" + Fields[MissingField] + " is missing in PID Segment", "SegmentGenerator_ORM.GeneratePID()");
				}
				
				return xml;
			}
			catch(Exception err)
			{
				// Every failure in this method, including the required-field one above, is
				// rethrown with "1-" prepended and this method named as the source.
				throw this.GenerateException("1-" + err.Message, "SegmentGenerator_ORM.GeneratePID()");
			}	
		}


		#endregion
        #region XML methods-NTE
        /// <summary>
        /// This method will generate all data for NTE Segment
        /// </summary>
        /// <param name="PersonUid">PersonUid</param>
        /// <param name="VisitUid">VisitUid</param>
        /// <returns>XML</returns>

		private string GenerateNTE(string PersonUid,  string VisitUid)
		{
			try
			{
				string xml = null;
				// Orders matching both the patient id, passed as PatientUid, and the visit.
				IEntityObjectList<ObservationOrder> obsOrder = obsorderfactory.Find("PatientUid={0} and VisitUid={1}", new Guid(PersonUid), new Guid(VisitUid));
				// Counts only the NTE segments actually written, so set IDs stay consecutive when
				// some orders have no notes.
				int setid = 1;
                
				foreach(Object Iobj in obsOrder)
				{
					
					string[] Fields = new string[0];

					string[] Fields1 = new string[0];
					// With an empty array the check passes, so every order reaches the notes test.
					if(this.RequiredFieldValidation(ref Fields1)==true)
					{

						// The condition holds exactly when Notes is not null; an empty-string note
						// therefore still yields an NTE whose NTE.3 is empty.
						if(((ObservationOrder)Iobj).Notes != null || ((ObservationOrder)Iobj).Notes == "")
						{
							xml += this.OpenParentNode("NTE", "Segment");
							xml += this.CreateNode("NTE.1", "Element", "string", setid.ToString());
							// NTE.2 is fixed to "P".
							xml += this.CreateNode("NTE.2", "Element" ,"string", "P" );
							xml += this.CreateNode("NTE.3", "Element", "string" , ((ObservationOrder)Iobj).Notes);
							xml +=this.CloseParentNode("NTE");
							setid++;
							
						}
					}
					else
					{
						throw this.GenerateException("Required field -" + Fields[MissingField] + " is missing in NTE Segment", "SegmentGenerator_ORM.GenerateNTE()");
					}
				}				

				// Null when no order has notes, which the caller's += turns into nothing.
				return xml;
			}
			catch(Exception err)
			{
				throw this.GenerateException("2-" + err.Message, "SegmentGenerator_ORM.GenerateNTE()");
			}	
		}
        #endregion
        #region XML methods-IN1
        /// <summary>
        /// This method will generate all data for IN1 Segment
        /// </summary>
        /// <param name="PersonUid">PersonUid</param>
        /// <returns>XML</returns>
		private string GenerateIN1(string PersonUid)
		{
			try
			{
				string [] Fields =new string[0];
  				string xml = null;
				// All insurance plans of the person; each plan can yield several IN1 segments, one
				// per linked account insurance.
				IEntityObjectList<PersonInsurancePlan>	personinsuranceplanlist = personinsuranceplanfactory.Find("PersonUid={0}", new Guid(PersonUid));
				// Counts across all plans, so IN1.1 runs 1, 2, 3 over the whole insurance section.
				int setid = 1;
				foreach(Object Iobj in personinsuranceplanlist)
				{
					// Employer record of the plan's person, used for IN1.11 and IN1.42 and tested
					// for null before use.
					PersonEmployer personEmployer = personemployerfactory.FindUnique("PersonUid = {0}", ((PersonInsurancePlan)Iobj).PersonUid);
					// A plan with no account insurance rows produces no IN1 at all.
					IEntityObjectList<AccountInsurance> accountinsurancelist = Accountinsurancefactory.Find("PersonInsurancePlanUid = {0}",((PersonInsurancePlan)Iobj).PersonInsurancePlanUid);
					foreach(Object obj2 in accountinsurancelist)
					{
						string [] Fields1 =new string[0];
						if(this.RequiredFieldValidation(ref Fields1))
						{
							Console.WriteLine("$$$$$$$$$$$$ IN1 Start  $$$$$$$$$");
							// Tells GenerateOBR that insurance is present, which gives bill type
							// "T".
							blnIN1 = true;
							xml += OpenParentNode("IN1", "Segment");
							xml += CreateNode("IN1.1", "Element", "string", setid.ToString());
							xml += CreateNode("IN1.2", "Element");
							xml += OpenParentNode("IN1.3", "Composite Element");
							// Carrier corporation ExternalID, or "Other" when it is null; the test
							// reads through InsurancePlan.InsuranceCarrier.Corporation, so all
							// three must be non-null here.
							if(((PersonInsurancePlan)Iobj).InsurancePlan.InsuranceCarrier.Corporation.ExternalID != null)
							{
								xml += CreateNode("IN1.3.1", "Sub Component", "string", ((PersonInsurancePlan)Iobj).InsurancePlan.InsuranceCarrier.Corporation != null ? ((PersonInsurancePlan)Iobj).InsurancePlan.InsuranceCarrier.Corporation.ExternalID : "");
							}
							else
							{
								xml += CreateNode("IN1.3.1", "Sub Component", "string", "Other");
							}
							xml += CloseParentNode("IN1.3");
							// IN1.4 is the carrier corporation's name.
							xml += CreateNode("IN1.4", "Element", "string", ((PersonInsurancePlan)Iobj).InsurancePlan.InsuranceCarrier.Corporation.Name);
							xml += OpenParentNode("IN1.5", "Composite Element");
							// Carrier address components, each empty when the corporation has no
							// address.
							xml += CreateNode("IN1.5.1", "Sub Component", "string", ((PersonInsurancePlan)Iobj).InsurancePlan.InsuranceCarrier.Corporation.Address != null ? ((PersonInsurancePlan)Iobj).InsurancePlan.InsuranceCarrier.Corporation.Address.Address1 : "");
							xml += CreateNode("IN1.5.2", "Sub Component", "string", ((PersonInsurancePlan)Iobj).InsurancePlan.InsuranceCarrier.Corporation.Address != null ? ((PersonInsurancePlan)Iobj).InsurancePlan.InsuranceCarrier.Corporation.Address.Address2 : "");
							xml += CreateNode("IN1.5.3", "Sub Component", "string", ((PersonInsurancePlan)Iobj).InsurancePlan.InsuranceCarrier.Corporation.Address != null ? ((PersonInsurancePlan)Iobj).InsurancePlan.InsuranceCarrier.Corporation.Address.City : "");
							xml += CreateNode("IN1.5.4", "Sub Component", "string", ((PersonInsurancePlan)Iobj).InsurancePlan.InsuranceCarrier.Corporation.Address != null ? ((PersonInsurancePlan)Iobj).InsurancePlan.InsuranceCarrier.Corporation.Address.State : "");
							xml += CreateNode("IN1.5.5", "Sub Component", "string", ((PersonInsurancePlan)Iobj).InsurancePlan.InsuranceCarrier.Corporation.Address != null ? ((PersonInsurancePlan)Iobj).InsurancePlan.InsuranceCarrier.Corporation.Address.Zip : "");
							xml += CloseParentNode("IN1.5");
							xml += CreateNode("IN1.6", "Element");
							xml += OpenParentNode("IN1.7", "Composite Element");
							// Carrier phone split into area code and number by the same helpers
							// used for PID.13.
							xml += CreateNode("IN1.7.6", "Sub Component", "string", ((PersonInsurancePlan)Iobj).InsurancePlan.InsuranceCarrier.Corporation.Phone1 != null ? (this.FormatPhoneAreaCode(((PersonInsurancePlan)Iobj).InsurancePlan.InsuranceCarrier.Corporation.Phone1.PhoneNumber)) : "");
							xml += CreateNode("IN1.7.7", "Sub Component", "string", ((PersonInsurancePlan)Iobj).InsurancePlan.InsuranceCarrier.Corporation.Phone1 != null ? (this.FormatPhone(((PersonInsurancePlan)Iobj).InsurancePlan.InsuranceCarrier.Corporation.Phone1.PhoneNumber)) : "");
							xml += CloseParentNode("IN1.7");
							// Group id of the plan, empty when null.
							xml += CreateNode("IN1.8" ,"Element", "string", (((PersonInsurancePlan)Iobj).PlanGroupID != null) ? (((PersonInsurancePlan)Iobj).PlanGroupID) : "");
							xml += CreateNode("IN1.9", "Element", "string", "");
							xml += CreateNode("IN1.10", "Element");
							// Any error while reading the employer is rethrown as a plain
							// exception with the same message; the outer catch then adds the "2-"
							// prefix.
							try
							{
								if(personEmployer != null)
								{
									if(personEmployer.Employer != null)
									{
										// Employer corporation name, empty when the employer
										// record, its employer or its corporation is missing.
										xml += CreateNode("IN1.11", "Element", "string", personEmployer.Employer.Corporation != null ? personEmployer.Employer.Corporation.Name : "");
									}
									else
									{
										xml += CreateNode("IN1.11", "Element", "string", "");
									}
								}
								else
								{
									xml += CreateNode("IN1.11", "Element", "string", "");
								}
							}
							catch(Exception ex)
							{
								throw new Exception(ex.Message);
							}
							xml += CreateNode("IN1.12", "Element");
							String effectiveDate = null;
							String expireDate = null;
							// Dates come from AccountPeriod through SplitJoinDate, so they are
							// shifted by the local UTC offset and formatted yyyyMMddHHmm. Only the
							// expiration date is written, in IN1.13; with no AccountPeriod it
							// stays null and CreateNode writes an empty CDATA.
							if(obj2 != null)
							{
								if(((AccountInsurance)obj2).AccountPeriod != null)
								{
									effectiveDate = SplitJoinDate(((AccountInsurance)obj2).AccountPeriod.EffectiveDate.ToString());
									expireDate = SplitJoinDate(((AccountInsurance)obj2).AccountPeriod.ExpirationDate.ToString());
								}
								xml += CreateNode("IN1.13", "Element", "string", (expireDate));
								xml += CreateNode("IN1.14", "Element", "string", "");
							}
							else
							{
								xml += CreateNode("IN1.13", "Element", "string", "");
								xml += CreateNode("IN1.14", "Element", "string", "");
							}
							Console.WriteLine("$$$$$$$$$$$$ IN1 15 Start  $$$$$$$$$");
							xml += CreateNode("IN1.15", "Element");
							xml += OpenParentNode("IN1.16", "Composite Element");
							// Insured name from the plan's person, who can differ from the
							// patient.
							xml += CreateNode("IN1.16.1", "Sub Component", "string", ((PersonInsurancePlan)Iobj).Person.LastName);
							xml += CreateNode("IN1.16.2", "Sub Component", "string", ((PersonInsurancePlan)Iobj).Person.FirstName);
							xml += CloseParentNode("IN1.16");
							// Relationship code of the insured, empty when no relationship is set;
							// the same relationship decides IN1.43 below.
							xml += CreateNode("IN1.17", "Element", "string", ((AccountInsurance)obj2).Relationship != null ? ((AccountInsurance)obj2).Relationship.ExternalID : "");
							// Insured birthdate as yyyyMMdd; "19000101" and an empty result are
							// both treated as no birthdate and give an empty element.
							String Birthdate				= SplitJoinDateorm(((PersonInsurancePlan)Iobj).Person.Birthdate.ToString());
							if(Birthdate == "19000101" || Birthdate == null || Birthdate == "")
							{
								xml += CreateNode("IN1.18", "Element");
							}
							else
							{
								xml += CreateNode("IN1.18", "Element", "string", Birthdate);
							}
							xml += OpenParentNode("IN1.19", "Composite Element");
							// Insured address components, empty when the person has no Address1.
							xml += CreateNode("IN1.19.1", "Sub Component", "string", ((PersonInsurancePlan)Iobj).Person.Address1 != null ? ((PersonInsurancePlan)Iobj).Person.Address1.Address1 : "");
							xml += CreateNode("IN1.19.2", "Sub Component", "string", ((PersonInsurancePlan)Iobj).Person.Address1 != null ? ((PersonInsurancePlan)Iobj).Person.Address1.Address2 : "");
							xml += CreateNode("IN1.19.3", "Sub Component", "string", ((PersonInsurancePlan)Iobj).Person.Address1 != null ? ((PersonInsurancePlan)Iobj).Person.Address1.City : "");
							xml += CreateNode("IN1.19.4", "Sub Component", "string", ((PersonInsurancePlan)Iobj).Person.Address1 != null ? ((PersonInsurancePlan)Iobj).Person.Address1.State : "");
							xml += CreateNode("IN1.19.5", "Sub Component", "string", ((PersonInsurancePlan)Iobj).Person.Address1 != null ? ((PersonInsurancePlan)Iobj).Person.Address1.Zip : "");
							xml += CloseParentNode("IN1.19");
							xml += CreateNode("IN1.20", "Element");
							xml += CreateNode("IN1.21", "Element");
							xml += CreateNode("IN1.22", "Element", "string", "");
							xml += CreateNode("IN1.23", "Element");
							xml += CreateNode("IN1.24", "Element");
							xml += CreateNode("IN1.25", "Element");
							xml += CreateNode("IN1.26", "Element");
							xml += CreateNode("IN1.27", "Element");
							xml += CreateNode("IN1.28", "Element");
							xml += CreateNode("IN1.29", "Element");
							xml += CreateNode("IN1.30", "Element");
							xml += CreateNode("IN1.31", "Element");
							xml += CreateNode("IN1.32", "Element");
							xml += CreateNode("IN1.33", "Element");
							xml += CreateNode("IN1.34", "Element");
							xml += CreateNode("IN1.35", "Element");
							// Plan member id, written unchanged.
							xml += CreateNode("IN1.36", "Element", "string", ((PersonInsurancePlan)Iobj).PlanMemberID);
							xml += CreateNode("IN1.37", "Element");
							xml += CreateNode("IN1.38", "Element");
							xml += CreateNode("IN1.39", "Element");
							xml += CreateNode("IN1.40", "Element");
							xml += CreateNode("IN1.41", "Element");
							Console.WriteLine("$$$$$$$$$$$$ IN1 42 Start $$$$$$$$$");
							// Employment status code from the employer record, empty when there is
							// no record or no status.
							if(personEmployer != null)
							{
								if(personEmployer.EmploymentStatus != null)
								{
									xml += CreateNode("IN1.42", "Element" ,"string", personEmployer.EmploymentStatus.ExternalID);
								}
								else
								{
									xml += CreateNode("IN1.42", "Element" ,"string", "");
								}
							}
							else
							{
								xml += CreateNode("IN1.42", "Element" ,"string", "");
							}
							// IN1.43 is written only when the relationship name, lowercased and
							// trimmed, is "self", and then takes the gender of the patient stored
							// by GeneratePID; for other relationships the segment ends at IN1.42.
							if(((AccountInsurance)obj2).Relationship != null && ((AccountInsurance)obj2).Relationship.Name.ToLower().Trim().ToString() == "self")
							{
								xml += CreateNode("IN1.43", "Element", "string", this.person.Gender != null ? this.person.Gender.ANSICode : "");
							}
							xml += CloseParentNode("IN1");
							// setid advances only after a complete segment has been closed.
							setid++;
							Console.WriteLine("$$$$$$$$$$$$ IN1 OK $$$$$$$$$");
						}
						else
						{
							throw this.GenerateException("Required field -" + Fields[MissingField] + " is missing in IN1 Segment", "SegmentGenerator_ORM.GenerateIN1()");
						}
					}
				}
				return xml;
			}
			catch(Exception err)
			{
				Console.WriteLine(err.Message);
				// The message is printed, then rethrown with the "2-" prefix and this method as
				// source.
				throw this.GenerateException("2-" + err.Message, "SegmentGenerator_ORM.GenerateIN1()");
			}	
		}
		#endregion
        #region XML methods-GT1
        /// <summary>
        /// This method will generate all data for GT1 Segment
        /// </summary>
        /// <param name="PersonUid">PersonUid</param>
        /// <returns>XML</returns>
		private string GenerateGT1(string PersonUid)
		{
			try
			{
                string[] Fields = new string[0];
  				string xml = null;
				// One GT1 per account of the person; GT1.1 is the account's position plus one,
				// e.g. the third account gives "3".
				IEntityObjectList<Account>	accountlist= accountfactory.Find("PersonUid = {0}", new Guid(PersonUid) );
				for(int i = 0 ; i<accountlist.Count; i++)
				{
                    string[] Fields1 = new string[0];
					if(this.RequiredFieldValidation(ref Fields1))
					{
						xml += this.OpenParentNode("GT1", "Segment");
						// A responsible party with a Person is written as a person guarantor;
						// otherwise the else branch reads the party's Corporation.
						if(accountlist[i].AccountResponsibleParty.Person != null)
						{
							// Sets blnGT1 only for a guarantor other than self; with self and no
							// insurance, OBR's bill type becomes "C".
							if(((Account)accountlist[i]).ResponsiblePartyRelationship.Name.ToLower() != "self")
							{
								blnGT1 = true;
							}

							xml += CreateNode("GT1.1", "Element", "string", Convert.ToString(i+1));
							xml += CreateNode("GT1.2", "Element");
							xml += OpenParentNode("GT1.3", "Composite Element");
							// Guarantor last and first name.
							xml += CreateNode("GT1.3.1", "Sub Component", "string", ((Account)accountlist[i]).AccountResponsibleParty.Person.LastName);
							xml += CreateNode("GT1.3.2", "Sub Component", "string", ((Account)accountlist[i]).AccountResponsibleParty.Person.FirstName);
							xml += CloseParentNode("GT1.3");
							xml += CreateNode("GT1.4", "Element", "string", "");
							xml += OpenParentNode("GT1.5", "Composite Element");
							// Guarantor address components, all empty when the person has no
							// Address1.
							if(((Account)accountlist[i]).AccountResponsibleParty.Person.Address1 != null)
							{
								xml += CreateNode("GT1.5.1", "Sub Component", "string", ((Account)accountlist[i]).AccountResponsibleParty.Person.Address1 != null ? (((Account)accountlist[i]).AccountResponsibleParty.Person.Address1.Address1) : "");
								xml += CreateNode("GT1.5.2", "Sub Component", "string", ((Account)accountlist[i]).AccountResponsibleParty.Person.Address1 != null ? (((Account)accountlist[i]).AccountResponsibleParty.Person.Address1.Address2): "");
								xml += CreateNode("GT1.5.3", "Sub Component", "string", ((Account)accountlist[i]).AccountResponsibleParty.Person.Address1 != null ? (((Account)accountlist[i]).AccountResponsibleParty.Person.Address1.City) : "");
								xml += CreateNode("GT1.5.4", "Sub Component", "string", ((Account)accountlist[i]).AccountResponsibleParty.Person.Address1 != null ? (((Account)accountlist[i]).AccountResponsibleParty.Person.Address1.State) : "");
								xml += CreateNode("GT1.5.5", "Sub Component", "string", ((Account)accountlist[i]).AccountResponsibleParty.Person.Address1 != null ? (((Account)accountlist[i]).AccountResponsibleParty.Person.Address1.Zip) : "");
							}
							else
							{
								xml += CreateNode("GT1.5.1", "Sub Component", "string", "");
								xml += CreateNode("GT1.5.2", "Sub Component", "string", "");
								xml += CreateNode("GT1.5.3", "Sub Component", "string", "");
								xml += CreateNode("GT1.5.4", "Sub Component", "string", "");
								xml += CreateNode("GT1.5.5", "Sub Component", "string", "");
							}
							xml += CloseParentNode("GT1.5");
							xml += OpenParentNode("GT1.6", "Composite Element");
							// Guarantor home phone split into area code and number.
							xml += CreateNode("GT1.6.6", "Sub Component", "string", ((Account)accountlist[i]).AccountResponsibleParty.Person.Phone1 != null ? (this.FormatPhoneAreaCode(((Account)accountlist[i]).AccountResponsibleParty.Person.Phone1.PhoneNumber)) : "");
							xml += CreateNode("GT1.6.7", "Sub Component", "string", ((Account)accountlist[i]).AccountResponsibleParty.Person.Phone1 != null ? (this.FormatPhone(((Account)accountlist[i]).AccountResponsibleParty.Person.Phone1.PhoneNumber)) : "");
							
							xml += CloseParentNode("GT1.6");
							xml += OpenParentNode("GT1.7", "Composite Element");
							xml += CreateNode("GT1.7.1", "Sub Component", "string", "");
							xml += CloseParentNode("GT1.7");
							String Birthdate			= SplitJoinDateorm(((Account)accountlist[i]).AccountResponsibleParty.Person.Birthdate.ToString());
							xml += CreateNode("GT1.8", "Element", "string", "");
							// Guarantor gender code, empty when unset.
							xml += CreateNode("GT1.9", "Element", "string", ((Account)accountlist[i]).AccountResponsibleParty.Person.Gender != null ? ((Account)accountlist[i]).AccountResponsibleParty.Person.Gender.ANSICode : "");
							xml += CreateNode("GT1.10", "Element", "string", "");
							// Relationship code of the guarantor, read from
							// ResponsiblePartyRelationship, empty when its ExternalID is null.
							xml += CreateNode("GT1.11", "Element", "string", ((Account)accountlist[i]).ResponsiblePartyRelationship.ExternalID != null ? ((Account)accountlist[i]).ResponsiblePartyRelationship.ExternalID : "");
							// Guarantor SSN without dashes, empty when blank or null.
							xml += CreateNode("GT1.12", "Element", "string",((Account)accountlist[i]).AccountResponsibleParty.Person.SocialSecurityNumber != "" && ((Account)accountlist[i]).AccountResponsibleParty.Person.SocialSecurityNumber != null ? (((Account)accountlist[i]).AccountResponsibleParty.Person.SocialSecurityNumber.Replace("-", "")) : "");
							xml += CreateNode("GT1.13", "Element");
							xml += CreateNode("GT1.14", "Element");
							xml += CreateNode("GT1.15", "Element");
							// for Employment Status & Employment Co.Name & Id
							PersonEmployerFactory personemployerfactory = new PersonEmployerFactory(objectContext);
							// All employer records of the guarantor person. Each one appends its
							// own GT1.16, GT1.19 and GT1.20, so two employers put two sets of
							// these elements into one segment; with none, the three are written
							// empty.
							IEntityObjectList<PersonEmployer> employerList = personemployerfactory.Find("PersonUid={0}", ((Account)accountlist[i]).AccountResponsibleParty.Person.PersonUid);
							if(employerList.Count !=0)
							{
								foreach(var obj in employerList)
								{
									xml += CreateNode("GT1.16", "Element", "string", (((PersonEmployer)obj).Employer != null && ((PersonEmployer)obj).Employer.Corporation != null) ? ((PersonEmployer)obj).Employer.Corporation.Name : "");
									// GT1.19 carries the responsible party's ExternalID, and only
									// when the guarantor has employer records.
									xml += CreateNode("GT1.19", "Element", "string",((Account)accountlist[i]).AccountResponsibleParty.ExternalID);
									xml += CreateNode("GT1.20", "Element", "string", ((PersonEmployer)obj).EmploymentStatus != null ? ((PersonEmployer)obj).EmploymentStatus.ExternalID : "");
								}
							}
							else
							{
								xml += CreateNode("GT1.16", "Element", "string", "");
								xml += CreateNode("GT1.19", "Element", "string", "");
								xml += CreateNode("GT1.20", "Element", "string", "");
							}
							xml += CreateNode("GT1.21", "Element", "string", "");
						}
						else
						{
							// Corporation guarantor: name fields stay empty, address and phones
							// come from the party's corporation, GT1.10 is set to "I" and GT1.21
							// carries the corporation name.
							xml += CreateNode("GT1.1", "Element");
							xml += CreateNode("GT1.2", "Element");
							xml += OpenParentNode("GT1.3", "Composite Element");
							xml += CreateNode("GT1.3.1", "Sub Component", "string", "");
							xml += CreateNode("GT1.3.2", "Sub Component", "string", "");
							xml += CreateNode("GT1.3.3", "Sub Component", "string", "");
							xml += CloseParentNode("GT1.3");
							xml += CreateNode("GT1.4", "Element", "string", "");
							xml += OpenParentNode("GT1.5", "Composite Element");
                            xml += CreateNode("GT1.5.1", "Sub Component", "string", ((Account)accountlist[i]).AccountResponsibleParty.Corporation.Address != null ? (((Account)accountlist[i]).AccountResponsibleParty.Corporation.Address.Address1) : "");
                            xml += CreateNode("GT1.5.2", "Sub Component", "string", ((Account)accountlist[i]).AccountResponsibleParty.Corporation.Address != null ? (((Account)accountlist[i]).AccountResponsibleParty.Corporation.Address.Address2): "");
                            xml += CreateNode("GT1.5.3", "Sub Component", "string", ((Account)accountlist[i]).AccountResponsibleParty.Corporation.Address != null ? (((Account)accountlist[i]).AccountResponsibleParty.Corporation.Address.City) : "");
                            xml += CreateNode("GT1.5.4", "Sub Component", "string", ((Account)accountlist[i]).AccountResponsibleParty.Corporation.Address != null ? (((Account)accountlist[i]).AccountResponsibleParty.Corporation.Address.State) : "");
                            xml += CreateNode("GT1.5.5", "Sub Component", "string", ((Account)accountlist[i]).AccountResponsibleParty.Corporation.Address != null ? (((Account)accountlist[i]).AccountResponsibleParty.Corporation.Address.Zip) : "");
							xml += CloseParentNode("GT1.5");
							xml += OpenParentNode("GT1.6", "Composite Element");
							xml += CreateNode("GT1.6.1", "Sub Component", "string", "");
							xml += CreateNode("GT1.6.2", "Sub Component", "string", "");	
							xml += CreateNode("GT1.6.3", "Sub Component", "string", "");
							xml += CreateNode("GT1.6.4", "Sub Component", "string", "");
							xml += CreateNode("GT1.6.5", "Sub Component", "string", "");

							// Phone1 fills GT1.6 with area code, number and extension, e.g. "(555)
							// 123-4567 x12" gives "555", " 1234567" and "12".
							xml += CreateNode("GT1.6.6", "Sub Component", "string", ((Account)accountlist[i]).AccountResponsibleParty.Corporation.Phone1 != null ? (this.FormatPhoneAreaCode(((Account)accountlist[i]).AccountResponsibleParty.Corporation.Phone1.PhoneNumber)) : "");
							xml += CreateNode("GT1.6.7", "Sub Component", "string", ((Account)accountlist[i]).AccountResponsibleParty.Corporation.Phone1 != null ? (this.FormatPhone(((Account)accountlist[i]).AccountResponsibleParty.Corporation.Phone1.PhoneNumber)) : "");
							xml += CreateNode("GT1.6.8", "Sub Component", "string", ((Account)accountlist[i]).AccountResponsibleParty.Corporation.Phone1 != null ? (this.FormatPhoneExtension(((Account)accountlist[i]).AccountResponsibleParty.Corporation.Phone1.PhoneNumber)) : "");

							xml += CloseParentNode("GT1.6");
							xml += OpenParentNode("GT1.7", "Composite Element");
							xml += CreateNode("GT1.7.1", "Sub Component", "string", "");
							xml += CreateNode("GT1.7.2", "Sub Component", "string", "");	
							xml += CreateNode("GT1.7.3", "Sub Component", "string", "");
							xml += CreateNode("GT1.7.4", "Sub Component", "string", "");
							xml += CreateNode("GT1.7.5", "Sub Component", "string", "");

							// Phone2 fills GT1.7 the same way as Phone1 fills GT1.6.
							xml += CreateNode("GT1.7.6", "Sub Component", "string", ((Account)accountlist[i]).AccountResponsibleParty.Corporation.Phone2 != null ? (this.FormatPhoneAreaCode(((Account)accountlist[i]).AccountResponsibleParty.Corporation.Phone2.PhoneNumber)) : "");
							xml += CreateNode("GT1.7.7", "Sub Component", "string", ((Account)accountlist[i]).AccountResponsibleParty.Corporation.Phone2 != null ? (this.FormatPhone(((Account)accountlist[i]).AccountResponsibleParty.Corporation.Phone2.PhoneNumber)) : "");
							xml += CreateNode("GT1.7.8", "Sub Component", "string", ((Account)accountlist[i]).AccountResponsibleParty.Corporation.Phone2 != null ? (this.FormatPhoneExtension(((Account)accountlist[i]).AccountResponsibleParty.Corporation.Phone2.PhoneNumber)) : "");


							xml += CloseParentNode("GT1.7");
							xml += CreateNode("GT1.8", "Element", "string", "");
							xml += CreateNode("GT1.9", "Element", "string", "");
							xml += CreateNode("GT1.10", "Element", "string", "I");
							xml += CreateNode("GT1.11", "Element", "string", "");
							xml += CreateNode("GT1.12", "Element", "string", "");
							xml += CreateNode("GT1.13", "Element");							
							xml += CreateNode("GT1.14", "Element");
							xml += CreateNode("GT1.15", "Element");
							xml += CreateNode("GT1.16", "Element", "string", "");
							xml += OpenParentNode("GT1.17", "Composite Element");
							xml += CreateNode("GT1.17.1", "Sub Component", "string", "");
							xml += CreateNode("GT1.17.2", "Sub Component", "string", "");
							xml += CreateNode("GT1.17.3", "Sub Component", "string", "");
							xml += CreateNode("GT1.17.4", "Sub Component", "string", "");
							xml += CreateNode("GT1.17.5", "Sub Component", "string", "");
							xml += CloseParentNode("GT1.17");
							xml += OpenParentNode("GT1.18", "Composite Element");
							xml += CreateNode("GT1.18.1", "Sub Component");
							xml += CreateNode("GT1.18.2", "Sub Component");
							xml += CreateNode("GT1.18.3", "Sub Component");
							xml += CreateNode("GT1.18.4", "Sub Component");
							xml += CreateNode("GT1.18.5", "Sub Component");
							xml += CreateNode("GT1.18.6", "Sub Component", "string", "");
							xml += CreateNode("GT1.18.7", "Sub Component", "string", "");
							xml += CreateNode("GT1.18.8", "Sub Component", "string", "");
							xml += CloseParentNode("GT1.18");
							xml += CreateNode("GT1.19", "Element", "string", "");
							xml += CreateNode("GT1.20", "Element", "string", "");
							if(((Account)accountlist[i]).AccountResponsibleParty != null)
							{
								// GT1.21 is the corporation name, empty when the party has no
								// corporation.
								xml += CreateNode("GT1.21", "Element", "string",((Account)accountlist[i]).AccountResponsibleParty.Corporation  != null ? ((Account)accountlist[i]).AccountResponsibleParty.Corporation.Name : "");
							}
							else
							{
								xml += CreateNode("GT1.21", "Element", "string", "");
							}
						}
						//Generate GT1.22 to GT1.55 as empty elements
						for (int iRepeat = 22; iRepeat <= 55; iRepeat++) 
						{
							xml += CreateNode("GT1." + iRepeat, "Element");
						}
						xml += CloseParentNode("GT1");
					}
					else
					{
						throw this.GenerateException("Required field -" + Fields[MissingField] + " is missing in GT1 Segment", "SegmentGenerator_VXU.GeneratePD1()");
					}
				}

				// Null when the person has no accounts.
				return xml;
			}
			catch(Exception err)
			{
				throw this.GenerateException("2-" + err.Message, "SegmentGenerator_VXU.GeneratePD1()");
			}	
		}
		#endregion
		#region XML methods-ORC
	    /// <summary>
        /// This method will generate all data for ORC Segment
	    /// </summary>
        /// <param name="sVisitUid">VisitUid</param>
	    /// <returns>XML</returns>
		private string GenerateORC(string sVisitUid)
		{
			try
			{
				// The data set is assigned to a local and to the field; the local exists only
				// inside the try block, so the finally block works on the field.
				DataSet	dsTable = this.dsTable = objectContext.DbDataStore.FetchDataSet("HL7FetchMessageUids", new object[]{"@VisitUid", sVisitUid});
				string[] Fields = new string[0];
                string[] Fields1 = new string[0];
				string xml = null;
				// First order of the visit; its tracking number becomes the filter for the OBR
				// segments.
				ObservationOrder obsOrder = obsorderfactory.FindFirst("VisitUid={0}", new Guid(sVisitUid));
				if(this.RequiredFieldValidation(ref Fields1))
				{					
					xml += this.OpenParentNode("ORC", "Segment");
					// ORC.1 is the order control code NW, the HL7 code for a new order.
					xml += this.CreateNode("ORC.1", "Element", "string", "NW");
					xml += this.OpenParentNode("ORC.2", "Composite Element");
					xml += this.CreateNode("ORC.2.1", "Sub Component", "string",obsOrder.TrackingNum);
					// Saved for GenerateOBR, which selects only orders carrying this tracking
					// number.
					strTrackingNumber = obsOrder.TrackingNum;
					xml += this.CloseParentNode("ORC.2");
					xml += this.CreateNode("ORC.3", "Element");
					xml += this.CreateNode("ORC.4", "Element");
					xml += this.CreateNode("ORC.5", "Element");
					xml += this.CreateNode("ORC.6", "Element");
					xml += this.CreateNode("ORC.7", "Element");
					xml += this.CreateNode("ORC.8", "Element");
					// Order date and time as yyyyMMddHHmm after the local UTC-offset shift in
					// SplitJoinDate.
					string OrderDateTime = this.SplitJoinDate(obsOrder.OrderDateTime.ToString());
					xml += this.CreateNode("ORC.9", "Element", "string", OrderDateTime);
					xml += this.CreateNode("ORC.10", "Element", "string", obsOrder.Technician);
					xml += this.CreateNode("ORC.11", "Element", "string", "");
					xml += OpenParentNode("ORC.12", "Composite Element");
					// Ordering provider id, last name and first name; OrderProvider and its Person
					// are read directly.
					xml += this.CreateNode("ORC.12.1", "Sub Component", "string", obsOrder.OrderProvider.ExternalID);
					xml += this.CreateNode("ORC.12.2", "Sub Component", "string", obsOrder.OrderProvider.Person.LastName);
					xml += this.CreateNode("ORC.12.3", "Sub Component", "string", obsOrder.OrderProvider.Person.FirstName);
					xml += this.CloseParentNode("ORC.12");
					xml += this.CreateNode("ORC.13", "Element");
					xml += this.CreateNode("ORC.15", "Element");
					xml += this.CreateNode("ORC.16", "Element");
					xml += this.CreateNode("ORC.17", "Element");
					xml += this.CreateNode("ORC.18", "Element");
					xml += this.CreateNode("ORC.19", "Element");
					xml += this.CreateNode("ORC.20", "Element", "string", "");
					xml += this.CreateNode("ORC.21", "Element");
					xml += this.CreateNode("ORC.22", "Element");
					xml += this.CreateNode("ORC.23", "Element");
					xml += this.CreateNode("ORC.24", "Element");
					xml += this.CloseParentNode("ORC");
				}
				else
				{
					throw this.GenerateException("Required field -" + Fields[MissingField] + " is missing in ORC Segment", "SegmentGenerator_ORM.GenerateORC()");
				}
				return xml;
			}
			catch(Exception err)
			{
				throw this.GenerateException("2-" + err.Message, "SegmentGenerator_ORM.GenerateORC()");
			}	
				finally
			{
					// dsTable here is the field, because the local declared in the try block is
					// out of scope; it is disposed and then set to null.
					dsTable.Dispose();
					dsTable = null;
			}

		}
		#endregion
		#region XML methods-OBR
        /// <summary>
        /// "*" evaluated on the document selects its root element, and only when that element
        /// carries a PartnerName attribute; the named attribute's trimmed value is returned, or ""
        /// when the root lacks PartnerName or the option. Example: root with Securitygroup=" A1 "
        /// gives "A1".
        /// </summary>
        public static string GetMessageOptionText(XmlDocument xFieldMappingTable, string optionName)
        {
            XmlElement mappingOptions = (XmlElement)xFieldMappingTable.SelectSingleNode("*[@PartnerName]");
            if (mappingOptions != null)
                if (mappingOptions.Attributes[optionName] != null)
                {
                    string strOptionValue = mappingOptions.Attributes[optionName].Value.ToString();
                    strOptionValue = strOptionValue.Trim();
                    return strOptionValue;
                }
            return "";
        }
        /// <summary>
        /// This method will generate all data for OBR Segment
        /// </summary>
        /// <param name="sVisitUid">VisitUid</param>
        /// <returns>XML</returns>
        private string GenerateOBR(string sVisitUid)
		{
			try
			{
                int iObrCount;
                // Orders of the visit whose procedure is not yet performed and whose tracking
                // number equals the one GenerateORC stored; before ORC has run, strTrackingNumber
                // is null.
                IEntityObjectList<ObservationOrder> obsOrder = obsorderfactory.Find("VisitProcedure.IsPerformed = 0 and VisitUid={0} and TrackingNum={1}", new Guid(sVisitUid), strTrackingNumber);
                iObrCount = obsOrder.Count;
				string[] Fields = new string[0];
                string[] Fields1 = new string[0];
				string xml = null;
				int setid = 1;
                // Bill type: any IN1 gives "T", else a non-self guarantor gives "P", else "C".
                // Example: no insurance plans and a self guarantor give "C".
                if (blnIN1 == true)
                {
                    sBilltype = "T";
                }
                else if(blnGT1 == true && blnIN1 == false)
                {
                    sBilltype = "P";
                }
                else if (blnGT1 == false && blnIN1 == false)
                {
                    sBilltype = "C";
                }
     
				// One OBR per selected order; OBR.1 counts 1, 2, 3 over these orders.
				foreach(Object Iobj in obsOrder)
				{
					if(this.RequiredFieldValidation(ref Fields1))
					{
                            ListProcedurePanelFactory listpanelfactory = new ListProcedurePanelFactory(objectContext);
                            string str="";
                            IEntityObjectList<ObservationOrder> lstProcedureUids = obsorderfactory.Find("VisitProcedure.IsPerformed = 0 and VisitUid={0} and TrackingNum={1}", new Guid(sVisitUid), strTrackingNumber);
                            foreach (object procedureUids in lstProcedureUids)
                            { 
                                str += "ProcedureUid= new Guid(";
                                str = str + ((ObservationOrder)procedureUids).VisitProcedure.Procedure.ProcedureUid +  ") and "; 
                            }

						xml += this.OpenParentNode("OBR", "Segment");
						xml += this.CreateNode("OBR.1", "Element", "string", Convert.ToString(setid));
						xml += this.OpenParentNode("OBR.2", "Composite Element");
						xml += this.CreateNode("OBR.2.1", "Sub Component", "string", ((ObservationOrder)Iobj).TrackingNum);
						xml += this.CloseParentNode("OBR.2");
						xml += this.CreateNode("OBR.3", "Element");
						xml += this.OpenParentNode("OBR.4", "Composite Element");
						// Procedure code and short description are written only for an existing,
						// unperformed procedure; the code is also saved for the OBX segments that
						// follow this OBR.
						if(((ObservationOrder)Iobj).VisitProcedure != null && ((ObservationOrder)Iobj).VisitProcedure.IsPerformed != true)
						{
							if(((ObservationOrder)Iobj).VisitProcedure.Procedure != null)
							{
                                sTestOrderCode = ((ObservationOrder)Iobj).VisitProcedure.Procedure.ExternalID;
                                xml += this.CreateNode("OBR.4.1", "Sub Component", "string", ((ObservationOrder)Iobj).VisitProcedure.Procedure.ExternalID);
								xml += this.CreateNode("OBR.4.2", "Sub Component", "string", ((ObservationOrder)Iobj).VisitProcedure.Procedure.ShortDescription);
							}
							else
							{
                                xml += this.CreateNode("OBR.4.1", "Sub Component", "string", "");
							    xml += this.CreateNode("OBR.4.2", "Sub Component", "string", "");
							}
						}
						else
						{
							xml += this.CreateNode("OBR.4.1", "Sub Component", "string", "");
							xml += this.CreateNode("OBR.4.2", "Sub Component", "string", "");
						}
						xml += this.CloseParentNode("OBR.4");
						xml += this.CreateNode("OBR.5", "Element");
						xml += this.CreateNode("OBR.6", "Element");
						// OBR.7 is the order time as yyyyMMddHHmm after the local UTC-offset
						// shift.
						string OrderDateTime = this.SplitJoinDate(((ObservationOrder)Iobj).OrderDateTime.ToString());
						xml += this.CreateNode("OBR.7", "Element", "string", OrderDateTime);
						xml += this.CreateNode("OBR.8", "Element");
						xml += this.CreateNode("OBR.9", "Element");
						xml += this.CreateNode("OBR.10", "Element");
						xml += this.CreateNode("OBR.11", "Element");
						xml += this.CreateNode("OBR.12", "Element");
						xml += this.CreateNode("OBR.13", "Element");
						xml += this.CreateNode("OBR.14", "Element");
						xml += this.OpenParentNode("OBR.15", "Composite Element");
						xml += this.CreateNode("OBR.15.1", "Sub Component");
						xml += this.CloseParentNode("OBR.15");
						xml += this.OpenParentNode("OBR.16", "Composite Element");					
						if(((ObservationOrder)Iobj).OrderProvider != null)
						{
                            // Provider UPIN, or the fixed value "9688" when it is null, followed
                            // by the provider's name.
                            xml += this.CreateNode("OBR.16.1", "Sub Component", "string", (((ObservationOrder)Iobj).OrderProvider.UPIN != null) ? (((ObservationOrder)Iobj).OrderProvider.UPIN) : "9688");
							xml += this.CreateNode("OBR.16.2", "Sub Component", "string", ((ObservationOrder)Iobj).OrderProvider.Person.LastName);
							xml += this.CreateNode("OBR.16.3", "Sub Component", "string", ((ObservationOrder)Iobj).OrderProvider.Person.FirstName);
							xml += this.CloseParentNode("OBR.16");
						}
						else
						{
							xml += this.CreateNode("OBR.16.1", "Sub Component", "string", "");
							xml += this.CreateNode("OBR.16.2", "Sub Component", "string", "");
							xml += this.CreateNode("OBR.16.3", "Sub Component", "string", "");
							xml += this.CloseParentNode("OBR.16");
						}
						xml += this.CreateNode("OBR.17", "Element");
                        // OBR.18 carries the security group read from the mapping and OBR.19 the
                        // bill type chosen above.
                        xml += this.CreateNode("OBR.18", "Element", "string", (sSecuritygroup));
                        xml += this.CreateNode("OBR.19", "Element", "string", sBilltype);


						xml += this.CreateNode("OBR.20", "Element");
						xml += this.CreateNode("OBR.21", "Element");
						xml += this.CreateNode("OBR.22", "Element");
						xml += this.CreateNode("OBR.23", "Element");
						xml += this.CreateNode("OBR.24", "Element");
						xml += this.CreateNode("OBR.25", "Element");
						xml += this.CreateNode("OBR.26", "Element");
						xml += this.CreateNode("OBR.28", "Element");
						xml += this.CreateNode("OBR.29", "Element");
						xml += this.CreateNode("OBR.30", "Element");
						xml += this.CreateNode("OBR.31", "Element", "string", "");
						xml += this.CreateNode("OBR.32", "Element");
						xml += this.CreateNode("OBR.33", "Element");
						xml += this.CreateNode("OBR.34", "Element");
						xml += this.CreateNode("OBR.35", "Element");
						xml += this.CreateNode("OBR.36", "Element");
						xml += this.CreateNode("OBR.37", "Element");
						xml += this.CreateNode("OBR.38", "Element");
						xml += this.CreateNode("OBR.39", "Element");
						xml += this.CreateNode("OBR.40", "Element");
						xml += this.CreateNode("OBR.41", "Element");
						xml += this.CreateNode("OBR.42", "Element");
						xml += this.CreateNode("OBR.43", "Element");
						xml += this.CreateNode("OBR.44", "Element");
						xml += this.CreateNode("OBR.45", "Element");
						xml += this.CloseParentNode("OBR");
						// DG1 and OBX segments follow when the order has a non-empty
						// VisitProcedureUid and its procedure is not marked performed; they are
						// appended after OBR is closed, so they are siblings of OBR, not children.
						if((((ObservationOrder)Iobj).VisitProcedure == null || ((ObservationOrder)Iobj).VisitProcedure.IsPerformed != true) && (((ObservationOrder)Iobj).VisitProcedureUid != System.Guid.Empty && ((ObservationOrder)Iobj).VisitProcedure.IsPerformed != true))
						{
                            xml += this.GenerateDG1(((ObservationOrder)Iobj).VisitProcedureUid.ToString());
							Console.WriteLine("$$$$$$$$$$$$ DG1 Generated $$$$$$$$$");
							xml += this.GenerateOBX(((ObservationOrder)Iobj).VisitProcedureUid.ToString());
							Console.WriteLine("$$$$$$$$$$$$ OBX Generated $$$$$$$$$");
						}

					}
					else
					{
						throw this.GenerateException("Required field -" + Fields[MissingField] + " is missing in OBR Segment", "SegmentGenerator_ORM.GenerateOBR()");
					}
                    // setid advances once per order, after its OBR and any child segments.
                    setid++;
				}
				return xml;
			}
			catch(Exception err)
			{
				throw this.GenerateException("2-" + err.Message, "SegmentGenerator_ORM.GenerateOBR()");
			}	
		}
		#endregion
        #region XML methods-DG1
        /// <summary>
        /// This method will generate all data for DG1 Segment
        /// </summary>
        /// <param name="VisitProcedureUid">VisitProcedureUid</param>
        /// <returns>XML</returns>
		private string GenerateDG1(string VisitProcedureUid)
		{
			try
			{
				string xml = null;
                string[] Fields = new string[0];
                IEntityObjectList<VisitProcedureDiagnosis> vistprovisitprodianosis = null;
                string[] Fields1 = new string[0];
                // Diagnoses of the visit procedure with DisplayOrder above zero; DG1.1 is the
                // position in this list plus one, not DisplayOrder, so three rows give 1, 2 and 3.
                vistprovisitprodianosis = new VisitProcedureDiagnosisFactory(objectContext).Find("VisitProcedureUid = {0} AND DisplayOrder > 0", new Guid(VisitProcedureUid));
                for (int iDiagnosisOrder = 0; iDiagnosisOrder < vistprovisitprodianosis.Count; iDiagnosisOrder++)
                {
                    if (this.RequiredFieldValidation(ref Fields1))
                    {
                        xml += this.OpenParentNode("DG1", "Segment");
                        xml += this.CreateNode("DG1.1", "Element", "string", Convert.ToString(iDiagnosisOrder + 1));
                        xml += this.CreateNode("DG1.2", "Element");
                        xml += this.OpenParentNode("DG1.3", "Composite Element");
                        // Diagnosis code and description; VisitDiagnosis and Diagnosis are read
                        // directly.
                        xml += this.CreateNode("DG1.3.1", "Sub Component", "string", vistprovisitprodianosis[iDiagnosisOrder].VisitDiagnosis.Diagnosis.Code);
                        xml += this.CreateNode("DG1.3.2", "Sub Component", "string", vistprovisitprodianosis[iDiagnosisOrder].VisitDiagnosis.Diagnosis.CodeDescription);
                        xml += this.CloseParentNode("DG1.3");
                        xml += this.CreateNode("DG1.4", "Element");
                        xml += this.CreateNode("DG1.5", "Element");
                        xml += this.CreateNode("DG1.6", "Element");
                        xml += this.CreateNode("DG1.7", "Element");
                        xml += this.CreateNode("DG1.8", "Element");
                        xml += this.CreateNode("DG1.9", "Element");
                        xml += this.CreateNode("DG1.10", "Element");
                        xml += this.CreateNode("DG1.11", "Element");
                        xml += this.CreateNode("DG1.12", "Element");
                        xml += this.CreateNode("DG1.13", "Element");
                        xml += this.CreateNode("DG1.14", "Element");
                        xml += this.CreateNode("DG1.15", "Element");
                        xml += this.CreateNode("DG1.16", "Element");
                        xml += this.CreateNode("DG1.17", "Element");
                        xml += this.CreateNode("DG1.18", "Element");
                        xml += this.CreateNode("DG1.19", "Element");
                        xml += this.CloseParentNode("DG1");
                    }
                    else
                    {
                        throw this.GenerateException("Required field -" + Fields[MissingField] + " is missing in DG1 Segment", "SegmentGenerator_ORM.GenerateDG1()");
                    }
                }


				return xml;
			}
			catch(Exception err)
			{
                throw this.GenerateException("2-" + err.Message, "SegmentGenerator_ORM.GenerateDG1()");
			}	
		}
		#endregion
        #region XML methods-OBX
        /// <summary>
        /// This method will generate all data for OBX Segment
        /// </summary>
        /// <param name="VisitProcedureUid">VisitProcedureUid</param>
        /// <returns>XML</returns>
        private string GenerateOBX(string VisitProcedureUid)
		{
			try
			{
                string xml = null;
                string[] Fields = new string[0];
                string[] Fields1 = new string[0];
                VisitProcedure visitprocedure = null;
                // The visit procedure supplies the procedure and template ids for the link lookup
                // and the note XML parsed for OBX.5.
                visitprocedure = visitprocedurefactory.FindUnique("VisitProcedureUid = {0}", new Guid(VisitProcedureUid));
                // Link between the procedure and its template; when none exists no OBX is written
                // and null is returned.
                RelProcedureDpn relprocedurdpn = relproceduredpnfact.FindUnique("ProcedureUid = {0} and UserDefinedTemplateUid = {1}", visitprocedure.ProcedureUid, visitprocedure.UserDefinedTemplateUid);
                if (relprocedurdpn != null)
                {
                    ListUserDefinedTemplateFactory dpntempfact = new ListUserDefinedTemplateFactory(objectContext);
                    // Template, then its control group, then the group's controls; each control
                    // yields one OBX.
                    ListUserDefinedTemplate dpntemp = dpntempfact.FindUnique("UserDefinedTemplateUid = {0}", relprocedurdpn.UserDefinedTemplateUid);
                    ListUserDefinedControlGroupFactory dpncontrolgrp = new ListUserDefinedControlGroupFactory(objectContext);
                    ListUserDefinedControlGroup dpncontgroup = dpncontrolgrp.FindUnique("UserDefinedControlGroupUid = {0}", dpntemp.UserDefinedControlGroupUid);
                    ListUserDefinedControlFactory dpncontrol = new ListUserDefinedControlFactory(objectContext);
                    IEntityObjectList<ListUserDefinedControl> dpncntenttemp = dpncontrol.Find("UserDefinedControlGroupUid = {0}", dpncontgroup.UserDefinedControlGroupUid);
                    int intSetId = 1;
                    foreach (ListUserDefinedControl dpncontr in dpncntenttemp)
                    {

                        if (this.RequiredFieldValidation(ref Fields1))
                        {
                            xml += this.OpenParentNode("OBX", "Segment");
                            xml += this.CreateNode("OBX.1", "Element", "string", intSetId.ToString());
                            // Every OBX is typed ST.
                            xml += this.CreateNode("OBX.2", "Element", "string", "ST");
                            xml += this.OpenParentNode("OBX.3", "Composite Element");
                            // Test code saved by GenerateOBR for the OBR just written.
                            xml += this.CreateNode("OBX.3.1", "Sub Component", "string", sTestOrderCode);
                            xml += this.OpenParentNode("OBX.3.2", "Composite Element");
                            xml += this.CreateNode("OBX.3.2.1", "Sub Component", "string",dpncontr.Name);
                            xml += this.CreateNode("OBX.3.2.2", "Sub Component", "string", dpncontr.Label);
                            xml += this.CloseParentNode("OBX.3.2");
                            xml += this.CreateNode("OBX.3.3", "Sub Component", "string", "");
                            xml += this.CloseParentNode("OBX.3");
                            xml += this.CreateNode("OBX.4", "Element");
                            
                            XmlDocument eachControlXML = new XmlDocument();
                            // The note XML is parsed again for each control. Each Control element
                            // whose second child's trimmed text equals the control name adds an
                            // OBX.5 with its third child's text, so OBX.5 can appear zero, one or
                            // several times; a Control with fewer than three children makes Item
                            // return null and the read throws.
                            eachControlXML.LoadXml(visitprocedure.UserDefinedProcedureNoteXml);
                            XmlNodeList eachControllist = eachControlXML.SelectNodes(".//Control");
                            if (eachControllist.Count > 0)
                            {
                                foreach (XmlNode eachControl in eachControllist)
                                {
                                    if (eachControl.ChildNodes.Item(1).InnerText.ToString().Trim() == dpncontr.Name)
                                    {
                                        xml += this.CreateNode("OBX.5", "Element", "string", eachControl.ChildNodes.Item(2).InnerText.ToString());
                                    }
                                }
                            }
                            xml += this.CreateNode("OBX.6", "Element");
                            xml += this.CreateNode("OBX.7", "Element");
                            xml += this.CreateNode("OBX.8", "Element");
                            xml += this.CreateNode("OBX.9", "Element");
                            xml += this.CreateNode("OBX.10", "Element");
                            xml += this.CreateNode("OBX.11", "Element");
                            xml += this.CreateNode("OBX.12", "Element");
                            xml += this.CreateNode("OBX.13", "Element");
                            xml += this.CreateNode("OBX.14", "Element");
                            xml += this.CreateNode("OBX.15", "Element");
                            xml += this.CreateNode("OBX.16", "Element");
                            xml += this.CreateNode("OBX.17", "Element");
                            xml += this.CloseParentNode("OBX");
                            intSetId++;
                        }
                        else
                        {
                            throw this.GenerateException("Required field -" + Fields[MissingField] + " is missing in OBX Segment", "SegmentGenerator_ORM.GenerateOBX()");
                        }
                    }
                                      
                }

				return xml;
			}
			catch(Exception err)
			{
                throw this.GenerateException("6-" + err.Message, "SegmentGenerator_ORM.GenerateOBX()");
			}	
		}
        #endregion
        #region XML methods-IN1
        /// <summary>
        /// This method will update the observation status
        /// </summary>
        /// <param name="combinedObservationOrderUid">combinedObservationOrderUid</param>
        /// <param name="objectContext">objectContext</param>
		private void updateResultStatus (ObjectContext objectContext, string combinedObservationOrderUid)
		{
			// Ids are separated by commas and empty pieces are skipped, so "a,,b," handles a and
			// b; each piece must parse as a Guid.
			string[] ResultArray = combinedObservationOrderUid.Split(',');
			ObservationOrder UpdatedOrder;
			for(int i=0;i < ResultArray.Length; i++)
			{
				if (ResultArray[i]!="")
				{
					UpdatedOrder = new ObservationOrderFactory(objectContext).FindUnique("ObservationOrderUid = {0}", new Guid(ResultArray[i]));
					// Only the loaded object is changed; nothing in this method commits the
					// context.
					UpdatedOrder.ResultStatusID = 2;
				}

			}
		}
		#endregion
        #region XML methods-PV1
        /// <summary>
        /// This method will Generate All the data in PV1 Segment
        /// </summary>
        /// <param name="VisitUid">VisitUid</param>
        /// <returns>XML</returns>
        private string GeneratePV1(string VisitUid)
        {
            string xml = "";
            try
            {
                // The data set is assigned to a local and to the field; in the catch and finally
                // blocks the name refers to the field, because the local is scoped to the try
                // block.
                DataSet dsTable = this.dsTable = objectContext.DbDataStore.FetchDataSet("HL7FetchVisit_SO", new object[] { "@VisitUid", VisitUid });
                string[] Fields = new string[0];
                // A procedure returning no table and one returning no rows both end in a "No data
                // found" exception.
                if (dsTable.Tables.Count == 0)
                {
                    throw GenerateException("No data found", "GeneratePV1");
                }
                if (dsTable.Tables[0].Rows.Count > 0)
                {
                    // With an empty array the check passes without reading the data set.
                    if (this.RequiredFieldValidation(ref Fields, 0))
                    {
                        xml += this.OpenParentNode("PV1", "Segment");
                        // The "numeric" value type writes 1 without a CDATA wrapper.
                        xml += this.CreateNode("PV1.1", "Element", "numeric", "1");
                        xml += this.CreateNode("PV1.2", "Element", "string", "");
                        // PV1.3 is fixed to "9688".
                        xml += this.CreateNode("PV1.3", "Element", "string", "9688");
                        xml += this.CreateNode("PV1.4", "Element");
                        xml += this.CreateNode("PV1.5", "Element");
                        xml += this.CreateNode("PV1.6", "Element");
                        xml += this.OpenParentNode("PV1.7", "Composite Element");
                        // Only the first row is used; every "PR" is removed from the renderer id,
                        // e.g. "PR1234" gives "1234".
                        xml += this.CreateNode("PV1.7.1", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer ID"].ToString().Replace("PR",""));
                        xml += this.CreateNode("PV1.7.2", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer LastName"].ToString());
                        xml += this.CreateNode("PV1.7.3", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer FirstName"].ToString());
                        xml += this.CloseParentNode("PV1.7");
                        xml += CloseParentNode("PV1");
                    }
                    else
                    {
                        throw this.GenerateException("Required field -" + Fields[MissingField] + " is missing in PV1 Segment", "SegmentGenerator.GeneratePV1()");
                    }
                }
                else
                {
                    throw this.GenerateException("No data found", "SegmentGenerator.GeneratePV1()");
                }
                // Cleared before returning; the finally block still disposes it.
                dsTable.Clear();
                return xml;
            }
            catch (Exception err)
            {
                // Refers to the field, since the local declared in the try block is out of scope
                // here.
                dsTable.Clear();
                throw this.GenerateException("2-" + err.Message, "SegmentGenerator.GeneratePV1()");
            }
            finally
            {
                dsTable.Dispose();
                dsTable = null;
            }
        }
        #endregion
		#region MergeType
		public string GetMergType()
		{
			// Returns the MergType attribute of an ORM root element in xmlDoc, which is "" when
			// the attribute is absent because GetAttribute returns an empty string, or "" when
			// there is no ORM root.
			XmlElement root = (XmlElement)xmlDoc.SelectSingleNode("ORM");
			if (root != null)
			{
				string MergType= root.GetAttribute("MergType");
				return MergType;
			}
			return "";
		}
		#endregion
	
		#region Utilities
		/// <summary>
		/// Left-pads with zeros to three characters: "7" gives "007" and "42" gives "042"; empty
		/// strings and strings of three or more characters come back unchanged.
		/// </summary>
		private string CheckDate(string date)
		{
			string  checkdatevalue = date ;

			if (date!="" && date.Length<3)
			{
				if (date.Length==2)
				{
					checkdatevalue="0"+date;
				}
				else if (date.Length==1)
				{
					checkdatevalue="00"+date;
				}
			}
			return checkdatevalue;

		}

        /// <summary>
        /// Treats Fields as column names in row iRowIndex of the first table of the dsTable field;
        /// DBNull converts to "", so a null column fails. Stops at the first blank column with its
        /// index in MissingField; an empty array returns true without touching the data set.
        /// </summary>
        private bool RequiredFieldValidation(ref string[] Fields, int iRowIndex)
        {
            if (Fields.Length != 0)
            {
                for (int i = 0; i < Fields.Length; i++)
                {
                    string strValue = dsTable.Tables[0].Rows[iRowIndex][Fields[i]].ToString().Trim();
                    if (strValue == null || strValue == "")
                    {
                        MissingField = i;
                        return false;
                    }
                }
            }
            return true;
        }
		/// <summary>
		/// Checks every column instead of stopping: each blank one is appended to missingFields
		/// with a trailing comma and MissingField ends at the last blank index. It returns true in
		/// every case, so results come only through those two. Example: blank "A" and "C" in
		/// ["A","B","C"] give "A,C," and MissingField 2. The dsTable parameter hides the field.
		/// </summary>
		private bool RequiredFieldValidation(ref string[] Fields, int iRowIndex, DataSet dsTable, ref string missingFields)
		{
            if (Fields.Length != 0)
            {
                for (int i = 0; i < Fields.Length; i++)
                {
                    string strValue = dsTable.Tables[0].Rows[iRowIndex][Fields[i].Trim()].ToString();
                    if (strValue == null || strValue == "")
                    {
                        missingFields = missingFields + Fields[i] + ",";
                        MissingField = i;
                    }
                }
            }
            return true;
		}

        /// <summary>
        /// Checks the values themselves: a null, empty or whitespace-only entry fails at its index.
        /// Example: {"Smith", " ", "X1", "M"} sets MissingField to 1 and returns false.
        /// </summary>
        private bool RequiredFieldValidation(ref string[] Fields)
        {
            if (Fields.Length != 0)
            {
                for (int i = 0; i < Fields.Length; i++)
                {
                    string strValue = null;
                    if (Fields[i] != null)
                    {
                        strValue = Fields[i].Trim();
                    }
                    else
                    {
                        strValue = Fields[i];
                    }
                    if (strValue == null || strValue == "")
                    {
                        MissingField = i;
                        return false;
                    }
                }
            }
            return true;
        }

		/// <summary>
		/// Returns only the opening tag with its Type attribute; each call needs a matching
		/// CloseParentNode with the same name, since nesting exists only through the order of the
		/// concatenated strings.
		/// </summary>
		private string OpenParentNode(string NodeName, string NodeType)
		{
			string ParentNode = "<" + NodeName + " Type=\"" + NodeType + "\">";
			return ParentNode;
		}

		private string CloseParentNode(string NodeName)
		{
			string CloseParentNode = "</" + NodeName + ">";
			return CloseParentNode;
		}
		/// <summary>
		/// Example: ("PID.1", "Element", "string", "1") gives &lt;PID.1
		/// Type="Element"&gt;&lt;![CDATA[1]]&gt;&lt;/PID.1&gt;; for "numeric" or any other type the
		/// value is inserted as is, and a null Value adds nothing.
		/// </summary>
		private string CreateNode(string NodeName, string NodeType, string ValueType, string Value)
		{
			string Node = "<" + NodeName + " Type=\"" + NodeType + "\">";
			string typevalue = ValueType.ToLower();
			if (typevalue == "string")
			{
				Node += "<![CDATA[" + Value + "]]>";
			}
			else {Node += Value;}
			Node += "</" + NodeName + ">";
			return Node;
		}

		/// <summary>
		/// Used for positions without data, e.g. ("PID.4", "Element") gives &lt;PID.4
		/// Type="Element"/&gt;.
		/// </summary>
		private string CreateNode(string NodeName, string NodeType)
		{
			//Normally in HL7 we will set each field(Node-in XMl), so we inning if there is no value we will have just empty tag<""/>
			string Node = "<" + NodeName + " Type=\"" + NodeType + "\"/>";
			return Node;
		}

		/// <summary>
		/// Parses with the current culture, shifts by the local UTC offset and formats
		/// yyyyMMddHHmm. Example: 1/15/2020 9:05 AM with an offset of -05:00 becomes 04:05 and
		/// gives "202001150405". A text containing "1/1/0001" gives "", and parse errors are
		/// rethrown with the same message.
		/// </summary>
		private string SplitJoinDate(string sDate)
		{
			try
			{ 
				if((sDate != "") && (sDate != null) && (sDate.IndexOf("1/1/0001")==-1))
				{ 
					DateTime RawDate = this.GetDayLightTime(DateTime.Parse(sDate));
					string ConvertedDate = RawDate.Year.ToString().PadLeft(4, '0') 
						+ RawDate.Month.ToString().PadLeft(2, '0')
						+ RawDate.Day.ToString().PadLeft(2, '0')
						+ RawDate.Hour.ToString().PadLeft(2, '0')
						+ RawDate.Minute.ToString().PadLeft(2, '0');        
					return ConvertedDate;
				}
				//If there is no value in DATE column
				return "";
			}
			catch(Exception err)
			{
				throw new System.Exception(err.Message);
			}
		}		

		/// <summary>
		/// Area code: the digits between the parentheses, or the first three characters of a
		/// 12-character number such as "555-123-4567"; any other format gives "".
		/// </summary>
		private string FormatPhoneAreaCode(string sPhone)
		{
			//formatted phone is Phone Codearea.sPhone
			if (sPhone != "" && sPhone != null)
			{
				if(sPhone.IndexOf("(") > -1)
				{
                    // The length argument is the index of ")" minus one, which equals the
                    // area-code length when "(" is the first character: "(555) 123-4567" gives
                    // Substring(1, 3) = "555".
                    string PhoneAreaCode = (sPhone.Substring(sPhone.IndexOf("(") + 1, (sPhone.IndexOf(")") - 1)));
					return PhoneAreaCode;
				}
				if(sPhone.Length == 12)
				{
					string phonenumber = (sPhone.Substring(0, 3));
					return phonenumber;
				}
				return "";
			}
			return "";
		}

		/// <summary>
		/// Returns the text after the first "x" when "x" appears past the first character: "(555)
		/// 123-4567 x12" gives "12"; with no such "x" the result is "".
		/// </summary>
		private string FormatPhoneExtension(string sPhone)
		{
			try
			{
				if(sPhone != "" && sPhone != null)
				{ 
					if(sPhone.IndexOf('x') > 0)
					{ 
						return sPhone.Substring((sPhone.IndexOf("x") + 1), (sPhone.Length - sPhone.IndexOf("x") - 1));
					}
					return "";
				}
				return "";
			}
			catch(Exception err){throw new System.Exception(err.Message);}
		}

		/// <summary>
		/// Local number without dashes. For "(555) 123-4567 x12" the text between ")" and "x" is
		/// taken and its end trimmed, giving " 1234567" with the leading space kept; a 12-character
		/// "555-123-4567" gives "1234567"; other forms just lose their dashes.
		/// </summary>
		private string FormatPhone(string sPhone)
		{		
			if (sPhone != "" && sPhone != null)
			{
				string Phone = null;
				string Temp = sPhone;
				try
				{ 
					if(sPhone.IndexOf("(") == 0)
					{
						if (Temp.IndexOf("x") > 0)
						{
							Phone = Temp.Substring(Temp.IndexOf(")") + 1, sPhone.IndexOf("x")-(Temp.IndexOf(")") + 1)).TrimEnd();
						}
						else
						{
							Phone = Temp.Substring(Temp.IndexOf(")") + 1,(Temp.Length - Temp.IndexOf(")") - 1));
						}
					}
					if(Phone != null)
					{
						Phone = Phone.Replace("-", "");
					}
					else if(sPhone.Length == 12)
					{
						// Skips the three-digit area code and its separator: characters 4 to 11 of
						// "555-123-4567" are "123-4567".
						sPhone = sPhone.Substring(4,8);
						Phone = sPhone.Replace("-", "");
					}
					else
					{
						Phone = sPhone.Replace("-", "");
					}
				}
				catch(Exception err){throw new System.Exception(err.Message);}
				return Phone;
			}
			return "";				
		}

		/// <summary>
		/// Date only, yyyyMMdd, from the unshifted date. Month and day are padded to 2, but the year
		/// is not padded. The same empty, null and "1/1/0001" inputs give "".
		/// </summary>
		private string SplitJoinDateorm(string sDate)
		{
			try
			{ 
				// Example: "3/7/1985 12:00:00 AM" gives "19850307".
				if((sDate != "") && (sDate != null) && (sDate.IndexOf("1/1/0001")==-1))
				{
					DateTime RawDate = DateTime.Parse(sDate);
					string ConvertedDate;
					string sYear = RawDate.Year.ToString();
					string sMonth = RawDate.Month.ToString();
					if(sMonth.Length == 1)
					{
						sMonth = "0" + sMonth;
					}
					string sDay = RawDate.Day.ToString();
					if(sDay.Length == 1)
					{
						sDay = "0" + sDay;
					}
					ConvertedDate = sYear + sMonth + sDay;
					return ConvertedDate;
				}
				//If there is no value in DATE column
				return "";
			}
			catch(Exception err)
			{
				throw new System.Exception(err.Message);
			}
		}

		/// <summary>
		/// Adds the local UTC offset for RawDate, which already includes daylight saving time for
		/// that date, so the result does not depend on the day the message is built.
		/// </summary>
		private DateTime GetDayLightTime(DateTime  RawDate) 
		{
			DateTime OutDate ; 
			// The DaylightTime ranges for the current year and for RawDate's year only choose a
			// branch; each branch adds GetUtcOffset(RawDate), so the result is the same whichever
			// branch runs.
			DateTime[] daylightRange = GetDayLightDateRange(DateTime.Now.Year);
			DaylightTime dayLightToday = new DaylightTime(daylightRange[0], daylightRange[1], new TimeSpan(1,0,0));
			daylightRange = GetDayLightDateRange(RawDate.Year);
			DaylightTime dayLightChk = new DaylightTime(daylightRange[0], daylightRange[1], new TimeSpan(1,0,0));
			if(TimeZone.IsDaylightSavingTime(DateTime.Now, dayLightToday))
			{ //Daylight Saving Time today
				if(TimeZone.IsDaylightSavingTime(RawDate, dayLightChk))
				{
					OutDate = RawDate.Add(TimeZone.CurrentTimeZone.GetUtcOffset(RawDate)); 
				}
				else
				{
					OutDate = RawDate.Add(TimeZone.CurrentTimeZone.GetUtcOffset(RawDate)); 
				}
			}
			else if(TimeZone.IsDaylightSavingTime(RawDate, dayLightChk))
			{//Daylight Saving Time not today but in Raw Date
				OutDate = RawDate.Add(TimeZone.CurrentTimeZone.GetUtcOffset(RawDate)); 										
			}
			else
			{//No Daylight Saving
				OutDate = RawDate.Add(TimeZone.CurrentTimeZone.GetUtcOffset(RawDate));
			}
			return OutDate;
		}

		public DateTime[] GetDayLightDateRange(int iYear)
		{
			// First Sunday on or after April 1 and last Sunday on or before October 31; for 2021
			// this gives April 4 and October 31.
			DateTime dayBeg = new DateTime(iYear, 4, 1);
			for(; dayBeg.DayOfWeek != DayOfWeek.Sunday; dayBeg = dayBeg.Add(new TimeSpan(1,0,0,0)));
			DateTime dayEnd = new DateTime(iYear, 10, 31);
			for(; dayEnd.DayOfWeek != DayOfWeek.Sunday; dayEnd = dayEnd.Subtract(new TimeSpan(1,0,0,0)));
			return new DateTime[2]{dayBeg, dayEnd};
		}

		/// <summary>
		/// Builds the exception with Source set but does not throw it; callers throw the returned
		/// value, and GenerateXMLSegments carries Source forward when it rewraps.
		/// </summary>
		private Exception GenerateException(string sMessage, string sSource)
		{
			Exception err = new Exception(sMessage);
			err.Source = sSource;
			return err;
		}
		#endregion


	}
}
