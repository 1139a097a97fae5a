using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// HL7MessageTracking (business object, written from its callers).
	/// </summary>
	public class HL7MessageTracking : GeneralObject
	{
		public Guid HL7MessageUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid HL7PartnerMessageUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ObjectType { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// ObjectType and ObjectUid name a tracked object by type string and key. With the two
		/// message keys, each row ties one object to one message.
		/// </summary>
		public Guid ObjectUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class HL7MessageTrackingFactory : ObjectFactoryView<HL7MessageTracking>
	{
		public HL7MessageTrackingFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
