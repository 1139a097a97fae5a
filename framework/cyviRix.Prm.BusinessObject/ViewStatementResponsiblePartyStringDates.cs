using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ViewStatementResponsiblePartyStringDates (business object, written from its callers).
	/// </summary>
	public class ViewStatementResponsiblePartyStringDates : GeneralObject
	{

	}

	public class ViewStatementResponsiblePartyStringDatesFactory : ObjectFactoryView<ViewStatementResponsiblePartyStringDates>
	{
		public ViewStatementResponsiblePartyStringDatesFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
