using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListSIGQuantityUnitOfMeasure (business object, written from its callers).
	/// </summary>
	public class ListSIGQuantityUnitOfMeasure : GeneralObject
	{
		/// <summary>
		/// Only the key is exposed; no unit name or code is reachable through this type.
		/// </summary>
		public Guid SIGQuantityUnitOfMeasureUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ListSIGQuantityUnitOfMeasureFactory : ObjectFactoryView<ListSIGQuantityUnitOfMeasure>
	{
		public ListSIGQuantityUnitOfMeasureFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
