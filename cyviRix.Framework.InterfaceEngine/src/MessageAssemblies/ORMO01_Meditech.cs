/*
 * Produces the ORM message XML for a visit with a pending ORM action record, using
 * SegmentGenerator_ORM_Meditech to build it. GenerateMessage takes the first action whose
 * ActionType is exactly ORM for the object uid and records its partner message uid in a static
 * field. It builds the XML from the visit and its patient, then deletes the action's error rows,
 * their HL7 messages and the action itself. Inbound messages are ignored.
 */
#region using directives

using System;
using System.Collections;
using System.Collections.Generic;

using Neo.Brokers;
using Neo.Core;
using Neo.Framework;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.InterfaceEngine.Constants;
using cyviRix.Framework.InterfaceEngine.Creator;
#endregion using directives

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
	/// <summary>
	/// An interface processor that generates ORM messages for the Meditech partner.
	/// </summary>
	public class ORMO01_Meditech : CommonBase, IInterfaceProcessor
	{
        /// <summary>
        /// Shared by all instances; each GenerateMessage call that finds an action overwrites it,
        /// and it is null until then.
        /// </summary>
        public static string Hl7PartnerMessageUid;	

        public bool HandleErrors
        {
            get
            {
                return true;
            }
        }
		/// <summary>
		/// The body is empty, so nothing in the message is read.
		/// </summary>
		public void ConsumeMessage(
			ObjectContext objectContext,
			MessageXmlDefinition messageXmlDefintion,
			MessagesToConsume message)
		{
		}

        /// <summary>
        /// This method will construct an ORM for the pending ORM action of the visit
        /// </summary>
        public string GenerateMessage(
            ObjectContext objectContext,
            MessageXmlDefinition messageXmlDefintion,
            Guid objectUid,
            string objectType, string actionType, string context, Guid HL7ActionTypeObjectUid)
        {
            string strXml = null;
            HL7ActionTypeObjectFactory loHL7ActionTypeObjectFactory = new HL7ActionTypeObjectFactory(objectContext);
            IList loHL7ActionTypeObjectIList = loHL7ActionTypeObjectFactory.Find("ObjectUid={0} AND ActionType='ORM'", objectUid);
            // With no matching action, null is returned and nothing is deleted; with several
            // matches, only the first is used.
            if (loHL7ActionTypeObjectIList.Count != 0)
            {
                Console.WriteLine("$$$$$$$$$$$$------------- ORM GenerateMessage $$$$$$$$$");
                HL7ActionTypeObject loHL7ActionTypeObject = loHL7ActionTypeObjectIList[0] as HL7ActionTypeObject;
                Hl7PartnerMessageUid = loHL7ActionTypeObject.HL7PartnerMessageUid.ToString();
                VisitFactory visitFactory = new VisitFactory(objectContext);
                Visit visit = visitFactory.FindUnique("VisitUid={0}", loHL7ActionTypeObject.ObjectUid);
                SegmentGenerator_ORM_Meditech loSegmentGenerator = new SegmentGenerator_ORM_Meditech(objectContext);
                // Generated before any deletion, while the action and its partner message are
                // still present.
                strXml = loSegmentGenerator.GenerateXMLSegments(loHL7ActionTypeObject.HL7PartnerMessage.HL7PartnerMessageUid.ToString(), visit.Patient.PersonUid.ToString(), visit.VisitUid.ToString(), "ORM");
                #region Deleting data for further update from MPOC
                IEntityObjectList<HL7MessageError> msgErr = new HL7MessageErrorFactory(objectContext).Find("ActionTypeObjectUid={0}", loHL7ActionTypeObject.HL7ActionTypeObjectUid);
                if (msgErr.Count > 0)
                {
                    for (int i = 0; i < msgErr.Count; i++)
                    {
                        // Taken before its error row is deleted, so both are removed together.
                        HL7Message hl7message=msgErr[i].HL7Message;
                        ((Neo.Core.GeneralObject)msgErr[i]).Delete();
                        ((Neo.Core.GeneralObject)hl7message).Delete();
                    }
                }
                ((Neo.Core.GeneralObject)loHL7ActionTypeObject).Delete();
                Console.WriteLine("$$$$$$$$$$$$ ActionType deleted $$$$$$$$$");
                #endregion
            }
            // Null when no action was found, otherwise the generator's XML.
            return strXml;
        }        
	}
}
