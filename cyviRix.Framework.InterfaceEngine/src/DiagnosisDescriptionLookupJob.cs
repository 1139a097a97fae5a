/*
 * Fills in missing diagnosis descriptions on superbill diagnosis rows, working in batches until no
 * row with a Code10 but an empty or null description is left. StartJob stores the job's database
 * context in a shared field, which every helper then uses to open its own short-lived object
 * context. For each row, the job first looks for a description already saved on another row with
 * the same code, then asks the IMO web service, and finally falls back to a fixed "not found"
 * marker. Each batch is sorted by code, so rows with the same code are next to each other and
 * share one lookup.
 */
using Neo.Core;
using System;
using System.Collections.Generic;
using cyviRix.JobEngine.Jobs;
using cyviRix.Prm.BusinessObject;

using Neo.Core.Qualifiers;
using System.Linq;
using cyviRix.Framework.Interfaces;
using cyviRix.FrameworkBO.AddIns;
using System.Xml;
using FrameworkBO.WebServices;

namespace cyviRix.Framework.InterfaceEngine
{
    /// <summary>
    /// Holds only the fields the batch loop needs from a SuperbillDiagnosis row, taken out of the
    /// object context before it is disposed.
    /// </summary>
    public class SuperbillDiagnosisDto
    {
        public System.Guid Uid;
        public System.DateTime LastModifiedDate;
        public string Code10;
    }
    class DiagnosisDescriptionLookupJob : JobBase
    {
        public IDBContext _dbContext = null;
        /// <summary>
        /// Saved as the description when neither lookup finds one. Because it is not empty, the
        /// batch query no longer returns those rows, and GetDescriptionLocal will not copy it to
        /// other rows.
        /// </summary>
        public string DIAGNOSIS_DESCRIPTION_NOT_FOUND = "DIAGNOSIS DESCRIPTION NOT FOUND";

        public override void StartJob(JobHistory eo, IDBContext context, string sParams)
        {
            // Every helper reads _dbContext, so the lock keeps two StartJob calls on this instance
            // from swapping the context in the middle of a run.
            lock (this)
            {
                _dbContext = context;
                ProcessMissingSuperbillDiagnosisDescriptions();
            }
        }
        public void ProcessMissingSuperbillDiagnosisDescriptions()
        {
            // Tracks the oldest LastModifiedDate seen across all batches so far; it sets the upper
            // bound for the next fetch.
            System.DateTime? lastModifiedDate = null;
            //Get all Missing Diagnosis Description
            List<SuperbillDiagnosisDto> superbillDiagnoses = GetSuperbillDiagnosisRows();
            // The loop ends only when a fetch returns no rows. Each processed row gets a non-empty
            // description and so drops out of the next query.
            while (superbillDiagnoses.Count > 0)
            {
                string lastCode10 = "";
                string lastDescriptionToSave = "";
                foreach (SuperbillDiagnosisDto dx in superbillDiagnoses)
                {
                    // Batches arrive newest first, so the minimum is the oldest row processed. The
                    // next query uses less-than-or-equal, so rows that share that timestamp but
                    // fell past the 200-row limit are still fetched.
                    if (!lastModifiedDate.HasValue || dx.LastModifiedDate < lastModifiedDate)
                    {
                        lastModifiedDate = dx.LastModifiedDate;
                    }
                    // Rows are sorted by code, so a run of equal codes reuses the first lookup.
                    // For example, codes A, A, B cause lookups for A and B only. If the previous
                    // result was the not-found marker, the lookup is done again.
                    if (dx.Code10 == lastCode10 && 
                        !String.IsNullOrEmpty(lastDescriptionToSave) && 
                        lastDescriptionToSave != DIAGNOSIS_DESCRIPTION_NOT_FOUND)
                    {
                        UpdateSuperbillDiagnosisDescription(dx.Uid, lastDescriptionToSave);
                    }
                    else
                    {
                        lastCode10 = dx.Code10;
                        // Resets the description so a value from an earlier code can never be
                        // saved for this one.
                        lastDescriptionToSave = "";
                        //First, check Local database
                        lastDescriptionToSave = GetDescriptionLocal(lastCode10);
                        if (String.IsNullOrEmpty(lastDescriptionToSave))
                        {
                            //Second, Check IMO if Not found locally
                            lastDescriptionToSave = GetDiagnosisDescriptionFromIMO(lastCode10);
                        }
                        if (String.IsNullOrEmpty(lastDescriptionToSave))
                        {
                            //Not found anywhere, mark as not found.
                            lastDescriptionToSave = DIAGNOSIS_DESCRIPTION_NOT_FOUND;
                        }
                        // Cuts the description to at most 255 characters; a 300-character title
                        // keeps its first 255.
                        lastDescriptionToSave = lastDescriptionToSave.Substring(0, Math.Min(lastDescriptionToSave.Length, 255)); //for database assurance
                        //update the current pc row.
                        UpdateSuperbillDiagnosisDescription(dx.Uid, lastDescriptionToSave);
                    }
                }
                superbillDiagnoses = GetSuperbillDiagnosisRows(lastModifiedDate);
            }
        }

