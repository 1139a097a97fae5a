using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListEthnicity (business object, written from its callers).
	/// </summary>
	public class ListEthnicity : GeneralObject
	{
		public Guid EthnicityUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// ANSICode and ExternalID are separate strings, and neither is derived from the other
		/// here.
		/// </summary>
		public string ANSICode { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListEthnicityFactory : ObjectFactoryView<ListEthnicity>
	{
		public ListEthnicityFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
