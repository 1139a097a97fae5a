using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ARBatch (business object, written from its callers).
	/// </summary>
	public class ARBatch : GeneralObject
	{
		public Guid ARBatchUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ARBatchFactory : ObjectFactoryView<ARBatch>
	{
		public ARBatchFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
