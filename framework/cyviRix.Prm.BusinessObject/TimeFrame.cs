using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// TimeFrame (business object, written from its callers).
	/// </summary>
	public class TimeFrame : GeneralObject
	{
		public string Answer { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// FuzzyDate is the only nullable date here, so a time frame may carry no date at all.
		/// Answer and Value remain text.
		/// </summary>
		public DateTime? FuzzyDate { get { return Get<DateTime?>(); } set { Set(value); } }
		public Guid TimeFrameUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Value { get { return Get<string>(); } set { Set(value); } }
	}

	public class TimeFrameFactory : ObjectFactoryView<TimeFrame>
	{
		public TimeFrameFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
