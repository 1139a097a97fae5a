using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// MapSource (business object, written from its callers).
	/// </summary>
	public class MapSource : GeneralObject
	{
		public Guid MapSourceUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Notes { get { return Get<string>(); } set { Set(value); } }
	}

	public class MapSourceFactory : ObjectFactoryView<MapSource>
	{
		public MapSourceFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
