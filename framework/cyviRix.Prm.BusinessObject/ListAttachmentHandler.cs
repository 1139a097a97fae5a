using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListAttachmentHandler (business object, written from its callers).
	/// </summary>
	public class ListAttachmentHandler : GeneralObject
	{
		public Guid AttachmentHandlerUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ViewerAQN { get { return Get<string>(); } set { Set(value); } }
		public string PrinterAQN { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// A plain string; this class does not check it as a pattern or against any file name.
		/// </summary>
		public string FileNameWildcard { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListAttachmentHandlerFactory : ObjectFactoryView<ListAttachmentHandler>
	{
		public ListAttachmentHandlerFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
