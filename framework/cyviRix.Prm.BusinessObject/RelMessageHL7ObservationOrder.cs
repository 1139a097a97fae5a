using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// RelMessageHL7ObservationOrder (business object, written from its callers).
	/// </summary>
	public class RelMessageHL7ObservationOrder : GeneralObject
	{
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		/// <summary>
		/// The related message. MessageUid below holds the same link's key as a plain column, and
		/// the two are set through separate properties.
		/// </summary>
		public MessageHL7 Message { get { return GetRelated<MessageHL7>(); } set { SetRelated(value); } }
		public Guid MessageUid { get { return Get<Guid>(); } set { Set(value); } }
		public ObservationOrder ObservationOrder { get { return GetRelated<ObservationOrder>(); } set { SetRelated(value); } }
		public Guid ObservationOrderUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// The link row's own key, separate from the two uids it joins.
		/// </summary>
		public Guid RelMessageHL7ObservationOrderUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class RelMessageHL7ObservationOrderFactory : ObjectFactoryView<RelMessageHL7ObservationOrder>
	{
		public RelMessageHL7ObservationOrderFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
