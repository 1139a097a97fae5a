/*
 * Overrides the appointment lookup for DFT03 messages: it reads the PV1 start time named in the
 * mapping into ApptdateTime and returns an empty Guid instead of locating a stored appointment.
 */
using System;
using System.Xml;

using System.Web;

using Neo.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using cyviRix.Framework.FrameworkBO;
using cyviRix.Framework.InterfaceEngine.Common;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class DFT03_TeamLogic : DFT03
    {
		
		/// <summary>
		/// 从PV1段读取开始时间作为预约时间
		/// </summary>
		/// <param name="objectContext"></param>
		protected override Guid FindAppointment(ObjectContext objectContext)
		{          
			XmlNode nodeAppointment = xMessage.SelectSingleNode("//PV1");
            // The mapping XPath names the PV1 field StartDateTime, and its value is read from the
            // first PV1 node anywhere in the message.
            string startTime = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//DFT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'StartDateTime']", xMapping), nodeAppointment);
            //开始时间
            ApptdateTime = ConvertToDateTime(startTime);
            // No appointment record is searched for, so this override always returns Guid.Empty.
            return Guid.Empty;
        }


    }
}
