using System;
using System.Xml;
using cyviRix.Framework.InterfaceEngine;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.JobEngine;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.Creator
{
	/// <summary>
	/// Outbound messages built by the segment generators: the message processor's generate step runs the partner's
	/// processor on an action, from the partner's field mapping and the rows of the database.
	/// </summary>
	[Collection("Database")]
	public class GeneratorTests
	{
		private const string Immunization = "00000000-0000-0000-0000-000000000111";

		[Fact]
		public void DftChargeOfAVisit()
		{
			using (Outbound data = new Outbound())
			{
				Guid patient = data.Patient("PT0042");
				Guid visit = data.Visit(patient, data.Provider("PR7", "Smith"));
				data.Charge(visit, "99213", "I10");
				Guid message = data.PartnerMessage("TESTDFT", "DFT", "P03", typeof(DFTP03),
					"<DFT><HL7Segment type=\"PID\"/><HL7Segment type=\"PV1\"/><HL7Segment type=\"FT1\"/></DFT>");
				Guid action = data.Action(message, visit, "Visit", "DFT");

				JobRun.RunMessageProcessor();

				Assert.Equal((int)HL7MessageStatus.SAVED, Convert.ToInt32(Engine.Scalar("SELECT Status FROM HL7Message WHERE OriginalObjectUid = @p0", visit)));
				XmlDocument dft = Outbound.Generated(visit);
				Assert.Equal("0042", dft.SelectSingleNode("/DFTP03/PID/PID.2").InnerText);
				Assert.Equal("19800201", dft.SelectSingleNode("/DFTP03/PID/PID.7").InnerText);
				Assert.Equal(visit.ToString(), dft.SelectSingleNode("/DFTP03/PV1/PV1.19").InnerText);
				Assert.Equal("Smith", dft.SelectSingleNode("/DFTP03/PV1/PV1.7/PV1.7.2").InnerText);
				Assert.Equal("20240305000000", dft.SelectSingleNode("/DFTP03/FT1/FT1.4").InnerText);
				Assert.Equal("I10", dft.SelectSingleNode("/DFTP03/FT1/FT1.19/FT1.19.1").InnerText);
				Assert.Equal("P99213", dft.SelectSingleNode("/DFTP03/FT1/FT1.25").InnerText);
				Assert.False(Outbound.Exists("HL7ActionTypeObject", "HL7ActionTypeObjectUid", action));
			}
		}

		/// <summary>The ADS partner's generator: its MSH names the visit's site, and ROL (which fetches nothing) follows it.</summary>
		[Fact]
		public void DftOfTheAdsPartner()
		{
			using (Outbound data = new Outbound())
			{
				Guid visit = data.Visit(data.Patient("PT0050"), data.Provider("PR3", "Ota"));
				Guid site = data.Insert("ListServiceSite", "ServiceSiteUid", Guid.NewGuid(), "ExternalID", "SITE9");
				Engine.Sql("UPDATE Visit SET ServiceSiteUid = @p0 WHERE VisitUid = @p1", site, visit);
				data.Action(data.PartnerMessage("ADSDFT", "DFT", "P03", typeof(DFTP03), "<DFT><HL7Segment type=\"MSH\"/><HL7Segment type=\"ROL\"/></DFT>"),
					visit, "Visit", "DFT");

				JobRun.RunMessageProcessor();

				XmlDocument dft = Outbound.Generated(visit);
				Assert.Equal("SITE9", dft.SelectSingleNode("/DFTP03/MSH/MSH.5").InnerText);
				Assert.Equal("0050", dft.SelectSingleNode("/DFTP03/ROL/ROL.4/ROL.4.1").InnerText);
			}
		}

		[Fact]
		public void OrmLabOrderOfAVisitAndTheOrderMarkedSent()
		{
			using (Outbound data = new Outbound())
			{
				Guid visit;
				Guid order = LabOrder(data, "Roe", out visit);
				Guid action = data.Action(data.PartnerMessage("TESTLAB", "ORM", "O01", typeof(ORM),
					"<ORM><HL7Segment type=\"PID\"/><HL7Segment type=\"ORC\"/><HL7Segment type=\"OBR\"/></ORM>"), visit, "Lab Order", "ORM");

				JobRun.RunMessageProcessor();

				XmlDocument orm = Outbound.Generated(visit);
				Assert.Equal("Roe", orm.SelectSingleNode("/ORM/PID/PID.5/PID.5.1").InnerText);
				Assert.Equal("F", orm.SelectSingleNode("/ORM/PID/PID.8").InnerText);
				Assert.Equal("T-17", orm.SelectSingleNode("/ORM/ORC/ORC.2/ORC.2.1").InnerText);
				Assert.Equal("20240305093000", orm.SelectSingleNode("/ORM/ORC/ORC.9").InnerText);
				Assert.Equal("T-17", orm.SelectSingleNode("/ORM/OBR/OBR.2/OBR.2.1").InnerText);
				Assert.Equal(2, Convert.ToInt32(Engine.Scalar("SELECT ResultStatusID FROM ObservationOrder WHERE ObservationOrderUid = @p0", order)));
				Assert.False(Outbound.Exists("HL7ActionTypeObject", "HL7ActionTypeObjectUid", action));
			}
		}

		/// <summary>The Lordavel partner's ORM PID: a summer birth date at midnight keeps its day, whatever the season of the run.</summary>
		[Fact]
		public void OrmOfTheLordavelPartnerKeepsTheBirthDate()
		{
			using (Outbound data = new Outbound())
			using (Neo.Core.ObjectContext context = Engine.Database().GetObjectContext("GeneratorTests"))
			{
				Guid patient = data.Patient("PT0061");
				Guid visit = data.Visit(patient, data.Provider("PR8", "Lee"));
				Engine.Sql("UPDATE Person SET Birthdate = '1980-06-15', GenderUid = @p1 WHERE PersonUid = @p0", patient, data.Insert("ListGender", "ListGenderUid", Guid.NewGuid(), "ANSICode", "M"));
				Guid message = data.PartnerMessage("LORDAVEL", "ORM", "O01", typeof(ORMO01_Lordavel), "<ORM><HL7Segment type=\"PID\"/></ORM>");

				XmlDocument orm = new XmlDocument();
				orm.LoadXml(new cyviRix.Framework.InterfaceEngine.Creator.SegmentGenerator_ORM_Lordavel(context).GenerateXMLSegments(message.ToString(), patient.ToString(), visit.ToString(), "ORM"));
				Assert.Equal("19800615", orm.SelectSingleNode("/ORM/PID/PID.7").InnerText);
			}
		}

		/// <summary>
		/// The Meditech partner's ORM: a summer birth date keeps its day and a March order time its hour, whatever the
		/// season of the run (the one-hour correction by today's season is gone).
		/// </summary>
		[Fact]
		public void OrmOfTheMeditechPartnerKeepsTheBirthDateAndTheOrderTime()
		{
			using (Outbound data = new Outbound())
			using (Neo.Core.ObjectContext context = Engine.Database().GetObjectContext("GeneratorTests"))
			{
				Guid visit;
				LabOrder(data, "Roe", out visit);
				Guid patient = (Guid)Engine.Scalar("SELECT PatientUid FROM Visit WHERE VisitUid = @p0", visit);
				Engine.Sql("UPDATE Person SET Birthdate = '1980-06-15' WHERE PersonUid = @p0", patient);
				data.Insert("ListLaboratory", "LaboratoryUid", Guid.NewGuid(), "Name", "Meditech lab", "ExternalID", "MEDITECHLAB");
				Guid message = data.PartnerMessage("MEDITECHLAB", "ORM", "O01", typeof(ORMO01_Meditech), "<ORM><HL7Segment type=\"PID\"/><HL7Segment type=\"ORC\"/></ORM>");

				XmlDocument orm = new XmlDocument();
				orm.LoadXml(new cyviRix.Framework.InterfaceEngine.Creator.SegmentGenerator_ORM_Meditech(context).GenerateXMLSegments(message.ToString(), patient.ToString(), visit.ToString(), "ORM"));
				Assert.Equal("19800615", orm.SelectSingleNode("/ORM/PID/PID.7").InnerText);
				Assert.Equal("20240305093000", orm.SelectSingleNode("/ORM/ORC/ORC.9").InnerText);
			}
		}

		[Fact]
		public void ModularAdtOfAVisitWithItsDiagnosesAndChiefComplaint()
		{
			using (Outbound data = new Outbound())
			{
				Guid visit = data.Visit(data.Patient("PT0044", "Poe", "Ed"), data.Provider("PR9", "Kim"));
				data.Diagnosis(visit, "R50.9", 2);
				data.Diagnosis(visit, "J10.1", 1);
				data.Insert("VisitCC", "VisitCCUid", Guid.NewGuid(), "VisitUid", visit, "Description", "Fever and cough");
				Guid message = data.PartnerMessage("TESTSS", "ADT", "A04", typeof(AdtModular),
					"<ModularADT><HL7Segment type=\"MSH\"/><HL7Segment type=\"PID\">" +
					"<HL7FieldMapping FieldName=\"Patient.ExternalID\" XPath=\"PID.3.1\"/>" +
					"<HL7FieldMapping FieldName=\"Patient.Person.LastName\" XPath=\"PID.5.1\"/>" +
					"<HL7FieldMapping FieldName=\"Patient.Person.FirstName\" XPath=\"PID.5.2\"/>" +
					"<HL7FieldMapping BusinessObject=\"Appointment\" FieldName=\"Reason\" XPath=\"PID.6\"/></HL7Segment>" +
					"<HL7Segment type=\"DG1\"/><HL7Segment type=\"OBX\"/></ModularADT>");
				data.Action(message, visit, "Visit", "SyndromicSurveillance");

				JobRun.RunMessageProcessor();

				XmlDocument adt = Outbound.Generated(visit);
				Assert.Equal("", adt.SelectSingleNode("/ADTA04/PID/PID.2").InnerText);
				Assert.Equal("PT0044", adt.SelectSingleNode("/ADTA04/PID/PID.3/PID.3.1").InnerText);
				Assert.Equal("Ed", adt.SelectSingleNode("/ADTA04/PID/PID.5/PID.5.2").InnerText);
				Assert.Null(adt.SelectSingleNode("/ADTA04/PID/PID.6"));
				XmlNodeList dg1 = adt.SelectNodes("/ADTA04/DG1");
				Assert.Equal(2, dg1.Count);
				Assert.Equal("1", dg1[0].SelectSingleNode("DG1.1").InnerText);
				Assert.Equal("J10.1", dg1[0].SelectSingleNode("DG1.3/DG1.3.1").InnerText);
				Assert.Equal("R50.9", dg1[1].SelectSingleNode("DG1.3/DG1.3.1").InnerText);
				Assert.Equal("8661-1", adt.SelectSingleNode("/ADTA04/OBX/OBX.3/OBX.3.1").InnerText);
				Assert.Equal("Fever and cough", adt.SelectSingleNode("/ADTA04/OBX/OBX.5").InnerText);
			}
		}

		[Fact]
		public void AdtWithThePatientsAssignedDiagnoses()
		{
			using (Outbound data = new Outbound())
			{
				Guid patient = data.Patient("PT0045");
				Guid diagnosis = data.Insert("ListDiagnosis", "DiagnosisUid", Guid.NewGuid(), "DiagnosisCode9", "401.9", "Name", "Hypertension");
				Guid message = data.PartnerMessage("TESTDX", "ADT", "A08", typeof(ADTPatientDxExport),
					"<ADT><HL7Segment type=\"PID\"><HL7FieldMapping FieldName=\"ExternalID\" XPath=\"PID.3.1\"/></HL7Segment><HL7Segment type=\"DG1\"/></ADT>");
				data.Action(message, patient, "Patient", "DiagnosisExport", "<DiagnosisList><DiagnosisUid>" + diagnosis + "</DiagnosisUid></DiagnosisList>");

				JobRun.RunMessageProcessor();

				XmlDocument adt = Outbound.Generated(patient);
				Assert.Equal("PT0045", adt.SelectSingleNode("/ADTA08/PID/PID.3/PID.3.1").InnerText);
				Assert.Equal("401.9", adt.SelectSingleNode("/ADTA08/DG1/DG1.3/DG1.3.1").InnerText);
				Assert.Equal("Hypertension", adt.SelectSingleNode("/ADTA08/DG1/DG1.3/DG1.3.2").InnerText);
			}
		}

		[Fact]
		public void VxuImmunizationOfAVisit()
		{
			using (Outbound data = new Outbound())
			{
				Guid patient = data.Patient("PT0046");
				Guid visit = data.Visit(patient, data.Provider("PR5", "Ng"));
				Guid site = data.Insert("ListServiceSite", "ServiceSiteUid", Guid.NewGuid(), "ExternalID", "CLINIC1");
				Engine.Sql("UPDATE Visit SET ServiceSiteUid = @p0, RenderingProviderUid = ProviderUid WHERE VisitUid = @p1", site, visit);
				Guid history = data.Insert("PatientHistory", "PatientHistoryUid", Guid.NewGuid(), "PatientUid", patient, "HistoryGroupUid", new Guid(Immunization));
				Answer(data, history, "111201", "Measles vaccine", "05");
				Answer(data, history, "111206", "LOT42", null);
				Answer(data, history, "111207", "Merck", "MSD");
				Answer(data, history, "111209", "3/1/2024", null);
				Answer(data, history, "111212", "Left arm", null);
				// A question of the group left unanswered is no value.
				data.Insert("ListQuestion", "QuestionUid", new Guid("00000000-0000-0000-0000-000000111211"), "HistoryGroupUid", new Guid(Immunization), "Inactive", false);
				Guid message = data.PartnerMessage("TESTVXU", "VXU", "V04", typeof(AdtModular), "<VXU><HL7Segment type=\"RXA\"/></VXU>");
				data.Action(message, visit, "Visit", "SyndromicSurveillance");

				JobRun.RunMessageProcessor();

				XmlDocument vxu = Outbound.Generated(visit);
				Assert.Equal("05", vxu.SelectSingleNode("/VXUV04/RXA/RXA.5/RXA.5.1").InnerText);
				Assert.Equal("PR5", vxu.SelectSingleNode("/VXUV04/RXA/RXA.10/RXA.10.1").InnerText);
				Assert.Equal("CLINIC1", vxu.SelectSingleNode("/VXUV04/RXA/RXA.11/RXA.11.1").InnerText);
				Assert.Equal("LOT42", vxu.SelectSingleNode("/VXUV04/RXA/RXA.15").InnerText);
				Assert.Equal("MSD", vxu.SelectSingleNode("/VXUV04/RXA/RXA.17/RXA.17.1").InnerText);
				Assert.Equal("A", vxu.SelectSingleNode("/VXUV04/RXA/RXA.21").InnerText);
			}
		}

		/// <summary>
		/// The VXU PID: a summer birth date at midnight keeps its day and hour, and a January death date its hour,
		/// whatever the season of the run (the one-hour correction by today's season is gone).
		/// </summary>
		[Fact]
		public void VxuKeepsTheBirthDateAndTheDeathDate()
		{
			using (Outbound data = new Outbound())
			using (Neo.Core.ObjectContext context = Engine.Database().GetObjectContext("GeneratorTests"))
			{
				Guid patient = data.Patient("PT0062");
				Guid visit = data.Visit(patient, data.Provider("PR5", "Ng"));
				Engine.Sql("UPDATE Patient SET MedicalRecordNumber = 'MR62' WHERE PersonUid = @p0", patient);
				Engine.Sql("UPDATE Person SET Birthdate = '1980-06-15', Deathdate = '2024-01-10', MiddleName = 'Ann', Suffix = 'Jr', GenderUid = @p1, PrimaryRaceUid = @p2," +
					" Address1Uid = @p3, Phone1Uid = @p4 WHERE PersonUid = @p0", patient,
					data.Insert("ListGender", "ListGenderUid", Guid.NewGuid(), "ANSICode", "F"),
					data.Insert("ListRace", "RaceUid", Guid.NewGuid(), "ExternalID", "2106-3"),
					data.Insert("Address", "AddressUid", Guid.NewGuid(), "Address1", "12 Main St", "City", "Salem", "State", "OR", "Zip", "97301"),
					data.Insert("Phone", "PhoneUid", Guid.NewGuid(), "PhoneNumber", "5035550100"));
				Guid message = data.PartnerMessage("TESTVXU", "VXU", "V04", typeof(AdtModular), "<VXU><HL7Segment type=\"PID\"/></VXU>");

				XmlDocument vxu = new XmlDocument();
				vxu.LoadXml(new cyviRix.Framework.InterfaceEngine.Creator.SegmentGenerator_VXU(context).GenerateXMLSegments(message.ToString(), patient.ToString(), visit.ToString(), "VXU"));
				Assert.Equal("19800615000000", vxu.SelectSingleNode("/VXUV04/PID/PID.7").InnerText);
				Assert.Equal("20240110000000", vxu.SelectSingleNode("/VXUV04/PID/PID.29").InnerText);
			}
		}

		/// <summary>
		/// A generator that finds a required value empty fails the action with a message naming the field and segment:
		/// from a list of values (ORM PID), from a row of a stored procedure (IDX ZFT) and from the partner's mapping
		/// (modular ADT); the lab order stays unsent.
		/// </summary>
		[Fact]
		public void MissingRequiredFieldFailsTheAction()
		{
			using (Outbound data = new Outbound())
			{
				Guid ormVisit;
				Guid order = LabOrder(data, "", out ormVisit);
				Guid orm = data.Action(data.PartnerMessage("TESTLAB", "ORM", "O01", typeof(ORM),
					"<ORM><HL7Segment type=\"PID\"/><HL7Segment type=\"ORC\"/></ORM>"), ormVisit, "Lab Order", "ORM");

				Guid idxVisit = data.Visit(data.Patient("PT0047"), data.Provider("PR6", "Ito"));
				data.Charge(idxVisit, "99214", "E11.9");
				Engine.Sql("UPDATE Visit SET VisitDate = NULL WHERE VisitUid = @p0", idxVisit);
				Guid idx = data.Action(data.PartnerMessage("IDXCharge", "DFT", "P03", typeof(DFTP03), "<DFT><HL7Segment type=\"ZFT\"/></DFT>"), idxVisit, "Visit", "DFT");

				Guid adtVisit = data.Visit(data.Patient("PT0048"), data.Provider("PR4", "Abe"));
				Guid adt = data.Action(data.PartnerMessage("TESTSS", "ADT", "A04", typeof(AdtModular),
					"<ModularADT><HL7Segment type=\"PV1\"><HL7FieldMapping FieldName=\"Patient.Person.MiddleName\" XPath=\"PV1.2\" Required=\"True\"/></HL7Segment></ModularADT>"),
					adtVisit, "Visit", "SyndromicSurveillance");

				JobRun.RunMessageProcessor();

				Assert.Contains("Required field -LastName is missing in PID Segment", Outbound.Error(orm));
				Assert.Equal(1, Convert.ToInt32(Engine.Scalar("SELECT ResultStatusID FROM ObservationOrder WHERE ObservationOrderUid = @p0", order)));
				Assert.Contains("Required field -DateOfService is missing in ZFT Segment", Outbound.Error(idx));
				Assert.Contains("Required field -Patient.Person.MiddleName is missing in PV1 Segment", Outbound.Error(adt));
				Assert.Equal(1, Convert.ToInt32(Engine.Scalar("SELECT ProcessingError FROM HL7ActionTypeObject WHERE HL7ActionTypeObjectUid = @p0", adt)));
			}
		}

		[Fact]
		public void DiagnosisNotFoundFailsTheDiagnosisAdt()
		{
			using (Outbound data = new Outbound())
			{
				Guid patient = data.Patient("PT0049");
				Guid unknown = Guid.NewGuid();
				Guid action = data.Action(data.PartnerMessage("TESTDX", "ADT", "A08", typeof(ADTPatientDxExport), "<ADT><HL7Segment type=\"DG1\"/></ADT>"),
					patient, "Patient", "DiagnosisExport", "<DiagnosisList><DiagnosisUid>" + unknown + "</DiagnosisUid></DiagnosisList>");

				JobRun.RunMessageProcessor();

				Assert.Contains("Missing Required Fields for the Patient ExternalID :PT0049 for HL7Partner Test TESTDX DG1-->DiagnosisUid " + unknown, Outbound.Error(action));
			}
		}

		/// <summary>A patient (female) with a visit and one order to send (Ordered) on it.</summary>
		private static Guid LabOrder(Outbound data, string lastName, out Guid visit)
		{
			Guid patient = data.Patient("PT0043", lastName, "Rita");
			Guid gender = data.Insert("ListGender", "ListGenderUid", Guid.NewGuid(), "ANSICode", "F");
			Engine.Sql("UPDATE Person SET GenderUid = @p0 WHERE PersonUid = @p1", gender, patient);
			visit = data.Visit(patient, data.Provider("PR8", "Lee"));
			return data.Insert("ObservationOrder", "ObservationOrderUid", Guid.NewGuid(), "VisitUid", visit, "PatientUid", patient,
				"CyvirixAccessionNumber", "ACC1", "TrackingNum", "T-17", "ResultStatusID", 1, "OrderDateTime", new DateTime(2024, 3, 5, 9, 30, 0));
		}

		/// <summary>The answer to an immunization question (ListQuestion ...0000000xxxxxx) in a patient's history.</summary>
		private static void Answer(Outbound data, Guid history, string question, string name, string externalId)
		{
			Guid questionUid = data.Insert("ListQuestion", "QuestionUid", new Guid("00000000-0000-0000-0000-000000" + question), "HistoryGroupUid", new Guid(Immunization), "Inactive", false);
			Guid answer = externalId == null ? Guid.Empty : data.Insert("ListAnswer", "AnswerUid", Guid.NewGuid(), "Name", name, "ExternalID", externalId);
			data.Insert("PatientHistoryDetail", "PatientHistoryDetailUid", Guid.NewGuid(), "PatientHistoryUid", history, "QuestionUid", questionUid,
				"AnswerName", name, "AnswerUid", answer);
		}
	}
}
