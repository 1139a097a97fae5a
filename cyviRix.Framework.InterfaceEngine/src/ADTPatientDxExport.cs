/*
 * Builds an outbound patient diagnosis ADT message as an XML string for one person and one HL7
 * action record. GenerateMessage loads the action record, follows its partner message to the
 * partner to get a name for error text, and reads the diagnosis uids from the action's context
 * XML. It passes them, with the person uid and the partner message uid, to ADTSegmentGenerator,
 * which returns the segment XML. Missing-field text from the generator is gathered in the instance
 * field missingFields. Any such text, or an empty result, is thrown as an exception that names the
 * patient's external id and the partner.
 */
using System;
using System.Collections;
using System.Web;
using System.Xml;
using Neo.Core;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.Util;
using cyviRix.Framework.InterfaceEngine.Creator;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies;

namespace cyviRix.Framework.InterfaceEngine
{
    public class ADTPatientDxExport : CommonBase, IInterfaceProcessor
    {
        public bool HandleErrors
        {
            get
            {
                return true;
            }
        }
        private string missingFields;
        private string megrtype;

        public static string Hl7PartnerMessageUid;

        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {
        }

        public string GenerateMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, Guid objectUid, string objectType, string actionType, string context, Guid Hl7ActionTypeObjectUid)
        {
			Console.WriteLine("$$$$$$$$$ ADT called : " + objectUid.ToString() + " " + objectType + " " + actionType);
			string patExternalID="";
			string messageAppend = "";
			string reqMessage = "";
            // missingFields is an instance field that later lines append to, so it is cleared at
            // the start of each call; otherwise text left by an earlier call would make every
            // later call on this instance throw.
            missingFields = "";
            int setId = 1;
            // The action record supplies both the partner message uid and the context XML that
            // lists the diagnoses to export.
            HL7ActionTypeObject hl7ActionTypeObject = new HL7ActionTypeObjectFactory(objectContext).FindObject(Hl7ActionTypeObjectUid);
            ADTSegmentGenerator ADTSegGenerator = new ADTSegmentGenerator(objectContext);
            // The partner is reached in two steps, action record to partner message to partner;
            // the resulting name is used only in the error texts below.
            Guid hl7PartnerUid = new HL7PartnerMessageFactory(objectContext).FindUnique("HL7PartnerMessageUid = {0}", hl7ActionTypeObject.HL7PartnerMessageUid).HL7PartnerUid;
            string partnerName = new HL7PartnerFactory(objectContext).FindUnique("HL7PartnerUid = {0}", hl7PartnerUid).Name;
            ArrayList assignedDiagnosisList = new ArrayList();
            XmlDocument xmlDoc = new XmlDocument();
            // LoadXml throws an XmlException if the stored context XML is not well formed, so a
            // bad action record fails here before any segment is built.
            xmlDoc.LoadXml(hl7ActionTypeObject.MessageContextXML);
            // Selects every DiagnosisUid element directly under a DiagnosisList anywhere in the
            // context, in document order; a context with two such elements holding a and b yields
            // the list a, b, and a context with none yields an empty list that is still passed on.
            XmlNodeList assignedDiagnosisNodeList = xmlDoc.SelectNodes("//DiagnosisList/DiagnosisUid");
            foreach (XmlNode node in assignedDiagnosisNodeList)
            {
                assignedDiagnosisList.Add(node.InnerText);
            }
            // objectUid is taken as the PersonUid of a patient; the external id is read before
            // generation so both error messages below can cite it.
            patExternalID = new PatientFactory(objectContext).FindUnique("PersonUid = {0}", objectUid).ExternalID;
            // The generator's own missing-field text is cleared and its set id is assigned before
            // GenerateXMLSegments runs, since the generator reports through these members rather
            // than through its return value.
            ADTSegGenerator.missingFields = "";
            ADTSegGenerator.setID = setId;
            // All three ids are handed over as strings; the diagnosis list holds the InnerText of
            // each DiagnosisUid node unchanged.
            reqMessage = ADTSegGenerator.GenerateXMLSegments(objectUid.ToString(), assignedDiagnosisList, hl7ActionTypeObject.HL7PartnerMessageUid.ToString());
			megrtype = ADTSegGenerator.GetAttributeValue("MergType");
            // Whatever the generator reported as missing is added to this instance's text, which
            // the check below turns into an exception.
            missingFields += ADTSegGenerator.missingFields;
            if (setId > 1)
            {
                if(megrtype.ToUpper()=="PV1DG1"){
                    messageAppend = AppXMlPV1DG1(messageAppend, reqMessage);
                }
            }
            else
            { messageAppend = reqMessage; }
            // Missing fields are checked before a blank result, so when both occur the
            // missing-field message is the one thrown; both are thrown as plain Exception with the
            // patient external id and partner name in the text.
            if (missingFields != "")
            {
				throw new Exception("Error while creating Patient Demographics ADT => Missing Required Fields for the Patient ExternalID :" + patExternalID + " for HL7Partner " + partnerName + " " + missingFields);
            }
            // An empty string here means the generator returned no XML, and that is reported
            // separately from missing fields.
            if (messageAppend == "")
            {
				throw new Exception("Error while creating Patient Demographics ADT => XML is blank for the Patient ExternalID :" + patExternalID + " for HL7Partner " + partnerName);
            }

			// On success the generator's XML is returned as is.
			return messageAppend;
        }

