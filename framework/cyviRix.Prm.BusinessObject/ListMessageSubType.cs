using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListMessageSubType (business object, written from its callers).
	/// </summary>
	public class ListMessageSubType : GeneralObject
	{
		/// <summary>
		/// A related object fetched through GetRelated, not a Uid; assign a ListMessageType
		/// instance to change it.
		/// </summary>
		public ListMessageType MessageType { get { return GetRelated<ListMessageType>(); } set { SetRelated(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListMessageSubTypeFactory : ObjectFactoryView<ListMessageSubType>
	{
		public ListMessageSubTypeFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
