/*
 * Builds an outgoing ORM message for a visit, then clears the pending work record that triggered
 * it. GenerateMessage takes the first action-type record of type 'ORM' for the given object and
 * stores its partner message id in a static field. It loads the visit and passes the partner
 * message, patient and visit ids to SegmentGenerator_ORM_Lordavel to get the segment text. It then
 * deletes each error logged against that record along with the error's message, and finally
 * deletes the record itself. ConsumeMessage is empty, so this processor only produces messages.
 */
using System;
using System.Collections;
using Neo.Core;
using Neo.Framework;
using cyviRix.Prm.BusinessObject;
using System.Windows;
using PQRSUtil;
using System.Collections.Generic;
using System.Linq;
using cyviRix.Framework.InterfaceEngine.Creator;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class ORMO01_Lordavel : CommonBase, IInterfaceProcessor
    {
        /// <summary>
        /// Static, so every instance shares one value, and each GenerateMessage call that finds a
        /// record overwrites it with the partner message id as text.
        /// </summary>
        public static string Hl7PartnerMessageUid;
                
        #region IInterfaceProcessor Members

        public bool HandleErrors
        {
            get { return true; }
        }
        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {
        }
        public string GenerateMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, Guid objectUid, string objectType, string actionType, string context, Guid HL7ActionTypeObjectUid)
        {

            string segmentString = null;
            HL7ActionTypeObjectFactory hl7ActionTypeObjectFactory = new HL7ActionTypeObjectFactory(objectContext);
            // objectUid is matched to ObjectUid here and that same value is later looked up as a
            // VisitUid, so callers pass a visit id.
            IList HL7ActionTypeObjectList = hl7ActionTypeObjectFactory.Find("ObjectUid={0} AND ActionType='ORM'", objectUid);
            // With no ORM record, nothing is generated or deleted and null is returned.
            if (HL7ActionTypeObjectList.Count != 0)
            {
                Console.WriteLine("$$$$$$$$$$$$------------- ORM GenerateMessage $$$$$$$$$");
                HL7ActionTypeObject hl7ActionTypeObject=HL7ActionTypeObjectList[0] as HL7ActionTypeObject;
                Hl7PartnerMessageUid = hl7ActionTypeObject.HL7PartnerMessageUid.ToString();
                VisitFactory visitFactory = new VisitFactory(objectContext);
                Visit visit = visitFactory.FindUnique("VisitUid={0}", hl7ActionTypeObject.ObjectUid);
                SegmentGenerator_ORM_Lordavel segOrder = new SegmentGenerator_ORM_Lordavel(objectContext);
                segmentString = segOrder.GenerateXMLSegments(hl7ActionTypeObject.HL7PartnerMessage.HL7PartnerMessageUid.ToString(), visit.Patient.PersonUid.ToString(), visit.VisitUid.ToString(), "ORM");
                IEntityObjectList<HL7MessageError> HL7MessageErrorList = new HL7MessageErrorFactory(objectContext).Find("ActionTypeObjectUid={0}", hl7ActionTypeObject.HL7ActionTypeObjectUid);
                if (HL7MessageErrorList.Count > 0)
                {
                    // Each error's HL7Message is read before the error is deleted, then deleted as
                    // well.
                    for (int i = 0; i < HL7MessageErrorList.Count; i++)
                    {
                        HL7Message HL7msg = HL7MessageErrorList[i].HL7Message;
                        HL7MessageErrorList[i].Delete();
                        HL7msg.Delete();
                    }
                }
                hl7ActionTypeObject.Delete();//Delete the corresponding ActionTypeObject which is not deleted from the HL7 Program
                Console.WriteLine("$$$$$$$$$$$$ ActionType deleted $$$$$$$$$");
            }
            return segmentString;
        }        
        #endregion
    }
}
