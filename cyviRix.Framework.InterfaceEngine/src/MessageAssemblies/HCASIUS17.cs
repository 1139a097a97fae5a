/*
 * Cancels the existing appointments named by queued SIUS17 'VALNENIX' messages. The constructor
 * passes each queued message to ProcessMessage, which uses the same two-step lookup as the update
 * handler: a mapping entry's second attribute gives the XPath to read from the message XML. The
 * appointment receives a cancel status and the message is marked Completed, and both changes go
 * through a single save.
 */
using System;
using System.Xml;

using cyviRix;

using Neo;
using Neo.Core;

using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
	/// <summary>
	/// Summary description for HCASIUS17.
	/// </summary>
	public class HCASIUS17
	{
		private ObjectContext objectContext;
		private string strTempXml;
		private LogError logErrors;


		/// <summary>
		/// With OperationType 1 this cancels the appointment for every queued SIUS17 'VALNENIX'
		/// message. Any other value leaves the context and logger unset and does nothing.
		/// </summary>
		public HCASIUS17(int OperationType,ObjectContext SIUS17ObjectContext)
		{
			// The context and logger are assigned only in this branch, so any other OperationType
			// leaves them null and processes nothing.
			if(OperationType==1)
			{
			objectContext = SIUS17ObjectContext;
			logErrors = new LogError();

				//--------------------------------
				//Perform SIUS17 Appointment Update
				//--------------------------------
				HL7MessagesViewFactory mVFactory = new HL7MessagesViewFactory(objectContext);
			
				IEntityObjectList<HL7MessagesView> liMessageList = mVFactory.Find("MessageType='SIUS17' and Name='VALNENIX'",null);
	
				foreach (HL7MessagesView HL7Message in liMessageList)
				{
					strTempXml = HL7Message.FieldMappingTable.ToString();
					ProcessMessage(HL7Message);

				}
				
			}
			
		}
	
		private void ProcessMessage(HL7MessagesView objMessageView)
		{

			XmlDocument xMapDoc = new XmlDocument();
			XmlDocument xHL7XmlMsg = new XmlDocument();
				
			try
			{
				if (objMessageView.XmlMessage != null)
				{
					// The mapping is taken from the message view itself, with CR and LF removed
					// before parsing.
					xMapDoc.LoadXml(objMessageView.FieldMappingTable.Replace("\r","").Replace("\n",""));
					xHL7XmlMsg.LoadXml(objMessageView.XmlMessage);

				}
				else
				{
					throw new HL7InterfaceException(0,"XML Contains no data","Delete Appointment",objectContext,objMessageView.HL7MessageUid);
				}

				///---------------------------
				/// Find Appointment in Appointment Table
				///---------------------------
				string sApptId = GetHL7FieldValue(GetHL7SecondAttributeValue("//AppointmentData/HL7Segment[@type = 'AppInfomation']/HL7FieldMapping[@FieldName = 'Appointment.ExternalID']",xMapDoc), xHL7XmlMsg);
				// FindFirst takes the first appointment with this ExternalID when several share
				// it. If none is found, the error is code 14.
				Appointment tApptFind = new AppointmentFactory(objectContext).FindFirst("ExternalID={0}", sApptId);

				if (tApptFind == null)
				{
					throw new HL7InterfaceException(14,sApptId, "Delete Appointment",objectContext,objMessageView.HL7MessageUid);
				}

				//---------------------------
				/// Status is changed to Cancelled - may want to drive this based on the S17 Msg that
				///		that gets sent.
				//---------------------------
				tApptFind.AppointmentStatus = new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Cancel%'", null); 

				// The status is the one whose name matches the like pattern 'Cancel%'. If none is
				// found, the error is code 16.
				if (tApptFind.AppointmentStatus == null)
				{
					throw new HL7InterfaceException(16,"Cancel", "Delete Appointment",objectContext,objMessageView.HL7MessageUid);
				}

				//---------------------------
				// Write Success Message if no Errors
				// 		IF Error - use try catch command to break out and write Error Message
				//---------------------------
				HL7MessageFactory objMessageFactory = new HL7MessageFactory(objectContext);
				HL7Message objMessage = objMessageFactory.FindUnique("HL7MessageUid={0}",objMessageView.HL7MessageUid);
				objMessage.Status = HL7MessageStatus.Completed;
				objMessage.LastModifiedDate = DateTime.UtcNow;


				// One save covers both the cancelled status and the Completed mark on the message.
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
				logErrors.LogErrorMessage(new HL7InterfaceException(0,strException, "Delete Appointment",objectContext,objMessageView.HL7MessageUid));
			}
		}

		#region Appt_Cancel_HelperFunctions
		
		///********************  Support Functions ************************///


		private string GetHL7FieldValue(string sXPath, XmlDocument xDocument)
		{
			XmlElement  xElement = (XmlElement)xDocument.SelectSingleNode(sXPath);

			string temp = "";
			if (xElement != null)
			{
				temp = xElement.InnerText;
			}
			else
			{
				// This is the same ".1" fallback: a missing path ending in ".1" is retried without
				// the suffix when that node holds text or CDATA.
				int period = sXPath.LastIndexOf(".");

				if (period > -1)
				{
					string mod = sXPath.Substring(period+1);
				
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
		
		private string GetHL7AttributeValue(string sXPath, XmlDocument xDocument)
		{
			XmlElement  xElement = (XmlElement)xDocument.SelectSingleNode(sXPath);
			string temp = "";
			if (xElement != null)
			{
				// Returns the attribute at index 0, where GetHL7SecondAttributeValue uses index 1.
				// A missing element gives "".
				temp = xElement.Attributes[0].Value.ToString();
			}

			return temp;

		}
		
		private string GetHL7SecondAttributeValue(string sXPath, XmlDocument xDocument)
		{
			XmlElement  xElement = (XmlElement)xDocument.SelectSingleNode(sXPath);
			string temp = "";
			if (xElement != null)
			{
				temp = xElement.Attributes[1].Value.ToString();
			}

			return temp;

		}
		
		#endregion
	}
}
