using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// VisitRos (business object, written from its callers).
	/// </summary>
	public class VisitRos : GeneralObject
	{
		public bool AllNormalFlag { get { return Get<bool>(); } set { Set(value); } }
		/// <summary>
		/// AllNormalFlag, DenyFlag and IsDelete are independent booleans; this class does not stop
		/// more than one being set at once.
		/// </summary>
		public bool DenyFlag { get { return Get<bool>(); } set { Set(value); } }
		public int DisplayOrder { get { return Get<int>(); } set { Set(value); } }
		public bool IsAddendum { get { return Get<bool>(); } set { Set(value); } }
		public bool IsDelete { get { return Get<bool>(); } set { Set(value); } }
		public bool IsPatientInput { get { return Get<bool>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		public bool NeedToReview { get { return Get<bool>(); } set { Set(value); } }
		public bool ProviderReviewed { get { return Get<bool>(); } set { Set(value); } }
		/// <summary>
		/// System and symptom names and display orders are stored on the row itself; nothing in
		/// this class refreshes them from RosSystemUid or RosSymptomUid.
		/// </summary>
		public string RosSymptomName { get { return Get<string>(); } set { Set(value); } }
		public Guid RosSymptomUid { get { return Get<Guid>(); } set { Set(value); } }
		public int RosSystemDisplayOrder { get { return Get<int>(); } set { Set(value); } }
		public string RosSystemName { get { return Get<string>(); } set { Set(value); } }
		public int RosSystemSystemDisplayOrder { get { return Get<int>(); } set { Set(value); } }
		public Guid RosSystemUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid VisitUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class VisitRosFactory : ObjectFactoryView<VisitRos>
	{
		public VisitRosFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
