using System;
using System.Data;
using System.Globalization;
using System.Xml;
using Neo.Core;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies;

namespace cyviRix.Framework.InterfaceEngine.Creator
{
    /// <summary>
    /// Base of the outbound segment generators: writes segments as XML text nodes (Segment, Composite
    /// Element, Element, Sub Component), checks required fields and holds the partner's field mapping.
    /// </summary>
    public abstract class SegmentGeneratorBase : CommonBase
    {
        protected readonly string STANDARD_DATE_FORMAT = "yyyyMMddHHmmss";
        protected readonly string STANDARD_DATE_ONLY_FORMAT = "yyyyMMdd";

        protected ObjectContext objectContext;
        private DataSet _dsTable;
        /// <summary>
        /// The result of the current stored procedure; the row-based RequiredFieldValidation reads it. Never null: a
        /// segment's finally block clears it even when that segment fetched nothing.
        /// </summary>
        protected DataSet dsTable
        {
            get { return _dsTable ?? (_dsTable = new DataSet()); }
            set { _dsTable = value; }
        }
        protected XmlDocument _fieldMapping = new XmlDocument();
        /// <summary>Index of the field that failed the last RequiredFieldValidation.</summary>
        protected int MissingField;

        protected string OpenParentNode(string NodeName, string NodeType)
        {
            return "<" + NodeName + " Type=\"" + NodeType + "\">";
        }

        protected string CloseParentNode(string NodeName)
        {
            return "</" + NodeName + ">";
        }

        /// <summary>An empty node, so that later fields keep their positions.</summary>
        protected string CreateNode(string NodeName, string NodeType)
        {
            return "<" + NodeName + " Type=\"" + NodeType + "\"/>";
        }

        protected string CreateNode(string NodeName, string NodeType, string ValueType, string Value)
        {
            return CreateNode(NodeName, NodeType, ValueType, Value, false);
        }

        /// <summary>
        /// Strings go in CDATA. A "datetime" value given as date text is written as yyyyMMddHHmmss, or
        /// yyyyMMdd with formatDateOnly; an empty or minimum date gives an empty node, and text that is no
        /// date (an already formatted value) is written as it is.
        /// </summary>
        protected string CreateNode(string NodeName, string NodeType, string ValueType, string Value, bool formatDateOnly)
        {
            string sReturnString = "<" + NodeName + " Type=\"" + NodeType + "\">";
            switch (ValueType.ToLower())
            {
                case "string":
                    sReturnString += "<![CDATA[" + Value + "]]>";
                    break;
                case "datetime":
                    DateTime date;
                    if (DateTime.TryParse(Value, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
                    {
                        if (date != DateTime.MinValue)
                        {
                            sReturnString += date.ToString(formatDateOnly ? STANDARD_DATE_ONLY_FORMAT : STANDARD_DATE_FORMAT);
                        }
                    }
                    else
                    {
                        sReturnString += Value;
                    }
                    break;
                default:
                    sReturnString += Value;
                    break;
            }
            return sReturnString + "</" + NodeName + ">";
        }

        /// <summary>True when no value in Fields is empty; else MissingField is the index of the first empty one.</summary>
        protected bool RequiredFieldValidation(ref string[] Fields)
        {
            for (int i = 0; i < Fields.Length; i++)
            {
                if (Fields[i] == null || Fields[i].Trim() == "")
                {
                    MissingField = i;
                    return false;
                }
            }
            return true;
        }

        /// <summary>True when none of the named columns of row iRowIndex of dsTable is empty; else MissingField is the index of the first empty one.</summary>
        protected bool RequiredFieldValidation(ref string[] Fields, int iRowIndex)
        {
            for (int i = 0; i < Fields.Length; i++)
            {
                if (dsTable.Tables[0].Rows[iRowIndex][Fields[i]].ToString().Trim() == "")
                {
                    MissingField = i;
                    return false;
                }
            }
            return true;
        }

        /// <summary>The option attribute (MergType, InsertDICOM ...) of the partner's message node in the mapping last loaded; "" when not set.</summary>
        public string GetAttributeValue(string attributeName)
        {
            return GetMessageOptionValue(_fieldMapping, attributeName) ?? "";
        }

        /// <summary>Appends segment XML text built by these methods to the root of message.</summary>
        protected static void AppendXml(XmlDocument message, string segment)
        {
            XmlDocumentFragment fragment = message.CreateDocumentFragment();
            fragment.InnerXml = segment;
            message.DocumentElement.AppendChild(fragment);
        }

        protected Exception GenerateException(string sMessage, string sSource)
        {
            Exception ex = new Exception(sMessage);
            ex.Source = sSource;
            return ex;
        }

        /// <summary>
        /// Builds a segment from the partner's mapping: each child of HL7Segment[@type] whose BusinessObject is
        /// empty or the data's class gives the node named by its XPath ("PV1.7.1" is a sub component of the
        /// composite "PV1.7"), read from data by its FieldName path and Fortmatting. The fields are expected in
        /// order; skipped positions are written empty. A Required="True" field without a value throws.
        /// </summary>
        protected string GenerateSegmentFromMapping(string segmentType, IEntityObject data)
        {
            XmlNode segmentNode = _fieldMapping.SelectSingleNode("//HL7Segment[@type = '" + segmentType + "']");
            if (segmentNode == null)
            {
                return "";
            }
            string segment = OpenParentNode(segmentType, "Segment");
            string composite = null;
            int field = 0, component = 0;
            foreach (XmlNode node in segmentNode.ChildNodes)
            {
                XmlElement mapping = node as XmlElement;
                if (mapping == null || mapping.GetAttribute("XPath") == "")
                {
                    continue;
                }
                string businessObject = mapping.GetAttribute("BusinessObject");
                if (businessObject != "" && businessObject != data.GetType().Name)
                {
                    continue;
                }
                string fieldName = mapping.GetAttribute("FieldName");
                string value = HL7Generator.GetFieldValue(fieldName, mapping.GetAttribute("Fortmatting"), data) ?? "";
                if (value == "" && mapping.GetAttribute("Required") == "True")
                {
                    throw GenerateException("Required field -" + fieldName + " is missing in " + segmentType + " Segment", "SegmentGeneratorBase.GenerateSegmentFromMapping()");
                }
                string[] parts = mapping.GetAttribute("XPath").Split('.');
                int f = int.Parse(parts[1]);
                int c = parts.Length > 2 ? int.Parse(parts[2]) : 0;
                if (f != field)
                {
                    if (composite != null)
                    {
                        segment += CloseParentNode(composite);
                        composite = null;
                    }
                    for (int i = field + 1; i < f; i++)
                    {
                        segment += CreateNode(segmentType + "." + i, "Element");
                    }
                    field = f;
                    component = 0;
                    if (c > 0)
                    {
                        composite = segmentType + "." + f;
                        segment += OpenParentNode(composite, "Composite Element");
                    }
                }
                for (int i = component + 1; i < c; i++)
                {
                    segment += CreateNode(composite + "." + i, "Sub Component");
                }
                component = c;
                segment += CreateNode(segmentType + "." + f + (c > 0 ? "." + c : ""), c > 0 ? "Sub Component" : "Element", "string", value);
            }
            if (composite != null)
            {
                segment += CloseParentNode(composite);
            }
            return segment + CloseParentNode(segmentType);
        }
    }
}
