using System;
using System.IO;
using cyviRix.Framework.Context;
using cyviRix.Framework.InterfaceEngine;
using cyviRix.Framework.InterfaceEngine.Transmission;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.JobEngine;
using Framework.Activation;
using Neo.Core;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.Trans
{
	/// <summary>
	/// A file transmitter (GenericTransmitter's folder delivery, with Transmitter_AllaniaCLM's file names), created by
	/// its AQN as an IInterfaceTransmission and given a partner's transmission row and a message to send.
	/// </summary>
	[Collection("Database")]
	public class GenericTransmitterTests : IDisposable
	{
		private readonly Guid _transmission = Guid.NewGuid();
		private readonly Guid _message = Guid.NewGuid();
		/// <summary>
		/// A unique temp folder per test instance. Dispose deletes it together with its files.
		/// </summary>
		private readonly string _folder = Path.Combine(Path.GetTempPath(), "trans-" + Guid.NewGuid());

		public void Dispose()
		{
			Engine.Sql("DELETE FROM MessageTransmission WHERE MessageTransmissionUid = @p0; DELETE FROM HL7Message WHERE HL7MessageUid = @p1", _transmission, _message);
			if (Directory.Exists(_folder))
				Directory.Delete(_folder, true);
		}

		/// <summary>
		/// With PV1.3.4 the name is that value, an underscore, prefix ADT, control id 55 and suffix
		/// .hl7: 4711_ADT55.hl7. Without it the name is ADT55.hl7.
		/// </summary>
		[Theory]
		[InlineData("<ADT><PV1><PV1.3.4>4711</PV1.3.4></PV1></ADT>", "4711_ADT55.hl7")]
		[InlineData("<ADT><PV1/></ADT>", "ADT55.hl7")]
		public void WritesTheDecodedMessageToThePartnersFolder(string xmlMessage, string fileName)
		{
			Directory.CreateDirectory(_folder);
			// OutboundPath in TransmissionSettings is the delivery folder. The prefix and suffix
			// frame the file name around the control id.
			Engine.Sql("INSERT INTO MessageTransmission (MessageTransmissionUid, Name, TranslatorAQN, TransmissionSettings, OutboundFilePrefix, OutboundFileSuffix)" +
				" VALUES (@p0, 'Test partner', 'cyviRix.Framework.InterfaceEngine.CCDTranslator, InterfaceEngine', @p1, 'ADT', '.hl7');" +
				" INSERT INTO HL7Message (HL7MessageUid, MessageControlID, XmlMessage, Status) VALUES (@p2, 55, @p3, 2)",
				_transmission, "<settings OutboundPath=\"" + _folder + "\"/>", _message, xmlMessage);
			using (ObjectContext oc = DBContext.FromSettings().GetObjectContext("GenericTransmitterTests", false))
			{
				// Created from its AQN and used only through the interface, as the engine does.
				IInterfaceTransmission transmitter = (IInterfaceTransmission)TypeResolver.CreateInstance(typeof(Transmitter_AllaniaCLM).FullName + ", InterfaceEngine");

				HL7MessageStatus status = transmitter.ProcessTransmission(new MessageTransmissionFactory(oc).FindObject(_transmission), new MessagesToSendFactory(oc).FindObject(_message));

				Assert.Equal(HL7MessageStatus.TransmissionSuccess, status);
				// The file content equals the stored XmlMessage.
				Assert.Equal(xmlMessage, File.ReadAllText(Path.Combine(_folder, fileName)));
			}
		}
	}
}
