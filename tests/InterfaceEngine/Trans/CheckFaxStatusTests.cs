using System;
using System.Threading;
using cyviRix.Framework.InterfaceEngine;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.JobEngine;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.Trans
{
	/// <summary>
	/// CheckFaxStatus as the engine runs it, with the InterFax transmitter of the active fax server row, against a local
	/// stand-in of the InterFax SOAP service at the row's ServiceURL.
	/// </summary>
	[Collection("Database")]
	public class CheckFaxStatusTests : IDisposable
	{
		private readonly Guid _faxServer = Guid.NewGuid();
		private readonly Guid _fax = Guid.NewGuid();

		public void Dispose()
		{
			Engine.Sql("DELETE FROM ListFaxServer WHERE FaxServerUid = @p0; DELETE FROM FaxQueue WHERE FaxQueueUid = @p1; DELETE FROM AuditLog WHERE PatientUid = @p1;" +
				" DELETE FROM MessageTask WHERE MessageUid IN (SELECT MessageUid FROM Message WHERE MessageSubTypeUid = @p2);" +
				" DELETE FROM MessageUser WHERE MessageUid IN (SELECT MessageUid FROM Message WHERE MessageSubTypeUid = @p2); DELETE FROM Message WHERE MessageSubTypeUid = @p2",
				_faxServer, _fax, SystemGuid.DocumentFaxErrorSubMessageType);
		}

		/// <summary>
		/// The fax service answers FaxQuery with the fax's status (0 sent, above 0 an error code).
		/// </summary>
		private PartnerServer InterFax(int status)
		{
			PartnerServer server = new PartnerServer(r => Tuple.Create(200,
				"<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><FaxQueryResponse xmlns=\"http://www.interfax.cc\">" +
				"<FaxQueryResult><FaxItemEx><TransactionID>101</TransactionID><SubmitTime>2024-01-02T10:00:00</SubmitTime><CompletionTime>2024-01-02T10:01:00</CompletionTime>" +
				"<RemoteCSID>TESTCSID</RemoteCSID><PagesSent>3</PagesSent><Status>" + status + "</Status><Duration>40</Duration><PagesSubmitted>3</PagesSubmitted>" +
				"<Units>1</Units><CostPerUnit>0.1</CostPerUnit><RetriesToPerform>0</RetriesToPerform><TrialsPerformed>1</TrialsPerformed></FaxItemEx></FaxQueryResult>" +
				"<ResultCode>0</ResultCode></FaxQueryResponse></soap:Body></soap:Envelope>"));
			Engine.Sql("DELETE FROM ListFaxServer; INSERT INTO ListFaxServer (FaxServerUid, AQN, ServiceURL, UserName, Password, Inactive) VALUES (@p0, @p1, @p2, 'faxuser', 'faxpassword', 0);" +
				" INSERT INTO FaxQueue (FaxQueueUid, PatientUid, Submitted, TransactionID, StatusID, ServicedBy, FaxType, FaxSubType, FaxReceipientName, Parameters)" +
				" VALUES (@p3, @p3, 1, 101, -1, 'InterFax', 'Doc', 'ReferringProvider', 'Dr Test', '')",
				_faxServer, "cyviRix.Framework.InterfaceEngine.Transmission.InterFaxTransmitter, InterfaceEngine", server.Url, _fax);
			return server;
		}

		private object Fax(string column)
		{
			return Engine.Scalar("SELECT " + column + " FROM FaxQueue WHERE FaxQueueUid = @p0", _fax);
		}

		[Fact]
		public void SentFaxGetsItsResultFromTheFaxServiceAndIsAudited()
		{
			using (PartnerServer interFax = InterFax(0))
			{
				JobRun.Start(typeof(CheckFaxStatus));

				PartnerServer.Request query = Assert.Single(interFax.Requests);
				Assert.Contains("http://www.interfax.cc/FaxQuery", query.Headers["SOAPAction"]);
				Assert.Contains("<Username>faxuser</Username>", query.Body);
				Assert.Contains("<VerbData>101</VerbData>", query.Body);
				Assert.Equal(0, Convert.ToInt32(Fax("StatusID")));
				Assert.Equal(3, Convert.ToInt32(Fax("PagesSent")));
				Assert.Equal("TESTCSID", Fax("RemoteCSID"));

				// The audit runs as a server task of its own.
				for (int i = 0; i < 50 && Convert.ToInt64(Engine.Scalar("SELECT COUNT(*) FROM AuditLog WHERE PatientUid = @p0", _fax)) == 0; i++)
					Thread.Sleep(100);
				Assert.Equal("faxdoc", Engine.Scalar("SELECT AuditAction FROM AuditLog WHERE PatientUid = @p0", _fax));
			}
		}

		[Fact]
		public void FailedFaxRaisesATaskForTheFaxErrorGroup()
		{
			using (InterFax(3))
			{
				JobRun.Start(typeof(CheckFaxStatus));

				Assert.Equal(3, Convert.ToInt32(Fax("StatusID")));
				Assert.Equal("Failed to send document fax", Engine.Scalar("SELECT Header FROM Message WHERE MessageSubTypeUid = @p0", SystemGuid.DocumentFaxErrorSubMessageType));
				Assert.Contains("to 'the referring provider Dr Test'", (string)Engine.Scalar("SELECT t.Note FROM MessageTask t JOIN Message m ON m.MessageUid = t.MessageUid WHERE m.MessageSubTypeUid = @p0", SystemGuid.DocumentFaxErrorSubMessageType));
			}
		}
	}
}
