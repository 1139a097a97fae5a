using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// MessageVaccineAdministration (business object, written from its callers).
	/// </summary>
	[EntityKey("MessageUid")]
	public class MessageVaccineAdministration : GeneralObject
	{
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		/// <summary>
		/// Row key, per EntityKey, so there is at most one row per message uid.
		/// </summary>
		public Guid MessageUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Note { get { return Get<string>(); } set { Set(value); } }

		/// <summary>
		/// A literal uid like MessageHL7.MessageType. Guid has no const form.
		/// </summary>
		public static readonly Guid MessageType = new Guid("5C1E4A0B-7D2F-4E8A-9B61-0A3F2D7C8E13");
	}

	public class MessageVaccineAdministrationFactory : ObjectFactoryView<MessageVaccineAdministration>
	{
		public MessageVaccineAdministrationFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
