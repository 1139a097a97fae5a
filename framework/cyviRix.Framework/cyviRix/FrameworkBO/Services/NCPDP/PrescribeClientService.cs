namespace cyviRix.FrameworkBO.Services.NCPDP
{
    /// <summary>
    /// The NCPDP e-prescribing client (missing framework class): constructed by the QRDA import, which
    /// calls none of its members.
    /// </summary>
    public class PrescribeClientService : IPrescribeClientService
    {
    }
}
