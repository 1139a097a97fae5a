using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListMedication (business object, written from its callers).
	/// </summary>
	public class ListMedication : GeneralObject
	{
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public string RxNorm { get { return Get<string>(); } set { Set(value); } }
		public string Strength { get { return Get<string>(); } set { Set(value); } }
		public string StrengthUnits { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// The lower-case names descdisplay and medid stand as they are; renaming them changes the
		/// members callers bind to.
		/// </summary>
		public string descdisplay { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// medid is an int key, separate from the Guid MedicationUid; this object does not keep the
		/// two in step.
		/// </summary>
		public int medid { get { return Get<int>(); } set { Set(value); } }
		public Guid MedicationUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ListMedicationFactory : ObjectFactoryView<ListMedication>
	{
		public ListMedicationFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
