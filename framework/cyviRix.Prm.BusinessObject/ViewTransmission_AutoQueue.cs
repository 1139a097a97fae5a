using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ViewTransmission_AutoQueue (business object, written from its callers).
	/// </summary>
	public class ViewTransmission_AutoQueue : GeneralObject
	{
		/// <summary>
		/// The generator AQN is a plain string the compiler cannot check; only it and the
		/// configuration uid are mapped.
		/// </summary>
		public string OutboundQueueGeneratorAQN { get { return Get<string>(); } set { Set(value); } }
		public Guid TransmissionConfigurationUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ViewTransmission_AutoQueueFactory : ObjectFactoryView<ViewTransmission_AutoQueue>
	{
		public ViewTransmission_AutoQueueFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
