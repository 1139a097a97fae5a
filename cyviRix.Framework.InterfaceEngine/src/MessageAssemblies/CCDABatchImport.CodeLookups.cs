/*
 * Resolves coded entries from imported C-CDA content (CPT, SNOMED and LOINC procedure codes,
 * laboratory orders, observation items, procedure history terms, vital signs and social history
 * questions and answers) to catalog records reachable through the ObjectContext passed to each
 * method. Each lookup queries entity factories with parameterized filter strings and moves through
 * progressively looser matches, and several create new catalog objects with CreateObject when
 * nothing matches. The methods share no state beyond the ObjectContext. Observation item lookups
 * also read and write a laboratory-to-observation mapping through MapSource, so a later call with
 * the same laboratory and name is answered from the map first.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Neo.Core;
using Neo.Framework;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.InterfaceEngine.Util;
using cyviRix.Framework.InterfaceEngine.Processor;
using Neo.Iron;
using Neo.Foundation;
using log4net;
using cyviRix.Framework.InterfaceEngine.CCDAUtil;


namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public partial class CCDABatchImport : ProcessorMessageBase, IInterfaceProcessor
    {
        /// <summary>
        /// Never creates anything and returns null when nothing matches. When the master procedure
        /// view has a row for the code, only the ListProcedure linked through MasterProcedureUid is
        /// tried; the plain Code match is used only when no master row exists. So a master row with
        /// no linked ListProcedure yields null even if a ListProcedure with that Code exists.
        /// </summary>
        protected ListProcedure GetProcedureFromCPT(ObjectContext objectContext, string procedureCode)
        {
            ListProcedureFactory procedureFactory = new ListProcedureFactory(objectContext);
            ListProcedure objListProcedure = null;
            ViewMasterProcedure objViewMasterProcedure = new ViewMasterProcedureFactory(objectContext).FindFirst("Code = {0}", procedureCode);
            if (objViewMasterProcedure != null)
            {
                objListProcedure = procedureFactory.FindFirst("MasterProcedureUid = {0}", objViewMasterProcedure.MasterProcedureUid);
            }
            else
            {
                objListProcedure = procedureFactory.FindFirst("Code = {0}", procedureCode);
            }
            return objListProcedure;
        }

        /// <summary>
        /// Tries an exact Code match first and builds a new ListProcedure from the SNOMED
        /// description table only when that fails. Returns null when the code matches nothing in
        /// either table.
        /// </summary>
        protected ListProcedure GetProcedureFromSNOMED(ObjectContext objectContext, string procedureCode)
        {
            ListProcedureFactory procedureFactory = new ListProcedureFactory(objectContext);

            ListProcedure objListProcedure = procedureFactory.FindFirst("Code = {0}", procedureCode);
            // Only purely numeric codes reach the SNOMED lookup: "12345" qualifies, while "123-4"
            // and the empty string do not. procedureCode must not be null when no ListProcedure
            // matches, since Contains is then called on it.
            if (objListProcedure == null && !procedureCode.Contains("-") && Regex.IsMatch(procedureCode, @"^\d+$"))
            {
                MasterSnomedDescriptionFactory masterSnomedDescriptionFactory = new MasterSnomedDescriptionFactory(objectContext);
                MasterSnomedDescription masterSnomedDescription = masterSnomedDescriptionFactory.FindFirst("conceptId = {0}", procedureCode);
                if (masterSnomedDescription != null)
                {
                    objListProcedure = procedureFactory.CreateObject();
                    objListProcedure.ExternalID = procedureCode;
                    objListProcedure.Code = procedureCode;
                    // A term of 800 characters gives a ShortDescription of its first 749
                    // characters, while LongDescription keeps all 800. A term of exactly 750
                    // characters is stored whole in both.
                    if (masterSnomedDescription.term.Length > 750)
                    {
                        objListProcedure.ShortDescription = masterSnomedDescription.term.Substring(0, 749);
                    }
                    else
                    {
                        objListProcedure.ShortDescription = masterSnomedDescription.term;
                    }
                    objListProcedure.LongDescription = masterSnomedDescription.term;
                    objListProcedure.SnomedConceptID = procedureCode;
                    objListProcedure.DescriptionUid = masterSnomedDescription.DescriptionUid;
                }
            }
            return objListProcedure;
        }

        /// <summary>
        /// Tries an exact Code match first. Otherwise it treats the code as a ListLOINC Name and
        /// builds a new procedure from that row, returning null if neither table matches.
        /// </summary>
        private ListProcedure GetProcedureFromLOINC(ObjectContext objectContext, string procedureCode)
        {
            ListProcedureFactory procedureFactory = new ListProcedureFactory(objectContext);
            ListProcedure objListProcedure = null;
            objListProcedure = procedureFactory.FindFirst("Code = {0}", procedureCode);

            if (objListProcedure == null)
            {
                ListLOINCFactory factory = new ListLOINCFactory(objectContext);
                ListLOINC listLoinc = factory.FindFirst("Name = {0}", procedureCode);
                if (listLoinc != null)
                {
                    objListProcedure = procedureFactory.CreateObject();
                    objListProcedure.ExternalID = procedureCode;
                    objListProcedure.Code = procedureCode;
                    // The descriptions join the code in parentheses directly to the LOINC
                    // component with no space. Code "X" and component "Y" give "(X)Y".
                    objListProcedure.ShortDescription = "(" + procedureCode + ")" + listLoinc.COMPONENT;
                    objListProcedure.LongDescription = "(" + procedureCode + ")" + listLoinc.COMPONENT;
                    objListProcedure.LOINCUid = listLoinc.LOINCUid;
                }
            }
            return objListProcedure;
        }

        /// <summary>
        /// Works only against the active laboratory named "General" and returns null when there is
        /// none. objListProcedure must be non-null because its Code and ProcedureUid are read.
        /// There are three paths. An order with the procedure's code under that laboratory is
        /// reused, and a link row is made if it has none. Otherwise an existing procedure-to-order
        /// link under that laboratory supplies the order. Otherwise a new order and link are
        /// created.
        /// </summary>
        protected ListLaboratoryOrder GetLaboratoryOrder(ObjectContext objectContext, ListProcedure objListProcedure)
        {
            RelProcedureLaboratoryOrder objRelProcedureLaboratoryOrder = null;
            ListLaboratory objListLaboratory = new ListLaboratoryFactory(objectContext).FindFirst("Name = {0} AND Inactive = 0", "General");
            if (objListLaboratory != null)
            {
                ListLaboratoryOrder objListLaboratoryOrder = new ListLaboratoryOrderFactory(objectContext).FindFirst("LabOrderCode = {0} and LaboratoryUid = {1}", objListProcedure.Code, objListLaboratory.LaboratoryUid);
                if (objListLaboratoryOrder == null)
                {
                    // The filter reaches through the LaboratoryOrder navigation to its
                    // LaboratoryUid, so only links to orders of the General laboratory count.
                    objRelProcedureLaboratoryOrder = new RelProcedureLaboratoryOrderFactory(objectContext).FindFirst("ProcedureUid = {0} and LaboratoryOrder.LaboratoryUid = {1}", objListProcedure.ProcedureUid, objListLaboratory.LaboratoryUid);

                    if (objRelProcedureLaboratoryOrder == null)
                    {
                        // The new order takes its name from the procedure's ShortDescription and
                        // its code from the procedure's Code. A later call with the same procedure
                        // therefore finds it by LabOrderCode on the first lookup.
                        objListLaboratoryOrder = new ListLaboratoryOrderFactory(objectContext).CreateObject();
                        objListLaboratoryOrder.LaboratoryUid = objListLaboratory.LaboratoryUid;
                        objListLaboratoryOrder.Name = objListProcedure.ShortDescription;
                        objListLaboratoryOrder.LabOrderCode = objListProcedure.Code;

                        objRelProcedureLaboratoryOrder = new RelProcedureLaboratoryOrderFactory(objectContext).CreateObject();
                        objRelProcedureLaboratoryOrder.Procedure = objListProcedure;
                        objRelProcedureLaboratoryOrder.LaboratoryOrder = objListLaboratoryOrder;
                    }
                    else
                    {
                        // The order is reloaded by the uid held on the link row, so the result is
                        // null if that order row cannot be found.
                        objListLaboratoryOrder = new ListLaboratoryOrderFactory(objectContext).FindFirst("LaboratoryOrderUid = {0} ", objRelProcedureLaboratoryOrder.LaboratoryOrderUid);
                    }
                }
                else
                {
                    // The existing link is looked up by order alone, not by procedure. A link from
                    // this order to a different procedure counts as present, and then no link to
                    // objListProcedure is added.
                    objRelProcedureLaboratoryOrder = new RelProcedureLaboratoryOrderFactory(objectContext).FindFirst("LaboratoryOrderUid = {0}", objListLaboratoryOrder.LaboratoryOrderUid);
                    if (objRelProcedureLaboratoryOrder == null)
                    {
                        objRelProcedureLaboratoryOrder = new RelProcedureLaboratoryOrderFactory(objectContext).CreateObject();
                        objRelProcedureLaboratoryOrder.Procedure = objListProcedure;
                        objRelProcedureLaboratoryOrder.LaboratoryOrder = objListLaboratoryOrder;
                    }
                }
                return objListLaboratoryOrder;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Tries the MapSource mapping for labUid and name first. It then tries three searches,
        /// each kept only if the item is linked to labUid: ExternalID with LOINC uid, ExternalID
        /// with Name, and Name alone. Next it takes the first Name match regardless of laboratory,
        /// and as a last resort creates a new item. Every hit except the map hit returns at once.
        /// The remaining paths end by linking the item to the laboratory and recording the map
        /// entry, so the next call with the same laboratory and name is answered from the map.
        /// </summary>
        protected virtual ListObservationItem FindOrCreateObservationItem(ObjectContext objectContext, string externalID, string name, string units, Guid labUid, Guid loincUid)
        {
            ListObservationItem objListObservationItem = null;
            // mapping the observation that already exists
            objListObservationItem = GetMappingLaboratoryObservationItem(objectContext, labUid, name);
            if (objListObservationItem != null)
            {
                return objListObservationItem;
            }

            IEntityObjectList<ListObservationItem> listObservationItems = null;
            RelObservationItemLaboratory objRelObservationItemLaboratory = null;

            // The LOINC search is skipped when the caller has no LOINC uid (Guid.Empty).
            if (loincUid != Guid.Empty)
            {
                listObservationItems = new ListObservationItemFactory(objectContext).Find("ExternalID = {0} And LOINCUid = {1}", externalID, loincUid);
                foreach (ListObservationItem loincPlusLabObservationItem in listObservationItems)
                {
                    objRelObservationItemLaboratory = new RelObservationItemLaboratoryFactory(objectContext).FindFirst("LaboratoryUid = {0} And ObservationItemUid = {1}", labUid, loincPlusLabObservationItem.ObservationItemUid);
                    if (objRelObservationItemLaboratory != null)
                    {
                        objListObservationItem = loincPlusLabObservationItem;
                        return objListObservationItem;
                    }
                }
            }

            // Reached only when no LOINC candidate was linked to labUid, because a linked
            // candidate returns inside the loop above.
            if (objListObservationItem == null)
            {
                listObservationItems = new ListObservationItemFactory(objectContext).Find("ExternalID = {0} And Name = {1}", externalID, name);
                foreach (ListObservationItem nEPlusLabObservationItem in listObservationItems)
                {
                    objRelObservationItemLaboratory = new RelObservationItemLaboratoryFactory(objectContext).FindFirst("LaboratoryUid = {0} And ObservationItemUid = {1}", labUid, nEPlusLabObservationItem.ObservationItemUid);
                    if (objRelObservationItemLaboratory != null)
                    {
                        objListObservationItem = nEPlusLabObservationItem;
                        return objListObservationItem;
                    }
                }
            }

            if (objListObservationItem == null)
            {
                // These Name-only results stay in listObservationItems and feed the unlinked
                // fallback just below.
                listObservationItems = new ListObservationItemFactory(objectContext).Find("Name = {0}", name);
                foreach (ListObservationItem nPlusLabObservationItem in listObservationItems)
                {
                    objRelObservationItemLaboratory = new RelObservationItemLaboratoryFactory(objectContext).FindFirst("LaboratoryUid = {0} And ObservationItemUid = {1}", labUid, nPlusLabObservationItem.ObservationItemUid);
                    if (objRelObservationItemLaboratory != null)
                    {
                        objListObservationItem = nPlusLabObservationItem;
                        return objListObservationItem;
                    }
                }
            }

            // An item whose name matches but which belongs to no link for labUid is reused rather
            // than duplicated. The first such item wins.
            if (objListObservationItem == null && listObservationItems != null && listObservationItems.Count > 0)
            {
                objListObservationItem = listObservationItems[0]; // take the first one in the list
            }

            if (objListObservationItem == null)
            {
                objListObservationItem = new ListObservationItemFactory(objectContext).CreateObject();
                objListObservationItem.ExternalID = externalID;
                objListObservationItem.Name = name;
                objListObservationItem.Measurement = units;
                // A new item gets a LOINC link only when a ListLOINC row is named exactly by
                // externalID. An empty or null externalID leaves LOINCUid unset.
                if (!String.IsNullOrEmpty(externalID))
                {
                    ListLOINC objListLoinc = new ListLOINCFactory(objectContext).FindFirst("Name = {0}", externalID);
                    if (objListLoinc != null)
                    {
                        objListObservationItem.LOINCUid = objListLoinc.LOINCUid;
                    }
                }
            }

            // Every path reaching this point holds no link row, because each link found earlier
            // returns at once. A new link from labUid to the chosen item is therefore made here,
            // with empty StringMax and StringMin.
            if (objRelObservationItemLaboratory == null)
            {
                objRelObservationItemLaboratory = new RelObservationItemLaboratoryFactory(objectContext).CreateObject();
                objRelObservationItemLaboratory.LaboratoryUid = labUid;
                objRelObservationItemLaboratory.ObservationItem = objListObservationItem;
                objRelObservationItemLaboratory.StringMax = "";
                objRelObservationItemLaboratory.StringMin = "";
            }

            // mapping if observation does not exist in the map			
            SetMappingLaboratoryObservationItem(objectContext, labUid, (objRelObservationItemLaboratory == null ? String.Empty : objRelObservationItemLaboratory.Laboratory.Name), objListObservationItem, name);

            // The result is never null, since the last fallback creates an item.
            return objListObservationItem;
        }

        /// <summary>
        /// The map entry is keyed by the laboratory-to-observation find tables, the laboratory uid
        /// and the observation name. A missing entry returns null so the caller goes on to search.
        /// A present entry is resolved through FindTableToItemUid.
        /// </summary>
        private static ListObservationItem GetMappingLaboratoryObservationItem(ObjectContext objectContext, Guid labUid, string name)
        {
            MapItem objMappingItemItem = MapSource.GetMappingItem(objectContext, SystemGuid.FINDTABLE_LISTLABORATORY, SystemGuid.FINDTABLE_FINDVITALSOBSERVATION, labUid, name);
            if (objMappingItemItem == null)
            {
                return null;
            }

            return (ListObservationItem)new ListObservationItemFactory(objectContext).FindObject(objMappingItemItem.FindTableToItemUid);
        }

        private static void SetMappingLaboratoryObservationItem(ObjectContext objectContext, Guid labUid_FindTableFromItemUid, string labName_MapSource_Name, ListObservationItem objListObservationItem_FindTableToItemUid, string name_SubstitutionText_and_Name)
        {
            // The map source label is "Observation Item " followed by the laboratory name, or
            // "Observation Item Laboratory" when that name is null or empty. The observation name
            // is passed as the last argument.
            MapSource.SetMappingItem(objectContext, SystemGuid.FINDTABLE_LISTLABORATORY, SystemGuid.FINDTABLE_FINDVITALSOBSERVATION, labUid_FindTableFromItemUid, objListObservationItem_FindTableToItemUid.ObservationItemUid, "Observation Item " + (String.IsNullOrEmpty(labName_MapSource_Name) ? "Laboratory" : labName_MapSource_Name), labName_MapSource_Name, name_SubstitutionText_and_Name);
        }

        /// <summary>
        /// Returns whether the field's value changes, comparing strings with null and DB null both
        /// treated as "". For example, DB null with value "" gives false, DB "A" with value "B"
        /// gives true, and DB null with value null gives false.
        /// </summary>
        protected bool SetFieldAndCheckDifference(IEntityObject table, string dbFieldName, string value)
        {
            string valDB;
            if (table.IsDBNullValue(dbFieldName))
            {
                valDB = "";
            }
            else
            {
                valDB = table.GetProperty(dbFieldName).ToString();
            }

            string valua = string.IsNullOrEmpty(value) ? "" : value;
            // The raw value is written, not the normalized one, so a null argument sets the
            // property to null rather than "".
            table.SetProperty(dbFieldName, value);
            if (valDB != valua)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns an existing term matched by Name. Otherwise it creates a term linked to a
        /// history group of the same name, reusing that group if it exists or creating it with the
        /// fixed ResultsAQN type name.
        /// </summary>
        private ListProcedureHistoryTerm GetProcedureHistoryTerm(ObjectContext objectContext, string name)
        {
            ListProcedureHistoryTerm objListProcedureHistoryTerm = null;
            ListProcedureHistoryTermFactory factory = new ListProcedureHistoryTermFactory(objectContext);
            objListProcedureHistoryTerm = factory.FindFirst("Name = {0}", name);
            if (objListProcedureHistoryTerm == null)
            {
                ListHistoryGroupFactory objListHistoryGroupFactory = new ListHistoryGroupFactory(objectContext);
                ListHistoryGroup objListHistoryGroup = objListHistoryGroupFactory.FindFirst("Name = {0}", name);

                if (objListHistoryGroup == null)
                {
                    objListHistoryGroup = objListHistoryGroupFactory.CreateObject();
                    objListHistoryGroup.Name = name;
                    objListHistoryGroup.ResultsAQN = "cyviRix.Prm.Client.UI.PrmGeneralControls.FNC.ControlPatientProcdureHxTab";
                }

                objListProcedureHistoryTerm = factory.CreateObject();
                objListProcedureHistoryTerm.Name = name;
                objListProcedureHistoryTerm.HistoryGroupUid = objListHistoryGroup.HistoryGroupUid; ;
            }
            return objListProcedureHistoryTerm;
        }

        /// <summary>
        /// Maps a fixed set of eight LOINC codes to system observation item uids and returns the
        /// item with that uid. Two of the codes share the Vital_MetricBloodPressure1 uid. Any other
        /// code leaves the uid as Guid.Empty, and the lookup runs with that value. Nothing is
        /// created.
        /// </summary>
        protected ListObservationItem GetObservationItem(ObjectContext objectContext, string loincCode)
        {
            ListObservationItem objListObservationItem = null;
            ListObservationItemFactory factory = new ListObservationItemFactory(objectContext);
            Guid observationItemUid = Guid.Empty;
            switch (loincCode)
            {
                case "8310-5":
                    observationItemUid = SystemGuid.Vital_MetricTemp;
                    break;
                case "8462-4":
                    observationItemUid = SystemGuid.Vital_MetricBloodPressure1;
                    break;
                case "8480-6":
                    observationItemUid = SystemGuid.Vital_MetricBloodPressure1;
                    break;
                case "8867-4":
                    observationItemUid = SystemGuid.Vital_Heart_Rate_1;
                    break;
                case "8302-2":
                    observationItemUid = SystemGuid.Vital_MetricHeight;
                    break;
                case "39156-5":
                    observationItemUid = SystemGuid.Vital_BMI;
                    break;
                case "9279-1":
                    observationItemUid = SystemGuid.Vital_RR;
                    break;
                case "3141-9":
                    observationItemUid = SystemGuid.Vital_MetricWeight;
                    break;
            }
            objListObservationItem = factory.FindFirst("ObservationItemUid = {0}", observationItemUid);
            return objListObservationItem;
        }

        /// <summary>
        /// code must be non-null. A non-empty concept id is matched against SnomedConceptID. If
        /// that fails, the SNOMED description for the concept with category 'observable entity' is
        /// used to create a social history question with an answer group of the same name. The
        /// display name is tried next, by exact Name or by creating a question. Returns null only
        /// when both the concept id and the display name are empty.
        /// </summary>
        protected ListQuestion GetSocialHistoryQuestion(ObjectContext objectContext, CD code)
        {
            ListQuestionFactory objListQuestionFactory = new ListQuestionFactory(objectContext);
            ListQuestion objListQuestion = null;

            string conceptId = code.code;
            string text = code.displayName;

            if (!string.IsNullOrEmpty(conceptId))
            {
                // Returns the existing question without looking at the display name, even if the
                // names differ.
                objListQuestion = objListQuestionFactory.FindFirst("SnomedConceptID = {0}", conceptId);
                if (objListQuestion == null)
                {
                    MasterSnomedDescriptionFactory masterSnomedDescriptionFactory = new MasterSnomedDescriptionFactory(objectContext);
                    MasterSnomedDescription masterSnomedDescription = masterSnomedDescriptionFactory.FindFirst("conceptId = {0} AND category = 'observable entity'", conceptId);
                    if (masterSnomedDescription != null)
                    {
                        objListQuestion = objListQuestionFactory.CreateObject();
                        objListQuestion.HistoryGroupUid = SystemGuid.HistoryGroupSocialHistory;
                        objListQuestion.Name = masterSnomedDescription.term;
                        // The stored concept id comes from the description row, not from the
                        // incoming string.
                        objListQuestion.SnomedConceptID = masterSnomedDescription.conceptId.ToString();
                        objListQuestion.DescriptionUid = masterSnomedDescription.DescriptionUid;

                        //create Answer Group
                        ListAnswerGroupFactory objListAnswerGroupFactory = new ListAnswerGroupFactory(objectContext);
                        ListAnswerGroup objListAnswerGroup = objListAnswerGroupFactory.CreateObject();
                        objListAnswerGroup.Name = masterSnomedDescription.term;

                        // The question is tied to its answer group through the new group's uid,
                        // which must already be set on the group when CreateObject returns.
                        objListQuestion.AnswerGroupUid = objListAnswerGroup.AnswerGroupUid;
                    }
                }
            }

            // Also reached when a concept id was given but neither a matching question nor an
            // observable-entity description exists.
            if (!string.IsNullOrEmpty(text) && objListQuestion == null)
            {
                objListQuestion = objListQuestionFactory.FindFirst("Name = {0}", text);
                if (objListQuestion == null)
                {
                    objListQuestion = objListQuestionFactory.CreateObject();
                    objListQuestion.HistoryGroupUid = SystemGuid.HistoryGroupSocialHistory;
                    objListQuestion.Name = text;

                    //create Answer Group
                    ListAnswerGroupFactory objListAnswerGroupFactory = new ListAnswerGroupFactory(objectContext);
                    ListAnswerGroup objListAnswerGroup = objListAnswerGroupFactory.CreateObject();
                    objListAnswerGroup.Name = text;

                    objListQuestion.AnswerGroupUid = objListAnswerGroup.AnswerGroupUid;
                }
            }
            return objListQuestion;
        }

        /// <summary>
        /// valueNode must be non-null. A SNOMED answer is used only when the concept id resolves to
        /// a description and objListQuestion is non-null. It is found or created through the
        /// question-answer-SNOMED link row, so the same concept gives the same answer for that
        /// question. Without a question, or when SNOMED fails, the display name is used, and then
        /// the first original text entry.
        /// </summary>
        protected ListAnswer GetSocialHistoryAnswer(ObjectContext objectContext, ListQuestion objListQuestion, CD valueNode)
        {
            ListAnswer objListAnswer = null;
            ListAnswerFactory objListAnswerFactory = new ListAnswerFactory(objectContext);

            string conceptId = valueNode.code;
            string text = valueNode.displayName;

            if (!string.IsNullOrEmpty(conceptId))
            {
                MasterSnomedDescriptionFactory masterSnomedDescriptionFactory = new MasterSnomedDescriptionFactory(objectContext);
                MasterSnomedDescription masterSnomedDescription = masterSnomedDescriptionFactory.FindFirst("conceptId = {0}", conceptId);
                if (masterSnomedDescription != null)
                {
                    RelQuestionAnswerSnomedFactory objRelQuestionAnswerSnomedFactory = new RelQuestionAnswerSnomedFactory(objectContext);
                    RelQuestionAnswerSnomed objRelQuestionAnswerSnomed = null;
                    if (objListQuestion != null)
                    {
                        objRelQuestionAnswerSnomed = objRelQuestionAnswerSnomedFactory.FindFirst("AnswerSnomedDescriptionUid = {0} AND QuestionUid = {1} ", masterSnomedDescription.DescriptionUid, objListQuestion.QuestionUid);
                        if (objRelQuestionAnswerSnomed != null)
                        {
                            // Loads the linked answer by its uid with all related data
                            // (LoadRules.All).
                            objListAnswer = objectContext.GetObjectFromTable<ListAnswer>(objRelQuestionAnswerSnomed.AnswerUid, ObjectContext.LoadRules.All);
                        }
                        else
                        {
                            objRelQuestionAnswerSnomed = objRelQuestionAnswerSnomedFactory.CreateObject();
                            objRelQuestionAnswerSnomed.QuestionUid = objListQuestion.QuestionUid;
                            objRelQuestionAnswerSnomed.AnswerSnomedDescriptionUid = masterSnomedDescription.DescriptionUid;
                            objRelQuestionAnswerSnomed.AnswerSnomedConceptID = masterSnomedDescription.conceptId.ToString();

                            // The new answer is named after the SNOMED term and linked to the
                            // question through the link row's AnswerUid.
                            objListAnswer = objListAnswerFactory.CreateObject();
                            objListAnswer.Name = masterSnomedDescription.term;
                            objRelQuestionAnswerSnomed.AnswerUid = objListAnswer.AnswerUid;
                        }
                    }
                }
            }
            if (objListAnswer == null && !string.IsNullOrEmpty(text))
            {
                objListAnswer = objListAnswerFactory.FindFirst("Name = {0}", text);
            }
            // Because this step creates an answer whenever the name search fails, a non-empty
            // display name always yields an answer. The original text fallback therefore runs only
            // when the display name is empty.
            if (objListAnswer == null && !string.IsNullOrEmpty(text))
            {
                objListAnswer = objListAnswerFactory.CreateObject();
                objListAnswer.Name = text;
            }

            if (objListAnswer == null && valueNode.originalText != null && valueNode.originalText.Text != null)
            {
                // Only the first original text entry is considered. An empty first entry leaves
                // the result null.
                string concept = valueNode.originalText.Text[0];
                if (!string.IsNullOrEmpty(concept))
                {
                    objListAnswer = objListAnswerFactory.FindFirst("Name = {0}", concept);
                    if (objListAnswer == null)
                    {
                        objListAnswer = objListAnswerFactory.CreateObject();
                        objListAnswer.Name = concept;
                    }
                }
            }
            return objListAnswer;
        }
    }
}
