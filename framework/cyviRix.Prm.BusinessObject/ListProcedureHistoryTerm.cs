using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListProcedureHistoryTerm (business object, written from its callers).
	/// </summary>
	public class ListProcedureHistoryTerm : GeneralObject
	{
		/// <summary>
		/// The group link is held as a bare Guid; no related-object property resolves it on this
		/// type.
		/// </summary>
		public Guid HistoryGroupUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public Guid ProcedureHistoryTermUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ListProcedureHistoryTermFactory : ObjectFactoryView<ListProcedureHistoryTerm>
	{
		public ListProcedureHistoryTermFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
