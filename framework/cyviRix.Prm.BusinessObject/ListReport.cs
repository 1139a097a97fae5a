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
		public string Name { get { return Get<string>(); } set { Set(value); } }

		/// <summary>The report definition (RDL) the report prints with, chosen by SetReportDefinition.</summary>
		public ListReportRdl ReportRdl { get; private set; }

		public void SetReportDefinition(Guid reportRdlUid)
		{
			ReportRdl = new ListReportRdlFactory(Context).FindObject(reportRdlUid);
			if (ReportRdl == null)
				throw new InvalidOperationException("No report definition " + reportRdlUid + " for report " + ReportUid);
		}
	}

	public class ListReportFactory : ObjectFactoryView<ListReport>
	{
		public ListReportFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
