/*
 * One report query: its text, type, result-set name, named parameters and a DataSet for results.
 */
using System.Collections.Specialized;
using System.Data;

namespace cyviRix.Framework.Interfaces
{
    public class ReportQueryInfo
    {
        public string QueryText = "";
        public string QueryType = "";
        public string ResultSetName = "";
        public NameValueCollection QueryParameters = new NameValueCollection();
        public DataSet ResultSet = new DataSet();

        /// <summary>
        /// Example: type "SQL" and text "SELECT 1" give "SQL: SELECT 1".
        /// </summary>
        public override string ToString()
        {
            return QueryType + ": " + QueryText;
        }
    }
}
