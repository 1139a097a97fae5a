using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace cyviRix.Framework.InterfaceEngine.com.premiereglobal.pt.xoa
{
	[XmlType(AnonymousType = true, Namespace = "http://premconn.premiereconnect.com/2007/02")]
	[Serializable]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[GeneratedCode("System.Xml", "4.0.30319.18047")]
	public class JobSubmitRequest
	{
		private string submitIdField;

		private DocumentType[] documentSetField;

		private MessageType[] messageField;

		public string SubmitId
		{
			get
			{
				return this.submitIdField;
			}
			set
			{
				this.submitIdField = value;
			}
		}

		[XmlArrayItem("Document", IsNullable = false)]
		public DocumentType[] DocumentSet
		{
			get
			{
				return this.documentSetField;
			}
			set
			{
				this.documentSetField = value;
			}
		}

		[XmlElement("Message")]
		public MessageType[] Message
		{
			get
			{
				return this.messageField;
			}
			set
			{
				this.messageField = value;
			}
		}
	}
}
