using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace cyviRix.Framework.Context
{
    /// <summary>
    /// The running application server (missing framework class, written from its callers): its name, port and service
    /// name, the servers it replicates to, and the versions of its installed assemblies. The start program sets
    /// CurrentRuntimeContext; it is null on a client.
    /// </summary>
    public class ServerRuntimeContext
    {
        public ServerRuntimeContext(string server, int port, string serviceName)
        {
            Server = server;
            Port = port;
            ServiceName = serviceName;
            ReplicationClients = new List<ReplicationClient>();
        }

        public static ServerRuntimeContext CurrentRuntimeContext { get; set; }

        public string Server { get; set; }
        public int Port { get; set; }
        public string ServiceName { get; set; }
        public List<ReplicationClient> ReplicationClients { get; private set; }

        /// <summary>
        /// The version of an assembly file installed beside the server, e.g. "cyviRix.Prm.BusinessObject.dll".
        /// </summary>
        public string GetAssemblyVersion(string assemblyFileName)
        {
            return AssemblyName.GetAssemblyName(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assemblyFileName)).Version.ToString();
        }
    }
}
