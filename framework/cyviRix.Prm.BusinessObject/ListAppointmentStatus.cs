using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListAppointmentStatus (business object, written from its callers).
	/// </summary>
	public class ListAppointmentStatus : GeneralObject
	{
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListAppointmentStatusFactory : ObjectFactoryView<ListAppointmentStatus>
	{
		/// <summary>
		/// Adds nothing to ObjectFactoryView; the context goes to the base unchanged.
		/// </summary>
		public ListAppointmentStatusFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
