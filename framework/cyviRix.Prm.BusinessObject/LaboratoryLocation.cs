using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// LaboratoryLocation (business object, written from its callers).
	/// </summary>
	public class LaboratoryLocation : GeneralObject
	{
		/// <summary>
		/// Only the related Address is exposed; this class has no matching key property for it.
		/// </summary>
		public Address Address1 { get { return GetRelated<Address>(); } set { SetRelated(value); } }
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public bool Inactive { get { return Get<bool>(); } set { Set(value); } }
		public Guid LaboratoryLocationUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid LaboratoryUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// An int, not a bool, so values other than 0 and 1 can be stored.
		/// </summary>
		public int UserDefined { get { return Get<int>(); } set { Set(value); } }
	}

	public class LaboratoryLocationFactory : ObjectFactoryView<LaboratoryLocation>
	{
		public LaboratoryLocationFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
