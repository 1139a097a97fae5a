// The job engine's start program: does the application server's part (settings, database context, runtime context,
// composition root) and runs JobScheduler on its own thread until Ctrl+C or SIGTERM.
using System;
using System.Configuration;
using System.Linq;
using System.Threading;
using cyviRix.Framework.Context;
using cyviRix.Framework.InterfaceEngine;
using cyviRix.Framework.Interfaces;
using cyviRix.FrameworkBO.Util.DependencyResolver;
using cyviRix.JobEngine.Jobs;
using log4net;
using log4net.Config;
using Mono.Unix;
using Mono.Unix.Native;

namespace cyviRix.JobEngine.Host
{
	internal static class Program
	{
		private static readonly ILog logger = LogManager.GetLogger("cyviRix.JobEngine.Host");

		private static int Main()
		{
			XmlConfigurator.Configure();
			DBContext dbContext = DBContext.FromSettings();
			// AppServerPort falls back to 8090 when absent; a present but non-numeric value makes
			// int.Parse throw before anything starts.
			ServerRuntimeContext.CurrentRuntimeContext = new ServerRuntimeContext(Environment.MachineName,
				int.Parse(ConfigurationManager.AppSettings["AppServerPort"] ?? "8090"), ConfigurationManager.AppSettings["ServiceName"]);
			// This must follow the runtime context assignment, because it reads that context's
			// port.
			PRMServerContext.CurrentMaster = new PRMServerContext(Environment.MachineName, ServerRuntimeContext.CurrentRuntimeContext.Port, dbContext);

			using (CompositionRootFactory rootFactory = new CompositionRootFactory(new InterfaceEngineRegistry()))
			{
				JobScheduler scheduler = new JobScheduler(rootFactory, new JobInstanceCreator(rootFactory.CreateJobCompositionRoot(dbContext)));
				// Written on the scheduler thread and read only once that thread has ended or been
				// joined.
				Exception failure = null;
				Thread engine = new Thread(() =>
				{
					try
					{
						scheduler.Start(new object[0], new IContext[] { dbContext });
					}
					catch (Exception ex)
					{
						failure = ex;
					}
				}) { Name = "JobScheduler" };
				logger.Info("Starting the job engine on " + dbContext.Server + ":" + dbContext.Port + "/" + dbContext.Database + " (Ctrl+C stops it)");
				engine.Start();

				UnixSignal[] stopSignals = { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) };
				// Wakes at least once a second, so a scheduler that ends on its own is noticed
				// without a signal.
				while (engine.IsAlive && !stopSignals.Any(s => s.IsSet))
				{
					UnixSignal.WaitAny(stopSignals, 1000);
				}
				if (engine.IsAlive)
				{
					logger.Info("Stopping the job engine ...");
					// Stopping is cooperative: Join waits, with no timeout, for the scheduler to
					// act on Cancel.
					scheduler.Cancel = true;
					engine.Join();
				}
				if (failure != null)
				{
					logger.Error("The job engine failed", failure);
					// Exit code 1 reports a scheduler failure; 0 reports a normal stop.
					return 1;
				}
				logger.Info("The job engine has stopped.");
				return 0;
			}
		}
	}
}
