/*
 * Builds an outbound HL7 order (ORM) message as XML for one HL7 action type object and updates the
 * related records. GenerateMessage runs the stored procedure picked by GetStoredProcedure, keeps
 * the order rows that share the first row's partner message, SO_or_SP value and accession number,
 * and gets each row's segments from ORMSegmentGenerator. The first row's XML becomes the base
 * message, and each later row is merged into it by one of the AppXMl* methods, chosen by the
 * generator's MergType attribute; for the OBRZCI type, APPZCI first builds a skeleton of header
 * segments plus ZCI. Once the message is built, the included observation orders get a new result
 * status, stored error messages for the action type object are deleted, and the text passes
 * through the overridable SetSingleOBRwithAllTestcodes. State is shared through the missingFields
 * and megrtype fields and the static Hl7PartnerMessageUid, all of which GenerateMessage overwrites
 * on each call.
 */
using System;
using System.Data.Common;
using System.Data;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Web.Services;
using System.Web;
using System.Xml.Serialization;
using System.ServiceModel;


using Neo.ApplicationFramework.Common;
using Neo.ApplicationFramework.Interfaces;
using Neo.Core;
using Neo.ApplicationFramework.Interfaces.Logging;

using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.InterfaceEngine.Creator;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies;

namespace cyviRix.Framework.InterfaceEngine
{
    /// <summary>
    /// Implements IInterfaceProcessor for order messages; its only working entry point is
    /// GenerateMessage, and the private helpers are called from it alone.
    /// </summary>
    public class ORM : CommonBase, IInterfaceProcessor
    {
        /// <summary>
        /// Missing-field text collected from every generated row. GenerateMessage resets it to
        /// empty at the start of each call, and any non-empty value at the end of the row loop
        /// aborts the message.
        /// </summary>
        private string missingFields;
        private string megrtype; //ORM merge type, tells whether the ORM has attachments and needs to be sent in one ORM only. There are two ORMs with OBRORC, one with ZCI and one without
        /// <summary>
        /// Static, so one value is shared by every ORM instance; each GenerateMessage call
        /// overwrites it with the partner message uid from the first row of table 0.
        /// </summary>
        public static string Hl7PartnerMessageUid;

        public ORM()
        {

        }

        #region IInterfaceProcessor Members

        /// <summary>
        /// Returns true unconditionally; nothing in this class reads it.
        /// </summary>
        public bool HandleErrors
        {
            get { return true; }
        }

        public void ConsumeMessage(ObjectContext objectContext,
            MessageXmlDefinition messageXmlDefintion,
            MessagesToConsume message)
        {
            // No one should be calling this method. This will get called
            // only in case of two way messages

        }

