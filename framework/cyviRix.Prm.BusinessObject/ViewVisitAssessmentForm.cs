using System;
using Neo.Core;
using Neo.Framework;
using System.Xml;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ViewVisitAssessmentForm (business object, written from its callers).
	/// </summary>
	public class ViewVisitAssessmentForm : GeneralObject
	{
		/// <summary>
		/// Builds a new document on each read. Null or empty text gives an empty document, and
		/// malformed text makes LoadXml throw XmlException.
		/// </summary>
		public XmlDocument XmlData { get { var xml = new XmlDocument(); string text = Get<string>(); if (!string.IsNullOrEmpty(text)) xml.LoadXml(text); return xml; } }
	}

	public class ViewVisitAssessmentFormFactory : ObjectFactoryView<ViewVisitAssessmentForm>
	{
		public ViewVisitAssessmentFormFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
