/*
 * Applies queued SIUS14 'VALNENIX' messages to existing appointments, updating times, type,
 * status, provider, service site and calendar. The constructor copies each message's mapping XML
 * into sFieldMappingTable and then calls ProcessMessage, which reads it from there, so that order
 * must be kept. Each field is read in two steps: GetHL7SecondAttributeValue picks a mapping entry
 * by FieldName and returns the XPath in its second attribute, and GetHL7FieldValue reads that
 * XPath from the message XML. A failing message is logged and the loop moves on to the next one.
 */
using System;
using System.Globalization;
using System.Xml;
using cyviRix;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework;

using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
	/// <summary>
	/// Summary description for HCASIUS14.
	/// </summary>
	public class HCASIUS14
	{
		private ObjectContext objectContext;
		/// <summary>
		/// Holds the mapping XML of the message being processed and is overwritten just before each
		/// ProcessMessage call.
		/// </summary>
		private string sFieldMappingTable = "";
		private HL7MessageFactory objHL7MsgFac;
		private LogError logErrors;
		int counter = 1;
		
		/// <summary>
		/// The constructor does all the work. With OperationType 1 it processes every queued SIUS14
		/// 'VALNENIX' message in turn. Any other value only builds the helpers and processes
		/// nothing.
		/// </summary>
		public HCASIUS14(int OperationType,ObjectContext OC)
		{
			objectContext = OC;
			logErrors = new LogError();
			objHL7MsgFac = new HL7MessageFactory(objectContext);
		
			if(OperationType == 1)
			{
				//--------------------------------
				//Perform SIUS14 Appointment Update
				//--------------------------------
			HL7MessagesViewFactory mVFactory = new HL7MessagesViewFactory(objectContext);
			
			// Only messages with MessageType 'SIUS14' and Name 'VALNENIX' are picked up; an empty
			// result processes nothing.
			IEntityObjectList<HL7MessagesView> liMessageList = mVFactory.Find("MessageType='SIUS14' and Name='VALNENIX'",null);
				if(liMessageList.Count > 0)
				{
					foreach (HL7MessagesView HL7Message in liMessageList)
					{
					sFieldMappingTable = HL7Message.FieldMappingTable.ToString();
					ProcessMessage(HL7Message);
					// The shared context is cleared after every message, whether it was saved or
					// logged as failed, before the next message uses it.
					objectContext.Clear();
					}
						
				}
				
			}
			
		}
	
		/// <summary>
		/// Each failed check throws an HL7InterfaceException with its own code, which the first
		/// catch logs. Any other exception is logged as code 0. After a throw, no later step runs
		/// for that message.
		/// </summary>
		private void ProcessMessage(HL7MessagesView objHL7Message)
		{
			XmlDocument xMapDoc = new XmlDocument();
			XmlDocument xHL7XmlMsg = new XmlDocument();

			AppointmentFactory ApptFactory = new AppointmentFactory(objectContext);
			ListAppointmentTypeFactory lATFact = new ListAppointmentTypeFactory(objectContext);
			ListAppointmentStatusFactory lASFact = new ListAppointmentStatusFactory(objectContext);
			ViewFindPatientFactory PatientFind = new ViewFindPatientFactory(objectContext);
			ViewProviderFactory providerFind = new ViewProviderFactory(objectContext);
			
			try
			{
				if (objHL7Message.XmlMessage != null)
				{

					//replace \r\n or \n or \r for SQL server 2005
					xMapDoc.LoadXml(sFieldMappingTable.Replace("\r", "").Replace("\n", ""));
					xHL7XmlMsg.LoadXml(objHL7Message.XmlMessage);

				}
				else
				{
					throw new HL7InterfaceException(0,"XmlMessage contains no data", "Update Appointment",objectContext,objHL7Message.HL7MessageUid);
				}


				///---------------------------
				/// Find Appointment in Appointment Table
				///---------------------------
				string sApptId = GetHL7FieldValue(GetHL7SecondAttributeValue("//AppointmentData/HL7Segment[@type = 'AppInfomation']/HL7FieldMapping[@FieldName = 'Appointment.ExternalID']",xMapDoc), xHL7XmlMsg);
				// The appointment must already exist with this ExternalID; if none is found, the
				// error is code 14.
				Appointment tApptFind = new AppointmentFactory(objectContext).FindUnique("ExternalID={0}", sApptId);

				if (tApptFind == null)
				{
					throw new HL7InterfaceException(14,sApptId, "Update Appointment",objectContext,objHL7Message.HL7MessageUid);
				}

				///---------------------------
				/// Get Start DateTime for New Appointment
				///---------------------------
				string sApptStartDate = GetHL7FieldValue(GetHL7SecondAttributeValue("//AppointmentData/HL7Segment[@type = 'AppInfomation']/HL7FieldMapping[@FieldName = 'Appointment.StartDateTime.Date']",xMapDoc), xHL7XmlMsg);
				string sApptStartTime = GetHL7FieldValue(GetHL7SecondAttributeValue("//AppointmentData/HL7Segment[@type = 'AppInfomation']/HL7FieldMapping[@FieldName = 'Appointment.StartDateTime.Time']",xMapDoc), xHL7XmlMsg);
				string sApptStart = sApptStartDate + " " + sApptStartTime;

				// Only the case where both parts are blank is rejected. If just one part is
				// present, the joined string still goes on to be parsed.
				if (sApptStartDate == "" && sApptStartTime == "" )
				{
					throw new HL7InterfaceException(0,"Appointment StartDateTime is blank in the XmlMessage", "Update Appointment", objectContext,objHL7Message.HL7MessageUid);
				}

				///---------------------------
				///	Time-Duration used to calculate the EndDateTime if only Start-Time is specified
				///---------------------------
				string sApptDuration = GetHL7FieldValue(GetHL7SecondAttributeValue("//AppointmentData/HL7Segment[@type = 'AppInfomation']/HL7FieldMapping[@FieldName = 'Duration']",xMapDoc), xHL7XmlMsg);
				string sApptEnd = "";
				string sApptUnits = "";

				if (sApptDuration == "" )
				{
					throw new HL7InterfaceException(0,"Appointment Duration is missing in XmlMessage", "Update Appointment",objectContext,objHL7Message.HL7MessageUid);
				}
				else
				{					
					sApptUnits = GetHL7FieldValue(GetHL7SecondAttributeValue("//AppointmentData/HL7Segment[@type = 'AppInfomation']/HL7FieldMapping[@FieldName = 'Unit']",xMapDoc), xHL7XmlMsg);
					// Convert.ToInt32 throws on a non-numeric duration, and the general catch logs
					// it. The end time comes from GetEndDate using the Unit field.
					sApptEnd = GetEndDate(sApptStart, Convert.ToInt32(sApptDuration), sApptUnits);
				}

				///---------------------------
				/// Update the ExternalID if different - used in the case of clinics which
				///		do not maintain the Appointment ExternalID created in Octopus
				///---------------------------
				string sApptExternalId = GetHL7FieldValue(GetHL7SecondAttributeValue("//AppointmentData/HL7Segment[@type = 'AppInfomation']/HL7FieldMapping[@FieldName = 'Appointment.ExternalID']",xMapDoc), xHL7XmlMsg);
				tApptFind.ExternalID = sApptExternalId;
				tApptFind.StartDateTime = Convert.ToDateTime(sApptStart);				
				tApptFind.EndDateTime = Convert.ToDateTime(sApptEnd);


				///---------------------------
				/// Time-Appt Type is used for matching Appointment Type in Octopus - ExternalID is used first - Name next and if Name not matched then
				///		Set default Appt Type
				///---------------------------
				string sApptTypeExternalId = GetHL7FieldValue(GetHL7SecondAttributeValue("//AppointmentData/HL7Segment[@type = 'AppInfomation']/HL7FieldMapping[@FieldName = 'Appointment.AppointmentType.ExternalID']",xMapDoc), xHL7XmlMsg);
				string sApptTypeName = GetHL7FieldValue(GetHL7SecondAttributeValue("//AppointmentData/HL7Segment[@type = 'AppInfomation']/HL7FieldMapping[@FieldName = 'Appointment.AppointmentType.Name']",xMapDoc), xHL7XmlMsg);

				// A match on ExternalID wins. Only when it finds nothing is the name tried with a
				// like match. If both miss, the type is null and error 18 reports both values.
				if(new ListAppointmentTypeFactory(objectContext).FindUnique("ExternalID={0}", sApptTypeExternalId) == null)
				{
					tApptFind.AppointmentType = new ListAppointmentTypeFactory(objectContext).FindUnique("Name like {0}", sApptTypeName);
				}
				else
				{							
					tApptFind.AppointmentType = new ListAppointmentTypeFactory(objectContext).FindUnique("ExternalID={0}", sApptTypeExternalId);
				}

				if (tApptFind.AppointmentType == null)
				{
					throw new HL7InterfaceException(18,sApptTypeExternalId + " and " + sApptTypeName, "Update Appointment",objectContext,objHL7Message.HL7MessageUid);
				}

				///---------------------------
				/// Time-Appt Status is used for matching Appointment Status - if already Checked In, retain the status
				///---------------------------
				if(tApptFind.AppointmentStatus.Name != "Checked In" && tApptFind.AppointmentStatus.Name != "CheckedIn")
				{	
					// This is reached only when the current status is neither 'Checked In' nor
					// 'CheckedIn'. If the appointment has no status at all, reading Name throws
					// and the general catch logs it.
					tApptFind.AppointmentStatus = new ListAppointmentStatusFactory(objectContext).FindUnique("Name like'Scheduled' and Inactive=0", null);
				}

				if (tApptFind.AppointmentStatus == null)
				{
					throw new HL7InterfaceException(16,"Scheduled", "Update Appointment",objectContext,objHL7Message.HL7MessageUid);
				}


				///---------------------------
				///Retrieve the Provider Uid if there is an ExternalId in the HL7 Msg Else return the Error
				///---------------------------
				string sProviderExternalID = GetHL7FieldValue(GetHL7SecondAttributeValue("//AppointmentData/HL7Segment[@type = 'AppInfomation']/HL7FieldMapping[@FieldName = 'Appointment.Provider.Person.ExternalID']",xMapDoc), xHL7XmlMsg);


				///---------------------------
				///Retrieve the Provider - use new HL7_GetRecordUid stored procedure.
				///---------------------------
				try
				{
					// HL7_GetRecordUid is given the ExternalID and table name "Provider", and the
					// first returned person's ProviderPerson becomes the provider.
					tApptFind.Provider = new PersonFactory(objectContext).FetchEntityList("HL7_GetRecordUid","@ExternalId",sProviderExternalID, "@TableName", "Provider")[0].ProviderPerson;
				}
				catch(Exception ex)
				{
					// If the inner message contains "No matching record", the error becomes code
					// 9. Anything else is rethrown to the general catch.
					if (ex.InnerException.Message.IndexOf("No matching record") > -1)
					{
						throw new HL7InterfaceException(9,sProviderExternalID, "New Appointment",objectContext,objHL7Message.HL7MessageUid);
					}
					else
						throw;

				}

				//prevent error if provider is null - ideally hl7 creator should check if the provider exists before sending
				if (tApptFind.Provider == null)
				{
					throw new HL7InterfaceException(9,sProviderExternalID, "New Appointment",objectContext,objHL7Message.HL7MessageUid);
				}

				///---------------------------
				/// Get ServiceSite from FindAppt Table since
				///		Appointment-StartDate is used for searching
				///---------------------------
				string sApptStartDateTime = sApptStart.Replace("-","").Replace(":","").Replace(" ","");
				// Dashes, colons and spaces are stripped, so the end value "yyyy-MM-dd HH:mm:ss"
				// from GetEndDate becomes "yyyyMMddHHmmss". These digit strings are what
				// HL7RetrieveCalendar receives.
				string sApptEndDateTime = sApptEnd.Replace("-","").Replace(":","").Replace(" ","");

				//Validate service site
				string sServiceSiteExternalId = GetHL7FieldValue(GetHL7SecondAttributeValue("//AppointmentData/HL7Segment[@type = 'Header']/HL7FieldMapping[@FieldName = 'Appointment.ServiceSite.ExternalID']",xMapDoc), xHL7XmlMsg);
				Guid serviceSiteUid = Guid.Empty;

				// The site ExternalID comes from the Header segment. A blank value keeps
				// Guid.Empty as the site, while a value that matches no site is error 10.
				if(sServiceSiteExternalId != "")
				{
					ListServiceSite serviceSite = new ListServiceSiteFactory(objectContext).FindUnique("ExternalID like {0}", sServiceSiteExternalId);
					if(serviceSite == null)
					{
						throw new HL7InterfaceException(10,sServiceSiteExternalId, "Update Appointment",objectContext,objHL7Message.HL7MessageUid);
					}
					serviceSiteUid = serviceSite.ServiceSiteUid;

				}			
				tApptFind.ServiceSiteUid = serviceSiteUid;

				///---------------------------
				/// Necessary to reset Appointmet.Calendar since Provider or StartDate cannot be updated
				///		in the Appointment non-save() mode.
				///---------------------------
				tApptFind.Calendar = new ListCalendarFactory(objectContext).FetchEntityList("HL7RetrieveCalendar", "@ProviderUid",tApptFind.ProviderUid,"@ServiceSiteUid", serviceSiteUid
					, "@StartDateTime",sApptStartDateTime, "@Duration",sApptDuration, "@EndDateTime", sApptEndDateTime)[0];

				// The calendar is the first row HL7RetrieveCalendar returns for the provider,
				// site, start, duration and end. A null row is error 17.
				if (tApptFind.Calendar == null)
				{
					throw new HL7InterfaceException(17,sProviderExternalID, "Update Appointment",objectContext,objHL7Message.HL7MessageUid);
				}

				//Update Database
				objectContext.SaveChanges(true, 30);
					
				//---------------------------
				//	 UPDATE HL7 FieldMapping table
				//---------------------------
				HL7Message objHL7MessageAfter = objHL7MsgFac.FindUnique("HL7MessageUid={0}",objHL7Message.HL7MessageUid);
				// The appointment is saved first, and only after that save returns is the queued
				// message reloaded, marked Completed with a UTC time and saved again. If the first
				// save throws, the message is logged instead of completed.
				objHL7MessageAfter.Status = HL7MessageStatus.Completed;
				objHL7MessageAfter.LastModifiedDate = DateTime.UtcNow;

				
			
				//Update Database
				objectContext.SaveChanges(true, 30);

			}
			catch (HL7InterfaceException e)
			{
				logErrors.LogErrorMessage(e);
			}
			catch (Exception e)
			{
				String strException = "";
				// When a Neo exception wraps another, the wrapped message is logged. Otherwise the
				// exception's own message is used.
				if (e.Source == "Neo" && e.InnerException != null) strException = e.InnerException.Message;
				else strException = e.Message;

				//Update HL7TransactionLog Error Table
				logErrors.LogErrorMessage(new HL7InterfaceException(0,strException, "Update Appointment",objectContext,objHL7Message.HL7MessageUid));
				counter++;

			}
		}
		#region Appt_Update_HelperFunctions

		///********************  Support Functions ************************///


		private string GetHL7FieldValue(string sXPath, XmlDocument xDocument)
		{
			// The cast expects the XPath to select an element. A hit returns its InnerText, and a
			// miss returns "" unless the fallback below finds a value.
			XmlElement  xElement = (XmlElement)xDocument.SelectSingleNode(sXPath);

			string temp = "";
			if (xElement != null)
			{
				temp = xElement.InnerText;
			}
			else
			{
				int period = sXPath.LastIndexOf(".");

				if (period > -1)
				{
					string mod = sXPath.Substring(period+1);
				
					// This fallback applies only to paths ending in ".1". The suffix is cut, and
					// if the shorter path selects a node whose first child is text or CDATA, this
					// method is called again on it. Example: ".../X.5.1" is missing but ".../X.5"
					// holds text, so that text is returned. Any other suffix gives "".
					if (mod== "1")
					{
						sXPath = sXPath.Substring(0,period);     
			
						XmlNode xNode = xDocument.SelectSingleNode(sXPath);
						if (xNode != null )
						{
							if (xNode.HasChildNodes)
							{
								if (xNode.FirstChild.NodeType == XmlNodeType.Text ||  xNode.FirstChild.NodeType == XmlNodeType.CDATA)
								{
									temp = GetHL7FieldValue (sXPath,xDocument);
								}    
			    
							}		
						}
			
					}
				}
			}

			return temp;

		}
		private string GetHL7SecondAttributeValue(string sXPath, XmlDocument xDocument)
		{
			XmlElement  xElement = (XmlElement)xDocument.SelectSingleNode(sXPath);

			string temp = "";
			if (xElement != null)
			{
				// Returns the element's attribute at index 1, which the callers use as an XPath
				// into the message. A missing element gives "".
				temp = xElement.Attributes[1].Value.ToString();
			}

			return temp;

		}	
		private string GetEndDate(string sApptStart, int Duration, string Units)
		{

			string sApptEnd = "";
			// Example: the start parses to 10:00 with Duration 90. Units "Hour" adds 90 hours and
			// "Second" adds 90 seconds. Any other value, blank included, adds 90 minutes, giving
			// 11:30.
			DateTime iEndDate = DateTime.Parse(sApptStart);
			if (Units == "Hour")
			{
				iEndDate = iEndDate.AddHours(Convert.ToDouble(Duration));
			}
			else if (Units =="Second")
			{
				iEndDate = iEndDate.AddSeconds(Convert.ToDouble(Duration));
			}
			else
			{
				iEndDate = iEndDate.AddMinutes(Convert.ToDouble(Duration));
			}
			
			// The invariant "u" pattern yields "yyyy-MM-dd HH:mm:ssZ" without any time-zone
			// conversion. Dropping the Z leaves a string that ProcessMessage parses and strips
			// into digits.
			sApptEnd = iEndDate.ToString("u", DateTimeFormatInfo.InvariantInfo);
			
			return sApptEnd.Replace("Z","");
		}
		
		#endregion
	}
}
