using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListVFCEligibility (business object, written from its callers).
	/// </summary>
	public class ListVFCEligibility : GeneralObject
	{
		/// <summary>
		/// No key is exposed; Name and Description are the only fields on this type.
		/// </summary>
		public string Description { get { return Get<string>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListVFCEligibilityFactory : ObjectFactoryView<ListVFCEligibility>
	{
		public ListVFCEligibilityFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
