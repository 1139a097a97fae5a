using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using cyviRix.Framework.InterfaceEngine.Parser;
using cyviRix.Framework.InterfaceEngine.Processor.Creator;
using cyviRix.Prm.BusinessObject;
using ApplicationServer.Interfaces;

namespace cyviRix.Framework.InterfaceEngine
{
    /// <summary>
    /// The raw HL7 v2 translator (lost class, written from its callers): received text becomes the engine's XML through
    /// the parser, an outbound message's segment XML becomes HL7 text, and receipts are acknowledged with MSA AA or AE.
    /// </summary>
    public class HL7Translator : IInterfaceTranslator
    {
        /// <summary>
        /// The nesting the processors read (//PID/NTE, OBX and NTE under their OBR); segments of the message that a
        /// structure does not name go flat under MSH.
        /// </summary>
        private static readonly Dictionary<string, string> Structures = new Dictionary<string, string>
        {
            { "ADT", "<MSH><PID><NTE/><PV1/></PID></MSH>" },
            { "ORU", "<MSH><PID><NTE/><PV1/><ORC/><OBR><NTE/><OBX><NTE/></OBX></OBR></PID></MSH>" }
        };

        /// <summary>
        /// Type and event come from MSH-9. A message the parser rejects gives no output and its error in parseError.
        /// </summary>
        public TranslatorMessage Encode(HL7Partner partner, string input, ref string parseError)
        {
            TranslatorMessage msg = new TranslatorMessage();
            msg.Input = input;
            try
            {
                string[] messageType = HeaderFields(input)[9].Split(input[4]);
                msg.MessageType = messageType[0];
                msg.MessageEvent = messageType.Length > 1 ? messageType[1] : "";

                XmlDocument structure = new XmlDocument();
                string template;
                structure.LoadXml(Structures.TryGetValue(msg.MessageType, out template) ? template : "<MSH/>");
                foreach (string segment in input.Split('\r').Select(s => s.Trim('\n').Split(input[3])[0]).Distinct())
                {
                    if (segment.Length == 3 && structure.SelectSingleNode("//" + segment) == null)
                    {
                        structure.DocumentElement.AppendChild(structure.CreateElement(segment));
                    }
                }

                parser hl7Parser = new parser(input, msg.MessageType, structure.OuterXml, "\r");
                hl7Parser.callParseMsg(input, msg.MessageType);
                msg.Output = hl7Parser.msgXML.OuterXml;
            }
            catch (Exception ex)
            {
                parseError = ex.Message;
            }
            return msg;
        }

        /// <summary>
        /// An MSH of the partner message's type and event, the given control ID and the generated MSH's own fields,
        /// then every segment (an element named without a dot) in document order, each ended by the segment terminator.
        /// Values are written as the generators give them.
        /// </summary>
        public string Decode(MessageTransmission messageTransmission, MessagesToSend message, int messageControlId)
        {
            Delimiter delimiter = new Delimiter { FieldSeparator = "|", ComponentSeparator = "^", RepeationSeparator = "~", EscapeCharacter = "\\", SubComponentSeparator = "&" };
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(message.XmlMessage);
            List<XmlElement> segments = xml.DocumentElement.SelectNodes("descendant::*[not(contains(name(), '.'))]").Cast<XmlElement>().ToList();
            XmlElement generatedHeader = segments.FirstOrDefault(s => s.Name == "MSH");

            string[] header = (generatedHeader == null ? "MSH" : Value(generatedHeader, delimiter)).Split(delimiter.FieldSeparator[0]);
            Array.Resize(ref header, Math.Max(header.Length, 12));
            header[1] = delimiter.ComponentSeparator + delimiter.RepeationSeparator + delimiter.EscapeCharacter + delimiter.SubComponentSeparator;
            header[6] = string.IsNullOrEmpty(header[6]) ? DateTime.Now.ToString("yyyyMMddHHmmss") : header[6];
            if (string.IsNullOrEmpty(header[8]) && message.HL7PartnerMessage != null)
            {
                header[8] = message.HL7PartnerMessage.MessageType + delimiter.ComponentSeparator + message.HL7PartnerMessage.MessageEvent;
            }
            header[9] = messageControlId.ToString();
            header[10] = string.IsNullOrEmpty(header[10]) ? (messageTransmission.TestMode ? "T" : "P") : header[10];
            header[11] = string.IsNullOrEmpty(header[11]) ? "2.5.1" : header[11];

            StringBuilder hl7 = new StringBuilder(string.Join(delimiter.FieldSeparator, header)).Append(delimiter.SegmentTerminator);
            foreach (XmlElement segment in segments.Where(s => s != generatedHeader))
            {
                hl7.Append(Value(segment, delimiter)).Append(delimiter.SegmentTerminator);
            }
            return hl7.ToString();
        }

        /// <summary>
        /// An ACK to the received message (header framing bytes, MSH answering its sender, MSA AE with the error text or
        /// AA, footer bytes).
        /// </summary>
        public string GenerateAck(string input, bool error, string errorMessage, byte[] header, byte[] footer)
        {
            string[] received = HeaderFields(input);
            string[] ack = { "MSH", "^~\\&", received[5], received[6], received[3], received[4], DateTime.Now.ToString("yyyyMMddHHmmss"), "",
                "ACK^" + received[9].Split('^').Skip(1).FirstOrDefault(), received[10], received[11], received[12] };
            string msa = "MSA|" + (error ? "AE" : "AA") + "|" + received[10] + (error ? "|" + errorMessage.Replace("\r", " ").Replace("\n", " ") : "");
            return Encoding.ASCII.GetString(header ?? new byte[0]) + string.Join("|", ack) + "\r" + msa + "\r" + Encoding.ASCII.GetString(footer ?? new byte[0]);
        }

        /// <summary>
        /// MSH-1 to MSH-12 of the message's first segment by their standard numbers (index 0 unused), empty without an MSH.
        /// </summary>
        private static string[] HeaderFields(string input)
        {
            string[] parts = input != null && input.StartsWith("MSH") && input.Length > 3 ? input.Split('\r', '\n')[0].Split(input[3]) : new string[0];
            return Enumerable.Range(0, 13).Select(n => n == 1 && parts.Length > 0 ? input[3].ToString() : n >= 2 && n - 1 < parts.Length ? parts[n - 1] : "").ToArray();
        }

        /// <summary>
        /// A segment, field or component: its text, or its numbered children (PID.5 -> PID.5.1 ...) joined by the
        /// separator of the next level, gaps left empty; a field repeated joins its repetitions with the repetition separator.
        /// </summary>
        private static string Value(XmlElement element, Delimiter delimiter)
        {
            int depth = element.Name.Split('.').Length;
            List<XmlElement> children = element.ChildNodes.OfType<XmlElement>().Where(c => c.Name.Split('.').Length == depth + 1).ToList();
            if (children.Count == 0)
            {
                return depth == 1 ? element.Name : element.InnerText;
            }
            string separator = depth == 1 ? delimiter.FieldSeparator : depth == 2 ? delimiter.ComponentSeparator : delimiter.SubComponentSeparator;
            ILookup<int, string> values = children.ToLookup(c => int.Parse(c.Name.Split('.')[depth]), c => Value(c, delimiter));
            IEnumerable<string> positions = Enumerable.Range(1, values.Max(v => v.Key)).Select(p => string.Join(delimiter.RepeationSeparator, values[p]));
            return (depth == 1 ? element.Name + separator : "") + string.Join(separator, positions);
        }
    }
}
