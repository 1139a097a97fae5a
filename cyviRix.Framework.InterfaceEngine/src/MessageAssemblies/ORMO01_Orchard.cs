/*
 * Builds a lab-order (ORM) message for Orchard, then marks the sent orders and clears pending
 * errors. GenerateMessage runs the HL7FetchMessageUids procedure for one action-type record, which
 * returns two tables. It takes the partner message, the SO_or_SP value and the accession number
 * from the first order row, and generates segments only for rows that match all three.
 * Missing-field text from SegmentGenerator_ORM_Orchard is collected across those rows, and any
 * missing field throws, as does an empty result. On success, updateResultStatus sets
 * ResultStatusID on each matched ObservationOrder, and deleteHL7MessageErrors removes logged
 * errors and, when every row matched, the action-type record. The data set is disposed in finally.
 */
using System;
using System.Data;
using Neo.Core;
using Neo.Framework;
using cyviRix.Prm.BusinessObject;
using System.Windows;
using PQRSUtil;
using System.Linq;
using cyviRix.Framework.InterfaceEngine.Creator;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class ORMO01_Orchard : CommonBase, IInterfaceProcessor
    {
        /// <summary>
        /// Reset at the start of each GenerateMessage call; it gathers the generator's
        /// missing-field text over all matched rows.
        /// </summary>
        string missingFields;        
        /// <summary>
        /// Static, so every instance shares one value, and each call overwrites it.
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
            Console.WriteLine("$$$$$$$$$ ORM called : " + objectUid + " " + objectType+" "+ actionType);
            string patientUid;
            string patientExternalID = "";
            string segmentString = "";
            missingFields = "";
            // Table 0 supplies the partner message id. Table 1 has one row per order with
            // HL7PartnerMessageUid, SO_or_SP, CyvirixAccessionNumber, ObservationOrderUid,
            // PatientUid and VisitProcedureUid. The fetch sits outside try, so if it throws,
            // finally does not run.
            DataSet dsBillingProcedure = objectContext.DbDataStore.FetchDataSet("HL7FetchMessageUids", new Object[] { "@HL7ActionTypeObjectUid", HL7ActionTypeObjectUid });
            try
            {
                SegmentGenerator_ORM_Orchard segOrder = new SegmentGenerator_ORM_Orchard(objectContext);
                // An empty table 0 or table 1 throws here at Rows[0], and finally still disposes
                // the data set.
                Hl7PartnerMessageUid = dsBillingProcedure.Tables[0].Rows[0]["HL7PartnerMessageUid"].ToString();
                string SO_or_SP = dsBillingProcedure.Tables[1].Rows[0]["SO_or_SP"].ToString();
                string mCyvirixAccessionNumber = dsBillingProcedure.Tables[1].Rows[0]["CyvirixAccessionNumber"].ToString();
                string combinedObservationOrderUid = "";
                Guid partnerUid = (new HL7PartnerMessageFactory(objectContext).FindUnique("HL7PartnerMessageUid = {0}", new Guid(Hl7PartnerMessageUid)) as HL7PartnerMessage).HL7PartnerUid;
                string senderName = (new HL7PartnerFactory(objectContext).FindUnique("HL7PartnerUid = {0}", partnerUid) as HL7Partner).Name;
                // i counts matched rows starting at 1 and is passed as the segment set ID, so
                // after the loop it is one more than the number of matches.
                int i = 1;
                bool lastflag;
                for (int j = 0; j < dsBillingProcedure.Tables[1].Rows.Count; j++)
                {
                    // Row 0 supplied the three compared values, so it always matches, and at least
                    // one segment is generated.
                    if (Hl7PartnerMessageUid == dsBillingProcedure.Tables[1].Rows[j]["HL7PartnerMessageUid"].ToString() && SO_or_SP == dsBillingProcedure.Tables[1].Rows[j]["SO_or_SP"].ToString() && mCyvirixAccessionNumber == dsBillingProcedure.Tables[1].Rows[j]["CyvirixAccessionNumber"].ToString())
                    {
                        string observationOrderUid = dsBillingProcedure.Tables[1].Rows[j]["ObservationOrderUid"].ToString();
                        patientUid = dsBillingProcedure.Tables[1].Rows[j]["PatientUid"].ToString();
                        patientExternalID = (new PatientFactory(objectContext).FindUnique("PersonUid = {0}", new Guid(patientUid)) as Patient).ExternalID;
                        // Cleared before each row so that only this row's gaps are appended to the
                        // running total.
                        segOrder.missingFields = "";
                        segOrder.setID = i;
                        string segment = segOrder.GenerateXMLSegments(dsBillingProcedure.Tables[1].Rows[j]["PatientUid"].ToString(), observationOrderUid, dsBillingProcedure.Tables[1].Rows[j]["VisitProcedureUid"].ToString(), Hl7PartnerMessageUid, objectUid.ToString(), SO_or_SP);
                        missingFields += segOrder.missingFields;

                        // Example: matched orders A, B and C give combinedObservationOrderUid
                        // "A,B,C", while segmentString keeps the text returned for A.
                        if (i > 1)
                        {
                            combinedObservationOrderUid = combinedObservationOrderUid + "," + observationOrderUid;
                        }
                        else
                        {
                            segmentString = segment;
                            combinedObservationOrderUid = observationOrderUid;
                        }

                        i = i + 1;
                    }
                }
                // Missing fields are checked before blank output, so a row with gaps reports those
                // fields. Both throws happen before any status update or deletion.
                if (missingFields != "")
                {
                    throw new Exception("Error while creating Lab Order => Missing Required Fields for the Patient ExternalID :" + patientExternalID + " for Lab Order to " + senderName + " " + missingFields);
                }
                if (segmentString == "")
                {
                    throw new Exception("Error while creating Lab Order => XML is blank for the Patient ExternalID :" + patientExternalID + " for Lab Order to " + senderName);
                }
                updateResultStatus(objectContext, combinedObservationOrderUid);

                // Example: 3 rows in table 1 that all match leave i at 4, so lastflag is true and
                // the action-type record is deleted. If only 2 match, i is 3 and the record is
                // kept.
                lastflag = dsBillingProcedure.Tables[1].Rows.Count + 1 == i ? true : false;
                deleteHL7MessageErrors(objectContext, objectUid.ToString(), lastflag, HL7ActionTypeObjectUid);//Deletes the errors and the ActionTypeObject on generation of ORM message
                return segmentString;
            }
            finally
            {
                if (dsBillingProcedure != null)
                {
                    dsBillingProcedure.Dispose();
                }
            }
        }

        private void deleteHL7MessageErrors(ObjectContext objectContext, string VisitUid, bool deleteATO, Guid HL7ActionTypeObjectUid)
        {
            // If no record is found, nothing is deleted.
            HL7ActionTypeObject hl7ActionTypeObject = new HL7ActionTypeObjectFactory(objectContext).FindObject(HL7ActionTypeObjectUid);
            if (hl7ActionTypeObject != null)
            {
                Guid actionTypeObjUid = hl7ActionTypeObject.HL7ActionTypeObjectUid;
                IEntityObjectList<HL7MessageError> HL7MessageErrorList = new HL7MessageErrorFactory(objectContext).Find("ActionTypeObjectUid = {0}", actionTypeObjUid);
                if (HL7MessageErrorList != null)
                {
                    foreach (HL7MessageError HL7MessageError in HL7MessageErrorList)
                    {
                        // The message id is captured before the error is deleted so that its
                        // HL7Message can still be looked up and removed.
                        var err = HL7MessageError.HL7MessageUid;
                        HL7MessageError.Delete();

                        HL7Message hl7msg = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid = {0}", err);
                        if (hl7msg != null)
                        {
                            hl7msg.Delete();
                        }
                    }
                }
                if (deleteATO)
                {
                    hl7ActionTypeObject.Delete();//Delete the corresponding ActionTypeObject which is not deleted from the HL7 Program
                }
            }
        }
                        
        //This code has been placed here to update the Lab Results status to hold.
        private void updateResultStatus(ObjectContext objectContext, string combinedObservationOrderUid)
        {
            // Expects comma-separated Guid strings as built in GenerateMessage; new Guid throws on
            // any part that is not a Guid.
            string[] observationOrderArr = combinedObservationOrderUid.Split(',');
            for (int i = 0; i < observationOrderArr.Length; i++)
            {
                ObservationOrder observationOrder = new ObservationOrderFactory(objectContext).FindUnique("ObservationOrderUid = {0}", new Guid(observationOrderArr[i]));
                observationOrder.ResultStatusID = 2;
            }
        }
        #endregion
    }
}
