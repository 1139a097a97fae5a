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
		public string Owner { get { return Get<string>(); } set { Set(value); } }
		public string OwnerType { get { return Get<string>(); } set { Set(value); } }
		public RemarkType RemarkType { get { return GetRelated<RemarkType>(); } set { SetRelated(value); } }
		public bool SchedulingType { get { return Get<bool>(); } set { Set(value); } }
	}

	public class RemarkFactory : ObjectFactoryView<Remark>
	{
		public RemarkFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
