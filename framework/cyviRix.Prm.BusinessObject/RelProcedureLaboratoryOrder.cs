using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// RelProcedureLaboratoryOrder (business object, written from its callers).
	/// </summary>
	public class RelProcedureLaboratoryOrder : GeneralObject
	{
		public ListLaboratoryOrder LaboratoryOrder { get { return GetRelated<ListLaboratoryOrder>(); } set { SetRelated(value); } }
		public Guid LaboratoryOrderUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Unlike the laboratory order, the procedure end has no uid property here. It is reached
		/// only through the related object.
		/// </summary>
		public ListProcedure Procedure { get { return GetRelated<ListProcedure>(); } set { SetRelated(value); } }
	}

	public class RelProcedureLaboratoryOrderFactory : ObjectFactoryView<RelProcedureLaboratoryOrder>
	{
		public RelProcedureLaboratoryOrderFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
