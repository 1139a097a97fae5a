using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// Attachment (business object, written from its callers).
	/// </summary>
	public class Attachment : GeneralObject
	{
		/// <summary>
		/// This is an int, so a size above int.MaxValue bytes (about 2 GB) cannot be stored.
		/// </summary>
		public int AttachmentContentSize { get { return Get<int>(); } set { Set(value); } }
		public string AttachmentContentType { get { return Get<string>(); } set { Set(value); } }
		public byte[] AttachmentData { get { return Get<byte[]>(); } set { Set(value); } }
		public AttachmentGroup AttachmentGroup { get { return GetRelated<AttachmentGroup>(); } set { SetRelated(value); } }
		public Guid AttachmentGroupUid { get { return Get<Guid>(); } set { Set(value); } }
		public ListAttachmentHandler AttachmentHandler { get { return GetRelated<ListAttachmentHandler>(); } set { SetRelated(value); } }
		public ListAttachmentType AttachmentType { get { return GetRelated<ListAttachmentType>(); } set { SetRelated(value); } }
		public Guid AttachmentTypeUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid AttachmentUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid CDASectionUid { get { return Get<Guid>(); } set { Set(value); } }
		public int DisplayOrder { get { return Get<int>(); } set { Set(value); } }
		public DateTime FileDate { get { return Get<DateTime>(); } set { Set(value); } }
		public string FileExtension { get { return Get<string>(); } set { Set(value); } }
		public string FileName { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// FileName, FileExtension and FileNameWithExtension are stored separately. Setting one
		/// leaves the others as they were.
		/// </summary>
		public string FileNameWithExtension { get { return Get<string>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public string Notes { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Reading this has a side effect. On a new (Added) attachment with no raw row, the getter
		/// creates a RawAttachment in the same context and links it. Rows in any other state get
		/// null back.
		/// </summary>
		public RawAttachment RawAttachment { get { RawAttachment raw = GetRelated<RawAttachment>(); if (raw == null && RowState == System.Data.DataRowState.Added) RawAttachment = raw = new RawAttachmentFactory(Context).CreateObject(); return raw; } set { SetRelated(value); } }
		public RelAttachmentGroup RelAttachmentGroup { get { return GetRelated<RelAttachmentGroup>(); } set { SetRelated(value); } }
		/// <summary>
		/// The thumbnail is kept apart from AttachmentData and is not derived from it here.
		/// </summary>
		public byte[] ThumbnailAttachmentContent { get { return Get<byte[]>(); } set { Set(value); } }
	}

	public class AttachmentFactory : ObjectFactoryView<Attachment>
	{
		public AttachmentFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
