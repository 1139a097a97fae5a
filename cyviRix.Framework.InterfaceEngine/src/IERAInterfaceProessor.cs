/*
 * A contract for importing ERA files for a clearing house, with an option to delete each file
 * afterwards. It also consumes ERA message content using an XML field mapping and a status value.
 */
using System;
using System.Xml;
using Neo.Core;
using cyviRix.Framework.Context;

namespace cyviRix.Framework.InterfaceEngine
{
    public interface IERAInterfaceProessor
    {
        bool ImportERAFile(DBContext dbContext, string file, Guid ClearingHouseUid, bool deleteAfterImport);

        void ConsumeERATDMessage(ObjectContext objectContext, string sContent, XmlDocument fieldMapping, int eraStatus);

        string FileName { get; set; }

        string FileID { get; set; }
    }
}
