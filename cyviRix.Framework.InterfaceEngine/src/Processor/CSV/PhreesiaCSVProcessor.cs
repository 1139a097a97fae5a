/*
 * Reads a delimited text file from an inbound message and hands its data rows to
 * PhreesiaCSVProcessorService. ConsumeMessage takes the delimiter from the partner's
 * CSVFieldMapping XML and splits the raw text into rows, using the first row as column names. It
 * passes the remaining rows, the mapping XML, the columns and the delimiter to ProcessCSV.
 */
using System;
using System.Linq;
using System.Xml;
using Neo.Core;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.Interfaces;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies;
using System.CodeDom;
using FrameworkBO;
using cyviRix.Framework.InterfaceEngine.Processor.CSV.Services;

namespace cyviRix.Framework.InterfaceEngine.Processor.CSV
{
    public class PhreesiaCSVProcessor : ProcessorMessageBase, IInterfaceProcessor
    {
        #region Fields

        private readonly PhreesiaCSVProcessorService _pcsvservice;

        /// <summary>
        /// Rows are split on both line feeds and tabs, and empty pieces are dropped afterwards.
        /// </summary>
        internal static readonly char[] separators = new char[] { '\n', '\t' };

        #endregion

        #region Constructor

        public PhreesiaCSVProcessor()
        {
            _pcsvservice = new PhreesiaCSVProcessorService();
        }

        #endregion

        #region Implementation of IInterfaceProcessor

        public bool HandleErrors
        {
            get { return true; }
        }
        #endregion

        #region Operations

        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion,
                                   MessagesToConsume message)
        {
            string rawMessage = message.XmlMessage;

            // Get Field Mapping which is the csv header
            string header = message.HL7PartnerMessage.FieldMappingTable.ToString();
            XmlDocument _msgXml = new XmlDocument();
            _msgXml.LoadXml(header);
            char delimiter = '|'; //default delimiter for pipe
            // A missing attribute keeps the pipe default. Otherwise only its first character is
            // used, so "," gives a comma.
            String _delim = _msgXml.SelectSingleNode("/CSVFieldMapping").Attributes[Constants.RootFieldMappingAttribute.Delimiter]?.Value;
            if (!string.IsNullOrEmpty(_delim))
                delimiter = _delim.ToCharArray()[0];

            //retrieve all data rows
            var rows = rawMessage.Split(separators).Where(r => !string.IsNullOrEmpty(r)).ToList();// split the file ("\n" or "\t" characters as delimiter)

            //retrieve the column names. This is the header
            var columns = rows[0].Replace("\r", "").Split(new char[] { delimiter }).ToList();// split the header string into column names.
            // Removing the header leaves only data rows for the service, matched by position to
            // the columns.
            rows.RemoveAt(0); //remove the first row

            if (message.HL7PartnerMessage != null && !string.IsNullOrEmpty(message.HL7PartnerMessage.FieldMappingTable))
            {
                _pcsvservice.ProcessCSV(ref objectContext, message, rows, header, columns, delimiter);
            }
        }

        #endregion
    }
}
