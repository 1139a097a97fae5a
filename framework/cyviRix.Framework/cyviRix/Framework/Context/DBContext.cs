using System;
using System.Configuration;
using cyviRix.Framework.Interfaces;
using Neo.Core;

namespace cyviRix.Framework.Context
{
    /// <summary>
    /// A direct connection to one PRM database (missing framework class, written from its callers). Port, user and
    /// password come from the program's settings: the CYVIRIX_DB_* environment variables, else its .config appSettings
    /// (DBServer, DBPort, DBName, DBUser, DBPassword), else the defaults of db/setup.sh.
    /// </summary>
    [Serializable]
    public class DBContext : IDBContext
    {
        public DBContext(string server, string database)
        {
            Server = server;
            Database = database;
            Port = int.Parse(Setting("PORT", "DBPort", "3306"));
        }

        /// <summary>
        /// The database the settings name.
        /// </summary>
        public static DBContext FromSettings()
        {
            return new DBContext(Setting("SERVER", "DBServer", "127.0.0.1"), Setting("NAME", "DBName", "cyvirix_prm"));
        }

        public string Server { get; private set; }
        public string Database { get; private set; }
        public int Port { get; private set; }

        public string ConnectString
        {
            get
            {
                return string.Format("Server={0};Port={1};Database={2};User ID={3};Password={4}", Server, Port, Database,
                    Setting("USER", "DBUser", "cyvirix"), Setting("PASSWORD", "DBPassword", "cyvirix"));
            }
        }

        public string DBContextString
        {
            get { return string.Format("{0}:{1}/{2}", Server, Port, Database); }
        }

        /// <summary>
        /// The database shared by the practices: here the same database.
        /// </summary>
        public string CommonDatabase
        {
            get { return Database; }
        }

        public ObjectContext GetObjectContext(string applicationComponent, bool performSecurityChecks = true, ICompositionRoot contextContainer = null)
        {
            return new ObjectContext(ConnectString);
        }

        public T GetObjectContext<T>(string applicationComponent, bool performSecurityChecks = true, ICompositionRoot contextContainer = null) where T : ObjectContext
        {
            return (T)Activator.CreateInstance(typeof(T), ConnectString);
        }

        private static string Setting(string variable, string appSetting, string defaultValue)
        {
            string value = Environment.GetEnvironmentVariable("CYVIRIX_DB_" + variable);
            if (string.IsNullOrEmpty(value))
            {
                value = ConfigurationManager.AppSettings[appSetting];
            }
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }
    }
}
