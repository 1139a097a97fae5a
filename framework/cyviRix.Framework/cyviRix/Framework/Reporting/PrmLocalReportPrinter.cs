using System;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;
using cyviRix.Framework.Interfaces;
using cyviRix.Prm.BusinessObject;
using Neo.Core;
using TXTextControl;

namespace cyviRix.Framework.Reporting
{
    /// <summary>
    /// Prints a report on the server (missing framework class, written from its callers). The report renderer (an
    /// RDL engine) can't be had: the stand-in runs the report definition's stored procedure (the definition's first
    /// CommandText, or the definition itself when it is a plain procedure name) with the arguments as parameters and
    /// exports the report's name and each row's fields as a plain PDF.
    /// </summary>
    public class PrmLocalReportPrinter : IDisposable
    {
        private ListReport _report;

        public PrmLocalReportPrinter() : this(true)
        {
        }

        /// <summary>
        /// showProgress: whether a progress window may show; there is none on the server.
        /// </summary>
        public PrmLocalReportPrinter(bool showProgress)
        {
        }

        public void Initialize(ListReport report)
        {
            _report = report;
        }

        public byte[] ExportReportBytes(IDBContext dbContext, NameValueCollection args)
        {
            using (ObjectContext oc = dbContext.GetObjectContext("PrmLocalReportPrinter.ExportReportBytes", true))
            {
                ListReportRdl rdl = _report.ReportRdl ?? new ListReportRdlFactory(oc).FindObject(_report.DefaultReportDefinition);
                string procedure = rdl.ReportDefinition.Trim();
                if (procedure.StartsWith("<"))
                {
                    XmlDocument definition = new XmlDocument();
                    definition.LoadXml(procedure);
                    procedure = definition.SelectSingleNode("//*[local-name()='CommandText']").InnerText.Trim();
                }

                StringBuilder text = new StringBuilder(_report.Name).AppendLine().AppendLine();
                using (DataSet data = oc.DbDataStore.FetchDataSet(procedure, args.AllKeys.SelectMany(key => new object[] { "@" + key, args[key] }).ToArray()))
                {
                    foreach (DataTable table in data.Tables)
                        foreach (DataRow row in table.Rows)
                        {
                            foreach (DataColumn column in table.Columns)
                                text.AppendLine(column.ColumnName + ": " + row[column]);
                            text.AppendLine();
                        }
                }

                using (ServerTextControl document = new ServerTextControl())
                {
                    document.Create();
                    document.Text = text.ToString();
                    byte[] pdf;
                    document.Save(out pdf, BinaryStreamType.AdobePDF);
                    return pdf;
                }
            }
        }

        public void Dispose()
        {
        }
    }
}
