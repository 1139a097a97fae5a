using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ViewFindPatient (business object, written from its callers).
	/// </summary>
	[EntityKey("PersonUid")]
	public class ViewFindPatient : GeneralObject
	{
		public NeoDate Birthdate { get { return Get<NeoDate>(); } set { Set(value); } }
		public string FullName { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// PersonUid is the entity key named by string in the attribute above; rename both together
		/// or the key no longer matches.
		/// </summary>
		public Guid PersonUid { get { return Get<Guid>(); } set { Set(value); } }
		public string MedicalRecordNumber { get { return Get<string>(); } set { Set(value); } }
		public string SocialSecurityNumber { get { return Get<string>(); } set { Set(value); } }
		public string PhoneNumber { get { return Get<string>(); } set { Set(value); } }
	}

	public class ViewFindPatientFactory : ObjectFactoryView<ViewFindPatient>
	{
		public ViewFindPatientFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
