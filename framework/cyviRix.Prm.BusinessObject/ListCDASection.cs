using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListCDASection (business object, written from its callers).
	/// </summary>
	public class ListCDASection : GeneralObject
	{
		public Guid CDASectionUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ListCDASectionFactory : ObjectFactoryView<ListCDASection>
	{
		public ListCDASectionFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
