using System;
using System.IO;
using cyviRix.Framework.Interfaces;
using cyviRix.Prm.BusinessObject;
using Neo.Core;

namespace cyviRix.Framework.XmlGenerators
{
	/// <summary>
	/// The QRDA export of MessageProcessor (missing class, written from its caller): the documents the interface engine
	/// generated for the partner message on behalf of the user (HL7Message rows SAVED with that partner message and
	/// LastModifiedByUid) are written into the day's export directory as &lt;HL7MessageUid&gt;.xml and marked HL7Sent.
	/// </summary>
	public class QRDAUtil
	{
		public QRDAUtil(Guid hl7PartnerMessageUid, Guid userUid, IDBContext dbContext, DirectoryInfo directory, string path, string directoryName)
		{
			using (ObjectContext context = dbContext.GetObjectContext(GetType().Name, true))
			{
				foreach (HL7Message message in new HL7MessageFactory(context).Find("HL7PartnerMessageUid = {0} AND LastModifiedByUid = {1} AND Status = {2}",
					hl7PartnerMessageUid, userUid, HL7MessageStatus.SAVED))
				{
					File.WriteAllText(Path.Combine(directory.FullName, message.HL7MessageUid + ".xml"), message.XmlMessage);
					message.Status = HL7MessageStatus.HL7Sent;
				}
				context.SaveChanges();
			}
		}
	}
}
