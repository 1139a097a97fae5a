using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// AttachmentGroup (business object, written from its callers).
	/// </summary>
	public class AttachmentGroup : GeneralObject
	{
		/// <summary>
		/// These are the attachments in this group. Attachment.DisplayOrder exists, but this getter
		/// does not sort by it.
		/// </summary>
		public IEntityObjectList<Attachment> AttachmentAttachmentGroup { get { return GetRelatedList<Attachment>(); } }
		public Guid AttachmentGroupUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// This is set independently of each member Attachment's own AttachmentType.
		/// </summary>
		public ListAttachmentType AttachmentType { get { return GetRelated<ListAttachmentType>(); } set { SetRelated(value); } }
		public Guid AttachmentTypeUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public string Notes { get { return Get<string>(); } set { Set(value); } }
	}

	public class AttachmentGroupFactory : ObjectFactoryView<AttachmentGroup>
	{
		public AttachmentGroupFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
