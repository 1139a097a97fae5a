using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// StatementBatch (business object, written from its callers).
	/// </summary>
	public class StatementBatch : GeneralObject
	{
		public Guid StatementActionUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// There is no setter. The detail rows are found through the relation, and the list itself
		/// cannot be replaced.
		/// </summary>
		public IEntityObjectList<StatementBatchDetail> StatementBatchDetailStatementBatch { get { return GetRelatedList<StatementBatchDetail>(); } }
	}

	public class StatementBatchFactory : ObjectFactoryView<StatementBatch>
	{
		public StatementBatchFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