        #region AppXMlOBRORCDG1
        private string AppXMlOBRORCDG1(string preXml, string xmlToApp)
        {
            XmlDocument xDoc = new XmlDocument();
            XmlDocument xDocFinal = new XmlDocument();
            xDoc.LoadXml(xmlToApp);
            XmlNode xMessage = xDoc.DocumentElement;
            XmlNode child = xDoc.DocumentElement.FirstChild;
            XmlNode nodeORC = xMessage.SelectSingleNode("ORC");
            XmlNode nodeOBR = xMessage.SelectSingleNode("OBR");
            XmlNode nodeNTE = xMessage.SelectSingleNode("NTE");
            XmlNodeList nodeDG1 = xMessage.SelectNodes("DG1");
            XmlNodeList nodeOBX = xMessage.SelectNodes("OBX");
            xDocFinal.LoadXml(preXml);
            XmlNode xMessageFinal = xDocFinal.DocumentElement;
            XmlNode childFinal = xDocFinal.DocumentElement.FirstChild;
            XmlElement elementORC = xDocFinal.CreateElement(nodeORC.Name);
            elementORC.SetAttribute("Type", "Segment");
            elementORC.InnerXml = nodeORC.InnerXml;
            xMessageFinal.AppendChild(elementORC);
            XmlElement elementOBR = xDocFinal.CreateElement(nodeOBR.Name);
            elementOBR.SetAttribute("Type", "Segment");
            elementOBR.InnerXml = nodeOBR.InnerXml;
            xMessageFinal.AppendChild(elementOBR);
            if (nodeNTE != null)
            {
                XmlElement elementNTE = xDocFinal.CreateElement(nodeNTE.Name);
                elementNTE.SetAttribute("Type", "Segment");
                elementNTE.InnerXml = nodeNTE.InnerXml;
                xMessageFinal.AppendChild(elementNTE);
            }
            for (int j = 0; j < nodeDG1.Count; j++)
            {
                XmlElement elementDG1 = xDocFinal.CreateElement(nodeDG1[j].Name);
                elementDG1.SetAttribute("Type", "Segment");
                elementDG1.InnerXml = nodeDG1[j].InnerXml;
                xMessageFinal.AppendChild(elementDG1);
            }
            for (int k = 0; k < nodeOBX.Count; k++)
            {
                XmlElement elementOBX = xDocFinal.CreateElement(nodeOBX[k].Name);
                elementOBX.SetAttribute("Type", "Segment");
                elementOBX.InnerXml = nodeOBX[k].InnerXml;
                xMessageFinal.AppendChild(elementOBX);
            }
            string sFinalMsg = xDocFinal.OuterXml;
            return sFinalMsg;
        }
        #endregion

