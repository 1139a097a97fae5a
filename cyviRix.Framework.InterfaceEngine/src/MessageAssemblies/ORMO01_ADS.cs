/*
 * Turns a visit's queued ORM action row into outbound message XML via SegmentGenerator_ORM_ADS,
 * then clears that queue entry. GenerateMessage finds the action rows whose ObjectUid matches the
 * given uid and uses only the first. It stores that row's partner message uid in a static field,
 * loads the visit and asks the generator for XML. Only after the XML exists does it delete the
 * row's error records, their linked messages and the action row itself. The private helpers delete
 * action rows by visit, set a status on observation orders, and append segment elements from one
 * XML string onto another.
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
    public class ORMO01_ADS : CommonBase, IInterfaceProcessor
    {
        /// <summary>
        /// Static, so every instance in the process shares it; each GenerateMessage call that finds
        /// an action row overwrites it, and the value outlives the call. ORMO01_Seltaza keeps its
        /// own separate copy.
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

        /// <summary>
        /// Empty body: messages passed in for consumption are accepted and ignored.
        /// </summary>
        public void ConsumeMessage(ObjectContext objectContext,
                                   MessageXmlDefinition messageXmlDefintion,
                                   MessagesToConsume message)
        {
        }

        /// <summary>
        /// Implements the IInterfaceProcessor.GenerateMessage method, by calling the SegmentGenerator_ORM_ADS.
        /// </summary>
        public string GenerateMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, Guid objectUid, string objectType, string actionType, string context, Guid HL7ActionTypeObjectUid)
        {

            // Stays null unless an action row is found, so the caller gets null when there is
            // nothing to send.
            string outputXML = null;
            HL7ActionTypeObjectFactory HL7ATFact = new HL7ActionTypeObjectFactory(objectContext);
            // The ActionType must equal 'ORM' exactly here, whereas insertIntoHL7Message below
            // matches any ActionType starting with 'ORM'.
            IList HL7ATFactList = HL7ATFact.Find("ObjectUid={0} AND ActionType='ORM'", new object[] { objectUid });

            
            if (HL7ATFactList.Count != 0)
            {
                Console.WriteLine("$$$$$$$$$$$$------------- ORM GenerateMessage $$$$$$$$$");
                // for now we will just read one record. but in the future we need to read all..

                HL7ActionTypeObject HL7ATObject = HL7ATFactList[0] as HL7ActionTypeObject;
                Hl7PartnerMessageUid = HL7ATObject.HL7PartnerMessageUid.ToString();
                VisitFactory visitFactory = new VisitFactory(objectContext);
                // The action row's ObjectUid equals objectUid because of the filter above, so this
                // loads the visit the caller named.
                Visit visitBO = visitFactory.FindUnique("VisitUid={0}", new object[] { HL7ATObject.ObjectUid });

                SegmentGenerator_ORM_ADS MessageGenerator = new SegmentGenerator_ORM_ADS(objectContext);
                // Passes the partner message uid read through the HL7PartnerMessage navigation,
                // then the patient's PersonUid, the visit uid and the literal 'ORM', each Guid in
                // its default string form.
                outputXML = MessageGenerator.GenerateXMLSegments(HL7ATObject.HL7PartnerMessage.HL7PartnerMessageUid.ToString(), visitBO.Patient.PersonUid.ToString(), visitBO.VisitUid.ToString(), "ORM");

                // Error records tied to this action row are looked up only after generation, so a
                // generator exception leaves them and the action row in place.
                IEntityObjectList<HL7MessageError> HL7ErrorFact = new HL7MessageErrorFactory(objectContext).Find("ActionTypeObjectUid={0}", new object[] { HL7ATObject.HL7ActionTypeObjectUid });

                HL7Message HL7MessageObj;
                if (HL7ErrorFact.Count > 0)
                {
                    for (int i = 0; i < HL7ErrorFact.Count; i++)
                    {
                        // The linked message is read before its error row is deleted, so it can
                        // still be reached and deleted next.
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
        /// Despite its name it inserts nothing: it finds the one action row for the visit whose
        /// ActionType starts with 'ORM', deletes each of its error rows plus any message they point
        /// to, then deletes the action row. If no action row is found, nothing is deleted.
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
                        // The message uid is copied out before the error row is deleted so the
                        // message can still be looked up afterwards.
                        Guid HL7MessageUid = HL7MsgErrObj.HL7MessageUid;
                        HL7MsgErrObj.Delete();

                        HL7Message HL7MessageObj = new HL7MessageFactory(objectContext)
                                                    .FindUnique("HL7MessageUid = {0}", new Object[] { HL7MessageUid });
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
            // Expects comma-separated Guid strings; "a,b" gives two parts, but a trailing comma
            // yields an empty part that new Guid rejects with a FormatException.
            string[] ObservationOrderUids = combinedObservationOrderUid.Split(new Char[] { ',' });

            for (int i = 0; i < ObservationOrderUids.Length; i++)
            {
                ObservationOrder OrderBO = new ObservationOrderFactory(objectContext).FindUnique("ObservationOrderUid = {0}", new object[] { new Guid(ObservationOrderUids[i]) });
                // Only sets the value on the entity held by objectContext; nothing is saved in
                // this method.
                OrderBO.ResultStatusID = 2;
            }
        }

        /// <summary>
        /// Appends the first ORC, the first OBR and every DG1 child of xmlToApp's root to the end
        /// of preXml's root, in that order. Example: a preXml root holding MSH and PID plus a
        /// source with ORC, OBR and two DG1 gives MSH, PID, ORC, OBR, DG1, DG1. A missing ORC or
        /// OBR leaves a null node that throws at .Name.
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

            // A fresh element is built in docxml because a node owned by doc cannot be appended to
            // another XmlDocument; the source's attributes are dropped and only Type="Segment" is
            // set.
            XmlElement xmlelementORC = docxml.CreateElement(ORCSeg.Name);
            xmlelementORC.SetAttribute("Type", "Segment");
            xmlelementORC.InnerXml = ORCSeg.InnerXml;
            docleft.AppendChild(xmlelementORC);

            XmlElement xmlelementOBR = docxml.CreateElement(OBRSeg.Name);
            xmlelementOBR.SetAttribute("Type", "Segment");
            xmlelementOBR.InnerXml = OBRSeg.InnerXml;
            docleft.AppendChild(xmlelementOBR);

            // DG1 segments keep their source order; with none present nothing is added.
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
        /// ORC and OBR are copied as in AppXMlOBRORCDG1 and both must exist; instead of DG1, the
        /// optional ZCY and ZBL segments follow.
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

            // A missing ZCY or ZBL is skipped rather than throwing, and when both exist ZCY always
            // lands before ZBL whatever their source order.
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
        /// Carries over only the first OBR and every DG1; no ORC is copied, and a missing OBR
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

        public ORMO01_ADS()
        {
        }
        #endregion

    }
}
