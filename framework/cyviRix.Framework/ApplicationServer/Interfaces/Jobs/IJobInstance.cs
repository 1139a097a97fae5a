using cyviRix.Framework.Interfaces;
using cyviRix.Prm.BusinessObject;

namespace ApplicationServer.Interfaces.Jobs
{
    /// <summary>
    /// A job the job engine runs for a schedule (missing application-server contract, written from its callers).
    /// </summary>
    public interface IJobInstance
    {
        void StartJob(JobHistory eo, IDBContext dbContext, string sParams);
        string StatusMessage { get; }
    }
}
