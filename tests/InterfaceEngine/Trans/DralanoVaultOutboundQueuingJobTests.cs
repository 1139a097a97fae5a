using System;
using cyviRix.Framework.InterfaceEngine.DralanoVault;
using cyviRix.Framework.Interfaces;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.JobEngine;
using Neo.Core;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.Trans
{
	/// <summary>
	/// A queue generator as a configuration names one: queues one outbound message of the configuration's type.
	/// </summary>
	public class TestOutboundQueueGenerator : IOutboundQueueGenerator
	{
		/// <summary>
		/// Opens its own object context from the given dbContext and saves one Pending row of the
		/// configuration's TransmissionType, so tests can count it by type.
		/// </summary>
		public void GenerateOutboundQueues(IDBContext dbContext, Guid transmissionConfigurationUid)
		{
			using (ObjectContext oc = dbContext.GetObjectContext("TestOutboundQueueGenerator", true))
			{
				TransmissionOutbound outbound = new TransmissionOutboundFactory(oc).CreateObject();
				outbound.TransmissionType = new TransmissionConfigurationFactory(oc).FindObject(transmissionConfigurationUid).TransmissionType;
				outbound.Status = TransmissionOutbound.Statuss.Pending;
				outbound.Description = "queued by the test generator";
				oc.SaveChanges();
			}
		}
	}

	/// <summary>
	/// The outbound queuing job as the engine runs it: each configuration that queues automatically runs its generator.
	/// </summary>
	[Collection("Database")]
	public class DralanoVaultOutboundQueuingJobTests : IDisposable
	{
		/// <summary>
		/// The generator lives in the test assembly, so its AQN takes that assembly's name rather
		/// than InterfaceEngine.
		/// </summary>
		private static readonly string Generator = typeof(TestOutboundQueueGenerator).FullName + ", " + typeof(TestOutboundQueueGenerator).Assembly.GetName().Name;

		public DralanoVaultOutboundQueuingJobTests()
		{
			TransJobs.Reset();
		}

		public void Dispose()
		{
			TransJobs.Reset();
		}

		private static long Queued(string transmissionType)
		{
			// Status 0 is the Pending that the generator saves.
			return Convert.ToInt64(Engine.Scalar("SELECT COUNT(*) FROM TransmissionOutbound WHERE TransmissionType = @p0 AND Status = 0", transmissionType));
		}

		[Fact]
		public void RunsTheGeneratorOfEachAutoQueueConfigurationAndStampsItsRun()
		{
			Guid queuing = TransJobs.AddConfiguration("TestQueue", null, "CLIENT1", ", AutoQueue, OutboundQueueGeneratorAQN", true, Generator);
			// The same generator, but with AutoQueue false, so it must queue nothing.
			TransJobs.AddConfiguration("TestManual", null, "CLIENT1", ", AutoQueue, OutboundQueueGeneratorAQN", false, Generator);

			JobRun.Start(typeof(DralanoVaultOutboundQueuingJob));

			Assert.Equal(1L, Queued("TestQueue"));
			Assert.Equal(0L, Queued("TestManual"));
			// AutoQueueLastRun must be stamped by this run. A minute's margin covers the time the
			// run takes.
			Assert.True((DateTime)Engine.Scalar("SELECT AutoQueueLastRun FROM TransmissionConfiguration WHERE TransmissionConfigurationUid = @p0", queuing) > DateTime.Now.AddMinutes(-1));
		}

		[Fact]
		public void AGeneratorThatCannotBeCreatedFailsTheRunButNotTheOthers()
		{
			// This AQN names no type, so creating the generator fails. The configuration beside it
			// must still queue its message.
			TransJobs.AddConfiguration("TestBroken", null, "CLIENT1", ", AutoQueue, OutboundQueueGeneratorAQN, Description", true, "No.Such.Generator, InterfaceEngine", "A");
			TransJobs.AddConfiguration("TestQueue", null, "CLIENT1", ", AutoQueue, OutboundQueueGeneratorAQN, Description", true, Generator, "B");

			// The failure surfaces as the run's exception, naming the AQN that could not be
			// created.
			Exception error = Assert.ThrowsAny<Exception>(() => JobRun.Start(typeof(DralanoVaultOutboundQueuingJob)));

			Assert.Contains("Unable to create an outbound queue generator object with AssemblyQualifiedName = 'No.Such.Generator", error.Message);
			Assert.Equal(1L, Queued("TestQueue"));
		}
	}
}
