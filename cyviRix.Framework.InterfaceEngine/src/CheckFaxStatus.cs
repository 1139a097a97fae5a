/*
 * Runs a job that finds the first active fax server, creates its transmitter from a type name, and
 * asks the transmitter to check fax statuses. Any exception is logged through
 * SendFax.LogException. A failure notification is then sent for one fixed job schedule, saved in a
 * new context. Completion is logged in every case.
 */
using System;
using Neo.Core;
using Neo.Framework;
using System.Xml.XPath;
using cyviRix.JobEngine.Jobs;
using cyviRix.Prm.BusinessObject;

using cyviRix.Framework.Context;
using cyviRix.Framework.Interfaces;
using Framework.Activation;

namespace cyviRix.Framework.InterfaceEngine
{
    public class CheckFaxStatus : JobBase
    {
        public CheckFaxStatus()
        {
        }
        public override void StartJob(JobHistory eo
                        , IDBContext dbContext
                        , string sParams)
        {
            try
            {
                if (logger.IsInfoEnabled)
                    logger.Info("Starting CheckFaxStatus Job");

                using (ObjectContext db = dbContext.GetObjectContext("CheckFaxStatus", true, null))
                {
                    ListFaxServerFactory listFaxServerCheckStatus = new ListFaxServerFactory(db);
                    // fs is null when no server is active; CreateTransmitter then falls back to
                    // its default type.
                    ListFaxServer fs = listFaxServerCheckStatus.FindFirst("Inactive = {0}", false);

                    IInterfaceFax fax = CreateTransmitter(fs);

                    // If the created type is not an IInterfaceFax, fax is null and this call
                    // throws NullReferenceException, which the catch below handles.
                    fax.CheckFaxStatus(dbContext, db);
                }
            }
            catch (Exception ex)
            {
                SendFax.LogException(dbContext, "CheckFaxStatus", eo.JobScheduleUid, ex, logger);
                // A new context is opened because leaving the using block above has already
                // disposed the first one.
                using (ObjectContext bdContext = dbContext.GetObjectContext("CheckFaxStatus - Failed", true, null))
                {
                    JobScheduleFactory factJobSchedule = new JobScheduleFactory(bdContext);
                    // The notification uses this fixed schedule, not eo.JobScheduleUid.
                    JobSchedule job = factJobSchedule.FindObject(new Guid("0367D315-3D79-4A2E-981F-CAD47937E1ED"));
                    SendFax.JobFailureNotification(dbContext, job, logger);
                    bdContext.SaveChanges(true);
                }
            }
            finally
            {
                if (logger.IsInfoEnabled)
                    logger.Info("Finished CheckFaxStatus");
            }
        }

        /// <summary>
        /// The fax server's transmitter (also SendFax's); null when its type is no IInterfaceFax.
        /// </summary>
        public static IInterfaceFax CreateTransmitter(ListFaxServer fs)
        {
            string aqn = "cyviRix.Framework.InterfaceEngine.Transmission.InterFaxTransmitter, InterfaceEngine";
            // Without a server or with an empty AQN, the default transmitter type name above is
            // used.
            if (fs != null && !string.IsNullOrEmpty(fs.AQN))
            {
                aqn = fs.AQN;
            }
            logger.Debug("Creating fax transmitter of type " + aqn);
            // The as cast returns null, instead of throwing, when the created object does not
            // implement IInterfaceFax.
            return TypeResolver.CreateInstance(aqn) as IInterfaceFax;
        }


    }
}
