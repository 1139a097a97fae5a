/*
 * ISyncTask runs with a database context and parameters. Disposable instance creators, built by a
 * factory, create task objects of a given type.
 */
using System;

namespace cyviRix.Framework.Interfaces
{
	public interface ISyncTask
	{
		object Start (IDBContext dbContext,  params object[]  parameters);
		bool Secured {get;}
	}


	public interface ISyncTaskInstanceCreator : IDisposable
	{
		bool IsLegacyType { get; }
		Object Create(IDBContext dbContext, Type type);
	}


	public interface ISyncTaskInstanceCreatorFactory
	{
		ISyncTaskInstanceCreator Create();
	}
	
		
}
