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

		public enum ObservationTypeIDs
		{
			Template = 1,
			Result = 2,
			Results = 2,
			ResultDetail = 3,
			LabResults = 4,
			Lab = 5,
			Laboratory = 5,
			OrderedTest = 6,
			CPT = 7,
			Interface = 8
		}
	}

	public class ListObservationFactory : ObjectFactoryView<ListObservation>
	{
		public ListObservationFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
