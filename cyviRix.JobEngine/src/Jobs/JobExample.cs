/*
 * Sample job showing the expected shape. StartJob repacks its arguments into the arrays that Start
 * reads back through the base helpers. Start then opens an object context named after the job
 * type, polls Cancel on each step of a simulated loop and saves.
 */
using System.Diagnostics;
using System.Threading;
using Neo.Core;
using log4net;
using Neo.Framework;

namespace cyviRix.JobEngine.Jobs
{
	public class JobExample : JobBase
	{
		public JobExample()
		{
		}

		public override void StartJob(cyviRix.Prm.BusinessObject.JobHistory eo, cyviRix.Framework.Interfaces.IDBContext dbContext, string sParams)
		{
			this.Start(new object[]{eo, sParams}, new cyviRix.Framework.Interfaces.IContext[]{dbContext});
		}

		public override object Start(object[] parameters, cyviRix.Framework.Interfaces.IContext[] contexts)
		{
			#region Setup Default Values
			cyviRix.Framework.Interfaces.IDBContext dbContext = GetDBContext(contexts);
			cyviRix.Prm.BusinessObject.JobHistory eo = GetJobHistory(parameters);
			#endregion
			// Saving happens whether the loop ran all ten steps or stopped on Cancel.
			using (ObjectContext objectContext = dbContext.GetObjectContext(this.GetType().ToString(), true))
			{
				#region Test Code For Check and Response to Cancel
				int 	count = 0;	// Processing time simulation
				while ( count <10 )
				{
					if (this.Cancel)
						break;
					if ( logger.IsDebugEnabled )
					{
						string	textLog = "Log information about your process in debug.";
						logger.Debug(textLog);
					}
					count++;
				}
				#endregion
				objectContext.SaveChanges(true);
				return null;
			}
		}

		/// <summary>
		/// Sleeps one second per step for up to 360 steps but checks Cancel only every 30 steps, so
		/// a cancel can take about 30 seconds to be seen.
		/// </summary>
		private void		TestCancel()
		{
			int	count1 =0;
			int count2 = 0;
			while ( count1 < 360 )
			{
				Thread.Sleep(1000);
				count1++;
				count2++;
				if ( count2 > 29 )
				{
					count2 = 0;
					if (this.Cancel)
						break;
				}
			}
		}
	}
}
