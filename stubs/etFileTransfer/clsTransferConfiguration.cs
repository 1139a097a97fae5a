// Stand-in for the eTactics etFileTransfer library's transfer settings and file types.
using System.Collections.Generic;

namespace etFileTransfer
{
    /// <summary>
    /// Where and as whom files are exchanged; SetConfiguration fills the service URLs and the valid file types.
    /// </summary>
    public class clsTransferConfiguration
    {
        public string HttpAddress { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string InboundPath { get; set; }
        public string LogFile { get; set; }
        public bool LogToFile { get; set; }
        public bool OverwriteLogFile { get; set; }
        public string ConfigURL { get; set; }
        public string SendURL { get; set; }
        public string ReceiveURL { get; set; }
        public string DeleteURL { get; set; }
        public bool UseSSL { get; set; }
        public bool GetRemits { get; set; }
        public bool GetReports { get; set; }
        public bool GetStatus { get; set; }
        public bool GetEligibility { get; set; }
        public bool DeleteZip { get; set; } = true;
        public List<clsFileType> ValidFileTypes { get; } = new List<clsFileType>();
    }

    /// <summary>
    /// A kind of file the user may send: its source, organisation and tax IDs and file type code.
    /// </summary>
    public class clsFileType
    {
        public string Source { get; set; }
        public string OrgID { get; set; }
        public string TaxID { get; set; }
        public string FileType { get; set; }
        public string Description { get; set; }
    }
}
