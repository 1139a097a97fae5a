/*
 * Records an exception together with free-text notes to save with it.
 */
using System;
using Neo.Core;

namespace cyviRix.Framework.Interfaces
{
	public interface IReportException
	{
		void ReportException(System.Exception ex, string notesToSave);
	}
}
