using System;
using cyviRix.Framework.Context;
using cyviRix.Framework.InterfaceEngine;
using cyviRix.FrameworkBO.Util.DependencyResolver;
using cyviRix.JobEngine.Jobs;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.JobEngine;
using Neo.Core;

namespace cyviRix.Tests.InterfaceEngine.Trans
{
	/// <summary>
	/// Runs an interface-engine job as the engine does (JobInstanceCreator over a composition root holding the
	/// interface engine's registry) against the database of the CYVIRIX_DB_* variables, and seeds and clears the
	/// transmission rows of these tests (transmission types starting "Test").
	/// </summary>
	internal static class TransJobs
	{
		public static void Run(Type jobType, string methodParams = null, Guid? jobScheduleUid = null)
		{
			DBContext dbContext = DBContext.FromSettings();
			using (CompositionRootFactory rootFactory = new CompositionRootFactory(new InterfaceEngineRegistry()))
			using (ObjectContext oc = dbContext.GetObjectContext("TransJobs.Run", false))
			{
				var job = new JobInstanceCreator(rootFactory.CreateJobCompositionRoot(dbContext)).CreateJobInstance(jobType.FullName + ", " + jobType.Assembly.GetName().Name);
				JobHistory history = new JobHistoryFactory(oc).CreateObject();
				history.JobScheduleUid = jobScheduleUid ?? Guid.NewGuid();
				job.StartJob(history, dbContext, methodParams);
			}
		}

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

		private static string Placeholders(int first, int count)
		{
			string text = "";
			for (int i = first; i < first + count; i++)
				text += ", @p" + i;
			return text;
		}
	}
}
