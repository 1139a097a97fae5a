using System;
using Neo.Core;
using Neo.Framework;
using System.Xml;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ViewStatementResponsiblePartyStringDatesbyFinancialCenter (business object, written from its callers).
	/// </summary>
	[EntityKey("RPUid")]
	public class ViewStatementResponsiblePartyStringDatesbyFinancialCenter : GeneralObject
	{
		public Guid RPUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid FinancialCenterUid { get { return Get<Guid>(); } set { Set(value); } }

		/// <summary>The statement of this responsible party for this financial center, from this view row.</summary>
		public XmlElement GenerateStatementXMLByFinancialCenter()
		{
			return StatementXml.Create(RPUid, new GeneralObject[] { this });
		}
	}

	public class ViewStatementResponsiblePartyStringDatesbyFinancialCenterFactory : ObjectFactoryView<ViewStatementResponsiblePartyStringDatesbyFinancialCenter>
	{
		public ViewStatementResponsiblePartyStringDatesbyFinancialCenterFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
