/*
 * Turns accepted care-management plans that have no superbill yet into superbills, one care type
 * at a time. StartJob reads checkbox controls from the job's parameter XML to pick the care types,
 * then calls HandleSuperbillCreation for each one. Each call returns a summary or throws, and
 * StartJob appends that text to the job history's JobInfo, separated by "; ".
 * HandleSuperbillCreation opens its own object context, gets an AR batch from createDefaultBatch,
 * then hands each matching plan to the care management service and saves after each plan.
 */
using System;
using Neo.Core;
using cyviRix.Framework.Interfaces;
using System.Data.Common;
using cyviRix.Prm.BusinessObject;
using cyviRix.FrameworkBO.Services;
using cyviRix.FrameworkBO.Services.PatientCareManagement;
using cyviRix.JobEngine.Jobs;
using System.Text;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Collections.Generic;
using cyviRix.Framework.Util;

namespace cyviRix.Framework.InterfaceEngine
{
	public class PatientCareManagementCreateSuperbill : JobBase
	{
		protected static log4net.ILog logger = cyviRix.Framework.Util.Logging.MyLogger;

		public PatientCareManagementCreateSuperbill()
			: base()
		{
		}

		public override void StartJob(JobHistory eo, IDBContext dbCntx, string sParams)
		{
			// Process each care type
			List<string> careTypesToProcess = new List<string>();

			// sParams holds sibling Control elements, so wrapping them in a root makes one
			// document that the /root XPath queries can read. Malformed XML throws here, outside
			// any catch, before any care type runs.
			XDocument xDoc = XDocument.Parse("<root>" + sParams + "</root>");

			// CCM (Including CCM-STAFF)
			if (xDoc.XPathSelectElement("/root/Control[@Name='prmCheckBoxCCM' and @Value='true']") != null)
			{
				// The staff-minutes radio button swaps CCM for CCM-STAFF instead of adding a
				// second entry, so at most one of the two runs.
				if (xDoc.XPathSelectElement("/root/Control[@Name='prmRadioButtonCCMStaffMinutes' and @Value='true']") == null)
				{
					careTypesToProcess.Add("CCM");
				}
				else
				{
					careTypesToProcess.Add("CCM-STAFF");
				}
			}

			// CPO
			if (xDoc.XPathSelectElement("/root/Control[@Name='prmCheckBoxCPO' and @Value='true']") != null)
			{
				careTypesToProcess.Add("CPO");
			}

			// BHI
			if (xDoc.XPathSelectElement("/root/Control[@Name='prmCheckBoxBHI' and @Value='true']") != null)
			{
				careTypesToProcess.Add("BHI");
			}

			// APCM
			if (xDoc.XPathSelectElement("/root/Control[@Name='prmCheckBoxAPCM' and @Value='true']") != null)
			{
				careTypesToProcess.Add("APCM");
			}

			// GUIDE
			if (xDoc.XPathSelectElement("/root/Control[@Name='prmCheckBoxGUIDE' and @Value='true']") != null)
			{
				careTypesToProcess.Add("GUIDE");
			}

			foreach (string careType in careTypesToProcess)
            {
				// Each care type has its own try, so one failure sets the status to Error and
				// records its message, but the remaining types still run.
				try
				{
					string jobResult = HandleSuperbillCreation(dbCntx, careType);
					if (!string.IsNullOrEmpty(jobResult))
					{
						if (!string.IsNullOrEmpty(eo.JobInfo))
						{
							eo.JobInfo += "; ";
						}
						eo.JobInfo += jobResult;
					}
				}
				catch (Exception ex)
				{
					eo.Status = (short)JobHistoryStatus.Error;
					if (!string.IsNullOrEmpty(eo.JobInfo))
					{
						eo.JobInfo += "; ";
					}
					eo.JobInfo += ex.Message;
				}
            }
		}

