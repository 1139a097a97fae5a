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
		public static readonly List<string> Consumed = new List<string>();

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
		private static Guid EraMessage(string processorAqn, string xml)
		{
			Guid partnerMessage = Guid.NewGuid(), message = Guid.NewGuid();
			Engine.Sql("INSERT INTO HL7PartnerMessage (HL7PartnerMessageUid, HL7PartnerUid, MessageType, ProcessorAQN) VALUES (@p0, UUID(), 'ERA', @p1);" +
				" INSERT INTO HL7Message (HL7MessageUid, HL7PartnerMessageUid, Status, XmlMessage, LastModifiedDate) VALUES (@p2, @p0, @p3, @p4, NOW())",
				partnerMessage, processorAqn, message, (int)HL7MessageStatus.NotProcessed, xml);
			return message;
		}

		[Fact]
		public void ConsumesReceivedEraMessagesThenFailsForTheMissingRemittanceRulesProcessor()
		{
			Engine.Sql("DELETE FROM HL7MessageError; DELETE FROM HL7Message; DELETE FROM HL7PartnerMessage WHERE MessageType = 'ERA'");
			EraMessage(typeof(RecordingEraProcessor).FullName + ", " + typeof(RecordingEraProcessor).Assembly.GetName().Name, "<ERA>835</ERA>");
			Guid unknown = EraMessage("No.Such.Processor, NoSuchAssembly", "<ERA>lost</ERA>");
			RecordingEraProcessor.Consumed.Clear();

			JobHistory run = JobRun.Run(JobRun.ERAMessageProcessor);

			Assert.Equal(new[] { "<ERA>835</ERA>" }, RecordingEraProcessor.Consumed);
			Assert.Equal((long)HL7MessageStatus.ProcessorError, JobRun.Count("SELECT Status FROM HL7Message WHERE HL7MessageUid = @p0", unknown));
			// The remittance files (TransmissionData) go to the eRARules assembly's processor, which is not part of this code.
			Assert.Equal(1, run.Status);
			Assert.Contains("cyviRix.Framework.eRARules.Processor.ERADralanoVaultProcessor", run.JobInfo);
		}
	}
}
