using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListCQM (business object, written from its callers).
	/// </summary>
	public class ListCQM : GeneralObject
	{
		public Guid CQMUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// MeasureUID is a string, unlike the Guid-typed CQMUid above.
		/// </summary>
		public string MeasureUID { get { return Get<string>(); } set { Set(value); } }
		public string CMS { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListCQMFactory : ObjectFactoryView<ListCQM>
	{
		public ListCQMFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
