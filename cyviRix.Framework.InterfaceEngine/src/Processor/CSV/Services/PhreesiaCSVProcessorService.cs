using System.Collections.Generic;
using cyviRix.Prm.BusinessObject;
using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.Processor.CSV.Services
{
    /// <summary>
    /// Imports Phreesia's CSV payment file, whose header row the processor has already split off,
    /// the same way as UPG's (missing class, written from PhreesiaCSVProcessor).
    /// </summary>
    public class PhreesiaCSVProcessorService : UPGPaymentService
    {
        public PhreesiaCSVProcessorService()
        {
            batchName = "Phreesia Payments";
        }

        public void ProcessCSV(ref ObjectContext objectContext, MessagesToConsume message, List<string> rows, string xmlString,
                               List<string> columns, char delimiter)
        {
            rows.Insert(0, string.Join(delimiter.ToString(), columns));
            ProcessCSV(ref objectContext, message, rows, xmlString);
        }
    }
}
