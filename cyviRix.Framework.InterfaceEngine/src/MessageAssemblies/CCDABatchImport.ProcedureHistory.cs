/*
 * Builds patient procedure-history rows for the batch import and turns free search text into ICD
 * search parameters. AddPatientProcedure looks up the history term and creates a current history
 * row. It fills the row's perform timeframe by passing the output of GetTimespanControlProperties
 * into SetTimeframeValues. Icd10SearchParameters splits search text into tokens, keeps the first
 * token matching each ICD pattern as a code and joins the rest with commas. GetSprocParams then
 * hands these values on as name/value pairs, with empty values sent as null.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Neo;
using Neo.Core;
using Neo.ApplicationFramework.Interfaces;
using Neo.ApplicationFramework;
using cyviRix.Prm.BusinessObject;
using cyviRix.Prm.BusinessObject.DynamicValidation;
using NonEntityObjects = cyviRix.Prm.BusinessObject.NonEntityObjects;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public partial class CCDABatchImport : ProcessorMessageBase, IInterfaceProcessor
    {
        /// <summary>
        /// Returns null and creates nothing when the history term is not found, so callers must
        /// check the result before using it.
        /// </summary>
        private PatientProcedureHistory AddPatientProcedure(ObjectContext objectContext, ListProcedure lp, Guid procedureHistoryTermUid, Guid patientUid, DateTime startDate)
        {
            ListProcedureHistoryTerm historyTerm = new ListProcedureHistoryTermFactory(objectContext).FindObject(procedureHistoryTermUid);
            PatientProcedureHistory procedure = null;
            if (historyTerm != null)
            {
                procedure = new PatientProcedureHistoryFactory(objectContext).CreateObject();
                procedure.PatientUid = patientUid;
                procedure.ActiveDate = startDate;
                procedure.PerformDate = startDate;

                // The start date's short date string is passed as the timeframe value, so it
                // becomes Value unless the resolved timeframe is the calendar or birth one.
                var properties = GetTimespanControlProperties(SystemGuid.TimeFrame_Default, startDate,
                    startDate.ToShortDateString(), objectContext);
                SetTimeframeValues(procedure.PerformTimeFrame, properties);

                procedure.HistoryGroupUid = historyTerm.HistoryGroupUid;
                procedure.TermName = lp.Name;
                procedure.Code = lp.Code;
                procedure.ProcedureUid = lp.ProcedureUid;
                procedure.ProcedureHistoryTermUid = historyTerm.ProcedureHistoryTermUid;
                procedure.IsCurrentHistoryRow = true;
                // The row's own UID, as read right after CreateObject, becomes its grouping key,
                // so a new row starts its own group.
                procedure.GroupingUid = procedure.PatientProcedureHistoryUid;

                return procedure;
            }

            return procedure;
        }

        /// <summary>
        /// Keeps the visit's date but takes the current local time of day, to the minute, by
        /// joining both short formats and parsing them back. For example, a visit date at midnight
        /// with the clock at 2:30 PM gives the same day at 2:30 PM. If the joined text does not
        /// parse, visitDate is returned unchanged.
        /// </summary>
        private DateTime GetVisitDateAsRecordDate(DateTime visitDate)
        {
            DateTime outDate = visitDate;

            string dateTime = visitDate.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();

            if (DateTime.TryParse(dateTime, out outDate))
            {
                return outDate;
            }
            else
            {
                return visitDate;
            }

        }

        /// <summary>
        /// Sets InactiveDate only when the row has none. An existing inactive date is kept, and a
        /// null row is ignored.
        /// </summary>
        private void SetExistingHistoryInactive(PatientProcedureHistory ipp, DateTime startDate)
        {
            if (ipp != null)
            {
                if (!ipp.InactiveDate.HasValue)
                {
                    ipp.InactiveDate = startDate;
                }
            }
            return;
        }

        /// <summary>
        /// Copies the computed properties onto the row's TimeFrame. FuzzyDate keeps only the date
        /// part, and it is cleared when no calculated date exists.
        /// </summary>
        public virtual void SetTimeframeValues(TimeFrame timeFrame, NonEntityObjects.PatientHistory.TimespanControlProperties properties)
        {
            timeFrame.Answer = properties.ResultText;
            timeFrame.Value = properties.Value;
            timeFrame.TimeFrameUid = properties.TimeFrameUid;
            if (properties.CalculatedDateTime.HasValue)
            {
                timeFrame.FuzzyDate = properties.CalculatedDateTime.Value.Date;
            }
            else
            {
                timeFrame.FuzzyDate = null;
            }
        }

        /// <summary>
        /// Looks up the requested timeframe and falls back to the default one when the UID is empty
        /// or not found.
        /// </summary>
        private NonEntityObjects.PatientHistory.TimespanControlProperties GetTimespanControlProperties(Guid timeFrameUid, DateTime fuzzyDate, string timeFrameValue, ObjectContext objectContext, NeoDate? birthDate = null)
        {
            ListTimeFrameFactory ltFactory = new ListTimeFrameFactory(objectContext);
            ListTimeFrame timeFrame = null;
            if (timeFrameUid != Guid.Empty)
                timeFrame = ltFactory.FindObject(timeFrameUid);

            if (timeFrame == null)  //Not found in db(?) or guid was empty to begin with
                timeFrame = ltFactory.FindObject(SystemGuid.TimeFrame_Default);

            //Set Timeframe display/control properties
            var properties = new NonEntityObjects.PatientHistory.TimespanControlProperties();
            properties.DateTimeProperties.AddToDate = timeFrame.AddToDate;
            properties.DateTimeProperties.UserBirthDate = timeFrame.UseBirthDate;
            properties.DateTimeProperties.TimespanUnit = timeFrame.TimespanUnitType;
            properties.TimeFrameUid = timeFrame.TimeFrameUid;
            properties.EditText = timeFrame.Name;
            properties.DateTimeProperties.EventDate = System.DateTime.Now;
            properties.DateTimeProperties.BirthDate = birthDate;

            //Set Timeframe DateTime values
            if (properties.TimeFrameUid == SystemGuid.TimeFrame_Calendar) //set to default with fuzzy date
            {
                properties.TimeFrameUid = SystemGuid.TimeFrame_Default;
                properties.EditText = fuzzyDate.ToString("M/dd/yyyy");
                properties.Value = fuzzyDate.ToString("M/dd/yyyy");
            }
            else if (properties.TimeFrameUid == SystemGuid.TimeFrame_Birth)
            {
                // When birthDate is null, the nullable's ToString yields an empty string, not
                // null.
                properties.Value = birthDate.ToString();
            }
            else if (!string.IsNullOrEmpty(timeFrameValue))
                properties.Value = timeFrameValue;
            else if (timeFrame.DefaultValue > 0)
                properties.Value = timeFrame.DefaultValue.ToString();
            else
                properties.Value = null;

            return properties;
        }
        #region Data Conversion
        /// <summary>
        /// Used to determine if a string is an ICD-9 or ICD-10 code (for searching)
        /// </summary>
        public static readonly Regex icd9Regex = new Regex(@"\b[EV]?\d{2,3}(?:\.\d{1,2})?\b", RegexOptions.IgnoreCase, Regex.InfiniteMatchTimeout);
        /// <summary>
        /// IsMatch is not anchored, so a token only has to contain a code, and the whole token is
        /// stored. No match timeout is applied.
        /// </summary>
        public static readonly Regex icd10Regex = new Regex(@"\b[A-Z]\d{2}(?:\.\d{1,2})?\b[*+!]?", RegexOptions.IgnoreCase, Regex.InfiniteMatchTimeout);
        /// <summary>
        /// Returns an object with all strings necessary to search for an ICD-10 term
        /// </summary>
        public class Icd10SearchParameters
        {
            /// <summary>
            /// Codes passed in take precedence: once a code is set, tokens matching that pattern go
            /// to the term list instead. ICD-10 is tested first, so "E11", which fits both
            /// patterns, becomes the ICD-10 code. A second such token can then land in Icd9Code.
            /// Example: "knee E11.9 pain" gives Icd10Code "E11.9" and FormattedTerm "knee,pain".
            /// </summary>
            public Icd10SearchParameters(string rawSearch, int maxRecords, string icd9Code, string icd10Code)
            {
                Icd9Code = icd9Code;
                Icd10Code = icd10Code;

                StringBuilder termBuilder = new StringBuilder();
                if (!string.IsNullOrEmpty(rawSearch))
                {
                    rawSearch = rawSearch.Trim();
                    // Only spaces split tokens, and repeated spaces produce no empty tokens.
                    string[] split = rawSearch.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string current in split)
                    {
                        if ((string.IsNullOrEmpty(Icd10Code)) && icd10Regex.IsMatch(current))
                        {
                            Icd10Code = current;
                        }
                        else if ((string.IsNullOrEmpty(Icd9Code)) && icd9Regex.IsMatch(current))
                        {
                            Icd9Code = current;
                        }
                        else
                        {
                            if (termBuilder.Length > 0)
                            {
                                termBuilder.Append(",");
                            }
                            termBuilder.Append(current);
                        }
                    }
                }
                // An empty or null rawSearch leaves FormattedTerm as an empty string.
                FormattedTerm = termBuilder.ToString();

                MaxRecords = maxRecords;
            }

            #region PROPERTIES
            public string Icd9Code { get; set; }
            public string Icd10Code { get; set; }
            /// <summary>
            /// Range and RangeIn are never set by the constructor and stay null until assigned by
            /// the caller.
            /// </summary>
            public string Range { get; set; }
            public string RangeIn { get; set; }

            public int MaxRecords { get; set; }

            public string FormattedTerm { get; set; }
            #endregion

            #region METHODS
            /// <summary>
            /// Alternates parameter names and values, sending null for any empty value.
            /// FormattedTerm is compared with string.Empty only, so a null assigned later passes
            /// through as null anyway.
            /// </summary>
            public object[] GetSprocParams()
            {
                return new object[]
                {
                    "@code09", !string.IsNullOrEmpty(Icd9Code) ? Icd9Code : null,
                    "@code10", !string.IsNullOrEmpty(Icd10Code) ? Icd10Code : null,
                    "@range", !string.IsNullOrEmpty(Range) ? Range : null,
                    "@range10In", !string.IsNullOrEmpty(RangeIn) ? RangeIn : null,
                    "@terms", FormattedTerm != string.Empty ? FormattedTerm : null
                };
            }
            #endregion
        }


        #endregion


    }
}
