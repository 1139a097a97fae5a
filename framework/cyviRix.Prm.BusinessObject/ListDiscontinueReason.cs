using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListDiscontinueReason (business object, written from its callers).
	/// </summary>
	public class ListDiscontinueReason : GeneralObject
	{
		/// <summary>
		/// DescriptionUid and DiscontinueReasonUid are separate keys; this class does not relate
		/// them.
		/// </summary>
		public Guid DescriptionUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid DiscontinueReasonUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public string SnomedConceptID { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListDiscontinueReasonFactory : ObjectFactoryView<ListDiscontinueReason>
	{
		public ListDiscontinueReasonFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
