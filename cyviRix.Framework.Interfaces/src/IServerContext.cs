/*
 * Server host, port and protocol, plus a read-only URI string.
 */
namespace cyviRix.Framework.Interfaces
{
	public interface IServerContext 
	{
		string Server { get; set; }
		int Port { get; set; }
		string Protocol{get;set;}
		string GetURI{get;}
	}
}
