using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListAccountType (business object, written from its callers).
	/// </summary>
	public class ListAccountType : GeneralObject
	{
		public Guid AccountTypeUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListAccountTypeFactory : ObjectFactoryView<ListAccountType>
	{
		/// <summary>
		/// Adds nothing to ObjectFactoryView; the context is passed to the base unchanged.
		/// </summary>
		public ListAccountTypeFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
