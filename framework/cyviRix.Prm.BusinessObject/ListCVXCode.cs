using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListCVXCode (business object, written from its callers).
	/// </summary>
	public class ListCVXCode : GeneralObject
	{
		public Guid CVXCodeUid { get { return Get<Guid>(); } set { Set(value); } }
		public string CVXFullVaccineName { get { return Get<string>(); } set { Set(value); } }
		public string CVXShortDesc { get { return Get<string>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListCVXCodeFactory : ObjectFactoryView<ListCVXCode>
	{
		/// <summary>
		/// Adds nothing to ObjectFactoryView; the context is passed to the base unchanged.
		/// </summary>
		public ListCVXCodeFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
