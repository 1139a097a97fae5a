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
	public class JobListRequest
	{
		private string submitIdField;

		private JobListRequestJobListOptions jobListOptionsField;

		private object[] itemsField;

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

		public JobListRequestJobListOptions JobListOptions
		{
			get
			{
				return this.jobListOptionsField;
			}
			set
			{
				this.jobListOptionsField = value;
			}
		}

		[XmlElement("JobId", typeof(JobIdType))]
		[XmlElement("JobListRequestFilters", typeof(JobListRequestFilterType))]
		public object[] Items
		{
			get
			{
				return this.itemsField;
			}
			set
			{
				this.itemsField = value;
			}
		}
	}
}
