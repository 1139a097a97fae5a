/*
 * Links an OBX observation value to the laboratory location named in that OBX. It reuses a
 * location of the current lab with the same mnemonic and name, or creates one carrying the
 * facility address. Nothing happens when the mapping has no FacilityMnemonic entry or the OBX
 * carries no mnemonic.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;


using Neo.Core;
using Neo.Framework;

using cyviRix.Prm.BusinessObject;
using cyviRix.Framework;
using cyviRix.Framework.InterfaceEngine;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
	public class ORU_Medicity : ORU
	{
		protected override void SpecialOBXProcess(ObjectContext objectContext, XmlNode obxNode, ObservationValue observationValue)
		{
			string labMnemonic = GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'FacilityMnemonic']", xMapping);
			// labMnemonic is the mapping entry, not the OBX value. An empty entry ends processing
			// before any OBX field is read.
			if(string.IsNullOrEmpty(labMnemonic))
			{
				return;
			}
			string labMnemonicString = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'FacilityMnemonic']", xMapping), obxNode);
			string labName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'FacilityName']", xMapping), obxNode);
			Guid locationuid = new Guid();
			LaboratoryLocation ll = new LaboratoryLocationFactory(objectContext).FindFirst("LaboratoryUid ={0} AND ExternalID = {1} AND Name = {2} ", labUid, labMnemonicString, labName);
			if (!string.IsNullOrEmpty(labMnemonicString))
			{
				string address =CommonBase.GetHL7FieldValue( GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'FacilityAddress']", xMapping), obxNode);
				string city = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'FacilityCity']", xMapping), obxNode);
				string state = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'FacilityState']", xMapping), obxNode);
				string zip = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'FacilityZip']", xMapping), obxNode);
				// A new location takes its uid right after creation and gets UserDefined 0 and
				// Inactive false.
				if (ll == null)
				{
					ll = new LaboratoryLocationFactory(objectContext).CreateObject();
					locationuid = ll.LaboratoryLocationUid;
					ll.Address1 = new AddressFactory(objectContext).CreateObject();
					ll.Address1.Address1 = address;
					ll.Address1.City = city;
					ll.Address1.State = state;
					ll.Address1.Zip = zip;
					ll.LaboratoryUid = labUid;
					ll.Name = labName;
					ll.ExternalID = labMnemonicString;
					ll.UserDefined = 0;
					ll.Inactive = false;
				}
				else 
				{
					locationuid = ll.LaboratoryLocationUid;
					// An existing address is left unchanged. The OBX address fields fill one in
					// only when the location has none.
					if (ll.Address1 == null)
					{
						ll.Address1 = new AddressFactory(objectContext).CreateObject();
						ll.Address1.Address1 = address;
						ll.Address1.City = city;
						ll.Address1.State = state;
						ll.Address1.Zip = zip;
					}
				}
				// This is reached only when a mnemonic was present, so an OBX without one leaves
				// the value's location uid untouched.
				observationValue.LaboratoryLocationUid = locationuid;

			}
		}

	}
}
