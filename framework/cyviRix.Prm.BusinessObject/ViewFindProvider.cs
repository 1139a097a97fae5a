using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ViewFindProvider (business object, written from its callers).
	/// </summary>
	[EntityKey("PersonUid")]
	public class ViewFindProvider : GeneralObject
	{
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public string FirstName { get { return Get<string>(); } set { Set(value); } }
		public string LastName { get { return Get<string>(); } set { Set(value); } }
		public string MiddleName { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// The EntityKey attribute names this property by string, so the two must be renamed
		/// together.
		/// </summary>
		public Guid PersonUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ViewFindProviderFactory : ObjectFactoryView<ViewFindProvider>
	{
		public ViewFindProviderFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
