using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// EligibilityRequest (business object, written from its callers).
	/// </summary>
	public class EligibilityRequest : GeneralObject
	{
		public Guid EligibilityStatusUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Error holds free text. EligibilityStatusUid is a bare key with no related object
		/// exposed.
		/// </summary>
		public string Error { get { return Get<string>(); } set { Set(value); } }
	}

	public class EligibilityRequestFactory : ObjectFactoryView<EligibilityRequest>
	{
		public EligibilityRequestFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
