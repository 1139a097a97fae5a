using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ViewTransmission_AutoDownload (business object, written from its callers).
	/// </summary>
	public class ViewTransmission_AutoDownload : GeneralObject
	{
		/// <summary>
		/// Only the configuration uid and the transmission type are mapped, and no EntityKey
		/// attribute is declared.
		/// </summary>
		public Guid TransmissionConfigurationUid { get { return Get<Guid>(); } set { Set(value); } }
		public string TransmissionType { get { return Get<string>(); } set { Set(value); } }
	}

	public class ViewTransmission_AutoDownloadFactory : ObjectFactoryView<ViewTransmission_AutoDownload>
	{
		public ViewTransmission_AutoDownloadFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
