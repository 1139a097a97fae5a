/*
 * Splits an inbound payment file into rows and hands them to UPGPaymentService. ConsumeMessage
 * breaks the raw text on line feeds and tabs and drops empty pieces. It passes every row, header
 * included, with the partner's field-mapping text to ProcessCSV.
 */
using System;
using System.Linq;
using Neo.Core;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.Interfaces;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies;
using System.CodeDom;
using FrameworkBO;
using cyviRix.Framework.InterfaceEngine.Processor.CSV.Services;

namespace cyviRix.Framework.InterfaceEngine.Processor.CSV
{
    public class UPGPaymentProcessor : ProcessorMessageBase, IInterfaceProcessor
    {
        #region Fields

        private readonly UPGPaymentService upgPaymentService;

        /// <summary>
        /// These are the same separators as in the Phreesia processor: a tab ends a row just as a
        /// line feed does, and carriage returns stay on the rows.
        /// </summary>
        internal static readonly char[] separators = new char[] { '\n', '\t' };

        #endregion

        #region Constructor

        public UPGPaymentProcessor()
        {
            upgPaymentService = new UPGPaymentService();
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

            //retrieve all data rows               
            var rows = rawMessage.Split(separators).Where(r => !string.IsNullOrEmpty(r)).ToList();// split the file ("\n" or "\t" characters as delimiter)


            string header = message.HL7PartnerMessage.FieldMappingTable.ToString();
            // The rows are processed only when the partner message carries a non-empty field
            // mapping, otherwise the message is left unhandled here.
            if (message.HL7PartnerMessage != null && !string.IsNullOrEmpty(message.HL7PartnerMessage.FieldMappingTable))
            {
                upgPaymentService.ProcessCSV(ref objectContext, message, rows, header);
            }
        }

        #endregion
    }
}
