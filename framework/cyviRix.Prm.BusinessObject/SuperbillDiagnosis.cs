using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// SuperbillDiagnosis (business object, written from its callers).
	/// </summary>
	public class SuperbillDiagnosis : GeneralObject
	{
		/// <summary>
		/// Code and description are stored as text copies on this row rather than as a link to a
		/// code row.
		/// </summary>
		public string Code10 { get { return Get<string>(); } set { Set(value); } }
		public string CodeDescription { get { return Get<string>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		public Guid SuperbillDiagnosisUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class SuperbillDiagnosisFactory : ObjectFactoryView<SuperbillDiagnosis>
	{
		public SuperbillDiagnosisFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
