using System;
using cyviRix.Framework.Interfaces;
using Neo.Core;
using cyviRix.Prm.BusinessObject;


namespace cyviRix.Framework.InterfaceEngine.DralanoVault.CustomClasses
{
	#region class ePATransportCorepointSender - implements Generic RESTful transport service for ePA send process
	/// <summary>
	/// implements RESTful service for ePA send process
	/// </summary>
	public class ePATransportCorepointSender : GenericCorepointSender
	{
        #region Public Method Member(s)

	    /// <summary>
	    /// Chooses the branch in UpdateRelVisitMedication and also forms part of its context id.
	    /// </summary>
	    protected enum ProcessStatus : int
	    {
	        Failure = 0,
	        Success = 1
	    }

        

        /// <summary>
        /// Passed as the timeout argument of SaveChanges when the medication update is committed.
        /// </summary>
        public const int _MaxTimeout = 3636;

        /// <summary>
	    /// Special handling for foreign Oject to indicate issue
	    /// </summary>
	    /// <param name="dbContext"></param>
	    /// <param name="transmissionOutboundUid"></param>
	    /// <param name="exception"></param>
        public override void UpdateForeignObjectsForFailure(IDBContext dbContext, Guid transmissionOutboundUid, Exception exception)
	    {
	        // The exception's Message is written into the medication's status text.
	        UpdateRelVisitMedication(dbContext, transmissionOutboundUid, ProcessStatus.Failure, exception);
        }

	    /// <summary>
	    /// Special handling for foreign Oject to indicate success
	    /// </summary>
	    /// <param name="dbContext"></param>
	    /// <param name="transmissionOutboundUid"></param>
	    public override void UpdateForeignObjectsForSuccess(IDBContext dbContext, Guid transmissionOutboundUid)
	    {
            // Only the failure branch reads the exception, so null is passed here.
            UpdateRelVisitMedication(dbContext, transmissionOutboundUid, ProcessStatus.Success, null);
        }

	    /// <summary>
	    /// Updates RelVisitMedication object with Failure or Success
	    /// </summary>
	    /// <param name="dbContext"></param>
	    /// <param name="transmissionOutboundUid"></param>
	    /// <param name="updateType"></param>
	    /// <param name="exception"></param>
	    protected void UpdateRelVisitMedication(IDBContext dbContext, Guid transmissionOutboundUid, ProcessStatus updateType, Exception exception)
	    {
            // Gives the success and failure updates distinct context ids, for example
            // "cyviRix.Framework.InterfaceEngine.DralanoVault.CustomClasses.ePATransportCorepointSender:Failure".
            // A subclass gets its own type name.
            var dbContextUniqueId = $"{GetType()}:{updateType}";

            using (ObjectContext objectContext = dbContext.GetObjectContext(dbContextUniqueId, true))
            {
                TransmissionOutbound transmissionOutbound = new TransmissionOutboundFactory(objectContext).FindObject(transmissionOutboundUid);
                // If either record is missing, the method returns quietly, saves nothing and
                // raises nothing to the caller.
                if (transmissionOutbound == null) return;

                RelVisitMedication relVisitMedication = new RelVisitMedicationFactory(objectContext).FindObject(transmissionOutbound.ForeignObjectUid);
                if (relVisitMedication == null) return;

                // Update given relVisitMedication before committing
                if(updateType == ProcessStatus.Success)
                {
                    // ePAStatus and the general status are set together so they stay in step.
                    relVisitMedication.ePAStatus = RelVisitMedication.ePAStatuss.ePASent;
                    relVisitMedication.SetStatus(RelVisitMedication.Statuss.ePASent, "ePA Request Sent");
                }
                else
                {
                    relVisitMedication.ePAStatus = RelVisitMedication.ePAStatuss.ePAError;
                    relVisitMedication.SetStatus(RelVisitMedication.Statuss.ePAError, "ePA Request Error: " + exception.Message);
                }

                // Both fields are committed in one save.
                objectContext.SaveChanges(true, _MaxTimeout);
            }
        }

		#endregion
	}
	#endregion
}
