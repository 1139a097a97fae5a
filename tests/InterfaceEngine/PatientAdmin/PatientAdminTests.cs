using System;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.JobEngine;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.PatientAdmin
{
	/// <summary>
	/// Received patient administration (ADT^A23, A18, A29), scheduling (SIU^S17, S15) and CSV messages run through
	/// MessageProcessor as the job engine runs it, for a test partner with one partner message per processor. The test
	/// patients are named Admin* with external ids M-*.
	/// </summary>
	[Collection("Database")]
	public class PatientAdminTests
	{
		private static readonly Guid Partner = new Guid("A1A10000-0000-4000-8000-000000000001");
		private static readonly Guid A23 = new Guid("A1A10000-0000-4000-8000-000000000002");
		private static readonly Guid A18 = new Guid("A1A10000-0000-4000-8000-000000000003");
		private static readonly Guid A29 = new Guid("A1A10000-0000-4000-8000-000000000004");
		private static readonly Guid S17 = new Guid("A1A10000-0000-4000-8000-000000000005");
		private static readonly Guid S15 = new Guid("A1A10000-0000-4000-8000-000000000006");
		private static readonly Guid Csv = new Guid("A1A10000-0000-4000-8000-000000000007");
		private static readonly Guid Plan = new Guid("A1A10000-0000-4000-8000-000000000008");
		private static readonly Guid Cancelled = new Guid("A1A10000-0000-4000-8000-000000000009");
		private static readonly Guid A31 = new Guid("A1A10000-0000-4000-8000-00000000000A");
		private static readonly Guid AlertUser = new Guid("A1A10000-0000-4000-8000-00000000000B");
		private const string Processors = "cyviRix.Framework.InterfaceEngine.MessageAssemblies.{0}, InterfaceEngine";
		private const string AdtStructure = "<MSH><PID><PV1/></PID><MRG/><GT1/><IN1/></MSH>";
		private const string SiuStructure = "<MSH><SCH/><PID/><NTE/></MSH>";

		private const string AdtMapping = "<ADT PartnerName='Test admin partner'><HL7Segment type='MSH'/><HL7Segment type='PID'>" +
			"<HL7FieldMapping FieldName='Person.ExternalID' XPath='//PID.3.1'/><HL7FieldMapping FieldName='Person.AlternateId' XPath='//PID.4.1'/><HL7FieldMapping FieldName='Person.LastName' XPath='//PID.5.1'/>" +
			"<HL7FieldMapping FieldName='Person.FirstName' XPath='//PID.5.2'/><HL7FieldMapping FieldName='Person.Birthdate' XPath='//PID.7'/>" +
			"<HL7FieldMapping FieldName='Person.SocialSecurityNumber' XPath='//PID.19'/></HL7Segment>" +
			"<HL7Segment type='PV1'><HL7FieldMapping FieldName='Patient.PatientClass.ANSICode' XPath='//PV1.2'/></HL7Segment>" +
			"<HL7Segment type='MRG'><HL7FieldMapping FieldName='Person.ExternalID' XPath='//MRG.1.1'/></HL7Segment>" +
			"<HL7Segment type='GT1'><HL7FieldMapping FieldName='ExternalID' XPath='//GT1.2.1'/><HL7FieldMapping FieldName='LastName' XPath='//GT1.3.1'/>" +
			"<HL7FieldMapping FieldName='Address.Address1' XPath='//GT1.5.1'/><HL7FieldMapping FieldName='Address.City' XPath='//GT1.5.3'/>" +
			"<HL7FieldMapping FieldName='Relationship.Name' XPath='//GT1.11'/></HL7Segment>" +
			"<HL7Segment type='IN1'><HL7FieldMapping FieldName='InsurancePlan.ExternalID' XPath='//IN1.2.1'/>" +
			"<HL7FieldMapping FieldName='AccountInsurance.Relationship' XPath='//IN1.17'/>" +
			"<HL7FieldMapping FieldName='PersonInsurancePlan.PlanMemberID' XPath='//IN1.36'/></HL7Segment></ADT>";

		private const string SiuMapping = "<SIU PartnerName='Test admin partner'><HL7Segment type='SCH'>" +
			"<HL7FieldMapping FieldName='Appointment.ExternalID' XPath='//SCH.1'/></HL7Segment>" +
			"<HL7Segment type='PID'><HL7FieldMapping FieldName='Patient.Person.ExternalID' XPath='//PID.3.1'/>" +
			"<HL7FieldMapping FieldName='Patient.Person.LastName' XPath='//PID.5.1'/><HL7FieldMapping FieldName='Patient.Person.Birthdate' XPath='//PID.7'/></HL7Segment>" +
			"<HL7Segment type='NTE'><HL7FieldMapping FieldName='NotesType' XPath='//NTE.2'/>" +
			"<HL7FieldMapping FieldName='Appointment.Reason' XPath='//NTE.3'/></HL7Segment></SIU>";

		private const string CsvMapping = "<CSVFieldMapping><CSVSegment BusinessObject='LastName'/><CSVSegment BusinessObject='FirstName'/>" +
			"<CSVSegment BusinessObject='Birthdate'/><CSVSegment BusinessObject='SSN'/><CSVSegment BusinessObject='ActionFlag'/></CSVFieldMapping>";

		public PatientAdminTests()
		{
			Clear();
			Engine.Sql("INSERT INTO HL7Partner (HL7PartnerUid, Name, ExternalId, Inactive) VALUES (@p0, 'Test admin partner', 'TESTADMIN', 0);" +
				" INSERT INTO HL7PartnerMessage (HL7PartnerMessageUid, HL7PartnerUid, MessageType, MessageEvent, Receive, ProcessorAQN, FieldMappingTable, Inactive) VALUES" +
				" (@p1, @p0, 'ADT', 'A23', 1, @p7, @p13, 0), (@p2, @p0, 'ADT', 'A18', 1, @p8, @p13, 0), (@p3, @p0, 'ADT', 'A29', 1, @p9, @p13, 0)," +
				" (@p4, @p0, 'SIU', 'S17', 1, @p10, @p14, 0), (@p5, @p0, 'SIU', 'S15', 1, @p11, @p14, 0), (@p6, @p0, 'CSV', 'CSV', 1, @p12, @p15, 0), (@p18, @p0, 'ADT', 'A31', 1, @p19, @p13, 0);" +
				" INSERT INTO ListPatientClass (PatientClassUid, ExternalID, ANSICode, Name, Inactive) VALUES (UUID(), 'MO', 'MO', 'Test admin class', 0);" +
				" INSERT INTO ListRelationship (RelationshipUid, ExternalID, ANSICode, Name, Inactive) VALUES (UUID(), 'M18', 'M18', 'Self', 0);" +
				" INSERT INTO InsurancePlan (InsurancePlanUid, ExternalID, Name) VALUES (@p16, 'MPLAN-1', 'Test admin plan');" +
				" INSERT INTO ListAppointmentStatus (ListAppointmentStatusUid, Name, Inactive) VALUES (@p17, 'Cancelled', 0)",
				Partner, A23, A18, A29, S17, S15, Csv, string.Format(Processors, "ADTA23"), string.Format(Processors, "ADT18"),
				string.Format(Processors, "ADTA29"), string.Format(Processors, "SIUS17"), string.Format(Processors, "SIUS15_Dravaza"),
				string.Format(Processors, "CSV"), AdtMapping, SiuMapping, CsvMapping, Plan, Cancelled, A31, string.Format(Processors, "ADTA31_ADS"));
		}

		private static void Clear()
		{
			const string patients = "(SELECT PersonUid FROM Person WHERE LastName LIKE 'Admin%')";
			Engine.Sql("DELETE FROM HL7MessageError WHERE HL7MessageUid IN (SELECT HL7MessageUid FROM HL7Message WHERE HL7PartnerMessageUid IN" +
				" (SELECT HL7PartnerMessageUid FROM HL7PartnerMessage WHERE HL7PartnerUid = @p0));" +
				" DELETE FROM HL7Message WHERE HL7PartnerMessageUid IN (SELECT HL7PartnerMessageUid FROM HL7PartnerMessage WHERE HL7PartnerUid = @p0);" +
				" DELETE FROM HL7PartnerMessage WHERE HL7PartnerUid = @p0; DELETE FROM HL7Partner WHERE HL7PartnerUid = @p0;" +
				" DELETE FROM AccountInsurance WHERE PersonInsurancePlanUid IN (SELECT PersonInsurancePlanUid FROM PersonInsurancePlan WHERE InsurancePlanUid = @p1);" +
				" DELETE FROM PersonInsurancePlan WHERE InsurancePlanUid = @p1; DELETE FROM InsurancePlan WHERE InsurancePlanUid = @p1;" +
				" DELETE FROM AccountPeriod WHERE AccountUid IN (SELECT AccountUid FROM Account WHERE PersonUid IN " + patients + ");" +
				" DELETE FROM Account WHERE PersonUid IN " + patients + "; DELETE FROM Appointment WHERE PatientUid IN " + patients + ";" +
				" DELETE FROM Address WHERE AddressUid IN (SELECT Address1Uid FROM Person WHERE LastName LIKE 'Admin%');" +
				" DELETE FROM Phone WHERE PhoneUid IN (SELECT Phone1Uid FROM Person WHERE LastName LIKE 'Admin%');" +
				" DELETE FROM AccountResponsibleParty WHERE PersonUid IN (SELECT PersonUid FROM Person WHERE LastName LIKE 'Admin%');" +
				" DELETE FROM PersonContact WHERE PersonUid IN " + patients + ";" +
				" DELETE FROM ListGender WHERE Name = 'Test admin gender'; DELETE FROM MessageUser WHERE UserUid = @p3; DELETE FROM Message WHERE PersonUid = @p3;" +
				" DELETE FROM Patient WHERE PersonUid IN " + patients + "; DELETE FROM Person WHERE LastName LIKE 'Admin%';" +
				" DELETE FROM ListPatientClass WHERE Name = 'Test admin class'; DELETE FROM ListRelationship WHERE ExternalID = 'M18';" +
				" DELETE FROM ListAppointmentStatus WHERE ListAppointmentStatusUid = @p2", Partner, Plan, Cancelled, AlertUser);
		}

		/// <summary>A patient Admin (first name given) with this external id, born 1980-05-12, SSN 512-34-7890 unless given.</summary>
		private static Guid AddPatient(string externalId, string firstName = "Anna", string ssn = "512-34-7890")
		{
			Guid person = Guid.NewGuid();
			Engine.Sql("INSERT INTO Person (PersonUid, LastName, FirstName, Birthdate, SocialSecurityNumber, Inactive) VALUES (@p0, 'Admin', @p2, '1980-05-12', @p3, 0);" +
				" INSERT INTO Patient (PersonUid, ExternalID, MedicalRecordNumber, Inactive) VALUES (@p0, @p1, @p1, 0)", person, externalId, firstName, ssn);
			return person;
		}

		private static void AddAppointment(Guid patient, string externalId)
		{
			Engine.Sql("INSERT INTO Appointment (AppointmentUid, PatientUid, ExternalID) VALUES (UUID(), @p0, @p1)", patient, externalId);
		}

		private static Guid ReceiveAdt(Guid partnerMessage, string segments)
		{
			return Inbound.Receive(partnerMessage, "MSH|^~\\&|HIS|FAC|PRM|PRM|20240101||ADT^A23|1|P|2.3\r" + segments, "ADT", AdtStructure);
		}

		/// <summary>A PID segment: external id (PID.3), name (PID.5), birth date (PID.7) and SSN (PID.19).</summary>
		private static string Pid(string externalId, string name, string birthDate = "19800512", string ssn = "512347890")
		{
			return "PID|1||" + externalId + "||" + name + "||" + birthDate + new string('|', 12) + ssn + "\r";
		}

		private static Guid ReceiveSiu(Guid partnerMessage, string appointment, string patient, string reason)
		{
			return Inbound.Receive(partnerMessage, "MSH|^~\\&|SCHED|FAC|PRM|PRM|20240101||SIU^S17|1|P|2.3\rSCH|" + appointment + "\rPID|1||" + patient +
				"||Admin^Anna||19800512\rNTE|1|Appointment Notes|" + reason + "\r", "SIU", SiuStructure);
		}

		private static object Scalar(string sql, params object[] values)
		{
			return Engine.Scalar(sql, values);
		}

		[Fact]
		public void A23UpdatesTheExistingPatientsDemographics()
		{
			Guid patient = AddPatient("M-100");
			Guid message = ReceiveAdt(A23, Pid("M-100", "Adminova^Anna", "19800513") + "PV1|1|MO\r");

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Processed, Inbound.Status(message));
			Assert.Equal("Adminova|1980-05-13|MO", Scalar("SELECT CONCAT_WS('|', pe.LastName, pe.Birthdate, c.ExternalID) FROM Person pe JOIN Patient p ON p.PersonUid = pe.PersonUid" +
				" LEFT JOIN ListPatientClass c ON c.PatientClassUid = p.PatientClassUid WHERE pe.PersonUid = @p0", patient));
			Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM Patient WHERE ExternalID = 'M-100'"));
		}

		[Fact]
		public void A23WithoutAnSsnFindsThePatientByItsExternalIdAndAlternateId()
		{
			Guid patient = AddPatient("M-105");
			Engine.Sql("UPDATE Patient SET MedicalRecordNumber = 'MR-105' WHERE PersonUid = @p0", patient);
			Guid message = ReceiveAdt(A23, "PID|1||M-105|MR-105|Adminalt^Anna||19800512\rPV1|1|MO\r");

			JobRun.RunMessageProcessor();

			// Found by A23 itself (not handed on to ADT04) and updated.
			Assert.Equal((int)HL7MessageStatus.Processed, Inbound.Status(message));
			Assert.Equal("Adminalt", Scalar("SELECT LastName FROM Person WHERE PersonUid = @p0", patient));
		}

		[Fact]
		public void A31StoresTheGuarantorsAddressAsSent()
		{
			AddPatient("M-150");
			Guid message = ReceiveAdt(A31, Pid("M-150", "Admin^Anna") + "PV1|1|MO\rGT1|1|G-150|Adminguar^Gus||1 O'Brien St^^Springfield||||||M18\r");

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.GoodNoResponseSent, Inbound.Status(message));
			Assert.Equal("Adminguar|1 O'Brien St|Springfield", Scalar("SELECT CONCAT_WS('|', pe.LastName, a.Address1, a.City) FROM AccountResponsibleParty r" +
				" JOIN Person pe ON pe.PersonUid = r.PersonUid JOIN Address a ON a.AddressUid = pe.Address1Uid WHERE r.ExternalID = 'G-150'"));
		}

		/// <summary>
		/// The contact named in PV1 ("Last,First") is the patient's own contact of that name or a new person, not another
		/// person of the same name, whose phone stays.
		/// </summary>
		[Theory]
		[InlineData("ADTA08_DST")]
		[InlineData("ADTA04_DST")]
		[InlineData("ADTUpdatePatientID")]
		[InlineData("ADT04")]
		[InlineData("ADT04_Elligence")]
		[InlineData("ADTA23")]
		[InlineData("ADTA31_ADS")]
		public void AContactNamedLikeAnotherPersonIsANewPersonAndThatPersonKeepsItsPhone(string processor)
		{
			if (!processor.Contains("04"))
			{
				AddPatient("M-160");
			}
			Guid other = Guid.NewGuid();
			Guid phone = Guid.NewGuid();
			Guid partnerMessage = Guid.NewGuid();
			Engine.Sql("INSERT INTO Phone (PhoneUid, PhoneNumber) VALUES (@p1, '5550001111');" +
				" INSERT INTO Person (PersonUid, LastName, FirstName, Phone1Uid, Inactive) VALUES (@p0, 'Adminkin', 'Kate', @p1, 0);" +
				" INSERT INTO HL7PartnerMessage (HL7PartnerMessageUid, HL7PartnerUid, MessageType, MessageEvent, Receive, ProcessorAQN, FieldMappingTable, Inactive) VALUES (@p2, @p3, 'ADT', 'A08', 1, @p4, @p5, 0)",
				other, phone, partnerMessage, Partner, string.Format(Processors, processor),
				AdtMapping.Replace("<HL7Segment type='PV1'>", "<HL7Segment type='PV1'><HL7FieldMapping FieldName='PersonContact.Person.Name' XPath='//PV1.3'/>"));
			Guid message = ReceiveAdt(partnerMessage, "PID|1||M-160|M-160|Admin^Anna||19800512" + new string('|', 12) + "512-34-7890\rPV1|1|MO|Adminkin,Kate\r");

			JobRun.RunMessageProcessor();

			Assert.Equal("", Inbound.Error(message));
			Assert.Equal("Adminkin|Kate|0", Scalar("SELECT CONCAT_WS('|', c.LastName, c.FirstName, c.PersonUid = @p0) FROM Patient p JOIN PersonContact pc ON pc.PersonUid = p.PersonUid" +
				" JOIN Person c ON c.PersonUid = pc.ContactPersonUid WHERE p.ExternalID = 'M-160'", other));
			Assert.Equal("5550001111", Scalar("SELECT ph.PhoneNumber FROM Person pe JOIN Phone ph ON ph.PhoneUid = pe.Phone1Uid WHERE pe.PersonUid = @p0", other));
		}

		[Fact]
		public void A23ForAnUnknownPatientRegistersItThroughAdt04()
		{
			Guid message = ReceiveAdt(A23, Pid("M-110", "Adminnew^Bert", "19700101", "") + "PV1|1|MO\r");

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Success, Inbound.Status(message));
			Assert.Equal("Adminnew|Bert", Scalar("SELECT CONCAT_WS('|', pe.LastName, pe.FirstName) FROM Patient p JOIN Person pe ON pe.PersonUid = p.PersonUid WHERE p.ExternalID = 'M-110'"));
		}

		[Fact]
		public void TheInsuranceSegmentGivesThePatientThePlanInItsAccountPeriod()
		{
			Guid patient = AddPatient("M-120");
			Engine.Sql("INSERT INTO Account (AccountUid, PersonUid, IsMain) VALUES (@p1, @p0, 1); INSERT INTO AccountPeriod (AccountPeriodUid, AccountUid, EffectiveDate) VALUES (UUID(), @p1, '2020-01-01')",
				patient, Guid.NewGuid());
			Guid message = ReceiveAdt(A23, Pid("M-120", "Admin^Anna") + "PV1|1|MO\rIN1|1|MPLAN-1|||||||||||||||M18|||||||||||||||||||MEM-77\r");

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Processed, Inbound.Status(message));
			Assert.Equal("MEM-77|1|Self", Scalar("SELECT CONCAT_WS('|', pip.PlanMemberID, ai.DisplayOrder, r.Name) FROM PersonInsurancePlan pip" +
				" JOIN AccountInsurance ai ON ai.PersonInsurancePlanUid = pip.PersonInsurancePlanUid JOIN ListRelationship r ON r.RelationshipUid = ai.RelationshipUid" +
				" WHERE pip.PersonUid = @p0 AND pip.InsurancePlanUid = @p1", patient, Plan));
		}

		[Fact]
		public void AnUnknownInsurancePlanStopsTheUpdate()
		{
			Guid patient = AddPatient("M-130");
			Guid message = ReceiveAdt(A23, Pid("M-130", "Adminchanged^Anna") + "PV1|1|MO\rIN1|1|NOPLAN\r");

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Error, Inbound.Status(message));
			Assert.Contains("Insurance plan not found. With ExternalID or Name :NOPLAN", Inbound.Error(message));
			Assert.Equal("Admin", Scalar("SELECT LastName FROM Person WHERE PersonUid = @p0", patient));
		}

		[Fact]
		public void A18MergesTheMrgPatientIntoThePidPatient()
		{
			Guid survivor = AddPatient("M-200");
			Guid merged = AddPatient("M-201", "Anne");
			AddAppointment(merged, "AP-201");
			Guid message = ReceiveAdt(A18, Pid("M-200", "Admin^Anna") + "MRG|M-201\r");

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Processed, Inbound.Status(message));
			Assert.Equal(true, Scalar("SELECT Inactive FROM Patient WHERE PersonUid = @p0", merged));
			Assert.Equal(survivor, Scalar("SELECT PatientUid FROM Appointment WHERE ExternalID = 'AP-201'"));
		}

		[Fact]
		public void A18WithAnUnknownMergedPatientIsLoggedAndChangesNothing()
		{
			AddPatient("M-210");
			Guid message = ReceiveAdt(A18, Pid("M-210", "Admin^Anna") + "MRG|M-299\r");

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Error, Inbound.Status(message));
			Assert.Contains("that the patient with ExternalID 'M-299' exists", Inbound.Error(message));
			Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM Patient WHERE ExternalID = 'M-210' AND Inactive = 1"));
		}

		[Fact]
		public void A29DeletesAPatientWithoutHistory()
		{
			Guid patient = AddPatient("M-300");
			Guid message = ReceiveAdt(A29, Pid("M-300", "Admin^Anna"));

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Consumed, Inbound.Status(message));
			Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM Person WHERE PersonUid = @p0", patient));
		}

		[Fact]
		public void A29KeepsAPatientWithAppointmentsAsInactive()
		{
			Guid patient = AddPatient("M-310");
			AddAppointment(patient, "AP-310");
			Guid message = ReceiveAdt(A29, Pid("M-310", "Admin^Anna"));

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Consumed, Inbound.Status(message));
			Assert.Equal(true, Scalar("SELECT Inactive FROM Patient WHERE PersonUid = @p0", patient));
		}

		[Fact]
		public void A29WithoutAnIdFallsBackToTheSsnAndReportsDuplicates()
		{
			AddPatient("M-320", "Anna", "523-45-8901");
			AddPatient("M-321", "Anne", "523-45-8901");
			Guid message = ReceiveAdt(A29, Pid("", "Admin^Anna", "19800512", "523-45-8901"));

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Error, Inbound.Status(message));
			Assert.Contains("multiple patients exists", Inbound.Error(message));
			Assert.Equal(2L, Scalar("SELECT COUNT(*) FROM Patient WHERE ExternalID IN ('M-320', 'M-321') AND Inactive = 0"));
		}

		/// <summary>SIUS17 finds the appointment among the PID patient's, SIUS15_Dravaza by its external id alone.</summary>
		[Theory]
		[InlineData("S17", (int)HL7MessageStatus.Complete)]
		[InlineData("S15", (int)HL7MessageStatus.Consumed)]
		public void ACancellationCancelsTheAppointmentWithTheReason(string trigger, int status)
		{
			AddAppointment(AddPatient("M-400"), "AP-400");
			Guid message = ReceiveSiu(trigger == "S17" ? S17 : S15, "AP-400", "M-400", "Patient is ill");

			JobRun.RunMessageProcessor();

			Assert.Equal(status, Inbound.Status(message));
			Assert.Equal("Cancelled|Patient is ill", Scalar("SELECT CONCAT_WS('|', s.Name, a.Reason) FROM Appointment a" +
				" JOIN ListAppointmentStatus s ON s.ListAppointmentStatusUid = a.AppointmentStatusUid WHERE a.ExternalID = 'AP-400'"));
		}

		[Theory]
		[InlineData("S17")]
		[InlineData("S15")]
		public void ACancellationOfAnUnknownAppointmentIsLogged(string trigger)
		{
			AddAppointment(AddPatient("M-410"), "AP-410");
			Guid message = ReceiveSiu(trigger == "S17" ? S17 : S15, "AP-499", "M-410", "");

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Error, Inbound.Status(message));
			Assert.Contains("Appointment does not exist with the ExternalID 'AP-499'", Inbound.Error(message));
		}

		[Fact]
		public void ACsvRowWithAnUnknownGenderIsAlertedAndTheNextRowsAreRead()
		{
			Guid message = Guid.NewGuid();
			Engine.Sql("UPDATE HL7Partner SET AlertUserUid = @p0 WHERE HL7PartnerUid = @p1; UPDATE HL7PartnerMessage SET FieldMappingTable = @p2 WHERE HL7PartnerMessageUid = @p3;" +
				" INSERT INTO ListGender (ListGenderUid, ExternalID, ANSICode, Name, Inactive) VALUES (UUID(), 'AF', 'AF', 'Test admin gender', 0)",
				"<User Uid=\"" + AlertUser + "\"/>", Partner, CsvMapping.Replace("<CSVSegment BusinessObject='ActionFlag'/>", "<CSVSegment BusinessObject='Gender'/><CSVSegment BusinessObject='ActionFlag'/>"), Csv);
			Engine.Sql("INSERT INTO HL7Message (HL7MessageUid, HL7PartnerMessageUid, RawMessage, XmlMessage, Status, LastModifiedDate) VALUES (@p0, @p1, @p2, @p2, @p3, NOW())",
				message, Csv, "Last,First,Born,SSN,Sex,Flag\rAdmincsv,Xena,19750101,444551111,XX,eligible\rAdmincsv,Fay,19760202,444552222,AF,eligible",
				(int)HL7MessageStatus.RECEIVED);

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Success, Inbound.Status(message));
			Assert.Equal("Fay|Test admin gender", Scalar("SELECT GROUP_CONCAT(CONCAT_WS('|', pe.FirstName, g.Name)) FROM Patient p JOIN Person pe ON pe.PersonUid = p.PersonUid" +
				" LEFT JOIN ListGender g ON g.ListGenderUid = pe.GenderUid WHERE pe.LastName = 'Admincsv'"));
			Assert.Contains("Admincsv, Xena", Convert.ToString(Scalar("SELECT Header FROM Message WHERE PersonUid = @p0", AlertUser)));
		}

		[Fact]
		public void ACsvFileCreatesEligiblePatientsAndInactivatesTheOthers()
		{
			Guid leaving = AddPatient("M-500", "Dora", "555-66-7777");
			Guid message = Guid.NewGuid();
			Engine.Sql("INSERT INTO HL7Message (HL7MessageUid, HL7PartnerMessageUid, RawMessage, XmlMessage, Status, LastModifiedDate) VALUES (@p0, @p1, @p2, @p2, @p3, NOW())",
				message, Csv, "Last,First,Born,SSN,Flag\rAdmincsv,Carl,19750101,444556666,eligible\rAdmin,Dora,19800512,555667777,inactive",
				(int)HL7MessageStatus.RECEIVED);

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Success, Inbound.Status(message));
			Assert.Equal("Carl|1975-01-01|444-55-6666", Scalar("SELECT CONCAT_WS('|', pe.FirstName, pe.Birthdate, pe.SocialSecurityNumber) FROM Patient p" +
				" JOIN Person pe ON pe.PersonUid = p.PersonUid WHERE pe.LastName = 'Admincsv' AND p.ExternalID IS NOT NULL"));
			Assert.Equal(true, Scalar("SELECT Inactive FROM Patient WHERE PersonUid = @p0", leaving));
		}
	}
}
