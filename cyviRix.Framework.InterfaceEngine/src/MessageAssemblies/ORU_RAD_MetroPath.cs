/*
 * Builds the result notes by appending each NTE segment's note text, formatted but not trimmed,
 * followed by an RTF paragraph break and a space.
 */
using Neo.Core.Util;
using System;
using System.Xml;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class ORU_RAD_MetroPath : ORU_Rad
    {
        protected override string setRadNteNodes(string sNotes, XmlNodeList RadNteNodes, bool isAttachment)
        {
            foreach (XmlNode NTENode in RadNteNodes)
            {
                string result = string.Empty;
                result = CommonBase.GetHL7FieldValueWithoutTrim(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'NTE']/HL7FieldMapping[@FieldName = 'ObservationValue.Notes']", xMapping), NTENode);
                result = FormatRawMessageSpecialCharacters(result, isAttachment);
                // A note that is exactly a period becomes empty, so that segment contributes only
                // the paragraph break.
                if (result == ".")
                {
                    result = result.Replace(".", "").Trim();
                }
                sNotes = sNotes + result + "\\par";
                sNotes = sNotes + " ";
            }
            return sNotes;
        }
    }
}
