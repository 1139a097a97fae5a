using System;
using System.IO;
using cyviRix.Framework.Interfaces;

namespace cyviRix.Framework.XmlGenerators
{
	/// <summary>
	/// A QRDA export of MessageProcessor (missing class, written from its caller); it writes its partner's documents as QRDAUtil does.
	/// </summary>
	public class MUIIQRDAAggregateUtil : QRDAUtil
	{
		public MUIIQRDAAggregateUtil(Guid hl7PartnerMessageUid, Guid userUid, IDBContext dbContext, DirectoryInfo directory, string path, string directoryName)
			: base(hl7PartnerMessageUid, userUid, dbContext, directory, path, directoryName)
		{
		}
	}
}
