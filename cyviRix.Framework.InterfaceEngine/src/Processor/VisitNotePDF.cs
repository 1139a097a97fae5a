using System;
using System.Xml;
using Neo.Framework;
using Neo.Core;
using Neo.Fox;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.Interfaces;
using FrameworkBO.FormattingTemplates;

namespace cyviRix.Framework.InterfaceEngine.Processor
{
    /// <summary>
    /// Interface Processor which creates a PDF returns the Base64 string.
    /// Class is basically an access to TemplateInterpreter.cs which created the PDF
    /// </summary>
    public class VisitNotePDF : IBase64VisitNoteProcessor, IInterfaceProcessor
    {

        #region IInterfaceProcessor Members

        /// <summary>
        /// Visit notes are only generated, through the IBase64VisitNoteProcessor overload that
        /// MessageProcessor calls for this processor.
        /// </summary>
        public string GenerateMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, Guid uid, string objectType,
            string actionType, string context, Guid HL7ActionTypeObjectUid) => throw new NotSupportedException("Visit notes need the database context.");

        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, MessagesToConsume message)
            => throw new NotSupportedException("Visit notes are only sent.");

        public bool HandleErrors => false;

        /// <returns>Returns the Base64 string of the PDF</returns>
        public string GenerateMessage(IDBContext dBContext, ObjectContext objectContext, Guid hl7MessageUid, Guid hl7ActionTypeObjectUid, Guid uid, MessageXmlDefinition messageXmlDefintion)
        {
            //get the Visit
            Visit _visit = new VisitFactory(objectContext).FindFirst("VisitUid = {0}", uid);
            // The visit is checked before the mapping table, so a missing visit is reported first.
            if (_visit == null)
            {
                throw new Exception("Error finding Visit with uid: " + uid);
            }

            if (string.IsNullOrEmpty(messageXmlDefintion.FieldMappingTable))
            {
                throw new Exception("Error finding FieldMappingTable");
            }

            //Get the VisitNoteTemplate defined on the HL7Partner
            XmlDocument _fmt = new XmlDocument();
            _fmt.LoadXml(messageXmlDefintion.FieldMappingTable);
            // The mapping must contain a FormattingTemplateUid element whose text parses as a
            // Guid.
            string _TemplateUid = _fmt.SelectSingleNode("//FormattingTemplateUid").InnerText;
            if (string.IsNullOrEmpty(_TemplateUid))
            {
                throw new Exception("Error finding formatting template.");
            }

            //Create the data to send
            string _PDFData = GetPDFDataString(_visit.VisitUid,new Guid(_TemplateUid), dBContext);

            return _PDFData;

        }

        #endregion


        #region Public Methods
        /// <summary>
        /// Renders the note as PDF bytes through TemplateInterpreter and returns them as Base64. It
        /// can be called with a template uid directly, without a mapping table.
        /// </summary>
        public string GetPDFDataString(Guid visitUid, Guid templateUid, IDBContext dBContext)
        {
            TemplateInterpreter interpreter = new TemplateInterpreter();
            byte[] _data = interpreter.InterpretToPDF<PrmServerTextControl>(dBContext, visitUid, templateUid);

            //if the note was not found, throw an exception
            if (string.IsNullOrEmpty(_data[0].ToString()))
            {
                throw new Exception("Error generating visit note PDF with visituid: " + visitUid + " and templateuid: " + templateUid);
            }
            string _base64Text = Convert.ToBase64String(_data);

            return _base64Text;
        }

        #endregion
    }

}
