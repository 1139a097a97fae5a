/*
 * Session-bound WCF contract for monitoring a server: a running-task table for the async flag,
 * server statistics, and a ping string.
 */
using System.Data;
using System.ServiceModel;

namespace cyviRix.Framework.Interfaces
{
	

	[ServiceContract(SessionMode=SessionMode.Required)]
	public interface ITaskManager
	{
		[OperationContract]
		[NetDataContract]
		DataTable GetRunningTasksServer(bool async);

		[OperationContract]
		[NetDataContract]
		AppServerStatistics GetAppServerStatisticsServer();

		[OperationContract]
		[NetDataContract]
		string PingMe();
	}
}
