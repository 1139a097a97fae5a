using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// Superbill (business object, written from its callers).
	/// </summary>
	public class Superbill : GeneralObject
	{
		public Guid AppointmentUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Both the related provider and ClaimingProviderUid below are mapped. Patient and
		/// PatientUid form the same kind of pair.
		/// </summary>
		public Provider ClaimingProvider { get { return GetRelated<Provider>(); } set { SetRelated(value); } }
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Balances are decimal so currency amounts stay exact. The insurance and patient shares
		/// are held apart.
		/// </summary>
		public decimal InsuranceBalance { get { return Get<decimal>(); } set { Set(value); } }
		public Patient Patient { get { return GetRelated<Patient>(); } set { SetRelated(value); } }
		public decimal PatientBalance { get { return Get<decimal>(); } set { Set(value); } }
		public Guid PatientUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// These are the procedure lines of this superbill. With no setter, the list cannot be
		/// replaced.
		/// </summary>
		public IEntityObjectList<SuperbillProcedure> SuperbillProcedureSuperbill { get { return GetRelatedList<SuperbillProcedure>(); } }
		public Guid SuperbillStatusUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid SuperbillUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid VisitUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid ClaimingProviderUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid ARBatchUid { get { return Get<Guid>(); } set { Set(value); } }
		public DateTime DateOfService { get { return Get<DateTime>(); } set { Set(value); } }
		public Guid CareTypeUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// The month is a free-form string, and nothing here fixes its format.
		/// </summary>
		public string CareManagementLogMonth { get { return Get<string>(); } set { Set(value); } }
	}

	public class SuperbillFactory : ObjectFactoryView<Superbill>
	{
		public SuperbillFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
