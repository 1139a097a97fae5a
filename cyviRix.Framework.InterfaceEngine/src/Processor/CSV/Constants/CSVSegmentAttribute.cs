namespace cyviRix.Framework.InterfaceEngine.Processor.CSV.Constants
{
    /// <summary>
    /// Attributes of a CSVSegment element: Name (see CSVSegmentAttribute_Name) and Header, the CSV
    /// column it is read from (missing class, written from its callers).
    /// </summary>
    public static class CSVSegmentAttribute
    {
        public const string Name = "Name";
        public const string Header = "Header";
    }
}
