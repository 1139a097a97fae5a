using System;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// The uid and name of an AR batch created and saved by ARBatch.CreateBatchImmediately (business object helper).
	/// </summary>
	public class ARBatchInfo
	{
		public ARBatchInfo(Guid arBatchUid, string name)
		{
			ARBatchUid = arBatchUid;
			Name = name;
		}

		public Guid ARBatchUid { get; private set; }
		public string Name { get; private set; }
	}
}
