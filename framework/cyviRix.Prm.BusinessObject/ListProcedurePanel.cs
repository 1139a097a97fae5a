using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListProcedurePanel (business object, written from its callers).
	/// </summary>
	public class ListProcedurePanel : GeneralObject
	{

	}

	public class ListProcedurePanelFactory : ObjectFactoryView<ListProcedurePanel>
	{
		public ListProcedurePanelFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
