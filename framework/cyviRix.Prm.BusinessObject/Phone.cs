using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// Phone (business object, written from its callers).
	/// </summary>
	public class PhoneBase : GeneralObject
	{
		public string PhoneNumber { get { return Get<string>(); } set { Set(value); } }
		public bool IsComplete { get { return Get<bool>(); } set { Set(value); } }
		public string PhoneType { get { return Get<string>(); } set { Set(value); } }
		public Guid PhoneTypeUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class Phone : PhoneBase
	{

	}

	public class PhoneFactory : ObjectFactoryView<Phone>
	{
		public PhoneFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
