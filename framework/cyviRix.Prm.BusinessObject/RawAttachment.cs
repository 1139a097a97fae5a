using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// RawAttachment (business object, written from its callers).
	/// </summary>
	public class RawAttachment : GeneralObject
	{
		public byte[] AttachmentContent { get { return Get<byte[]>(); } set { Set(value); } }
	}

	public class RawAttachmentFactory : ObjectFactoryView<RawAttachment>
	{
		public RawAttachmentFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
