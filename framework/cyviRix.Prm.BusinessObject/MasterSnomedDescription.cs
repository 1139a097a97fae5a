using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// MasterSnomedDescription (business object, written from its callers).
	/// </summary>
	public class MasterSnomedDescription : GeneralObject
	{
		public Guid DescriptionUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// This is a string named in lower camel case. Fields.conceptId must spell it exactly the
		/// same.
		/// </summary>
		public string conceptId { get { return Get<string>(); } set { Set(value); } }
		public string term { get { return Get<string>(); } set { Set(value); } }

		public static class Fields
		{
			public const string conceptId = "conceptId";
		}
	}

	public class MasterSnomedDescriptionFactory : ObjectFactoryView<MasterSnomedDescription>
	{
		public MasterSnomedDescriptionFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
