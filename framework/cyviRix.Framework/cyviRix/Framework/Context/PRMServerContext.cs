using cyviRix.Framework.Interfaces;

namespace cyviRix.Framework.Context
{
    /// <summary>
    /// A PRM application server and its database (missing framework class, written from its callers); CurrentMaster is
    /// the master server this one serves.
    /// </summary>
    public class PRMServerContext : IPrmServerContext
    {
        public PRMServerContext(string server, int port, IDBContext prmDatabase)
        {
            Server = server;
            Port = port;
            Protocol = "net.tcp";
            PrmDatabase = prmDatabase;
        }

        public static PRMServerContext CurrentMaster { get; set; }

        public string Server { get; set; }
        public int Port { get; set; }
        public string Protocol { get; set; }

        public string GetURI
        {
            get { return string.Format("{0}://{1}:{2}/", Protocol, Server, Port); }
        }

        public IDBContext PrmDatabase { get; private set; }
    }
}
