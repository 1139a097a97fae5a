using System.Xml;

namespace cyviRix.Framework.InterfaceEngine
{
    /// <summary>
    /// The AdvancedMD session the engine signed in to: the usercontext element of the login reply
    /// (missing class of the AdvancedMD listeners, written from their calls).
    /// </summary>
    public class UserInfo
    {
        public UserInfo(XmlElement userContext)
        {
            UserContext = userContext;
        }

        public XmlElement UserContext { get; private set; }
    }
}
