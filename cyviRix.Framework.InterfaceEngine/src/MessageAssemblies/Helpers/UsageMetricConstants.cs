namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies.Helpers
{
    /// <summary>
    /// Names of the usage metrics the interface engine records (lost helper constants, written from
    /// their callers).
    /// </summary>
    public static class UsageMetricConstants
    {
        public const string RWT_CQM_ImportCalculate_Type = "RWT_CQM_ImportCalculate";
        public const string RWT_Success_SubType = "Success";
    }
}
