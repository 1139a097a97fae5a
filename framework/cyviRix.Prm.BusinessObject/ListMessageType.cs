using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListMessageType (business object, written from its callers).
	/// </summary>
	public class ListMessageType : GeneralObject
	{
		public Guid MessageTypeUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ListMessageTypeFactory : ObjectFactoryView<ListMessageType>
	{
		public ListMessageTypeFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
