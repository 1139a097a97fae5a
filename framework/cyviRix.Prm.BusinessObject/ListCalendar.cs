using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListCalendar (business object, written from its callers).
	/// </summary>
	public class ListCalendar : GeneralObject
	{

	}

	public class ListCalendarFactory : ObjectFactoryView<ListCalendar>
	{
		public ListCalendarFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
