using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// FinancialCenter (business object, written from its callers).
	/// </summary>
	public class FinancialCenter : GeneralObject
	{
		/// <summary>
		/// Appointment and IFinancialNote carry a FinancialCenterUid but no related FinancialCenter
		/// property.
		/// </summary>
		public Guid FinancialCenterUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	public class FinancialCenterFactory : ObjectFactoryView<FinancialCenter>
	{
		public FinancialCenterFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
