using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// PatientCareManagementLog (business object, written from its callers).
	/// </summary>
	public class PatientCareManagementLog : GeneralObject
	{
		/// <summary>
		/// One logged block of care time for a patient. IntegrationPartnerUid and ProviderUid are
		/// plain Guids with no related objects, so callers resolve them through their own
		/// factories.
		/// </summary>
		public Guid IntegrationPartnerUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// IsCCM and IsCPO are separate flags, so a row may have both, either or neither set.
		/// </summary>
		public bool IsCCM { get { return Get<bool>(); } set { Set(value); } }
		public bool IsCPO { get { return Get<bool>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		public DateTime LogDate { get { return Get<DateTime>(); } set { Set(value); } }
		/// <summary>
		/// Whole minutes only, so any fraction of a minute has to be rounded before it is stored.
		/// </summary>
		public int LogMinutes { get { return Get<int>(); } set { Set(value); } }
		public Guid LoggedFromMessageUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid PatientUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid ProviderUid { get { return Get<Guid>(); } set { Set(value); } }
		public bool Received { get { return Get<bool>(); } set { Set(value); } }
	}

	public class PatientCareManagementLogFactory : ObjectFactoryView<PatientCareManagementLog>
	{
		public PatientCareManagementLogFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
