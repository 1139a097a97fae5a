/*
 * Internal listener contract; Listen hands back processed and error counts and error text through
 * ref parameters.
 */
using System;
using System.Data.Common;
using System.Net.Mime;
using System.Xml.Schema;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    interface IInterfaceListener
    {
        void Listen(Interfaces.IDBContext dbContext, Guid hl7PartnerUid, ref Int32 numprocessed, ref Int32 numerrors, ref String errors);
    }
}
