using System;
using System.Collections.Generic;
using cyviRix.Framework.InterfaceEngine;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.JobEngine;
using Neo.Core;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.Jobs
{
	/// <summary>The processor of a test ERA partner message: keeps the messages it is given.</summary>
	public class RecordingEraProcessor : IInterfaceProcessor
	{
		/// <summary>
		/// Static because the engine creates the processor from its type name, so the test cannot
		/// reach the instance; clear it before each run.
		/// </summary>
		public static readonly List<string> Consumed = new List<string>();

		/// <summary>
		/// Only consumption is exercised here.
		/// </summary>
		public string GenerateMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, Guid uid, string objectType,
			string actionType, string context, Guid HL7ActionTypeObjectUid) => throw new NotSupportedException();

		public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, MessagesToConsume message)
		{
			Consumed.Add(message.XmlMessage);
		}

		public bool HandleErrors => true;
	}

	[Collection("Database")]
	public class ERAMessageProcessorTests
	{
		/// <summary>
		/// The message waits as NotProcessed under a partner message that names the processor by
		/// assembly-qualified name.
		/// </summary>
		private static Guid EraMessage(string processorAqn, string xml)
		{
			Guid partnerMessage = Guid.NewGuid(), message = Guid.NewGuid();
			Engine.Sql("INSERT INTO HL7PartnerMessage (HL7PartnerMessageUid, HL7PartnerUid, MessageType, ProcessorAQN, FieldMappingTable) VALUES (@p0, UUID(), 'ERA', @p1, '<ERA/>');" +
				" INSERT INTO HL7Message (HL7MessageUid, HL7PartnerMessageUid, Status, XmlMessage, LastModifiedDate) VALUES (@p2, @p0, @p3, @p4, NOW())",
				partnerMessage, processorAqn, message, (int)HL7MessageStatus.NotProcessed, xml);
			return message;
		}

		/// <summary>A downloaded remittance file waiting for the ERA processor (TransmissionData).</summary>
		private static Guid EraFile(string transactionSet)
		{
			Guid file = Guid.NewGuid();
			// The ST segment carries the transaction set, so "835" gives a remittance and "837"
			// gives other content.
			Engine.Sql("INSERT INTO TransmissionData (TransmissionDataUid, Filename, TransmissionType, DataContent, MessageProcessed, IsDownloadComplete) VALUES (@p0, 'era.835', 'ERA', @p1, 0, 0)",
				file, "ISA*00*          *00*          *ZZ*PAYER          *ZZ*CLINIC         *240301*1200*^*00501*000000001*0*P*:~GS*HP*PAYER*CLINIC*20240301*1200*1*X*005010X221A1~ST*" +
				transactionSet + "*0001~SE*2*0001~GE*1*1~IEA*1*000000001~");
			return file;
		}

		[Fact]
		public void ConsumesReceivedEraMessagesThenTheRemittanceFiles()
		{
			Engine.Sql("DELETE FROM HL7MessageError; DELETE FROM HL7Message; DELETE FROM HL7PartnerMessage WHERE MessageType = 'ERA'; DELETE FROM TransmissionData");
			// Assembly-qualified name built from the type, so the engine can load this test
			// processor.
			EraMessage(typeof(RecordingEraProcessor).FullName + ", " + typeof(RecordingEraProcessor).Assembly.GetName().Name, "<ERA>835</ERA>");
			// A name that cannot be resolved must mark that message ProcessorError without failing
			// the run (Status stays 0).
			Guid unknown = EraMessage("No.Such.Processor, NoSuchAssembly", "<ERA>lost</ERA>");
			Guid remittance = EraFile("835"), claim = EraFile("837");
			RecordingEraProcessor.Consumed.Clear();

			JobHistory run = JobRun.Run(JobRun.ERAMessageProcessor);

			Assert.Equal(new[] { "<ERA>835</ERA>" }, RecordingEraProcessor.Consumed);
			Assert.Equal((int)HL7MessageStatus.ProcessorError, Inbound.Status(unknown));
			Assert.Equal(0, run.Status);
			// The remittance rules engine (eRARules) is a stand-in: it accepts an 835 interchange, posting nothing, and refuses other content.
			Assert.Equal(1L, Engine.Count("SELECT COUNT(*) FROM TransmissionData WHERE TransmissionDataUid = @p0 AND MessageProcessed = 1 AND IsError = 0", remittance));
			Assert.Contains("not an X12 835 remittance interchange", (string)Engine.Scalar("SELECT LastError FROM TransmissionData WHERE TransmissionDataUid = @p0 AND IsError = 1", claim));
		}
	}
}
