using System;
using System.Text;
using cyviRix.Tests.JobEngine;

namespace cyviRix.Tests.InterfaceEngine.Trans
{
	/// <summary>
	/// Seeds and clears the transmission rows of these tests (transmission types starting "Test") in the database of the
	/// CYVIRIX_DB_* variables, and plays the Corepoint mailbox they download from.
	/// </summary>
	internal static class TransJobs
	{
		public static void Reset()
		{
			Engine.Sql("DELETE FROM TransmissionOutbound WHERE TransmissionType LIKE 'Test%'; DELETE FROM TransmissionData WHERE TransmissionType LIKE 'Test%';" +
				" DELETE FROM TransmissionConfiguration WHERE TransmissionType LIKE 'Test%'; DELETE FROM ListProductParameter WHERE ParameterName = 'CreateCorepointMailboxAttempt'");
		}

		/// <summary>
		/// A transmission configuration of the mailbox at url; clientId null leaves it without a mailbox.
		/// </summary>
		public static Guid AddConfiguration(string transmissionType, string url, string clientId = "CLIENT1", string extraColumns = "", params object[] extraValues)
		{
			Guid uid = Guid.NewGuid();
			object[] values = new object[4 + extraValues.Length];
			values[0] = uid; values[1] = transmissionType; values[2] = url; values[3] = clientId;
			extraValues.CopyTo(values, 4);
			Engine.Sql("INSERT INTO TransmissionConfiguration (TransmissionConfigurationUid, TransmissionType, RegistrationURL, CorepointClientID, CorepointMachineID, TestMode" + extraColumns +
				") VALUES (@p0, @p1, @p2, @p3, CASE WHEN @p3 IS NULL THEN NULL ELSE 'MACHINE1' END, 0" + Placeholders(4, extraValues.Length) + ")", values);
			return uid;
		}

		public static Guid AddOutbound(string transmissionType, string rawMessage, int status = 0)
		{
			Guid uid = Guid.NewGuid();
			Engine.Sql("INSERT INTO TransmissionOutbound (TransmissionOutboundUid, TransmissionType, RawMessage, Status, NumberOfTransmissionAttempts, EnqueuedTimestamp, NextSendAttempt)" +
				" VALUES (@p0, @p1, @p2, @p3, 0, NOW(), NOW())", uid, transmissionType, rawMessage, status);
			return uid;
		}

		/// <summary>A Corepoint mailbox holding one message (Id 7) of this file; its other calls get an empty answer.</summary>
		public static PartnerServer Mailbox(string filename, string message)
		{
			return new PartnerServer(r => Tuple.Create(200, r.Path != "/Receive" ? "" :
				"<Messages><Message Id=\"7\" Filename=\"" + filename + "\">" + Convert.ToBase64String(Encoding.UTF8.GetBytes(message)) + "</Message></Messages>"));
		}

		private static string Placeholders(int first, int count)
		{
			string text = "";
			for (int i = first; i < first + count; i++)
				text += ", @p" + i;
			return text;
		}
	}
}
