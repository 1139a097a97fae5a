/*
 * Loads replication configuration, or returns it as XML, given a database context and a reload
 * flag.
 */
namespace cyviRix.Framework.Interfaces
{
    public interface IReplicationRuleConfigUtil
    {
        bool LoadReplicationConfig(IDBContext context, bool reload);
        string GetConfigXmlWithEntityMapValidation (IDBContext context, bool reload);
    }
}
