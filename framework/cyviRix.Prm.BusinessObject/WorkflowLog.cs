using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// WorkflowLog (business object, written from its callers).
	/// </summary>
	public class WorkflowLog : GeneralObject
	{

	}

	public class WorkflowLogFactory : ObjectFactoryView<WorkflowLog>
	{
		public WorkflowLogFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
