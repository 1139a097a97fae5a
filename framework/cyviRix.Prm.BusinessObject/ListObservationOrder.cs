using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListObservationOrder (business object, written from its callers).
	/// </summary>
	public class ListObservationOrder : GeneralObject
	{

		public enum ResultStatusIDs
		{
			Ordered = 1,
			Sent = 2,
			/// <summary>
			/// InProcess shares the value 2 with Sent, so both names map to one stored number.
			/// </summary>
			InProcess = 2,
			Preliminary = 3,
			Incomplete = 4,
			OrderReceived = 5,
			Performed = 6,
			Final = 7,
			Amended = 8,
			NeedReview = 9,
			Reviewed = 10,
			Cancelled = 11
		}
		public enum UrgentType
		{
			/// <summary>
			/// Values start at 1, so 0 is not a member of either enum.
			/// </summary>
			STAT = 1,
			Routine = 2,
			Rush = 3
		}
	}

	public class ListObservationOrderFactory : ObjectFactoryView<ListObservationOrder>
	{
		public ListObservationOrderFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
