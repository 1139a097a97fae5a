using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListAnswerGroup (business object, written from its callers).
	/// </summary>
	public class ListAnswerGroup : GeneralObject
	{
		public Guid AnswerGroupUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListAnswerGroupFactory : ObjectFactoryView<ListAnswerGroup>
	{
		/// <summary>
		/// Adds nothing to ObjectFactoryView; the context goes to the base unchanged.
		/// </summary>
		public ListAnswerGroupFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
