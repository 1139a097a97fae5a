using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListFormattingTemplate (business object, written from its callers).
	/// </summary>
	public class ListFormattingTemplate : GeneralObject
	{
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListFormattingTemplateFactory : ObjectFactoryView<ListFormattingTemplate>
	{
		public ListFormattingTemplateFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
