/*
 * Declares a session-bound WCF contract whose operations each take a type name and machine name,
 * most also a database context array or server context, method name and trailing argument array,
 * returning an object, an IPrmDataSetSerializer or a string.
 */
using System.ServiceModel;
using Neo.Framework;

namespace cyviRix.Framework.Interfaces.Server {
    /// <summary>
    /// SessionMode.Required makes the service host reject any binding that cannot carry a session,
    /// so these operations need a sessionful binding such as net.tcp.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required)]
    public interface ISyncTaskManager {
        [OperationContract]
        [NetDataContract]
        object StartServerSyncTaskWithMethod(string typeName, string[] dbContext, string machineName, string methodName, params object[] parameters);

        [OperationContract]
        [NetDataContract]
        object StartServerSyncTaskWithMethodEntityObject(string typeName, string[] dbContext, string machineName, string methodName, IEntityObjectSerializer eos, params object[] parameters);

        [OperationContract]
        [NetDataContract]
        IPrmDataSetSerializer GetDataFromServer(string typeName, string[] dbContext, string machineName, string methodName, params object[] parameters);

        [OperationContract]
        [NetDataContract]
        object StartServerSyncTask(string typeName, string[] dbContext, string machineName, params object[] parameters);

        [OperationContract]
        [NetDataContract]
        IPrmDataSetSerializer StartServerSyncTaskPDSS(string typeName, string[] dbContext, string machineName, params object[] parameters);

        [OperationContract]
        [NetDataContract]
        string LoadSpreadXml(string typeName, string machineName);

        /// <summary>
        /// Takes an IPrmServerContext where the other operations take the string array dbContext.
        /// </summary>
        [OperationContract]
        [NetDataContract]
        object StartServerSyncTaskContext(string typeName, IPrmServerContext serverContext, string machineName, string methodName, params object[] parameters);

    }
}
