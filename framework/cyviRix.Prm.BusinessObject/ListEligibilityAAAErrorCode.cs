using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListEligibilityAAAErrorCode (business object, written from its callers).
	/// </summary>
	public class ListEligibilityAAAErrorCode : GeneralObject
	{
		/// <summary>
		/// ANSICode is free text here; this class does not check its format or length.
		/// </summary>
		public string ANSICode { get { return Get<string>(); } set { Set(value); } }
		public Guid EligibilityStatusUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ListEligibilityAAAErrorCodeFactory : ObjectFactoryView<ListEligibilityAAAErrorCode>
	{
		public ListEligibilityAAAErrorCodeFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
