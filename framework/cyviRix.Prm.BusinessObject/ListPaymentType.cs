using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListPaymentType (business object, written from its callers).
	/// </summary>
	public class ListPaymentType : GeneralObject
	{
		public Guid PaymentTypeUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ListPaymentTypeFactory : ObjectFactoryView<ListPaymentType>
	{
		public ListPaymentTypeFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
