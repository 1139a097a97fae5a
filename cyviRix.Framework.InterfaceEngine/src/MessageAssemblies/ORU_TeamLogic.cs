/*
 * Sets a result message's urgency from the most severe abnormal flag among all resulted orders of
 * the visit, not only the current order. getAbnormalFlagValue ranks the flag codes.
 * SetMessageUrgency keeps the highest-ranked code and looks up the urgency list entry with the
 * matching name.
 */
using cyviRix.Prm.BusinessObject;
using Neo.Core;
using System;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    internal class ORU_TeamLogic : ORU
    {
        /// <summary>
        /// Ranks flags for comparison: C is 4, AL is 3, AB is 2 and N is 1. Any other code,
        /// including one with surrounding spaces, ranks 0 and is never selected.
        /// </summary>
        private int getAbnormalFlagValue(string strAbnormalFlagCode)
        {
            int value = 0;

            switch (strAbnormalFlagCode)
            {
                case "C":
                    value = 4;
                    break;
                case "AL":
                    value = 3;
                    break;
                case "AB":
                    value = 2;
                    break;
                case "N":
                    value = 1;
                    break;
                default:
                    break;
            }

            return value;
        }

        protected override void SetMessageUrgency(ObjectContext objectContext, ObservationOrder objObservationOrder, Message objMessage)
        {
            int max = 0;
            int temp;
            string abnormalflageCode;

            abnormalflageCode = "";

            IEntityObjectList<ObservationOrder> models;

            // Only orders of the same visit that have a result status take part.
            models = new ObservationOrderFactory(objectContext).Find("VisitUid = {0} AND ResultStatusID != NULL", objObservationOrder.Visit.VisitUid);

            foreach (ObservationOrder objectmodel in models)
            {
                if (objectmodel.AbnormalFlagCode != null)
                {
                    temp = getAbnormalFlagValue(objectmodel.AbnormalFlagCode);
                    // The strict comparison keeps the first order seen at the highest rank.
                    // Example: flags N, AB, AB end with max 2 and code AB, which maps to Abnormal
                    // Lab.
                    if (max < temp)
                    {
                        max = temp;
                        abnormalflageCode = objectmodel.AbnormalFlagCode;
                    }
                }
            }

            // N, and a visit with no ranked flag, both fall to Routine. Each branch reads
            // MessageUrgencyUid straight from FindFirst, so the named urgency entries must exist.
            switch (abnormalflageCode.Trim())
            {

                case "AB":
                    objMessage.MessageUrgencyUid = new ListMessageUrgencyFactory(objectContext).FindFirst("Name = 'Abnormal Lab'").MessageUrgencyUid;
                    break;
                case "C":
                    objMessage.MessageUrgencyUid = new ListMessageUrgencyFactory(objectContext).FindFirst("Name = 'Critical'").MessageUrgencyUid;
                    break;
                case "AL":
                    objMessage.MessageUrgencyUid = new ListMessageUrgencyFactory(objectContext).FindFirst("Name = 'Alert'").MessageUrgencyUid;
                    break;
                default:
                    objMessage.MessageUrgencyUid = new ListMessageUrgencyFactory(objectContext).FindFirst("Name = 'Routine'").MessageUrgencyUid;
                    break;
            }
        }
    }
}
