using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ViewProvider (business object, written from its callers).
	/// </summary>
	[EntityKey("PersonUid")]
	public class ViewProvider : GeneralObject
	{
		public string FirstName { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// IsActiveUser is typed int, not bool, so callers compare numbers; this class does not fix
		/// which values it takes.
		/// </summary>
		public int IsActiveUser { get { return Get<int>(); } set { Set(value); } }
		public string LastName { get { return Get<string>(); } set { Set(value); } }
		public Guid PersonUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ViewProviderFactory : ObjectFactoryView<ViewProvider>
	{
		public ViewProviderFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
