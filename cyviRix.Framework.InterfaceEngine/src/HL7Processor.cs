/*
 * Pairs a generate method and a consume method for HL7 message records; each starts by taking the
 * object context that its message record belongs to.
 */
using System;
using Neo.Core;
using log4net;

using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.Xml;
using cyviRix.Framework.Util;
using cyviRix.Framework.Exceptions;
using cyviRix.Framework;

namespace cyviRix.Framework.InterfaceEngine
{
  class HL7Processor
  {
    public HL7Processor()
    {
    }

    #region Units Implementation

    public void GenerateMessage(MessagesToGenerate ato, HL7Message message)
    {
      ObjectContext objectContext = message.Context;

      throw new Exception("The method or operation is not implemented.");
    }

    public void ConsumeMessage(MessagesToConsume message)
    {
      ObjectContext objectContext = message.Context;
    }

    #endregion
  }
}
