using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// RelProcedureDpn (business object, written from its callers).
	/// </summary>
	public class RelProcedureDpn : GeneralObject
	{
		/// <summary>
		/// Every end of this link is a bare uid. The related rows have to be loaded separately by
		/// key.
		/// </summary>
		public Guid DpnGroupUid { get { return Get<Guid>(); } set { Set(value); } }
		public bool ForResultingProcedures { get { return Get<bool>(); } set { Set(value); } }
		public Guid ProcedureUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid UserDefinedTemplateUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class RelProcedureDpnFactory : ObjectFactoryView<RelProcedureDpn>
	{
		public RelProcedureDpnFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
