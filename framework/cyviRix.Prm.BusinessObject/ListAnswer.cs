using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListAnswer (business object, written from its callers).
	/// </summary>
	public class ListAnswer : GeneralObject
	{
		public Guid AnswerUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListAnswerFactory : ObjectFactoryView<ListAnswer>
	{
		/// <summary>
		/// Adds nothing to ObjectFactoryView; the context is passed to the base unchanged.
		/// </summary>
		public ListAnswerFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