        /// <summary>
        /// Returns the ORM XML, or an empty string when a test-mode partner meets a non-test
        /// patient. It throws when the dataset is incomplete, when required fields are missing, or
        /// when no XML was produced. objectType selects the stored procedure and also the status
        /// written back to the observation orders.
        /// </summary>
        public string GenerateMessage(ObjectContext objectContext,
            MessageXmlDefinition messageXmlDefintion,
            Guid objectUid,
            string objectType,
            string actionType,
            string context,  // ADD, DELETE, APPEND, RESENT
            Guid Hl7ActionTypeObjectUid)
        {

            Console.WriteLine("ORM.GenerateMessage():\tObjectUid:\t" + (objectUid).ToString() +
                "\tObjectType: " + objectType + "\tActionType: " + actionType);
            string patientUid;
            string externalID = "";

            string xmlMessageList = "";
            string xmlMessage = "";
            missingFields = "";
            string ZCIMessage = string.Empty;
            // Fetch the Patient UID, Order UID using the 'HL7ActionTypeObjectUid'
            object[] parameters = { "@HL7ActionTypeObjectUid", Hl7ActionTypeObjectUid};
            //The stored procedure differs in case of cancel order
            string tmpStoreProcedure = GetStoredProcedure(objectType);
            // The fetch runs before the try block, and parameters is a flat name/value pair for
            // the stored procedure.
            DataSet ds = objectContext.DbDataStore.FetchDataSet(tmpStoreProcedure, parameters);

            try
            {
                // One message serves both dataset checks below, so either failure reports the
                // procedure name and the action type object uid.
                string errorMsg = String.Format("Order has already been resulted, unable to (re)process this operation. " + Environment.NewLine + "StoredProcedure {0} failed to return a valid DataSet, ActionTypeObjectUid: {1}", tmpStoreProcedure, Hl7ActionTypeObjectUid);

                // Two tables are expected: table 0 carries the partner message uid and table 1 the
                // order lines. Fewer tables, or either table empty, abort with the "already
                // resulted" message.
                if (ds.Tables.Count < 2)
                {
                    throw new Exception(errorMsg);
                }
                if (ds.Tables[0].Rows.Count == 0 || ds.Tables[1].Rows.Count == 0)
                {
                    throw new Exception(errorMsg);
                }

                // A single generator instance serves all rows; its missingFields and setID are
                // reset for each row before GenerateXMLSegments is called.
                ORMSegmentGenerator ormsg = new ORMSegmentGenerator(objectContext);
                // Stored in the static field so that each later row can be compared against it and
                // passed to the generator.
                Hl7PartnerMessageUid = ds.Tables[0].Rows[0]["HL7PartnerMessageUid"].ToString();

                // SO_or_SP and the accession number of the first row, together with the partner
                // message uid, form the key that decides which rows are merged into this one
                // message.
                string SOorSP = ds.Tables[1].Rows[0]["SO_or_SP"].ToString();
                string accessionNumber = ds.Tables[1].Rows[0]["CyvirixAccessionNumber"].ToString();

                /*Fetch Partner Details*/
                Guid pPartnerUid = ((HL7PartnerMessageBase)((HL7PartnerMessageFactory)(new HL7PartnerMessageFactory(objectContext))).FindUnique("HL7PartnerMessageUid = {0}", new Guid(Hl7PartnerMessageUid))).HL7PartnerUid;
                string pPartnerName = ((HL7PartnerBase)((HL7PartnerFactory)(new HL7PartnerFactory(objectContext))).FindUnique("HL7PartnerUid = {0}", pPartnerUid)).Name;

                // Sequence number of the next matched row: it starts at 1 and grows only on a
                // match, so after the loop it equals the matched count plus one. Example: three
                // matching rows leave i at 4.
                int i = 1;
                // Only rows whose HL7PartnerMessageUid, SO_or_SP and CyvirixAccessionNumber equal
                // those of the first row of table 1 go into this message. The comparison is an
                // exact match on the string forms, and all other rows are skipped here.
                for (int observationCounter = 0; observationCounter < ds.Tables[1].Rows.Count; observationCounter++)
                {
                    if (Hl7PartnerMessageUid == ds.Tables[1].Rows[observationCounter]["HL7PartnerMessageUid"].ToString()
                        && SOorSP == ds.Tables[1].Rows[observationCounter]["SO_or_SP"].ToString()
                        && accessionNumber == ds.Tables[1].Rows[observationCounter]["CyvirixAccessionNumber"].ToString())
                    {
                        // Each matched row contributes its ObservationOrderUid to the
                        // comma-separated list later passed to updateResultStatus.
                        string tempObservationOrderUid = ds.Tables[1].Rows[observationCounter]["ObservationOrderUid"].ToString();

                        // The patient uid is taken again on every matched row; the last matched
                        // row's value is the one used afterwards for externalID and the error
                        // texts.
                        patientUid = ds.Tables[1].Rows[observationCounter]["PatientUid"].ToString();

                        //Update PatientUid At HL7Message Level
                        HL7ActionTypeObject lHl7ActionTypeObject =
                            new HL7ActionTypeObjectFactory(objectContext).FindObject(Hl7ActionTypeObjectUid);
                        // The action type object's ObjectUid is used both as the HL7Message
                        // OriginalObjectUid and, on the next lookup, as the VisitUid, so the
                        // message is linked to the patient and to the visit's rendering provider.
                        HL7Message lHL7Message = ((HL7MessageFactory)(new HL7MessageFactory(objectContext))).FindFirst("OriginalObjectUid={0}", lHl7ActionTypeObject.ObjectUid);
                        SetPatientUidInHL7Message(objectContext, lHL7Message.HL7MessageUid, new Guid(patientUid));
                        //Update Rendering Provider(Ordering at Orderset level) At HL7Message Level
                        Visit lVisit = ((VisitFactory)(new VisitFactory(objectContext))).FindUnique("VisitUid={0}", lHl7ActionTypeObject.ObjectUid);
                        SetProviderUidInHL7Message(objectContext, lHL7Message.HL7MessageUid, lVisit.RenderingProviderUid);
                        //In Test/Stage environment, ORM is processed only for test patients
                        bool UseExternalID = ((HL7PartnerBase)((HL7PartnerFactory)(new HL7PartnerFactory(objectContext))).FindUnique("HL7PartnerUid = {0}", pPartnerUid)).TestMode;
                        if (UseExternalID)
                        {
                            // The "zz" check ignores case, so a last name such as "ZZsmith" counts
                            // as a test patient.
                            Patient lPatient = new PatientFactory(objectContext).FindObject(new Guid(patientUid));
                            //Not sending ORM, if Test/Stage environment is set and Patient is not a test patient (last name starting with "zz")
                            if (!lPatient.Person.LastName.StartsWith("zz", StringComparison.OrdinalIgnoreCase) && pPartnerUid != SystemGuid.ActXPartner)
                            {
                                // Early exit: the action type object is deleted and saved
                                // immediately, and an empty string is returned, so no XML is sent
                                // for this call even if earlier rows were already generated. The
                                // finally block still disposes the dataset.
                                HL7ActionTypeObject lHl7ActionTypeObjectdelete =
                                    new HL7ActionTypeObjectFactory(objectContext).FindObject(Hl7ActionTypeObjectUid);
                                lHl7ActionTypeObjectdelete.Delete();
                                objectContext.SaveChanges(true);
                                return "";
                            }
                        }

                        // The external id appears only in the missing-field and blank-XML
                        // exception texts.
                        externalID =
                            ((PatientBase)((PatientFactory)(new PatientFactory(objectContext))).FindUnique("PersonUid = {0}", new Guid(patientUid))).ExternalID;

                        // Cleared before each row so that ormsg.missingFields holds only this
                        // row's gaps, which are then appended to the running total.
                        ormsg.missingFields = "";

                        // The generator receives the running sequence number: 1 for the first
                        // matched row, 2 for the second, and so on.
                        ormsg.setID = i;

                        string singleXmlMessage =
                        ormsg.GenerateXMLSegments(
                            ds.Tables[1].Rows[observationCounter]["PatientUid"].ToString(),
                            tempObservationOrderUid,
                            ds.Tables[1].Rows[observationCounter]["VisitProcedureUid"].ToString(),
                            Hl7PartnerMessageUid, objectUid.ToString(), SOorSP);
                        // The merge type is read again after each row and decides how this row is
                        // combined; an unrecognised value falls through to the ORC/OBR/DG1 merge.
                        megrtype = ormsg.GetAttributeValue("MergType");

                        missingFields = missingFields + ormsg.missingFields;
                        // ZCIFound tells the first-row logic below whether xmlMessage has already
                        // been set by the ZCI merge.
                        bool ZCIFound = false;
                        string singleXmlMessage1 = string.Empty;

                        // Fetch the ZCI segment for the OBRZCI merge type
                        if (megrtype.ToUpper() == "OBRZCI" && i == 1)
                        {
                            // Only for the first matched row of an OBRZCI message: every row of
                            // table 1 is generated again with the current observation order uid,
                            // and the first output where "ZCI" is found after position 0 supplies
                            // the header-plus-ZCI skeleton. Later hits are ignored because
                            // ZCIFound is already set.
                            for (int checCI = 0; checCI < ds.Tables[1].Rows.Count; checCI++)
                            {
                                singleXmlMessage1 = ormsg.GenerateXMLSegments(ds.Tables[1].Rows[checCI]["PatientUid"].ToString(),
                                    tempObservationOrderUid,
                                    ds.Tables[1].Rows[checCI]["VisitProcedureUid"].ToString(),
                                    Hl7PartnerMessageUid, objectUid.ToString(), SOorSP);
                                if (singleXmlMessage1.IndexOf("ZCI") > 0 && !ZCIFound)
                                {
                                    ZCIMessage = APPZCI(singleXmlMessage1);
                                    ZCIFound = true;
                                }
                            }
                            if (ZCIFound)
                            {
                                // The first row's own ORC, OBR and related segments are appended
                                // to the skeleton. If no ZCI was found, the plain first-row XML is
                                // used as the base instead.
                                xmlMessage = AppXMlOBRZCI(ZCIMessage, singleXmlMessage);
                            }
                        }

                        // Later rows are merged into the accumulated xmlMessage; the first row
                        // only sets the base.
                        if (i > 1)
                        {
                            // Comparisons use the upper-cased merge type, so "obrdg1" and "OBRDG1"
                            // select the same merge.
                            if (megrtype.ToUpper() == "OBRDG1")
                            {
                                xmlMessage = AppXMlOBRDG1(xmlMessage, singleXmlMessage);
                            }
                            else if (megrtype.ToUpper() == "OBRORC") //Combine multiple ORM in one if the ORM have the same MergeType and is OBRORC
                            {
                                xmlMessage = AppXMlOBRORC(xmlMessage, singleXmlMessage);
                            }
                            else if (megrtype.ToUpper() == "OBRZCI") //Combine multiple ORM in one if the ORM have the same MergeType and is OBRZCI
                            {
                                xmlMessage = AppXMlOBRZCI(xmlMessage, singleXmlMessage);
                            }
                            else
                            {
                                xmlMessage = AppXMlOBRORCDG1(xmlMessage, singleXmlMessage);
                            }
                            // Builds a list such as "uidA,uidB,uidC" in row order; the first row
                            // starts the list without a comma.
                            xmlMessageList = xmlMessageList + "," + tempObservationOrderUid;
                        }
                        else
                        {
                            // When the ZCI skeleton was built, xmlMessage already holds the
                            // skeleton plus the first row, and overwriting it would drop the ZCI.
                            if (!ZCIFound)
                            {
                                xmlMessage = singleXmlMessage;
                            }
                            xmlMessageList = tempObservationOrderUid;
                        }


                        //If Specified, attach the Images
                        if (String.Compare(ormsg.GetAttributeValue("InsertDICOM"), "true", true) == 0)
                            AttachDICOM(objectContext, new Guid(patientUid), accessionNumber);

                        // Advanced only inside the match branch, so i counts matched rows, not
                        // table rows.
                        i = i + 1;

                    }
                }

                // Missing fields from all rows are reported together in one exception after the
                // loop, so no status update or cleanup runs.
                if (missingFields != "")
                {
                    throw new Exception("Error while creating Lab Order => Missing Required Fields for the Patient ExternalID :" + externalID + " for Lab Order to " + pPartnerName + " " + missingFields);

                }

                // Reached when no row matched the first row's key or every generated segment
                // string was empty.
                if (xmlMessage == "")
                {
                    throw new Exception("Error while creating Lab Order => XML is blank for the Patient ExternalID :" + externalID + " for Lab Order to " + pPartnerName);

                }


                // The objectType passed in decides the status: exactly "Lab Order - Cancel" sets
                // -1 and anything else sets 2 on each listed observation order.
                updateResultStatus(objectContext, xmlMessageList, objectType);

                // True only when every row of table 1 matched the key. Example: 3 rows all matched
                // gives i = 4 = 3 + 1, so the action type object is deleted; if only 2 matched, i
                // = 3 and it is kept.
                bool deleteATO = (ds.Tables[1].Rows.Count + 1 == i);
                deleteHL7MessageErrors(objectContext, objectUid.ToString(), deleteATO, Hl7ActionTypeObjectUid);

                //Set the OBR only once with all the multiple Testcodes
                xmlMessage = SetSingleOBRwithAllTestcodes(xmlMessage);

                // Returned after the final hook has run, so an override of
                // SetSingleOBRwithAllTestcodes shapes the exact text sent.
                return xmlMessage;

            }
            finally
            {
                // Runs on every exit from the try block, including the early empty return and any
                // exception.
                ds?.Dispose();
            }

        }

