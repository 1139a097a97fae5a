/*
 * Attaches a result file named in the OBR segment to an observation order. The file comes from the
 * receive directory of the partner whose ExternalId equals the mapping's PartnerName. Nothing is
 * attached when the file name is empty or the resolved path lies outside that directory, and
 * nothing is attached while errorFlag is set.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;


using Neo.Core;
using Neo.Framework;

using cyviRix.Prm.BusinessObject;
using cyviRix.Framework;
using cyviRix.Framework.InterfaceEngine;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
	public class ORU_GarmeNia: ORU
	{
		protected override void Special_Attachment(ObjectContext objectContext, ObservationOrder objOO, XmlNode obrNode, XmlDocument xMapping)
		{
			
			// This is set before any check, so it stays true even when no file gets attached.
			isAttachment = true;
			XmlElement messageMapping = (XmlElement)xMapping.SelectSingleNode("ORU");
			string messageMappingName = messageMapping.GetAttribute("PartnerName");
			HL7Partner informationSource = new HL7PartnerFactory(objectContext).FindFirst("ExternalId = {0}", messageMappingName);

			string attachFileName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(@"//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'FileName']", xMapping), obrNode);

			 
				string attachFile = informationSource.ReceiveMessageDirectory.ToString() + Path.DirectorySeparatorChar + attachFileName;

				if (string.IsNullOrEmpty(attachFileName))
				{
					return;
				}
				else
				{
					if (string.IsNullOrEmpty(attachFile))
					{
						return;
					}
					else
					{
						if (!IsInsideDirectory(informationSource.ReceiveMessageDirectory.ToString(), attachFile))
						{
							return;
						}
						if (!errorFlag)
						{
							RelAttachmentGroup messageRelAttachmentGroup;
							ProcessAttachment(objectContext, objOO, out messageRelAttachmentGroup, attachFile);

							insertAttachement(objectContext,objOO, messageRelAttachmentGroup.RelAttachmentGroupUid, "Result");
						}

					}
				}
		}

		private static bool IsInsideDirectory(string directory, string path)
		{
			// The trailing separator stops a sibling path such as "C:\in2\f.pdf" from matching the
			// base "C:\in". GetFullPath resolves "..", so "C:\in\..\x.pdf" becomes "C:\x.pdf" and
			// fails the test.
			string basePath = Path.GetFullPath(directory + Path.DirectorySeparatorChar);
			string fullPath = Path.GetFullPath(path);
			return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
		}

	}
}
