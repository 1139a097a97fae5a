/*
 * Defines one CSV-processing contract; the object context is passed by reference, so an
 * implementation may replace the caller's instance.
 */
using System.Collections.Generic;
using Neo.ApplicationFramework.Interfaces;
using Neo.Business.NeoBusinessMethod;
using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.Processor.CSV.Interfaces
{
    public interface ICsvPayment
    {
        void ProcessCSV(ref ObjectContext objectContext, Prm.BusinessObject.MessagesToConsume message, List<string> rows, string xmlString);
    }

}
