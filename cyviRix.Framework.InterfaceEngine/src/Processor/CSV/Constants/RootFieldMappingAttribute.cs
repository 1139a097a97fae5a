namespace cyviRix.Framework.InterfaceEngine.Processor.CSV.Constants
{
    /// <summary>
    /// Attributes of the CSVFieldMapping root element of a CSV payment mapping (missing class,
    /// written from its callers).
    /// </summary>
    public static class RootFieldMappingAttribute
    {
        public const string Name = "Name";
        public const string Delimiter = "Delimiter";
        public const string IsSuperbillAutomated = "IsSuperbillAutomated";
    }
}
