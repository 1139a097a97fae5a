/*
 * Maps a coded procedure entry from a QRDA document to a ListProcedure record, and formats birth
 * dates as yyyyMMdd text. GetProceudureFromCPT reads the code element under the entry's first
 * child and first looks for an existing procedure whose Code matches. If none is found, it may
 * build a new procedure object through the factory. Whether it does, and which procedure code type
 * it gets, depends on whether the code contains a hyphen and on the element's codeSystem
 * attribute. When no case applies, the result is null.
 */
using System;
using System.Linq;
using System.Xml;
using cyviRix.Prm.BusinessObject;
using Neo.Framework;
using cyviRix.Framework.Types;
using Neo.Core;
using Neo.Lib;
using System.Linq.Expressions;
using System.Text.RegularExpressions;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public partial class ProcessQRDA : CCDABatchImport, IInterfaceProcessor
    {
        #region PIDSEGMENTNAME: PID
        /// <summary>
        /// Wraps the date in a PrmDateTime and formats it as year, month, day with no separators; 5
        /// March 1990 becomes "19900305".
        /// </summary>
        private string getFormatedBirthdate(Neo.Core.NeoDate birthdate)
        {
            Neo.Core.NeoDate dateOfBirth = (Neo.Core.NeoDate)birthdate;
            PrmDateTime dateOfBirthData = new PrmDateTime(dateOfBirth);
            return dateOfBirthData.ToString("yyyyMMdd");
        }
        /// <summary>
        /// Assumes entryNode has a first child; the code and text elements are read relative to it
        /// through the "HL7" prefix, which xmlNSMgr must define. Newly built objects come from the
        /// factory on objectContext and are returned to the caller.
        /// </summary>
        private ListProcedure GetProceudureFromCPT(Neo.Core.ObjectContext objectContext, XmlNode entryNode, XmlNamespaceManager xmlNSMgr)
        {
            ListProcedure listProcedure = null;
            XmlNode Node = entryNode.FirstChild.SelectSingleNode("HL7:code", xmlNSMgr);
            // A missing code element, a missing code attribute or an empty code all leave the
            // result null.
            if(Node != null && Node.Attributes["code"] != null && Node.Attributes["code"].InnerText != "")
            { 
                ListProcedureFactory listProcedureFactory = new ListProcedureFactory(objectContext);
                var cpt = Node.Attributes["code"].InnerText;
                // An existing procedure with the same Code is returned as is, whatever its code
                // system, and none of the branches below run.
                listProcedure = listProcedureFactory.FindFirst("Code = {0}", cpt);
                // Codes without a hyphen are matched by codeSystem; codes with a hyphen go to the
                // LOINC check further down.
                if (listProcedure == null && !cpt.Contains("-"))
                {
                    var codeSystem = Node.Attributes["codeSystem"]?.Value;
                    if (!string.IsNullOrEmpty(codeSystem) && codeSystem == "2.16.840.1.113883.6.12") // CPT
                    {
                        // Only all-digit codes are created under this system, so "99213" gets a
                        // record while "0001F" stays null.
                        if (Regex.IsMatch(cpt, @"^\d+$"))
                        {
                            listProcedure = listProcedureFactory.CreateObject();
                            listProcedure.ExternalID = cpt;
                            listProcedure.Code = cpt;
                            listProcedure.ProcedureCodeTypeUid = SystemGuid.ProcedureCodeType_CPT;
                            // The entry's text element supplies the descriptions; without it, the
                            // code itself becomes the short description and the long description
                            // stays unset.
                            XmlNode valueNode = entryNode.FirstChild.SelectSingleNode("HL7:text", xmlNSMgr);
                            if (valueNode != null && !string.IsNullOrEmpty(valueNode.InnerText))
                            {
                                // Text longer than 75 characters is cut to its first 74, so 80
                                // characters give 74, while exactly 75 are kept whole.
                                if (valueNode.InnerText.Length > 75)
                                {
                                    listProcedure.ShortDescription = valueNode.InnerText.Substring(0, 74);
                                }
                                else
                                {
                                    listProcedure.ShortDescription = valueNode.InnerText;
                                }
                                listProcedure.LongDescription = valueNode.InnerText;
                            }
                            else
                            {
                                listProcedure.ShortDescription = cpt;
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(codeSystem) && codeSystem == "2.16.840.1.113883.6.285")
                    {
                        listProcedure = listProcedureFactory.CreateObject();
                        listProcedure.ExternalID = cpt;
                        listProcedure.Code = cpt;
                        listProcedure.ProcedureCodeTypeUid = SystemGuid.ProcedureCodeType_HCPCS;
                        XmlNode valueNode = entryNode.FirstChild.SelectSingleNode("HL7:text", xmlNSMgr);
                        if (valueNode != null && !string.IsNullOrEmpty(valueNode.InnerText))
                        {
                            if (valueNode.InnerText.Length > 75)
                            {
                                listProcedure.ShortDescription = valueNode.InnerText.Substring(0, 74);
                            }
                            else
                            {
                                listProcedure.ShortDescription = valueNode.InnerText;
                            }
                            listProcedure.LongDescription = valueNode.InnerText;
                        }
                        else
                        {
                            listProcedure.ShortDescription = cpt;
                        }
                    }
                    else if (!string.IsNullOrEmpty(codeSystem) && codeSystem == "2.16.840.1.113883.6.4") // ICD10
                    {
                        // Same construction as the branches above, but the code type is given as
                        // an inline Guid rather than a SystemGuid constant.
                        listProcedure = listProcedureFactory.CreateObject();
                        listProcedure.ExternalID = cpt;
                        listProcedure.Code = cpt;
                        listProcedure.ProcedureCodeTypeUid = new Guid("F640BC5E-1E25-4185-98B1-9E92E57052AE");
                        XmlNode valueNode = entryNode.FirstChild.SelectSingleNode("HL7:text", xmlNSMgr);
                        if (valueNode != null && !string.IsNullOrEmpty(valueNode.InnerText))
                        {
                            if (valueNode.InnerText.Length > 75)
                            {
                                listProcedure.ShortDescription = valueNode.InnerText.Substring(0, 74);
                            }
                            else
                            {
                                listProcedure.ShortDescription = valueNode.InnerText;
                            }
                            listProcedure.LongDescription = valueNode.InnerText;
                        }
                        else
                        {
                            listProcedure.ShortDescription = cpt;
                        }
                    }
                }
                else if (listProcedure == null && cpt.Contains("-"))
                {
                    ListLOINCFactory listLOINCFactory = new ListLOINCFactory(objectContext);
                    ListLOINC listLOINC = listLOINCFactory.FindFirst("Name = {0}", cpt);
                    // A procedure is created only when no LOINC entry has that name; if one
                    // exists, the result stays null. The CPT type is set here without checking
                    // codeSystem.
                    if (listLOINC == null)
                    {
                        listProcedure = listProcedureFactory.CreateObject();
                        listProcedure.ExternalID = cpt;
                        listProcedure.Code = cpt;
                        listProcedure.ProcedureCodeTypeUid = SystemGuid.ProcedureCodeType_CPT;
                        XmlNode valueNode = entryNode.FirstChild.SelectSingleNode("HL7:text", xmlNSMgr);
                        if (valueNode != null && !string.IsNullOrEmpty(valueNode.InnerText))
                        {
                            if (valueNode.InnerText.Length > 75)
                            {
                                listProcedure.ShortDescription = valueNode.InnerText.Substring(0, 74);
                            }
                            else
                            {
                                listProcedure.ShortDescription = valueNode.InnerText;
                            }
                            listProcedure.LongDescription = valueNode.InnerText;
                        }
                        else
                        {
                            listProcedure.ShortDescription = cpt;
                        }
                    }
                }
            }
            // Null when the code is missing, when a non-hyphenated code matches none of the three
            // systems, or when it fails the digit check, and also when a hyphenated code names a
            // LOINC entry.
            return listProcedure;
        }

        #endregion
    }
}
