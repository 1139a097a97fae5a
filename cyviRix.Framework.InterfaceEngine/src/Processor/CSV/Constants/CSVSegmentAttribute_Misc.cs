namespace cyviRix.Framework.InterfaceEngine.Processor.CSV.Constants
{
    /// <summary>
    /// Settings are matched by this exact string, so renaming it changes lookup.
    /// </summary>
    public static class CSVSegmentAttribute_Misc
    {
        /// <summary>
        /// Column In CSV As Batch Name.
        /// </summary>
        public static readonly string IsColumnAsBatchName = "IsColumnAsBatchName";
    }
}
