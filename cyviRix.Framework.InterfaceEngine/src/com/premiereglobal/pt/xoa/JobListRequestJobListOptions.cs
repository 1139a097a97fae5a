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
	public class JobListRequestJobListOptions
	{
		private bool useBase64Field;

		private bool useBase64FieldSpecified;

		private bool useBinaryField;

		private bool useBinaryFieldSpecified;

		private ExtDataFilterTypeExtSegmentFilter[] includeExtendedJobDataField;

		public bool UseBase64
		{
			get
			{
				return this.useBase64Field;
			}
			set
			{
				this.useBase64Field = value;
			}
		}

		[XmlIgnore]
		public bool UseBase64Specified
		{
			get
			{
				return this.useBase64FieldSpecified;
			}
			set
			{
				this.useBase64FieldSpecified = value;
			}
		}

		public bool UseBinary
		{
			get
			{
				return this.useBinaryField;
			}
			set
			{
				this.useBinaryField = value;
			}
		}

		[XmlIgnore]
		public bool UseBinarySpecified
		{
			get
			{
				return this.useBinaryFieldSpecified;
			}
			set
			{
				this.useBinaryFieldSpecified = value;
			}
		}

		[XmlArrayItem("ExtSegmentFilter", IsNullable = false)]
		public ExtDataFilterTypeExtSegmentFilter[] IncludeExtendedJobData
		{
			get
			{
				return this.includeExtendedJobDataField;
			}
			set
			{
				this.includeExtendedJobDataField = value;
			}
		}
	}
}
