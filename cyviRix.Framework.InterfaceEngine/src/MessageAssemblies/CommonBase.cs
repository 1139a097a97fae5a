/*
 * Provides shared helpers for HL7 message processors that copy values from an inbound XML message
 * into entity objects. A field name is turned into an XPath through a mapping document
 * (GetMessagePath, GetXPathValue). That XPath is evaluated against a message node
 * (GetHL7FieldValue), and the strings it yields are written to entity properties through SetField,
 * SetAddress and SetPhoneNumber. Other helpers read partner options from mapping attributes, find
 * list entries by ExternalID, ANSICode or Name, and derive an observation order's abnormal flag
 * from its values. They also undo edits that left a row unchanged and update an HL7 message's
 * status, errors and linked patient or provider. The class keeps no instance state: data moves
 * only through parameters and the ObjectContext passed in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using cyviRix.Prm.BusinessObject;
using log4net;
using Neo.Core;
using Neo.Core.Util;
using Neo.Database;
using Neo.Framework;
using Neo;
using System.Reflection;
using cyviRix.Framework.InterfaceEngine;
using cyviRix.Framework.Util;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// Summary description for CommonBase.
    /// </summary>
    public abstract class CommonBase
    {
        /// <summary>
        /// Explicit values fix the integer each member converts to, so reordering the members does
        /// not change those numbers.
        /// </summary>
        public enum TransmissionErrorType
        {
            DecodeError = 0,
            TransmissionFailure = 1,
            MissingTransmissionConfiguration = 2,
            Unknown = 3,
        }

        #region Public Methods

        /// <summary>
        /// Returns true only when every character is a digit (Char.IsDigit), '.' or '-'. "10-20"
        /// and "3.5" pass, "&lt;5" and "10 - 20" fail. An empty string returns true because the
        /// loop never runs.
        /// </summary>
        protected bool IsNumericReferenceRange(string numberString)
        {
            foreach (char c in numberString)
            {
                if (!Char.IsDigit(c) &&
                    c != '.' && c != '-')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the address with six mapping lookups. Each XPath picks the HL7FieldMapping under
        /// the ADT segment of the given type whose FieldName is objectName plus a part, e.g.
        /// objectName "Patient" yields 'Patient.City'. With a null messageNode no lookups run and
        /// the HL7Address comes back as its constructor left it.
        /// </summary>
        protected HL7Address GetAddress(string segmentName, string objectName, System.Xml.XmlNode messageNode, System.Xml.XmlDocument fieldMapping)
        {
            HL7Address obj = new HL7Address();

            //address
            if (messageNode != null)
            {
                // GetValueFromXPath takes the mapping element's second attribute as a message path
                // and evaluates it against messageNode; a missing mapping gives an empty value.
                obj.Address1 = GetValueFromXPath("//ADT/HL7Segment[@type = '" + segmentName + "']/HL7FieldMapping[@FieldName = '" + objectName + ".Address1']", fieldMapping, messageNode);
                obj.Address2 = GetValueFromXPath("//ADT/HL7Segment[@type = '" + segmentName + "']/HL7FieldMapping[@FieldName = '" + objectName + ".Address2']", fieldMapping, messageNode);
                obj.City = GetValueFromXPath("//ADT/HL7Segment[@type = '" + segmentName + "']/HL7FieldMapping[@FieldName = '" + objectName + ".City']", fieldMapping, messageNode);
                obj.State = GetValueFromXPath("//ADT/HL7Segment[@type = '" + segmentName + "']/HL7FieldMapping[@FieldName = '" + objectName + ".State']", fieldMapping, messageNode);
                obj.Zip = GetValueFromXPath("//ADT/HL7Segment[@type = '" + segmentName + "']/HL7FieldMapping[@FieldName = '" + objectName + ".Zip']", fieldMapping, messageNode);
                obj.Country = GetValueFromXPath("//ADT/HL7Segment[@type = '" + segmentName + "']/HL7FieldMapping[@FieldName = '" + objectName + ".Country']", fieldMapping, messageNode);
            }
            return obj;
        }

        /// <summary>
        /// Passes setNullIfEmpty as true, so an empty number clears the property instead of leaving
        /// the old phone in place.
        /// </summary>
        protected void SetPhoneNumber(IEntityObject dbObject, string propertyName, HL7PhoneNumber number)
        {
            SetPhoneNumber(dbObject, propertyName, number, true);
        }

        protected void SetPhoneNumber(IEntityObject dbObject, string propertyName, HL7PhoneNumber number, bool setNullIfEmpty)
        {
            // The property must already hold a Phone object; unlike SetAddress, this method never
            // creates one, it only overwrites its fields.
            Phone dbPhone = (Phone)dbObject.GetProperty(propertyName);

            // When the number is empty and setNullIfEmpty is false, the stored phone is left
            // untouched.
            if (number.IsPhoneNumberEmpty)
            {
                if (setNullIfEmpty)
                {
                    dbObject.SetProperty(propertyName, null);
                }

                return;
            }

            dbPhone.PhoneNumber = number.PhoneNumber;
            // The type name and its uid both come from number.PhoneType, so they always describe
            // the same type; a non-empty number needs a non-null PhoneType.
            dbPhone.PhoneType = number.PhoneType.Name;
            dbPhone.PhoneTypeUid = number.PhoneType.PhoneTypeUid;
        }

        /// <summary>
        /// does a reject on clean rows on tables that are used in DM_SignatureORders for the Accept and so the table in not counted as an Invalid
        /// dataset is dirty flag by DM
        /// </summary>
        /// <param name="oc"></param>
        protected static void RejectCleanTables(ObjectContext oc)
        {
            // Only these eight tables are examined; modified rows in any other table keep their
            // dirty state.
            RejectCleanRows(oc, "InsurancePlan");
            RejectCleanRows(oc, "AccountInsurance");
            RejectCleanRows(oc, "Corporation");
            RejectCleanRows(oc, "InsuranceCarrier");
            RejectCleanRows(oc, "Superbill");
            RejectCleanRows(oc, "AccountPeriod");
            RejectCleanRows(oc, "Account");
            RejectCleanRows(oc, "PersonInsurancePlan");
        }

        /// <summary>
        /// finds the objects of a table and if there are modified rows then it
        /// check the actual row values if its identical then it rejects the cleans
        /// so this is technical not counted as dirty
        /// </summary>
        /// <param name="oc"></param>
        /// <param name="tablename"></param>
        public static void RejectCleanRows(ObjectContext oc, string tablename)
        {
            // A null result means no objects of this table are loaded, so there is nothing to
            // check.
            List<IEntityObject> findings = oc.ObjectTable.GetObjects(tablename);
            if (findings == null)
            {
                return;
            }
            foreach (IEntityObject objRecord in findings)
            {
                // Only Modified rows are checked because in ADO.NET an Added row has no Original
                // version and a Deleted row has no Current version, so RowHasDifferences could not
                // read both.
                if (objRecord.RowState == DataRowState.Modified)
                {
                    if (RowHasDifferences(objRecord.Row) == false)
                    {
                        // RejectChanges restores the original values and marks the row Unchanged.
                        // Since every value already equals its original, no data is lost, only the
                        // dirty state.
                        objRecord.Row.RejectChanges();
                    }
                }
            }
        }

        /// <summary>
        /// compares the current and the original value of every column of the row
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        protected static bool RowHasDifferences(DataRow row)
        {
            // Columns are walked by index, and the method returns at the first column whose
            // current and original values differ.
            DataColumnCollection columns = row.Table.Columns;
            for (int x = 0; x < columns.Count; x++)
            {
                object current = row[x];
                object original = row[x, DataRowVersion.Original];
                // Equals on the boxed values compares by value, and DBNull.Value equals itself, so
                // a column that stayed null counts as unchanged.
                if (current.Equals(original) == false)
                {
                    return true;
                }
            }
            return false;
        }

	    /// <summary>
	    /// If the stored Address has a null FullAddress, a new Address is constructed for the same
	    /// object and field name before the parts are written.
	    /// </summary>
	    protected void SetAddress(IEntityObject dbObject, string addressFieldName, HL7Address address)
	    {
	        Address dbAddress = (Address)dbObject.GetProperty(addressFieldName);
	        if (dbAddress.FullAddress == null)
	        {
	            dbAddress = new Address(dbObject, addressFieldName);
	        }

	        // All six parts are overwritten, so an empty part in the HL7Address replaces whatever
	        // was stored.
	        dbAddress.Address1 = address.Address1;
	        dbAddress.Address2 = address.Address2;
	        dbAddress.City = address.City;
	        dbAddress.State = address.State;
	        dbAddress.Zip = address.Zip;
	        dbAddress.Country = address.Country;
	    }
        /// <summary>
        /// Returns a dictionary for the key value pairs based on the 'List' attribute of the 'FieldMapping' element
        /// </summary>
        /// <param name="mappingNode">'FieldMapping' element of 'Mappings.xml'</param>
        /// <returns>IDictionary</returns>
        public IDictionary<string, string> GetSelectListDictionary(XmlNode mappingNode)
        {
            // For List="M-Male,F-Female" the result is M→Male and F→Female. An entry without a
            // dash maps its key to an empty string, and "A-B-C" keeps only A→B. A repeated key
            // keeps the last value, and a node that is not an element yields an empty dictionary.
            IDictionary<string, string> dict = new Dictionary<string, string>();

            if (mappingNode is XmlElement)
            {
                XmlElement element = (XmlElement)mappingNode;
                string list = element.GetAttribute("List");
                string[] array = list.Split(',');
                foreach (string strCurrent in array)
                {
                    //SomeValue-MappedValue
                    string[] array2 = strCurrent.Split('-');

                    string key = "";
                    string val = "";
                    if (array2.GetUpperBound(0) >= 0)
                    {
                        key = array2[0].Trim();
                    }

                    // Parts beyond the second are ignored; a missing List attribute gives one
                    // empty entry, which the empty-key check below skips.
                    if (array2.GetUpperBound(0) >= 1)
                    {
                        val = array2[1].Trim();
                    }

                    //key = HL7Field, val = Neo Lookup
                    if (!string.IsNullOrEmpty(key))
                    {
                        dict[key] = val;
                    }
                }
            }

            return dict;
        }

        /// <summary>
        /// Looks up the column's maximum size in the entity map for TableName and cuts the value to
        /// that length. With a limit of 10, "ABCDEFGHIJKL" becomes "ABCDEFGHIJ". MessageValue must
        /// not be null.
        /// </summary>
        protected string SetMaxFieldSize(string MessageValue, string FieldName, string TableName)
        {
					IEntityMap map = DefaultEntityMapFactory.SharedInstance.GetMap(TableName);

            int maxLength = map.GetPropertyMaxSize(FieldName);
            if (MessageValue.Length > maxLength)
            {
                MessageValue = MessageValue.Substring(0, maxLength);
            }

            return MessageValue;
        }

        //provider schedule uses local time but we get UTC so we always need fix the data to local time for providerschedule
        //also here the database generated UTC from target value
        public DateTime FixUTCConversion(ObjectContext oc, DateTime incoming)
        {
            // MinValue and MaxValue are returned as is, since converting them or adding an offset
            // could leave the DateTime range.
            if (incoming == DateTime.MaxValue || incoming == DateTime.MinValue)
            {
                return incoming;
            }

            // The database function computes its own UTC value for the incoming time; its result
            // is cast directly to DateTime.
            DbObjectContextCommand command = new DbObjectContextCommand("select dbo.getPracticeUTCDateTime(@target)");
            command.AddParameter("@target", incoming);
            DateTime UTCoffset = (DateTime)oc.ExecuteScalar(command);
            DateTime target = incoming.ToUniversalTime();
            // The difference between the database's UTC value and this machine's ToUniversalTime
            // result is added to incoming. If incoming is 10:00, the machine gives 15:00 and the
            // database returns 17:00, the difference is 2 hours and 12:00 is returned.
            TimeSpan difference = UTCoffset - target;

            return incoming + difference;

        }

        /// <summary>
        /// Returns a keyfield value chosen by random position and optionally stamps ExternalId onto
        /// that row. An empty table, or a query that finds no row, yields Guid.Empty.
        /// </summary>
        protected Guid ChooseRandomId(
            ObjectContext objectContext,
            string tablename,
            string keyfield,
            string ExternalId)
        {
            string strSQL = String.Format("SELECT COUNT(*) FROM {0}", tablename);
            Int32 inTotalRecords = Convert.ToInt32(objectContext.ExecuteScalar(strSQL, null));

            if (inTotalRecords <= 0)
            {
                return Guid.Empty;
            }

            Random r = new System.Random();

            // Next(inTotalRecords) returns 0 to count-1, so rInt+1 is a position from 1 to the row
            // count.
            int rInt = r.Next(inTotalRecords);

            // The inner query takes the first rInt+1 active keys in ascending order and the outer
            // one keeps the largest, i.e. the key at position rInt+1; rInt=4 picks the fifth key.
            // If that position exceeds the number of active rows, the highest active key is
            // chosen.
            strSQL = String.Format("SELECT  TOP 1 {1} FROM (SELECT TOP {2} {1} from {0} where Inactive = 0 order by {1}) AS test ORDER BY {1} Desc", tablename, keyfield, rInt + 1);

            object recId = objectContext.ExecuteScalar(strSQL, null);
            if (recId == null)
            {
                recId = Guid.Empty;
            }

            // The unboxing cast requires keyfield to hold Guid values.
            Guid retID = (Guid)recId;
            if (ExternalId != null && ExternalId != String.Empty)
            {
                // ExternalId, keyfield and the chosen id are placed directly into the statement
                // text, with ExternalId and the id inside single quotes.
                strSQL = String.Format("UPDATE {0} SET ExternalId = '{1}' WHERE {2} = '{3}'", tablename, ExternalId, keyfield, retID);
                objectContext.ExecuteScalar(strSQL, null);
            }

            return retID;
        }
        /// <summary>
        /// this function is used with postion attribute
        /// </summary>
        /// <param name="sXPathSearchString"></param>
        /// <param name="xDocument"></param>
        /// <returns></returns>
        protected string GetXPathValue(string sXPathSearchString, XmlDocument xDocument)
        {
            // Returns the value of the selected element's second attribute, in document order. For
            // an HL7FieldMapping written with FieldName first and XPath second, that is the XPath.
            // The selected node must be an element with at least two attributes.
            XmlElement el = (XmlElement)xDocument.SelectSingleNode(sXPathSearchString);
            string sValue = "";
            if (el != null)
            {
                sValue = el.Attributes[1].Value.ToString();
            }
            else
            {
                return "";
            }
            return sValue;
        }

        /// <summary>
        /// Behaves like GetXPathValue: the second attribute of the selected element, or "" when
        /// nothing matches.
        /// </summary>
        protected string GetHL7AttributeValue(string sXPath, XmlDocument xDocument)
        {
            XmlElement el = (XmlElement)xDocument.SelectSingleNode(sXPath);
            string sValue = "";

            if (el != null)
            {
                sValue = el.Attributes[1].Value.ToString();
            }

            return sValue;
        }
        //this function get second attribute from //HL7 element
        public string GetHL7SecondAttributeValue(string sXPath, XmlDocument xDocument)
        {
            // An empty path returns "" without querying the document.
            if (sXPath == "")
            {
                return "";
            }
            XmlElement el = (XmlElement)xDocument.SelectSingleNode(sXPath);
            string sValue = "";

            // The count check makes an element with fewer than two attributes return "" instead of
            // indexing past the end.
            if (el != null && el.Attributes.Count > 1)
            {
                sValue = el.Attributes[1].Value.ToString();
            }

            return sValue;
        }

        public bool GetMessageOption(XmlNode xFieldMappingTable, string optionName)
        {
            // Looks first for a child element carrying PartnerName and falls back to the node
            // itself. A Document is replaced by its first child. The option is true only when the
            // attribute trims to "true" in any letter case; a missing attribute or values such as
            // "yes" or "1" give false.
            Logging.MyLogger.Debug("Reading setting for optionname = " + optionName);

            XmlNode xMessage = xFieldMappingTable.SelectSingleNode("*[@PartnerName]");
            if (xMessage == null)
            {
                xMessage = xFieldMappingTable;
            }

            if (xMessage.NodeType == XmlNodeType.Document)
            {
                xMessage = xMessage.FirstChild;
            }

            // A document's first child may be an XML declaration or comment, not an element; the
            // element check below then leaves the value empty and the result false.
            string optionValue = "";

            // we need to verify that the xml node has attributes and that the passed in optionName actually exists
            if (xMessage != null && xMessage.NodeType == XmlNodeType.Element && xMessage.Attributes != null && xMessage.Attributes[optionName] != null)
            {
                optionValue = xMessage.Attributes[optionName].Value.Trim();
            }

            Logging.MyLogger.Debug("Option value = '" + optionValue + "'");

            if (String.Compare("TRUE", optionValue, true) == 0)
            {
                Logging.MyLogger.Debug("Return true for option setting");
                return true;
            }

            Logging.MyLogger.Debug("Return false for option setting");
            return false;
        }

        /// <summary>
        /// Returns as string the value of a node attribute of the message
        /// </summary>
        /// <param name="xMapping">XMLNode object used to parse the message</param>
        /// <param name="optionName">Name of the attribute</param>
        /// <returns></returns>
        public string GetMessageOptionValue(XmlNode xMapping, string optionName)
        {
            // Finds the option node the same way as GetMessageOption but does not trim the value.
            // It returns null rather than "" when the attribute is absent, so callers can tell
            // absent from empty.
            XmlNode xMessage = xMapping.SelectSingleNode("*[@PartnerName]");
            if (xMessage == null)
            {
                xMessage = xMapping;
            }

            // If the document's first child is an XML declaration its Attributes is null, so the
            // method returns null.
            if (xMessage.NodeType == XmlNodeType.Document)
            {
                xMessage = xMessage.FirstChild;
            }
            if (xMessage.Attributes != null && xMessage.Attributes[optionName] != null)
            {
                return xMessage.Attributes[optionName].Value;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Scans direct children only and returns the attribute of the first child that has it. The
        /// node's own attributes and deeper descendants are not checked, and text children have
        /// null Attributes and are skipped.
        /// </summary>
        public string GetAttributeValue(string attributeName, XmlNode xmlNode)
        {
            foreach (XmlNode node in xmlNode.ChildNodes)
            {
                if (node.Attributes != null && node.Attributes[attributeName] != null)
                {
                    return node.Attributes[attributeName].Value;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads only the node's own attribute and returns "" rather than null when it is absent.
        /// </summary>
        public string GetSingleAttributeValue(string attributeName, XmlNode xmlNode)
        {
            if (xmlNode.Attributes != null && xmlNode.Attributes[attributeName] != null)
            {
                return xmlNode.Attributes[attributeName].Value;
            }

            return string.Empty;
        }

        /// <summary>
        /// gets the value based on the fieldname from inbound message by selecting the path set in field mapping
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="xMapping"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public static string GetMessageValue(string fieldName, XmlDocument xMapping, XmlNode node)
        {
            // An unknown field name gives an empty path, which GetHL7FieldValue turns into "".
            string messageValue = GetMessagePath(fieldName, xMapping);
            return GetHL7FieldValue(messageValue, node);
        }

        /// <summary>
        /// gets the value based on the fieldname from inbound message by selecting the path set in field mapping.
        /// The Xpath from the field mapping may cut the string from the beginning.
        /// So we need re-fetch the segment document to provide the full inbound message node to get the value from the path... (SOON)
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="xMapping"></param>
        /// <param name="xMessage"></param>
        /// <returns></returns>
        public static string GetMessageValue(string fieldName, XmlDocument xMapping, XmlDocument xMessage)
        {
            // The text before the first '.' of the mapped path is used as a segment XPath against
            // the whole message, e.g. "PID.5.1" selects "PID". The full path is then evaluated
            // relative to that segment node.
            string messageValue = GetMessagePath(fieldName, xMapping);
            if(string.IsNullOrWhiteSpace(messageValue))
            {
                return string.Empty;
            }
            string segmentName = GetPathSegment(messageValue);
            XmlNode node = xMessage.SelectSingleNode(segmentName);
            if (node == null)
            {
                // A segment that cannot be found throws, naming the path, the field and the
                // segment.
                throw new Exception(string.Format("Could not parse xPath = '{0}' where FieldName = '{1}', invalid segment '{2}'", messageValue, fieldName, segmentName));
            }
            
            return GetHL7FieldValue(messageValue, node);
        }

        private static string GetPathSegment(string xPath)
        {
            // index <= 0 covers both a path with no '.' (-1) and one starting with '.' (0).
            // "PID.3.1" gives "PID", ".PID.3" gives "".
            int index = xPath.IndexOf(".", StringComparison.Ordinal);
            if (index <= 0)
            {
                return string.Empty;
            }
           return xPath.Substring(0, index);
        }

        /// <summary>
        /// Returns the xpath of a fieldname from the mapping file
        /// </summary>
        /// <param name="fieldName">FieldName attrib from Mapping.xml file</param>
        /// <param name="xMapping">Mappings XmlDocument</param>
        /// <returns>xpath as a string</returns>
        public static string GetMessagePath(string fieldName, XmlDocument xMapping)
        {
            // The mapping root's name is the first step, so root ADT and field "PID.3" give
            // //ADT/HL7Segment/HL7FieldMapping[@FieldName = 'PID.3']. An unknown field returns "",
            // but a mapping without an XPath attribute throws, so a broken entry is reported
            // instead of skipped.
            if (xMapping == null || xMapping.DocumentElement == null)
            {
                return string.Empty;
            }
            string docName = xMapping.DocumentElement.Name;
            string xPath = string.Format("//{0}/HL7Segment/HL7FieldMapping[@FieldName = '{1}']", docName, fieldName);
            XmlElement el = (XmlElement)xMapping.SelectSingleNode(xPath);
            if(el == null)
            {
                return string.Empty;
            }
            if (el != null && !el.HasAttribute("XPath"))
            {
                throw new Exception(string.Format("XPath missing from FieldMapping node where FieldName = '{0}' in segment {1}", fieldName, docName));
            }
            return el.GetAttribute("XPath");
        }
        
       

        /// <summary>
        /// Returns the innertext of a node in the message from a valid HL7 xpath string
        /// </summary>
        /// <param name="sXPath">XPath as a string</param>
        /// <param name="nodeFromMessage">XmlNode for the source document</param>
        /// <returns>string containing the inner text of the valid xpath node, empty if xpath cannot be found</returns>
        public static string GetHL7FieldValue(string sXPath, XmlNode nodeFromMessage)
        {
            // Trim removes leading and trailing white space from the value found by the untrimmed
            // variant.
            return GetHL7FieldValueWithoutTrim(sXPath, nodeFromMessage).Trim();
        }

        /// <summary>
        /// Returns the innertext of a node in the message from a valid HL7 xpath string, without trimming special chars
        /// </summary>
        /// <param name="sXPath">XPath as a string</param>
        /// <param name="nodeFromMessage">XmlNode for the source document</param>
        /// <returns>string containing the inner text of the valid xpath node, empty if xpath cannot be found</returns>
        public static string GetHL7FieldValueWithoutTrim(string sXPath, XmlNode nodeFromMessage)
        {
            ILog logger = Logging.MyLogger;
            string sValue = "";
            try
            {
                if (sXPath == "")
                {
                    return "";
                }

                if (nodeFromMessage == null)
                {
                    return "";
                }

                // Prefixing '.' makes the path relative to nodeFromMessage, so "//OBX.5" becomes
                // ".//OBX.5" and searches only below that node. Paths already starting with '.' or
                // '(' are left unchanged.
                if (!sXPath.StartsWith(".") && !sXPath.StartsWith("("))
                {
                    sXPath = "." + sXPath;
                }
                

                // The cast requires the path to select an element; selecting an attribute or text
                // node throws InvalidCastException, which the catch below logs and rethrows.
                XmlElement el = (XmlElement)nodeFromMessage.SelectSingleNode(sXPath);

                if (el != null)
                {
                    sValue = el.InnerText;
                }
                else
                {
                    //if you run into a annoying problem with trailing '1s' in fieldname ie MSH.10.1. Please look here
                    int lastIndexOfDelimiiter = sXPath.LastIndexOf(".");
                    // When ".//PID.3.1" finds nothing, the trailing ".1" is stripped and
                    // ".//PID.3" is tried. If that node's first child is text or CDATA, i.e. the
                    // field has no components, its value is read instead. Only an exact last part
                    // "1" qualifies, so ".10" does not.
                    if (lastIndexOfDelimiiter > -1)
                    {
                        string lastChar = sXPath.Substring(lastIndexOfDelimiiter + 1);
                        if (lastChar == "1")
                        {
                            //Lets scrub off the last character
                            sXPath = sXPath.Substring(0, lastIndexOfDelimiiter);
                            //Little trick here, this reduces code instead of adding FirstChild.NodeType = Document
                            XmlNode temp = nodeFromMessage.SelectSingleNode(sXPath);
                            if (temp != null && temp.HasChildNodes)
                            {
                                if (temp.FirstChild.NodeType == XmlNodeType.Text
                                    || temp.FirstChild.NodeType == XmlNodeType.CDATA)
                                {
                                    // The recursive call gets the path whose node was just found,
                                    // so it does not fall back again; it goes through
                                    // GetHL7FieldValue, which trims the value.
                                    sValue = GetHL7FieldValue(sXPath, nodeFromMessage);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the path, after any '.' prefix, and the node, then rethrows so the caller
                // still sees the failure.
                logger.Error("Error in ProcessorMessageBase.GetHL7FieldValue().");
                if (sXPath == null)
                {
                    logger.Error("sXPath is NULL");
                }
                else
                {
                    logger.Error("sXPath=" + sXPath);
                }
                if (nodeFromMessage == null)
                {
                    logger.Error("xNode is NULL");
                }
                else
                {
                    logger.Error("xNode=" + nodeFromMessage.ToString());
                }
                logger.Error("Error in CommonBase.GetHL7FieldValue().", ex);
                throw ex;
            }
            return sValue;
        }
        

        /// <summary>
        /// Two steps: the mapping element's second attribute supplies a message path, which is then
        /// evaluated against the message node.
        /// </summary>
        public string GetValueFromXPath(string sXPathSearchString, XmlDocument fieldMapping, XmlNode nodeFromMessage)
        {
            return GetHL7FieldValue(GetXPathValue(sXPathSearchString, fieldMapping), nodeFromMessage);
        }

        /// <summary>
        /// Converts HL7 escape sequences in free text: \.br\ becomes "\line " for attachments and a
        /// newline otherwise, \X0D0A\ becomes a newline, \.in0\ and \.nf\ are removed, \t\ becomes
        /// '&amp;' and \s\ becomes '^'. Replace is case-sensitive, so only these exact forms
        /// change. Null or empty input is returned unchanged.
        /// </summary>
        public string FormatRawMessageSpecialCharacters(string notes, bool isAttachment)
        {
            if (!string.IsNullOrEmpty(notes))
            {
                if (isAttachment)
                {
                    notes = notes.Replace(@"\.br\", @"\line ");
                }
                else
                {
                    notes = notes.Replace(@"\.br\", Environment.NewLine);
                }
                notes = notes.Replace(@"\X0D0A\", Environment.NewLine);
                notes = notes.Replace(@"\.in0\", "");
                notes = notes.Replace(@"\.nf\", "");
                notes = notes.Replace(@"\t\", "&");
                notes = notes.Replace(@"\s\", "^");
            }
            return notes;
        }

        /// <summary>
        /// Default code sets: C is critical, LL, HH and AA are alerts, L, H and A are abnormal, and
        /// N is normal.
        /// </summary>
        protected void ProcessOBRAbnormalFlagCode(ObservationOrder objOO)
        {
            string[] criticalCodes = new string[] {"C"};
            string[] alertCodes = new string[] {"LL", "HH", "AA"};
            string[] abnormalCodes = new string[] {"L", "H", "A"};
            string[] normalCodes = new string[] {"N"};

            ProcessOBRAbnormalFlagCode(objOO, criticalCodes, alertCodes, abnormalCodes, normalCodes);
        }

        protected void ProcessOBRAbnormalFlagCode(ObservationOrder objOO, string[] criticalCodes, string[] alertCodes, string[] abnormalCodes, string[] normalCodes)
        {

            // With no observation values the loop never runs and the order's flag is set to
            // Unknow.
            ObservationOrder.AbnormalFlagEnum abnormal = ObservationOrder.AbnormalFlagEnum.Unknow;

            string obxAbnormalCode = string.Empty;
            foreach (ObservationValue obxValue in objOO.ObservationValueObservationOrder)
            {
                obxAbnormalCode = obxValue.AbnormalFlagCode;
                // Each branch fires only when the current level compares below its target, so a
                // later value can raise the flag but never lower it. A Critical match ends the
                // scan. A code in no set, or an empty one, leaves the level unchanged.
                if (abnormal < ObservationOrder.AbnormalFlagEnum.Critical && matchesCode(obxAbnormalCode, criticalCodes))
                {
                    abnormal = ObservationOrder.AbnormalFlagEnum.Critical;
                    break;
                }
                else if (abnormal < ObservationOrder.AbnormalFlagEnum.Alert && matchesCode(obxAbnormalCode, alertCodes))
                {
                    abnormal = ObservationOrder.AbnormalFlagEnum.Alert;
                }
                else if (abnormal < ObservationOrder.AbnormalFlagEnum.Abnormal && matchesCode(obxAbnormalCode, abnormalCodes))
                {
                    abnormal = ObservationOrder.AbnormalFlagEnum.Abnormal;
                }
                else if (abnormal < ObservationOrder.AbnormalFlagEnum.Normal && matchesCode(obxAbnormalCode, normalCodes))
                {
                    abnormal = ObservationOrder.AbnormalFlagEnum.Normal;
                }
                
            }
            objOO.AbnormalFlag = abnormal;
        }



        /// <summary>
        /// Both the source and each code are trimmed and compared exactly, with letter case
        /// counting. A null source or an empty code list never matches.
        /// </summary>
        protected bool matchesCode(string source, string[] codes)
        {
            if (codes.Length == 0)
            {
                return false;
            }

            bool retVal = false;

            if (!string.IsNullOrEmpty(source))
            {
                source = source.Trim();
            }

            foreach (string code in codes)
            {
                if (source == code.Trim())
                {
                    retVal = true;
                    break;
                }
            }

            return retVal;
        
        }

        /// <summary>
        /// A non-empty value is always written. A null or empty value clears the property only when
        /// deleteEmptyFields is true and otherwise keeps the stored value.
        /// </summary>
        protected void SetField(IEntityObject table, string property, string newvalue, bool deleteEmptyFields)
        {
            if (!string.IsNullOrEmpty(newvalue))
                table.SetProperty(property, newvalue);
            else if (deleteEmptyFields)
                table.SetProperty(property, null);
        }

        /// <summary>
        /// An empty address clears the column only when deleteEmptyFields is true; a non-empty one
        /// is written part by part through SetAddress.
        /// </summary>
        protected void SetAddressField(ObjectContext objContext, IEntityObject table, string addressColumnName, HL7Address address, bool deleteEmptyFields)
        {
            if (!address.IsAddressEmpty)
                SetAddress(table, addressColumnName, address);
            else if (deleteEmptyFields)
                table.SetProperty(addressColumnName, null);
        }


        /// <summary>
        /// Logs a not-found error, since throwErrorIfNotFound is true, when message is not null.
        /// </summary>
        public static IEntityObject FindListItem(string searchValue, ObjectFactory objFactory, string messageType, MessagesToConsume message, string listName)
        {
            return FindListItem(searchValue, objFactory, messageType, message, listName, true);
        }
        /// <summary>
        /// as the method above but we dont need other paras
        /// </summary>
        /// <param name="searchValue"></param>
        /// <param name="objFactory"></param>
        /// <returns></returns>
        public static IEntityObject FindListItem(string searchValue, ObjectFactory objFactory)
        {
            // Passes a null message and false, so a failed search never logs.
            return FindListItem(searchValue, objFactory, "", null, "", false);
        }

        /// <summary>
        /// Searches active rows in a fixed order: ExternalID equal to the value, then as the last,
        /// first or middle item of a comma list, then ANSICode, then Name. ExternalID "A1,B2,C3"
        /// matches "B2" on the fourth query. LIKE is used, so '%' or '_' in searchValue act as
        /// wildcards.
        /// </summary>
        public static IEntityObject FindListItem(string searchValue, ObjectFactory objFactory, string messageType, MessagesToConsume message, string listName, bool throwErrorIfNotFound)
        {
            LogError logerror = new LogError();
            IEntityObject returnObject = null;

            // An empty or null search value returns null at once, with no queries and no error
            // logged.
            if (searchValue == null || searchValue == "")
            {
                returnObject = null;
                return returnObject;
            }

            // Added the option to search the ExternalId
            returnObject = objFactory.FindFirst("ExternalID like {0} and Inactive=0", searchValue);
            
            if (returnObject != null)
                return returnObject;
            returnObject = objFactory.FindFirst("ExternalID like {0} and Inactive=0", "%," + searchValue);
            if (returnObject != null)
                return returnObject;
            returnObject = objFactory.FindFirst("ExternalID like {0} and Inactive=0", searchValue + ",%");

			if (returnObject != null)
				return returnObject;

			returnObject = objFactory.FindFirst("ExternalID like {0} and Inactive=0", "%," + searchValue + ",%");

			if (returnObject != null)
				return returnObject;

            // ANSICode is queried only when the entity map lists that column; otherwise
            // returnObject stays null from the last ExternalID query.
            if (Array.IndexOf<string>(objFactory.EntityMap.Columns, "ANSICode") >= 0)
            returnObject = objFactory.FindFirst("ANSICode like {0} and Inactive=0", searchValue);

            if (returnObject != null)
                return returnObject;

            returnObject = objFactory.FindFirst("Name like {0} and Inactive=0", searchValue);
            if (returnObject == null)
            {
                // Despite its name, the flag does not throw: a not-found item is only logged as an
                // HL7InterfaceException, and null is returned either way.
                if (throwErrorIfNotFound && message != null)
                {
                    string errortext = string.Format("Unable to find item in list {0} with ExternalId, ANSICode, or Name like {1}.", listName, searchValue);
                    logerror.LogErrorMessage(new HL7InterfaceException(0, errortext, messageType, objFactory.Context, message.HL7MessageUid));
                }
                return returnObject;
            }
            else
            {
                return returnObject;
            }

        }

        /// <summary>
        /// Sets the message status, deletes every error row recorded for the message, and for
        /// Failed_2 adds one new error row. Clearing runs before the new row is created, so the
        /// fresh error survives. SaveChanges then stores all changes together.
        /// </summary>
        protected void changeStatus(ObjectContext objectContext, Guid hl7MessageUid, HL7MessageStatus status, string errorMessage)
        {

            HL7MessageFactory hl7MessageFactory = new HL7MessageFactory(objectContext);
            HL7Message hl7Message = hl7MessageFactory.FindUnique("HL7MessageUid = {0}", hl7MessageUid);

            // A missing message does not stop the method; its errors are still cleared and a
            // failure row is still written.
            if(hl7Message != null)
            hl7Message.Status = status;

            // First clear all previous errors... they are not valid anymore.
            HL7MessageErrorFactory hl7MessageErrorFactory = new HL7MessageErrorFactory(objectContext);
            IEntityObjectList<HL7MessageError> hl7MessageErrors = hl7MessageErrorFactory.Find("HL7MessageUid = {0}", hl7MessageUid);
            if (hl7MessageErrors != null)
                hl7MessageErrors.Clear(true);

            if (status == HL7MessageStatus.Failed_2)
            {
                HL7MessageError hl7MessageError = hl7MessageErrorFactory.CreateObject();
                hl7MessageError.HL7MessageUid = hl7MessageUid;
                // The cast to object gives both branches of the conditional a common type; a
                // missing message yields an empty type in the text.
                hl7MessageError.Error = "Error while processing Message Type :'" + (hl7Message != null ? (object)hl7Message.HL7PartnerMessage.MessageType : string.Empty) + "' => " + errorMessage;
                hl7MessageError.ErrorCode = 121;
                hl7MessageError.ErrorStatus = (int)HL7MessageStatus.Failed_2;
                hl7MessageError.LastModifiedDate = DateTime.Now;
            }
            objectContext.SaveChanges(true);
        }

        /// <summary>
        /// The change is not saved here; it stays pending in objectContext until the caller saves.
        /// The message must exist, since the result of FindObject is used directly.
        /// </summary>
        protected void SetPatientUidInHL7Message(ObjectContext objectContext, Guid hl7MessageGuid, Guid patientUid)
        {
            HL7MessageFactory messageFactory = new HL7MessageFactory(objectContext);
            HL7Message message = messageFactory.FindObject(hl7MessageGuid);
            message.PatientUid = patientUid;
        }

        /// <summary>
        /// As in SetPatientUidInHL7Message, the provider uid is only set on the loaded message and
        /// saved later by the caller.
        /// </summary>
        protected void SetProviderUidInHL7Message(ObjectContext objectContext, Guid hl7MessageUid, Guid providerUid)
        {
            HL7MessageFactory messageFactory = new HL7MessageFactory(objectContext);
            HL7Message message = messageFactory.FindObject(hl7MessageUid);
            message.ProviderUid = providerUid;
        }

        #endregion Public Methods
    }
}
