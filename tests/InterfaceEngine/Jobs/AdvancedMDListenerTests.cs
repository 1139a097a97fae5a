using System;
using System.IO;
using System.Linq;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.JobEngine;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.Jobs
{
	/// <summary>
	/// The AdvancedMD jobs against a local HTTP server standing in for the partner's XML-RPC endpoint of their parameters.
	/// </summary>
	[Collection("Database")]
	public class AdvancedMDListenerTests
	{
		private static readonly Guid PatientFeed = Guid.NewGuid();
		private const string LoggedIn = "<PPMDResults><Results success=\"1\"><usercontext webserver=\"x\">TICKET-1</usercontext></Results></PPMDResults>";

		private static string Control(string url, Guid patientFeed)
		{
			return "<Control PatientPartnerMessageUid=\"" + (patientFeed == Guid.Empty ? "" : patientFeed.ToString()) + "\" AppointmentPartnerMessageUid=\"\"" +
				" UserName=\"front\" Password=\"secret\" Appname=\"PRM\" OfficeCode=\"991\" URL=\"" + url + "xmlrpc/processrequest.asp\"" +
				" DateTime=\"1/1/2025\" CutoffDate=\"1/1/2025\"/>";
		}

		/// <summary>The fault of a login sent to the wrong server, naming the server to use.</summary>
		private static string RedirectTo(PartnerServer server)
		{
			return "<PPMDResults><Results success=\"0\"><usercontext webserver=\"" + server.Url.TrimEnd('/') + "\"/></Results>" +
				"<Error><Fault><detail><code>-2147220476</code></detail></Fault></Error></PPMDResults>";
		}

		/// <summary>AdvancedMD's service: status 200 with the text respond gives for the request's action.</summary>
		private static PartnerServer AdvancedMD(Func<string, string> respond)
		{
			return new PartnerServer(r =>
			{
				int start = r.Body.IndexOf("action=\"") + 8;
				return Tuple.Create(200, respond(r.Body.Substring(start, r.Body.IndexOf('"', start) - start)));
			});
		}

		[Fact]
		public void QueuesEachChangedPatientsDemographicsAsAnUnprocessedMessage()
		{
			Engine.Sql("DELETE FROM HL7Message; DELETE FROM HL7PartnerMessage WHERE HL7PartnerMessageUid = @p0;" +
				" INSERT INTO HL7PartnerMessage (HL7PartnerMessageUid, HL7PartnerUid, MessageType, MessageEvent) VALUES (@p0, UUID(), 'ADT', 'A08')", PatientFeed);
			File.WriteAllText("ADTXML.xslt", "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\"><xsl:output omit-xml-declaration=\"yes\"/>" +
				"<xsl:template match=\"/\"><ADTA08><xsl:copy-of select=\"//patientlist/patient\"/></ADTA08></xsl:template></xsl:stylesheet>");
			try
			{
				using (PartnerServer advancedMD = AdvancedMD(action =>
				{
					switch (action)
					{
						case "login":
							return LoggedIn;
						case "getupdatedpatients":
							return "<PPMDResults><Results success=\"1\" servertime=\"2/3/2025 10:00:00 AM\"><patientlist><patient id=\"pat12\" lastname=\"O'Neil\" firstname=\"Ann\"/></patientlist></Results></PPMDResults>";
						default:
							return "<PPMDResults><Results success=\"1\"><patientlist><patient id=\"pat12\" name=\"ONEIL,ANN\" dob=\"03/04/1950\" respparty=\"resp5\" insorder=\"1\"><insplanlist>" +
								"<insplan id=\"ins1\" sequence=\"1\" carrier=\"car9\" begindate=\"01/01/2024\" enddate=\"\" subscriber=\"resp5\"/>" +
								"<insplan id=\"ins2\" sequence=\"2\" carrier=\"car8\" begindate=\"\" enddate=\"\" subscriber=\"resp5\"/>" +
								"<insplan id=\"ins3\" sequence=\"3\" carrier=\"car7\" begindate=\"\" enddate=\"\" subscriber=\"resp5\"/>" +
								"</insplanlist></patient></patientlist><resppartylist><respparty id=\"resp5\" dob=\"\"/></resppartylist>" +
								"<carrierlist><carrier id=\"car9\"/></carrierlist></Results></PPMDResults>";
					}
				}))
				{
					JobHistory run = JobRun.Run(JobRun.AdvancedMDListener, Control(advancedMD.Url, PatientFeed));

					Assert.Equal(0, run.Status);
					// Names go into the demographics request without apostrophes; every call after the login carries the token.
					Assert.Contains(advancedMD.Requests, r => r.Body.Contains("patientid=\"pat12\" lastname=\"ONeil\" firstname=\"Ann\""));
					Assert.Contains("token=TICKET-1", advancedMD.Requests.Select(r => r.Headers["Cookie"]));
				}
				string xml = (string)Engine.Scalar("SELECT XmlMessage FROM HL7Message WHERE HL7PartnerMessageUid = @p0 AND Status = @p1", PatientFeed, (int)HL7MessageStatus.Unprocessed);
				Assert.StartsWith("<ADTA08><patient id=\"12\" name=\"Oneil,Ann\" dob=\"19500304000000\" respparty=\"5\"", xml);
				// Only the plans of the insurance order stay (a plan removed while the list is read must not stop the rest).
				Assert.Contains("<insplan id=\"1\" sequence=\"1\" carrier=\"9\" begindate=\"20240101\" enddate=\"\" subscriber=\"5\"", xml);
				Assert.DoesNotContain("sequence=\"2\"", xml);
				Assert.DoesNotContain("sequence=\"3\"", xml);
				// The watermark is the service's clock.
				Assert.Equal("2/3/2025 10:00:00 AM", Engine.Scalar("SELECT Notes FROM HL7PartnerMessage WHERE HL7PartnerMessageUid = @p0", PatientFeed));
			}
			finally
			{
				File.Delete("ADTXML.xslt");
			}
		}

		[Fact]
		public void APatientWhoseDemographicsFailKeepsTheWatermarkAndFailsTheRun()
		{
			Engine.Sql("DELETE FROM HL7Message; DELETE FROM HL7PartnerMessage WHERE HL7PartnerMessageUid = @p0;" +
				" INSERT INTO HL7PartnerMessage (HL7PartnerMessageUid, HL7PartnerUid, MessageType, MessageEvent) VALUES (@p0, UUID(), 'ADT', 'A08')", PatientFeed);
			File.WriteAllText("ADTXML.xslt", "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\"><xsl:template match=\"/\"><ADTA08/></xsl:template></xsl:stylesheet>");
			try
			{
				// pat12's demographics come without their responsible party; pat13's are whole.
				using (PartnerServer advancedMD = new PartnerServer(r => Tuple.Create(200, r.Body.Contains("\"login\"") ? LoggedIn
					: r.Body.Contains("getupdatedpatients") ? "<PPMDResults><Results success=\"1\" servertime=\"2/3/2025 10:00:00 AM\"><patientlist><patient id=\"pat12\"/><patient id=\"pat13\"/></patientlist></Results></PPMDResults>"
					: "<PPMDResults><Results success=\"1\"><patientlist><patient id=\"pat1\" name=\"\" dob=\"\" respparty=\"\" insorder=\"\"/></patientlist>" +
						(r.Body.Contains("pat13") ? "<resppartylist><respparty id=\"\" dob=\"\"/></resppartylist>" : "") + "</Results></PPMDResults>")))
				{
					JobHistory run = JobRun.Run(JobRun.AdvancedMDListener, Control(advancedMD.Url, PatientFeed));

					Assert.Equal(1, run.Status);
				}
				Assert.Equal(1L, Engine.Count("SELECT COUNT(*) FROM HL7Message WHERE HL7PartnerMessageUid = @p0", PatientFeed));
				// The next run asks again from the same time, so the failed patient is fetched again.
				Assert.Equal(DBNull.Value, Engine.Scalar("SELECT Notes FROM HL7PartnerMessage WHERE HL7PartnerMessageUid = @p0", PatientFeed));
			}
			finally
			{
				File.Delete("ADTXML.xslt");
			}
		}

		[Fact]
		public void ALoginSentToTheWrongServerIsSentAgainToTheServerTheFaultNames()
		{
			using (PartnerServer advancedMD = AdvancedMD(action => LoggedIn))
			using (PartnerServer first = AdvancedMD(action => RedirectTo(advancedMD)))
			{
				JobHistory run = JobRun.Run(JobRun.AdvancedMDListener, Control(first.Url, Guid.Empty));

				Assert.Equal(0, run.Status);
				Assert.Equal("/xmlrpc/processrequest.asp", advancedMD.Requests[0].Path);
				Assert.Contains(advancedMD.Requests, r => r.Body.Contains("username=\"front\" psw=\"secret\" officecode=\"991\" appname=\"PRM\""));
			}
		}

		[Fact]
		public void ARefusedLoginFailsTheRun()
		{
			using (PartnerServer advancedMD = AdvancedMD(action =>
				"<PPMDResults><Results success=\"0\"/><Error><Fault><detail><code>-2147220473</code><description>Invalid login</description></detail></Fault></Error></PPMDResults>"))
			{
				JobHistory run = JobRun.Run(JobRun.AdvancedMDListener, Control(advancedMD.Url, Guid.Empty));

				Assert.Equal(1, run.Status);
				Assert.Equal("Login failed to connect to the server. Please check the username and password", run.JobInfo);
			}
		}

		[Fact]
		public void TheLookupsGoToTheServerALoginWasRedirectedTo()
		{
			using (PartnerServer advancedMD = AdvancedMD(Lookups))
			using (PartnerServer first = AdvancedMD(action => RedirectTo(advancedMD)))
			{
				JobHistory run = JobRun.Run(JobRun.AdvancedMDLookUpDataListener, Control(first.Url, Guid.Empty));

				Assert.Equal(0, run.Status);
				Assert.Single(first.Requests);
				Assert.Contains(advancedMD.Requests, r => r.Body.Contains("lookupproccode"));
				Assert.All(advancedMD.Requests, r => Assert.Equal("/xmlrpc/processrequest.asp", r.Path));
			}
		}

		/// <summary>The login, and one procedure list, diagnosis list and modifier list.</summary>
		private static string Lookups(string action)
		{
			switch (action)
			{
				case "login": return LoggedIn;
				case "lookupproccode": return "<PPMDResults><Results><proccodelist><proccode id=\"p1\" code=\"99213\" name=\"Office visit 15\"/><proccode id=\"p2\" code=\"99214\" name=\"Office visit 25\"/></proccodelist></Results></PPMDResults>";
				case "lookupdiagcode": return "<PPMDResults><Results><diagcodelist><diagcode id=\"d1\" code=\"250.00\" name=\"Diabetes\"/></diagcodelist></Results></PPMDResults>";
				default: return "<PPMDResults><Results><modcodelist><modcode id=\"m1\" code=\"25\" name=\"Significant E/M\"/></modcodelist></Results></PPMDResults>";
			}
		}

		[Fact]
		public void LookUpDataListenerSyncsTheProcedureDiagnosisAndModifierLists()
		{
			Engine.Sql("DELETE FROM ListProcedure WHERE Code IN ('99213', '99214'); DELETE FROM ListDiagnosis WHERE DiagnosisCode9 = '250.00';" +
				" DELETE FROM ListProcedureModifier WHERE Modifier = '25';" +
				" INSERT INTO ListProcedure (ProcedureUid, Code, ExternalID, Inactive) VALUES (UUID(), '99213', 'old', 0)");
			using (PartnerServer advancedMD = AdvancedMD(Lookups))
			{
				JobHistory run = JobRun.Run(JobRun.AdvancedMDLookUpDataListener, Control(advancedMD.Url, Guid.Empty));

				Assert.Equal(0, run.Status);
			}
			Assert.Equal(1L, Engine.Count("SELECT COUNT(*) FROM ListProcedure WHERE Code = '99213' AND ExternalID = 'p1' AND ShortDescription = 'Office visit 15'"));
			Assert.Equal(1L, Engine.Count("SELECT COUNT(*) FROM ListProcedure WHERE Code = '99214' AND ExternalID = 'p2' AND ProcedureCodeTypeUid = '00000000-0000-0000-0000-000000000001'"));
			Assert.Equal(1L, Engine.Count("SELECT COUNT(*) FROM ListDiagnosis WHERE DiagnosisCode9 = '250.00' AND ExternalID = 'd1' AND LongDescription = 'Diabetes'"));
			Assert.Equal(1L, Engine.Count("SELECT COUNT(*) FROM ListProcedureModifier WHERE Modifier = '25' AND ANSICode = '25' AND ExternalID = 'm1'"));
		}
	}
}
