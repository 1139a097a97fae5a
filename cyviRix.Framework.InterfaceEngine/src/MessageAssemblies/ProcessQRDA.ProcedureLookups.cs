using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Compression;
using System.Text.RegularExpressions;
using System.Xml;
using cyviRix.Prm.BusinessObject;
using log4net;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public partial class ProcessQRDA : CCDABatchImport, IInterfaceProcessor
    {

        /// <summary>
        /// Resolves a code node that has no code but names a value set (sdtc:valueSet). Each
        /// PRMCode row returned for the measure and value set becomes at most one procedure. No
        /// rows, or no row that resolves, gives an empty list, never null.
        /// </summary>
        private List<ListProcedure> GetProcedureFromNullFlavor(ObjectContext objectContext, XmlNode codeNode,
            XmlNamespaceManager xmlNSMgr)
        {
            ListProcedureFactory objListProcedureFactory = new ListProcedureFactory(objectContext);
            List<ListProcedure> listProcedureList = new List<ListProcedure>();
            ListProcedure objListProcedure = null;
            // The attribute indexer returns null when sdtc:valueSet is absent, and .Value then
            // throws. Callers check for the attribute before calling.
            var valueSet = codeNode.Attributes["sdtc:valueSet"].Value;

            DataSet dataSetInitial = objectContext.DbDataStore.FetchDataSet("ProcessQRDA_NegationProcedure",
                new object[]
                {
                    "@MeasureUID", measureUid, "@ValueSet", valueSet, "@AllRows", "false"
                });

            if (dataSetInitial.Tables[0].Rows.Count > 0)
            {
                // Rows are handled in the stored procedure's order, and GetProcedureFromCVX takes
                // only element 0. A row that resolves nothing adds nothing, so the list can be
                // shorter than the row count.
                for (int index = 0; index < dataSetInitial.Tables[0].Rows.Count; index++)
                {
                    var codeValue = dataSetInitial.Tables[0].Rows[index]["PRMCode"].ToString();
                    // An existing procedure with the same Code always wins, and no reference table
                    // is consulted for that row.
                    objListProcedure =
                        objListProcedureFactory.FindFirst("Code = {0}", codeValue);
                    
                    if (objListProcedure != null)
                    {
                        listProcedureList.Add(objListProcedure);
                    }
                    else if (!codeValue.Contains("-") && Regex.IsMatch(codeValue, @"^\d+$") && codeValue.Length > 3)
                    {
                        // User-defined codes are identified by strings that reference an OID hierarchy. User-defined codes
                        // should only be used if a standard code value from LOINC or SNOMED CT cannot be determined. Submission of protected
                        // health information (PHI) within user-defined code values is prohibited.
                        var objMasterSnomedDescriptionFactory = new MasterSnomedDescriptionFactory(objectContext);
                        MasterSnomedDescription objMasterSnomedDescription =
                            objMasterSnomedDescriptionFactory.FindFirst("conceptId = {0}", codeValue);
                        
                        if (objMasterSnomedDescription != null)
                        {
                            objListProcedure = objListProcedureFactory.CreateObject();
                            objListProcedure.ExternalID = codeValue;
                            objListProcedure.Code = codeValue;

                            if (objMasterSnomedDescription.term.Length > 75)
                            {
                                objListProcedure.ShortDescription = objMasterSnomedDescription.term.Substring(0, 74);
                            }
                            else
                            {
                                objListProcedure.ShortDescription = objMasterSnomedDescription.term;
                            }

                            objListProcedure.LongDescription = objMasterSnomedDescription.term;
                            objListProcedure.SnomedConceptID = codeValue;
                            objListProcedure.DescriptionUid = objMasterSnomedDescription.DescriptionUid;
                            listProcedureList.Add(objListProcedure);
                        }
                    }
                    else if (codeValue.Length <= 3)
                    {
                        // For immunization codes with length of 3 or less, we map the code values to ListProcedure based on the CVXCode fetched from List_CVXCode
                        var objListCvxCode =
                            new ListCVXCodeFactory(objectContext).FindFirst("Name = {0}", codeValue);
                            
                        // CVX Name, then type of vaccine, then link, then procedure. A missing CVX
                        // code adds nothing for this row.
                        if (objListCvxCode != null)
                        {
                            var objListTypeofVaccine =
                                new ListTypeofVaccineFactory(objectContext)
                                    .FindFirst("CVXCodeUid = {0}", objListCvxCode.CVXCodeUid);
                                
                            if (objListTypeofVaccine != null)
                            {
                                var objRelProcedureTypeofVaccine =
                                    new RelProcedureTypeofVaccineFactory(objectContext)
                                        .FindFirst("TypeofVaccineUid = {0}", objListTypeofVaccine.TypeofVaccineUid);
                                if (objRelProcedureTypeofVaccine != null)
                                {
                                    objListProcedure = new ListProcedureFactory(objectContext).FindFirst(
                                        "ProcedureUid = {0}", objRelProcedureTypeofVaccine.ProcedureUid);
                                    listProcedureList.Add(objListProcedure);
                                }
                            }
                            else
                            {
                                // No type of vaccine exists for this CVX code, so one is made
                                // together with a procedure and the link between them. All three
                                // are created in objectContext, and nothing in this method saves
                                // them.
                                objListTypeofVaccine = new ListTypeofVaccineFactory(objectContext).CreateObject();
                                objListTypeofVaccine.Name = objListCvxCode.CVXShortDesc;
                                objListTypeofVaccine.CVXCode = objListCvxCode;
                                
                                objListProcedure = objListProcedureFactory.CreateObject();
                                objListProcedure.ExternalID = codeValue;
                                objListProcedure.Code = codeValue;
                                
                                if (objListCvxCode.CVXShortDesc.Length > 75)
                                {
                                    objListProcedure.ShortDescription = objListCvxCode.CVXShortDesc.Substring(0, 74);
                                }
                                else
                                {
                                    objListProcedure.ShortDescription = objListCvxCode.CVXShortDesc;
                                }
                                objListProcedure.LongDescription = objListCvxCode.CVXFullVaccineName;
                                listProcedureList.Add(objListProcedure);
                                
                                RelProcedureTypeofVaccine objRelProcedureTypeofVaccine =
                                        new RelProcedureTypeofVaccineFactory(objectContext).CreateObject();
                                objRelProcedureTypeofVaccine.Procedure = objListProcedure;
                                objRelProcedureTypeofVaccine.TypeofVaccine = objListTypeofVaccine;
                            }
                        }                            
                    }
                    else
                    {
                        // as per the changed we will map the code related to LabTests and Results to codes from List_LOINC, instead of List_Procedure
                        var objListLoincFactory = new ListLOINCFactory(objectContext);
                        ListLOINC objListLoinc =
                            objListLoincFactory.FindFirst("Name = {0}", codeValue);
                        if (objListLoinc != null)
                        {
                            objListProcedure = objListProcedureFactory.CreateObject();
                            objListProcedure.ExternalID = codeValue;
                            objListProcedure.Code = codeValue;
                            // The description is the code in brackets followed directly by
                            // COMPONENT, e.g. "(31206-6)" followed by the component text with no
                            // space between.
                            var statementName = "(" + codeValue + ")" + objListLoinc.COMPONENT;
                            objListProcedure.ShortDescription = statementName.Length <= 75 ? statementName : statementName.Substring(0, 75);
                            objListProcedure.LongDescription = "(" + codeValue + ")" + objListLoinc.COMPONENT;
                            objListProcedure.LOINCUid = objListLoinc.LOINCUid;
                            listProcedureList.Add(objListProcedure);
                        }
                    }
                }
            }
            return listProcedureList;
        }

        // reposible for mapping Snomed codes to List_Procedures
        private ListProcedure GetProcedureFromSnomed(ObjectContext objectContext, XmlNode entryNode,
            XmlNamespaceManager xmlNSMgr)
        {
            // code node will be having the code value"314529007" which will not be matching with any of the OIDs, instead we need to parse the 
            // translation nodes to find a code which will be having one of the OIDs as codesystem
            XmlNode codeNode = entryNode.FirstChild.SelectSingleNode("HL7:code", xmlNSMgr);
            XmlNodeList translationNodeList = entryNode.FirstChild.SelectNodes("HL7:code/HL7:translation", xmlNSMgr);

            ListProcedureFactory objListProcedureFactory = new ListProcedureFactory(objectContext);
            ListProcedure procedure = null;
            // Set by the first translation that matches a procedure. The rest are then skipped, so
            // document order decides between several matches.
            bool dataFound = false;
            foreach (XmlNode translationNode in translationNodeList)
            {
                // if we have already found a valid value we will not be checking the other nodes, code from CodeNode will be our priority
                // but still we need to validate this code againt the system OIDs, based on the codesystem value in the same tag
                if (!dataFound)
                {
                    if (translationNode == null || translationNode.Attributes["code"] != null)
                    {
                        // we will be checking if we can find a value from the codes list based on the codes in the code node(s)
                        // we will be breaking the loop if we will get a value in th elist mapped
                        if (translationNode.Attributes["code"].InnerText != "")
                        {
                            var codeValue = translationNode.Attributes["code"].Value;

                            procedure = objListProcedureFactory.FindFirst("Code = {0}", codeValue);
                            
                            if (procedure != null)
                            {
                                dataFound = true;
                            }
                        }
                    }
                }
            }
            
            // so we need to fetch the right procedure
            if (procedure == null)
            {
                // The fallback needs a code attribute with text. A code node that is missing, has
                // no code or has an empty code returns null.
                if ((codeNode != null) && (codeNode.Attributes["code"] != null) && (codeNode.Attributes["code"].InnerText != ""))
                {
                    var codeValue = codeNode.Attributes["code"].Value;
                    procedure = objListProcedureFactory.FindFirst("Code = {0}", codeValue);

                    // Only digit strings are looked up as SNOMED concept ids, with no length limit
                    // here, e.g. "314529007". A hyphenated code such as "31206-6" returns null.
                    if (procedure == null && !codeValue.Contains("-") && Regex.IsMatch(codeValue, @"^\d+$"))
                    {
                        // User-defined codes are identified by strings that reference an OID hierarchy. User-defined codes
                        // should only be used if a standard code value from LOINC or SNOMED CT cannot be determined. Submission of protected
                        // health information (PHI) within user-defined code values is prohibited.
                        var objMasterSnomedDescriptionFactory = new MasterSnomedDescriptionFactory(objectContext);
                        MasterSnomedDescription objMasterSnomedDescription =
                            objMasterSnomedDescriptionFactory.FindFirst("conceptId = {0}", codeValue);
                        
                        if (objMasterSnomedDescription != null)
                        {
                            procedure = objListProcedureFactory.CreateObject();
                            procedure.ExternalID = codeValue;
                            procedure.Code = codeValue;

                            if (objMasterSnomedDescription.term.Length > 75)
                            {
                                procedure.ShortDescription = objMasterSnomedDescription.term.Substring(0, 74);
                            }
                            else
                            {
                                procedure.ShortDescription = objMasterSnomedDescription.term;
                            }

                            procedure.LongDescription = objMasterSnomedDescription.term;
                            procedure.SnomedConceptID = codeValue;
                            procedure.DescriptionUid = objMasterSnomedDescription.DescriptionUid;
                        }
                    }
                }
            }

            // Null when neither a translation nor the code node resolved to a procedure or a
            // SNOMED concept.
            return procedure;
        }

        // repsonsible for mapping LOINC codes to List_Procedures
        private ListProcedure GetProcedureFromLOINC(ObjectContext objectContext, XmlNode entryNode,
            XmlNamespaceManager xmlNSMgr)
        {
            // code node will be having the code value"31206-6" which will not be matching with any of the OIDs, instead we need to parse the 
            // translation nodes to find a code which will be having one of the OIDs as codesystem
            XmlNode codeNode = entryNode.FirstChild.SelectSingleNode("HL7:code", xmlNSMgr);
            XmlNodeList translationNodeList = entryNode.FirstChild.SelectNodes("HL7:code/HL7:translation", xmlNSMgr);

            ListProcedureFactory objListProcedureFactory = new ListProcedureFactory(objectContext);
            ListProcedure procedure = null;
            
            // The first translation whose code matches a procedure decides it; later ones are
            // not looked up.
            foreach (XmlNode translationNode in translationNodeList)
            {
                if (translationNode == null || translationNode.Attributes["code"] != null)
                {
                    // we will be checking if we can find a value from the codes list based on the codes in the code node(s)
                    if (procedure == null && translationNode.Attributes["code"].InnerText != "")
                    {
                        var codeValue = translationNode.Attributes["code"].Value;
                        
                        procedure = objListProcedureFactory.FindFirst("Code = {0}", codeValue);
                    }
                }
            }

            // so we need to fetch the right procedure
            if (procedure == null)
            {
                if ((codeNode != null) && (codeNode.Attributes["code"] != null) &&
                    (codeNode.Attributes["code"].InnerText != ""))
                {
                    var codeValue = codeNode.Attributes["code"].Value;
                    procedure = objListProcedureFactory.FindFirst("Code = {0}", codeValue);

                    // The code's shape is not checked here. Any code without an existing procedure
                    // is looked up as a LOINC Name.
                    if (procedure == null)
                    {
                        // map the codes to the List_LOINC table
                        var objListLoincFactory = new ListLOINCFactory(objectContext);
                        ListLOINC objListLoinc = objListLoincFactory.FindFirst("Name = {0}", codeValue);
                        
                        if (objListLoinc != null)
                        {
                            // ShortDescription is capped at 75 characters. "(31206-6)" is 9
                            // characters, so a 70-character COMPONENT gives 79 and only the first
                            // 75 are kept. LongDescription keeps all of it.
                            var statementName = "(" + codeValue + ")" + objListLoinc.COMPONENT;
                            procedure = objListProcedureFactory.CreateObject();
                            procedure.ExternalID = codeValue;
                            procedure.Code = codeValue;
                            procedure.ShortDescription = statementName.Length <= 75 ? statementName : statementName.Substring(0, 75);
                            procedure.LongDescription = statementName;
                            procedure.LOINCUid = objListLoinc.LOINCUid;
                        }
                    }
                }
            }

            return procedure;
        }
        
        // repsonsible for mapping CVX codes to List_Procedures
        private ListProcedure GetProcedureFromCVX(ObjectContext objectContext, XmlNode entryNode,
            XmlNamespaceManager xmlNSMgr)
        {
            // code node will be having the code value from CVX, our target is to fetch correct code from the consumable tags
            // which is provided in Immunization section
            XmlNode codeNode =
                entryNode.FirstChild.SelectSingleNode(
                    "HL7:entryRelationship/HL7:substanceAdministration/HL7:consumable/HL7:manufacturedProduct/HL7:manufacturedMaterial/HL7:code",
                    xmlNSMgr) ?? entryNode.SelectSingleNode(
                    "HL7:substanceAdministration/HL7:consumable/HL7:manufacturedProduct/HL7:manufacturedMaterial/HL7:code",
                    xmlNSMgr);
            // Translations are read from the first child's own code element, not from the
            // manufactured material code above.
            XmlNodeList translationNodeList = entryNode.FirstChild.SelectNodes("HL7:code/HL7:translation", xmlNSMgr);

            ListProcedureFactory objListProcedureFactory = new ListProcedureFactory(objectContext);
            ListProcedure procedure = null;

            // we will be checking if we can find a value from the codes list based on the codes in the code node(s)
            // otherwise we will be checking other options to fetch the right value from datastore
            foreach (XmlNode translationNode in translationNodeList)
            {
                if (translationNode == null || translationNode.Attributes["code"] != null)
                {
                    if (procedure == null && translationNode.Attributes["code"].InnerText != "")
                    {
                        var codeValue = translationNode.Attributes["code"].Value;
                        procedure = objListProcedureFactory.FindFirst("Code = {0}", codeValue);
                    }
                }
            }

            if (procedure == null)
            {
                if ((codeNode != null) && (codeNode.Attributes["code"] != null) &&
                    (codeNode.Attributes["code"].InnerText != ""))
                {
                    var codeValue = codeNode.Attributes["code"].Value;
                    
                    // based on the CVX/CPT codes we need to fetch the list of ListCVXCode to fetch the TypeofVaccine the "Name" param will hold the CVX/CPT code
                    // if we found a match, we will try to fetch the list of TpypeofVaccine where underlying ListCVXCode is the matching object from above set
                    // after fetching the matching TypeofVaccine, we will be fetching the matching List_Procedure object from the list of TypeofVaccine
                    // and will be returning the same
                    var objListCvxCode =
                        new ListCVXCodeFactory(objectContext).FindFirst("Name = {0}", codeValue);
                        
                    // Unlike GetProcedureFromNullFlavor, this path only finds records and creates
                    // none. A break anywhere in the CVX, type of vaccine, link chain leaves
                    // procedure null.
                    if (objListCvxCode != null)
                    {
                        var objListTypeofVaccine = new ListTypeofVaccineFactory(objectContext).FindFirst(
                            "CVXCodeUid = {0}", objListCvxCode.CVXCodeUid);
                            
                        if (objListTypeofVaccine != null)
                        {
                            var objRelProcedureTypeofVaccine =
                                new RelProcedureTypeofVaccineFactory(objectContext)
                                    .FindFirst("TypeofVaccineUid = {0}", objListTypeofVaccine.TypeofVaccineUid);
                            if (objRelProcedureTypeofVaccine != null)
                            {
                                objListProcedureFactory = new ListProcedureFactory(objectContext);
                                
                                procedure = objListProcedureFactory.FindFirst(
                                    "ProcedureUid = {0}", objRelProcedureTypeofVaccine.ProcedureUid);
                            }
                        }
                    }
                }
                else if (codeNode != null && codeNode.Attributes["code"] == null &&
                         codeNode.Attributes["nullFlavor"] != null && codeNode.Attributes["sdtc:valueSet"] != null)
                {
                    var listProcedureList = GetProcedureFromNullFlavor(objectContext, codeNode, xmlNSMgr);
                    
                    if (listProcedureList.Count > 0)
                    {
                        // Only the first resolved procedure is used, and the rest of the value
                        // set's matches are dropped.
                        return listProcedureList[0];
                    }
                }
            }

            return procedure;
        }

        /// <summary>
        /// Resolves the coded value of an observation rather than its code element. An existing
        /// procedure is used first, then a SNOMED concept or LOINC entry builds a new one.
        /// </summary>
        private ListProcedure GetProcedureFromValueNode(ObjectContext objectContext, XmlNode entryNode,
            XmlNamespaceManager xmlNSMgr)
        {
            ListProcedureFactory objListProcedureFactory = new ListProcedureFactory(objectContext);
            ListProcedure procedure = null;
            
            // this procedure code should be read considering the HL7:value tag, not the HL7:code tag
            XmlNode codeNode = entryNode.FirstChild.SelectSingleNode("HL7:value", xmlNSMgr);
            
            if (codeNode != null && codeNode.Attributes["code"] != null && codeNode.Attributes["code"].InnerText != "")
            {
                // match the procedure based on the code stored for it
                var codeValue = codeNode.Attributes["code"].Value;
                // codeSystem is only compared in the LOINC branch, but it is read for every code,
                // so the attribute has to be present.
                var codeSystemValue = codeNode.Attributes["codeSystem"].Value;

                procedure = objListProcedureFactory.FindFirst("Code = {0}", codeValue);
                
                // Digit-only codes go to SNOMED. Hyphenated codes go to LOINC only when codeSystem
                // is the LOINC OID 2.16.840.1.113883.6.1. Anything else, e.g. letters without a
                // hyphen, returns null.
                if (procedure == null && !codeValue.Contains("-") && Regex.IsMatch(codeValue, @"^\d+$"))
                {
                    // User-defined codes are identified by strings that reference an OID hierarchy. User-defined codes
                    // should only be used if a standard code value from LOINC or SNOMED CT cannot be determined. Submission of protected
                    // health information (PHI) within user-defined code values is prohibited.
                    var objMasterSnomedDescriptionFactory = new MasterSnomedDescriptionFactory(objectContext);
                    MasterSnomedDescription objMasterSnomedDescription =
                        objMasterSnomedDescriptionFactory.FindFirst("conceptId = {0}", codeValue);
                    
                    if (objMasterSnomedDescription != null)
                    {
                        procedure = objListProcedureFactory.CreateObject();
                        procedure.ExternalID = codeValue;
                        procedure.Code = codeValue;

                        if (objMasterSnomedDescription.term.Length > 75)
                        {
                            procedure.ShortDescription = objMasterSnomedDescription.term.Substring(0, 74);
                        }
                        else
                        {
                            procedure.ShortDescription = objMasterSnomedDescription.term;
                        }

                        procedure.LongDescription = objMasterSnomedDescription.term;
                        procedure.SnomedConceptID = codeValue;
                        procedure.DescriptionUid = objMasterSnomedDescription.DescriptionUid;
                    }
                }
                else if (procedure == null && codeValue.Contains("-") && codeSystemValue == "2.16.840.1.113883.6.1")
                {
                    // map the codes to the List_LOINC table
                    var objListLoincFactory = new ListLOINCFactory(objectContext);
                    ListLOINC objListLoinc = objListLoincFactory.FindFirst("Name = {0}", codeValue);
                        
                    if (objListLoinc != null)
                    {
                        procedure = objListProcedureFactory.CreateObject();
                        procedure.ExternalID = codeValue;
                        procedure.Code = codeValue;
                        procedure.ShortDescription = "(" + codeValue + ")" + objListLoinc.COMPONENT;
                        procedure.LongDescription = "(" + codeValue + ")" + objListLoinc.COMPONENT;
                        procedure.LOINCUid = objListLoinc.LOINCUid;
                    }
                }
            }

            // Null when the value node is missing, has no code or has an empty code, or when no
            // table matches.
            return procedure;
        }
    }
}
