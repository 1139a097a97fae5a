/*
 * Base type that keeps the field mapping and find table mapping passed to its constructor in
 * protected fields for derived classes to read.
 */
using Neo.Core;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.Xml;

namespace cyviRix.Framework.InterfaceEngine
{
    public class HL7_Segment_Base
    {
        protected MessageXmlDefinition messageXmlDefintion;
        protected XmlLib xmlFindTableMapping;
        protected XmlLib xmlFieldMapping;

        public HL7_Segment_Base(XmlLib xmlFieldMapping, XmlLib xmlFindTableMapping)
        {
            this.xmlFieldMapping = xmlFieldMapping;
            this.xmlFindTableMapping = xmlFindTableMapping;
        }
    }

}
