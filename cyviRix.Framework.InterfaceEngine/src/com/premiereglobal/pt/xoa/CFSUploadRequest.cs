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
	public class CFSUploadRequest
	{
		private string submitIdField;

		private string relativePathField;

		private DocDataType fileDataField;

		private bool replaceExistingField;

		private bool replaceExistingFieldSpecified;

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

		public string RelativePath
		{
			get
			{
				return this.relativePathField;
			}
			set
			{
				this.relativePathField = value;
			}
		}

		public DocDataType FileData
		{
			get
			{
				return this.fileDataField;
			}
			set
			{
				this.fileDataField = value;
			}
		}

		public bool ReplaceExisting
		{
			get
			{
				return this.replaceExistingField;
			}
			set
			{
				this.replaceExistingField = value;
			}
		}

		[XmlIgnore]
		public bool ReplaceExistingSpecified
		{
			get
			{
				return this.replaceExistingFieldSpecified;
			}
			set
			{
				this.replaceExistingFieldSpecified = value;
			}
		}
	}
}
