using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListClaimFormatValueType (business object, written from its callers).
	/// </summary>
	public class ListClaimFormatValueType : GeneralObject
	{
		public Guid ClaimFormatValueTypeUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ListClaimFormatValueTypeFactory : ObjectFactoryView<ListClaimFormatValueType>
	{
		/// <summary>
		/// Adds nothing to ObjectFactoryView; the context goes to the base unchanged.
		/// </summary>
		public ListClaimFormatValueTypeFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
