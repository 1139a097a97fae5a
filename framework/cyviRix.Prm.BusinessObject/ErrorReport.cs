using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ErrorReport (business object, written from its callers).
	/// </summary>
	public class ErrorReport : GeneralObject
	{
		public Guid ErrorReportUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ComputerName { get { return Get<string>(); } set { Set(value); } }
		public string Message { get { return Get<string>(); } set { Set(value); } }
		public string Text { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Version and ComputerName are stored as given, with no format applied.
		/// </summary>
		public string Version { get { return Get<string>(); } set { Set(value); } }
	}

	public class ErrorReportFactory : ObjectFactoryView<ErrorReport>
	{
		public ErrorReportFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
