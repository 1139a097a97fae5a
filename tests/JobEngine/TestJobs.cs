using System;
using System.Threading;
using ApplicationServer.Interfaces;
using ApplicationServer.Interfaces.Jobs;
using cyviRix.Framework.Interfaces;
using cyviRix.FrameworkBO.Util.DependencyResolver;
using cyviRix.JobEngine.CustomAttributes;
using cyviRix.JobEngine.Jobs;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Tests.JobEngine
{
	/// <summary>A job that always throws.</summary>
	public class FailingJob : JobBase
	{
		/// <summary>
		/// The tests match this text in both JobInfo and the notification task.
		/// </summary>
		public const string Failure = "The test job failed on purpose";

		public override void StartJob(JobHistory eo, IDBContext dbContext, string sParams)
		{
			throw new InvalidOperationException(Failure);
		}
	}

	/// <summary>A job that takes 1.5 seconds.</summary>
	public class SlowJob : JobBase
	{
		public override void StartJob(JobHistory eo, IDBContext dbContext, string sParams)
		{
			// Sleeping 1.5 seconds outlasts a one-second interval, so two schedules would overlap
			// if the engine allowed it.
			Thread.Sleep(1500);
		}
	}

	/// <summary>A dependency-injection job: keeps what it was given.</summary>
	[JobFactory(typeof(DependencyInjectionJobFactory))]
	public class InjectedJob : IDependencyInjectionJob
	{
		/// <summary>
		/// These are static because the engine builds the instance; the test can only read back
		/// through the class.
		/// </summary>
		public static string LastParams;
		public static string LastDatabase;

		private readonly IAppServerDbContext _dbContextProvider;

		/// <summary>
		/// DependencyInjectionJobFactory, named in the attribute, supplies the db context through
		/// this constructor.
		/// </summary>
		public InjectedJob(IAppServerDbContext dbContextProvider)
		{
			_dbContextProvider = dbContextProvider;
		}

		public void Start(IJobHost jobHost)
		{
			LastParams = jobHost.JobParams;
			LastDatabase = _dbContextProvider.DBContext.Database;
		}
	}
}
