using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// SuperbillProcedure (business object, written from its callers).
	/// </summary>
	public class SuperbillProcedure : GeneralObject
	{
		public DateTime DFTGeneratedDateTime { get { return Get<DateTime>(); } set { Set(value); } }
		public decimal PatientBalance { get { return Get<decimal>(); } set { Set(value); } }
	}

	public class SuperbillProcedureFactory : ObjectFactoryView<SuperbillProcedure>
	{
		public SuperbillProcedureFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
