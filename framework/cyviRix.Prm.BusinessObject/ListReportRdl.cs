using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListReportRdl (business object, written from its callers).
	/// </summary>
	public class ListReportRdl : GeneralObject
	{

	}

	public class ListReportRdlFactory : ObjectFactoryView<ListReportRdl>
	{
		public ListReportRdlFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
