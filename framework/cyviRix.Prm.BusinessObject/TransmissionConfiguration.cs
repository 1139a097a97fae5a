using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// TransmissionConfiguration (business object, written from its callers).
	/// </summary>
	public class TransmissionConfiguration : GeneralObject
	{
		public string AdditionalConfigurationXML { get { return Get<string>(); } set { Set(value); } }
		public string AdditionalOutboundXML { get { return Get<string>(); } set { Set(value); } }
		public DateTime AutoQueueLastRun { get { return Get<DateTime>(); } set { Set(value); } }
		public string CorepointClientID { get { return Get<string>(); } set { Set(value); } }
		public string CorepointDownloaderAQN { get { return Get<string>(); } set { Set(value); } }
		public string CorepointMachineID { get { return Get<string>(); } set { Set(value); } }
		public ListIntegrationPartner IntegrationPartner { get { return GetRelated<ListIntegrationPartner>(); } set { SetRelated(value); } }
		public Guid IntegrationPartnerUid { get { return Get<Guid>(); } set { Set(value); } }
		public string RegistrationURL { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// The test and live registration addresses are both plain strings. Nothing in this class
		/// chooses between them based on TestMode.
		/// </summary>
		public bool TestMode { get { return Get<bool>(); } set { Set(value); } }
		public string TestRegistrationURL { get { return Get<string>(); } set { Set(value); } }
		public Guid TransmissionConfigurationUid { get { return Get<Guid>(); } set { Set(value); } }
		public string TransmissionType { get { return Get<string>(); } set { Set(value); } }

		/// <summary>
		/// Column names are held as constants so queries can name TransmissionType without a
		/// literal. Each constant must match its property name exactly.
		/// </summary>
		public static class PropertyNames
		{
			public const string TransmissionType = "TransmissionType";
		}
	}

	public class TransmissionConfigurationFactory : ObjectFactoryView<TransmissionConfiguration>
	{
		public TransmissionConfigurationFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
