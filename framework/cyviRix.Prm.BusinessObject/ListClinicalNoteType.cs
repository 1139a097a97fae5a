using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListClinicalNoteType (business object, written from its callers).
	/// </summary>
	public class ListClinicalNoteType : GeneralObject
	{
		public Guid ClinicalNoteTypeUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Only the related ListLOINC is exposed; there is no matching key property in this class.
		/// </summary>
		public ListLOINC LOINC { get { return GetRelated<ListLOINC>(); } set { SetRelated(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListClinicalNoteTypeFactory : ObjectFactoryView<ListClinicalNoteType>
	{
		public ListClinicalNoteTypeFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
