using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// CCDAMapImportMedication (business object, written from its callers).
	/// </summary>
	public class CCDAMapImportMedication : GeneralObject
	{
		public string classid { get { return Get<string>(); } set { Set(value); } }
		public string gcnseqno { get { return Get<string>(); } set { Set(value); } }
		public string hicl { get { return Get<string>(); } set { Set(value); } }
		public string medid { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// This is a nullable int kept beside the string medid. The two are separate columns, and
		/// setting one leaves the other unchanged.
		/// </summary>
		public int? medidNull { get { return Get<int?>(); } set { Set(value); } }
		public string mnid { get { return Get<string>(); } set { Set(value); } }
	}

	public class CCDAMapImportMedicationFactory : ObjectFactoryView<CCDAMapImportMedication>
	{
		public CCDAMapImportMedicationFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
