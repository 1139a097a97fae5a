/*
 * Data contract with a Hashtable of property values and a DataTable; both public fields are data
 * members and travel when the object is serialized.
 */
using System.Data;
using System.Runtime.Serialization;
using System.Collections;

namespace cyviRix.Framework.Interfaces
{
    [DataContract]
    public class AppServerStatistics
    {
        [DataMember]
        public Hashtable PropertyValues;
        [DataMember]
        public DataTable ThreadTable;
    }
}
