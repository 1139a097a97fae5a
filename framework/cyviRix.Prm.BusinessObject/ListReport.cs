using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListReport (business object, written from its callers).
	/// </summary>
	public class ListReport : GeneralObject
	{
		public Guid DefaultReportDefinition { get { return Get<Guid>(); } set { Set(value); } }
		public Guid ReportUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ListReportFactory : ObjectFactoryView<ListReport>
	{
		public ListReportFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
