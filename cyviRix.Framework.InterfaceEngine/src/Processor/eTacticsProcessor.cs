/*
 * Turns a queued electronic-statement request into an XML statement batch ready to send.
 * ConsumeMessage only marks a message ReadySend if it already has raw text. Otherwise it reads the
 * batch uid from the request XML and checks the batch is set for electronic submission. It then
 * builds a StatementBatch document with a creation time, an optional version, statements per batch
 * detail and a test or prod mode, and stores it as the raw message. The message's context and the
 * caller's context are then saved. GenerateMessage returns null, and GetList separately looks up
 * statements by responsible party and financial center.
 */
using System;
using Neo.Core;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.Interfaces;
using System.Xml;
using Neo;
using Neo.Framework;



namespace cyviRix.Framework.InterfaceEngine.Processor
{
    class eTacticsProcessor : IInterfaceProcessor
    {

        #region IInterfaceProcessor Members

        
        public string GenerateMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, Guid uid, string objectType, string actionType, string context, Guid HL7ActionTypeObjectUid)
        {
            return null;
        }

        public bool HandleErrors
        {
            get { return true; }
        }

        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {
            string _version;
            if (message.HL7Message.RawMessage != null)
            {
                // A message that already has raw text is only marked ready to send and is not
                // rebuilt.
                message.HL7Message.Status = HL7MessageStatus.ReadySend;
            }
            else
            {
                //Build the XML Message
                XmlDocument _xml = new XmlDocument();
                _xml.LoadXml(message.XmlMessage);
                // The request's root element must carry a StatementBatchUid; a missing or
                // malformed value makes the Guid constructor throw.
                Guid _sbUid = new Guid(_xml.DocumentElement.GetAttribute("StatementBatchUid"));
                StatementBatch _statementBatch = new StatementBatchFactory(objectContext).FindObject(_sbUid);
                if (_statementBatch == null)
                {
                    throw new Exception("Error generating an electronic statement batch. Cannot find Statement Batch: " + _sbUid.ToString());
                }
                // Only batches whose statement action is the submit action can be sent
                // electronically.
                if (_statementBatch.StatementActionUid != SystemGuid.SubmitStatementActionUid)
                {
                    throw new Exception("Error generating and electronic statement batch. This Statement Batch (" + _sbUid.ToString() + ") was not set for electronic submission.");
                }
                XmlDocument _statementMessage = new XmlDocument();
                _statementMessage.LoadXml("<StatementBatch " +
                                          "StatementBatchUid=\"" + _sbUid.ToString() + "\" " +
                                          "CreateDateTime=\"" + DateTime.Now.ToString("s") + "\"/>");
                ListProductParameter _versionParameter = new ListProductParameterFactory(objectContext).FindFirst("ParameterName = {0}", "eStatement.Version");
                // The Version attribute is added only when the eStatement.Version product
                // parameter exists.
                if (_versionParameter != null)
                {
                    _version = _versionParameter.StringValue;
                    _statementMessage.DocumentElement.SetAttribute("Version", _version);
                }
                PracticeSettings _practiceSettings = PracticeSettings.GetPracticeSettings(objectContext, true);
                // Only a setting of true groups statements by financial center; false or null
                // takes the per-party branch.
                if (_practiceSettings.StatementsByFinancialCenterNull == true)
                {
                    foreach (var detail in _statementBatch.StatementBatchDetailStatementBatch)
                    {
                        // For each detail, only the first matching row's statement XML is
                        // appended, and details with no row add nothing.
                        IEntityObjectList<ViewStatementResponsiblePartyStringDatesbyFinancialCenter> _statements = new ViewStatementResponsiblePartyStringDatesbyFinancialCenterFactory(objectContext).Find("RPUid={0} AND FinancialCenterUid={1}", detail.AccountResponsiblePartyUid, detail.FinancialCenterUid);
                        if (_statements != null && _statements.Count > 0)
                            _statementMessage.DocumentElement.AppendChild(_statementMessage.ImportNode(_statements[0].GenerateStatementXMLByFinancialCenter(), true));
                    }
                }
                else
                {
                    foreach (var detail in _statementBatch.StatementBatchDetailStatementBatch)
                    {
                        // Here the detail builds its own statement XML, and it is included only
                        // when the view has a row for its responsible party.
                        if (new ViewStatementResponsiblePartyStringDatesFactory(objectContext).FindFirst("RPUid = {0}", detail.AccountResponsiblePartyUid) != null)
                            _statementMessage.DocumentElement.AppendChild(_statementMessage.ImportNode(detail.GenerateStatementXML(), true));
                    }
                }
                _statementMessage.DocumentElement.SetAttribute("Mode", message.HL7Partner.TestMode ? "test" : "prod");
                message.HL7Message.RawMessage = _statementMessage.OuterXml;
                message.HL7Message.Status = HL7MessageStatus.ReadySend;
            }
            //Save the outgoing message and its status.
            message.Context.SaveChanges(true);
            // When the caller's context differs from the message's, it is saved as well, so the
            // changes made through it are stored too.
            if (!objectContext.Equals(message.Context))
            {
                objectContext.SaveChanges(true);
            }
        }

        /// <summary>
        /// Returns the statement rows for one responsible party and financial center. Null and
        /// empty results both count as none. With throwException, the default, they raise
        /// ApplicationException, and the empty case names both uids; otherwise null is returned.
        /// </summary>
        public static IEntityObjectList<ViewStatementResponsiblePartyStringDatesbyFinancialCenter> GetList(ObjectContext aContext, Guid RPUid, Guid FinancialCenterUid, bool throwException = true)
        {
            IEntityObjectList<ViewStatementResponsiblePartyStringDatesbyFinancialCenter> _list = new ViewStatementResponsiblePartyStringDatesbyFinancialCenterFactory(aContext).Find("RPUid={0} AND FinancialCenterUid={1}", RPUid, FinancialCenterUid);
            if (_list == null)
            {
                if (throwException)
                {
                    throw new ApplicationException("No statements found.");
                }
                return null;
            }
            if (_list.Count == 0)
            {
                if (throwException)
                {
                    string _error = "No statements found for RPUid = " + RPUid.ToString() + " FCUid = " + FinancialCenterUid.ToString();
                    throw new ApplicationException(_error);
                }
                return null;
            }
            return _list;
        }



        #endregion
    }
}
