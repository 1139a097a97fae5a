using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// HL7ActionTypeObject (business object, written from its callers).
	/// </summary>
	public class HL7ActionTypeObjectBase : GeneralObject
	{
		/// <summary>
		/// These strings equal the property names below, so renaming a property means updating them
		/// too.
		/// </summary>
		public const string HL7ActionTypeObjectUidProperty = "HL7ActionTypeObjectUid";
		public const string HL7PartnerMessageUidProperty = "HL7PartnerMessageUid";

		public string ActionType { get { return Get<string>(); } set { Set(value); } }
		public Guid HL7ActionTypeObjectUid { get { return Get<Guid>(); } set { Set(value); } }
		public HL7PartnerMessage HL7PartnerMessage { get { return GetRelated<HL7PartnerMessage>(); } set { SetRelated(value); } }
		public Guid HL7PartnerMessageUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid LastModifiedByUid { get { return Get<Guid>(); } set { Set(value); } }
		public string MessageContextXML { get { return Get<string>(); } set { Set(value); } }
		public string ObjectType { get { return Get<string>(); } set { Set(value); } }
		public Guid ObjectUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// This flag is stored on its own. No error text or status is attached by this class.
		/// </summary>
		public bool ProcessingError { get { return Get<bool>(); } set { Set(value); } }

		public static class PropertyNames
		{
			/// <summary>
			/// This duplicates HL7ActionTypeObjectUidProperty; change both together.
			/// </summary>
			public const string HL7ActionTypeObjectUid = "HL7ActionTypeObjectUid";
		}
	}

	/// <summary>
	/// This class adds nothing. HL7ActionTypeObjectFactory creates this type, not the base.
	/// </summary>
	public class HL7ActionTypeObject : HL7ActionTypeObjectBase
	{

	}

	public class HL7ActionTypeObjectFactory : ObjectFactoryView<HL7ActionTypeObject>
	{
		public HL7ActionTypeObjectFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
