using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ViewTransmissionOutbound (business object, written from its callers).
	/// </summary>
	public class ViewTransmissionOutbound : GeneralObject
	{
		/// <summary>
		/// Both AQN values are plain strings that the compiler cannot check.
		/// </summary>
		public string CorepointDataExportGeneratorAQN { get { return Get<string>(); } set { Set(value); } }
		public string CorepointSenderAQN { get { return Get<string>(); } set { Set(value); } }
		public Guid TransmissionOutboundUid { get { return Get<Guid>(); } set { Set(value); } }
		public string TransmissionType { get { return Get<string>(); } set { Set(value); } }

		/// <summary>
		/// Holds the same string as TransmissionOutbound.PropertyNames.TransmissionOutboundUid;
		/// keep the two equal when renaming either.
		/// </summary>
		public static class PropertyNames
		{
			public const string TransmissionOutboundUid = "TransmissionOutboundUid";
		}
	}

	public class ViewTransmissionOutboundFactory : ObjectFactoryView<ViewTransmissionOutbound>
	{
		public ViewTransmissionOutboundFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
