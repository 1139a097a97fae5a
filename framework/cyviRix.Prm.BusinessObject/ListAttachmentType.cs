using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListAttachmentType (business object, written from its callers).
	/// </summary>
	public class ListAttachmentType : GeneralObject
	{
		public Guid AttachmentTypeUid { get { return Get<Guid>(); } set { Set(value); } }
		public DisplayTypeIDs DisplayTypeID { get { return Get<DisplayTypeIDs>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }

		/// <summary>
		/// C# lets this enum hold numbers outside 0 to 9, so a value read back need not match a
		/// name.
		/// </summary>
		public enum DisplayTypeIDs
		{
			/// <summary>
			/// Values are explicit; if they are stored as numbers, renumbering changes what saved
			/// rows mean.
			/// </summary>
			Normal = 0,
			Document = 1,
			Text = 2,
			Pdf = 3,
			External = 4,
			ExternalApplication = 5,
			CheckBox = 6,
			Hide = 7,
			DoNotDisplay = 8,
			ViewOnlyCertainUser = 9
		}
		public static class Fields
		{
			public const string Name = "Name";
		}
	}

	public class ListAttachmentTypeFactory : ObjectFactoryView<ListAttachmentType>
	{
		public ListAttachmentTypeFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
