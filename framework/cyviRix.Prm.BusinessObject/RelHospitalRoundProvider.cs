using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// RelHospitalRoundProvider (business object, written from its callers).
	/// </summary>
	public class RelHospitalRoundProvider : GeneralObject
	{
		/// <summary>
		/// Only the provider uid is mapped on this link. Nothing here reaches the round it belongs
		/// to.
		/// </summary>
		public Guid ProviderUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class RelHospitalRoundProviderFactory : ObjectFactoryView<RelHospitalRoundProvider>
	{
		public RelHospitalRoundProviderFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