        /// <summary>
        /// Final transformation hook applied to the completed message; this base version returns
        /// its input unchanged.
        /// </summary>
        protected virtual string SetSingleOBRwithAllTestcodes(string xmlMessage)
        {
            return xmlMessage;
        }

        /// <summary>
        /// Deletes each HL7MessageError recorded against the action type object, together with the
        /// HL7Message each one points to, and the action type object itself when deleteATO is true.
        /// Nothing happens if the action type object is not found. No SaveChanges is called here.
        /// </summary>
        private void deleteHL7MessageErrors(ObjectContext objectContext, string VisitUid,
            bool deleteATO, Guid HL7ActionTypeObjectUid)
        {
            //Delete error messages created for this message!
            HL7ActionTypeObject ato = new HL7ActionTypeObjectFactory(objectContext).FindObject(HL7ActionTypeObjectUid);
            if (ato != null)
            {
                // The uid read back from the found object is the key used to look up its error
                // records.
                Guid typeObjectUid = ato.HL7ActionTypeObjectUid;
                IEntityObjectList<HL7MessageError>
                errorMessages = new HL7MessageErrorFactory(objectContext).Find("ActionTypeObjectUid = {0}", typeObjectUid);
                if (errorMessages != null)
                {
                    foreach (HL7MessageError hl7MessageError in errorMessages)
                    {
                        Guid messageUid = hl7MessageError.HL7MessageUid;
                        hl7MessageError.Delete();
                        //Delete HL7Message as well!
                        HL7Message hl7Message = ((HL7MessageFactory)(new HL7MessageFactory(objectContext))).FindUnique("HL7MessageUid = {0}", messageUid);
                        // An error whose message record no longer exists is still deleted; only
                        // the message delete is skipped.
                        if (hl7Message != null) hl7Message.Delete();
                    }
                }

                if (deleteATO) ato.Delete(); // Delete Acton Type Object
            }
        }

