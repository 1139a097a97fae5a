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
		public IEntityObjectList<StatementBatch> StatementBatchDetailStatementBatch { get { return GetRelatedList<StatementBatch>(); } }
		public Guid AccountResponsiblePartyUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid FinancialCenterUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class StatementBatchFactory : ObjectFactoryView<StatementBatch>
	{
		public StatementBatchFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
