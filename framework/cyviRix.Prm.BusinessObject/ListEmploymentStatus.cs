using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListEmploymentStatus (business object, written from its callers).
	/// </summary>
	public class ListEmploymentStatus : GeneralObject
	{
		public Guid EmploymentStatusUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListEmploymentStatusFactory : ObjectFactoryView<ListEmploymentStatus>
	{
		/// <summary>
		/// Adds nothing to ObjectFactoryView; the context is passed to the base unchanged.
		/// </summary>
		public ListEmploymentStatusFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
