/*
 * Produces the ORM message XML for a visit that has a pending ORM action record. GenerateMessage
 * finds the first action whose ActionType is exactly ORM for the given object uid and stores its
 * partner message uid in a static field. It then loads the visit and hands the partner message,
 * patient and visit uids to SegmentGenerator_ORM_Emdeon, whose XML becomes the result. Afterwards
 * it deletes the action's error records, the HL7 messages they point to, and the action itself, so
 * a pending action is consumed once. The private helpers delete action records by visit, mark
 * observation orders as sent, and append order segments from one XML string to another.
 */
#region using directives

using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

using Neo.Brokers;
using Neo.Core;
using Neo.Framework;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.InterfaceEngine.Constants;
using cyviRix.Framework.InterfaceEngine.Creator;
#endregion using directives

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
	/// <summary>
	/// An interface processor that generates ORM messages for the Emdeon partner.
	/// </summary>
	public class ORMO01_Emdeon : CommonBase, IInterfaceProcessor
	{
        /// <summary>
        /// Shared by every instance and call of this class. Each GenerateMessage call that finds an
        /// action overwrites it with that action's partner message uid as a string, and it stays
        /// null until the first such call.
        /// </summary>
        public static string Hl7PartnerMessageUid;	

        /// <summary>
        /// Constant true for every instance; it does not depend on any state.
        /// </summary>
        public bool HandleErrors
        {
            get
            {
                return true;
            }
        }
		/// <summary>
		/// The body is empty, so a message passed in is neither read nor stored.
		/// </summary>
		public void ConsumeMessage(
			ObjectContext objectContext,
			MessageXmlDefinition messageXmlDefintion,
			MessagesToConsume message)
		{
		}

        /// <summary>
        /// This method will construct an ORM for the pending ORM action of the visit
        /// </summary>
        public string GenerateMessage(
            ObjectContext objectContext,
            MessageXmlDefinition messageXmlDefintion,
            Guid objectUid,
            string objectType, string actionType, string context, Guid HL7ActionTypeObjectUid)
        {
            string strXml = null;
            HL7ActionTypeObjectFactory loHL7ActionTypeObjectFactory = new HL7ActionTypeObjectFactory(objectContext);
            // The filter matches ActionType exactly, so a value such as ORM_X is not found here; a
            // list comes back because more than one row can match.
            IList loHL7ActionTypeObjectIList = loHL7ActionTypeObjectFactory.Find("ObjectUid={0} AND ActionType='ORM'", objectUid);
            // With no matching action the method returns null and deletes nothing.
            if (loHL7ActionTypeObjectIList.Count != 0)
            {
                Console.WriteLine("$$$$$$$$$$$$------------- ORM GenerateMessage $$$$$$$$$");
                // Only the first match is processed; any other matches stay in place for a later
                // call.
                HL7ActionTypeObject loHL7ActionTypeObject = loHL7ActionTypeObjectIList[0] as HL7ActionTypeObject;
                Hl7PartnerMessageUid = loHL7ActionTypeObject.HL7PartnerMessageUid.ToString();
                VisitFactory visitFactory = new VisitFactory(objectContext);
                // The action's ObjectUid equals the objectUid used in the query above, so this is
                // the visit the caller named.
                Visit visit = visitFactory.FindUnique("VisitUid={0}", loHL7ActionTypeObject.ObjectUid);
                SegmentGenerator_ORM_Emdeon loSegmentGenerator = new SegmentGenerator_ORM_Emdeon(objectContext);
                // Order matters: the XML is built while the action and its error rows still exist,
                // and only afterwards are they deleted below.
                strXml = loSegmentGenerator.GenerateXMLSegments(loHL7ActionTypeObject.HL7PartnerMessage.HL7PartnerMessageUid.ToString(), visit.Patient.PersonUid.ToString(), visit.VisitUid.ToString(), "ORM");
                #region Deleting data for further update from MPOC
                IEntityObjectList<HL7MessageError> msgErr = new HL7MessageErrorFactory(objectContext).Find("ActionTypeObjectUid={0}", loHL7ActionTypeObject.HL7ActionTypeObjectUid);
                if (msgErr.Count > 0)
                {
                    for (int i = 0; i < msgErr.Count; i++)
                    {
                        // The linked message is taken before its error row is deleted, so both can
                        // be removed in the same pass.
                        HL7Message hl7message=msgErr[i].HL7Message;
                        ((Neo.Core.GeneralObject)msgErr[i]).Delete();
                        ((Neo.Core.GeneralObject)hl7message).Delete();
                    }
                }
                ((Neo.Core.GeneralObject)loHL7ActionTypeObject).Delete();
                Console.WriteLine("$$$$$$$$$$$$ ActionType deleted $$$$$$$$$");
                #endregion
            }
            // Null when no action was found, otherwise the generator's XML.
            return strXml;
        }
        private void insertIntoHL7Message(ObjectContext objectContext, string VisitUid)
        {
            // Unlike GenerateMessage, the LIKE 'ORM%' filter accepts any ActionType starting with
            // ORM. VisitUid must be a valid Guid string, or the Guid constructor throws
            // FormatException.
            HL7ActionTypeObject obj = new HL7ActionTypeObjectFactory(objectContext).FindUnique("ObjectUid = {0} AND ActionType Like 'ORM%'", new Guid(VisitUid));
            Guid hl7ActionTypeObjectUid;
            // When no action is found the method does nothing.
            if (obj != null)
            {
                hl7ActionTypeObjectUid = obj.HL7ActionTypeObjectUid;
                IEntityObjectList<HL7MessageError> hl7MsgErrorList = new HL7MessageErrorFactory(objectContext).Find("ActionTypeObjectUid = {0}", hl7ActionTypeObjectUid);
                if (hl7MsgErrorList != null)
                {
                    foreach (HL7MessageError hl7MsgError in hl7MsgErrorList)
                    {
                        // The message uid is read before the error is deleted. The message is then
                        // looked up again by that uid and deleted only if it is found.
                        Guid hl7MessageUid = hl7MsgError.HL7MessageUid;
                        hl7MsgError.Delete();
                        HL7Message hl7Msg = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid = {0}", hl7MessageUid);
                        if (hl7Msg != null)
                        {
                            hl7Msg.Delete();
                        }
                    }
                }
                // The action row is removed only after all of its error rows and messages.
                obj.Delete();
            }
        }
        private void updateResultStatus(ObjectContext objectContext, string combinedObservationOrderUid)
        {
            // The input is a comma-separated list of order uids; two uids separated by one comma
            // give two lookups. Every piece must parse as a Guid, so an empty piece, as from a
            // trailing comma, makes the Guid constructor throw FormatException.
            string[] tempObservationOrderUIDs = combinedObservationOrderUid.Split(',');
            for (int i = 0; i < tempObservationOrderUIDs.Length; i++)
            {
                ObservationOrder objectOrder = new ObservationOrderFactory(objectContext).FindUnique("ObservationOrderUid = {0}", new Guid(tempObservationOrderUIDs[i]));
                // Each order's status is set to the Sent value of ResultStatus, stored as a short.
                objectOrder.ResultStatusID = (short)ResultStatus.Sent;
            }
        }
        /// <summary>
        /// Appends ORC, OBR and then every DG1 segment, in that order, from the root of xmlToApp to
        /// the end of preXml's root, and returns the combined document. For example, preXml
        /// &lt;MSG&gt;&lt;PID/&gt;&lt;/MSG&gt; and an xmlToApp root holding ORC, OBR, DG1, DG1 give
        /// a MSG root with the children PID, ORC, OBR, DG1, DG1.
        /// </summary>
        private string AppXMlOBRORCDG1(string preXml, string xmlToApp)
        {
            XmlDocument xmlToAppXmlDocument = new XmlDocument();
            XmlDocument resultXmlDocument = new XmlDocument();
            xmlToAppXmlDocument.LoadXml(xmlToApp);
            XmlNode xnParent;
            resultXmlDocument.LoadXml(preXml);
            XmlNode xmlNodeParent;
            string strFinalXML;
            xnParent = xmlToAppXmlDocument.DocumentElement;
            xmlNodeParent = resultXmlDocument.DocumentElement;
            XmlNode xnFirst = xmlToAppXmlDocument.DocumentElement.FirstChild;
            XmlNode xnFirst2 = resultXmlDocument.DocumentElement.FirstChild;
            // Paths are relative to the root, so only direct children match. If ORC or OBR is
            // absent the node is null, and the Name access below throws NullReferenceException.
            XmlNode ORCNode = xnParent.SelectSingleNode("ORC");
            XmlNode OBRNode = xnParent.SelectSingleNode("OBR");
            XmlNodeList obxNodeList = xnParent.SelectNodes("DG1");
            // A node from one XmlDocument cannot be appended to another, so a new element is
            // created in the result document and filled through InnerXml. Attributes on the source
            // node are not carried over, and Type="Segment" is set on every copy.
            XmlElement eltResult = resultXmlDocument.CreateElement(ORCNode.Name);
            eltResult.SetAttribute("Type", "Segment");
            eltResult.InnerXml = ORCNode.InnerXml;
            xmlNodeParent.AppendChild(eltResult);
            XmlElement eltResult1 = resultXmlDocument.CreateElement(OBRNode.Name);
            eltResult1.SetAttribute("Type", "Segment");
            eltResult1.InnerXml = OBRNode.InnerXml;
            xmlNodeParent.AppendChild(eltResult1);
            for (int i = 0; i < obxNodeList.Count; i++)
            {
                XmlElement eltResult2 = resultXmlDocument.CreateElement(obxNodeList[i].Name);
                eltResult2.SetAttribute("Type", "Segment");
                eltResult2.InnerXml = obxNodeList[i].InnerXml;
                xmlNodeParent.AppendChild(eltResult2);
            }
            strFinalXML = resultXmlDocument.OuterXml;
            return strFinalXML;
        }
        /// <summary>
        /// Copies ORC and OBR the same way as above, then ZCY and ZBL each only when present; DG1
        /// segments are not copied here.
        /// </summary>
        private string AppXMlOBRORC(string preXml, string xmlToApp)
        {
            XmlDocument xmlToAppXmlDocument = new XmlDocument();
            XmlDocument resultXmlDocument = new XmlDocument();
            xmlToAppXmlDocument.LoadXml(xmlToApp);
            XmlNode xnParent;
            resultXmlDocument.LoadXml(preXml);
            XmlNode xmlNodeParent;
            string strFinalXML;
            xnParent = xmlToAppXmlDocument.DocumentElement;
            xmlNodeParent = resultXmlDocument.DocumentElement;
            XmlNode xnFirst = xmlToAppXmlDocument.DocumentElement.FirstChild;
            XmlNode xnFirst2 = resultXmlDocument.DocumentElement.FirstChild;
            XmlNode ORCNode = xnParent.SelectSingleNode("ORC");
            XmlNode OBRNode = xnParent.SelectSingleNode("OBR");
            XmlNode ZCYNode = xnParent.SelectSingleNode("ZCY");
            XmlNode ZBLNode = xnParent.SelectSingleNode("ZBL");
            XmlElement eltResult = resultXmlDocument.CreateElement(ORCNode.Name);
            eltResult.SetAttribute("Type", "Segment");
            eltResult.InnerXml = ORCNode.InnerXml;
            xmlNodeParent.AppendChild(eltResult);
            XmlElement eltResult1 = resultXmlDocument.CreateElement(OBRNode.Name);
            eltResult1.SetAttribute("Type", "Segment");
            eltResult1.InnerXml = OBRNode.InnerXml;
            xmlNodeParent.AppendChild(eltResult1);
            // ZCY and ZBL are optional: a missing one is skipped rather than failing.
            if (ZCYNode != null)
            {
                XmlElement eltResult2 = resultXmlDocument.CreateElement(ZCYNode.Name);
                eltResult2.SetAttribute("Type", "Segment");
                eltResult2.InnerXml = ZCYNode.InnerXml;
                xmlNodeParent.AppendChild(eltResult2);
            }
            if (ZBLNode != null)
            {
                XmlElement eltResult3 = resultXmlDocument.CreateElement(ZBLNode.Name);
                eltResult3.SetAttribute("Type", "Segment");
                eltResult3.InnerXml = ZBLNode.InnerXml;
                xmlNodeParent.AppendChild(eltResult3);
            }
            strFinalXML = resultXmlDocument.OuterXml;
            return strFinalXML;
        }
        /// <summary>
        /// Copies OBR and then every DG1, without ORC; OBR must exist or CreateElement is reached
        /// with a null node.
        /// </summary>
        private string AppXMlOBRDG1(string preXml, string xmlToApp)
        {
            XmlDocument xmlToAppXmlDocument = new XmlDocument();
            XmlDocument resultXmlDocument = new XmlDocument();
            xmlToAppXmlDocument.LoadXml(xmlToApp);
            XmlNode xnParent;
            resultXmlDocument.LoadXml(preXml);
            XmlNode xmlNodeParent;
            string strFinalXML;
            xnParent = xmlToAppXmlDocument.DocumentElement;
            xmlNodeParent = resultXmlDocument.DocumentElement;
            XmlNode xnFirst = xmlToAppXmlDocument.DocumentElement.FirstChild;
            XmlNode xnFirst2 = resultXmlDocument.DocumentElement.FirstChild;
            XmlNode OBRNode = xnParent.SelectSingleNode("OBR");
            XmlNodeList obxNodeList = xnParent.SelectNodes("DG1");
            XmlElement eltResult1 = resultXmlDocument.CreateElement(OBRNode.Name);
            eltResult1.SetAttribute("Type", "Segment");
            eltResult1.InnerXml = OBRNode.InnerXml;
            xmlNodeParent.AppendChild(eltResult1);
            for (int i = 0; i < obxNodeList.Count; i++)
            {
                XmlElement eltResult2 = resultXmlDocument.CreateElement(obxNodeList[i].Name);
                eltResult2.SetAttribute("Type", "Segment");
                eltResult2.InnerXml = obxNodeList[i].InnerXml;
                xmlNodeParent.AppendChild(eltResult2);
            }
            strFinalXML = resultXmlDocument.OuterXml;
            return strFinalXML;
        }
    }
}
