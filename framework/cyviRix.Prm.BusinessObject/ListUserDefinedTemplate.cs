using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListUserDefinedTemplate (business object, written from its callers).
	/// </summary>
	public class ListUserDefinedTemplate : GeneralObject
	{
		/// <summary>
		/// There are two ways to reach the same group: this Guid and the related object below.
		/// </summary>
		public Guid UserDefinedControlGroupUid { get { return Get<Guid>(); } set { Set(value); } }
		public ListUserDefinedControlGroup UserDefinedControlGroup { get { return GetRelated<ListUserDefinedControlGroup>(); } set { SetRelated(value); } }
	}

	public class ListUserDefinedTemplateFactory : ObjectFactoryView<ListUserDefinedTemplate>
	{
		public ListUserDefinedTemplateFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
