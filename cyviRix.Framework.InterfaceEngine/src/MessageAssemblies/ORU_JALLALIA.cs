/*
 * Finds a provider's person uid for an OBR segment by trying lookups in a fixed order and
 * returning the first hit. The order is a message-level lookup, then the mapped external ID
 * against partner providers and two claim format value types, then the long name split into parts,
 * and last an exact first and last name pair that must be unique. If every lookup fails, it
 * returns a random id in developer debug mode. Otherwise it appends to errorMessage and returns
 * Guid.Empty.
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
	internal class ORU_JALLALIA: ORU
	{
		protected override Guid FindProvider(XmlDocument xMapping, ObjectContext objectContext, XmlNode obrNode, HL7Message hl7Message, ref string errorMessage, string xmlFieldNameproviderID, string xmlFieldNameLongname, string xmlFieldNameLastname, string xmlFieldNameFirstname)
		{
			ViewProvider provider = null;
			Provider p;

			Person person = null;

			Guid personuid = ProcessorMessageBase.FindProvider(hl7Message);
			if (personuid != Guid.Empty)
			{
				return personuid;
			}

			string xpath = string.Format(@"//ORU/HL7Segment[@type = '{0}']/HL7FieldMapping[@FieldName = '{1}']", obrNode.Name, xmlFieldNameproviderID);
			string externalId = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(xpath, xMapping), obrNode);
			if (externalId != "")
			{
				provider = ProcessorMessageBase.FindProvider(objectContext, hl7Message.HL7PartnerMessage.HL7PartnerUid, externalId, hl7Message);

				if (provider != null)
				{
					return provider.PersonUid;
				}

				// Only claim format values of providers that are not inactive count, and the first
				// type is tried before the second.
				ClaimFormatValue claimFormatValue =  new ClaimFormatValueFactory(objectContext).FindFirst("ClaimFormatValueTypeUid = {0} And Value = {1} And Provider.Inactive = 0", new Guid("BE3AAE71-5565-4EDC-A166-3D7B688548B9"), externalId);
				if (claimFormatValue != null)
				{
					return claimFormatValue.ProviderUid;
				}
				claimFormatValue = new ClaimFormatValueFactory(objectContext).FindFirst("ClaimFormatValueTypeUid = {0} And Value = {1} And Provider.Inactive = 0", new Guid("CE282F4E-A866-49BA-9636-C4BA0439E907"), externalId);
				if (claimFormatValue != null)
				{
					return claimFormatValue.ProviderUid;
				}

			}

			xpath = string.Format(@"//ORU/HL7Segment[@type = '{0}']/HL7FieldMapping[@FieldName = '{1}']", obrNode.Name, xmlFieldNameLongname);
			string providerName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(xpath, xMapping), obrNode);
			if (providerName != "")
			{
				// A name with no comma is split on '/' instead. A single token is then matched
				// against FirstName alone.
				string[] parts = providerName.Split(',');
				if (parts.Length == 1)
				{
					parts = providerName.Split('/');
					if (parts.Length == 1)
					{
						provider = new ViewProviderFactory(objectContext).FindFirst(
							"FirstName = {0}", parts[0]);

						if ( provider != null )
						{
							return provider.PersonUid;
						}
					}
					if (parts.Length == 2)
					{
						person = new PersonFactory(objectContext).FindFirst(
							"FirstName = {0} And LastName = {1}", parts[0], parts[1]);
					}
				}
				// For both "Doe,Jon" and "Doe/Jon", the second part is matched as a first-name
				// prefix and the first part as a last-name prefix.
				if (parts.Length == 2)
				{
					provider = new ViewProviderFactory(objectContext).FindFirst(
						"FirstName like {0} And LastName like {1}", parts[1] + "%", parts[0] + "%");

					if (provider != null)
					{
						return provider.PersonUid;
					}
				}
				// Three or more parts are used only when the second part is one letter once its
				// dots are removed. For example, "Doe,J,Q" looks up first name J, last name Doe
				// and middle name Q.
				if (parts.Length > 2 && parts[1].Replace(".", "").Length == 1)
				{
					provider = new ViewProviderFactory(objectContext).FindFirst(
						"FirstName = {0} And LastName = {1} And MiddleName = {2}", parts[1], parts[0], parts[2]);
					if (provider != null)
					{
						return provider.PersonUid;
					}
				}
			}
			xpath = string.Format(@"//ORU/HL7Segment[@type = '{0}']/HL7FieldMapping[@FieldName = '{1}']", obrNode.Name, xmlFieldNameLastname);
			string pLastName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(xpath, xMapping), obrNode);
			string pFirstName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(string.Format(@"//ORU/HL7Segment[@type = '{0}']/HL7FieldMapping[@FieldName = '{1}']", obrNode.Name, xmlFieldNameFirstname), xMapping), obrNode);
			if (pLastName != "" && pFirstName != "")
			{
				// i counts the same-named persons that have a provider record. Only exactly one
				// counts as a match, so zero or several fall through.
				int i = 0;
				Guid personid = Guid.Empty;
				IEntityObjectList<Person> personList = new PersonFactory(objectContext).Find("FirstName = {0} And LastName = {1}", pFirstName, pLastName);
				if (personList.Count > 0)
				{
					foreach (Person person1 in personList)
					{
						p = new ProviderFactory(objectContext).FindUnique("PersonUid = {0}", person1.PersonUid);
						if (p != null)
						{
							i++;
							personid = p.PersonUid;
						}
					}
					if (i == 1)
					{
						return personid;
					}
				}
				
			}

			if (DevelopersOnlyDebug)
			{
				return ChooseRandomId(objectContext, "Provider", "PersonUid", externalId);
			}

			// errorMessage is added to rather than replaced, so misses from several lookups build
			// up in it.
			errorMessage += " Could not find Provider with ExternalID '" + externalId + "'. Please check in 'Desktop->Tools->List Editor->System->Provider' that an Provider with Name '" + pLastName + "', '"+pFirstName+ "' exists. ";

			return Guid.Empty;
		}

	}
}
