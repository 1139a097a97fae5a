using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListSystem (business object, written from its callers).
	/// </summary>
	public class ListSystem : GeneralObject
	{
		/// <summary>
		/// Name is free text; nothing on this object keeps it unique.
		/// </summary>
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public Guid SystemUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ListSystemFactory : ObjectFactoryView<ListSystem>
	{
		public ListSystemFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
