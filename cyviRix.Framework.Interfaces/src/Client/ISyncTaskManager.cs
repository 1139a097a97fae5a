using System;
using System.ServiceModel;
using Neo.Framework;
using System.Threading.Tasks;

namespace cyviRix.Framework.Interfaces.Client
{
	/// <summary>
	/// Every operation here comes in a blocking form marked NetDataContract and a Task-returning
	/// form. A signature change has to be made to both so the pair still match.
	/// </summary>
	[ServiceContract(SessionMode = SessionMode.Required)]
	public interface ISyncTaskManager
	{

		/// <summary>
		/// A means for a client to start a remote service task without dealing with the Async infrastructure - use noramal Method calling
		/// Marshal Instance and call <<methodName>> of <<typeName>> with the provided parameters
		/// </summary>
		/// <param name="typeName"></param>
		/// <param name="methodName"></param>
		/// <param name="parameters"></param>
		/// <returns></returns>
		[OperationContract]
		[NetDataContract]
		object StartServerSyncTaskWithMethod(
													 string typeName,
													 string[] dbContext,
													 string machineName,
													 string methodName,
													 params object[] parameters);

		/// <summary>
		/// params only changes C# call syntax. The arguments travel as one array, and that array is
		/// null when a caller passes null explicitly.
		/// </summary>
		[OperationContract]
		Task<object>StartServerSyncTaskWithMethodAsync(
													 string typeName,
													 string[] dbContext,
													 string machineName,
													 string methodName,
													 params object[] parameters);

		/// <summary>
		/// A means for a client to start a remote service task without dealing with the Async infrastructure - use noramal Method calling
		/// Marshal Instance and call <<methodName>> of <<typeName>> with the provided parameters
		/// </summary>
		/// <param name="typeName"></param>
		/// <param name="methodName"></param>
		/// <param name="parameters"></param>
		/// <returns></returns>
		[OperationContract]
		[NetDataContract]
		object StartServerSyncTaskWithMethodEntityObject(
													 string typeName,
													 string[] dbContext,
													 string machineName,
													 string methodName,
													 IEntityObjectSerializer eos,
													 params object[] parameters);

		/// <summary>
		/// Because parameters is params, eos has to be given positionally before the free-form
		/// arguments.
		/// </summary>
		[OperationContract]
		Task<object> StartServerSyncTaskWithMethodEntityObjectAsync(
													 string typeName,
													 string[] dbContext,
													 string machineName,
													 string methodName,
													 IEntityObjectSerializer eos,
													 params object[] parameters);

		/// <summary>
		/// A means for a client to start a remote service task without dealing with the Async infrastructure
		///Invoke <<method>> <<GetData> with Args
		/// </summary>
		/// <param name="typeName"></param>
		/// <param name="methodName"></param>
		/// <param name="parameters"></param>
		/// <returns></returns>
		[OperationContract]
		[NetDataContract]
		IPrmDataSetSerializer GetDataFromServer(string typeName, 
													string[] dbContext,
													string machineName,
													string methodName, 
													params object[] parameters);

		[OperationContract]
		Task<IPrmDataSetSerializer> GetDataFromServerAsync(string typeName, 
													string[] dbContext,
													string machineName,
													string methodName, 
													params object[] parameters);

		/// <summary>
		/// Marshal instance of ISyncTask<<typeName>> and execute it 
		/// </summary>
		/// <param name="typeName"></param>
		/// <param name="machineName"></param>
		/// <param name="parameters"></param>
		/// <returns></returns>
		[OperationContract]
		[NetDataContract]
		object StartServerSyncTask(
													 string typeName, 
													 string[] dbContext,
													 string machineName,
													 params object[] parameters);

		[OperationContract]
		Task<object>StartServerSyncTaskAsync(
													 string typeName, 
													 string[] dbContext,
													 string machineName,
													 params object[] parameters);

		/// <summary>
		/// Returns IPrmDataSetSerializer, which implements IDisposable, instead of a plain object.
		/// </summary>
		[OperationContract]
		[NetDataContract]
		IPrmDataSetSerializer StartServerSyncTaskPDSS(
													 string typeName, 
													 string[] dbContext,
													 string machineName,
													 params object[] parameters);

		[OperationContract]
		Task < IPrmDataSetSerializer >StartServerSyncTaskPDSSAsync(
													 string typeName, 
													 string[] dbContext,
													 string machineName,
													 params object[] parameters);


		// XML spreadsheet functions below:

		/// <summary>
		/// Calls internal LoadSpreadXml on typeName and passes machineName 
		/// for access control decisions for the file lookup rules
		/// </summary>
		/// <param name="typeName"></param>
		/// <param name="machineName"></param>
		/// <returns></returns>
		[OperationContract]
		[NetDataContract]
		string LoadSpreadXml(string typeName, string machineName);

		/// <summary>
		/// Takes the same typeName and machineName as LoadSpreadXml, so machineName still drives
		/// the file lookup rules.
		/// </summary>
		[OperationContract]
		Task<string> LoadSpreadXmlAsync(string typeName, string machineName);


		/// <summary>
		/// Passes an IPrmServerContext where the other start calls take the dbContext string array.
		/// </summary>
		[OperationContract]
		[NetDataContract]
		object StartServerSyncTaskContext(string typeName,
			IPrmServerContext serverContext,
			string machineName,
			string methodName,
					params object[] parameters);

		[OperationContract]
		Task<Object> StartServerSyncTaskContextAsync(string typeName,
			IPrmServerContext serverContext,
			string machineName,
			string methodName,
					params object[] parameters);
	}
}
