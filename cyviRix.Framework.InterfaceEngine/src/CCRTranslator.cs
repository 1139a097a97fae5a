/*
 * Decode turns a stored outgoing XML message into the output of the CCR.xslt stylesheet. It then
 * strips the UTF-16 declaration and puts an xml-stylesheet instruction pointing to CCR.xsl in
 * front. Encode and GenerateAck take no part in this path.
 */
using System;
using System.Linq;
using System.Text;
using cyviRix.Prm.BusinessObject;
using ApplicationServer.Interfaces;
using System.Xml;
using System.Xml.Xsl;
using System.IO;

namespace cyviRix.Framework.InterfaceEngine
{
    /// <summary>
    /// Summary description for CCRTranslator.
    /// </summary>
    public class CCRTranslator : IInterfaceTranslator
    {
        #region IInterfaceTranslator Members

        private StringBuilder errorMessage;

        public TranslatorMessage Encode(HL7Partner partner, string input, ref string parseError)
        {
            throw new System.NotImplementedException();
        }

        public string Decode(MessageTransmission messageTransmission, MessagesToSend message, int messageControlId)
        {            
            string decodedMessage = "";
            try
            {
                XmlDocument xDoc = new XmlDocument();
                this.errorMessage = new StringBuilder();
                // Every backslash is removed from the stored XML before parsing. The remaining
                // text must therefore be well-formed XML; if it is not, the parse error goes to
                // the catch block below.
                xDoc.LoadXml(message.XmlMessage.Replace(@"\", ""));
                XmlNamespaceManager xmlNS = new XmlNamespaceManager(xDoc.NameTable);
                xmlNS.AddNamespace("HL7", "urn:hl7-org:v3");
                XslCompiledTransform xslTrans = new XslCompiledTransform();

                // The stylesheet is loaded by relative file name on every call. It must be found
                // at run time next to wherever that path resolves.
                xslTrans.Load("CCR.xslt");

                StringWriter xsT = new System.IO.StringWriter();
                
                //writes the transform to the given textwriter
                xslTrans.Transform(xDoc, null, xsT);

                if (xsT != null)
                {
                    decodedMessage = xsT.ToString();
                    // Writing to a StringWriter produces a UTF-16 declaration, which is removed
                    // here. Only this exact text is matched, so a declaration with other spacing
                    // or quoting would remain.
                    decodedMessage = decodedMessage.Replace("<?xml version=\"1.0\" encoding=\"utf-16\"?>", "");
                    // The instruction is added only when the output does not already contain the
                    // quoted name "CCR.xsl". This prevents a second reference from being
                    // prepended.
                    if (!decodedMessage.Contains("\"CCR.xsl\""))
                    {
                        decodedMessage = @"<?xml-stylesheet type=""text/xsl"" href=""CCR.xsl""?>" + decodedMessage;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures from parsing, loading or transforming are rethrown as one
                // ApplicationException. Its message carries the full text of the original
                // exception.
                throw new ApplicationException(string.Format("CCR Translator Error: {0}", ex.ToString()));
            }
            return decodedMessage;
        }

        public string GenerateAck(string input, bool error, string errorMessage, byte[] header, byte[] footer)
        {
            throw new System.NotImplementedException();
        }
        #endregion
    }

}
