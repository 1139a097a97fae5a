using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListAppointmentType (business object, written from its callers).
	/// </summary>
	public class ListAppointmentType : GeneralObject
	{
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListAppointmentTypeFactory : ObjectFactoryView<ListAppointmentType>
	{
		public ListAppointmentTypeFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
