using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// RelChargeTicketDiagnosis (business object, written from its callers).
	/// </summary>
	public class RelChargeTicketDiagnosis : GeneralObject
	{
		/// <summary>
		/// The only mapped field on this class.
		/// </summary>
		public string CodeDescription { get { return Get<string>(); } set { Set(value); } }
	}

	public class RelChargeTicketDiagnosisFactory : ObjectFactoryView<RelChargeTicketDiagnosis>
	{
		public RelChargeTicketDiagnosisFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
