namespace cyviRix.FrameworkBO.Services.NCPDP
{
    /// <summary>
    /// The NCPDP e-prescribing client (missing framework interface): the QRDA import holds one but
    /// calls none of its members.
    /// </summary>
    public interface IPrescribeClientService
    {
    }
}
