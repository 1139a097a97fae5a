/*
 * Converts the CSV mapping XML and split CSV rows into string-keyed dictionaries that
 * BaseCsvPayment reads for each row. Mapping nodes are indexed by an attribute value, and each row
 * is paired position by position with the header names. A dictionary seeded with every known
 * attribute name is then filled from the columns the mapping points at. Every failure is rethrown
 * as an exception whose message names the failing step, with the original exception kept as the
 * inner exception.
 */
using Framework.Util;
using Neo.Core;
using Neo.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Enumerable = System.Linq.Enumerable;

using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.Processor.CSV.Services
{
    public class CSVFieldData
    {
        public CSVFieldData()
        {
        }


        /// <summary>
        /// Parses xmlString on every call, selects nodes by xpath and keys each node by its key
        /// attribute; nodes whose attribute is missing or empty are skipped. Two nodes with the
        /// same value make ToDictionary throw, and that error comes out as the general "Failed to
        /// map" exception.
        /// </summary>
        public Dictionary<string, XmlNode> CSVFieldMappingToDictionary(string xmlString, string xpath, string key)
        {
            try
            {
                var xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xmlString);
                
                return Enumerable.ToDictionary(Enumerable.Where(
                    System.Linq.Enumerable.Cast<XmlNode>(xmlDoc.SelectNodes(xpath)), 
                    n => !string.IsNullOrEmpty(n.Attributes[key]?.Value)), 
                    n => n.Attributes[key].Value);
            }
            catch (XmlException ex)
            {
                throw new Exception($"Invalid XML format: {ex.Message}", ex);
            }
            catch (Exception ex)
            {
                throw new Exception($"Failed to map XML to dictionary. XPath: {xpath}, Key: {key}. Error: {ex.Message}", ex);
            }
        }
        /// <summary>
        /// Pairs each value with the header at the same position: headers A, B and row 1, 2 give
        /// A=1 and B=2. Keys are compared case-sensitively.
        /// </summary>
        public Dictionary<string, string> CSVRowToDictionary(List<string> headers, List<string> rowTrimmed)
        {
            try
            {
                if (headers == null || !Enumerable.Any(headers))
                    throw new ArgumentException("Headers list is empty or null");
                
                if (rowTrimmed == null || !System.Linq.Enumerable.Any(rowTrimmed))
                    throw new ArgumentException("Row data is empty or null");

                // Too few columns throws here, and the IndexOutOfRangeException handler rethrows
                // it with both counts.
                if (rowTrimmed.Count < headers.Count)
                    throw new IndexOutOfRangeException($"Row has fewer columns ({rowTrimmed.Count}) than expected from headers ({headers.Count})");

                var dictionary = new Dictionary<string, string>();

                // A row with more values than headers fails on headers[index] with
                // ArgumentOutOfRangeException. Duplicate header names fail as duplicate keys. Both
                // errors reach the general handler.
                dictionary = Enumerable.ToDictionary(Enumerable.Select(rowTrimmed, (value, index) => new {value, index}),
                        v => headers[v.index],
                        v => v.value);
                return dictionary;
            }
            catch (IndexOutOfRangeException ex)
            {
                throw new IndexOutOfRangeException($"Index out of range in CSVRowToDictionary: Headers count: {headers?.Count}, Row count: {rowTrimmed?.Count}. {ex.Message}", ex);
            }
            catch (Exception ex)
            {
                // This handler also catches the ArgumentException guards above, so callers receive
                // them as a plain Exception.
                throw new Exception($"Failed to convert CSV row to dictionary: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// For each known attribute name that has a CSVSegment, reads that segment's header
        /// attribute and copies the matching CSV column's value into dataDict, changing it in
        /// place. Names without a segment keep their existing value, which is the empty string when
        /// dataDict was seeded by InitializeSegmentAttributeNames.
        /// </summary>
        public void MappedCSVDataToCSVSegment(Dictionary<string, XmlNode> csvSegmentNodeDict, Dictionary<string, string> csvRowDict, ref Dictionary<string, string> dataDict)
        {
            if (csvSegmentNodeDict == null)
                throw new ArgumentNullException(nameof(csvSegmentNodeDict), "CSV segment node dictionary is null");
                
            if (csvRowDict == null)
                throw new ArgumentNullException(nameof(csvRowDict), "CSV row dictionary is null");
                
            if (dataDict == null)
                throw new ArgumentNullException(nameof(dataDict), "Data dictionary is null");

            // Each key here represents a parameter we need to extract for processing
            List<string> keys = Constants.CSVSegmentAttribute_Name.GetAll();
       
            foreach (var key in keys)
            {
                try
                {
                    if (csvSegmentNodeDict.ContainsKey(key))
                    {
                        if (csvSegmentNodeDict[key].Attributes == null)
                        {
                            throw new NullReferenceException($"Attributes collection is null for segment '{key}'");
                        }
                        
                        var attr = csvSegmentNodeDict[key].Attributes[Constants.CSVSegmentAttribute.Header];
                        
                        if (attr == null)
                        {
                            throw new NullReferenceException($"Header attribute is missing for segment '{key}'");
                        }
                        
                        string csvHeader = attr.Value;
                        
                        if (string.IsNullOrEmpty(csvHeader))
                        {
                            throw new Exception($"Header value is empty for segment '{key}'");
                        }
                        
                        // The header text must match a CSV column name exactly, including case.
                        if (!csvRowDict.ContainsKey(csvHeader))
                        {
                            throw new Exception($"Unable to match CSVSegment Header, {csvHeader}, to Column {key}. CSVSegment Header value must match column name");
                        }
                        
                        dataDict[key] = csvRowDict[csvHeader];
                    }
                }
                catch (Exception ex)
                {
                    // The first bad segment stops the mapping; entries already copied remain in
                    // dataDict.
                    throw new Exception($"Error mapping CSV data for segment '{key}': {ex.Message}", ex);
                }
            }
        }

        /// <summary>
        /// Adds one empty-string entry per attribute name; a repeated name makes Add throw, and it
        /// is rethrown with the "Failed to initialize" message.
        /// </summary>
        public Dictionary<string, string> InitializeSegmentAttributeNames()
        {
            try
            {
                Dictionary<string, string> dataDict = new Dictionary<string, string>();
                var attributeNames = Constants.CSVSegmentAttribute_Name.GetAll();
                
                foreach (string name in attributeNames)
                {
                    dataDict.Add(name, "");
                }
                
                return dataDict;
            }
            catch (Exception ex)
            {
                throw new Exception($"Failed to initialize segment attribute names: {ex.Message}", ex);
            }
        }
    }
}
