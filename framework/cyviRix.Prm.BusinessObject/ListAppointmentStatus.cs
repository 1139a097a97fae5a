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

	}

	public class ListAppointmentStatusFactory : ObjectFactoryView<ListAppointmentStatus>
	{
		public ListAppointmentStatusFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
