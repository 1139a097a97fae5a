using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListLaboratory (business object, written from its callers).
	/// </summary>
	public class ListLaboratory : GeneralObject
	{
		public Guid LaboratoryUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	/// <summary>
	/// Factory view for laboratory rows, constructed over the ObjectContext the caller supplies.
	/// </summary>
	public class ListLaboratoryFactory : ObjectFactoryView<ListLaboratory>
	{
		public ListLaboratoryFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
