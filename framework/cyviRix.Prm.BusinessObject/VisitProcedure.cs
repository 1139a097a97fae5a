using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// VisitProcedure (business object, written from its callers).
	/// </summary>
	public class VisitProcedure : GeneralObject
	{
		public string Code { get { return Get<string>(); } set { Set(value); } }
		public int DisplayOrder { get { return Get<int>(); } set { Set(value); } }
		public Guid DpnGroupUid { get { return Get<Guid>(); } set { Set(value); } }
		public string DpnXml { get { return Get<string>(); } set { Set(value); } }
		public bool IsPerformed { get { return Get<bool>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public Guid NegationReasonUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Notes { get { return Get<string>(); } set { Set(value); } }
		public ListProcedure Procedure { get { return GetRelated<ListProcedure>(); } set { SetRelated(value); } }
		public Guid ProcedureModifier1Uid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid ProcedureUid { get { return Get<Guid>(); } set { Set(value); } }
		public int Unit { get { return Get<int>(); } set { Set(value); } }
		/// <summary>
		/// The XML fields are plain strings; this class neither parses nor validates them when they
		/// are set.
		/// </summary>
		public string UserDefinedProcedureNoteXml { get { return Get<string>(); } set { Set(value); } }
		public ListUserDefinedTemplate UserDefinedTemplate { get { return GetRelated<ListUserDefinedTemplate>(); } set { SetRelated(value); } }
		public Guid UserDefinedTemplateUid { get { return Get<Guid>(); } set { Set(value); } }
		public Visit Visit { get { return GetRelated<Visit>(); } set { SetRelated(value); } }
		public Guid VisitProcedureUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid VisitUid { get { return Get<Guid>(); } set { Set(value); } }

		/// <summary>Points the visit procedure at the list procedure and copies its code.</summary>
		public void SetProcedure(ListProcedure procedure)
		{
			Procedure = procedure;
			// Code is copied once, so a later change to the list procedure's code is not reflected
			// here. A null procedure makes this line throw NullReferenceException after the
			// assignment above has already run.
			Code = procedure.Code;
		}
	}

	public class VisitProcedureFactory : ObjectFactoryView<VisitProcedure>
	{
		public VisitProcedureFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
