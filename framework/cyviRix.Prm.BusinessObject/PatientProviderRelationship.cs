using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// PatientProviderRelationship (business object, written from its callers).
	/// </summary>
	public class PatientProviderRelationship : GeneralObject
	{
		/// <summary>
		/// One patient, provider and care type per row. Nothing here prevents two rows with the
		/// same three uids.
		/// </summary>
		public Guid PatientUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid ProviderCareTypeUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid ProviderUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class PatientProviderRelationshipFactory : ObjectFactoryView<PatientProviderRelationship>
	{
		public PatientProviderRelationshipFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
