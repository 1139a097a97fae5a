using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// HL7IdMap (business object, written from its callers).
	/// </summary>
	public class HL7IdMap : GeneralObject
	{
		public string ExternalId { get { return Get<string>(); } set { Set(value); } }
		public Guid HL7PartnerUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid InternalUid { get { return Get<Guid>(); } set { Set(value); } }
		public string MapType { get { return Get<string>(); } set { Set(value); } }
	}

	public class HL7IdMapFactory : ObjectFactoryView<HL7IdMap>
	{
		public HL7IdMapFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
