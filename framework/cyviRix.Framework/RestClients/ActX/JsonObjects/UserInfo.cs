namespace RestClients.ActX.JsonObjects
{
    /// <summary>
    /// The ActX entity's and partner's credentials (missing framework class, written from its caller).
    /// </summary>
    public class UserInfo
    {
        public string EntityID { get; set; }
        public string EntitySecret { get; set; }
        public string PartnerID { get; set; }
        public string PartnerSecret { get; set; }
    }
}
