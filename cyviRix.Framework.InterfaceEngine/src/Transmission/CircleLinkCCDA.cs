/*
 * Sends the clinical document stored on an outbound transmission to the CircleLink service. Send
 * loads the transmission, its patient and the CircleLink integration partner from one object
 * context, and stops with an exception if the patient has not consented. It then reads the base
 * URL and credentials from the partner's outbound XML and builds the repository from them. A
 * provider is picked out of the document's serviceEvent performers and mapped to a JSON provider
 * record; the document and that record go to the repository's export, and a false result becomes
 * an exception.
 */
namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    using ApplicationServer.Interfaces;
    using Neo;
    using Neo.Core;
    using Framework.Interfaces;
    using cyviRix.Prm.BusinessObject;
    using RestClients.CircleLink;
    using System;
    using System.Xml;
    using RestClients.CircleLink.JsonObjects;
    using Address = RestClients.CircleLink.JsonObjects.Address;
    using Provider = RestClients.CircleLink.JsonObjects.Provider;

    public class CircleLinkCCDA : ICorepointSender
    {
        private string _baseUrl;
        /// <summary>
        /// Created anew on every Send from the partner options; ExportCCD uses it, so ExportCCD
        /// only works after Send has set it.
        /// </summary>
        private CircleLinkRepository circleLinkRepository;
        private string _username;
        private string _password;
        /// <summary>
        /// IDBContext for this object
        /// </summary>
        protected IDBContext _dbContext;

        public void Send(IDBContext dbContext, Guid transmissionOutboundUid)
        {
            using (ObjectContext dbObjectContext = dbContext.GetObjectContext("CircleLinkCCDA"))
            {
                var faxOutboundFactory = new TransmissionOutboundFactory(dbObjectContext);
                var faxOutbound = faxOutboundFactory.FindUnique("TransmissionOutboundUid={0}", transmissionOutboundUid);
                var personFactory = new PersonFactory(dbObjectContext);
                var person = personFactory.FindFirst("PersonUid={0}", faxOutbound.PatientUid);
                var integrationPartnerfactory = new ListIntegrationPartnerFactory(dbObjectContext);
                var integrationPartner = integrationPartnerfactory.FindUnique("IntegrationPartnerUid={0}", SystemGuid.ListIntegrationPartnerCircleLinkUid);

                // The consent check comes before any options are read or any network call is made,
                // so a patient without consent never reaches CircleLink.
                bool hasConsented = person.HasConsented(integrationPartner);
                if (!hasConsented)
                {
                    throw new Exception("Missing patient consent. Patient must consent to send patient information.");
                }

                var options = new XmlDocument();
                // The options are parsed from the partner row; GetMessageOptionValue then reads
                // baseUrl, userName and password as attributes of the root element or of its child
                // carrying PartnerName.
                options.LoadXml(integrationPartner.AdditionalOutboundXML);

                _baseUrl = GetMessageOptionValue(options, "baseUrl");
                _username = GetMessageOptionValue(options, "userName");
                _password = GetMessageOptionValue(options, "password");
                circleLinkRepository = new CircleLinkRepository(_baseUrl, _username, _password);

                Person provider = null;


                // This may be null when the document names no matching performer; the export then
                // goes out with no provider record.
                provider = getProviderFromCCD(personFactory, faxOutbound.RawMessage);
                bool result = ExportCCD(faxOutbound.RawMessage, provider);
                if (!result)
                {
                    throw new Exception("CircleLink did not accept the clinical summary document.");
                }
            }
        }

        public void UpdateForeignObjectsForFailure(IDBContext dbContext, Guid transmissionOutboundUid, Exception exception)
        {
        }

        public void UpdateForeignObjectsForSuccess(IDBContext dbContext, Guid transmissionOutboundUid)
        {
            
        }

        /// <summary>
        /// Walks ClinicalDocument, then documentationOf, then serviceEvent, taking the first child
        /// element with each name, and returns null if any step is missing. Only the first
        /// performer whose functionCode has code "CCM" is used. The root attribute of its
        /// assignedEntity/id is the value passed to the PersonUid lookup.
        /// </summary>
        private Person getProviderFromCCD(PersonFactory pf, string CCD)
        {
            Person provider = null;
            string providerNPI = "";
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(CCD);
            XmlNode node = doc["ClinicalDocument"];
            if (node != null)
                node = node["documentationOf"];
            if (node != null)
                node = node["serviceEvent"];
            if (node == null)
                return null;

            XmlNodeList nodes = node.ChildNodes;
            foreach (XmlNode attrNode in nodes)
            {
                if (attrNode.Name == "performer")
                {
                    XmlNode funcCodeNode = attrNode["functionCode"];
                    // A missing functionCode element gives null here, so that performer is
                    // skipped.
                    string code = GetMessageOptionValue(funcCodeNode, "code");
                    if (code == "CCM")
                    {
                        XmlNode assignedEntity = attrNode["assignedEntity"];
                        assignedEntity = assignedEntity != null ? assignedEntity["id"] : null;
                        providerNPI = GetMessageOptionValue(assignedEntity, "root");
                        break;
                    }
                }
            }
            if (string.IsNullOrEmpty(providerNPI))
                return null;

            provider = pf.FindUnique("PersonUid={0}", providerNPI);
            return provider;
        }

        private bool ExportCCD(string xmlMessage, Person provider)
        {

            Provider prvJSON = null;

            if (provider != null)
            {
                // The first practice settings row found supplies the clinic name sent with the
                // provider.
                PracticeSettings practiceSettings = new PracticeSettingsFactory(provider.Context).FindFirst("PracticeSettingsUid != {0}", null);

                prvJSON = new Provider()
                {
                    providerId = provider.PersonUid.ToString(),
                    lastName = provider.LastName,
                    firstName = provider.FirstName,
                    phone = provider.Phone1.PhoneNumber,
                    address = new Address()
                    {
                        line1 = provider.Address1.Address1,
                        line2 = provider.Address1.Address2,
                        city = provider.Address1.City,
                        state = provider.Address1.State,
                        zip = provider.Address1.Zip
                    },
                    clinic = practiceSettings.Name
                };
            }

            // prvJSON stays null when no provider was found, and only the document is exported.
            return circleLinkRepository.ExportCCD(xmlMessage, prvJSON);
        }

        /// <summary>
        /// Returns null for a null node or an absent attribute. It prefers a child element with a
        /// PartnerName attribute, falls back to the node itself, and steps from a document node to
        /// its first child. For example, with options parsed from an Options root element that has
        /// a baseUrl attribute and no PartnerName child, the document steps to Options, and its
        /// baseUrl value is returned.
        /// </summary>
        private string GetMessageOptionValue(XmlNode xMapping, string optionName)
        {
            if (xMapping == null)
            {
                return null;
            }
            XmlNode node = xMapping.SelectSingleNode("*[@PartnerName]");
            if (node == null)
            {
                node = xMapping;
            }
            if (node.NodeType == XmlNodeType.Document)
            {
                node = node.FirstChild;
            }
            if (node.Attributes != null && node.Attributes[optionName] != null)
            {
                return node.Attributes[optionName].Value;
            }
            return null;
        }
    }
}
