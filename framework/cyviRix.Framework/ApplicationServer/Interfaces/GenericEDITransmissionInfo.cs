namespace ApplicationServer.Interfaces
{
    /// <summary>
    /// Names of the EDI transmission kinds sent through the Corepoint mailbox (missing application-server class,
    /// written from its callers).
    /// </summary>
    public static class GenericEDITransmissionInfo
    {
        public enum TransmissionType
        {
            MySubStance
        }
    }
}
