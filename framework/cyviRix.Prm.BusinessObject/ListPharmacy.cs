using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListPharmacy (business object, written from its callers).
	/// </summary>
	public class ListPharmacy : GeneralObject
	{
		public Guid PharmacyUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	/// <summary>
	/// Factory view for pharmacy rows, created over the ObjectContext the caller supplies.
	/// </summary>
	public class ListPharmacyFactory : ObjectFactoryView<ListPharmacy>
	{
		public ListPharmacyFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
