/*
 * Declares per-instance text fields and service objects, creating the three services in the
 * constructor; the class combines CCDABatchImport with IInterfaceProcessor.
 */
#region NameSpaces

using log4net;


using cyviRix.FrameworkBO;
using cyviRix.FrameworkBO.Services.RealWorldTesting;
using cyviRix.FrameworkBO.Services.NCPDP;

#endregion

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public partial class ProcessQRDA : CCDABatchImport, IInterfaceProcessor
    {
        /// <summary>
        /// Fixed at 20 slots, each null until assigned.
        /// </summary>
        string[] ReqSections = new string[20];
        string errorMessage = "";
        string measureNumber = ""; string measureUid = ""; string cqmVersion = "";
        string practiceName = "";
        IPrescribeClientService _prescribeClientService;

        LogError logErrors;
        RWTCQMReportsService rwtCQMReportsService;

        /// <summary>
        /// Each instance builds its own service objects rather than sharing them.
        /// </summary>
        public ProcessQRDA()
        {
            _prescribeClientService = new PrescribeClientService();
            logErrors = new LogError();
            rwtCQMReportsService = new RWTCQMReportsService();
        }

        public bool HandleErrors
        {
            // Always true, with no setter, so callers can never turn it off.
            get { return true; }
        }
    }
}
