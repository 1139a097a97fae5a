using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ViewTransmissionData_ToProcess (business object, written from its callers).
	/// </summary>
	public class ViewTransmissionData_ToProcess : GeneralObject
	{
		/// <summary>
		/// The AQN value is a plain string, so a wrong or stale value cannot be caught by the
		/// compiler.
		/// </summary>
		public string CorepointDownloadProcessorAQN { get { return Get<string>(); } set { Set(value); } }
		public Guid TransmissionConfigurationUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid TransmissionDataUid { get { return Get<Guid>(); } set { Set(value); } }
		public string TransmissionType { get { return Get<string>(); } set { Set(value); } }
	}

	public class ViewTransmissionData_ToProcessFactory : ObjectFactoryView<ViewTransmissionData_ToProcess>
	{
		public ViewTransmissionData_ToProcessFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
