using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// eEnrollmentsOutbound (business object, written from its callers).
	/// </summary>
	public class eEnrollmentsOutbound : GeneralObject
	{
		public string ErrorStatus { get { return Get<string>(); } set { Set(value); } }
		public string RequestXML { get { return Get<string>(); } set { Set(value); } }
		public DateTime TransmitDate { get { return Get<DateTime>(); } set { Set(value); } }
		public string TransmitStatus { get { return Get<string>(); } set { Set(value); } }
		public int TransmitStatusID { get { return Get<int>(); } set { Set(value); } }
		public Guid PatientUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ResponseXML { get { return Get<string>(); } set { Set(value); } }

		/// <summary>
		/// Members have implicit values, DelegateSuccess 0 and Exception 1; reordering or inserting
		/// members shifts the numbers any int is compared against.
		/// </summary>
		public enum enumTransmitStatus
		{
			DelegateSuccess,
			Exception
		}
	}

	public class eEnrollmentsOutboundFactory : ObjectFactoryView<eEnrollmentsOutbound>
	{
		public eEnrollmentsOutboundFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
