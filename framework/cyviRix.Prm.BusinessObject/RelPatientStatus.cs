using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// RelPatientStatus (business object, written from its callers).
	/// </summary>
	public class RelPatientStatus : GeneralObject
	{
		public Guid PatientStatusUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class RelPatientStatusFactory : ObjectFactoryView<RelPatientStatus>
	{
		public RelPatientStatusFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
