using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// PersonContact (business object, written from its callers).
	/// </summary>
	public class PersonContact : GeneralObject
	{
		public Guid ContactPersonUid { get { return Get<Guid>(); } set { Set(value); } }
		public Person ContactPerson { get { return GetRelated<Person>(); } set { SetRelated(value); } }
		public ListRelationship Relationship { get { return GetRelated<ListRelationship>(); } set { SetRelated(value); } }

		/// <summary>
		/// The column name of the owning person, for query text. The class itself exposes only
		/// ContactPersonUid and ContactPerson.
		/// </summary>
		public static class PropertyNames
		{
			public const string PersonUid = "PersonUid";
		}
	}

	public class PersonContactFactory : ObjectFactoryView<PersonContact>
	{
		public PersonContactFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
