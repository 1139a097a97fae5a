using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListUserDefinedControlGroup (business object, written from its callers).
	/// </summary>
	public class ListUserDefinedControlGroup : GeneralObject
	{
		/// <summary>
		/// ListUserDefinedTemplate holds this key both as a bare Guid and through a related object.
		/// </summary>
		public Guid UserDefinedControlGroupUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListUserDefinedControlGroupFactory : ObjectFactoryView<ListUserDefinedControlGroup>
	{
		public ListUserDefinedControlGroupFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
