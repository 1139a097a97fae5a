using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListNegationReason (business object, written from its callers).
	/// </summary>
	public class ListNegationReason : GeneralObject
	{
		public Guid DescriptionUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public Guid NegationReasonUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// The SNOMED concept id is stored as text rather than a number, so compare it as a string.
		/// </summary>
		public string SnomedConceptID { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListNegationReasonFactory : ObjectFactoryView<ListNegationReason>
	{
		public ListNegationReasonFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
