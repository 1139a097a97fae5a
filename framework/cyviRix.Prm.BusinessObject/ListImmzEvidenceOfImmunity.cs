using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListImmzEvidenceOfImmunity (business object, written from its callers).
	/// </summary>
	public class ListImmzEvidenceOfImmunity : GeneralObject
	{
		public Guid ImmzEvidenceOfImmunityUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// ConceptCode and ConceptName are read and written independently; nothing here keeps them
		/// in step.
		/// </summary>
		public string ConceptCode { get { return Get<string>(); } set { Set(value); } }
		public string ConceptName { get { return Get<string>(); } set { Set(value); } }
		public string HL7Table0396Code { get { return Get<string>(); } set { Set(value); } }
	}

	/// <summary>
	/// Factory view for evidence-of-immunity rows over the supplied ObjectContext.
	/// </summary>
	public class ListImmzEvidenceOfImmunityFactory : ObjectFactoryView<ListImmzEvidenceOfImmunity>
	{
		public ListImmzEvidenceOfImmunityFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
