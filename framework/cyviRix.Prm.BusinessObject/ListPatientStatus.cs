using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListPatientStatus (business object, written from its callers).
	/// </summary>
	public class ListPatientStatus : GeneralObject
	{
		/// <summary>
		/// No Guid key is exposed; ExternalID and Name are the only fields on this type.
		/// </summary>
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListPatientStatusFactory : ObjectFactoryView<ListPatientStatus>
	{
		public ListPatientStatusFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
