using System.Data;
using ApplicationServer.Interfaces;
using Neo.Core;

namespace FrameworkBO.WebServices
{
    /// <summary>
    /// The customer's registration (registration server URL, customer number) as the database keeps
    /// it, read through RegistrationLoadSettings (missing framework class, written from its callers).
    /// </summary>
    public static class RegistrationSvc
    {
        public static RegistrationInfo GetRegistrationInfo(ObjectContext objectContext)
        {
            RegistrationInfo info = new RegistrationInfo();
            using (DataSet ds = objectContext.DbDataStore.FetchDataSet("RegistrationLoadSettings"))
            {
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    DataRow row = ds.Tables[0].Rows[0];
                    info.URL = row["RegistrationURL"].ToString();
                    info.CustomerName = row["CustomerName"].ToString();
                    info.CustomerNumber = row["CustomerNumber"].ToString();
                }
            }
            return info;
        }
    }
}
