using System;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.JobEngine;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.Results
{
	/// <summary>
	/// VaxCare's vaccine exchange through MessageProcessor: a received VXU^V04 completes the patient's immunization record,
	/// and an immunization's action object is generated into the partner's ORM^O01 vaccine order.
	/// </summary>
	[Collection("Database")]
	public class ImmunizationTests
	{
		private static readonly Guid VxuMessage = new Guid("A2A20000-0000-4000-8000-000000000011");
		private static readonly Guid OrmMessage = new Guid("A2A20000-0000-4000-8000-000000000012");
		private static readonly Guid Immunization = new Guid("A2A20000-0000-4000-8000-000000000013");
		private static readonly Guid Vaccine = new Guid("A2A20000-0000-4000-8000-000000000014");
		private static readonly Guid Cvx = new Guid("A2A20000-0000-4000-8000-000000000015");

		private const string VxuMapping = "<VXU PartnerName='TESTVAX'><HL7Segment type='MSH'/><HL7Segment type='PID'>" +
			"<HL7FieldMapping FieldName='ExternalID' XPath='//PID.3.1'/><HL7FieldMapping FieldName='LastName' XPath='//PID.5.1'/>" +
			"<HL7FieldMapping FieldName='FirstName' XPath='//PID.5.2'/><HL7FieldMapping FieldName='DOB' XPath='//PID.7'/></HL7Segment>" +
			"<HL7Segment type='ORC'><HL7FieldMapping FieldName='FillerOrderNumber' XPath='//ORC.3.1'/></HL7Segment>" +
			"<HL7Segment type='RXA'><HL7FieldMapping FieldName='AdministeredDate' XPath='//RXA.3'/>" +
			"<HL7FieldMapping FieldName='SpecifiedCVXCode' XPath='//RXA.5.1'/><HL7FieldMapping FieldName='LotNumber' XPath='//RXA.15'/>" +
			"<HL7FieldMapping FieldName='ExpirationDate' XPath='//RXA.16'/><HL7FieldMapping FieldName='VaccineManufacturerID' XPath='//RXA.17.2'/></HL7Segment>" +
			"<HL7Segment type='RXR'><HL7FieldMapping FieldName='VaccineRouteID' XPath='//RXR.1.1'/></HL7Segment></VXU>";

		private const string OrmMapping = "<ORM PartnerName='TESTVAX'><HL7Segment type='MSH'/><HL7Segment type='PID'>" +
			"<HL7FieldMapping FieldName='ExternalID' XPath='PID.3.1' BusinessObject='Patient'/>" +
			"<HL7FieldMapping FieldName='Person.LastName' XPath='PID.5.1' BusinessObject='Patient' Required='True'/></HL7Segment>" +
			"<HL7Segment type='RXO'><HL7FieldMapping FieldName='TypeofVaccine.Name' XPath='RXO.1.2' BusinessObject='ImmunizationHistory'/>" +
			"<HL7FieldMapping FieldName='VaccineLotNo' XPath='RXO.4' BusinessObject='ImmunizationHistory'/></HL7Segment></ORM>";

		public ImmunizationTests()
		{
			LabResultTests.Clear();
			Engine.Sql("DELETE FROM ListTypeofVaccine WHERE TypeofVaccineUid = @p0; DELETE FROM ListCVXCode WHERE CVXCodeUid = @p1;" +
				" DELETE FROM ListVaccineRoute WHERE ExternalID = 'TIM'", Vaccine, Cvx);
			Engine.Sql("INSERT INTO HL7Partner (HL7PartnerUid, Name, ExternalId, Inactive) VALUES (@p0, 'Test VaxCare', 'TESTVAX', 0);" +
				" INSERT INTO HL7PartnerMessage (HL7PartnerMessageUid, HL7PartnerUid, MessageType, MessageEvent, Receive, ProcessorAQN, FieldMappingTable, Inactive)" +
				" VALUES (@p1, @p0, 'VXU', 'V04', 1, 'cyviRix.Framework.InterfaceEngine.MessageAssemblies.VaxCareVXU, InterfaceEngine', @p3, 0)," +
				" (@p2, @p0, 'ORM', 'O01', 0, 'cyviRix.Framework.InterfaceEngine.MessageAssemblies.VaxCareORM, InterfaceEngine', @p4, 0);" +
				" INSERT INTO ListCVXCode (CVXCodeUid, Name, CVXShortDesc) VALUES (@p5, '08', 'Hep B, adolescent or pediatric');" +
				" INSERT INTO ListTypeofVaccine (TypeofVaccineUid, CVXCodeUid, Name) VALUES (@p6, @p5, 'Test Hepatitis B');" +
				" INSERT INTO ListVaccineRoute (ListVaccineRouteUid, ExternalID, Name) VALUES (UUID(), 'TIM', 'Test intramuscular')",
				LabResultTests.Partner, VxuMessage, OrmMessage, VxuMapping, OrmMapping, Cvx, Vaccine);
			LabResultTests.AddPatientAndDoctor();
			Engine.Sql("INSERT INTO ImmunizationHistory (ImmunizationHistoryUid, PatientUid, TypeofVaccineUid, AdministeredDateTime, VaccineLotNo)" +
				" VALUES (@p0, @p1, @p2, '2024-03-01 10:00:00', 'LOT-0')", Immunization, LabResultTests.Patient, Vaccine);
		}

		private static Guid ReceiveVxu(string administered)
		{
			string raw = "MSH|^~\\&|VAXCARE|TESTVAX|PRM|PRM|20240301||VXU^V04|3|P|2.5\r" +
				"PID|1||R-100||Results^Anna||19800512|F\r" +
				"ORC|RE||VC-77\r" +
				"RXA|0|1|" + administered + "|" + administered + "|08^Hep B^CVX|1|||||||||LOT-42|20250131|^Test maker\r" +
				"RXR|TIM^Intramuscular\r";
			return Inbound.Receive(VxuMessage, raw, "VXU", "<MSH><PID><ORC/><RXA/><RXR/><OBX/></PID></MSH>");
		}

		[Fact]
		public void AVaccinationReportCompletesThePatientsImmunizationOfThatDay()
		{
			Guid message = ReceiveVxu("20240301103000");

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Consumed, Inbound.Status(message));
			Assert.Equal("LOT-42|2025-01-31|Test intramuscular", Engine.Scalar("SELECT CONCAT_WS('|', i.VaccineLotNo, i.ExpirationDate, r.Name)" +
				" FROM ImmunizationHistory i LEFT JOIN ListVaccineRoute r ON r.ListVaccineRouteUid = i.VaccineRouteUid WHERE i.ImmunizationHistoryUid = @p0", Immunization));
		}

		[Theory]
		[InlineData("20240301")]
		[InlineData("20240301103000-0500")]
		public void AVaccinationReportWithADateOnlyOrAnOffsetAdministrationTimeCompletesTheImmunization(string administered)
		{
			Guid message = ReceiveVxu(administered);

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Consumed, Inbound.Status(message));
			Assert.Equal("LOT-42", Engine.Scalar("SELECT VaccineLotNo FROM ImmunizationHistory WHERE ImmunizationHistoryUid = @p0", Immunization));
		}

		[Fact]
		public void AVaccinationOnADayWithoutAnImmunizationIsAnError()
		{
			Guid message = ReceiveVxu("20240310103000");

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Inerror, Inbound.Status(message));
			Assert.Contains("The patient does not have vaccine administered on 20240310103000",
				Convert.ToString(Engine.Scalar("SELECT Error FROM HL7MessageError WHERE HL7MessageUid = @p0", message)));
			Assert.Equal("LOT-0", Engine.Scalar("SELECT VaccineLotNo FROM ImmunizationHistory WHERE ImmunizationHistoryUid = @p0", Immunization));
		}

		[Fact]
		public void AnImmunizationIsGeneratedIntoTheVaccineOrder()
		{
			Engine.Sql("INSERT INTO HL7ActionTypeObject (HL7ActionTypeObjectUid, HL7PartnerMessageUid, ActionType, ObjectType, ObjectUid)" +
				" VALUES (UUID(), @p0, 'VaxCareORM', 'ImmunizationHistory', @p1)", OrmMessage, Immunization);

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.SAVED + "|<ORMO01><PID Type=\"Segment\"><PID.1 Type=\"Element\"/><PID.2 Type=\"Element\"/>" +
				"<PID.3 Type=\"Composite Element\"><PID.3.1 Type=\"Sub Component\"><![CDATA[R-100]]></PID.3.1></PID.3><PID.4 Type=\"Element\"/>" +
				"<PID.5 Type=\"Composite Element\"><PID.5.1 Type=\"Sub Component\"><![CDATA[Results]]></PID.5.1></PID.5></PID>" +
				"<RXO Type=\"Segment\"><RXO.1 Type=\"Composite Element\"><RXO.1.1 Type=\"Sub Component\"/><RXO.1.2 Type=\"Sub Component\">" +
				"<![CDATA[Test Hepatitis B]]></RXO.1.2></RXO.1><RXO.2 Type=\"Element\"/><RXO.3 Type=\"Element\"/>" +
				"<RXO.4 Type=\"Element\"><![CDATA[LOT-0]]></RXO.4></RXO></ORMO01>",
				Engine.Scalar("SELECT CONCAT_WS('|', Status, XmlMessage) FROM HL7Message WHERE HL7PartnerMessageUid = @p0", OrmMessage));
			Assert.Equal(0L, Engine.Scalar("SELECT COUNT(*) FROM HL7ActionTypeObject WHERE HL7PartnerMessageUid = @p0", OrmMessage));
		}
	}
}
