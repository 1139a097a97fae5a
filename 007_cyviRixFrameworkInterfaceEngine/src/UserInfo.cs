using System.Xml;

namespace cyviRix.Framework.InterfaceEngine
{
    /// <summary>
    /// Who the engine is at a partner's service: the AdvancedMD session (the usercontext element of
    /// its login reply) or the ActX client and partner credentials. (Missing class, written from
    /// its callers.)
    /// </summary>
    public class UserInfo
    {
        public UserInfo()
        {
        }

        public UserInfo(XmlElement userContext)
        {
            UserContext = userContext;
        }

        public XmlElement UserContext { get; private set; }
        public string EntityID { get; set; }
        public string EntitySecret { get; set; }
        public string PartnerID { get; set; }
        public string PartnerSecret { get; set; }
    }
}
