using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// PracticeSettings (business object, written from its callers).
	/// </summary>
	public class PracticeSettings : GeneralObject
	{
		public Guid DefaultSystemARBatchOwnerUid { get { return Get<Guid>(); } set { Set(value); } }
		public Address MainAddress { get { return GetRelated<Address>(); } set { SetRelated(value); } }
		public Phone MainPhone { get { return GetRelated<Phone>(); } set { SetRelated(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public Guid PayToServiceSiteUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid RouteDocumentFaxSendErrorToUserGroupUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid RxReportRdlUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid ScheduleIIRxReportRdlUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Nullable, so "not set" stays distinct from false.
		/// </summary>
		public bool? StatementsByFinancialCenterNull { get { return Get<bool?>(); } set { Set(value); } }

		/// <summary>The practice's settings row (the first one); none gives null, or an exception when throwIfMissing.</summary>
		public static PracticeSettings GetPracticeSettings(ObjectContext objectContext, bool throwIfMissing)
		{
			// Loads every row to take the first one. With several rows, which one is returned
			// follows the order the factory gives.
			IEntityObjectList<PracticeSettings> settings = new PracticeSettingsFactory(objectContext).FindAllObjects();
			// Only an empty result together with throwIfMissing throws. More than one row never
			// does.
			if (settings.Count == 0 && throwIfMissing)
				throw new InvalidOperationException("No PracticeSettings row is defined.");
			return settings.Count == 0 ? null : settings[0];
		}
	}

	public class PracticeSettingsFactory : ObjectFactoryView<PracticeSettings>
	{
		public PracticeSettingsFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
