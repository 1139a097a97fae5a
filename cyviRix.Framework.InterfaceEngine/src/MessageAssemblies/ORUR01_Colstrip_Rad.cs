namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// Colstrip radiology results (lost 007 class): the diagnostic-imaging reports ORUR01_EMDEON
    /// hands over (messages carrying "|H_Dx|"), filed by the radiology flow as it is.
    /// </summary>
    public class ORUR01_Colstrip_Rad : ORU_Rad
    {
    }
}
