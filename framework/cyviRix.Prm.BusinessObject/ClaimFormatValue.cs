using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ClaimFormatValue (business object, written from its callers).
	/// </summary>
	public class ClaimFormatValue : GeneralObject
	{
		/// <summary>
		/// This pairs a ProviderUid with a raw string Value. No related Provider object is exposed.
		/// </summary>
		public Guid ProviderUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Value { get { return Get<string>(); } set { Set(value); } }
	}

	public class ClaimFormatValueFactory : ObjectFactoryView<ClaimFormatValue>
	{
		public ClaimFormatValueFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
