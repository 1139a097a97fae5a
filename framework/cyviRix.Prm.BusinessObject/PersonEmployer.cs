using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// PersonEmployer (business object, written from its callers).
	/// </summary>
	public class PersonEmployer : GeneralObject
	{
		public Employer Employer { get { return GetRelated<Employer>(); } set { SetRelated(value); } }
		public Guid EmployerUid { get { return Get<Guid>(); } set { Set(value); } }
		public ListEmploymentStatus EmploymentStatus { get { return GetRelated<ListEmploymentStatus>(); } set { SetRelated(value); } }
		public Person Person { get { return GetRelated<Person>(); } set { SetRelated(value); } }
		/// <summary>
		/// A null start or end means open-ended. Person.GetEmployer treats both bounds as
		/// inclusive.
		/// </summary>
		public DateTime? StartDateNull { get { return Get<DateTime?>(); } set { Set(value); } }
		public DateTime? EndDateNull { get { return Get<DateTime?>(); } set { Set(value); } }
		public Guid PersonEmployerUid { get { return Get<Guid>(); } set { Set(value); } }

		/// <summary>
		/// Query column for the owning person. The row itself exposes that person only through the
		/// Person relation.
		/// </summary>
		public static class PropertyNames
		{
			public const string PersonUid = "PersonUid";
		}
	}

	public class PersonEmployerFactory : ObjectFactoryView<PersonEmployer>
	{
		public PersonEmployerFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
