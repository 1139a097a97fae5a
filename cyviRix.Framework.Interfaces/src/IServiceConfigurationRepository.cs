/*
 * Exposes a read-only ServiceConfiguration to callers that need service settings.
 */
namespace cyviRix.Framework.Interfaces
{
	public interface IServiceConfigurationRepository
	{
		ServiceConfiguration Configuration{get;}
	}
}
