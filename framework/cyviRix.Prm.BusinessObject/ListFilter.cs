using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListFilter (business object, written from its callers).
	/// </summary>
	public class ListFilter : GeneralObject
	{
		public string ReportParameters { get { return Get<string>(); } set { Set(value); } }
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public string Type { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Plain int; this class does not reject zero or negative values.
		/// </summary>
		public int MaxRows { get { return Get<int>(); } set { Set(value); } }
		public bool AllowMaintenance { get { return Get<bool>(); } set { Set(value); } }
		public bool HasSecurity { get { return Get<bool>(); } set { Set(value); } }
		/// <summary>
		/// Independent of HasSecurity; this class does not require a group when HasSecurity is
		/// true.
		/// </summary>
		public Guid SecurityGroupUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Criteria { get { return Get<string>(); } set { Set(value); } }
		public Guid FilterUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }

		public static class Fields
		{
			/// <summary>
			/// Same text as the ExternalID property name; renaming either leaves the other
			/// unchanged.
			/// </summary>
			public const string ExternalID = "ExternalID";
		}
	}

	public class ListFilterFactory : ObjectFactoryView<ListFilter>
	{
		public ListFilterFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