		/// <summary>
		/// Returns a summary such as "CPO: Patients=3 Superbills=5". It throws if the care type has
		/// no uid or no AR batch can be created.
		/// </summary>
		public string HandleSuperbillCreation(IDBContext dbCntx, string careType)
        {
			StringBuilder sbInfo = new StringBuilder();
			List<Guid> lstPatientUniqueID = new List<Guid>();
			int superbillCount = 0;

			bool staffMinutes = false;
			// CCM-STAFF looks up and processes plans as CCM, only changing the unused minutes, so
			// its summary also begins with "CCM".
			if (careType == "CCM-STAFF")
			{
				staffMinutes = true;
				careType = "CCM";
			}

			// Validate care type
			Guid careTypeUid = PatientCareManagementService.GetCareTypeUid(careType);
			if (careTypeUid == Guid.Empty)
			{
				logger.Error("Invalid care type: " + careType);
				throw new Exception(careType + ": Invalid care type");
			}

			using (ObjectContext objectContext = dbCntx.GetObjectContext(this.GetType().ToString()))
			{
				try
				{
					// A batch is created on every call, before the plans are queried, so it is
					// made even when no plan matches.
					ARBatchInfo arBatch = createDefaultBatch(objectContext);
					if (arBatch == null)
					{
						logger.Error("Failed to create default AR Batch for Care Management Superbill Creation.");
						throw new Exception(careType + ": Failed to create default AR Batch for Care Management Superbill Creation.");
					}

					// Find all management plans with 'No Superbill' has been submitted for the given care type
					var completedManagementPlans = new ViewPatientCareManagementReviewAcceptedWithNoSuperbillFactory(objectContext).Find("CareType = {0} AND CareTypeUid = {1}", careType, careTypeUid);

					completedManagementPlans.Sort(new string[] { "PatientUid", "LogMonth", "ProviderUid" }, SortDirection.Asc);

					foreach (ViewPatientCareManagementReviewAcceptedWithNoSuperbill mp in completedManagementPlans)
					{
						// In staff-minutes mode no approved minutes are passed as unused;
						// otherwise all approved minutes are.
						int minutesUnused = (staffMinutes) ? 0 : mp.ApprovedMinutes;

						var ret = PatientCareManagementService.ProcessCcmCpo(objectContext, careType, mp.PatientUid, mp.ProviderUid, mp.LogMonth, mp.ApprovedMinutes,
						minutesUnused, mp.IsComplex, mp.IsCOCM, mp.IsGeneral, arBatch.ARBatchUid, out string message);

						// A non-empty message counts the plan as a warning, not a superbill, and
						// does not add its patient to the patient count.
						if (!string.IsNullOrEmpty(message))
						{
							LogError.LogToInterfaceEngineLog_Error(message);
							logger.Warn(string.Format("Warning during Care Management Superbill Creation for PatientUid: {0}, LogMonth: {1} - {2}",
								mp.PatientUid, mp.LogMonth, message));

							sbInfo.Append(string.Format("Warning during Care Management Superbill Creation for PatientUid: {0}, LogMonth: {1} - {2}",
								mp.PatientUid, mp.LogMonth, message));
						}
						else
						{
							// Patients counts distinct patients with at least one success: two
							// plans for one patient in different months give Patients=1
							// Superbills=2.
							if (!lstPatientUniqueID.Contains(mp.PatientUid))
							{
								lstPatientUniqueID.Add(mp.PatientUid);
							}
							superbillCount++;
						}
						// Saving after each plan keeps the earlier plans' changes even if a later
						// plan throws.
						if (objectContext.HasChanges)
						{
							objectContext.SaveChanges(true);
						}
					}
				}
				catch (Exception ex)
				{
					LogError.LogToInterfaceEngineLog_Error(ex.Message);
					logger.Error("Unexpected error occured during Care Management Superbill Creation", ex);
					// The exception goes back to StartJob, which records its message and marks the
					// job as Error.
					throw ex;
				}
			}

			return careType + ": Patients=" + lstPatientUniqueID.Count.ToString() + " Superbills=" + superbillCount.ToString();
		}

		private static ARBatchInfo createDefaultBatch(ObjectContext objectContext)
		{
			// create AR batch for superbills
			var workLog = Framework.Reporting.WorkflowLog.Create(nameof(PatientCareManagementCreateSuperbill), (short)SystemReceivableType.SystemBatch);

			Guid ownerUid = Guid.Empty;

			PracticeSettings practiceSetting = PracticeSettings.GetPracticeSettings(objectContext, false);
			// The batch owner comes from practice settings, and an empty uid stops batch creation.
			ownerUid = practiceSetting.DefaultSystemARBatchOwnerUid;

			if (ownerUid == Guid.Empty)
			{
				// Returning null here makes HandleSuperbillCreation throw for this care type. The
				// reason is written to the work log.
				workLog.Add("PracticeSettings.DefaultSystemARBatchOwnerUid must be defined.", true);
				return null;
			}

			ARBatchInfo batch = ARBatch.CreateBatchImmediately(objectContext, "Care Management Superbill Creation", true, NeoDate.Today,
				"Care Management Superbill Creation Job", ownerUid, false, workLog);

			return batch;
		}
	}
}
