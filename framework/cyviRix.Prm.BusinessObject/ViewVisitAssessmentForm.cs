using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ViewVisitAssessmentForm (business object, written from its callers).
	/// </summary>
	public class ViewVisitAssessmentForm : GeneralObject
	{

	}

	public class ViewVisitAssessmentFormFactory : ObjectFactoryView<ViewVisitAssessmentForm>
	{
		public ViewVisitAssessmentFormFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
