using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// VisitComment (business object, written from its callers).
	/// </summary>
	public class VisitComment : GeneralObject
	{
		/// <summary>
		/// Only SOComment and VisitUid are mapped, and no EntityKey attribute is declared for this
		/// class.
		/// </summary>
		public string SOComment { get { return Get<string>(); } set { Set(value); } }
		public Guid VisitUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class VisitCommentFactory : ObjectFactoryView<VisitComment>
	{
		public VisitCommentFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
