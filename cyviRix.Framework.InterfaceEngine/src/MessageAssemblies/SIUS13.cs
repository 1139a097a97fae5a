/*
 * Keeps the object context it is given and, when operation type 1 is requested, uses that context
 * to build an HL7 message view factory and query the stored SIUS13 message records.
 */
using System;
using Neo.Core.NeoException;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class SIUS13
    {
        /// <summary>
        /// Set only by the constructor and passed on to the view factory, so the query reads
        /// through the caller's context.
        /// </summary>
        private Neo.Core.ObjectContext objectContext;

        /// <param name="OperationType">Operation Type</param>
        /// <param name="SIUS13ObjectContext">pass Object Context</param>
        public SIUS13(Int32 OperationType, Neo.Core.ObjectContext SIUS13ObjectContext)
        {
            this.objectContext = SIUS13ObjectContext;           
            // Any other operation type only stores the context and runs no query.
            if (OperationType == 1)
            {
                //1. Get Every data

                HL7MessagesViewFactory HL7MessagesFactoryObj = new HL7MessagesViewFactory(objectContext);
                // Selects the stored SIUS13 message definitions, leaving out the one named VALNENIX.
                Neo.Core.IEntityObjectList<HL7MessagesView> HL7MessagesObjectList = HL7MessagesFactoryObj.Find("MessageType='SIUS13' and Name != 'VALNENIX'",null);
                foreach (HL7MessagesView HL7MessagesViewObj in HL7MessagesObjectList)
                {

                }

            }
        }

        private void GenerateXMLMessage() { }
        private void UpdateDB() { }
    }
}
