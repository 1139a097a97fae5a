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
		public Guid ReportRdlUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid ReportUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Holds the whole report definition as text; ReportUid links it to the report it belongs
		/// to.
		/// </summary>
		public string ReportDefinition { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListReportRdlFactory : ObjectFactoryView<ListReportRdl>
	{
		public ListReportRdlFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
