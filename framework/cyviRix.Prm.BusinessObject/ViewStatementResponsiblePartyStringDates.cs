using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ViewStatementResponsiblePartyStringDates (business object, written from its callers).
	/// </summary>
	[EntityKey("RPUid")]
	public class ViewStatementResponsiblePartyStringDates : GeneralObject
	{
		/// <summary>
		/// RPUid is the only mapped property and the entity key named in the attribute; both must
		/// be renamed together.
		/// </summary>
		public Guid RPUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ViewStatementResponsiblePartyStringDatesFactory : ObjectFactoryView<ViewStatementResponsiblePartyStringDates>
	{
		public ViewStatementResponsiblePartyStringDatesFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
