using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.JobEngine;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.Jobs
{
	[Collection("Database")]
	public class DiagnosisDescriptionLookupJobTests
	{
		private const string NotFound = "DIAGNOSIS DESCRIPTION NOT FOUND";

		/// <summary>The IMO terminology service: a SOAP reply with the titles known for the queried ICD-10 code.</summary>
		private static PartnerServer Imo(Dictionary<string, string> titles)
		{
			return new PartnerServer(r =>
			{
				// The queried code is read from the request; a code missing from titles yields an
				// empty items list.
				string code = Regex.Match(r.Body, "ICD10CM_CODE=\"([^\"]*)\"").Groups[1].Value;
				string items = titles.ContainsKey(code) ? "<item ICD10CM_CODE=\"" + code + "\" ICD10CM_TITLE=\"" + titles[code] + "\"/>" : "";
				// The result is an XML document sent as escaped text inside the SOAP element, not
				// as child elements.
				return Tuple.Create(200, "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><QueryIMOResponse xmlns=\"http://tempuri.org/\">" +
					"<QueryIMOResult>" + SecurityElement.Escape("<items>" + items + "</items>") + "</QueryIMOResult></QueryIMOResponse></s:Body></s:Envelope>");
			});
		}

		/// <summary>
		/// Takes code and description pairs. Every Registration row gets the service URL and
		/// customer number. A pair at index i is dated i days back, so later pairs are older.
		/// </summary>
		private static void Rows(string registrationUrl, params object[] codeDescriptionPairs)
		{
			Engine.Sql("DELETE FROM SuperbillDiagnosis; UPDATE Registration SET RegistrationURL = @p0, CustomerNumber = 'C-17'", registrationUrl);
			for (int i = 0; i < codeDescriptionPairs.Length; i += 2)
			{
				Engine.Sql("INSERT INTO SuperbillDiagnosis (SuperbillDiagnosisUid, Code10, CodeDescription, LastModifiedDate) VALUES (UUID(), @p0, @p1, @p2)",
					codeDescriptionPairs[i], codeDescriptionPairs[i + 1], DateTime.Now.AddDays(-i));
			}
		}

		private static string[] Descriptions(string code)
		{
			List<string> list = new List<string>();
			// Sorted so the assertions can compare arrays; GROUP_CONCAT leaves out NULL
			// descriptions.
			foreach (string d in ((string)Engine.Scalar("SELECT GROUP_CONCAT(CodeDescription ORDER BY CodeDescription SEPARATOR '|') FROM SuperbillDiagnosis WHERE Code10 = @p0", code)).Split('|'))
				list.Add(d);
			return list.ToArray();
		}

		[Fact]
		public void FillsBlankDescriptionsFromOtherRowsThenFromImoElseMarksThemNotFound()
		{
			using (PartnerServer imo = Imo(new Dictionary<string, string> { { "B20", "HIV disease" }, { "C30.0", "Malignant neoplasm of nasal cavity" } }))
			{
				// A00.0 copies "Cholera" without a query; B20 (NULL) gets its title from the
				// service; the service doesn't know Z99.9, which becomes NotFound.
				Rows(imo.Url, "A00.0", "Cholera", "A00.0", "", "B20", null, "Z99.9", "", "C30.0", NotFound, "C30.0", "");

				JobHistory run = JobRun.Run(JobRun.DiagnosisDescriptionLookup);

				Assert.Equal(0, run.Status);
				Assert.Equal(new[] { "Cholera", "Cholera" }, Descriptions("A00.0"));
				Assert.Equal(new[] { "HIV disease" }, Descriptions("B20"));
				Assert.Equal(new[] { NotFound }, Descriptions("Z99.9"));
				// A row marked not found is no description to copy: the blank one goes to IMO.
				Assert.Equal(new[] { NotFound, "Malignant neoplasm of nasal cavity" }, Descriptions("C30.0"));
				// The registered URL without ".svc" gets the service's path; the customer number goes with each query.
				Assert.Contains("/IMOService/MOServiceInterface.svc", imo.Requests.Select(r => r.Path));
				Assert.Contains(imo.Requests, r => r.Body.Contains("CustomerNumber=\"C-17\""));
				Assert.DoesNotContain(imo.Requests, r => r.Body.Contains("A00.0"));
			}
		}

		[Fact]
		public void AnUnreachableImoServiceFailsTheRun()
		{
			// No test server is started on this address, so the query cannot be answered.
			Rows("http://127.0.0.1:9/", "B20", "");

			JobHistory run = JobRun.Run(JobRun.DiagnosisDescriptionLookup);

			Assert.Equal(1, run.Status);
			Assert.Contains("The IMO service returned the following error", run.JobInfo);
			// A failed query leaves the blank row as it was.
			Assert.Equal(new[] { "" }, Descriptions("B20"));
		}
	}
}
