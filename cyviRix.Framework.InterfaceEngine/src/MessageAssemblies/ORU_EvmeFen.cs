/*
 * Looks up the ordering provider of an OBR segment and keeps the provider's names for the
 * observation comment when no provider matches. FindProvider tries the OBR fields first and then
 * each OBR.28 repetition. On a miss it calls Special_OrderingProvider, which fills the three
 * fields that SpecialComment later reads. The Read*FromXML overrides take values by position from
 * a node whose first child is OBR.28.1, and use the field mapping for any other node.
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
	internal class ORU_EvmeFen: ORU
	{
		/// <summary>
		/// Only Special_OrderingProvider sets these and only SpecialComment reads them, so they
		/// hold their last values until the next miss overwrites them.
		/// </summary>
		private string providerlastname;
		private string providerfirstname;
		private string providerexternalid;
		protected override void Special_OrderingProvider(ObjectContext objectContext, XmlNode obrNode, XmlDocument xMapping)
		{
			providerlastname = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(@"//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'OrderingLastName']", xMapping), obrNode);
			providerfirstname = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(@"//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'OrderingFirstName']", xMapping), obrNode);
			providerexternalid = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(@"//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'OrderingProviderID']", xMapping), obrNode);
		}

		protected override string SpecialComment(string note)
		{
			if (!string.IsNullOrEmpty(providerlastname) && !string.IsNullOrEmpty(providerfirstname))
			{
				// Both names must be present, but the ID may be empty. The text is added with no
				// separator, so last name L, first name F and ID 7 append "External Ordering
				// Provider : L,F and Provider ID : 7" right after the existing note.
				note += "External Ordering Provider : " + providerlastname + ","
							+ providerfirstname + " and Provider ID : "
							+ providerexternalid;
			}
			return note;
		}
		
		protected override Guid FindProvider(ObjectContext objectContext, XmlNode obrNode, HL7Message message)
		{
			Guid providerUid = FindProvider(xMapping, objectContext, obrNode, message, ref errorMessage, "ProviderID", "LongName", "LastName", "FirstName");
			if (providerUid == Guid.Empty)
			{
				// The loop stops at the first OBR.28 node that gives a provider, and these nodes
				// use the CC mapping names. The names are recorded after the loop even when one of
				// these nodes matched.
				XmlNodeList orderingprovidernodes = obrNode.SelectNodes("OBR.28");
				foreach (XmlNode orderingprovidernode in orderingprovidernodes)
				{
					providerUid = FindProvider(xMapping, objectContext, orderingprovidernode, message, ref errorMessage, "CCProviderID", "CCLongName", "CCLastName", "CCFirstName");
					if (providerUid != Guid.Empty)
					{
						break;
					}
				}

				// write ordering provider lastname and firstname in the Observation Comment field
				Special_OrderingProvider(objectContext, obrNode, xMapping);

			}
			return providerUid;
		}
		
		#region EvmeFen Specific Logic to Read Primary Provider with OBR 28
		
		protected override string ReadProviderIdFromXML(XmlDocument xMapping, XmlNode obrNode, string xmlFieldNameproviderID)
		{
			string externalId;
			// Component children are positional: child 0 is the ID, child 1 the last name and
			// child 2 the first name. Any other node, such as the OBR itself, is read through the
			// mapping entry for its own segment name.
			if(obrNode.FirstChild != null && obrNode.FirstChild.Name.Equals("OBR.28.1"))
			{
				externalId = obrNode.ChildNodes[0].InnerText;
			}
			else
			{
				string xpath = string.Format(@"//ORU/HL7Segment[@type = '{0}']/HL7FieldMapping[@FieldName = '{1}']", obrNode.Name, xmlFieldNameproviderID);
				externalId = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(xpath, xMapping), obrNode);
			}
			return externalId;
		}

		protected override string ReadProviderLastNameFromXML(XmlDocument xMapping, XmlNode obrNode, string xmlFieldNameLastname, string  LastName)
		{
			if(obrNode.FirstChild != null && obrNode.FirstChild.Name.Equals("OBR.28.1"))
			{
				// With fewer than two components the result is empty, and the LastName argument is
				// overwritten in both branches.
				LastName = obrNode.ChildNodes.Count > 1 ? obrNode.ChildNodes[1].InnerText : string.Empty;
			}
			else
			{
				string xpath = string.Format(@"//ORU/HL7Segment[@type = '{0}']/HL7FieldMapping[@FieldName = '{1}']", obrNode.Name, xmlFieldNameLastname);
				LastName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(xpath, xMapping), obrNode);
			}
			return LastName;
		}

		protected override string ReadProviderFirstNameFromXML(XmlDocument xMapping, XmlNode obrNode, string xmlFieldNameFirstname)
		{
			string FirstName;
			if(obrNode.FirstChild != null && obrNode.FirstChild.Name.Equals("OBR.28.1"))
			{
				// For example, an OBR.28 node holding only OBR.28.1 and OBR.28.2 gives an empty
				// first name.
				FirstName = obrNode.ChildNodes.Count > 2 ? obrNode.ChildNodes[2].InnerText : string.Empty;
			}
			else
			{
				string xpath = string.Format(@"//ORU/HL7Segment[@type = '{0}']/HL7FieldMapping[@FieldName = '{1}']", obrNode.Name, xmlFieldNameFirstname);
				FirstName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(xpath, xMapping), obrNode);
			}
			return FirstName;
		}
		
		#endregion
	}
}
