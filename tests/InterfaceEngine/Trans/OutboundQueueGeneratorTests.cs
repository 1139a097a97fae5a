using System;
using cyviRix.Framework.InterfaceEngine.DralanoVault;
using cyviRix.Framework.InterfaceEngine.DralanoVault.CustomClasses;
using cyviRix.Tests.JobEngine;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.Trans
{
	/// <summary>
	/// OutboundQueueGenerator as the engine runs its schedule: queues a CCD for each visit of an insured patient
	/// completed since its last run, for the transmission configuration its parameters name, or that names it as the
	/// outbound queuing job's generator.
	/// </summary>
	[Collection("Database")]
	public class OutboundQueueGeneratorTests : IDisposable
	{
		private readonly Guid _partner = Guid.NewGuid(), _configuration = Guid.NewGuid(), _person = Guid.NewGuid(), _account = Guid.NewGuid(),
			_period = Guid.NewGuid(), _plan = Guid.NewGuid(), _personPlan = Guid.NewGuid(), _insurance = Guid.NewGuid(), _visit = Guid.NewGuid();

		public OutboundQueueGeneratorTests()
		{
			Engine.Reset();
			TransJobs.Reset();
			Engine.Sql("INSERT INTO ListIntegrationPartner (IntegrationPartnerUid, Name, Inactive) VALUES (@p0, 'Test CCD partner', 0);" +
				" INSERT INTO TransmissionConfiguration (TransmissionConfigurationUid, TransmissionType, IntegrationPartnerUid) VALUES (@p1, 'TestCcd', @p0);" +
				" INSERT INTO Person (PersonUid, FirstName, LastName, FullName) VALUES (@p2, 'Ann', 'Test', 'Ann Test'); INSERT INTO Patient (PersonUid, ExternalID) VALUES (@p2, 'TEST-CCD');" +
				" INSERT INTO Account (AccountUid, PersonUid) VALUES (@p3, @p2); INSERT INTO AccountPeriod (AccountPeriodUid, AccountUid) VALUES (@p4, @p3);" +
				" INSERT INTO InsurancePlan (InsurancePlanUid, Name) VALUES (@p5, 'Test Plan'); INSERT INTO PersonInsurancePlan (PersonInsurancePlanUid, InsurancePlanUid, PersonUid) VALUES (@p6, @p5, @p2);" +
				" INSERT INTO AccountInsurance (AccountInsuranceUid, AccountPeriodUid, PersonInsurancePlanUid) VALUES (@p7, @p4, @p6);" +
				" INSERT INTO Visit (VisitUid, PatientUid, PersonUid, AccountUid, VisitDate, CompletedDate) VALUES (@p8, @p2, @p2, @p3, CURDATE(), NOW() - INTERVAL 1 HOUR)",
				_partner, _configuration, _person, _account, _period, _plan, _personPlan, _insurance, _visit);
		}

		public void Dispose()
		{
			TransJobs.Reset();
			Engine.Sql("DELETE FROM Visit WHERE VisitUid = @p0; DELETE FROM AccountInsurance WHERE AccountInsuranceUid = @p1; DELETE FROM PersonInsurancePlan WHERE PersonInsurancePlanUid = @p2;" +
				" DELETE FROM InsurancePlan WHERE InsurancePlanUid = @p3; DELETE FROM AccountPeriod WHERE AccountPeriodUid = @p4; DELETE FROM Account WHERE AccountUid = @p5;" +
				" DELETE FROM Patient WHERE PersonUid = @p6; DELETE FROM Person WHERE PersonUid = @p6; DELETE FROM ListIntegrationPartner WHERE IntegrationPartnerUid = @p7;" +
				" DELETE FROM Appointment WHERE PatientUid = @p6; DELETE FROM ListAppointmentStatus WHERE Name = 'Test scheduled'; DELETE FROM Provider WHERE PersonUid = @p6",
				_visit, _insurance, _personPlan, _plan, _period, _account, _person, _partner);
			Engine.Reset();
		}

		[Fact]
		public void QueuesACcdForTheCompletedVisitAndRecordsItsRun()
		{
			Guid schedule = Engine.AddSchedule(Engine.AddJob(typeof(OutboundQueueGenerator)), Guid.Empty, "1", inactive: true,
				methodParams: "<Control Name=\"findPartnerMessage\" Guid=\"" + _configuration + "\"/>");

			JobRun.Start(typeof(OutboundQueueGenerator), jobScheduleUid: schedule);

			Assert.Equal("CDA-CCD for patient Ann Test to TestCcd", Engine.Scalar("SELECT Description FROM TransmissionOutbound WHERE TransmissionType = 'TestCcd' AND Status = 0 AND ForeignObjectUid = @p0", _visit));
			Assert.Contains("<LastQueueDateTime>", (string)Engine.Scalar("SELECT AdditionalOutboundXML FROM TransmissionConfiguration WHERE TransmissionConfigurationUid = @p0", _configuration));
		}

		[Fact]
		public void MatchesThePlanThatTheInsuranceMapNamesForThePartner()
		{
			// The partner maps to "Test Plan" in the insurance map, and to another name in an unrelated map whose item is
			// read first.
			Guid insuranceMap = Guid.NewGuid(), otherMap = Guid.NewGuid();
			try
			{
				Engine.Sql("INSERT INTO MapSource (MapSourceUid, Name, FindTableFromUid, FindTableToUid) VALUES (@p0, 'Test insurance', 'BAD7FD90-D573-48AB-A63D-9DAEB45EBFEC', 'BB923AEB-3BA5-428C-9ACB-2F36C5F711BA')," +
					" (@p1, 'Test other', @p1, @p1); INSERT INTO MapItem (MapItemUid, MapSourceUid, FindTableFromItemUid, MapItemToName) VALUES" +
					" (@p3, @p1, @p2, 'Other Plan'), (@p4, @p0, @p2, 'Test Plan')",
					insuranceMap, otherMap, _partner, "00000000" + otherMap.ToString().Substring(8), "ffffffff" + insuranceMap.ToString().Substring(8));
				Guid schedule = Engine.AddSchedule(Engine.AddJob(typeof(OutboundQueueGenerator)), Guid.Empty, "1", inactive: true,
					methodParams: "<Control Name=\"findPartnerMessage\" Guid=\"" + _configuration + "\"/>");

				JobRun.Start(typeof(OutboundQueueGenerator), jobScheduleUid: schedule);

				Assert.Equal(1L, Engine.Scalar("SELECT COUNT(*) FROM TransmissionOutbound WHERE TransmissionType = 'TestCcd' AND ForeignObjectUid = @p0", _visit));
			}
			finally
			{
				Engine.Sql("DELETE FROM MapItem WHERE MapSourceUid IN (@p0, @p1); DELETE FROM MapSource WHERE MapSourceUid IN (@p0, @p1)", insuranceMap, otherMap);
			}
		}

		[Fact]
		public void RequestsTheDocumentsOfAnAppointmentOnceWhenRunTwiceADay()
		{
			Guid status = Guid.NewGuid(), appointment = Guid.NewGuid();
			Engine.Sql("INSERT INTO Provider (PersonUid, DefaultReviewerUid) VALUES (@p0, @p0); INSERT INTO ListAppointmentStatus (ListAppointmentStatusUid, Name, ShowOnSchedule) VALUES (@p1, 'Test scheduled', 1);" +
				" INSERT INTO Appointment (AppointmentUid, AccountUid, AppointmentStatusUid, PatientUid, ProviderUid, StartDateTime) VALUES (@p2, @p3, @p1, @p0, @p0, CURDATE() + INTERVAL 2 DAY + INTERVAL 9 HOUR)",
				_person, status, appointment, _account);
			Guid schedule = Engine.AddSchedule(Engine.AddJob(typeof(OutboundQueueGenerator)), Guid.Empty, "1", inactive: true,
				methodParams: "<Control Name=\"findPartnerMessage\" Guid=\"" + _configuration + "\"/>");

			JobRun.Start(typeof(OutboundQueueGenerator), jobScheduleUid: schedule);
			JobRun.Start(typeof(OutboundQueueGenerator), jobScheduleUid: schedule);

			Assert.Equal(1L, Engine.Scalar("SELECT COUNT(*) FROM TransmissionOutbound WHERE TransmissionType = 'TestCcd' AND ForeignObjectUid = @p0 AND Description LIKE 'Document request for Ann Test%'", appointment));
		}

		[Fact]
		public void TheOutboundQueuingJobRunsItForAConfigurationThatNamesIt()
		{
			Engine.Sql("UPDATE TransmissionConfiguration SET AutoQueue = 1, OutboundQueueGeneratorAQN = @p1 WHERE TransmissionConfigurationUid = @p0",
				_configuration, typeof(OutboundQueueGenerator).FullName + ", InterfaceEngine");

			JobRun.Start(typeof(DralanoVaultOutboundQueuingJob));

			Assert.Equal(1L, Engine.Scalar("SELECT COUNT(*) FROM TransmissionOutbound WHERE TransmissionType = 'TestCcd' AND Status = 0 AND ForeignObjectUid = @p0", _visit));
		}
	}
}
