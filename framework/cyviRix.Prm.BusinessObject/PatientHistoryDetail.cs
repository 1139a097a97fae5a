using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// PatientHistoryDetail (business object, written from its callers).
	/// </summary>
	public class PatientHistoryDetail : GeneralObject
	{
		/// <summary>
		/// The answer is kept three ways: the related ListAnswer, its uid, and a stored AnswerName.
		/// The name can be read without loading the answer.
		/// </summary>
		public ListAnswer Answer { get { return GetRelated<ListAnswer>(); } set { SetRelated(value); } }
		public string AnswerName { get { return Get<string>(); } set { Set(value); } }
		public Guid AnswerUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Denies is a separate flag from the answer fields.
		/// </summary>
		public bool Denies { get { return Get<bool>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		public PatientHistory PatientHistory { get { return GetRelated<PatientHistory>(); } set { SetRelated(value); } }
		public Guid PatientHistoryUid { get { return Get<Guid>(); } set { Set(value); } }
		public int QuestionDisplayOrder { get { return Get<int>(); } set { Set(value); } }
		/// <summary>
		/// The question name and display order are copied onto each detail row, as PatientHistory
		/// does for its group.
		/// </summary>
		public string QuestionName { get { return Get<string>(); } set { Set(value); } }
		public Guid QuestionUid { get { return Get<Guid>(); } set { Set(value); } }
		public NeoDate RecordDateTime { get { return Get<NeoDate>(); } set { Set(value); } }
	}

	public class PatientHistoryDetailFactory : ObjectFactoryView<PatientHistoryDetail>
	{
		public PatientHistoryDetailFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
