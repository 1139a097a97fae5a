using System;
using cyviRix.Framework.Interfaces;
using Neo.Core;
using Neo.Database;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// Draws the next unused number of a table's ID column from the GetUniqueID procedure, e.g. a new
    /// HL7Message.MessageControlID (lost class, written from its callers).
    /// </summary>
    public class GetExternalId
    {
        /// <summary>
        /// parameters: the table name and the column name; returns the number as an int.
        /// </summary>
        public object Start(IDBContext dbContext, object[] parameters)
        {
            using (ObjectContext objectContext = dbContext.GetObjectContext("GetExternalId", true))
            {
                var command = new DbObjectContextCommand("EXECUTE GetUniqueID @TableName, @Constraint");
                command.AddParameter("@TableName", parameters[0]);
                command.AddParameter("@Constraint", parameters[1]);
                return Convert.ToInt32(objectContext.ExecuteScalar(command));
            }
        }
    }
}
