using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ViewTransmissionOutbound_ReadyToSend (business object, written from its callers).
	/// </summary>
	public class ViewTransmissionOutbound_ReadyToSend : GeneralObject
	{
		/// <summary>
		/// Only the outbound uid and the transmission type are mapped, and no EntityKey attribute
		/// is declared.
		/// </summary>
		public Guid TransmissionOutboundUid { get { return Get<Guid>(); } set { Set(value); } }
		public string TransmissionType { get { return Get<string>(); } set { Set(value); } }
	}

	public class ViewTransmissionOutbound_ReadyToSendFactory : ObjectFactoryView<ViewTransmissionOutbound_ReadyToSend>
	{
		public ViewTransmissionOutbound_ReadyToSendFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
