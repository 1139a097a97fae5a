/*
 * Adds a database context to the server host, port and protocol contract.
 */
namespace cyviRix.Framework.Interfaces
{
	public interface IPrmServerContext : IServerContext
	{
		IDBContext PrmDatabase{get;}
	}
}
