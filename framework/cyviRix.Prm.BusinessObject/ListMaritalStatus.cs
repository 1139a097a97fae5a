using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListMaritalStatus (business object, written from its callers).
	/// </summary>
	public class ListMaritalStatusBase : GeneralObject
	{
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
	}

	/// <summary>
	/// Adds nothing to the base, but the factory is typed on this subclass, not on
	/// ListMaritalStatusBase.
	/// </summary>
	public class ListMaritalStatus : ListMaritalStatusBase
	{

	}

	public class ListMaritalStatusFactory : ObjectFactoryView<ListMaritalStatus>
	{
		public ListMaritalStatusFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
