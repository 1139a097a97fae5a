/*
 * Filters ORU messages by the PV1 patient class. Only one fixed class value continues; any other
 * deletes the stored HL7 message and stops processing.
 */
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;

using cyviRix.Prm.BusinessObject;
using cyviRix.Framework;

using Neo.Framework;
using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
	public class ORU_PrivaRa: ORU
	{
		protected override bool Special_ProcessOnlyOutpatient(ObjectContext objectContext, cyviRix.Prm.BusinessObject.MessagesToConsume message)
		{
			XmlNode pv1Node = xMessage.SelectSingleNode("//PV1");
			string patFinClass = CommonBase.GetHL7FieldValue(GetHL7AttributeValue(@"//ORU/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'PatientClass.ExternalID']", xMapping), pv1Node);
			// The comparison is exact and case sensitive. The deletion is saved immediately,
			// before false is returned.
			if (patFinClass != "OP [A]OP")
			{
				HL7Message hl7Message = new HL7MessageFactory(objectContext).FindObject(message.HL7MessageUid);
				hl7Message.Delete();
				objectContext.SaveChanges(true, 30, null, null);
				return false;
			}			
			return true;
		}		
	}
}
