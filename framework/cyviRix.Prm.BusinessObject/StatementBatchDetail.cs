using System;
using Neo.Core;
using Neo.Framework;
using System.Linq;
using System.Xml;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// StatementBatchDetail (business object, written from its callers).
	/// </summary>
	public class StatementBatchDetail : GeneralObject
	{
		public Guid StatementBatchDetailUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid StatementBatchUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid AccountResponsiblePartyUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid FinancialCenterUid { get { return Get<Guid>(); } set { Set(value); } }

		/// <summary>The statement of the detail's responsible party: a Statement element with the party's statement view rows.</summary>
		public XmlElement GenerateStatementXML()
		{
			var rows = new ViewStatementResponsiblePartyStringDatesFactory(Context).Find("RPUid = {0}", AccountResponsiblePartyUid);
			return StatementXml.Create(AccountResponsiblePartyUid, rows.Cast<GeneralObject>());
		}
	}

	public class StatementBatchDetailFactory : ObjectFactoryView<StatementBatchDetail>
	{
		public StatementBatchDetailFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
