using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// An application server instance; the job engine's row (Type 'JobEngine') admits one engine per database (business object, written from its callers).
	/// </summary>
	public class ListAppServer : GeneralObject
	{
		public string Type { get { return Get<string>(); } set { Set(value); } }
		public string AppServerName { get { return Get<string>(); } set { Set(value); } }
		public int Port { get { return Get<int>(); } set { Set(value); } }
		public string DBServerName { get { return Get<string>(); } set { Set(value); } }
		public string DBName { get { return Get<string>(); } set { Set(value); } }
		public string AppServiceName { get { return Get<string>(); } set { Set(value); } }
		public string InstallPath { get { return Get<string>(); } set { Set(value); } }
		public string Version { get { return Get<string>(); } set { Set(value); } }
		public DateTime LastConnectedDate { get { return Get<DateTime>(); } set { Set(value); } }
	}

	public class ListAppServerFactory : ObjectFactoryView<ListAppServer>
	{
		public ListAppServerFactory(ObjectContext context) : base(context)
		{
		}
	}
}
