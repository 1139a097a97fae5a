/*
 * Attaches a report file named in an HL7 result message to an observation order. The override
 * scans the OBX segments under one OBR node for one whose mapped name field reads "Report File
 * Name", and takes its observation value as a file name. It resolves that name inside the sending
 * partner's receive directory. It then hands the file to the inherited attachment processing and
 * links the resulting group to the order as "Result". Messages without that segment return without
 * attaching.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;

using cyviRix.Framework;
using cyviRix.Prm.BusinessObject;

using Neo.Core;
using Neo.Framework;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
	public class ORU_MedGraphics : ORU
	{
		protected override void Special_Attachment(ObjectContext objectContext, ObservationOrder objOO, XmlNode obrNode, XmlDocument xMapping)
		{
			Guid attachmentfileStoreLocationUid = Guid.Empty;
			FileInfo file = null;
			RelAttachmentGroup relAttachGroup = null;
			string attachFilename = string.Empty;
			// This is set before any check, so the flag stays true even when no file is attached.
			isAttachment = true;
			
			XmlElement messageMapping = (XmlElement)xMapping.SelectSingleNode("ORU");
			XmlNodeList obxNodes = obrNode.SelectNodes(".//OBX");
			// If several OBX segments carry that name, the last one wins.
			foreach (XmlNode node in obxNodes)
			{
				string FieldName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(@"//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'Name']", xMapping), node);
				
				if (FieldName.Equals("Report File Name", StringComparison.OrdinalIgnoreCase))
				{
					attachFilename = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(@"//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue']", xMapping), node);
				}
			}
			
			string attachFile = attachFilename;

			if (string.IsNullOrEmpty(attachFilename))
			{
				return;
			}
			// The report file name is read from the partner's receive directory and nowhere else.
			string receiveDirectory = new HL7PartnerFactory(objectContext).FindFirst("ExternalId = {0}", messageMapping.GetAttribute("PartnerName")).ReceiveMessageDirectory.ToString();
			// When attachFilename is rooted, Path.Combine returns it unchanged, so the check below
			// is what rejects it.
			attachFile = Path.Combine(receiveDirectory, attachFilename);
			if (!IsInsideDirectory(receiveDirectory, attachFile))
			{
				return;
			}
			if (!string.IsNullOrEmpty(attachFile))
			{
				// Process_Attachment fills file and relAttachGroup through the ref arguments, and
				// the group uid is read next.
				Process_Attachment(objectContext, objOO, ref file, ref relAttachGroup, attachFilename, attachFile);
			}
			
			insertAttachement(objectContext, objOO, relAttachGroup.RelAttachmentGroupUid, "Result");
		}		

		private static bool IsInsideDirectory(string directory, string path)
		{
			// The trailing separator makes "C:\in" reject "C:\inbox\r.pdf", whose full path starts
			// with "C:\in" but not "C:\in\". GetFullPath also resolves "..", so "..\x.pdf" lands
			// outside the directory and fails.
			string basePath = Path.GetFullPath(directory + Path.DirectorySeparatorChar);
			string fullPath = Path.GetFullPath(path);
			return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
		}
	}
}