        /// <summary>
        /// Splits the comma-separated uid list and sets ResultStatusID to 2 on each order; each
        /// entry must parse as a Guid.
        /// </summary>
        private void updateResultStatus(ObjectContext objectContext,
            string combinedObservationOrderUid)
        {
            string[] temp = combinedObservationOrderUid.Split(',');

            for (int j = 0; j < temp.Length; j++)
            {
                ObservationOrder observationOrder = ((ObservationOrderFactory)
                    (new ObservationOrderFactory(objectContext))).FindUnique("ObservationOrderUid = {0}", new Guid(temp[j]));

                observationOrder.ResultStatusID = 2;
            }
        }
        //Cancel is used as the new order state for cancelled orders
        protected virtual void updateResultStatus(ObjectContext objectContext,
            string combinedObservationOrderUid, string MessageType)
        {
            // Each entry of the list produced by GenerateMessage must parse as a Guid and name an
            // existing observation order.
            string[] temp = combinedObservationOrderUid.Split(',');

            for (int j = 0; j < temp.Length; j++)
            {
                ObservationOrder observationOrder = ((ObservationOrderFactory)
                    (new ObservationOrderFactory(objectContext))).FindUnique("ObservationOrderUid = {0}", new Guid(temp[j]));
                // An exact, case-sensitive match on the message type text selects the cancel
                // status.
                if (MessageType == "Lab Order - Cancel")
                {
                    observationOrder.ResultStatusID = -1;
                }
                else
                {
                    observationOrder.ResultStatusID = 2;
                }
            }
        }


