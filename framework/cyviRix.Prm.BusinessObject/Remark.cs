using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// Remark (business object, written from its callers).
	/// </summary>
	public class Remark : GeneralObject
	{
		public bool BillingType { get { return Get<bool>(); } set { Set(value); } }
		public DateTime CreatedDateTime { get { return Get<DateTime>(); } set { Set(value); } }
		public bool DemographicType { get { return Get<bool>(); } set { Set(value); } }
		public string Message { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// The getter returns null when OwnerType is null. Otherwise it uses the text after
		/// OwnerType's last dot as the table name and loads by OwnerUid. The setter needs a
		/// non-null owner whose first key value is a Guid.
		/// </summary>
		public GeneralObject Owner { get { return OwnerType == null ? null : (GeneralObject)Context.GetObjectFromTable(OwnerType.Substring(OwnerType.LastIndexOf('.') + 1), OwnerUid, null, ObjectContext.LoadRules.ObjectFirst); } set { OwnerUid = (Guid)((object[])value.PrimaryKeyValues)[0]; OwnerType = value.GetType().FullName; } }
		public string OwnerType { get { return Get<string>(); } set { Set(value); } }
		public RemarkType RemarkType { get { return GetRelated<RemarkType>(); } set { SetRelated(value); } }
		public bool SchedulingType { get { return Get<bool>(); } set { Set(value); } }
		public Guid OwnerUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class RemarkFactory : ObjectFactoryView<Remark>
	{
		public RemarkFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
