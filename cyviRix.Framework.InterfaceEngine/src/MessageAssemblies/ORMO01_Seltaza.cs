/*
 * Produces ORM message XML for a visit through SegmentGenerator_ORM_Seltaza and then removes the
 * action row that asked for it. GenerateMessage reads action rows keyed by the given uid, keeps
 * the first, saves its partner message uid in a static field and loads the matching visit for the
 * generator. Once the XML is built, the row's error records, the messages they reference and
 * finally the action row are deleted, so a repeat call for the same uid returns null. The private
 * helpers delete a visit's action row with its errors, set observation order status, and graft HL7
 * segment elements from one XML string into another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.InterfaceEngine.Creator;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// Sends ORM messages for the second partner through SegmentGenerator_ORM_Seltaza.
    /// ConsumeMessage has an empty body, so this class only produces messages.
    /// </summary>
    public class ORMO01_Seltaza : CommonBase, IInterfaceProcessor
    {
        /// <summary>
        /// One value for the whole process, not per instance; the last GenerateMessage that found
        /// an action row wins, and the value stays after the call. ORMO01_ADS has its own separate
        /// field.
        /// </summary>
        public static string Hl7PartnerMessageUid;

        #region Methods
        public bool HandleErrors
        {
            get
            {
                return true;
            }
        }

        public void ConsumeMessage(ObjectContext objectContext,
                                   MessageXmlDefinition messageXmlDefintion,
                                   MessagesToConsume message)
        {
        }

        /// <summary>
        /// Implements the IInterfaceProcessor.GenerateMessage method, by calling the SegmentGenerator_ORM_Seltaza.
        /// </summary>
        public string GenerateMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, Guid objectUid, string objectType, string actionType, string context, Guid HL7ActionTypeObjectUid)
        {
            
            // Returned as is when no matching action row exists, giving the caller null.
            string outputXML = null;
            HL7ActionTypeObjectFactory HL7ATFact = new HL7ActionTypeObjectFactory(objectContext);
            // Filters on an exact ActionType of 'ORM'; the private delete helper further down uses
            // a prefix match instead.
            IList HL7ATFactList = HL7ATFact.Find("ObjectUid={0} AND ActionType='ORM'", new object[] { objectUid });

            if (HL7ATFactList.Count != 0)
            {
                // Only when at least one row exists; extra rows beyond index 0 stay untouched and
                // survive this call.
                Console.WriteLine("$$$$$$$$$$$$------------- ORM GenerateMessage $$$$$$$$$");
                // for now we will just read one record. but in the future we need to read all..

                HL7ActionTypeObject HL7ATObject = HL7ATFactList[0] as HL7ActionTypeObject;
                Hl7PartnerMessageUid = HL7ATObject.HL7PartnerMessageUid.ToString();
                VisitFactory visitFactory = new VisitFactory(objectContext);
                // The row's ObjectUid was matched to objectUid above, so this is the visit the
                // caller passed in.
                Visit visitBO = visitFactory.FindUnique("VisitUid={0}", new object[] { HL7ATObject.ObjectUid });

                SegmentGenerator_ORM_Seltaza MessageGenerator = new SegmentGenerator_ORM_Seltaza(objectContext);
                // Arguments are the partner message uid (through the HL7PartnerMessage
                // navigation), the patient's PersonUid, the visit uid and 'ORM', all default Guid
                // strings.
                outputXML = MessageGenerator.GenerateXMLSegments(HL7ATObject.HL7PartnerMessage.HL7PartnerMessageUid.ToString(), visitBO.Patient.PersonUid.ToString(), visitBO.VisitUid.ToString(), "ORM");

                // Cleanup runs only after the generator returns, so if generation throws the error
                // rows and action row remain for another attempt.
                IEntityObjectList<HL7MessageError> HL7ErrorFact = new HL7MessageErrorFactory(objectContext).Find("ActionTypeObjectUid={0}", new object[] { HL7ATObject.HL7ActionTypeObjectUid });

                HL7Message HL7MessageObj;
                if (HL7ErrorFact.Count > 0)
                {
                    for (int i = 0; i < HL7ErrorFact.Count; i++)
                    {
                        // The HL7Message is taken from the error row before that row is deleted,
                        // keeping it reachable for the delete that follows.
                        HL7MessageObj = HL7ErrorFact[i].HL7Message;
                        //Deletes the data from the HL7Message table and the HL7MessageError table
                        HL7ErrorFact[i].Delete();
                        HL7MessageObj.Delete();
                    }
                }

                //Deletes row from the HL7ActionType table
                HL7ATObject.Delete();
                Console.WriteLine("$$$$$$$$$$$$ ActionType deleted $$$$$$$$$");
            }

            return outputXML;        
        }

        /// <summary>
        /// Performs deletions only: locates the single action row for the visit with an ActionType
        /// beginning 'ORM', removes every error row and the message each refers to, then the action
        /// row. A null lookup skips all of it.
        /// </summary>
        private void insertIntoHL7Message(ObjectContext objectContext, string VisitUid)
        {
            HL7ActionTypeObject HL7ATObj = new HL7ActionTypeObjectFactory(objectContext)
                .FindUnique("ObjectUid = {0} AND ActionType Like 'ORM%'", new Object[] { new Guid(VisitUid) });

            if (HL7ATObj != null)
            {
                Guid HL7ActionTypeObjectUid = HL7ATObj.HL7ActionTypeObjectUid;
                IEntityObjectList<HL7MessageError> HL7MessageErrorFact = new HL7MessageErrorFactory(objectContext)
                    .Find("ActionTypeObjectUid = {0}", new Object[] { HL7ActionTypeObjectUid });

                if (HL7MessageErrorFact != null)
                {
                    foreach (HL7MessageError HL7MsgErrObj in HL7MessageErrorFact)
                    {
                        // Saved before the error row is deleted so the message lookup below still
                        // has its key.
                        Guid HL7MessageUid = HL7MsgErrObj.HL7MessageUid;
                        HL7MsgErrObj.Delete();

                        HL7Message HL7MessageObj = new HL7MessageFactory(objectContext)
                                                    .FindUnique("HL7MessageUid = {0}", new Object[] { HL7MessageUid });
                        // A missing message is tolerated; only the error row is then removed.
                        if (HL7MessageObj != null)
                        {
                            HL7MessageObj.Delete();
                        }
                    }
                }

                HL7ATObj.Delete();
            }
        }

        private void updateResultStatus(ObjectContext objectContext, string combinedObservationOrderUid)
        {
            // The input is a comma-separated list of Guid strings; an empty part, as from a
            // trailing comma, makes new Guid throw a FormatException.
            string[] ObservationOrderUids = combinedObservationOrderUid.Split(new Char[] { ',' });

            for (int i = 0; i < ObservationOrderUids.Length; i++)
            {
                ObservationOrder OrderBO = new ObservationOrderFactory(objectContext).FindUnique("ObservationOrderUid = {0}", new object[] { new Guid(ObservationOrderUids[i]) });
                // The new status lives on the entity in objectContext; this method persists
                // nothing.
                OrderBO.ResultStatusID = 2;
            }
        }

        /// <summary>
        /// Copies xmlToApp's first ORC, first OBR and all DG1 elements onto the end of preXml's
        /// root and returns the merged XML. Example: a preXml root with MSH, and a source holding
        /// OBR, ORC and one DG1, gives MSH, ORC, OBR, DG1, since ORC is always written first.
        /// Without an ORC or OBR the null node throws at .Name.
        /// </summary>
        private string AppXMlOBRORCDG1(string preXml, string xmlToApp)
        {
            XmlDocument doc = new XmlDocument();
            XmlDocument docxml = new XmlDocument();

            doc.LoadXml(xmlToApp);

            XmlNode root = doc.DocumentElement;
            XmlNode docChild = doc.DocumentElement.FirstChild;

            XmlNode ORCSeg = root.SelectSingleNode("ORC");
            XmlNode OBRSeg = root.SelectSingleNode("OBR");
            XmlNodeList DG1SegList = root.SelectNodes("DG1");

            //The following step is done to format the XML
            docxml.LoadXml(preXml);

            XmlNode docleft = docxml.DocumentElement;
            XmlNode docleftchild = docxml.DocumentElement.FirstChild;

            // Each segment is recreated inside docxml from its InnerXml, because nodes from doc
            // belong to another document and cannot be appended directly; source attributes are
            // lost and Type="Segment" is added.
            XmlElement xmlelementORC = docxml.CreateElement(ORCSeg.Name);
            xmlelementORC.SetAttribute("Type", "Segment");
            xmlelementORC.InnerXml = ORCSeg.InnerXml;
            docleft.AppendChild(xmlelementORC);

            XmlElement xmlelementOBR = docxml.CreateElement(OBRSeg.Name);
            xmlelementOBR.SetAttribute("Type", "Segment");
            xmlelementOBR.InnerXml = OBRSeg.InnerXml;
            docleft.AppendChild(xmlelementOBR);

            // Every DG1 is copied in document order; zero DG1 elements simply adds none.
            for (int counter = 0; counter < DG1SegList.Count; counter++)
            {
                XmlElement xmlelementDG1 = docxml.CreateElement(DG1SegList[counter].Name);
                xmlelementDG1.SetAttribute("Type", "Segment");
                xmlelementDG1.InnerXml = DG1SegList[counter].InnerXml;
                docleft.AppendChild(xmlelementDG1);
            }

            string docleftouterxml = docxml.OuterXml;
            return docleftouterxml;
        }

        /// <summary>
        /// Writes the required ORC and OBR first, then the optional ZCY and ZBL, and returns preXml
        /// with them appended.
        /// </summary>
        private string AppXMlOBRORC(string preXml, string xmlToApp)
        {
            XmlDocument doc = new XmlDocument();
            XmlDocument docxml = new XmlDocument();

            doc.LoadXml(xmlToApp);

            XmlNode root = doc.DocumentElement;
            XmlNode docChild = doc.DocumentElement.FirstChild;

            XmlNode ORCSeg = root.SelectSingleNode("ORC");
            XmlNode OBRSeg = root.SelectSingleNode("OBR");
            XmlNode ZCYSeg = root.SelectSingleNode("ZCY");
            XmlNode ZBLSeg = root.SelectSingleNode("ZBL");

            //The following step is done to format the XML
            docxml.LoadXml(preXml);

            XmlNode docleft = docxml.DocumentElement;
            XmlNode docleftchild = docxml.DocumentElement.FirstChild;

            XmlElement xmlelementORC = docxml.CreateElement(ORCSeg.Name);
            xmlelementORC.SetAttribute("Type", "Segment");
            xmlelementORC.InnerXml = ORCSeg.InnerXml;
            docleft.AppendChild(xmlelementORC);

            XmlElement xmlelementOBR = docxml.CreateElement(OBRSeg.Name);
            xmlelementOBR.SetAttribute("Type", "Segment");
            xmlelementOBR.InnerXml = OBRSeg.InnerXml;
            docleft.AppendChild(xmlelementOBR);

            // Absent ZCY or ZBL is skipped without error; when both are present ZCY precedes ZBL
            // regardless of source order.
            if (ZCYSeg != null)
            {
                XmlElement xmlelementZCY = docxml.CreateElement(ZCYSeg.Name);
                xmlelementZCY.SetAttribute("Type", "Segment");
                xmlelementZCY.InnerXml = ZCYSeg.InnerXml;
                docleft.AppendChild(xmlelementZCY);
            }

            if (ZBLSeg != null)
            {
                XmlElement xmlelementZBL = docxml.CreateElement(ZBLSeg.Name);
                xmlelementZBL.SetAttribute("Type", "Segment");
                xmlelementZBL.InnerXml = ZBLSeg.InnerXml;
                docleft.AppendChild(xmlelementZBL);
            }

            string docleftouterxml = docxml.OuterXml;
            return docleftouterxml;
        }

        /// <summary>
        /// Appends the first OBR and every DG1 only; any ORC is left out, and a source without OBR
        /// throws at .Name.
        /// </summary>
        private string AppXMlOBRDG1(string preXml, string xmlToApp)
        {
            XmlDocument doc = new XmlDocument();
            XmlDocument docxml = new XmlDocument();

            doc.LoadXml(xmlToApp);

            XmlNode root = doc.DocumentElement;
            XmlNode docChild = doc.DocumentElement.FirstChild;

            XmlNode OBRSeg = root.SelectSingleNode("OBR");
            XmlNodeList DG1SegList = root.SelectNodes("DG1");

            //The following step is done to format the XML
            docxml.LoadXml(preXml);

            XmlNode docleft = docxml.DocumentElement;
            XmlNode docleftchild = docxml.DocumentElement.FirstChild;

            XmlElement xmlelementOBR = docxml.CreateElement(OBRSeg.Name);
            xmlelementOBR.SetAttribute("Type", "Segment");
            xmlelementOBR.InnerXml = OBRSeg.InnerXml;
            docleft.AppendChild(xmlelementOBR);

            for (int counter = 0; counter < DG1SegList.Count; counter++)
            {
                XmlElement xmlelementDG1 = docxml.CreateElement(DG1SegList[counter].Name);
                xmlelementDG1.SetAttribute("Type", "Segment");
                xmlelementDG1.InnerXml = DG1SegList[counter].InnerXml;
                docleft.AppendChild(xmlelementDG1);
            }

            string docleftouterxml = docxml.OuterXml;
            return docleftouterxml;
        }
        public ORMO01_Seltaza()
        {
        }
        #endregion

    }
}
