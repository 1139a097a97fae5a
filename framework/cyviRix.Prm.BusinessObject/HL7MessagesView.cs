using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// HL7MessagesView (business object, written from its callers).
	/// </summary>
	[EntityKey("HL7MessageUid")]
	public class HL7MessagesView : GeneralObject
	{
		public string FieldMappingTable { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// The EntityKey attribute on this class names this property by string, so renaming the
		/// property does not update that attribute.
		/// </summary>
		public Guid HL7MessageUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public string XmlMessage { get { return Get<string>(); } set { Set(value); } }
	}

	public class HL7MessagesViewFactory : ObjectFactoryView<HL7MessagesView>
	{
		public HL7MessagesViewFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
