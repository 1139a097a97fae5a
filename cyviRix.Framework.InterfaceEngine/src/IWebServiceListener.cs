/*
 * A contract for processing one transmission for an HL7 partner, using the user name and password
 * it is given.
 */
using Neo.Core;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine
{
    public interface IWebServiceListener
    {
        void ProcessTransmission(HL7Partner partner, ObjectContext objectContext, string mUserName, string mPassword);
    }
}
