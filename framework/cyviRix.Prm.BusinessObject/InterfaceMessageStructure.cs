using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// InterfaceMessageStructure (business object, written from its callers).
	/// </summary>
	public class InterfaceMessageStructure : GeneralObject
	{
		/// <summary>
		/// The class declares no properties, so these strings are its only field names, and
		/// renaming a field means editing them.
		/// </summary>
		public const string FieldXPathProperty = "FieldXPath";
		public const string HL7PartnerMessageUidProperty = "HL7PartnerMessageUid";
	}

	public class InterfaceMessageStructureFactory : ObjectFactoryView<InterfaceMessageStructure>
	{
		public InterfaceMessageStructureFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
