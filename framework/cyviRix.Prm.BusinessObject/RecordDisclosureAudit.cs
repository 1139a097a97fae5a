using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// RecordDisclosureAudit (business object, written from its callers).
	/// </summary>
	public class RecordDisclosureAudit : GeneralObject
	{
		public Guid RecordDisclosureAuditUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid TransmissionOutboundUid { get { return Get<Guid>(); } set { Set(value); } }
		public Statuss Status { get { return Get<Statuss>(); } set { Set(value); } }
		public DateTime StatusDate { get { return Get<DateTime>(); } set { Set(value); } }

		/// <summary>
		/// The values are explicit and not contiguous; keep them unchanged when adding members.
		/// Pending is 0, the enum's default value.
		/// </summary>
		public enum Statuss
		{
			Pending = 0,
			Transmitted = 2,
			TransmissionError = 500
		}
	}

	public class RecordDisclosureAuditFactory : ObjectFactoryView<RecordDisclosureAudit>
	{
		public RecordDisclosureAuditFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
