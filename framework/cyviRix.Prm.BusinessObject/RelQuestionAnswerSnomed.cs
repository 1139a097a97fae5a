using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// RelQuestionAnswerSnomed (business object, written from its callers).
	/// </summary>
	public class RelQuestionAnswerSnomed : GeneralObject
	{
		/// <summary>
		/// The concept id is kept as a string next to the description uid. The two are set
		/// independently, and nothing here checks that they agree.
		/// </summary>
		public string AnswerSnomedConceptID { get { return Get<string>(); } set { Set(value); } }
		public Guid AnswerSnomedDescriptionUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid AnswerUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid QuestionUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class RelQuestionAnswerSnomedFactory : ObjectFactoryView<RelQuestionAnswerSnomed>
	{
		public RelQuestionAnswerSnomedFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
