/*
 * A scheduled job that turns a saved report and filter into a delimited text message for an HL7
 * partner. StartJob reads its settings from the schedule's method parameters, maps the report name
 * to a stored procedure name and the filter name to name/value parameters, then runs the
 * procedure. It joins each row of the first result table with the configured delimiter and passes
 * the text to a stored procedure that stores it against the partner. Each helper opens and
 * disposes its own object context. If no procedure name is found, the job ends without sending
 * anything and without raising an error.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Specialized;

using cyviRix.Framework.Interfaces;
using cyviRix.JobEngine.Jobs;
using cyviRix.Prm.BusinessObject;

using Neo.Core;
using Neo.Database;

using log4net;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    public class GenericSendDelimitedFile : JobBase
    {
        public override void StartJob(JobHistory eo, IDBContext dbContext, string sParams)
        {
            var xmlDoc = new XmlDocument();
            // MethodParams holds sibling Control elements, so the wrapper gives them the single
            // root element that LoadXml requires; malformed markup makes LoadXml throw.
            xmlDoc.LoadXml("<root>" + eo.JobSchedule.MethodParams + "</root>");

            var hl7PartnerNode = xmlDoc.SelectSingleNode("//root/Control[@Name = 'findPartnerMessage']");
            var reportNode = xmlDoc.SelectSingleNode("//root/Control[@Name = 'findReport']");
            var reportParametersFilterNode = xmlDoc.SelectSingleNode("//root/Control[@Name = 'prmTextBoxFilter']");
            var delimiterNode = xmlDoc.SelectSingleNode("//root/Control[@Name = 'prmTextBoxDelimiter']");

            // CheckNull fails when a node is missing or has no Value attribute, so each required
            // control aborts the job with its own message.
            if (CheckNull(hl7PartnerNode))
            {
                throw new Exception("Generic Send Delimited File Job Failed due to parameters missing: HL7Partner");
            }

            if (CheckNull(reportNode))
            {
                throw new Exception("Generic Send Delimited File Job Failed due to parameters missing: Report");
            }

            if (CheckNull(reportParametersFilterNode))
            {
                throw new Exception("Generic Send Delimited File Job Failed due to parameters missing: Report Filter");
            }

            if (CheckNull(delimiterNode))
            {
                throw new Exception("Generic Send Delimited File Job Failed due to parameters missing: Delimiter");
            }

            // The partner is taken from the Guid attribute, and the Guid constructor throws if
            // that text is not a valid GUID.
            var partnerUid = new Guid(hl7PartnerNode.Attributes["Guid"].Value);
            var report = reportNode.Attributes["Value"].Value;
            var filter = reportParametersFilterNode.Attributes["Value"].Value;
            var delimiter = delimiterNode.Attributes["Value"].Value;

            var storedProcedure = GetStoredProcedure(dbContext, report);
            var lookup = GetParametersBasedOnFilter(dbContext, filter);

            // An empty name means the report or its definition row was not found.
            if (!string.IsNullOrEmpty(storedProcedure))
            {
                var dataset = GetDataSet(dbContext, storedProcedure, lookup);

                var messageBody = new StringBuilder();

                // Format data from query
                foreach (DataRow eRow in dataset.Tables[0].Rows)
                {
                    // ItemArray values are converted with ToString, so DBNull becomes empty text;
                    // with delimiter "|", a row {7, "Smith", DBNull} gives "7|Smith|". AppendLine
                    // ends every row, including the last, with a newline.
                    messageBody.AppendLine(string.Join(delimiter, eRow.ItemArray));
                }

                InsertIntoHL7Message(dbContext, messageBody.ToString(), partnerUid);
            }
        }
        
        /// <summary>
        /// Returns the report definition text, which is used as the stored procedure name, or an
        /// empty string when the report or its definition is missing.
        /// </summary>
        public string GetStoredProcedure(IDBContext dbContext, string report)
        {
            var sp = "";
            using (var objectContext = dbContext.GetObjectContext("GetStoredProcedure"))
            {
                // Get report uid
                var objListReport = new ListReportFactory(objectContext).FindFirst("Name = {0}", report);
                if (objListReport != null)
                {
                    // Get the rdl for the report
                    var objListReportRdl = new ListReportRdlFactory(objectContext).FindFirst("ReportUid = {0}", objListReport.ReportUid);
                    if (objListReportRdl != null && objListReportRdl.ReportDefinition != null)
                    {
                        sp = objListReportRdl.ReportDefinition;
                    }
                }
            }

            return sp;
        }

        /// <summary>
        /// Builds procedure parameters from the filter's ReportParameters XML by reading every var
        /// element at any depth.
        /// </summary>
        public NameValueCollection GetParametersBasedOnFilter(IDBContext dbContext, string filter)
        {
            var dictionaryLookup = new NameValueCollection();

            using (var objectContext = dbContext.GetObjectContext("GetParametersBasedOnFilter"))
            {
                var filterRecord = new ListFilterFactory(objectContext).FindFirst("Name = {0}", filter);
                if (filterRecord != null && !string.IsNullOrEmpty(filterRecord.ReportParameters))
                {
                    var xParameters = XDocument.Parse(filterRecord.ReportParameters);
                    if (xParameters != null)
                    {
                        foreach (var eVar in xParameters.Descendants("var"))
                        {
                            // A var element missing a name or value, or having either one empty,
                            // is skipped, so no empty value enters the collection.
                            if (eVar.Attribute("name") != null && eVar.Attribute("value") != null && !string.IsNullOrEmpty(eVar.Attribute("name").Value) && !string.IsNullOrEmpty(eVar.Attribute("value").Value))
                            {
                                // NameValueCollection.Add keeps repeated names under one key, and
                                // reading that key returns the values joined by commas, so two
                                // Region vars with East and West give "East,West".
                                dictionaryLookup.Add(eVar.Attribute("name").Value, eVar.Attribute("value").Value);
                            }
                        }
                    }
                }
            }

            // Empty values are never added, so this removes PracticeName whenever it is present
            // and it is not passed to the procedure.
            if (!string.IsNullOrEmpty(dictionaryLookup["PracticeName"]))
            {
                dictionaryLookup.Remove("PracticeName");
            }

            return dictionaryLookup;
        }

        public DataSet GetDataSet(IDBContext dbContext, string storedProcedure, NameValueCollection parameters)
        {
            DataSet ds;
            using (var objectContext = dbContext.GetObjectContext("GetDataSet"))
            {
                // FetchDataSet receives a flat array that alternates each key with its value, for
                // example Region, East, Status, Open.
                var paramValues = new List<object>();
                foreach (string eKey in parameters.Keys)
                {
                    // Get the parameter name
                    paramValues.Add(eKey);
                    // Get the parameter value
                    if (parameters[eKey] != null && string.IsNullOrEmpty(parameters[eKey]))
                    {
                        paramValues.Add(null);
                    }
                    else
                    {
                        paramValues.Add(parameters[eKey]);
                    }
                }
                ds = objectContext.DbDataStore.FetchDataSet(storedProcedure, 240, paramValues.ToArray());

                var message = string.Format("Unable to (re)process this operation. " + Environment.NewLine +
                                            "StoredProcedure:" + storedProcedure + "  failed to return a valid DataSet");

                // Requiring at least one table lets StartJob read Tables[0] without a count check.
                if (ds.Tables.Count < 1)
                {
                    throw new Exception(message);
                }
            }

            return ds;
        }


        /// <summary>
        /// Stores the message text against the partner through a stored procedure and reads no
        /// result from it.
        /// </summary>
        private void InsertIntoHL7Message(IDBContext dbContext, string message, Guid partnerMessageUid)
        {
            DataStoreCommand cmd;
            using (var objectContext = dbContext.GetObjectContext("InsertIntoHL7Message"))
            {
                cmd = new DataStoreCommand("Cus_InsertDelimitedFileIntoHL7Message");
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.AddParameter("@HL7PartnerMessageUid", partnerMessageUid);
                cmd.AddParameter("@message", message);
                objectContext.ExecuteNonQuery(cmd);
            }
        }

        private bool CheckNull(XmlNode node)
        {
            return node == null || node.Attributes == null || node.Attributes["Value"] == null;
        }

        private static DateTime ParseDate(string parseDate)
        {
            DateTime dateTime;
            // The format takes one or two digits for month and day and a four-digit year. If
            // parsing fails, the out value is default(DateTime).
            var success = DateTime.TryParseExact(parseDate, "M/d/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime);

            return dateTime;
        }
    }
}
