using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ViewStatementResponsiblePartyStringDatesbyFinancialCenter (business object, written from its callers).
	/// </summary>
	public class ViewStatementResponsiblePartyStringDatesbyFinancialCenter : GeneralObject
	{

	}

	public class ViewStatementResponsiblePartyStringDatesbyFinancialCenterFactory : ObjectFactoryView<ViewStatementResponsiblePartyStringDatesbyFinancialCenter>
	{
		public ViewStatementResponsiblePartyStringDatesbyFinancialCenterFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
