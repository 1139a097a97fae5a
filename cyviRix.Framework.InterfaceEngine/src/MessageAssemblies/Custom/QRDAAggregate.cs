/*
 * Builds an aggregate quality-report message for one provider and reporting period as a flat XML
 * string rooted at PQRI. GenerateMessage loads the action-type object's context XML and reads the
 * period, provider and practice fields, plus three optional measure-uid lists. It then appends a
 * header of CDATA-wrapped elements, followed by three measure sections, each filled from one
 * stored-procedure dataset. Missing header values, and any dataset that returns no tables, add to
 * one shared builder of field names; the check after each dataset throws once that builder is
 * non-empty, so the string is returned only when all three checks pass. CreateNode, OpenParentNode
 * and CloseParentNode produce the element text by plain concatenation, so every opened tag must be
 * closed in order.
 */
using Neo.Core;
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;
using System.Data;
using cyviRix.Prm.BusinessObject;
namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies.Custom
{
   /// <summary>
    /// Class that implements the Custome Message Creation logic for QRDA Aggregate Report
    /// </summary>
    class QRDAAggregate : IInterfaceProcessor
    {
        /// <summary>
        /// Overriden Function, Generates a PQRI Quality Report Message
        /// </summary>
        /// <param name="objectContext"></param>
        /// <param name="messageXmlDefintion"></param>
        /// <param name="uid"></param>
        /// <param name="objectType"></param>
        /// <param name="actionType"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public string GenerateMessage(Neo.Core.ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, Guid uid, string objectType, string actionType, string context, Guid HL7ActionTypeObjectUid)
        {
            // The action-type object named by HL7ActionTypeObjectUid supplies both the report
            // settings, through its MessageContextXML, and the provider uid, through its
            // ObjectUid, which each of the three queries below passes as @ProviderUid.
            HL7ActionTypeObjectFactory FactHL7ActionTypeObjectFactory = new HL7ActionTypeObjectFactory(objectContext);
            HL7ActionTypeObject objhl7ActionTypeObject = FactHL7ActionTypeObjectFactory.FindObject(HL7ActionTypeObjectUid);

            XmlDocument xdocActionTypeobject = new XmlDocument();
            // The context XML must parse and must contain the ROOT children measureStartDate,
            // measureEndDate, ProviderName, PracticeName, SubmissionMethod, FileCount,
            // ProviderNPI, ProviderTIN and ProviderEmail, since these are read without a presence
            // check; only the three measure lists may be absent.
            xdocActionTypeobject.LoadXml(objhl7ActionTypeObject.MessageContextXML);
            // Collects the display name of every missing required value, each followed by a space;
            // it is shared by the header checks and all three measure sections, and any content in
            // it makes the next check throw.
            StringBuilder RequiredFiledNames = new StringBuilder();
            // DateTime.Parse uses the current culture, so the stored date text must match it; the
            // parsed dates are both sent to the queries and written back as MM/dd/yyyy in the
            // header.
            DateTime PQRI_StartDate = DateTime.Parse(xdocActionTypeobject.SelectSingleNode("//ROOT/measureStartDate").InnerText);
            DateTime PQRI_EndDate = DateTime.Parse(xdocActionTypeobject.SelectSingleNode("//ROOT/measureEndDate").InnerText);
            string ProviderName = xdocActionTypeobject.SelectSingleNode("//ROOT/ProviderName").InnerText.ToString();
            string PracticeName = xdocActionTypeobject.SelectSingleNode("//ROOT/PracticeName").InnerText.ToString();
            string SubmissionMethod = xdocActionTypeobject.SelectSingleNode("//ROOT/SubmissionMethod").InnerText.ToString();
            string FileCount = xdocActionTypeobject.SelectSingleNode("//ROOT/FileCount").InnerText.ToString();
            string ProviderNPI = xdocActionTypeobject.SelectSingleNode("//ROOT/ProviderNPI").InnerText.ToString();
            string ProviderTIN = xdocActionTypeobject.SelectSingleNode("//ROOT/ProviderTIN").InnerText.ToString();
            string ProviderEmail = xdocActionTypeobject.SelectSingleNode("//ROOT/ProviderEmail").InnerText.ToString();
            StringBuilder messageString = new StringBuilder();
            String CoreMeasures,AltCoreMeasures,AdditionalMeasures;
            // Each measure list is optional: when its node is absent, the Guid.Empty text is
            // passed as @MeasureUid instead; XPath names are case-sensitive, so the third list
            // must be stored under Additionalmeasures exactly.
            if (xdocActionTypeobject.SelectSingleNode("//ROOT/CoreMeasures") != null)
            {
                CoreMeasures = xdocActionTypeobject.SelectSingleNode("//ROOT/CoreMeasures").InnerText.ToString();
            }
            else
            {
                CoreMeasures = Guid.Empty.ToString();
            }
            if (xdocActionTypeobject.SelectSingleNode("//ROOT/AltCoreMeasures") != null)
            {
                AltCoreMeasures = xdocActionTypeobject.SelectSingleNode("//ROOT/AltCoreMeasures").InnerText.ToString();
            }
            else
            {
                AltCoreMeasures = Guid.Empty.ToString();
            }
            if (xdocActionTypeobject.SelectSingleNode("//ROOT/Additionalmeasures") != null)
            {
                AdditionalMeasures = xdocActionTypeobject.SelectSingleNode("//ROOT/Additionalmeasures").InnerText.ToString();
            }
            else
            {
                AdditionalMeasures = Guid.Empty.ToString();
            }
            // Only an empty string fails these checks, while whitespace passes; FileCount and
            // ProviderEmail are not checked, and the failure is raised only after the core-measure
            // query has run, at the first check below.
            if (ProviderName.Length==0)
            {
                RequiredFiledNames.Append("Provider Name ");
            }
            if (PracticeName.Length == 0)
            {
                RequiredFiledNames.Append("Practice Name ");
            }
            if (SubmissionMethod.Length == 0)
            {
                RequiredFiledNames.Append("Submission Method ");
            }
            if (ProviderNPI.Length == 0)
            {
                RequiredFiledNames.Append("Provider NPI ");
            }
            if (ProviderTIN.Length == 0)
            {
                RequiredFiledNames.Append("Provider TIN ");
            }
            // Header elements follow in a fixed order, and all use the string value type, so each
            // value is placed inside a CDATA section.
            messageString.Append("<PQRI>");
            // A fresh Guid is made on each call, so two messages built from the same settings
            // still carry distinct ids.
            messageString.Append(CreateNode("messageuid", "Element", "string", Guid.NewGuid().ToString()));
            messageString.Append(CreateNode("messagename", "Element", "string", "QRDA Aggregate"));
            // Date and time come from the local clock at build time, not from the reporting
            // period.
            messageString.Append(CreateNode("DocumentDate", "Element", "string", DateTime.Now.ToString("MM/dd/yyyy")));
            messageString.Append(CreateNode("DocumentTime", "Element", "string", DateTime.Now.ToString("HH:mm")));
            messageString.Append(CreateNode("messageStartDate", "Element", "string", PQRI_StartDate.ToString("MM/dd/yyyy")));
            messageString.Append(CreateNode("messageEndDate", "Element", "string", PQRI_EndDate.ToString("MM/dd/yyyy")));
            messageString.Append(CreateNode("providerName", "Element", "string", ProviderName));
            messageString.Append(CreateNode("practiceName", "Element", "string", PracticeName));
            messageString.Append(CreateNode("submissionMethod", "Element", "string", SubmissionMethod));
            messageString.Append(CreateNode("fileCount", "Element", "string", FileCount));
            messageString.Append(CreateNode("providerNPI", "Element", "string", ProviderNPI));
            messageString.Append(CreateNode("providerTIN", "Element", "string", ProviderTIN));
            // An empty email is replaced by the literal text xsi:nil=true, which lands inside the
            // CDATA section as element content rather than as an attribute.
            messageString.Append(CreateNode("email", "Element", "string", ProviderEmail == "" ? "xsi:nil=true" : ProviderEmail));
            // The measures, alt_measures and add_measures wrappers are written outside the using
            // blocks, so a section's wrapper appears even when its dataset has no rows.
            messageString.Append("<measures>");
            DataSet CoreMeasureReport = null;
            // Core measures for the provider and period, with @includetestpatient set to 0; the
            // dataset is disposed when the block ends, and the same variable is reused for the
            // next two queries.
            using (CoreMeasureReport = objectContext.DbDataStore.FetchDataSet("MDOL_RPT2_QRDA_Core_Measure",
           "@ProviderUid", objhl7ActionTypeObject.ObjectUid,
           "@PQRI_StartDate", PQRI_StartDate,
           "@PQRI_EndDate", PQRI_EndDate,
           "@MeasureUid", CoreMeasures.ToString(),
           "@includetestpatient",0
           ))
            {
            
                
                // Only a result with no tables counts as missing; a table with zero rows writes no
                // measure elements and still passes.
                if (CoreMeasureReport.Tables.Count > 0)
                {
                    // Each row becomes one core-measure element; every row needs the
                    // TotalPatients, Numerator, Exclusions and measure columns, or the indexer
                    // throws.
                    for (int j = 0; j < CoreMeasureReport.Tables[0].Rows.Count; j++)
                    {
                        messageString.Append(OpenParentNode("core-measure", "Component"));
                        // The pattern matches a value holding at least one digit anywhere; a
                        // DBNull field becomes an empty string, which has no digit and so counts
                        // as 0.
                        Regex regex = new Regex("[0-9]");
                        var measure = CoreMeasureReport.Tables[0].Rows[j]["TotalPatients"].ToString();
                        int TotalPatients;
                        if (regex.IsMatch(measure))
                        {
                            // Text that contains a digit but is not a whole integer, such as 12.5,
                            // makes Convert.ToInt32 throw a FormatException.
                            TotalPatients = Convert.ToInt32(measure);
                        }
                        else
                        {
                            TotalPatients = 0;
                        }
                        measure = CoreMeasureReport.Tables[0].Rows[j]["Numerator"].ToString();
                        int Numerator;
                        if (regex.IsMatch(measure))
                        {
                            Numerator = Convert.ToInt32(measure);
                        }
                        else
                        {
                            Numerator = 0;
                        }
                        measure = CoreMeasureReport.Tables[0].Rows[j]["Exclusions"].ToString();
                        int Exclusions;
                        if (regex.IsMatch(measure))
                        {
                            Exclusions = Convert.ToInt32(measure);
                        }
                        else
                        {
                            Exclusions = 0;
                        }
                        messageString.Append(CreateNode("measure-number", "Element", "string", CoreMeasureReport.Tables[0].Rows[j]["measure"].ToString()));
                        // Eligible instances are TotalPatients plus Exclusions, so 40 and 5 give
                        // 45. The next two elements repeat the raw Numerator and Exclusions column
                        // text rather than the parsed numbers, so a null field is written as an
                        // empty value, not 0.
                        messageString.Append(CreateNode("eligible-instances", "Element", "string", (TotalPatients + Exclusions).ToString() ));
                        messageString.Append(CreateNode("meets-performance-instances", "Element", "string", CoreMeasureReport.Tables[0].Rows[j]["Numerator"].ToString()));
                        messageString.Append(CreateNode("performance-exclusion-instances", "Element", "string", CoreMeasureReport.Tables[0].Rows[j]["Exclusions"].ToString()));
                        messageString.Append(CloseParentNode("core-measure"));
                    }
                }
                else
                {
                    RequiredFiledNames.Append("Core Measures");
                }
                // Throws with the provider name and the accumulated field names; for example, a
                // blank NPI and no core table give the list Provider NPI Core Measures, and
                // nothing built so far is returned.
                if (!string.IsNullOrEmpty(RequiredFiledNames.ToString()))
                {
                    var errorMessage = new StringBuilder(string.Format("Error while creating QRDA Aggregate Report for the Provider {0} ", ProviderName));
                    if (!string.IsNullOrEmpty(RequiredFiledNames.ToString()))
                    {
                        errorMessage.Append(
                        string.Format("Value for the below required fields are missing. Field name: {0} ",
                                      RequiredFiledNames));
                    }
                    throw new Exception(errorMessage.ToString());
                }
            }
            messageString.Append("</measures>");
            messageString.Append("<alt_measures>");
            CoreMeasureReport = null;
            // Alternate core measures repeat the core steps with their own stored procedure and
            // list; a missing table here adds Alternate Core Measures and throws before the
            // additional section is queried.
            using (CoreMeasureReport = objectContext.DbDataStore.FetchDataSet("MDOL_RPT2_QRDA_Alt_Core_Measure",
           "@ProviderUid", objhl7ActionTypeObject.ObjectUid,
           "@PQRI_StartDate", PQRI_StartDate,
           "@PQRI_EndDate", PQRI_EndDate,
           "@MeasureUid", AltCoreMeasures.ToString(),
           "@includetestpatient",0
           ))
            {
                
                if (CoreMeasureReport.Tables.Count > 0)
                {
                    for (int j = 0; j < CoreMeasureReport.Tables[0].Rows.Count; j++)
                    {
                        messageString.Append(OpenParentNode("alt-core-measure", "Component"));
                        Regex regex = new Regex("[0-9]");
                        var measure = CoreMeasureReport.Tables[0].Rows[j]["TotalPatients"].ToString();
                        int TotalPatients;
                        if (regex.IsMatch(measure))
                        {
                            TotalPatients = Convert.ToInt32(measure);
                        }
                        else
                        {
                            TotalPatients = 0;
                        }
                        measure = CoreMeasureReport.Tables[0].Rows[j]["Numerator"].ToString();
                        int Numerator;
                        if (regex.IsMatch(measure))
                        {
                            Numerator = Convert.ToInt32(measure);
                        }
                        else
                        {
                            Numerator = 0;
                        }
                        measure = CoreMeasureReport.Tables[0].Rows[j]["Exclusions"].ToString();
                        int Exclusions;
                        if (regex.IsMatch(measure))
                        {
                            Exclusions = Convert.ToInt32(measure);
                        }
                        else
                        {
                            Exclusions = 0;
                        }
                        messageString.Append(CreateNode("measure-number", "Element", "string", CoreMeasureReport.Tables[0].Rows[j]["measure"].ToString()));
                        messageString.Append(CreateNode("eligible-instances", "Element", "string", (TotalPatients + Exclusions).ToString()   ));
                        messageString.Append(CreateNode("meets-performance-instances", "Element", "string", CoreMeasureReport.Tables[0].Rows[j]["Numerator"].ToString()));
                        messageString.Append(CreateNode("performance-exclusion-instances", "Element", "string", CoreMeasureReport.Tables[0].Rows[j]["Exclusions"].ToString()));
                        messageString.Append(CloseParentNode("alt-core-measure"));
                    }

                }
                else
                {
                    RequiredFiledNames.Append("Alternate Core Measures");
                }
                if (!string.IsNullOrEmpty(RequiredFiledNames.ToString()))
                {
                    var errorMessage = new StringBuilder(string.Format("Error while creating QRDA Aggregate Report for the Provider {0} ", ProviderName));
                    if (!string.IsNullOrEmpty(RequiredFiledNames.ToString()))
                    {
                        errorMessage.Append(
                        string.Format("Value for the below required fields are missing. Field name: {0} ",
                                      RequiredFiledNames));
                    }
                    throw new Exception(errorMessage.ToString());
                }
            }
            messageString.Append("</alt_measures>");
            messageString.Append("<add_measures>");
            CoreMeasureReport = null;
            // Additional measures run last, and passing the check after this block is the final
            // condition for returning the message.
            using (CoreMeasureReport = objectContext.DbDataStore.FetchDataSet("MDOL_RPT2_QRDA_Additional_Measure",
           "@ProviderUid", objhl7ActionTypeObject.ObjectUid,
           "@PQRI_StartDate", PQRI_StartDate,
           "@PQRI_EndDate", PQRI_EndDate,
           "@MeasureUid", AdditionalMeasures.ToString(),
           "@includetestpatient",0
           ))
            {
               
                if (CoreMeasureReport.Tables.Count > 0)
                {
                    for (int j = 0; j < CoreMeasureReport.Tables[0].Rows.Count; j++)
                    {
                        messageString.Append(OpenParentNode( "additional-measure", "Component"));
                        Regex regex = new Regex("[0-9]");
                        var measure = CoreMeasureReport.Tables[0].Rows[j]["TotalPatients"].ToString();
                        int TotalPatients;
                        if (regex.IsMatch(measure))
                        {
                            TotalPatients = Convert.ToInt32(measure);
                        }
                        else
                        {
                            TotalPatients = 0;
                        }
                        measure = CoreMeasureReport.Tables[0].Rows[j]["Numerator"].ToString();
                        int Numerator;
                        if (regex.IsMatch(measure))
                        {
                            Numerator = Convert.ToInt32(measure);
                        }
                        else
                        {
                            Numerator = 0;
                        }
                        measure = CoreMeasureReport.Tables[0].Rows[j]["Exclusions"].ToString();
                        int Exclusions;
                        if (regex.IsMatch(measure))
                        {
                            Exclusions = Convert.ToInt32(measure);
                        }
                        else
                        {
                            Exclusions = 0;
                        }
                        messageString.Append(CreateNode("measure-number", "Element", "string", CoreMeasureReport.Tables[0].Rows[j]["measure"].ToString()));
                        messageString.Append(CreateNode("eligible-instances", "Element", "string", (TotalPatients + Exclusions).ToString()   ));
                        messageString.Append(CreateNode("meets-performance-instances", "Element", "string", CoreMeasureReport.Tables[0].Rows[j]["Numerator"].ToString()));
                        messageString.Append(CreateNode("performance-exclusion-instances", "Element", "string", CoreMeasureReport.Tables[0].Rows[j]["Exclusions"].ToString()));
                        messageString.Append(CloseParentNode("additional-measure"));
                    }
                }

                else
                {
                    RequiredFiledNames.Append("Additional Measures");
                }
                if (!string.IsNullOrEmpty(RequiredFiledNames.ToString()))
                {
                    var errorMessage = new StringBuilder(string.Format("Error while creating QRDA Aggregate Report for the Provider {0} ", ProviderName));
                    if (!string.IsNullOrEmpty(RequiredFiledNames.ToString()))
                    {
                        errorMessage.Append(
                        string.Format("Value for the below required fields are missing. Field name: {0} ",
                                      RequiredFiledNames));
                    }
                    throw new Exception(errorMessage.ToString());
                }
            }
            messageString.Append("</add_measures>");
            // The returned text has no XML declaration and is not parsed here, so it is
            // well-formed only if every tag opened above has its matching close.
            messageString.Append("</PQRI>");
            return messageString.ToString();
        }
        /// <summary>
        /// Method to create a Inline node without type
        /// </summary>
        /// <param name="NodeName">Name of the node</param>
        /// <param name="ValueType">Value type of the node</param>
        /// <param name="Value">Node value</param>
        /// <returns></returns>
        private string CreateNode(string NodeName, string NodeType, string ValueType, string Value)
        {
            // Delegates to the five-argument overload, which does all the building.
            return CreateNode(NodeName, NodeType, ValueType, Value, false);
        }
        /// <summary>
        /// Method to create a Inline node
        /// </summary>
        /// <param name="NodeName">Name of the node</param>
        /// <param name="ValueType">Value type of the node</param>
        /// <param name="Value">Node value</param>
        /// <returns></returns>
        private string CreateNode(string NodeName,string NodeType, string ValueType, string Value,bool formatDateOnly)
        {
            // Produces Name-with-Type-attribute markup; for example, CreateNode("fileCount",
            // "Element", "string", "3") gives <fileCount Type="Element"><![CDATA[3]]></fileCount>.
            string nodeString = "<" + NodeName + " Type=\"" + NodeType + "\">";

            // The value type is compared after lower-casing, so String and STRING also get CDATA,
            // while any other type appends the value as raw text.
            switch (ValueType.ToLower())
            {
                case "string":
                    nodeString += "<![CDATA[" + Value + "]]>";
                    break;
                default:
                    nodeString += Value;
                    break;
            }

            nodeString += "</" + NodeName + ">";
            return nodeString;
        }
      
        /// <summary>
        /// Closes the parent node
        /// </summary>
        /// <param name="NodeName"></param>
        /// <returns></returns>
        protected string CloseParentNode(string NodeName)
        {
            return "</" + NodeName + ">";
        }

        /// <summary>
        /// Method to create a parent node
        /// </summary>
        /// <param name="NodeName">Name of the node</param>
        /// <returns></returns>
        protected string OpenParentNode(string NodeName, string NodeType)
        {
            // Returns only the opening tag, so each call needs a later CloseParentNode call with
            // the same name.
            string nodeString = "<" + NodeName + " Type=\"" + NodeType + "\">";
            return nodeString;
        }

      #region IInterfaceProcessor Members

        public void ConsumeMessage(Neo.Core.ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {
        }

       public  bool HandleErrors
        {
            get { return true; }

        }
       #endregion
    }
}
