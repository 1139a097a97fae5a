using System;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.JobEngine;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.Jobs
{
	[Collection("Database")]
	public class PatientCareManagementCreateSuperbillTests
	{
		private const string Ccm = "6C1D8A40-3E0B-4F3A-9D51-0A7F3C2B1001";
		private static readonly Guid Patient = Guid.NewGuid(), Provider = Guid.NewGuid();

		/// <summary>
		/// Without batchOwner the default AR batch owner is NULL. Months are numbered from 0, so
		/// index 0 is LogMonth "2025-01"; the string form holds only up to nine months.
		/// </summary>
		private static void Setup(bool batchOwner, params int[] approvedMinutesByMonth)
		{
			Engine.Sql("DELETE FROM PatientCareManagementReview; DELETE FROM SuperbillProcedure; DELETE FROM Superbill; DELETE FROM ARBatch;" +
				" DELETE FROM PracticeSettings; DELETE FROM ListProcedure WHERE Code IN ('99490', '99439');" +
				" INSERT INTO PracticeSettings (PracticeSettingsUid, DefaultSystemARBatchOwnerUid) VALUES (UUID(), @p0);" +
				" INSERT INTO ListProcedure (ProcedureUid, Code, Inactive) VALUES (UUID(), '99490', 0), (UUID(), '99439', 0)",
				batchOwner ? (object)Guid.NewGuid().ToString() : DBNull.Value);
			for (int month = 0; month < approvedMinutesByMonth.Length; month++)
			{
				Engine.Sql("INSERT INTO PatientCareManagementReview (PatientCareManagementReviewUid, PatientUid, ProviderUid, CareTypeUid, LogMonth, ApprovedMinutes, Accepted)" +
					" VALUES (UUID(), @p0, @p1, @p2, @p3, @p4, 1)", Patient, Provider, Ccm, "2025-0" + (month + 1), approvedMinutesByMonth[month]);
			}
		}

		private static string Run(bool staffMinutes)
		{
			// Turns on CCM and chooses between staff minutes and the other minutes option.
			JobHistory run = JobRun.Run(JobRun.CareManagementSuperbills,
				"<Control Name=\"prmCheckBoxCCM\" Value=\"true\"/><Control Name=\"prmRadioButtonCCMStaffMinutes\" Value=\"" + staffMinutes.ToString().ToLower() + "\"/>");
			return run.JobInfo;
		}

		private static string Codes(string month)
		{
			// Counts only superbills in a system batch; returns null when the month has none.
			return Engine.Scalar("SELECT GROUP_CONCAT(CONCAT(p.Code, 'x', sp.Units) ORDER BY sp.DisplayOrder) FROM Superbill s" +
				" JOIN SuperbillProcedure sp ON sp.SuperbillUid = s.SuperbillUid JOIN ListProcedure p ON p.ProcedureUid = sp.ProcedureUid" +
				" WHERE s.PatientUid = @p0 AND s.ClaimingProviderUid = @p1 AND s.CareManagementLogMonth = @p2" +
				" AND s.ARBatchUid IN (SELECT ARBatchUid FROM ARBatch WHERE IsSystemBatch = 1)", Patient, Provider, month) as string;
		}

		[Fact]
		public void BillsEachAcceptedMonthOnceInASystemBatch()
		{
			// 45 minutes: the base code plus 1 unit (25 left after 20). 65 minutes: the base code
			// plus 2 units (45 left).
			Setup(true, 45, 65);

			Assert.Equal("CCM: Patients=1 Superbills=2", Run(false));
			// 20 minutes for the base code, one add-on unit per further 20, at most two.
			Assert.Equal("99490x1,99439x1", Codes("2025-01"));
			Assert.Equal("99490x1,99439x2", Codes("2025-02"));

			// A second run bills no month twice.
			Assert.Equal("CCM: Patients=0 Superbills=0", Run(false));
			Assert.Equal(2L, Engine.Count("SELECT COUNT(*) FROM Superbill WHERE PatientUid = @p0", Patient));
		}

		[Fact]
		public void StaffMinutesBillTheBaseCodeOnlyAndTooFewMinutesBillNothing()
		{
			// 15 minutes is below the 20 the base code needs, so February gets no superbill.
			Setup(true, 45, 15);

			Assert.Equal("CCM: Patients=1 Superbills=1", Run(true));
			Assert.Equal("99490x1", Codes("2025-01"));
			Assert.Null(Codes("2025-02"));
		}

		[Fact]
		public void WithoutADefaultBatchOwnerNothingIsBilled()
		{
			Setup(false, 45);

			Assert.Contains("CCM: Failed to create default AR Batch", Run(false));
			Assert.Equal(0L, Engine.Count("SELECT COUNT(*) FROM Superbill"));
		}
	}
}
