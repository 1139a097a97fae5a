/*
 * Two-call lifecycle contract: Start begins the service and Stop ends it.
 */
namespace cyviRix.Framework.Interfaces
{
	public interface IStartupService
	{
		void Start();
		void Stop();
	}
	
}
