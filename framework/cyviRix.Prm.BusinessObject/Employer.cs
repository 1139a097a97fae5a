using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// Employer (business object, written from its callers).
	/// </summary>
	public class Employer : GeneralObject
	{
		/// <summary>
		/// An employer only links to a Corporation. Its name, address and phones are read through
		/// Corporation.
		/// </summary>
		public Corporation Corporation { get { return GetRelated<Corporation>(); } set { SetRelated(value); } }
		public Guid CorporationUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class EmployerFactory : ObjectFactoryView<Employer>
	{
		public EmployerFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