        public string GetDescriptionLocal(string code10)
        {
            // GetObjectContext is given the same label as GetSuperbillDiagnosisRows.
            using (ObjectContext oc = _dbContext.GetObjectContext("DiagnosisDescriptionLookupJob.GetSuperbillDiagnosisRows"))
            {
                DynamicQualifier qualifier = new DynamicQualifier();
                // Matches only rows with this code that already hold a real description, meaning
                // not the marker, not empty and not null.
                qualifier.AppendCondition("Code10", code10);
                qualifier.AppendCondition("CodeDescription", DynamicQualifier.ComparisonType.NotEqual, DIAGNOSIS_DESCRIPTION_NOT_FOUND);
                qualifier.AppendCondition("CodeDescription", DynamicQualifier.ComparisonType.NotEqual, "");//only code descriptions which are not empty
                qualifier.AppendCondition("CodeDescription", DynamicQualifier.ComparisonType.NotEqual, null);//only code descriptions which are not null

                SuperbillDiagnosisFactory f = new SuperbillDiagnosisFactory(oc);
                FetchSpecification fs = new FetchSpecification(f.EntityMap);
                fs.Qualifier = qualifier.Qualifer;
                // With FetchLimit 1 and a descending sort, the most recently modified matching
                // description is returned.
                fs.FetchLimit = 1;
                fs.AddSortOrdering("LastModifiedDate", SortDirection.Descending);

                IEntityObjectList<SuperbillDiagnosis> dxs = f.Find(fs);

                if (dxs.Count > 0)
                {
                    return dxs[0].CodeDescription;
                }
            }
            // Null tells the caller to try the IMO lookup next.
            return null;
        }

