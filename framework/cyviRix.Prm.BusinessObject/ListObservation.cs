using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListObservation (business object, written from its callers).
	/// </summary>
	public class ListObservation : GeneralObject
	{
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public Guid LOINCUid { get { return Get<Guid>(); } set { Set(value); } }
		public ListLaboratoryOrder LaboratoryOrder { get { return GetRelated<ListLaboratoryOrder>(); } set { SetRelated(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public ObservationTypeIDs ObservationTypeID { get { return Get<ObservationTypeIDs>(); } set { Set(value); } }
		public Guid ObservationUid { get { return Get<Guid>(); } set { Set(value); } }
		public IEntityObjectList<RelObservationObservationItem> RelObservationObservationItemObservation { get { return GetRelatedList<RelObservationObservationItem>(); } }

		/// <summary>
		/// The result processors create their reusable result templates under these names and search them as type 2 ("2 for
		/// result"): one type.
		/// </summary>
		public enum ObservationTypeIDs
		{
			Template = 2,
			Result = 2,
			Results = 2,
			ResultDetail = 2,
			LabResults = 2,
			Lab = 2,
			Laboratory = 2,
			OrderedTest = 2,
			CPT = 2,
			Interface = 2
		}
	}

	public class ListObservationFactory : ObjectFactoryView<ListObservation>
	{
		public ListObservationFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
