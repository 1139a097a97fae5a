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
	public class JobPauseRequest
	{
		private string submitIdField;

		private JobPauseRequestPause[] pauseField;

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

		[XmlElement("Pause")]
		public JobPauseRequestPause[] Pause
		{
			get
			{
				return this.pauseField;
			}
			set
			{
				this.pauseField = value;
			}
		}
	}
}
