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
	public class JobCancelResult
	{
		private StatusType statusField;

		private string submitIdField;

		private JobCancelStatusType[] jobCancelStatusField;

		public StatusType Status
		{
			get
			{
				return this.statusField;
			}
			set
			{
				this.statusField = value;
			}
		}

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

		[XmlElement("JobCancelStatus")]
		public JobCancelStatusType[] JobCancelStatus
		{
			get
			{
				return this.jobCancelStatusField;
			}
			set
			{
				this.jobCancelStatusField = value;
			}
		}
	}
}
