using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// eRxOutbound (business object, written from its callers).
	/// </summary>
	public class eRxOutbound : GeneralObject
	{
		public string Pharmacy { get { return Get<string>(); } set { Set(value); } }
		public bool Processed { get { return Get<bool>(); } set { Set(value); } }
		public RelVisitMedication RelVisitMedication { get { return GetRelated<RelVisitMedication>(); } set { SetRelated(value); } }
		public Guid RelVisitMedicationUid { get { return Get<Guid>(); } set { Set(value); } }
		public string SendResponse { get { return Get<string>(); } set { Set(value); } }
		public bool Successful { get { return Get<bool>(); } set { Set(value); } }
		public Visit Visit { get { return GetRelated<Visit>(); } set { SetRelated(value); } }
	}

	public class eRxOutboundFactory : ObjectFactoryView<eRxOutbound>
	{
		public eRxOutboundFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
