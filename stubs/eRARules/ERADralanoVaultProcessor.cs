// Stand-in for eRARules' ERADralanoVaultProcessor (the remittance posting engine, a separate product): checks that the content is an X12 835 interchange and posts nothing.
using System;
using System.IO;
using System.Xml;
using cyviRix.Framework.Context;
using cyviRix.Framework.InterfaceEngine;
using Neo.Core;

namespace cyviRix.Framework.eRARules.Processor
{
	public class ERADralanoVaultProcessor : IERAInterfaceProessor
	{
		public string FileName { get; set; }

		public string FileID { get; set; }

		public bool ImportERAFile(DBContext dbContext, string file, Guid ClearingHouseUid, bool deleteAfterImport)
		{
			FileName = Path.GetFileName(file);
			using (ObjectContext objectContext = dbContext.GetObjectContext(GetType().Name, true))
			{
				ConsumeERATDMessage(objectContext, File.ReadAllText(file), null, 0);
			}
			if (deleteAfterImport)
			{
				File.Delete(file);
			}
			return true;
		}

		/// <summary>
		/// An interchange (ISA, its element separator at position 3) holding an ST*835 transaction set is accepted; anything
		/// else is refused. The posting rules themselves are not part of this code, so nothing is posted.
		/// </summary>
		public void ConsumeERATDMessage(ObjectContext objectContext, string sContent, XmlDocument fieldMapping, int eraStatus)
		{
			if (sContent == null || sContent.Length < 4 || !sContent.StartsWith("ISA") || !sContent.Contains("ST" + sContent[3] + "835"))
			{
				throw new InvalidDataException("The content is not an X12 835 remittance interchange (ISA ... ST*835); nothing was posted.");
			}
		}
	}
}
