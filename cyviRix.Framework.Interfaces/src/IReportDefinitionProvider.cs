/*
 * Describes a report: its name, Rdl text, parameters, queries, size information and an object
 * context. Sub-reports are keyed by name and are themselves providers, so a report tree can be
 * walked recursively. GetXmlReportData fills a DataSet for one named query from name/value
 * parameters.
 */
using System.Collections.Generic;
using System.Data;
using Neo.Core;

namespace cyviRix.Framework.Interfaces
{
	public interface IReportDefinitionProvider
	{
		string Name {get;}
		string Rdl { get; }
		Dictionary<string, IReportDefinitionProvider> SubReports { get; }
		string ReportParameters{get;}
		List<ReportQueryInfo> ReportQueryInfos { get; }
		int Modifier{ get;}

		ObjectContext Context { get; }

		DataSet GetXmlReportData(IContext serverContext, System.Collections.Specialized.NameValueCollection parameters, string queryName);
		ReportSizeInfo ReportSize { get;}
		IReportDefinitionProvider GetReportDefinitionProvider(string ReportName);
		IReportDefinitionProvider GetReportDefinitionProvider(string ReportName, string ReportFormat);
		bool UseBusinessObject{get;}
		bool GetDebugReport();
		bool GetReportLogic();



}

}
