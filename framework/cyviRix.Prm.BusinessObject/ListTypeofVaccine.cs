using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListTypeofVaccine (business object, written from its callers).
	/// </summary>
	public class ListTypeofVaccine : GeneralObject
	{
		public ListCVXCode CVXCode { get { return GetRelated<ListCVXCode>(); } set { SetRelated(value); } }
		/// <summary>
		/// A second related ListCVXCode, held apart from CVXCode; the two can point at different
		/// rows or at the same one.
		/// </summary>
		public ListCVXCode CVXCodeUnspecified { get { return GetRelated<ListCVXCode>(); } set { SetRelated(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public Guid TypeofVaccineUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ListTypeofVaccineFactory : ObjectFactoryView<ListTypeofVaccine>
	{
		public ListTypeofVaccineFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
