using System;
using System.Threading;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.JobEngine;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.Trans
{
	/// <summary>
	/// CheckFaxStatus and SendFax as their schedules run them, with the transmitter of the active fax server row: InterFax
	/// against a local stand-in of its SOAP service at the row's ServiceURL, or a class that is no fax transmitter.
	/// </summary>
	[Collection("Database")]
	public class CheckFaxStatusTests : IDisposable
	{
		private readonly Guid _faxServer = Guid.NewGuid();
		private readonly Guid _fax = Guid.NewGuid();

		public void Dispose()
		{
			Engine.Sql("DELETE FROM ListFaxServer WHERE FaxServerUid = @p0; DELETE FROM FaxQueue WHERE PatientUid = @p1; DELETE FROM AuditLog WHERE PatientUid = @p1;" +
				" DELETE FROM MessageTask WHERE MessageUid IN (SELECT MessageUid FROM Message WHERE MessageSubTypeUid IN (@p2, @p3));" +
				" DELETE FROM MessageUser WHERE MessageUid IN (SELECT MessageUid FROM Message WHERE MessageSubTypeUid IN (@p2, @p3));" +
				" DELETE FROM Message WHERE MessageSubTypeUid IN (@p2, @p3); DELETE FROM JobNotification WHERE JobNotificationUid = @p1; DELETE FROM UserPRM WHERE UserPRMUid = @p1; DELETE FROM Attachment WHERE AttachmentUid = @p1",
				_faxServer, _fax, SystemGuid.DocumentFaxErrorSubMessageType, SystemGuid.JobEngineSubMessageType);
		}

		/// <summary>The only active fax server: its transmitter class, service and cover letter; the earlier error reports and runs removed.</summary>
		private void FaxServer(string aqn, string url)
		{
			Engine.Sql("DELETE FROM ListFaxServer; DELETE FROM ErrorReport; DELETE FROM JobHistory;" +
				" INSERT INTO ListFaxServer (FaxServerUid, AQN, ServiceURL, UserName, Password, DocData, DocType, Inactive) VALUES (@p0, @p1, @p2, 'faxuser', 'faxpassword', 'cover', '.pdf', 0)", _faxServer, aqn, url);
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
			FaxServer("cyviRix.Framework.InterfaceEngine.Transmission.InterFaxTransmitter, InterfaceEngine", server.Url);
			Engine.Sql("INSERT INTO FaxQueue (FaxQueueUid, PatientUid, Submitted, TransactionID, StatusID, ServicedBy, FaxType, FaxSubType, FaxReceipientName, Parameters)" +
				" VALUES (@p0, @p0, 1, 101, -1, 'InterFax', 'Doc', 'ReferringProvider', 'Dr Test', '')", _fax);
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
				JobHistory run = JobRun.Run(JobRun.CheckFaxStatus);

				Assert.Equal(0, run.Status);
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
				JobRun.Run(JobRun.CheckFaxStatus);

				Assert.Equal(3, Convert.ToInt32(Fax("StatusID")));
				Assert.Equal("Failed to send document fax", Engine.Scalar("SELECT Header FROM Message WHERE MessageSubTypeUid = @p0", SystemGuid.DocumentFaxErrorSubMessageType));
				Assert.Contains("to 'the referring provider Dr Test'", (string)Engine.Scalar("SELECT t.Note FROM MessageTask t JOIN Message m ON m.MessageUid = t.MessageUid WHERE m.MessageSubTypeUid = @p0", SystemGuid.DocumentFaxErrorSubMessageType));
			}
		}

		[Fact]
		public void QueuedFaxesAreSubmittedAndOneThatFailsIsReportedWithoutStoppingTheNext()
		{
			using (PartnerServer interFax = new PartnerServer(r => Tuple.Create(200,
				"<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><SendfaxEx_2Response xmlns=\"http://www.interfax.cc\">" +
				"<SendfaxEx_2Result>202</SendfaxEx_2Result></SendfaxEx_2Response></soap:Body></soap:Envelope>")))
			{
				FaxServer("cyviRix.Framework.InterfaceEngine.Transmission.InterFaxTransmitter, InterfaceEngine", interFax.Url);
				// The Rx fax, found first, names no prescription: its send throws. The document goes after the cover letter; a
				// fax whose document is missing is reported, not sent.
				Engine.Sql("INSERT INTO FaxQueue (FaxQueueUid, PatientUid, Submitted, StatusID, FaxType, FaxNumber, Parameters) VALUES" +
					" ('00000000-0000-0000-0000-000000000013', @p0, 0, -1, 'Rx', '5550101', 'none'), (@p0, @p0, 0, -1, 'Doc', '5550102', @p0)," +
					" ('00000000-0000-0000-0000-000000000014', @p0, 0, -1, 'Doc', '5550103', '00000000-0000-0000-0000-000000000015');" +
					" INSERT INTO Attachment (AttachmentUid, FileExtension, ThumbnailAttachmentContent) VALUES (@p0, '.pdf', 'page');" +
					" INSERT INTO UserPRM (UserPRMUid) VALUES (@p0); INSERT INTO JobNotification (JobNotificationUid, JobUid, MemberUserUid)" +
					" SELECT @p0, JobUid, @p0 FROM JobSchedule WHERE JobScheduleUid = @p1", _fax, JobRun.SendFax);

				JobRun.Run(JobRun.SendFax);

				PartnerServer.Request send = Assert.Single(interFax.Requests);
				Assert.Contains("http://www.interfax.cc/SendfaxEx_2", send.Headers["SOAPAction"]);
				Assert.Contains("<FaxNumbers>5550102</FaxNumbers>", send.Body);
				Assert.Contains("<FileTypes>PDF;PDF</FileTypes>", send.Body);
				Assert.Equal(202, Convert.ToInt32(Fax("TransactionID")));
				Assert.Contains("Document not found or has no content.", (string)Engine.Scalar("SELECT t.Note FROM MessageTask t JOIN Message m ON m.MessageUid = t.MessageUid WHERE m.MessageSubTypeUid = @p0", SystemGuid.DocumentFaxErrorSubMessageType));
				Assert.Equal(1L, Engine.Count("SELECT COUNT(*) FROM ErrorReport WHERE Message LIKE 'SendFax failed%'"));
				Assert.Equal(1L, Engine.Count("SELECT COUNT(*) FROM MessageUser u JOIN MessageTask t ON t.MessageUid = u.MessageUid WHERE u.UserUid = @p0 AND t.Note LIKE '%failed.'", _fax));
			}
		}

		/// <summary>
		/// RightFax as the only active fax server, writing into a new folder that it returns; the sender (the fax's UserUid
		/// is _fax) and a PDF attachment handler.
		/// </summary>
		private string RightFax(Guid handler)
		{
			string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "rightfax-" + _fax);
			System.IO.Directory.CreateDirectory(folder);
			FaxServer("cyviRix.Framework.InterfaceEngine.Transmission.RightFaxTransmitter, InterfaceEngine", null);
			Engine.Sql("INSERT INTO ListProductParameter (ListProductParameterUid, ParameterName, StringValue) VALUES (@p0, 'RightFax_OutputFolder', @p1);" +
				" INSERT INTO Phone (PhoneUid, PhoneNumber) VALUES (@p0, '5550100'); INSERT INTO Person (PersonUid, FirstName, LastName, FullName, Phone1Uid) VALUES (@p0, 'Fax', 'Sender', 'Fax Sender', @p0);" +
				" INSERT INTO ListAttachmentHandler (AttachmentHandlerUid, ViewerAQN, PrinterAQN, FileNameWildcard) VALUES (@p2, 'ControlAttachment_Pdf', 'PrintAttachment_Pdf', '*.pdf')",
				_fax, folder, handler);
			return folder;
		}

		private void RemoveRightFax(string folder, Guid handler, Guid attachment)
		{
			Engine.Sql("DELETE FROM ListProductParameter WHERE ListProductParameterUid = @p0; DELETE FROM Person WHERE PersonUid = @p0; DELETE FROM Phone WHERE PhoneUid = @p0;" +
				" DELETE FROM ListAttachmentHandler WHERE AttachmentHandlerUid = @p1; DELETE FROM Attachment WHERE AttachmentUid = @p2", _fax, handler, attachment);
			System.IO.Directory.Delete(folder, true);
		}

		[Fact]
		public void RightFaxDocumentThatCannotBeWrittenFailsTheFaxInsteadOfSendingItWithout()
		{
			// RightFax writes each document and then the submit file into its output folder. The second document exists but
			// has no content: the fax stays unsubmitted and is reported, with no submit file.
			Guid handler = Guid.NewGuid(), emptyDocument = Guid.NewGuid();
			string folder = RightFax(handler);
			try
			{
				Engine.Sql("INSERT INTO Attachment (AttachmentUid, AttachmentHandlerUid, FileExtension, ThumbnailAttachmentContent) VALUES (@p0, @p1, '.pdf', 'page'), (@p2, @p1, '.pdf', NULL);" +
					" INSERT INTO FaxQueue (FaxQueueUid, PatientUid, UserUid, Submitted, StatusID, FaxType, FaxNumber, Parameters) VALUES (@p0, @p0, @p0, 0, -1, 'Doc', '5550102', @p3)",
					_fax, handler, emptyDocument, _fax + ";" + emptyDocument);

				JobRun.Run(JobRun.SendFax);

				Assert.Equal(0, Convert.ToInt32(Fax("Submitted")));
				Assert.Empty(System.IO.Directory.GetFiles(folder, "RightFax-*.xml"));
				Assert.Equal(1L, Engine.Count("SELECT COUNT(*) FROM ErrorReport WHERE Message LIKE 'SendFax failed%'"));
			}
			finally
			{
				RemoveRightFax(folder, handler, emptyDocument);
			}
		}

		[Fact]
		public void RightFaxSubmitFileNamesTheDocumentWrittenForIt()
		{
			Guid handler = Guid.NewGuid();
			string folder = RightFax(handler);
			try
			{
				Engine.Sql("INSERT INTO Attachment (AttachmentUid, AttachmentHandlerUid, FileName, FileExtension, ThumbnailAttachmentContent) VALUES (@p0, @p1, 'Ann''s letter.pdf', '.pdf', 'page');" +
					" INSERT INTO FaxQueue (FaxQueueUid, PatientUid, UserUid, Submitted, StatusID, FaxType, FaxNumber, Parameters) VALUES (@p0, @p0, @p0, 0, -1, 'Doc', '5550102', @p0)",
					_fax, handler);

				JobRun.Run(JobRun.SendFax);

				Assert.Equal(1, Convert.ToInt32(Fax("Submitted")));
				System.Xml.XmlDocument submit = new System.Xml.XmlDocument();
				submit.Load(Assert.Single(System.IO.Directory.GetFiles(folder, "RightFax-*.xml")));
				string path = ((System.Xml.XmlElement)submit.GetElementsByTagName("FILE")[0]).GetAttribute("path");
				Assert.Contains("F1-Ann's letter-", path);
				Assert.Equal("page", System.IO.File.ReadAllText(path));
			}
			finally
			{
				RemoveRightFax(folder, handler, Guid.Empty);
			}
		}

		[Fact]
		public void ATransmitterThatIsNoFaxIsReportedOnTheFaxSchedule()
		{
			FaxServer(typeof(object).AssemblyQualifiedName, null);

			JobRun.Run(JobRun.CheckFaxStatus);

			Assert.Equal(1L, Engine.Count("SELECT COUNT(*) FROM ErrorReport WHERE Message LIKE 'CheckFaxStatus failed%'"));
			Assert.Equal(1L, Engine.Count("SELECT COUNT(*) FROM JobHistory WHERE JobScheduleUid = @p0 AND Status = @p1 AND JobInfo LIKE '%failed.'",
				JobRun.CheckFaxStatus, (short)JobHistoryStatus.Error));
		}
	}
}
