using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListServiceSiteType (business object, written from its callers).
	/// </summary>
	public class ListServiceSiteType : GeneralObject
	{
		/// <summary>
		/// ANSICode, ExternalID and Name are separate strings, and none is derived from another.
		/// </summary>
		public string ANSICode { get { return Get<string>(); } set { Set(value); } }
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public bool Inactive { get { return Get<bool>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public Guid ServiceSiteTypeUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// An int rather than a bool, matching ListProcedure.UserDefined.
		/// </summary>
		public int UserDefined { get { return Get<int>(); } set { Set(value); } }
	}

	public class ListServiceSiteTypeFactory : ObjectFactoryView<ListServiceSiteType>
	{
		public ListServiceSiteTypeFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
