/*
 * Looks up or builds the records that imported clinical documents are matched to: service site
 * types by ANSI code, service sites by their type, and medication entries. The service site
 * helpers work in pairs, because a type that has been found or created is passed to the site
 * lookup or site creation, which reads its ServiceSiteTypeUid. A medication is resolved from an
 * import mapping list first, then from an RxNorm match. A new ListMedication, numbered by GetSeed,
 * is built only when both fail. Every helper works through the ObjectContext the caller passes in.
 */
using System;
using log4net;
using Neo.Core;
using Neo.Database;
using Neo.Framework;
using cyviRix.Framework.InterfaceEngine;

using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public partial class ProcessQRDA : CCDABatchImport, IInterfaceProcessor
    {

        /// <summary>
        /// This function returns ServiceSiteType with typecode passed in
        /// </summary>
        /// <param name="oc">ObjectContext</param>
        /// <param name="typeCode">string</param> type code
        ///<returns>ListServiceSiteType</returns>
        private ListServiceSiteType FindServiceSiteType(ObjectContext oc, string typeCode)
        {
            ListServiceSiteType objServiceSiteType;
            // Returns the first type whose ANSICode equals typeCode, or whatever FindFirst yields
            // when there is no match; callers should check the result before passing it to
            // FindServiceSiteByType.
            objServiceSiteType = new ListServiceSiteTypeFactory(oc).FindFirst("ANSICode= {0}", typeCode);
            return objServiceSiteType;
        }

        /// <summary>
        /// This function returns ListServiceSite
        /// </summary>
        /// <param name="oc">ObjectContext</param>
        /// <param name="objServiceSiteType">ListServiceSiteType</param> servicesitetype object in context
        ///<returns>ListServiceSite</returns>
        private ListServiceSite FindServiceSiteByType(ObjectContext oc, ListServiceSiteType objServiceSiteType)
        {
            ListServiceSite objServiceSite;
            // objServiceSiteType must not be null, because its ServiceSiteTypeUid is read before
            // the query runs.
            objServiceSite = new ListServiceSiteFactory(oc).FindFirst("ServiceSiteTypeUid= {0}", objServiceSiteType.ServiceSiteTypeUid);
            return objServiceSite;
        }

        /// <summary>
        /// This function returns ListServiceSiteType
        /// Create Virtual ServiceSiteType
        /// </summary>
        /// <param name="objectContext">ObjectContext</param>
        ///<returns>ListServiceSiteType</returns>
        private ListServiceSiteType CreateVirtualServiceSiteType(ObjectContext objectContext)
        {
            ListServiceSiteType objServiceSiteType;
            ListServiceSiteTypeFactory objServiceSiteTypeFactory = new ListServiceSiteTypeFactory(objectContext);

            objServiceSiteType = objServiceSiteTypeFactory.CreateObject();
            // The type uses a fixed Guid, so every call yields an object with the same key.
            // ExternalID and ANSICode are both "02", which lets FindServiceSiteType("02") match
            // this type once it exists.
            objServiceSiteType.ServiceSiteTypeUid = new System.Guid("4F0E938A-FD25-435C-88D7-6B8E3B1DB8E0");
            objServiceSiteType.ExternalID = "02";
            objServiceSiteType.Inactive = false;
            objServiceSiteType.Name = "Virtual Visit";
            objServiceSiteType.ANSICode = "02";
            objServiceSiteType.UserDefined = 0;
            return objServiceSiteType;
        }

        /// <summary>
        /// This function returns ListServiceSite
        /// </summary>
        /// <param name="objectContext">ObjectContext</param>
        /// <param name="objServiceSiteType">ListServiceSiteType</param> servicesitetype object in context
        ///<returns>ListServiceSite</returns>
        private ListServiceSite CreateServiceSiteByType(ObjectContext objectContext, ListServiceSiteType objServiceSiteType)
        {
            ListServiceSite objServiceSite;
            ListServiceSiteFactory objServiceSiteFactory = new ListServiceSiteFactory(objectContext);
            objServiceSite = objServiceSiteFactory.CreateObject();
            // As with the virtual type, the site key is a fixed Guid rather than a new one.
            objServiceSite.ServiceSiteUid = new System.Guid("47AD7CD3-E8A2-4DDD-B757-742E0485CD9B");
            // The financial center is chosen in two steps: the one named "Main" comes first, and
            // otherwise the first one with Inactive = 0 is used.
            FinancialCenter objFinancialCenter = new FinancialCenterFactory(objectContext).FindFirst("Name= {0}", "Main");
            if (objFinancialCenter != null)
            {
                objServiceSite.FinancialCenterUid = objFinancialCenter.FinancialCenterUid;
            }
            else
            {
                // If this lookup also finds nothing, FinancialCenterUid is left at the value
                // CreateObject gave it.
                objFinancialCenter = new FinancialCenterFactory(objectContext).FindFirst("Inactive = {0}", 0);
                if (objFinancialCenter != null)
                {
                    objServiceSite.FinancialCenterUid = objFinancialCenter.FinancialCenterUid;
                }
            }
            // This links the new site to the given type, so FindServiceSiteByType with that type
            // can locate it later.
            objServiceSite.ServiceSiteTypeUid = objServiceSiteType.ServiceSiteTypeUid;
            objServiceSite.ExternalID = "VR";
            objServiceSite.Inactive = false;
            objServiceSite.Name = "Virtual Visit";
            objServiceSite.InternalSite = false;
            return objServiceSite;
        }

        /// <summary>
        /// This function returns true if visit has EMProcedures
        /// </summary>
        /// <param name="objectContext">ObjectContext</param>
        /// <param name="objVisit">Visit</param> visit object in context
        ///<returns>bool</returns>
        private bool VisitHasEMProc(ObjectContext objectContext, Visit objVisit)
        {
            VisitProcedureFactory vpF = new VisitProcedureFactory(objectContext);
            // Only existence matters here. A single procedure on the visit with IsEM true makes
            // the result true, and any number of them gives the same answer.
            VisitProcedure vp = vpF.FindFirst("VisitUid = {0} And IsEM = {1}", objVisit.VisitUid, true);
            bool result = false;
            if (vp != null) result = true;
            return result;
        }

        /// <summary>
        /// This function returns a new medid for imported medications
        /// </summary>
        /// <param name="TableName">String</param> TableName
        /// <param name="objectContext">ObjectContext</param>  
        ///<returns>int</returns>
        private int GetSeed(string TableName, ObjectContext objectContext)
        {
            object result = null;
            int res = 0;
            ListMedicationFactory medFact;
            ListMedication tempMed = null;
            do
            {
                // Each pass runs the GetSeedValue procedure to get the next value for TableName.
                DbObjectContextCommand seedCmd = new DbObjectContextCommand("EXECUTE GetSeedValue @SeedName");
                seedCmd.AddParameter("@SeedName", TableName);
                result = objectContext.ExecuteScalar(seedCmd);
                res = Convert.ToInt32(result.ToString());
                medFact = new ListMedicationFactory(objectContext);
                // The loop repeats while a ListMedication already uses the value as its medid, so
                // the returned number is one no existing medication holds. For example, if the
                // procedure yields 500 and 500 is taken, it is called again and 501 may be
                // returned.
                tempMed = medFact.FindFirst("medid={0}", res);
            } while (tempMed != null);
            return res;
        }

        /// <summary>
        /// This function returns the ListMedication tied to the med
        /// </summary>
        /// <param name="medInfo">string</param>
        /// <param name="isRxNorm">bool</param>
        /// <param name="originalText">string</param>
        /// <param name="drugCode">string</param>
        /// <param name="objectContext">ObjectContext</param>
        /// <param name="objFDBdispensable">FDB_Dispensable</param>  
        ///<returns>ListMedication</returns>
        public cyviRix.Prm.BusinessObject.ListMedication getMedicationbyRxNormOrMedid(ObjectContext objectContext, string medInfo, bool isRxNorm, string originalText, string drugCode, out FDB_Dispensable objFDBdispensable)
        {

            FDB_DispensableFactory fdbfact = new FDB_DispensableFactory(objectContext);
            ListMedicationFactory medFact = new ListMedicationFactory(objectContext);
            IEntityObjectList<CCDAMapImportMedication> medList = null;
            objFDBdispensable = null;
            ListMedication tempMed = null;
            // medInfo is passed as the @TupleList argument of LoadCCDAMapImportMedication, and
            // only the first row of the result is used.
            medList = new CCDAMapImportMedicationFactory(objectContext).FetchEntityList("LoadCCDAMapImportMedication", "@TupleList", medInfo);
            bool checkCond = false;
            // An empty list leaves checkCond false, so the code falls back to the RxNorm lookup or
            // creates a new medication.
            if (medList.Count != 0)
                checkCond = medList[0].medidNull.HasValue ? true : false;
            if (checkCond)
            {
                // The mapped medid is resolved to an FDB_Dispensable, which returns through the
                // out parameter while tempMed stays null. Callers must check both values.
                objFDBdispensable = fdbfact.FindFirst("medid = {0}", medList[0].medid);
            }
            else if (isRxNorm)
            {
                // Only when no mapped medid is present and the code is RxNorm is an existing
                // ListMedication looked up by RxNorm equal to drugCode.
                tempMed = medFact.FindFirst("RxNorm = {0}", drugCode);
            }
            // A new medication is built when neither lookup found anything, and also when a mapped
            // medid has no FDB_Dispensable.
            if (tempMed == null && objFDBdispensable == null)
            {
                int newmedid = GetSeed("ListMedication", objectContext);
                tempMed = medFact.CreateObject();
                tempMed.Name = originalText;
                tempMed.descdisplay = originalText;
                // The name and display text both come from originalText. Strength and its units
                // are left null because this path has no strength data.
                tempMed.Strength = null;
                tempMed.StrengthUnits = null;
                tempMed.medid = newmedid;
                tempMed.RxNorm = drugCode;
            }
            // The result is either the matched or new ListMedication, or null when
            // objFDBdispensable was found instead.
            return tempMed;
        }
    }
}
