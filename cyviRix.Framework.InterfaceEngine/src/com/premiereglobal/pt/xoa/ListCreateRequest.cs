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
	public class ListCreateRequest
	{
		private string submitIdField;

		private ListIdType listIdField;

		private DeliveryItemType[] listContentsField;

		private CreateOptionType createOptionField;

		private bool createOptionFieldSpecified;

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

		public ListIdType ListId
		{
			get
			{
				return this.listIdField;
			}
			set
			{
				this.listIdField = value;
			}
		}

		[XmlArrayItem("DeliveryItemGeneric", typeof(DeliveryItemGenericType), IsNullable = false)]
		[XmlArrayItem("Fax", typeof(FaxType), IsNullable = false)]
		[XmlArrayItem("Fod", typeof(FodType), IsNullable = false)]
		[XmlArrayItem("Internet", typeof(InternetType), IsNullable = false)]
		[XmlArrayItem("List", typeof(ListType), IsNullable = false)]
		[XmlArrayItem("Mbox", typeof(MboxType), IsNullable = false)]
		[XmlArrayItem("SmQuery", typeof(SmQueryType), IsNullable = false)]
		[XmlArrayItem("Sms", typeof(SmsType), IsNullable = false)]
		[XmlArrayItem("Table", typeof(TableType), IsNullable = false)]
		[XmlArrayItem("Telex", typeof(TelexType), IsNullable = false)]
		[XmlArrayItem("Voice", typeof(VoiceType), IsNullable = false)]
		public DeliveryItemType[] ListContents
		{
			get
			{
				return this.listContentsField;
			}
			set
			{
				this.listContentsField = value;
			}
		}

		public CreateOptionType CreateOption
		{
			get
			{
				return this.createOptionField;
			}
			set
			{
				this.createOptionField = value;
			}
		}

		[XmlIgnore]
		public bool CreateOptionSpecified
		{
			get
			{
				return this.createOptionFieldSpecified;
			}
			set
			{
				this.createOptionFieldSpecified = value;
			}
		}
	}
}
