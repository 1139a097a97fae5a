using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListDiagnosis (business object, written from its callers).
	/// </summary>
	public class ListDiagnosis : GeneralObject
	{
		public string DiagnosisCode9 { get { return Get<string>(); } set { Set(value); } }
		public Guid DiagnosisUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public string LongDescription { get { return Get<string>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public string ShortDescription { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Code is separate from DiagnosisCode9, and this class does not derive one from the other.
		/// </summary>
		public string Code { get { return Get<string>(); } set { Set(value); } }
		public string CodeDescription { get { return Get<string>(); } set { Set(value); } }

		public static class Fields
		{
			/// <summary>
			/// Same text as the DiagnosisCode9 property name; renaming either does not update the
			/// other.
			/// </summary>
			public const string DiagnosisCode9 = "DiagnosisCode9";
		}
	}

	public class ListDiagnosisFactory : ObjectFactoryView<ListDiagnosis>
	{
		public ListDiagnosisFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
