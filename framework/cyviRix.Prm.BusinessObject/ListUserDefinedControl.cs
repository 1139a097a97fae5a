using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListUserDefinedControl (business object, written from its callers).
	/// </summary>
	public class ListUserDefinedControl : GeneralObject
	{
		/// <summary>
		/// Label and Name are separate strings; neither is filled from the other.
		/// </summary>
		public string Label { get { return Get<string>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListUserDefinedControlFactory : ObjectFactoryView<ListUserDefinedControl>
	{
		public ListUserDefinedControlFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
