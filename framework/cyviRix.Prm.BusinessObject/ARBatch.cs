using System;
using Neo.Core;
using Neo.Framework;
using cyviRix.Framework.Reporting;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ARBatch (business object, written from its callers).
	/// </summary>
	public class ARBatch : GeneralObject
	{
		public Guid ARBatchUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public string Description { get { return Get<string>(); } set { Set(value); } }
		public NeoDate BatchDate { get { return Get<NeoDate>(); } set { Set(value); } }
		public Guid OwnerUid { get { return Get<Guid>(); } set { Set(value); } }
		public bool IsSystemBatch { get { return Get<bool>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }

		/// <summary>A new AR batch named "&lt;date&gt; &lt;name&gt;" (the name the CSV payment import looks a day's batch up by),
		/// in the context, unsaved; the steps are written to the workflow log when one is given.</summary>
		public static ARBatch CreateBatch(ObjectContext objectContext, string name, bool isSystemBatch, NeoDate batchDate, string description, Guid ownerUid, WorkflowLog workflowLog)
		{
			ARBatch batch = new ARBatchFactory(objectContext).CreateObject();
			batch.ARBatchUid = Guid.NewGuid();
			batch.Name = batchDate.ToString() + " " + name;
			batch.Description = description;
			batch.BatchDate = batchDate;
			batch.OwnerUid = ownerUid;
			batch.IsSystemBatch = isSystemBatch;
			batch.LastModifiedDate = DateTime.Now;
			if (workflowLog != null)
				workflowLog.Add("AR batch " + batch.Name + " created.");
			return batch;
		}

		/// <summary>CreateBatch, saved at once; with reuseExisting an existing batch of the same name and day is taken instead.</summary>
		public static ARBatchInfo CreateBatchImmediately(ObjectContext objectContext, string name, bool isSystemBatch, NeoDate batchDate, string description, Guid ownerUid, bool reuseExisting, WorkflowLog workflowLog)
		{
			ARBatch batch = reuseExisting ? new ARBatchFactory(objectContext).FindFirst("Name = {0}", batchDate.ToString() + " " + name) : null;
			if (batch == null)
			{
				batch = CreateBatch(objectContext, name, isSystemBatch, batchDate, description, ownerUid, workflowLog);
				objectContext.SaveChanges();
			}
			return new ARBatchInfo(batch.ARBatchUid, batch.Name);
		}
	}

	public class ARBatchFactory : ObjectFactoryView<ARBatch>
	{
		public ARBatchFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
