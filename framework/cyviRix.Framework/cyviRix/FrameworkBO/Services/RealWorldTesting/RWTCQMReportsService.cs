using System.Collections.Generic;
using System.Data;
using Neo.Core;
using Neo.Database;

namespace cyviRix.FrameworkBO.Services.RealWorldTesting
{
    /// <summary>
    /// Real World Testing usage metrics of the CQM reports (missing framework service, written from
    /// its callers): each call records one metric row through the RWTWriteMetric procedure.
    /// </summary>
    public class RWTCQMReportsService
    {
        public void WriteRWTMetrics(ObjectContext objectContext, string metricType, string metricSubType)
        {
            objectContext.ExecuteNonQuery("RWTWriteMetric", new List<IDataParameter>
            {
                new DbDataParameter("@MetricType", metricType),
                new DbDataParameter("@MetricSubType", metricSubType)
            });
        }
    }
}
