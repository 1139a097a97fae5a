using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListProcedureGroup (business object, written from its callers).
	/// </summary>
	public class ListProcedureGroup : GeneralObject
	{
		/// <summary>
		/// Key of the group that ListProcedure.ProcedureGroup refers to as a related object.
		/// </summary>
		public Guid ProcedureGroupUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListProcedureGroupFactory : ObjectFactoryView<ListProcedureGroup>
	{
		public ListProcedureGroupFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
