using System;
using System.Xml;
using cyviRix.Prm.BusinessObject;
using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.Util
{
    /// <summary>
    /// A person's extra external IDs, HL7IdMap rows of a map type (lost class, written from its callers): the
    /// partner mapping's PID ExtraId field names the map type in its MapType attribute (default "ExtraId").
    /// Changes stay in the object context for the caller to save.
    /// </summary>
    public class HL7IdMapExtraIdUtil
    {
        private readonly ObjectContext _objectContext;

        public HL7IdMapExtraIdUtil(ObjectContext objectContext)
        {
            _objectContext = objectContext;
        }

        public HL7IdMap FindByInternalId(string mapType, Guid internalUid)
        {
            return new HL7IdMapFactory(_objectContext).FindFirst("MapType = {0} AND InternalUid = {1}", mapType, internalUid);
        }

        public string GetMapTypeFromAttribute(XmlDocument fieldMapping)
        {
            XmlAttribute mapType = fieldMapping.SelectSingleNode("//HL7FieldMapping[@FieldName = 'ExtraId']/@MapType") as XmlAttribute;
            return mapType == null || string.IsNullOrEmpty(mapType.Value) ? "ExtraId" : mapType.Value;
        }

        /// <summary>
        /// Stores the person's ID of that type from the partner, replacing the one held before.
        /// </summary>
        public void SetExtraId(string mapType, Guid internalUid, Guid hl7PartnerUid, string externalId)
        {
            HL7IdMap idMap = new HL7IdMapFactory(_objectContext).FindFirst("MapType = {0} AND InternalUid = {1} AND HL7PartnerUid = {2}", mapType, internalUid, hl7PartnerUid);
            if (idMap == null)
            {
                idMap = new HL7IdMapFactory(_objectContext).CreateObject();
                idMap.MapType = mapType;
                idMap.InternalUid = internalUid;
                idMap.HL7PartnerUid = hl7PartnerUid;
            }
            idMap.ExternalId = externalId;
        }
    }
}