        #region Append attachment for ORM
        /// <summary>
        /// Default merge: copies ORC, OBR, only the last NTE, all DG1 and all OBX segments of
        /// xmlToApp, in that order, under the root of preXml. Each copy is a new element of the
        /// same name with Type="Segment" and the source's inner XML, so attributes of the source
        /// element are not carried over. ORC and OBR must be present.
        /// </summary>
        private string AppXMlOBRORCDG1(string preXml, string xmlToApp)
        {
            XmlDocument xmlDocToApp = new XmlDocument();
            XmlDocument xmlDocPre = new XmlDocument();

            xmlDocToApp.LoadXml(xmlToApp);
            //Get the BODY Node
            XmlNode xmlNodeToApp = xmlDocToApp.DocumentElement;
            XmlNode xmlChildNodeToApp = xmlDocToApp.DocumentElement.FirstChild;
            XmlNode orcNode = xmlNodeToApp.SelectSingleNode("ORC");
            XmlNode obrNode = xmlNodeToApp.SelectSingleNode("OBR");
            XmlNodeList NTENode = xmlNodeToApp.SelectNodes("NTE");
            XmlNodeList DG1Node = xmlNodeToApp.SelectNodes("DG1");
            XmlNodeList OBXNodes = xmlNodeToApp.SelectNodes("OBX");

            xmlDocPre.LoadXml(preXml);

            XmlNode xmlNodePre = xmlDocPre.DocumentElement;
            XmlNode xmlChildNodePre = xmlDocPre.DocumentElement.FirstChild;


            XmlElement xmlSubNodeORC = xmlDocPre.CreateElement(orcNode.Name);
            xmlSubNodeORC.SetAttribute("Type", "Segment");
            xmlSubNodeORC.InnerXml = orcNode.InnerXml;
            xmlNodePre.AppendChild(xmlSubNodeORC);

            XmlElement xmlSubNodeOBR = xmlDocPre.CreateElement(obrNode.Name);
            xmlSubNodeOBR.SetAttribute("Type", "Segment");
            xmlSubNodeOBR.InnerXml = obrNode.InnerXml;
            xmlNodePre.AppendChild(xmlSubNodeOBR);

            if (NTENode != null && NTENode.Count >= 1)
            {
                // Picking index Count - 1 keeps only the last NTE; earlier NTE segments of the
                // appended order are dropped.
                XmlElement xmlSubNodeDg1 = xmlDocPre.CreateElement(NTENode[NTENode.Count - 1].Name);
                xmlSubNodeDg1.SetAttribute("Type", "Segment");
                xmlSubNodeDg1.InnerXml = NTENode[NTENode.Count - 1].InnerXml;
                xmlNodePre.AppendChild(xmlSubNodeDg1);
            }
            for (int i = 0; i < DG1Node.Count; i++)
            {
                XmlElement xmlSubNodeDg1 = xmlDocPre.CreateElement(DG1Node[i].Name);
                xmlSubNodeDg1.SetAttribute("Type", "Segment");
                xmlSubNodeDg1.InnerXml = DG1Node[i].InnerXml;
                xmlNodePre.AppendChild(xmlSubNodeDg1);
            }
            for (int i = 0; i < OBXNodes.Count; i++)
            {
                XmlElement xmlSubNodeOBX = xmlDocPre.CreateElement(OBXNodes[i].Name);
                xmlSubNodeOBX.SetAttribute("Type", "Segment");
                xmlSubNodeOBX.InnerXml = OBXNodes[i].InnerXml;
                xmlNodePre.AppendChild(xmlSubNodeOBX);
            }

            string xmlMessage = xmlDocPre.OuterXml;
            return xmlMessage;
        }
        #endregion
        #region Create the attached XML with ZCI merge type
        /// <summary>
        /// Builds a new "&lt;root&gt;" document holding only the header-side segments of xmlToApp,
        /// in the order MSH, PID, PV1, all IN1, GT1, all DG1, then ZCI. Each is optional. Order
        /// segments are left out so that AppXMlOBRZCI can append them afterwards.
        /// </summary>
        private string APPZCI(string xmlToApp)
        {
            XmlDocument xmlDocToApp = new XmlDocument();
            XmlDocument xmlDocPre = new XmlDocument();

            xmlDocToApp.LoadXml(xmlToApp);
            //Get the BODY Node
            XmlNode xmlNodeToApp = xmlDocToApp.DocumentElement;
            XmlNode MSHNode = xmlNodeToApp.SelectSingleNode("MSH");
            XmlNode PIDNode = xmlNodeToApp.SelectSingleNode("PID");
            XmlNode PV1Node = xmlNodeToApp.SelectSingleNode("PV1");
            XmlNodeList IN1Node = xmlNodeToApp.SelectNodes("IN1");
            XmlNode GT1Node = xmlNodeToApp.SelectSingleNode("GT1");
            XmlNodeList DG1Node = xmlNodeToApp.SelectNodes("DG1");
            XmlNode ZCINode = xmlNodeToApp.SelectSingleNode("ZCI");

            // A fresh root is used, so the output's root element is "root" whatever the root of
            // xmlToApp was called.
            xmlDocPre.LoadXml("<root></root>");

            XmlNode xmlNodePre = xmlDocPre.DocumentElement;

            if (MSHNode != null)
            {
                XmlElement xmlSubNode = xmlDocPre.CreateElement(MSHNode.Name);
                xmlSubNode.SetAttribute("Type", "Segment");
                xmlSubNode.InnerXml = MSHNode.InnerXml;
                xmlNodePre.AppendChild(xmlSubNode);
            }
            if (PIDNode != null)
            {
                XmlElement xmlSubNode = xmlDocPre.CreateElement(PIDNode.Name);
                xmlSubNode.SetAttribute("Type", "Segment");
                xmlSubNode.InnerXml = PIDNode.InnerXml;
                xmlNodePre.AppendChild(xmlSubNode);
            }
            if (PV1Node != null)
            {
                XmlElement xmlSubNode = xmlDocPre.CreateElement(PV1Node.Name);
                xmlSubNode.SetAttribute("Type", "Segment");
                xmlSubNode.InnerXml = PV1Node.InnerXml;
                xmlNodePre.AppendChild(xmlSubNode);
            }
            if (IN1Node != null)
            {
                for (int i = 0; i < IN1Node.Count; i++)
                {
                    XmlElement xmlSubNode = xmlDocPre.CreateElement(IN1Node[i].Name);
                    xmlSubNode.SetAttribute("Type", "Segment");
                    xmlSubNode.InnerXml = IN1Node[i].InnerXml;
                    xmlNodePre.AppendChild(xmlSubNode);
                }
            }
            if (GT1Node != null)
            {
                XmlElement xmlSubNode = xmlDocPre.CreateElement(GT1Node.Name);
                xmlSubNode.SetAttribute("Type", "Segment");
                xmlSubNode.InnerXml = GT1Node.InnerXml;
                xmlNodePre.AppendChild(xmlSubNode);
            }
            for (int i = 0; i < DG1Node.Count; i++)
            {
                XmlElement xmlSubNodeDg1 = xmlDocPre.CreateElement(DG1Node[i].Name);
                xmlSubNodeDg1.SetAttribute("Type", "Segment");
                xmlSubNodeDg1.InnerXml = DG1Node[i].InnerXml;
                xmlNodePre.AppendChild(xmlSubNodeDg1);
            }
            if (ZCINode != null)
            {
                XmlElement xmlSubNode = xmlDocPre.CreateElement(ZCINode.Name);
                xmlSubNode.SetAttribute("Type", "Segment");
                xmlSubNode.InnerXml = ZCINode.InnerXml;
                xmlNodePre.AppendChild(xmlSubNode);
            }

            string xmlMessage = xmlDocPre.OuterXml;
            return xmlMessage;
        }
        #endregion
        #region Append attachment for ORM with ZCI
        /// <summary>
        /// OBRZCI merge: appends ORC, OBR, the first NTE, all OBX, then ZSA, ZCY and ZBL when
        /// present. ORC and OBR must exist in xmlToApp. It is used both to attach the first row to
        /// the APPZCI skeleton and to add each later row.
        /// </summary>
        private string AppXMlOBRZCI(string preXml, string xmlToApp)
        {
            XmlDocument xmlDocToApp = new XmlDocument();
            XmlDocument xmlDocPre = new XmlDocument();

            xmlDocToApp.LoadXml(xmlToApp);
            //Get the BODY Node
            XmlNode xmlNodeToApp = xmlDocToApp.DocumentElement;
            XmlNode xmlChildNodeToApp = xmlDocToApp.DocumentElement.FirstChild;
            XmlNode orcNode = xmlNodeToApp.SelectSingleNode("ORC");
            XmlNode obrNode = xmlNodeToApp.SelectSingleNode("OBR");
            // SelectSingleNode returns the first match, so only the first NTE is copied here,
            // unlike the last-NTE choice in AppXMlOBRORCDG1.
            XmlNode NTENode = xmlNodeToApp.SelectSingleNode("NTE");
            XmlNodeList OBXNodes = xmlNodeToApp.SelectNodes("OBX");
            XmlNode ZSANode = xmlNodeToApp.SelectSingleNode("ZSA");
            XmlNode ZCYNode = xmlNodeToApp.SelectSingleNode("ZCY");
            XmlNode ZBLNode = xmlNodeToApp.SelectSingleNode("ZBL");

            xmlDocPre.LoadXml(preXml);

            XmlNode xmlNodePre = xmlDocPre.DocumentElement;
            XmlNode xmlChildNodePre = xmlDocPre.DocumentElement.FirstChild;


            XmlElement xmlSubNodeORC = xmlDocPre.CreateElement(orcNode.Name);
            xmlSubNodeORC.SetAttribute("Type", "Segment");
            xmlSubNodeORC.InnerXml = orcNode.InnerXml;
            xmlNodePre.AppendChild(xmlSubNodeORC);

            XmlElement xmlSubNodeOBR = xmlDocPre.CreateElement(obrNode.Name);
            xmlSubNodeOBR.SetAttribute("Type", "Segment");
            xmlSubNodeOBR.InnerXml = obrNode.InnerXml;
            xmlNodePre.AppendChild(xmlSubNodeOBR);

            if (NTENode != null)
            {
                XmlElement xmlSubNodeDg1 = xmlDocPre.CreateElement(NTENode.Name);
                xmlSubNodeDg1.SetAttribute("Type", "Segment");
                xmlSubNodeDg1.InnerXml = NTENode.InnerXml;
                xmlNodePre.AppendChild(xmlSubNodeDg1);
            }
            for (int i = 0; i < OBXNodes.Count; i++)
            {
                XmlElement xmlSubNodeOBX = xmlDocPre.CreateElement(OBXNodes[i].Name);
                xmlSubNodeOBX.SetAttribute("Type", "Segment");
                xmlSubNodeOBX.InnerXml = OBXNodes[i].InnerXml;
                xmlNodePre.AppendChild(xmlSubNodeOBX);
            }
            if (ZSANode != null)
            {
                XmlElement xmlSubNodeZSA = xmlDocPre.CreateElement(ZSANode.Name);
                xmlSubNodeZSA.SetAttribute("Type", "Segment");
                xmlSubNodeZSA.InnerXml = ZSANode.InnerXml;
                xmlNodePre.AppendChild(xmlSubNodeZSA);
            }
            if (ZCYNode != null)
            {
                XmlElement xmlSubNodeZCY = xmlDocPre.CreateElement(ZCYNode.Name);
                xmlSubNodeZCY.SetAttribute("Type", "Segment");
                xmlSubNodeZCY.InnerXml = ZCYNode.InnerXml;
                xmlNodePre.AppendChild(xmlSubNodeZCY);
            }
            if (ZBLNode != null)
            {
                XmlElement xmlSubNodeZBL = xmlDocPre.CreateElement(ZBLNode.Name);
                xmlSubNodeZBL.SetAttribute("Type", "Segment");
                xmlSubNodeZBL.InnerXml = ZBLNode.InnerXml;
                xmlNodePre.AppendChild(xmlSubNodeZBL);
            }

            string xmlMessage = xmlDocPre.OuterXml;
            return xmlMessage;
        }
        #endregion
        #region Append attachment for ORM with Segment ORC
        /// <summary>
        /// OBRORC merge: appends ZCI when present, then ORC, OBR, the first NTE, ZCY, ZBL, ZSA, and
        /// all OBX. ZSA here follows ZBL, whereas AppXMlOBRZCI places it before ZCY.
        /// </summary>
        private string AppXMlOBRORC(string preXml, string xmlToApp)
        {
            XmlDocument xmlDocToApp = new XmlDocument();
            XmlDocument xmlDocPre = new XmlDocument();

            xmlDocToApp.LoadXml(xmlToApp);
            //Get the BODY Node
            XmlNode xmlNodeToApp = xmlDocToApp.DocumentElement;
            XmlNode xmlChildNodeToApp = xmlDocToApp.DocumentElement.FirstChild;
            XmlNode orcNode = xmlNodeToApp.SelectSingleNode("ORC");
            XmlNode obrNode = xmlNodeToApp.SelectSingleNode("OBR");
            XmlNode NTENode = xmlNodeToApp.SelectSingleNode("NTE");
            XmlNode ZCYNode = xmlNodeToApp.SelectSingleNode("ZCY");
            XmlNode ZBLNode = xmlNodeToApp.SelectSingleNode("ZBL");
            XmlNode ZCINode = xmlNodeToApp.SelectSingleNode("ZCI");
            XmlNode ZSANode = xmlNodeToApp.SelectSingleNode("ZSA");
            XmlNodeList OBXNodes = xmlNodeToApp.SelectNodes("OBX");

            xmlDocPre.LoadXml(preXml);

            XmlNode xmlNodePre = xmlDocPre.DocumentElement;
            XmlNode xmlChildNodePre = xmlDocPre.DocumentElement.FirstChild;

            // ZCI is placed ahead of the order's ORC, so in a multi-order message each appended
            // order's ZCI comes directly before its own ORC.
            if (ZCINode != null)
            {
                XmlElement xmlSubNode = xmlDocPre.CreateElement(ZCINode.Name);
                xmlSubNode.SetAttribute("Type", "Segment");
                xmlSubNode.InnerXml = ZCINode.InnerXml;
                xmlNodePre.AppendChild(xmlSubNode);
            }

            XmlElement xmlSubNodeORC = xmlDocPre.CreateElement(orcNode.Name);
            xmlSubNodeORC.SetAttribute("Type", "Segment");
            xmlSubNodeORC.InnerXml = orcNode.InnerXml;
            xmlNodePre.AppendChild(xmlSubNodeORC);

            XmlElement xmlSubNodeOBR = xmlDocPre.CreateElement(obrNode.Name);
            xmlSubNodeOBR.SetAttribute("Type", "Segment");
            xmlSubNodeOBR.InnerXml = obrNode.InnerXml;
            xmlNodePre.AppendChild(xmlSubNodeOBR);

            if (NTENode != null)
            {
                XmlElement xmlSubNodeDg1 = xmlDocPre.CreateElement(NTENode.Name);
                xmlSubNodeDg1.SetAttribute("Type", "Segment");
                xmlSubNodeDg1.InnerXml = NTENode.InnerXml;
                xmlNodePre.AppendChild(xmlSubNodeDg1);
            }
            if (ZCYNode != null)
            {
                XmlElement xmlSubNodeZCY = xmlDocPre.CreateElement(ZCYNode.Name);
                xmlSubNodeZCY.SetAttribute("Type", "Segment");
                xmlSubNodeZCY.InnerXml = ZCYNode.InnerXml;
                xmlNodePre.AppendChild(xmlSubNodeZCY);
            }
            if (ZBLNode != null)
            {
                XmlElement xmlSubNodeZBL = xmlDocPre.CreateElement(ZBLNode.Name);
                xmlSubNodeZBL.SetAttribute("Type", "Segment");
                xmlSubNodeZBL.InnerXml = ZBLNode.InnerXml;
                xmlNodePre.AppendChild(xmlSubNodeZBL);
            }
            if (ZSANode != null)
            {
                XmlElement xmlSubNodeZSA = xmlDocPre.CreateElement(ZSANode.Name);
                xmlSubNodeZSA.SetAttribute("Type", "Segment");
                xmlSubNodeZSA.InnerXml = ZSANode.InnerXml;
                xmlNodePre.AppendChild(xmlSubNodeZSA);
            }
            for (int i = 0; i < OBXNodes.Count; i++)
            {
                XmlElement xmlSubNodeOBX = xmlDocPre.CreateElement(OBXNodes[i].Name);
                xmlSubNodeOBX.SetAttribute("Type", "Segment");
                xmlSubNodeOBX.InnerXml = OBXNodes[i].InnerXml;
                xmlNodePre.AppendChild(xmlSubNodeOBX);
            }



            string xmlMessage = xmlDocPre.OuterXml;
            return xmlMessage;
        }
        #endregion
        #region Append DG1 with OBRDG1
        /// <summary>
        /// OBRDG1 merge: appends only OBR, all DG1 and all OBX segments. No ORC is copied, so every
        /// appended order sits under the ORC of the base message. OBR must be present.
        /// </summary>
        private string AppXMlOBRDG1(string preXml, string xmlToApp)
        {
            XmlDocument xmlDocToApp = new XmlDocument();
            XmlDocument xmlDocPre = new XmlDocument();

            xmlDocToApp.LoadXml(xmlToApp);
            //Get the BODY Node
            XmlNode xmlNodeToApp = xmlDocToApp.DocumentElement;
            XmlNode xmlChildNodeToApp = xmlDocToApp.DocumentElement.FirstChild;
            XmlNode obrNode = xmlNodeToApp.SelectSingleNode("OBR");
            XmlNodeList DG1Node = xmlNodeToApp.SelectNodes("DG1");
            XmlNodeList OBXNodes = xmlNodeToApp.SelectNodes("OBX");

            xmlDocPre.LoadXml(preXml);

            XmlNode xmlNodePre = xmlDocPre.DocumentElement;
            XmlNode xmlChildNodePre = xmlDocPre.DocumentElement.FirstChild;
            XmlElement xmlSubNodeOBR = xmlDocPre.CreateElement(obrNode.Name);
            xmlSubNodeOBR.SetAttribute("Type", "Segment");
            xmlSubNodeOBR.InnerXml = obrNode.InnerXml;
            xmlNodePre.AppendChild(xmlSubNodeOBR);

            for (int i = 0; i < DG1Node.Count; i++)
            {
                XmlElement xmlSubNodeDg1 = xmlDocPre.CreateElement(DG1Node[i].Name);
                xmlSubNodeDg1.SetAttribute("Type", "Segment");
                xmlSubNodeDg1.InnerXml = DG1Node[i].InnerXml;
                xmlNodePre.AppendChild(xmlSubNodeDg1);
            }
            for (int i = 0; i < OBXNodes.Count; i++)
            {
                XmlElement xmlSubNodeOBX = xmlDocPre.CreateElement(OBXNodes[i].Name);
                xmlSubNodeOBX.SetAttribute("Type", "Segment");
                xmlSubNodeOBX.InnerXml = OBXNodes[i].InnerXml;
                xmlNodePre.AppendChild(xmlSubNodeOBX);
            }

            string xmlMessage = xmlDocPre.OuterXml;
            return xmlMessage;
        }
        #endregion
        #region Attach dicom Images on ORM
        /// <summary>
        /// Called once for each matched row whose InsertDICOM attribute equals "true" ignoring
        /// case, so several rows create several attachment groups. The file name and settings come
        /// from the "AttachmentOnORM" product parameter, or from the accession number when that
        /// parameter's value is empty. The parameter record itself must exist, or an exception is
        /// thrown.
        /// </summary>
        private void AttachDICOM(ObjectContext objectContext, Guid patientUid, string AccessionNo)
        {
            string path = "";
            string contentType = "";
            string groupName = "";
            string resultType = "";

            ListProductParameter lppAttachmentOnORM = ((ListProductParameterFactory)(new ListProductParameterFactory(objectContext))).FindFirst("ParameterName = {0}", "AttachmentOnORM");
            if (lppAttachmentOnORM == null)
            {
                throw new Exception("Error while creating the attachment => Missing ListProductParameter value with the  ParameterName = 'AttachmentOnORM'");
            }

            Patient lPatient = new PatientFactory(objectContext).FindObject(patientUid);
            string data = lppAttachmentOnORM.StringValue;
            // A non-empty value must be XML with a top-level Root element, and its Path attribute
            // is required; ContentType defaults to "Https".
            if (!string.IsNullOrEmpty(data))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(data);
                XmlElement root = (XmlElement)xmlDoc.SelectSingleNode("Root");
                if (root == null)
                {
                    throw new Exception("Error while creating the attachment => InValid StringValue value found in ListProductParameter value with the  ParameterName = 'AttachmentOnORM'");
                }
                path = root.GetAttribute("Path");
                contentType = root.GetAttribute("ContentType");
                groupName = root.GetAttribute("GroupName");
                resultType = root.GetAttribute("ResultType");

                if (string.IsNullOrEmpty(path))
                {
                    throw new Exception("Error while creating the attachment => Missing Attribute value for 'Path' in ListProductParameter value with the  ParameterName = 'AttachmentOnORM'");
                }
                if (string.IsNullOrEmpty(contentType))
                {
                    contentType = "Https";
                }

                // The patient's ExternalID is appended directly to Path. Example: Path "dir/" and
                // ExternalID "123" give "dir/123"; a null ExternalID leaves "dir/".
                path = string.Format("{0}{1}", path, lPatient.ExternalID != null ? lPatient.ExternalID : "");
            }
            else
            {
                // Fallback when the parameter value is empty: the file name is the accession
                // number plus ".DCM", e.g. "A100" becomes "A100.DCM".
                contentType = ".DCM";
                path = AccessionNo + contentType;
            } // End if
            // In the fallback branch these two are always empty, so both default to "DICOM Image".
            if (string.IsNullOrEmpty(groupName))
            {
                groupName = "DICOM Image";
            }
            if (string.IsNullOrEmpty(resultType))
            {
                resultType = "DICOM Image";
            }