        #region AppXMlOBRORC
        private string AppXMlOBRORC(string preXml, string xmlToApp)
        {
            XmlDocument xDoc = new XmlDocument();
            XmlDocument xDocFinal = new XmlDocument();
            xDoc.LoadXml(xmlToApp);
            XmlNode xMessage = xDoc.DocumentElement;
            XmlNode child = xDoc.DocumentElement.FirstChild;
            XmlNode nodeORC = xMessage.SelectSingleNode("ORC");
            XmlNode nodeOBR = xMessage.SelectSingleNode("OBR");
            XmlNode nodeZCY = xMessage.SelectSingleNode("ZCY");
            XmlNode nodeZBL = xMessage.SelectSingleNode("ZBL");
            XmlNode nodeZCI = xMessage.SelectSingleNode("ZCI");
            XmlNode nodeZSA = xMessage.SelectSingleNode("ZSA");
            xDocFinal.LoadXml(preXml);
            XmlNode xMessageFinal = xDocFinal.DocumentElement;
            XmlNode childFinal = xDocFinal.DocumentElement.FirstChild;
            if (nodeZCI != null)
            {
                XmlElement elementZCI = xDocFinal.CreateElement(nodeZCI.Name);
                elementZCI.SetAttribute("Type", "Segment");
                elementZCI.InnerXml = nodeZCI.InnerXml;
                xMessageFinal.AppendChild(elementZCI);
            }
            XmlElement elementORC = xDocFinal.CreateElement(nodeORC.Name);
            elementORC.SetAttribute("Type", "Segment");
            elementORC.InnerXml = nodeORC.InnerXml;
            xMessageFinal.AppendChild(elementORC);
            XmlElement elementOBR = xDocFinal.CreateElement(nodeOBR.Name);
            elementOBR.SetAttribute("Type", "Segment");
            elementOBR.InnerXml = nodeOBR.InnerXml;
            xMessageFinal.AppendChild(elementOBR);
            if (nodeZCY != null)
            {
                XmlElement elementZCY = xDocFinal.CreateElement(nodeZCY.Name);
                elementZCY.SetAttribute("Type", "Segment");
                elementZCY.InnerXml = nodeZCY.InnerXml;
                xMessageFinal.AppendChild(elementZCY);
            }
            if (nodeZBL != null)
            {
                XmlElement elementZBL = xDocFinal.CreateElement(nodeZBL.Name);
                elementZBL.SetAttribute("Type", "Segment");
                elementZBL.InnerXml = nodeZBL.InnerXml;
                xMessageFinal.AppendChild(elementZBL);
            }
            if (nodeZSA != null)
            {
                XmlElement elementZSA = xDocFinal.CreateElement(nodeZSA.Name);
                elementZSA.SetAttribute("Type", "Segment");
                elementZSA.InnerXml = nodeZSA.InnerXml;
                xMessageFinal.AppendChild(elementZSA);
            }
            string sFinalMsg = xDocFinal.OuterXml;
            return sFinalMsg;
        }
        #endregion

        #region AppXMlPV1DG1
        private string AppXMlPV1DG1(string preXml, string xmlToApp)
        {
            XmlDocument xDoc = new XmlDocument();
            XmlDocument xDocFinal = new XmlDocument();
            xDoc.LoadXml(xmlToApp);
            XmlNode xMessage = xDoc.DocumentElement;
            XmlNode child = xDoc.DocumentElement.FirstChild;
            XmlNode nodePV1 = xMessage.SelectSingleNode("PV1");
            XmlNodeList nodeDG1 = xMessage.SelectNodes("DG1");
            xDocFinal.LoadXml(preXml);
            XmlNode xMessageFinal = xDocFinal.DocumentElement;
            XmlNode childFinal = xDocFinal.DocumentElement.FirstChild;
            XmlElement elementPV1 = xDocFinal.CreateElement(nodePV1.Name);
            elementPV1.SetAttribute("Type", "Segment");
            elementPV1.InnerXml = nodePV1.InnerXml;
            xMessageFinal.AppendChild(elementPV1);
            for (int j = 0; j < nodeDG1.Count; j++)
            {
                XmlElement elementDG1 = xDocFinal.CreateElement(nodeDG1[j].Name);
                elementDG1.SetAttribute("Type", "Segment");
                elementDG1.InnerXml = nodeDG1[j].InnerXml;
                xMessageFinal.AppendChild(elementDG1);
            }
            string sFinalMsg = xDocFinal.OuterXml;
            return sFinalMsg;
        }
        #endregion
    }
}
