/*
 * Builds an outgoing file name by prefixing the base name with the visit number read from the
 * message's HL7 XML.
 */
using System.Xml;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
  public class Transmitter_AllaniaCLM : GenericTransmitter
  {
    protected override string GenerateFolderFilename(MessagesToSend message, string baseFilename)
    {
      var folderFilename = string.Empty;

      var parseDocument = new XmlDocument();
      parseDocument.LoadXml(message.HL7Message.XmlMessage);
      var visitNumber = CommonBase.GetHL7FieldValue("//PV1.3.4", parseDocument);
      // If the lookup returns null or empty, the base name is used unchanged. Otherwise visit
      // 12345 with base msg.hl7 gives 12345_msg.hl7.
      if (!string.IsNullOrEmpty(visitNumber))
      {
        folderFilename += visitNumber + "_";
      }

      folderFilename += baseFilename;

      return (folderFilename);
    }
  }
}
