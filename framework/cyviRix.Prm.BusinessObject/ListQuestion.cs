using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListQuestion (business object, written from its callers).
	/// </summary>
	public class ListQuestion : GeneralObject
	{
		/// <summary>
		/// AnswerGroupUid and HistoryGroupUid are bare Guid links with no related-object accessors
		/// on this type.
		/// </summary>
		public Guid AnswerGroupUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid DescriptionUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Nothing here makes DisplayOrder unique, so two questions may share a value.
		/// </summary>
		public int DisplayOrder { get { return Get<int>(); } set { Set(value); } }
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public Guid HistoryGroupUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public Guid QuestionUid { get { return Get<Guid>(); } set { Set(value); } }
		public string SnomedConceptID { get { return Get<string>(); } set { Set(value); } }

		public static class Fields
		{
			/// <summary>
			/// Equals the ExternalID property name; change both together.
			/// </summary>
			public const string ExternalID = "ExternalID";
		}
	}

	public class ListQuestionFactory : ObjectFactoryView<ListQuestion>
	{
		public ListQuestionFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