            RelAttachmentGroup relAttachmentGroup = ((RelAttachmentGroupFactory)(new RelAttachmentGroupFactory(objectContext))).CreateObject();
            AttachmentGroup attachmentGroup = ((AttachmentGroupFactory)(new AttachmentGroupFactory(objectContext))).CreateObject();
            Attachment attachment = ((AttachmentFactory)(new AttachmentFactory(objectContext))).CreateObject();

            // Attachment types are matched by exact Name; when none is found, one is created with
            // that name and saved together with the attachment below.
            ListAttachmentType lAttachmentType =
                ((ListAttachmentTypeFactory)(new ListAttachmentTypeFactory(objectContext)))
                .FindFirst("Name  = {0}", resultType);
            //if AttachmentType is found null , then create a new one on fly
            if (lAttachmentType == null)
            {
                lAttachmentType = ((ListAttachmentTypeFactory)(new ListAttachmentTypeFactory(objectContext))).CreateObject();
                lAttachmentType.Name = resultType;
            }

            // The size is fixed at 0 and no file content is stored; only the name and path are
            // recorded.
            attachment.AttachmentGroup = attachmentGroup;
            attachment.AttachmentContentType = contentType;
            attachment.AttachmentContentSize = 0;
            attachment.FileName = path;
            attachment.Name = "DICOM Image";

            attachmentGroup.Name = groupName;
            attachmentGroup.AttachmentType = lAttachmentType;
            // The group is linked to the patient's Person record, not to the order or visit.
            relAttachmentGroup.AttachmentGroup = attachmentGroup;
            relAttachmentGroup.Person = lPatient.Person;

            // Saves the three new records and any new attachment type, along with any other
            // pending changes in the shared context.
            objectContext.SaveChanges(true);
        }
        #endregion
        //The stored procedure differs for cancel order.
        public string GetStoredProcedure(string objectType)
        {
            // Exact, case-sensitive match: only "Lab Order - Cancel" selects the cancelled-order
            // procedure, and any other value gets the standard one.
            if (!objectType.Equals("Lab Order - Cancel"))
            {
                return "HL7FetchMessageUids";
            }
            else
            {
                return "HL7FetchCancelledMessageUids";
            }
        }
        #endregion
    }
}
