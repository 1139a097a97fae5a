/*
 * Builds outgoing HL7 messages as XML and supplies the lookup and clean-up helpers that derived
 * processors use when they consume incoming messages. GenerateMessage loads the action-type row,
 * and CreateSegments reads that row's partner field-mapping XML to build one segment object per
 * HL7Segment type. GetSegmentContents then wraps each segment's output in a root element named
 * from the message type and event. Patient lookup runs as a cascade: an id already on the
 * HL7Message, then ExternalID (active rows, then inactive), then a matching-pair query whose
 * candidates CheckForMatchingPair scores against MINIMUM_SCORE_FOR_MATCH. Instance lookups share
 * _objContext, so GenerateMessage or SetObjectContext must run before any FindPatient-style call;
 * the static helpers normalise dates, SSNs, MRNs and phone numbers and resolve providers and
 * service sites.
 */
using log4net;
using Neo.Core;
using Neo.Core.Qualifiers;
using Neo.Framework;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Xml;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments;
using cyviRix.Framework.Util;
using ApplicationServer.Interfaces;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// Holds the state for one message at a time: GenerateMessage clears the segments, context and
    /// action-type row before it rebuilds them, so one instance should not serve two messages at
    /// once.
    /// </summary>
    public class ProcessorMessageBase : CommonBase
    {
        /// <summary>
        /// Used by FindPatientWithMRNOnlyOption and FindPatientByIndividualField to record
        /// HL7InterfaceException entries against the consumed message.
        /// </summary>
        public LogError logErrors = new LogError();
        protected ILog logger = Logging.MyLogger;
        /// <summary>
        /// Context for every instance lookup. It stays null until GenerateMessage or
        /// SetObjectContext sets it, and FindPatient and FindOrCreatePatient throw while it is
        /// null.
        /// </summary>
        protected ObjectContext _objContext = null;
        /// <summary>
        /// Filled by CreateSegments in mapping-document order and emptied by Clear; this order is
        /// the order of the segments in the generated XML.
        /// </summary>
        protected List<SegmentBase> _segments = new List<SegmentBase>();
        /// <summary>
        /// Together with _messageEvent, copied from the partner message by GenerateMessage; the two
        /// are joined with no separator to name the root element.
        /// </summary>
        protected string _messageType = "";
        protected string _messageEvent = "";
        /// <summary>
        /// Action-type row loaded by GenerateMessage. CreateSegments reads its partner message's
        /// mapping table, so it must be set before segments are built.
        /// </summary>
        protected HL7ActionTypeObject _ato = null;
        /// <summary>
        /// Passed unchanged to every segment constructor in CreateSegments; this class reads it but
        /// does not assign it.
        /// </summary>
        protected Segments.HL7FieldData.HL7MessageType _myMessageType;
        /// <summary>
        /// Returned by GenerateMessage instead of XML when a segment raises NoDataFoundException,
        /// so a caller can tell "nothing to send" apart from a real message.
        /// </summary>
        public const string DO_NOT_PROCESS = "DO_NOT_PROCESS";

        /// <summary>
        /// CheckForMatchingPair accepts a candidate when its score is at least this value. With 2,
        /// a matching SSN (1) plus both names (0.5 each) passes, but the two names alone (1.0) do
        /// not.
        /// </summary>
        public double MINIMUM_SCORE_FOR_MATCH = 2;

        public List<Guid> SuperbillProceduresGenerated
        {
            get
            {
                // Null when no segments have been built, for example before GenerateMessage runs
                // or when the mapping table was empty.
                if (this._segments == null || this._segments.Count == 0)
                {
                    return null;
                }

                // The first segment named FT1 supplies the result; if no segment has that name the
                // loop ends and null is returned.
                foreach (SegmentBase segment in this._segments)
                {
                    if (segment.SegmentName == "FT1")
                    {
                        //there is only 1, so just find it and return!
                        FT1 ft1 = segment as FT1;
                        return ft1.SuperbillProceduresGenerated;
                    }
                }
                return null;
            }
        }


        ///// <summary>
        ///// Searches for matching provider object based on ExternalID or NPI value.
        ///// </summary>
        ///// <param name="objContext"></param>
        ///// <param name="ListClaimFormatValueTypeName">ListClaimFormatValueType.Name</param>
        ///// <param name="providerIDValue">ExternalID or NPI</param>
        ///// <returns></returns>
        public static ViewProvider FindProvider(ObjectContext objContext, string ListClaimFormatValueTypeName, string providerIDValue)
        {
            // The type name must match an active ListClaimFormatValueType; when none matches,
            // matchedValue stays null and the method returns null without searching values.
            ListClaimFormatValueType matchedType = (new ListClaimFormatValueTypeFactory(objContext)).FindFirst("Inactive = 0 AND Name = {0}", ListClaimFormatValueTypeName);
            ClaimFormatValue matchedValue = null;
            if (matchedType != null)
            {
                // Takes the first value row of that type whose Value equals the given id. When
                // several providers share the id, FindFirst decides which one is used.
                matchedValue = (new ClaimFormatValueFactory(objContext)).FindFirst("ClaimFormatValueTypeUid = {0} And Value = {1}",
                                                                                    matchedType.ClaimFormatValueTypeUid, providerIDValue);
            }
            if (matchedValue != null)
            {
                Guid providerUid = matchedValue.ProviderUid;
                ViewProvider provider = new ViewProviderFactory(objContext).FindObject(matchedValue.ProviderUid);
                return provider;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Delegates with a null message, so the lookup starts at the map table rather than at a
        /// provider id already stored on a message.
        /// </summary>
        public static ViewProvider FindProvider(ObjectContext objContext, Guid hl7PartnerUid, string externalId)
        {
            return FindProvider(objContext, hl7PartnerUid, externalId, null);
        }

        /// <summary>
        /// Tries, in order: the provider already on the HL7Message, the partner map entry, a value
        /// stored under one fixed claim-format type id, an active user among the "Provider NPI"
        /// values, and then the first NPI value whatever its state. Null means every step failed.
        /// </summary>
        public static ViewProvider FindProvider(ObjectContext objContext, Guid hl7PartnerUid, string externalId, HL7Message hl7Message)
        {
            Guid providerUid = System.Guid.Empty;
            if (hl7Message != null)
            {
                providerUid = ProcessorMessageBase.FindProvider(hl7Message);
                // A provider uid on the message is trusted directly; the loaded object is returned
                // even if FindObject finds nothing for it.
                if (providerUid != System.Guid.Empty)
                {
                    ViewProvider pTemp = new ViewProviderFactory(objContext).FindObject(providerUid);
                    return pTemp;
                }
            }

            // Reached only with an empty uid, because a non-empty uid has already returned above.
            if (providerUid == System.Guid.Empty)
            {
                // The stored procedure looks up partner-specific Provider map entries for the
                // external id; when it returns several rows, the first is used.
                IEntityObjectList<ViewProvider> vpList = new ViewProviderFactory(objContext).FetchEntityList("Hl7FindInternalMapEntry", new object[] { "@Hl7PartnerUid", hl7PartnerUid, "@MapType", "Provider", "@ExternalId", externalId });
                if (vpList.Count > 0)
                {

                    return vpList[0];
                }

                // maybe its just in there is no QD Datastore
                ClaimFormatValue matchedValue = (new ClaimFormatValueFactory(objContext)).FindFirst("ClaimFormatValueTypeUid = {0} And Value = {1}",
                                                                                    new Guid("BE3AAE71-5565-4EDC-A166-3D7B688548B9"), externalId);
                // A value stored under the fixed claim-format type id resolves straight to its
                // provider, with no active-user check.
                if (matchedValue != null)
                {
                    ViewProvider vp = new ViewProviderFactory(objContext).FindObject(matchedValue.ProviderUid);
                    return vp;
                }
                else
                {
                    ListClaimFormatValueType matchedType = (new ListClaimFormatValueTypeFactory(objContext)).FindFirst("Inactive = 0 AND Name = {0}", "Provider NPI");
                    // Collects every NPI value equal to the id so that an active user can be
                    // preferred over whichever row comes first.
                    IEntityObjectList<ClaimFormatValue> matchedValueList = (new ClaimFormatValueFactory(objContext)).Find("ClaimFormatValueTypeUid = {0} And Value = {1}",
                                                                                     matchedType.ClaimFormatValueTypeUid, externalId);

                    // The first NPI match is kept as a fallback for when no provider in the list
                    // is an active user.
                    matchedValue = (new ClaimFormatValueFactory(objContext)).FindFirst("ClaimFormatValueTypeUid = {0} And Value = {1}",
                                                                                       matchedType.ClaimFormatValueTypeUid, externalId);


                    foreach (ClaimFormatValue claimFormat in matchedValueList)
                    {
                        ViewProvider vp = new ViewProviderFactory(objContext).FindObject(claimFormat.ProviderUid);
                        // For example, if two providers share an NPI and the first is not an
                        // active user, the loop skips it and returns the second.
                        if (vp != null && vp.IsActiveUser == 1)
                        {
                            return vp;
                        }

                    }
                    // Fallback: returns the first NPI match even when that provider is not an
                    // active user.
                    if (matchedValue != null)
                    {
                        ViewProvider vp = new ViewProviderFactory(objContext).FindObject(matchedValue.ProviderUid);
                        return vp;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Wraps FindProviderUid: Guid.Empty becomes null, and any other uid is loaded with
        /// FindUnique on ProviderUid.
        /// </summary>
        public static Provider FindProvider(ObjectContext objectContext, Guid hl7PartnerUid, string externalId, string firstName = null, string lastName = null)
        {
            Guid providerUid = FindProviderUid(objectContext, hl7PartnerUid, externalId, firstName, lastName);
            if (providerUid != Guid.Empty)
                return new ProviderFactory(objectContext).FindUnique("ProviderUid = {0}", providerUid);
            else
                return null;
        }

        /// <summary>
        /// Cascade that returns the first unambiguous hit: a single partner map entry, a single
        /// active provider with the ExternalID, the first HL7IdMap row, the first UPIN value, then
        /// NPI values, and finally a first/last name filter applied to the ambiguous lists.
        /// Guid.Empty means no match.
        /// </summary>
        public static Guid FindProviderUid(ObjectContext objectContext, Guid hl7PartnerUid, string externalId, string firstName = null, string lastName = null)
        {
            IEntityObjectList<ViewProvider> vpList = new ViewProviderFactory(objectContext)
                .FetchEntityList("Hl7FindInternalMapEntry", new object[] { "@MapType", "Provider", "@Hl7PartnerUid", hl7PartnerUid, "@ExternalId", externalId });
            // Only an exact single hit is accepted here; a list with several rows is kept for the
            // name filter at the end.
            if (vpList.Count == 1)
                return vpList[0].PersonUid;

            // Also kept for the final name tie-break when more than one active provider shares
            // this ExternalID.
            IEntityObjectList<ViewProvider> providersByExtId = new ViewProviderFactory(objectContext).Find("ExternalID = {0} AND Inactive = 0", externalId);
            if (providersByExtId.Count == 1)
                return providersByExtId[0].PersonUid;

            // If not found yet, see if it is in the HL7IdMap table
            IEntityObjectList<HL7IdMap> hl7IdMapList = new HL7IdMapFactory(objectContext).Find("MapType = 'Provider' AND Hl7PartnerUid = {0} AND ExternalId = {1}",
                                                                                            hl7PartnerUid, externalId);
            // The first HL7IdMap row wins even when the partner has several rows for the same
            // external id.
            if (hl7IdMapList.Count > 0)
                return hl7IdMapList[0].InternalUid;

            // Else see if they are in the ClaimFormatValues Table
            ClaimFormatValueFactory cfvFactory = new ClaimFormatValueFactory(objectContext);

            // UPIN values are taken on the first match, with no check on whether the provider is
            // active or a billing provider.
            IEntityObjectList<ClaimFormatValue> cfvList = cfvFactory.Find("Value = {0} AND ClaimFormatValueTypeUid = {1}",
                                                                            externalId, SystemGuid.UPINClaimFormatValueTypeUid);
            if (cfvList.Count > 0)
                return cfvList[0].ProviderUid;

            // Else, One last place to look - Provider NPIs
            cfvList = cfvFactory.Find("Value = {0} AND ClaimFormatValueTypeUid = {1}",
                                                                            externalId, SystemGuid.NPIClaimFormatValueTypeUid);

            // With several NPI rows the result of ValidateProviderNPI is returned as it is, so an
            // Empty result there also skips the name fallback below.
            if (cfvList.Count > 1)
            {
                Guid validProviderUid = ValidateProviderNPI(objectContext, externalId, cfvList);
                return validProviderUid;
            }
            else if (cfvList.Count == 1)
            {
                return cfvList[0].ProviderUid;
            }

            // Last case: Try to match on firstname lastname if they were sent
            if (firstName != null && lastName != null)
            {
                // Only lists with more than one entry are narrowed; an empty list stays empty and
                // cannot produce a match.
                if (providersByExtId.Count > 1)
                {
                    //If we have more than one provider with that external id, filter on the last and first name
                    providersByExtId = providersByExtId.Find("FirstName = {0} AND LastName = {1}", firstName, lastName);
                }

                if (providersByExtId.Count == 1)
                    return providersByExtId[0].PersonUid;

                // The map-table list from the first query gets the same treatment once the
                // ExternalID list has failed to yield exactly one provider.
                if (vpList.Count > 1)
                {
                    //If we have more than one provider from the map table, filter on the last and first name
                    vpList = vpList.Find("FirstName = {0} AND LastName = {1}", firstName, lastName);
                }

                if (vpList.Count == 1)
                    return vpList[0].PersonUid;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Walks the NPI rows in list order and returns the first provider that is a billing
        /// provider and not inactive; Guid.Empty if none qualifies.
        /// </summary>
        private static Guid ValidateProviderNPI(ObjectContext objectContext, string externalId, IEntityObjectList<ClaimFormatValue> providerListByNPI)
        {
            ProviderFactory pfactory = new ProviderFactory(objectContext);
            foreach (ClaimFormatValue cfv in providerListByNPI)
            {
                Provider provider = pfactory.FindFirst("PersonUid = {0}", cfv.ProviderUid);
                if (provider != null && provider.IsBillingProvider && !provider.Inactive)
                    return provider.PersonUid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Returns the provider uid already stored on the message, or Guid.Empty when none is set;
        /// callers treat Empty as "keep searching".
        /// </summary>
        public static Guid FindProvider(HL7Message message)
        {
            if (message.ProviderUid != System.Guid.Empty)
            {
                return message.ProviderUid;
            }
            else
            {
                return System.Guid.Empty;
            }
        }

        /// <summary>
        /// Delegates with a null message, so only the partner map table is consulted.
        /// </summary>
        public static ListServiceSite FindServiceSite(ObjectContext objContext, Guid hl7PartnerUid, string externalId)
        {
            return FindServiceSite(objContext, hl7PartnerUid, externalId, null);
        }

        /// <summary>
        /// Uses a service-site uid stored on the message first, then the partner's ServiceSite map
        /// entry (first row wins); returns null when neither yields a uid.
        /// </summary>
        public static ListServiceSite FindServiceSite(ObjectContext objContext, Guid hl7PartnerUid, string externalId, HL7Message hl7Message)
        {
            Guid serviceSiteUid = System.Guid.Empty;
            if (hl7Message != null)
            {
                serviceSiteUid = ProcessorMessageBase.FindServiceSite(hl7Message);
                if (serviceSiteUid != System.Guid.Empty)
                {
                    ListServiceSite pTemp = new ListServiceSiteFactory(objContext).FindObject(serviceSiteUid);
                    return pTemp;
                }
            }

            if (serviceSiteUid == System.Guid.Empty)
            {
                IEntityObjectList<ListServiceSite> ssList = new ListServiceSiteFactory(objContext).FetchEntityList("Hl7FindInternalMapEntry", new object[] { "@Hl7PartnerUid", hl7PartnerUid, "@MapType", "ServiceSite", "@ExternalId", externalId });
                if (ssList.Count > 0)
                {

                    return ssList[0];
                }
            }
            return null;
        }

        /// <summary>
        /// Runs in a fixed order: reset, set the context, fetch config, load the action-type row,
        /// copy type and event, build segments, render. Returns the XML string or DO_NOT_PROCESS,
        /// and throws when the action-type row is missing.
        /// </summary>
        public virtual string GenerateMessage(ObjectContext incomingObjectContext, MessageXmlDefinition messageXmlDefinition, Guid objectUid, string objectType, string actionType, string messageContextXML, Guid hL7ActionTypeObjectUid)
        {
            // Clearing first keeps segments from a previous call on the same instance out of this
            // message.
            Clear();
            _objContext = incomingObjectContext;
            Console.WriteLine("$$$$$$$$$ ProcessorMessageBase.GenerateMessage called : " + objectUid.ToString() + " " + objectType + " " + actionType);

            // The returned list is not kept; only the fetch made through the context matters
            // before the row is looked up below.
            _objContext.FetchEntityList("HL7FetchConfig", new object[] { "@HL7ActionTypeObjectUid", hL7ActionTypeObjectUid.ToString() });
            _ato = (new HL7ActionTypeObjectFactory(_objContext)).FindUnique("HL7ActionTypeObjectUid = {0}", hL7ActionTypeObjectUid);
            if (_ato == null)
            {
                throw GenericFunctions.GenerateException("HL7ActionTypeObject row not found", "ProcessorMessageBase.GenerateMessage");
            }
            // Type and event name the root element; for example, type "ADT" and event "A08"
            // produce <ADTA08>...</ADTA08>.
            this._messageType = _ato.HL7PartnerMessage.MessageType;
            this._messageEvent = _ato.HL7PartnerMessage.MessageEvent;

            if (_ato.ActionType.Equals("InsertPatient") && _ato.ObjectType.Equals("Visit"))
            {
                VisitFactory vFactory = new VisitFactory(_objContext);
                Visit visit = vFactory.FindUnique("VisitUid={0}", _ato.ObjectUid);
                Patient Patients = (new PatientFactory(_objContext)).FindObject(visit.PatientUid);
            }
            CreateSegments();
            string retVal = "";
            try
            {
                // A NoDataFoundException from any one segment abandons the whole message, and
                // output already built by earlier segments is discarded.
                retVal = GetSegmentContents(_ato.HL7ActionTypeObjectUid).ToString();
            }
            catch (NoDataFoundException)
            {
                return DO_NOT_PROCESS;
            }
            return retVal;
        }

        /// <summary>
        /// CreateSegments - Create all the segments that are needed for this ActionType
        /// transaction.    This method is only called once per HL7ActionTypeObjectUid.
        /// </summary>
        protected void CreateSegments()
        {
            // With no mapping table no segments are built, so GetSegmentContents renders only an
            // empty root element.
            if (_ato.HL7PartnerMessage.FieldMappingTable == null || _ato.HL7PartnerMessage.FieldMappingTable == "")
            {
                ILog log = Logging.MyLogger;
                log.Debug("CreateSegments called with null or empty FieldMappingTable");
                return;
            }

            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(_ato.HL7PartnerMessage.FieldMappingTable);
            xDoc.PreserveWhitespace = false;
            XmlNode root = xDoc.DocumentElement;
            // Selects every HL7Segment type attribute anywhere in the document, in document order,
            // which fixes the order of segments in the output.
            XmlNodeList segmentNames = root.SelectNodes("//HL7Segment/@type");
            List<string> segmentsToSkip = new List<string>();
            // SegmentsToSkip is an optional comma-separated attribute on the root element; for
            // example, "PV1,NK1" leaves out both segments.
            if (root.Attributes["SegmentsToSkip"] != null)
            {
                segmentsToSkip = root.Attributes["SegmentsToSkip"].Value.Split(',').ToList();
            }

            foreach (XmlNode xNode in segmentNames)
            {
                // MSH is skipped in any letter case because the segment code produces it itself.
                if (xNode.Value.Equals("MSH", StringComparison.OrdinalIgnoreCase))
                {  // MSH is created automatically
                    continue;
                }

                if (segmentsToSkip.Any())
                {
                    //Loop over the values so we find the match even if the user doesn't have the exact same casing
                    bool shouldSkip = false;
                    foreach (string segment in segmentsToSkip)
                    {
                        shouldSkip = xNode.Value.Equals(segment, StringComparison.OrdinalIgnoreCase);
                        if (shouldSkip)
                            break;
                    }
                    if (shouldSkip)
                        continue;
                }

                // The segment name is looked up as a class in the Segments namespace; a name with
                // no class falls back to GenericSegment.
                Type atpType = FindSegmentType(xNode.Value);
                // Gives the segment its field definitions: the first HL7Segment element whose type
                // attribute equals this name.
                XmlNode fieldsAreHere = root.SelectSingleNode("//HL7Segment[@type = '" + xNode.Value + "']");
                if (atpType != null)
                {
                    // The segment class needs a constructor taking the message type and the
                    // XmlNode; Activator.CreateInstance throws MissingMethodException when none
                    // fits.
                    this._segments.Add((SegmentBase)Activator.CreateInstance(atpType, this._myMessageType, fieldsAreHere));
                }
                else
                {
                    this._segments.Add(new GenericSegment(xNode.Value, this._myMessageType, fieldsAreHere));
                }
            }

        }

        /// <summary>
        /// GetSegmentContents - Call the GenerateMessage method for all of the
        /// Segments that the Processing Class needs to implement this actionType.
        /// </summary>
        /// <param name="HL7ActionTypeObjectUid"></param>
        /// <returns></returns>
        private StringBuilder GetSegmentContents(Guid HL7ActionTypeObjectUid)
        {
            StringBuilder sb = new StringBuilder();

            // The opening tag joins type and event with no separator, and the closing tag below
            // mirrors it exactly.
            sb.AppendFormat("<{0}{1}>", this._messageType, this._messageEvent);

            // Each segment renders itself against the shared context and action-type uid, and its
            // output is appended in list order.
            foreach (IInterfaceSegment seg in this._segments)
            {
                sb.Append(seg.GenerateMessage(this._objContext, HL7ActionTypeObjectUid));
            }

            sb.AppendFormat("</{0}{1}>", this._messageType, this._messageEvent);
            Console.WriteLine(sb.ToString());
            return sb;
        }

        private Type FindSegmentType(string typeName)
        {
            // Type.GetType with throwOnError false and ignoreCase true returns null instead of
            // throwing, and matches names such as "pv1". An unqualified name is searched only in
            // the calling assembly and the core library.
            string myType = string.Format("cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.{0}", typeName);
            Type retVal = Type.GetType(myType, false, true);
            if (retVal == null)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("Segment Type {0} not found", myType);
                logger.Debug(sb);
            }
            return retVal;
        }

        /// <summary>
        /// Resets the per-message state. _messageType and _messageEvent are not cleared here but
        /// are overwritten later in GenerateMessage.
        /// </summary>
        private void Clear()
        {
            this._segments.Clear();
            this._objContext = null;
            this._ato = null;
        }

        /// <summary>
        /// With no xPath the given node itself is read. A missing node or empty inner text gives ""
        /// rather than null.
        /// </summary>
        protected string GetNodeInnerText(XmlNode fragmentToSearch, string xPath = null)
        {
            string innerText = "";

            XmlNode selectedNode = null;
            if (string.IsNullOrEmpty(xPath))
            {
                selectedNode = fragmentToSearch;
            }
            else
            {
                selectedNode = fragmentToSearch.SelectSingleNode(xPath);
            }

            if (selectedNode != null)
            {
                if (!string.IsNullOrEmpty(selectedNode.InnerText))
                {
                    innerText = selectedNode.InnerText;
                }
            }

            return innerText;

        }

        /// <summary>
        /// Tries active sites by ExternalID, then active sites by name, then the partner's
        /// HL7IdMap. Ambiguity at any stage throws instead of picking one, and Guid.Empty means
        /// nothing matched.
        /// </summary>
        public Guid FindServiceSiteGuid(ObjectContext objectContext, string serviceSiteId, string serviceSiteName, Guid HL7PartnerUid)
        {
            //Try external ID first
            IEntityObjectList<ListServiceSite> ssList = new ListServiceSiteFactory(objectContext).Find("ExternalID = {0} AND Inactive = 0", serviceSiteId);
            // Two active sites sharing an ExternalID raise an exception rather than silently
            // choosing one.
            if (ssList.Count > 1)
            {
                throw new Exception(string.Format("Multiple ServiceSites found with ExternalID = '{0}'", serviceSiteId));
            }
            else if (ssList.Count == 1)
            {
                return ssList[0].ServiceSiteUid;
            }

            //Try name next
            ssList = new ListServiceSiteFactory(objectContext).Find("Name = {0} AND Inactive = 0", serviceSiteName);
            if (ssList.Count > 1)
            {
                throw new Exception(string.Format("Multiple ServiceSites found with Name = '{0}'", serviceSiteName));
            }
            else if (ssList.Count == 1)
            {
                return ssList[0].ServiceSiteUid;
            }

            //Now try HL7IdMap table
            IEntityObjectList<HL7IdMap> hl7IdMapList = new HL7IdMapFactory(objectContext).Find("HL7PartnerUid = {0} AND ExternalId={1} AND MapType='ServiceSite'", HL7PartnerUid, serviceSiteId);
            // The map-table stage is partner-specific and has no Inactive filter.
            if (hl7IdMapList.Count > 1)
            {
                throw new Exception(string.Format("Multiple ServiceSites found with ExternalID = '{0}'", serviceSiteId));
            }
            else if (hl7IdMapList.Count > 0)
            {
                return hl7IdMapList[0].InternalUid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Normalises an HL7 date to "yyyy-MM-dd 12:00:00". For example, a 14-digit yyyyMMddHHmmss
        /// value keeps its first 8 digits, gets dashes after the year and month, and has noon
        /// appended.
        /// </summary>
        public static string CleanDateOnlyField(string rawDate)
        {
            if (rawDate == null) return "";
            rawDate = rawDate.Trim();
            // Null, blank and all-zero values such as "00000000" all become "", so placeholder
            // dates are never stored.
            if (rawDate == "" || rawDate.Trim('0') == "")
            {
                return "";
            }
            else
            {
                string retDate = null;
                // Any value longer than 10 characters is assumed to start with yyyyMMdd;
                // everything after the first 8 characters is dropped.
                if (rawDate.Length > 10)
                {
                    retDate = rawDate.Substring(0, 8);
                    retDate = retDate.Insert(4, "-").Insert(7, "-");
                    retDate += " 12:00:00";
                }
                else if (rawDate.Length == 10) //yyyy-mm-dd
                {
                    retDate = rawDate + " 12:00:00";
                }
                else if (rawDate.Length == 8) //yyyymmdd
                {
                    retDate = rawDate.Insert(4, "-").Insert(7, "-");
                    retDate += " 12:00:00";
                }
                else
                    retDate = rawDate + " 12:00:00";
                // A result that does not parse, or falls before 1753, is turned into "".
                CheckDateParse(ref retDate);
                return retDate;
            }
        }

        /// <summary>
        /// The PhoneType attribute supplies the type, defaulting to "Home". When a PhoneDelimiter
        /// attribute is set and the number contains it, the second piece overrides; for example,
        /// delimiter "^" and "number^Work" give "Work".
        /// </summary>
        public static string GetPhoneType(string sPhoneNumber, System.Xml.XmlDocument xField, string xPath)
        {
            string sPhoneType = "";
            char[] phoneDelimiters = new char[0];

            string[] phoneSegments = null;
            // Get Phone Type from Phone Type if provided in field mapping
            XmlElement fieldMapping = (XmlElement)xField.SelectSingleNode(xPath);
            if (fieldMapping != null)
            {
                phoneDelimiters = fieldMapping.GetAttribute("PhoneDelimiter").ToCharArray();
                sPhoneType = fieldMapping.GetAttribute("PhoneType").ToString();
            }


            if (sPhoneType == "")
            {
                sPhoneType = "Home";
            }

            if (phoneDelimiters.Length != 0)
            {
                // Only the first character of the PhoneDelimiter attribute is used as the
                // separator.
                phoneSegments = sPhoneNumber.Split(phoneDelimiters[0]);
            }
            // override here
            if (phoneSegments != null && phoneSegments.Length > 1)
            {
                sPhoneType = phoneSegments[1].ToString();
            }

            return sPhoneType;
        }

        /// <summary>
        /// Trims whitespace; an MRN of only zeros becomes "", while leading zeros on any other MRN
        /// are kept.
        /// </summary>
        public static void CleanMRN(ref string mrn)
        {
            mrn = mrn.Trim();
            string mrnTrim = mrn.Trim('0');
            if (string.IsNullOrEmpty(mrnTrim))
            {
                //all zeros - nullify
                mrn = "";
            }

        }

        /// <summary>
        /// Keeps only digits, then blanks known placeholder sequences, a 000 area, a single
        /// repeated digit, any length other than 9, and strings of only 0s and 9s. Whatever
        /// survives is formatted AAA-GG-SSSS.
        /// </summary>
        public static void CleanSSN(ref string ssn)
        {
            char[] characters = ssn.ToCharArray();
            StringBuilder sb = new StringBuilder();
            foreach (var ch in characters)
            {
                if (Char.IsDigit(ch))
                    sb.Append(ch);
            }
            ssn = sb.ToString();

            if (ssn == "123456789" || ssn == "987654321" || ssn == "321321321" || ssn == "123123123" || ssn == "010101010")
            {
                ssn = "";
                return;
            }

            // An area number of 000 is treated as invalid, so the value is blanked.
            if (ssn.Length > 2 && ssn.Substring(0, 3) == "000")
            {
                ssn = "";
                return;
            }

            string trimAll = "";
            // Trimming each digit in turn empties a string made of one repeated digit, such as
            // "111111111", which is then blanked; an empty input also ends here as "".
            for (int i = 0; i <= 9; i++)
            {
                trimAll = ssn.Trim(i.ToString()[0]);
                if (trimAll == "")
                {
                    ssn = "";
                    return;
                }
            }

            // string of length is not 9 is not an ssn
            if (ssn.Length != 9)
            {
                ssn = "";
                return;
            }

            string sTemp = ssn;
            // A value with no digit from 1 to 8 consists only of 0s and 9s, for example
            // "900090009", and is blanked.
            if (!(sTemp.Contains("1") || sTemp.Contains("2") || sTemp.Contains("3") || sTemp.Contains("4") || sTemp.Contains("5") || sTemp.Contains("6") || sTemp.Contains("7") || sTemp.Contains("8")))
            {
                ssn = "";
                return;
            }

            // Format SSN
            ssn = ssn.Insert(5, "-");
            // Inserting at 5 before 3 keeps the first position unshifted: "AAAGGSSSS" becomes
            // "AAAGG-SSSS" and then "AAA-GG-SSSS".
            ssn = ssn.Insert(3, "-");
        }

        /// <summary>
        /// Counterpart of GetPhoneType: with a PhoneDelimiter attribute, "number^Work" gives
        /// "number"; without one the input is returned unchanged.
        /// </summary>
        public static string GetPhoneNumber(string sPhoneNumber, System.Xml.XmlDocument xField, string xPath)
        {
            char[] phoneDelimiters = new char[0];

            string[] phoneSegments = null;
            // Get Phone Type from Phone Type if provided in field mapping
            XmlElement fieldMapping = (XmlElement)xField.SelectSingleNode(xPath);
            if (fieldMapping != null)
            {
                phoneDelimiters = fieldMapping.GetAttribute("PhoneDelimiter").ToCharArray();
            }


            if (phoneDelimiters.Length != 0)
            {
                phoneSegments = sPhoneNumber.Split(phoneDelimiters[0]);
            }
            // override here
            if (phoneSegments != null && phoneSegments.Length > 1)
            {
                sPhoneNumber = phoneSegments[0].ToString();
            }

            return sPhoneNumber;
        }

        /// <summary>
        /// Joins area code, exchange and number read from three XPaths with no separators; an empty
        /// part is simply left out.
        /// </summary>
        public static string Getphone(string Xpath1, string Xpath2, string Xpath3, XmlDocument xMessage)
        {
            string phone = "";
            string areaCode = "";
            string Xchange = "";
            string number = "";

            areaCode = CommonBase.GetHL7FieldValue(Xpath1, xMessage);
            Xchange = CommonBase.GetHL7FieldValue(Xpath2, xMessage);
            number = CommonBase.GetHL7FieldValue(Xpath3, xMessage);

            if (areaCode != "")
                phone = areaCode;
            if (Xchange != "")
                phone = phone + Xchange;
            if (number != "")
                phone = phone + number;

            return phone;
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not shift the entries still to be checked. The list is
        /// changed in place, and the number of candidates left is returned.
        /// </summary>
        protected virtual int MatchingPairFilter(ref IEntityObjectList<ViewFindPatient> patList, PatientMatchTargets targets)
        {
            for (int i = patList.Count - 1; i >= 0; i--)
            {
                if (!CheckForMatchingPair(patList[i], targets))
                    ((System.Collections.IList)patList).RemoveAt(i);
            }
            return patList.Count;
        }
        protected virtual int MatchingPairFilter(ref IEntityObjectList<Person> personList, PatientMatchTargets targets)
        {
            for (int i = personList.Count - 1; i >= 0; i--)
            {
                if (!CheckForMatchingPair(personList[i], targets))
                    ((System.Collections.IList)personList).RemoveAt(i);
            }
            return personList.Count;
        }

        /// <summary>
        /// Loads the full Person for a view row so it can be scored; this needs _objContext to be
        /// set.
        /// </summary>
        protected virtual bool CheckForMatchingPair(ViewFindPatient patient, PatientMatchTargets targets)
        {
            Person person = new PersonFactory(_objContext).FindObject(patient.PersonUid);

            return CheckForMatchingPair(person, targets);
        }

        /// <summary>
        /// Score: SSN 1, ExternalID 1, MRN 1, birth date 1, last name 0.5, first name 0.5. If
        /// ExternalID and MRN carry the same value and both match, one point is taken back, so
        /// "A1"/"A1" plus a last name scores 1.5 and is rejected at 2.
        /// </summary>
        protected virtual bool CheckForMatchingPair(Person person, PatientMatchTargets targets)
        {
            string SSN = targets.GetValue("SocialSecurityNumber");
            string externalID = targets.GetValue("ExternalID");
            string birthDate = targets.GetValue("BirthDate");
            string medicalRecordNumber = targets.GetValue("MedicalRecordNumber");
            string lastName = targets.GetValue("LastName");
            string firstName = targets.GetValue("FirstName");
            DateTime birthDateTime = DateTime.MinValue;
            double score = 0;
            string msg = "";

            msg = "Comparing message patient (" + firstName + " " + lastName + "," + externalID + ") to potential patient from database (" + person.FirstName + " " + person.LastName + "," + person.PersonUid.ToString() + ")";
            logger.Debug(msg);

            if (!string.IsNullOrEmpty(birthDate))
            {
                // A birth date that fails to parse leaves MinValue, which skips the birth-date
                // criterion below.
                DateTime.TryParse(birthDate, out birthDateTime);
            }
            logger.Debug(birthDateTime.ToString());

            //www.ihe.net/uploadedFiles/Documents/PCC/IHE_PCC_Suppl_PIX_Patient_Identifier_Cross_Referencing_v01.pdf see 4.3.4.11
           
            string databaseSSN = person.SocialSecurityNumber == null ? "" : person.SocialSecurityNumber;
            // The stored SSN is normalised to AAA-GG-SSSS before comparison; an invalid stored SSN
            // becomes "" and can never add a point.
            CleanSSN(ref databaseSSN);
            if (CompareFields(SSN, databaseSSN))
                score++;

            // ExternalID and MRN can only score when a Patient row exists for the person.
            Patient pat = new PatientFactory(_objContext).FindObject(person.PersonUid);
            if (pat != null)
            {
                if (CompareFields(externalID, pat.ExternalID))
                    score++;
                if (CompareFields(medicalRecordNumber, pat.MedicalRecordNumber))
                    score++;

                // Special case, if the External ID and the MRN are the sames, we can't increment points for both if they match
                // because that would make any DOB/Last Name/First Name pass
                // We could say you could match either the External Id or the MRN not both
                if (externalID == medicalRecordNumber && CompareFields(externalID, pat.ExternalID) && CompareFields(medicalRecordNumber, pat.MedicalRecordNumber))
                    score--;
            }



            // Both dates are compared as yyyy-MM-dd through ConvertToString, so the time of day
            // never affects the match.
            if (birthDateTime != DateTime.MinValue)
            {
                msg = String.Format("Comparing message BirthDate={0} to Patient BirthDate={1}", ConvertToString(birthDateTime), person.Birthdate == null ? "" : ConvertToString(person.Birthdate));
                logger.Debug(msg);
                if (CompareFields(birthDateTime, person.Birthdate))
                    score++;
            }
            // Trailing spaces are trimmed and the comparison ignores case; a null name becomes ""
            // and never matches.
            if (CompareFields(lastName == null ? lastName : lastName.TrimEnd(), person.LastName == null ? person.LastName : person.LastName.TrimEnd()))
                score += .5;
            if (CompareFields(firstName == null ? firstName : firstName.TrimEnd(), person.FirstName == null ? person.FirstName : person.FirstName.TrimEnd()))
                score += .5;

            // Only successful matches are logged to the interface-engine log.
            if (score >= MINIMUM_SCORE_FOR_MATCH)
            {
                msg = "Successful Patient Match. Score=" + score.ToString("f1") + "  PatientUid=" + person.PersonUid.ToString();
                LogError.LogToInterfaceEngineLog_Debug(msg);
            }

            return score >= MINIMUM_SCORE_FOR_MATCH;
        }

        public static void ClearMembers(ref string strMember)
        {
            strMember = "";
        }

        /// <summary>
        /// Turns slashes into dashes, strips an HL7 v2.5.1 suffix, cuts at the first space, adds
        /// dashes to a bare digit run, keeps 10 characters and appends noon. For example,
        /// yyyyMMddHHmmss becomes "yyyy-MM-ddHHmmss", then "yyyy-MM-dd 12:00:00".
        /// </summary>
        public static void CleanBirthDate(ref string BirthDate)
        {
            if (BirthDate == null || BirthDate == "")
            {
                BirthDate = "";
                return;
            }

            string retval = BirthDate.Replace('/', '-');
            retval = FormatBirthDate(retval);  //---> To  Format Birth Date
            retval = retval.Trim();
            int pos = retval.IndexOf(' ');
            // Trim above means a space cannot sit at index 0 here, so the loop cuts at the first
            // space and the next pass finds none.
            while (pos > 0)
            {
                retval = retval.Substring(0, pos);  //Truncate everything after the first space.
                pos = retval.IndexOf(' ');
            }

            pos = retval.IndexOf('-');

            if (pos < 0 && retval.Length > 7)
            {
                // Inserting at 6 before 4 keeps the positions right: "yyyyMMdd" becomes
                // "yyyyMM-dd" and then "yyyy-MM-dd".
                retval = retval.Insert(6, "-");
                retval = retval.Insert(4, "-");
            }

            if (retval.Length > 10) //Keep only the date part of the birth date
            {
                retval = retval.Substring(0, 10);
            }

            BirthDate = retval + " 12:00:00";
            // An unparseable or pre-1753 result is blanked rather than stored.
            CheckDateParse(ref BirthDate);


        }

        /// <summary>
        /// If the Date of birth is of Hl7V251 Format then it will remove (.XXXX-XXXX)
        /// extra symbols like - and . from Date of Birth.
        /// </summary>
        /// <param name="strDOB"> Date of birth</param>
        /// <returns>Formatted Date of birth</returns>
        private static string FormatBirthDate(string strDOB)
        {
            //Checks if Date of Birth is of Hl7V251 Format
            System.Text.RegularExpressions.Regex strRegXPattern = new System.Text.RegularExpressions.Regex(
            @"\d{14}.\d{4}-\d{4}"
            );
            // The unescaped "." in the pattern matches any character, and IsMatch searches
            // anywhere in the string. On a match, every dash and dot is removed, leaving a digit
            // run that CleanBirthDate then dashes and truncates.
            if (strRegXPattern.IsMatch(strDOB))
            {
                strDOB = strDOB.Replace("-", "");
                strDOB = strDOB.Replace(".", "");

            }
            return strDOB;
        }

        // Makes sure DateTime sent in is valid, and if now, clears it out
        public static void CheckDateParse(ref string inDate)
        {
            DateTime tDate;

            // DateTime.TryParse uses the current culture, so whether a day or a month comes first
            // in ambiguous input depends on the host settings.
            if (DateTime.TryParse(inDate, out tDate))
            {
                if (tDate < DateTime.Parse("1/1/1753"))  // SQL refuses to store dates before this...
                {
                    inDate = "";
                }
            }

            else
            {
                //No valid input found, so just empty out the input - it will be set to the minimum later on in the interface processing.
                inDate = "";
            }

        }


        /// <summary>
        /// Converts matching pair objects to string fields so that they can be handled in the compare
        /// </summary>
        protected bool CompareFields(object o1, object o2)
        {
            // An empty value on either side gives false, so two missing values never count as a
            // match; otherwise strings are compared ignoring case.
            string o1string = ConvertToString(o1);
            string o2string = ConvertToString(o2);
            if (o1string == "" || o2string == "")
                return false;

            if (String.Compare(o1string, o2string, true) == 0)
                return true;
            return false;
        }

        /// <summary>
        /// Used for comparing fields and "matching pair" logic in NotifyOnMatchingChangesToPatientInfo
        /// </summary>
        protected string ConvertToString(object o1)
        {
            // Strings are returned untrimmed. NeoDate and DateTime values are cut to yyyy-MM-dd so
            // that the time of day is ignored, and other types use ToString.
            if (o1 == null)
                return "";
            if (o1 is string)
                return (string)o1;

            string ret = "";
            if (o1 is NeoDate)
                ret = ((NeoDate)o1).ToString("yyyy-MM-dd");
            else if (o1 is DateTime)
                ret = ((DateTime)o1).ToString("yyyy-MM-dd");
            else
            {
                ret = o1.ToString();
            }
            return ret;
        }

        /// <summary>
        /// Tries culture parsing, then an exact format list, then TruncateSpecialCharacters
        /// followed by Convert.ToDateTime. Any failure surfaces as one generic exception.
        /// </summary>
        protected static DateTime FormatToDateTime(string dateTime)
        {
            try
            {
                DateTime retDT;
                //First try to use the default DateTime Format
                if (DateTime.TryParse(dateTime, out retDT))
                    return Convert.ToDateTime(retDT);

                if (DateTime.TryParse(dateTime, null, System.Globalization.DateTimeStyles.None, out retDT))
                    return Convert.ToDateTime(retDT);


                //This might seem overly complex, but it allows us to easily add new possible formats to try,
                //rather than creating additional checks for each one
                string[] formats = { "yyyyMMddHHmmsszzz", "yyyyMMddHHmmss", "yyyyMMddHHmmzzz", "yyyyMMddHHmm", "yyyyMMddHHzzz", "yyyyMMddHH", "yyyyMMdd",
                                   ////Formats from http://msdn.microsoft.com/en-us/library/w2sa9yss(v=vs.110).aspx.  If working with *.Net it may make sense to jusst keep things as
                                   /// dateTime objects instead of parsing them to a string in the interface engine then parsing them back to dateTime
                                  "MM/dd/yyyy", "MM/dd/yyyy hh:mm", "MM/dd/yyyy hh:mm:ss", "MM/dd/yyyy hh:mm:ss tt",
                                  "yyyy/MM/dd", "yyyy/MM/dd hh:mm", "yyyy/MM/dd hh:mm:ss", "yyyy/MM/dd hh:mm:ss tt",
                                  "MM-dd-yyyy", "MM-dd-yyyy hh:mm", "MM-dd-yyyy hh:mm:ss", "MM-dd-yyyy hh:mm:ss tt",
                                  "yyyy-MM-dd", "yyyy-MM-dd hh:mm", "yyyy-MM-dd hh:mm:ss", "yyyy-MM-dd hh:mm:ss tt"
                                 };
                // Any stops at the first format that parses, and retDT holds that result. "hh" is
                // the 12-hour specifier, so hours above 12 only parse through the earlier culture
                // attempts.
                if (formats.Any(format => DateTime.TryParseExact(dateTime, format, null, System.Globalization.DateTimeStyles.None, out retDT)))
                    return Convert.ToDateTime(retDT);

                // Last resort: only the leading yyyyMMdd is kept; Convert.ToDateTime throws when
                // even that does not parse, which the catch below turns into a generic exception.
                return Convert.ToDateTime(TruncateSpecialCharacters(dateTime));
            }
            catch (Exception)
            {
                // The inner exception is not passed on; callers see only this message.
                throw new Exception("The string is not a valid DateTime");
            }
        }

        /// <summary>
        /// Inputs longer than 8 characters keep their first 8 and get dashes, so "yyyyMMddHHmm"
        /// becomes "yyyy-MM-dd"; shorter inputs are returned unchanged.
        /// </summary>
        public static string TruncateSpecialCharacters(string dateToConvert)
        {
            if (dateToConvert.Length > 8)
            {
                dateToConvert = dateToConvert.Substring(0, 8);
                dateToConvert = dateToConvert.Insert(4, "-").Insert(7, "-");
            }
            return dateToConvert;
        }


        #region FindPatientMethods

        /// <summary>
        /// Queries ViewFindPatient rows matching any of SSN, ExternalID, birth-date day or MRN,
        /// then keeps only the candidates that pass scoring. False means none of those values was
        /// present; true can still come with an empty list.
        /// </summary>
        protected virtual bool FindPatientByMatchingPair(PatientMatchTargets targets, out IEntityObjectList<ViewFindPatient> objFindPatList, bool allowInactive)
        {
            string SSN = targets.GetValue("SocialSecurityNumber");
            string externalID = targets.GetValue("ExternalID");
            string medicalRecordNumber = targets.GetValue("MedicalRecordNumber");
            string birthDate = targets.GetValue("BirthDate");
            string Lastname = targets.GetValue("LastName");

            _objContext.UnMarkAsLoaded(typeof(ViewFindPatient));

            FetchSpecification fs = new FetchSpecification();
            DynamicQualifier qf = new DynamicQualifier();
            int val = 0;
            qf.BeginGroupCondition(DynamicQualifier.ConjunctorType.ConjunctorOr);
            val += BuildQualifier("SocialSecurityNumber", SSN, ref qf);
            val += BuildQualifier("ExternalID", externalID, ref qf);
            val += BuildQualifier("Birthdate", birthDate, ref qf);
            val += BuildQualifier("MedicalRecordNumber", medicalRecordNumber, ref qf);
            qf.EndGroupCondition();

            // val counts the criteria that added a condition; a birth date that does not parse
            // adds nothing.
            if (val == 0)
            {
                objFindPatList = null;
                return false;
            }

            if (!allowInactive)
            {
                // The inactive filter is appended after the OR group has been closed.
                qf.AppendCondition("Inactive", DynamicQualifier.ComparisonType.ComparisonEqualTo, false);
            }


            FetchSpecification fsEP = new FetchSpecification(ObjectContext.EntityMapFactory.GetMap("ViewFindPatient"));
            fsEP.Qualifier = qf.Qualifer;
            objFindPatList = new ViewFindPatientFactory(_objContext).Find(fsEP);
            MatchingPairFilter(ref objFindPatList, targets);

            return true;
        }

        /// <summary>
        /// Returns 1 when a condition was added and 0 for an empty value or an unusable birth date,
        /// which lets the caller detect a query with no criteria.
        /// </summary>
        private int BuildQualifier(string column, string value, ref DynamicQualifier qualifier)
        {
            if (String.IsNullOrEmpty(value))
                return 0;
            if (String.Compare(column, "Birthdate", true) == 0) // Case insensitive
            {
                DateTime birthdate;
                DateTime.TryParse(value, out birthdate);
                // Birth dates before the 1753 floor used by CheckDateParse are not queried at all.
                if (birthdate > DateTime.MinValue && birthdate > DateTime.Parse("1/1/1753"))
                {
                    // The range is from the cleaned birth date (noon, as CleanBirthDate writes it) up
                    // to, but not including, noon of the next day, so stored birth dates must carry
                    // noon too.
                    DateTime birthdayPlusOne = birthdate.AddDays(1); // AddDays(1) handles leap years, etc
                    qualifier.BeginGroupCondition(DynamicQualifier.ConjunctorType.ConjunctorAnd);
                    qualifier.AppendCondition(column, DynamicQualifier.ComparisonType.ComparisonGreaterThanOrEqualTo, birthdate);
                    qualifier.AppendCondition(column, DynamicQualifier.ComparisonType.ComparisonLessThan, birthdayPlusOne);
                    qualifier.EndGroupCondition();
                }
                else
                    return 0;
            }
            else
                qualifier.AppendCondition(column, DynamicQualifier.ComparisonType.ComparisonEqualTo, value);
            return 1;
        }

        /// <summary>
        /// Every row sharing the ExternalID must still pass scoring, and ExternalID alone gives
        /// only 1 point, so a second criterion such as the birth date is needed. Returns the count
        /// that remains.
        /// </summary>
        protected virtual int FindPatientByExternalId(PatientMatchTargets targets, out IEntityObjectList<ViewFindPatient> objFindPatList, bool allowInactive)
        {
            _objContext.UnMarkAsLoaded(typeof(ViewFindPatient));

            objFindPatList = null;

            string externalID = targets.GetValue("ExternalID");
            if (allowInactive)
            {
                objFindPatList = new ViewFindPatientFactory(_objContext).Find("ExternalID = {0}", externalID);
            }
            else
            {
                objFindPatList = new ViewFindPatientFactory(_objContext).Find("ExternalID = {0} and Inactive = 0", externalID);
            }
            MatchingPairFilter(ref objFindPatList, targets);

            return objFindPatList.Count;
        }

        /// <summary>
        /// Public entry without a message, so the lookup starts at ExternalID.
        /// </summary>
        public virtual bool FindPatient(PatientMatchTargets targets, out Patient patient, out string errorMessage)
        {
            return this.FindPatient(targets, out patient, out errorMessage, null);
        }

        /// <summary>
        /// Contract: true with a patient on a unique match; true with a null patient when nothing
        /// matched; false with errorMessage on ambiguity or when the targets carry no usable
        /// identifiers. The order is message uid, ExternalID (active, then all), matching pair
        /// (active, then all).
        /// </summary>
        protected virtual bool FindPatient(PatientMatchTargets targets, out Patient patient, out string errorMessage, HL7Message hl7Message)
        {
            IEntityObjectList<ViewFindPatient> objFindPatList;
            Guid patientUid = System.Guid.Empty;
            patient = null;
            errorMessage = "";

            if (_objContext == null)
                throw GenericFunctions.GenerateException("ObjectContext not set before call to ProcessorMessageBase.FindPatient in " + this.GetType().ToString(), "ProcessorMessageBase.FindPatient");

            if (hl7Message != null)
            {
                patientUid = FindPatient(hl7Message);
                if (patientUid != System.Guid.Empty)
                {
                    patient = new PatientFactory(_objContext).FindObject(patientUid);
                    return true;
                }
            }

            if (patientUid == System.Guid.Empty)
            {
                string externalID = targets.GetValue("ExternalID");
                string medicalRecordNumber = targets.GetValue("MedicalRecordNumber");
                string SSN = targets.GetValue("SocialSecurityNumber");
                // The SSN is masked in the log whenever a value is present.
                logger.DebugFormat("Performing FindPatient(). ExternalID={0}, MedicalRecordNumber={1}, SSN={2}", externalID, medicalRecordNumber, string.IsNullOrEmpty(SSN) ? SSN : "***");

                if (externalID != "")
                {
                    FindPatientByExternalId(targets, out objFindPatList, false);
                    if (objFindPatList.Count == 1)
                    {
                        patient = new PatientFactory(_objContext).FindObject(objFindPatList[0].PersonUid);
                        return true;
                    }
                    else if (objFindPatList.Count > 1)
                    {
                        errorMessage = string.Format("Multiple patients exist with an External ID of {0}. Please use Desktop->Find Patient to correct the duplicates.", externalID);
                        return false;
                    }

                    // Inactive patients are searched only after the active-only search found none,
                    // so an active match always wins.
                    FindPatientByExternalId(targets, out objFindPatList, true);
                    if (objFindPatList.Count == 1)
                    {
                        patient = new PatientFactory(_objContext).FindObject(objFindPatList[0].PersonUid);
                        return true;
                    }
                    else if (objFindPatList.Count > 1)
                    {
                        errorMessage = string.Format("Multiple patients exist with an External ID of {0}. Please use Desktop->Find Patient to correct the duplicates.", externalID);
                        return false;
                    }
                }

                // False here means no SSN, ExternalID, birth date or MRN could be queried, not
                // that nobody matched.
                if (!FindPatientByMatchingPair(targets, out objFindPatList, false))
                {
                    errorMessage = "No patient data provided in message.";
                    return false;
                }
                if (objFindPatList.Count == 1)
                {
                    patient = new PatientFactory(_objContext).FindObject(objFindPatList[0].PersonUid);
                    return true;
                }
                else if (objFindPatList.Count > 1)
                {
                    errorMessage = string.Format("Multiple patients exist with an External ID of {0}. Please use Desktop->Find Patient to correct the duplicates.", externalID);
                    return false;
                }

                if (!FindPatientByMatchingPair(targets, out objFindPatList, true))
                {
                    errorMessage = "No patient data provided in message.";
                    return false;
                }
                if (objFindPatList.Count == 1)
                {
                    patient = new PatientFactory(_objContext).FindObject(objFindPatList[0].PersonUid);
                    return true;
                }
                else if (objFindPatList.Count > 1)
                {
                    errorMessage = string.Format("Multiple patients exist with an External ID of {0}. Please use Desktop->Find Patient to correct the duplicates.", externalID);
                    return false;
                }
            }
            // Reached when every search returned zero candidates; true with a null patient tells
            // FindOrCreatePatient that no patient exists.
            patient = null;
            return true;
        }

        /// <summary>
        /// Lets callers that do not go through GenerateMessage supply the context that the
        /// FindPatient methods require.
        /// </summary>
        public void SetObjectContext(ObjectContext oc)
        {
            _objContext = oc;
        }

        protected bool FindPatientWithMRNOnlyOption(string externalId, string medicalRecordNumber, out Patient objPatient, out string errorMessage, MessagesToConsume message)
        {
            return FindPatientWithMRNOnlyOption(externalId, medicalRecordNumber, out objPatient, out errorMessage, message, null);
        }

        /// <summary>
        /// Uses a patient uid on the message first, then searches by MRN when one is present and
        /// otherwise by ExternalID. SuppressError turns "not found" into success with a null
        /// patient.
        /// </summary>
        protected bool FindPatientWithMRNOnlyOption(string externalId, string medicalRecordNumber, out Patient objPatient, out string errorMessage, MessagesToConsume message, HL7Message hl7Message, bool SuppressError = false)
        {
            bool success = false;
            objPatient = null;
            errorMessage = "";
            string searchfield = "";
            Guid patientUid = System.Guid.Empty;
            if (hl7Message != null)
            {
                patientUid = FindPatient(hl7Message);
                if (patientUid != System.Guid.Empty)
                {
                    objPatient = new PatientFactory(_objContext).FindObject(patientUid);
                    return true;
                }
            }

            if (patientUid == System.Guid.Empty)
            {
                if (!String.IsNullOrEmpty(medicalRecordNumber))
                {
                    searchfield = "MedicalRecordNumber";
                }
                else if (!String.IsNullOrEmpty(externalId))
                {
                    searchfield = "ExternalID";
                }

                if (searchfield == "")
                {
                    errorMessage = "Unable to search using MRN-only search option. Message does not contain a value for Medical Record Number or ExternalID.";
                    // The error is logged against the consumed message's uid under the fixed
                    // "ADTA08" label.
                    logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage, "ADTA08", this._objContext, message.HL7MessageUid));
                    return false;
                }

                success = FindPatientByIndividualField(searchfield, out objPatient, out errorMessage, externalId, medicalRecordNumber, message, SuppressError);
            }
            return success;
        }

        /// <summary>
        /// MRN lookups check for duplicates before FindUnique; ExternalID lookups go straight to
        /// FindUnique. Duplicate MRNs return false before the logging below, whatever SuppressError
        /// says.
        /// </summary>
        protected bool FindPatientByIndividualField(string searchField, out Patient objPatient, out string errorMessage, string externalId, string medicalRecordNumber, MessagesToConsume message, bool SuppressError)
        {
            objPatient = null;
            errorMessage = "";
            if (searchField == "MedicalRecordNumber")
            {
                IEntityObjectList<Patient> patients = new PatientFactory(this._objContext).Find(searchField + " = {0}", medicalRecordNumber);
                if (patients.Count > 1)
                {
                    errorMessage = "Multiple patients exist with " + searchField + " = " + medicalRecordNumber;
                    return false;
                }
                objPatient = new PatientFactory(this._objContext).FindUnique(searchField + " = {0}", medicalRecordNumber);
                if (objPatient == null)
                {
                    errorMessage = "No Patient found - " + searchField + " = " + medicalRecordNumber;
                }
            }
            else if (searchField == "ExternalID")
            {
                objPatient = new PatientFactory(this._objContext).FindUnique(searchField + " = {0}", externalId);
                if (objPatient == null)
                {
                    errorMessage = "No Patient found - " + searchField + " = " + externalId;
                }
            }

            if (objPatient != null)
                return true;
            // With SuppressError, a missing patient is reported as success with a null patient and
            // nothing is logged.
            if (SuppressError)
                return true;
            logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage, "ADTA08", this._objContext, message.HL7MessageUid));
            return false;

        }

        /// <summary>
        /// Queries an exact last- and first-name match and then scores the candidates. Zero gives
        /// true with null, one gives that person, and several give the first only when
        /// useFirstMatchIfMultipleMatches is set, otherwise false with a message.
        /// </summary>
        protected virtual bool FindPerson(PatientMatchTargets targets, out Person person, out string errorMessage, bool useFirstMatchIfMultipleMatches)
        {
            errorMessage = "";
            string lastName = targets.GetValue("LastName");
            string firstName = targets.GetValue("FirstName");

            _objContext.UnMarkAsLoaded(typeof(Person));

            IEntityObjectList<Person> objPersonList = new PersonFactory(_objContext).Find("LastName={0} and FirstName={1}", lastName, firstName);
            MatchingPairFilter(ref objPersonList, targets);

            if (objPersonList.Count == 0)
            {
                person = null;
                return true;
            }
            else if (objPersonList.Count == 1)
            {
                person = objPersonList[0];
                return true;
            }
            else if (useFirstMatchIfMultipleMatches)
            {
                person = objPersonList[0];
                return true;

            }
            else
            {
                errorMessage = string.Format("Multiple person matches found for LastName={0} and FirstName={1}", lastName, firstName);
                person = null;
                return false;
            }
        }

        /// <summary>
        /// Returns the patient uid already stored on the message, or Guid.Empty so the caller
        /// searches further.
        /// </summary>
        public static Guid FindPatient(HL7Message message)
        {
            if (message.PatientUid != System.Guid.Empty)
            {
                return message.PatientUid;
            }
            else
            {
                return System.Guid.Empty;
            }
        }

        /// <summary>
        /// Returns false only when the auto-create path is taken. In every other case it returns
        /// true, with objPatient null and errorMessage set whenever no single patient was found.
        /// </summary>
        protected virtual bool FindOrCreatePatient(PatientMatchTargets targets, string FieldMappingDefinition, MessagesToConsume message, out Patient objPatient, out string errorMessage)
        {
            if (_objContext == null)
                throw GenericFunctions.GenerateException("ObjectContext not set before call to ProcessorMessageBase.FindPatient in " + this.GetType().ToString(), "ProcessorMessageBase.FindPatient");

            XmlDocument eDoc = new XmlDocument();
            eDoc.LoadXml(FieldMappingDefinition);
            XmlElement xField = eDoc.DocumentElement;
            objPatient = null;

            string AutoCreateMissingPatients = "";
            string sType = "";
            string sEvent = "";

            bool rtnval = FindPatient(targets, out objPatient, out errorMessage, message.HL7Message);
            // Auto-creation is considered only for "no match" (true with null), not for an
            // ambiguous match.
            if (rtnval && objPatient == null)
            {
                if (xField != null)
                {
                    // AutoCreateMissingPatients, Type and Event are read from the root element of
                    // the field-mapping definition.
                    AutoCreateMissingPatients = xField.GetAttribute("AutoCreateMissingPatients");
                    sType = xField.GetAttribute("Type");
                    sEvent = xField.GetAttribute("Event");
                }
                // Only a message still in Received status can trigger auto-creation, and the flag
                // is compared to "True" ignoring case.
                if (message.HL7Message.Status == HL7MessageStatus.Received && AutoCreateMissingPatients.Equals("True", StringComparison.OrdinalIgnoreCase))
                {
                    HL7PartnerMessage hl7PartnerMessage = (new HL7PartnerMessageFactory(_objContext)).FindFirst("HL7PartnerUid = {0} and MessageType = {1} and MessageEvent = {2} and Inactive=0",
                                                                                                                        message.HL7Partner.HL7PartnerUid, sType, sEvent);
                    if (hl7PartnerMessage != null)
                    {
                        // Queues a copy of the incoming message under the configured new-patient
                        // message type with status Received and RetryMinutes 1, then saves it; the
                        // current message returns false.
                        HL7Message newHL7Message = (new HL7MessageFactory(_objContext)).CreateObject();
                        newHL7Message.HL7PartnerMessage = hl7PartnerMessage;
                        newHL7Message.XmlMessage = message.XmlMessage;
                        newHL7Message.RawMessage = message.HL7Message.RawMessage;
                        newHL7Message.Status = HL7MessageStatus.Received;
                        newHL7Message.RetryMinutes = 1;
                        errorMessage = string.Format("Patient not found with an External ID of {0}.", targets.GetValue("ExternalID"));
                        errorMessage = errorMessage + " New patient message automatically created.";
                        _objContext.SaveChanges();
                    }
                    else
                    {
                        errorMessage = errorMessage + string.Format("Patient not found with an External ID of {0}.", targets.GetValue("ExternalID"));
                        errorMessage = errorMessage + string.Format("Message type {0} with message event {1} not found while attempting to AutoCreate missing patient", sType, sEvent);
                    }
                    return false;
                }
                else
                {
                    errorMessage = errorMessage + string.Format("Patient not found with an External ID of {0}.", targets.GetValue("ExternalID"));
                }
            }
            return true;
        }

        public static Guid FindServiceSite(HL7Message message)
        {
            if (message.ServiceSiteUid != System.Guid.Empty)
            {
                return message.ServiceSiteUid;
            }
            else
            {
                return System.Guid.Empty;
            }
        }
        #endregion FindPatientMethods

        #region Generate Message Alert to user
        /// <summary>
        /// This method will Send Alert for ED Notification or Inpatient notifications
        /// </summary>
        /// <param name="objectContext"></param>
        /// <param name="patient"></param>
        /// <param name="provider"></param>
        /// <param name="messageheader"></param>
        /// <param name="notificationType"></param>
        public static void NotificationMessage(ObjectContext objectContext, Patient patient, ViewProvider provider, string messageheader, string notificationType)
        {
            //we are suing the "Note" field to put messageheader.
            // This is done as we cannot add full message in the "Header" field
            // Issue with the header, will update the header with 'note' field
            //Get the User who is the authoring provider of the visit
            Guid providerUid = provider.PersonUid;
            //must Load "UserSettings" before we call QP_CreateMessage so we dont' get a "table does not exists.."
            FetchSpecification<UserPRM> fetch = new FetchSpecification<UserPRM>();
            // Looks up the user record of the provider's person and includes the large Settings
            // property in the fetch, as the existing comment requires.
            fetch.Qualifier = Qualifier.Format("PersonUid = {0}", providerUid);
            fetch.IncludeLargeProperties = new string[] { "Settings" };

            UserPRM objUserPRM = new UserPRMFactory(objectContext).FindFirst(fetch);
            //Only create a message if we can find a valid, non inactive user
            if (null == objUserPRM)
                return;

            // The new message is attached to the patient's person with Routine urgency and the
            // Task message type.
            Message objMessage = new MessageFactory(objectContext).CreateObject();
            objMessage.Person = patient.Person;
            objMessage.MessageUrgency = new ListMessageUrgencyFactory(objectContext).FindFirst("Name = 'Routine'");
            objMessage.MessageType = new ListMessageTypeFactory(objectContext).FindFirst("Name = 'Task'");

            // Setting Message sub Type, New Send Notification message is added for notification type
            string notificationSubType = string.Empty;
            // "E" maps to ED Notification and "I" to Inpatient Notification; any other code leaves
            // the sub-type name empty.
            if (notificationType == "E")
                notificationSubType = "ED Notification";
            else if (notificationType == "I")
                notificationSubType = "Inpatient Notification";
            ListMessageSubType msgSubType = new ListMessageSubTypeFactory(objectContext).FindFirst("Name = {0} AND MessageTypeUid = {1}", notificationSubType, objMessage.MessageType.MessageTypeUid);
            // A missing sub-type is created under the Task type, so later calls find and reuse it.
            if (msgSubType == null)
            {
                msgSubType = new ListMessageSubTypeFactory(objectContext).CreateObject();
                msgSubType.Name = notificationSubType;
                msgSubType.MessageType = objMessage.MessageType;
            }

            //add to the Message Tasks table
            MessageTask objMessageTask = new MessageTaskFactory(objectContext).FindFirst("MessageUid={0}", objMessage.MessageUid);
            if (objMessageTask == null)
            {
                objMessageTask = new MessageTaskFactory(objectContext).CreateObject();
                objMessageTask.Message = objMessage;
                // The full header text is also stored in the task's Note field.
                objMessageTask.Note = messageheader; // issue with header so will update header with 'note'.
                objMessageTask.CPOProviderUid = providerUid;
                objMessageTask.CPODate = DateTime.Now;
            }

            objMessage.MessageSubType = msgSubType;
            objMessage.Header = messageheader;
            objMessage.CreatedDateTime = DateTime.Now;

            //Add the UserToNotify object
            MessageUser objMessageUser = new MessageUserFactory(objectContext).FindFirst("MessageUid={0} AND UserUid={1}", objMessage.MessageUid, objUserPRM.PersonUid);
            // Adds the provider's user as the recipient. Nothing here calls SaveChanges, so these
            // objects stay pending in objectContext.
            if (objMessageUser == null)
            {
                objMessageUser = new MessageUserFactory(objectContext).CreateObject();
                objMessageUser.MessageUserUid = Guid.NewGuid();
                objMessageUser.UserUid = objUserPRM.PersonUid;
                objMessageUser.Message = objMessage;
            }


        }

        /// <summary>
        /// SendErrorMessageAlert will send a message to Alert Users that are configured in the "Application Configuration ==> User Settings"
        /// CreateQPMessageEntry is a shared ationserver.qpmessaging method that is available to all interfaces ( we copied the sql server method C_InsIntAlert )
        /// </summary>
        /// <param name="objectContext"></param>
        /// <param name="AlertUserUid"></param>
        /// <param name="header"></param>
        /// <param name="note"></param>
        public void SendErrorMessageAlert(ObjectContext objectContext, string AlertUserUid, string header, string note)
        {

            System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();

            // Builds a Task message with Routine urgency and a note, plus one MessageUser row for
            // each recipient listed in the AlertUserUid XML.
            Message objMessage = new MessageFactory(objectContext).CreateObject(System.Guid.NewGuid());
            //Sets MessageType to Task always
            objMessage.MessageTypeUid = SystemGuid.TaskMessageType;
            objMessage.Header = header;
            objMessage.MessageUrgencyUid = ((ListMessageUrgency)new ListMessageUrgencyFactory(objectContext).FindFirst("Name = 'Routine'")).MessageUrgencyUid;
            objMessage.CreatedDateTime = System.DateTime.Now;

            MessageNote MsgNote = new MessageNoteFactory(objectContext).CreateObject(System.Guid.NewGuid());
            MsgNote.MessageUid = objMessage.MessageUid;
            MsgNote.Note = note;
            MsgNote.CreatedDateTime = System.DateTime.Now;
            MsgNote.LastModifiedDate = System.DateTime.Now;


            // AlertUserUid must be XML whose root children each carry UserGroupType and Uid
            // attributes.
            xdoc.LoadXml(AlertUserUid);


            int totalCount = xdoc.DocumentElement.ChildNodes.Count;
            for (int i = 0; i < totalCount; i++)
            {
                // Type "2" adds a user-group recipient and type "1" a single user; children with
                // any other type are ignored.
                if (xdoc.DocumentElement.ChildNodes[i].Attributes["UserGroupType"].Value == "2")
                {
                    MessageUser objMsgUserGroup = new MessageUserFactory(objectContext).CreateObject(System.Guid.NewGuid());
                    objMsgUserGroup.UserGroupUid = new System.Guid(xdoc.DocumentElement.ChildNodes[i].Attributes["Uid"].Value);
                    objMsgUserGroup.MessageUid = objMessage.MessageUid;
                    objMsgUserGroup.LastModifiedDate = System.DateTime.Now;
                }
                else if (xdoc.DocumentElement.ChildNodes[i].Attributes["UserGroupType"].Value == "1")
                {
                    MessageUser objMsgUser = new MessageUserFactory(objectContext).CreateObject(System.Guid.NewGuid());
                    objMsgUser.UserUid = new System.Guid(xdoc.DocumentElement.ChildNodes[i].Attributes["Uid"].Value);
                    objMsgUser.MessageUid = objMessage.MessageUid;
                    objMsgUser.LastModifiedDate = System.DateTime.Now;
                }
            }

            // One SaveChanges persists the message, its note and every recipient together.
            objectContext.SaveChanges();
        }

        /// <summary>
        /// Null or empty input is returned as is. Otherwise, unless the DoNotTrimLeadingZeroes
        /// option on the mapping's root element is set, "000123" becomes "123" and "000" becomes
        /// "".
        /// </summary>
        public string TrimLeadingZeroes(string trimString, XmlDocument fieldMappingTable)
        {
            if (string.IsNullOrEmpty(trimString))
                return trimString;
            bool trimLeadingZeroes = false;

            // check if we should trim leading zeroes
            trimLeadingZeroes = GetMessageOption(fieldMappingTable.SelectSingleNode("//" + fieldMappingTable.DocumentElement.Name), "DoNotTrimLeadingZeroes");

            // When GetMessageOption reports DoNotTrimLeadingZeroes as set, the value keeps its
            // leading zeros.
            if (trimLeadingZeroes)
                return trimString;

            trimString = trimString.TrimStart('0');
            return trimString;
        }


        #endregion Generate Message Alert to user
    }
}
