using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ViewMasterProcedure (business object, written from its callers).
	/// </summary>
	public class ViewMasterProcedure : GeneralObject
	{
		/// <summary>
		/// Only MasterProcedureUid is mapped, and no EntityKey attribute is declared for this view.
		/// </summary>
		public Guid MasterProcedureUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ViewMasterProcedureFactory : ObjectFactoryView<ViewMasterProcedure>
	{
		public ViewMasterProcedureFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
