/*
 * Turns an order XML that holds several OBR and ORC segments into one OBR and ORC pair whose OBR.4
 * lists every test code. The override collects the OBR.4.1 text of each OBR in document order and
 * removes every OBR and ORC after the first from the root element. It then replaces the first
 * OBR's OBR.4 with a new "Repeater Element" holding one CDATA sub-component per collected code,
 * built by parseXML.
 */
using System;
using System.Xml;

namespace cyviRix.Framework.InterfaceEngine
{
    public class ORM_DI : ORM
    {
        protected override string SetSingleOBRwithAllTestcodes(string inputxmlMessage)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(inputxmlMessage);
            // RemoveChild below works only if the OBR and ORC elements are direct children of this
            // root element; nested ones make it throw an ArgumentException.
            XmlNode xMessage = xDoc.SelectSingleNode("//root");
            XmlNodeList obrList = xDoc.SelectNodes(".//OBR");
            XmlNodeList orcList = xDoc.SelectNodes(".//ORC");
            System.Collections.ArrayList arrTestCode = new System.Collections.ArrayList();
            for (int i = 0; i < obrList.Count; i++)
            {
                // Every OBR must contain an OBR.4.1 node, since its text is read unconditionally;
                // codes are gathered in document order before the extra OBRs are removed.
                XmlNode obrNode = obrList[i].SelectSingleNode(".//OBR.4.1");
                arrTestCode.Add(obrNode.InnerText);
                if (i != 0)
                {
                    xMessage.RemoveChild(obrList[i]);
                }
            }
            for (int j = 0; j < orcList.Count; j++)
            {
                if (j != 0)
                {
                    xMessage.RemoveChild(orcList[j]);
                }
            }
            XmlNode replaceObr = obrList[0].SelectSingleNode(".//OBR.4");
            XmlElement conElem = parseXML(xDoc, "OBR.4", "Repeater Element", "");
            for (int k = 1; k <= arrTestCode.Count; k++)
            {
                // Child names are "OBR.4.1" with the position appended, giving OBR.4.11 and
                // OBR.4.12 for the first two codes and OBR.4.110 for the tenth.
                conElem.AppendChild(parseXML(xDoc, "OBR.4.1" + k.ToString(), "Sub Component", arrTestCode[k - 1].ToString()));
            }
            obrList[0].ReplaceChild(conElem, replaceObr);
            return xDoc.InnerXml;
        }
        private XmlElement parseXML(XmlDocument xDoc, string elementName, string elementType, string elementValue)
        {
            XmlElement newElem = xDoc.CreateElement(elementName);
            newElem.SetAttribute("Type", elementType);


            // An empty value leaves the element without content, which is how the repeater
            // container is built; non-empty values are wrapped in CDATA so characters such as < or
            // & pass through unescaped.
            if (elementValue != "")
            {
                XmlNode xNode = xDoc.CreateCDataSection(elementValue);
                newElem.AppendChild(xNode);
            }
            return newElem;
        }
    }
}
