/*
 * Declares an empty DepositAuditService class with only a parameterless constructor; it holds no
 * state and has no behavior.
 */
using cyviRix.Framework.Reporting;
using cyviRix.Prm.BusinessObject;
using log4net;
using log4net.Repository.Hierarchy;
using Neo.Core;
using Neo.Framework;
using System.Linq;
using System.Xml.XPath;
using Framework.Util;
using Enumerable = System.Linq.Enumerable;

namespace cyviRix.Framework.InterfaceEngine.Processor.CSV.Services
{
    public class DepositAuditService
    {

        public DepositAuditService()
        {

        }
    }
}
