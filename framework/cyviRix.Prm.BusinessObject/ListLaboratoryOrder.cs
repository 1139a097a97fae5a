using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListLaboratoryOrder (business object, written from its callers).
	/// </summary>
	public class ListLaboratoryOrder : GeneralObject
	{
		public string LabOrderCode { get { return Get<string>(); } set { Set(value); } }
		public Guid LaboratoryOrderUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Links the order to a ListLaboratory by its LaboratoryUid value rather than through a
		/// related-object property.
		/// </summary>
		public Guid LaboratoryUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListLaboratoryOrderFactory : ObjectFactoryView<ListLaboratoryOrder>
	{
		public ListLaboratoryOrderFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
