using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListGender (business object, written from its callers).
	/// </summary>
	public class ListGenderBase : GeneralObject
	{
		public string ANSICode { get { return Get<string>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	/// <summary>
	/// Empty: fields live in ListGenderBase, and the factory below is typed on this subclass.
	/// </summary>
	public class ListGender : ListGenderBase
	{

	}

	public class ListGenderFactory : ObjectFactoryView<ListGender>
	{
		public ListGenderFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
