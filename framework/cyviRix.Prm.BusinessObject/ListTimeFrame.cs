using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListTimeFrame (business object, written from its callers).
	/// </summary>
	public class ListTimeFrame : GeneralObject
	{
		/// <summary>
		/// AddToDate and UseBirthDate are independent flags, stored as given.
		/// </summary>
		public bool AddToDate { get { return Get<bool>(); } set { Set(value); } }
		public int DefaultValue { get { return Get<int>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public Guid TimeFrameUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// The unit is kept as a string, not an enum, so an unrecognised unit is not caught when it
		/// is set.
		/// </summary>
		public string TimespanUnitType { get { return Get<string>(); } set { Set(value); } }
		public bool UseBirthDate { get { return Get<bool>(); } set { Set(value); } }
	}

	public class ListTimeFrameFactory : ObjectFactoryView<ListTimeFrame>
	{
		public ListTimeFrameFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
