using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListMessageUrgency (business object, written from its callers).
	/// </summary>
	public class ListMessageUrgency : GeneralObject
	{
		/// <summary>
		/// Only the key is exposed; urgency names or levels are not reachable through this type.
		/// </summary>
		public Guid MessageUrgencyUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ListMessageUrgencyFactory : ObjectFactoryView<ListMessageUrgency>
	{
		public ListMessageUrgencyFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