        public List<SuperbillDiagnosisDto> GetSuperbillDiagnosisRows(DateTime? lastModifiedDate = null)
        {

            using (ObjectContext oc = _dbContext.GetObjectContext("DiagnosisDescriptionLookupJob.GetSuperbillDiagnosisRows"))
            {
                DynamicQualifier qualifier = new DynamicQualifier();
                // Groups the two description tests with OR so that empty and null both count as
                // missing. The conditions after the group are joined to it.
                qualifier.BeginGroupCondition(DynamicQualifier.ConjunctorType.Or);
                qualifier.AppendCondition("CodeDescription", "");//only code descriptions which are null or empty
                qualifier.AppendCondition("CodeDescription", DynamicQualifier.ComparisonType.Equal, null);//only code descriptions which are null or empty
                qualifier.EndGroupCondition();
                qualifier.AppendCondition("Code10", DynamicQualifier.ComparisonType.NotEqual, null); //code10 is not Null
                if (lastModifiedDate.HasValue)
                {
                    qualifier.AppendCondition("LastModifiedDate", DynamicQualifier.ComparisonType.LessThanEqualTo, lastModifiedDate.Value);
                }

                SuperbillDiagnosisFactory f = new SuperbillDiagnosisFactory(oc);
                FetchSpecification fs = new FetchSpecification(f.EntityMap);
                fs.Qualifier = qualifier.Qualifer;
                // The limit applies to the database sort, so each batch holds the 200 newest
                // qualifying rows.
                fs.FetchLimit = 200; // query 200 rows at a time.
                fs.AddSortOrdering("LastModifiedDate", SortDirection.Descending);

                IEntityObjectList<SuperbillDiagnosis> dxs = f.Find(fs);
                // Sorts the fetched batch by code so that duplicate codes sit next to each other,
                // which the caller relies on to reuse descriptions.
                dxs.Sort("Code10", SortDirection.Ascending);

                List<SuperbillDiagnosisDto> returnList = (from x in dxs.ToList()
                                                          select new SuperbillDiagnosisDto
                                                          {
                                                              Uid = x.SuperbillDiagnosisUid,
                                                              LastModifiedDate = x.LastModifiedDate,
                                                              Code10 = x.Code10
                                                          }).ToList();
                return returnList;
            }
        }
        public void UpdateSuperbillDiagnosisDescription(Guid superbillDiagnosisUid, string description)
        {
            using (ObjectContext oc = _dbContext.GetObjectContext("DiagnosisDescriptionLookupJob.UpdateSuperbillDiagnosisDescription"))
            {
                // Loads the row whether or not it is archived. If no row has this Uid, nothing is
                // saved and no error is raised.
                SuperbillDiagnosis eo = oc.GetObjectFromTable<SuperbillDiagnosis>(superbillDiagnosisUid, ObjectContext.LoadRules.ReturnRecordRegardlessOfArchiveFlag);
                if (eo != null)
                {
                    eo.CodeDescription = description;
                    oc.SaveChanges();
                }
            }
        }
        #region external IMO lookup
        public string GetDiagnosisDescriptionFromIMO(string code10)
        {
            using (ObjectContext oc = _dbContext.GetObjectContext("DiagnosisDescriptionLookupJob.GetDiagnosisFromMessage"))
            {
                // Returns the parsed response; network and parse errors come back as
                // ApplicationException.
                XmlDocument dx = QueryIMO(oc, code10, AddInIMO.QueryType.ICD10BillCodesToSuperDx);
                XmlNodeList itms = dx.SelectNodes("//items/item");

                // Returns the first item with a non-empty ICD10CM_TITLE attribute. Null means no
                // item had one, and the caller then uses the not-found marker.
                foreach (XmlElement imoItem in itms)
                {
                    string title = imoItem.GetAttribute("ICD10CM_TITLE");
                    if (!String.IsNullOrEmpty(title))
                    {
                        return title;
                    }
                }
                return null;
            }
        }
        protected XmlDocument QueryIMO(ObjectContext oc, string query, AddInIMO.QueryType queryType)
        {
            //GO GET THE REGISTRATION INFORMATION
            string sURL = RegistrationSvc.GetRegistrationInfo(oc).URL;
            //check that the URL is for the new service.  If not return api URL
            if (!sURL.ToLower().Contains(".svc"))
            {
                sURL = sURL.TrimEnd('/');
                sURL += AddInIMO.IMOSERVICE_URL_SUFFIX;
            }
            //FILL THE XMLDOCUMENT OBJECT
            XmlDocument mdoc = new XmlDocument();
            // Builds a request of the form Root > SiteInfo(CustomerNumber) + Query(ICD10CM_CODE,
            // max, query, queryType). The code is sent both as ICD10CM_CODE and as query.
            XmlElement el = mdoc.CreateElement("Root");
            mdoc.AppendChild(el);

            XmlElement hdr = mdoc.CreateElement("SiteInfo");
            hdr.SetAttribute("CustomerNumber", RegistrationSvc.GetRegistrationInfo(oc).CustomerNumber);
            mdoc.DocumentElement.AppendChild(hdr);


            XmlElement qry = mdoc.CreateElement("Query");
            qry.SetAttribute("ICD10CM_CODE", query);
            //ADD MAX SIZE
            qry.SetAttribute("max", "10");
            qry.SetAttribute("query", query);
            qry.SetAttribute("queryType", queryType.ToString());
            mdoc.DocumentElement.AppendChild(qry);
            string QueryResultsFromIMO = null;
            try
            {
                using (global::FrameworkBO.IMOService.MOServiceInterfaceClient client = new global::FrameworkBO.IMOService.MOServiceInterfaceClient(
                    typeof(global::FrameworkBO.IMOService.IMOServiceInterface).Name, sURL))
                {
                    QueryResultsFromIMO = client.QueryIMO(mdoc.InnerXml);
                }
            }
            catch (Exception e)
            {
                // Any client or transport failure is rethrown with only the inner message kept.
                throw new ApplicationException("The IMO service returned the following error: " + e.Message);
            }
            //CONVERT THE STRING TO A DOCUMENT
            XmlDocument doc;
            try
            {
                doc = new XmlDocument();
                // If the reply is not valid XML, the raw reply text becomes the error message.
                doc.LoadXml(QueryResultsFromIMO);
            }
            catch (Exception)
            {
                throw new ApplicationException("The IMO service returned the following error: " + QueryResultsFromIMO);
            }
            //RETURN THE DOCUMENT
            return doc;
        }
        #endregion
    }
}
