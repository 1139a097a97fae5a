using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListProcedure (business object, written from its callers).
	/// </summary>
	public class ListProcedure : GeneralObject
	{
		public string Code { get { return Get<string>(); } set { Set(value); } }
		public Guid DescriptionUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// A flag read by callers; setting it here does not create an observation order by itself.
		/// </summary>
		public bool GenerateObservationOrder { get { return Get<bool>(); } set { Set(value); } }
		public bool Inactive { get { return Get<bool>(); } set { Set(value); } }
		public bool IsEM { get { return Get<bool>(); } set { Set(value); } }
		public Guid LOINCUid { get { return Get<Guid>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		public string LongDescription { get { return Get<string>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public string Notes { get { return Get<string>(); } set { Set(value); } }
		public Guid ProcedureCodeTypeUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// A related ListProcedureGroup object set by instance, unlike LOINCUid and
		/// ProcedureCodeTypeUid, which are bare Guid links.
		/// </summary>
		public ListProcedureGroup ProcedureGroup { get { return GetRelated<ListProcedureGroup>(); } set { SetRelated(value); } }
		public Guid ProcedureUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ShortDescription { get { return Get<string>(); } set { Set(value); } }
		public string SnomedConceptID { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Stored as an int; compare it with (int)UserDefinedProcedure.No, which is 0.
		/// </summary>
		public int UserDefined { get { return Get<int>(); } set { Set(value); } }

		public enum UserDefinedProcedure
		{
			/// <summary>
			/// No is the only member and takes the implicit value 0; any other UserDefined value
			/// has no name here.
			/// </summary>
			No
		}
	}

	public class ListProcedureFactory : ObjectFactoryView<ListProcedure>
	{
		public ListProcedureFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
