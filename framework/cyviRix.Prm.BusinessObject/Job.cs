using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// A job: the class the engine creates by its assembly-qualified name (business object, written from its callers).
	/// </summary>
	public class Job : GeneralObject
	{
		public Guid JobUid { get { return Get<Guid>(); } set { Set(value); } }
		public string AssemblyQualifiedName { get { return Get<string>(); } set { Set(value); } }
		public bool Inactive { get { return Get<bool>(); } set { Set(value); } }
	}

	public class JobFactory : ObjectFactoryView<Job>
	{
		public JobFactory(ObjectContext context) : base(context)
		{
		}
	}
}
