using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListPatientClass (business object, written from its callers).
	/// </summary>
	public class ListPatientClass : GeneralObject
	{
		/// <summary>
		/// ExternalID is a string kept beside the PatientClassUid key; nothing here ties one to the
		/// other.
		/// </summary>
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public Guid PatientClassUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ListPatientClassFactory : ObjectFactoryView<ListPatientClass>
	{
		public ListPatientClassFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
