using System.Xml;

namespace cyviRix.FrameworkBO.WebServices.RestClients.PointClickCare
{
    /// <summary>
    /// The PointClickCare partner's settings (missing framework class, written from its caller): from the
    /// integration partner's AdditionalOutboundXML, the Value (else Guid) of the Controls named Key, Secret,
    /// PointClickCareURL and FormattingModel; the facility and organisation are set per visit.
    /// </summary>
    public class PointClickCareIntegrationPartner
    {
        public PointClickCareIntegrationPartner(string additionalOutboundXml)
        {
            XmlDocument settings = new XmlDocument();
            if (!string.IsNullOrEmpty(additionalOutboundXml))
                settings.LoadXml(additionalOutboundXml);
            Key = Control(settings, "Key");
            Secret = Control(settings, "Secret");
            PointClickCareURL = Control(settings, "PointClickCareURL");
            FormattingModel = Control(settings, "FormattingModel");
        }

        public string Key { get; private set; }
        public string Secret { get; private set; }
        public string PointClickCareURL { get; private set; }
        public string FormattingModel { get; private set; }
        public string FacilityId { get; set; }
        public string OrganizationUid { get; set; }

        private static string Control(XmlDocument settings, string name)
        {
            XmlElement control = settings.SelectSingleNode("//Control[@Name='" + name + "']") as XmlElement;
            if (control == null)
                return null;
            return control.HasAttribute("Value") ? control.GetAttribute("Value") : control.GetAttribute("Guid");
        }
    }
}
